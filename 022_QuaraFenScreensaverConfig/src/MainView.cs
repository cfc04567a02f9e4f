using System.Windows.Controls;
using Unity;
using Unity.Resolution;
using QuaraFen.ScreensaverConfig.ViewModels;

namespace QuaraFen.ScreensaverConfig
{
    /// <summary>
    /// The view of "MainRegion": the registration form while this machine is not registered, the
    /// unregistration form while it is, and the no-service screen while the remote client service
    /// can't be reached (the latter two share one UnregisterViewModel).
    /// </summary>
    public class MainView : UserControl
    {
        private readonly IUnityContainer container;

        public MainView(IUnityContainer container)
        {
            this.container = container;
            Refresh();
        }

        public void Refresh()
        {
            var viewModel = container.Resolve<UnregisterViewModel>();
            bool? registered = viewModel.ReadRegistration();
            var sharedViewModel = new ParameterOverride("viewModel", viewModel);
            if (registered == null)
                Content = container.Resolve<NoServiceView>(sharedViewModel);
            else if (registered.Value)
                Content = container.Resolve<UnregisterView>(sharedViewModel);
            else
                Content = container.Resolve<RegisterView>();
        }
    }
}
