/*
 * Points CommonServiceLocator at the MvvmLight SimpleIoc default container and registers both
 * dialog view models there. This lets the XAML locator and UpdateUserInterface resolve the same
 * default instances. Each VersionCheckView constructs a new locator.
 */
using CommonServiceLocator;

namespace Ralvenor.Fennedor.Libraries.Providers.UpdatorMvvmLight.ViewModels
{
    public class ViewModelLocator
    {
        public ViewModelLocator()
        {
            ServiceLocator.SetLocatorProvider(() => GalaSoft.MvvmLight.Ioc.SimpleIoc.Default);
            
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<VersionCheckViewModel>();
            GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.Register<DownloadProgressViewModel>();
        }

        public VersionCheckViewModel VersionCheckViewModel
        {
            get { return ServiceLocator.Current.GetInstance<VersionCheckViewModel>(); }
        }

        public DownloadProgressViewModel DownloadProgressViewModel
        {
            get { return ServiceLocator.Current.GetInstance<DownloadProgressViewModel>(); }
        }
    }
}
