/*
 * Backs the Default, OK and Cancel buttons of a setup dialog. Each Execute method raises its own
 * event for whoever subscribed. By the Caliburn.Micro naming convention, the matching Can...
 * property enables or disables that button.
 */
using System;
using Caliburn.Micro;

namespace SMLTerminal17.ViewModels
{
    public class AppSetupButtonViewModel : PropertyChangedBase
    {
        public AppSetupButtonViewModel() { }

        public event EventHandler ExecuteOkEvent;
        public
        void OkExecute()
        {
            // With no subscriber the click does nothing.
            if (ExecuteOkEvent != null)
            {
                ExecuteOkEvent(this, new EventArgs());
            }
        }
        /// <summary>
        /// Starts false, like the other two flags, so each button stays disabled until its flag is
        /// set.
        /// </summary>
        private bool _CanOkExecute;
        public bool CanOkExecute
        {
            get { return _CanOkExecute; }
            set
            {
                // There is no equality check here, so every assignment raises a notification even
                // when the value is unchanged; the other two flags behave the same.
                _CanOkExecute = value;
                NotifyOfPropertyChange("CanOkExecute");
            }
        }

        public event EventHandler ExecuteCancelEvent;
        public
        void CancelExecute()
        {
            ExecuteCancelEvent?.Invoke(this, new EventArgs());
        }
        private bool _CanCancelExecute;
        public bool CanCancelExecute
        {
            get { return _CanCancelExecute; }
            set
            {
                _CanCancelExecute = value;
                NotifyOfPropertyChange("CanCancelExecute");
            }
        }

        public event EventHandler ExecuteDefaultEvent;
        public
        void DefaultExecute()
        {
            ExecuteDefaultEvent?.Invoke(this, new EventArgs());
        }
        private bool _CanDefaultExecute;
        public bool CanDefaultExecute
        {
            get { return _CanDefaultExecute; }
            set
            {
                _CanDefaultExecute = value;
                NotifyOfPropertyChange("CanDefaultExecute");
            }
        }
    }
}
