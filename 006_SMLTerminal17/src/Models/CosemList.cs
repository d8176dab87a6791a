/*
 * Bindable holder for one header string that raises a change notification whenever Header is set,
 * even to the same value.
 */
namespace SMLTerminal17.Models
{
    using Caliburn.Micro;

    public class CosemList : PropertyChangedBase
    {
        private string _Header;

        public string Header
        {
            get
            {
                return this._Header;
            }

            set
            {
                this._Header = value;
                this.NotifyOfPropertyChange("Header");
            }
        }
    }
}
