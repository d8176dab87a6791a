/*
 * Exposes the version-check model to the view. UpdateUserInterface writes into the model's
 * properties, and replacing Model itself raises PropertyChanged so bindings follow the new
 * instance.
 */
using GalaSoft.MvvmLight;
using Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Controller;
using Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.Model;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.ViewModels
{
    public class VersionCheckViewModel : ViewModelBase
    {
        private VersionCheckModel _model = new VersionCheckModel();

        public VersionCheckViewModel()
        { }

        public VersionCheckModel Model
        {
            get { return this._model; }
            set { this._model = value; RaisePropertyChanged(() => this.Model); }
        }
    }
}
