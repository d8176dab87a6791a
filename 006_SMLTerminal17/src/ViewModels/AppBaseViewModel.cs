/*
 * Base for view models that notify property changes and keep the application status object given
 * to the constructor.
 */
using Caliburn.Micro;
using SMLTerminal17.Interfaces;

namespace SMLTerminal17.ViewModels
{
    public class AppBaseViewModel : PropertyChangedBase
    {
        protected IAppStatus _AppStatus;
        public AppBaseViewModel(IAppStatus appStatus)
        {
            _AppStatus = appStatus;
        }
    }
}
