/*
 * Code-behind for a view bound to an UnregisterViewModel that offers two buttons. Cancel ends the
 * application with exit code 0, and OK finds the view active in "MainRegion" and asks it, cast to
 * MainView, to refresh.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using QuaraFen.Shared;
using ViewBase = QuaraFen.Shared.ViewBase;
using QuaraFen.ScreensaverConfig.ModuleDefinitions;
using QuaraFen.ScreensaverConfig.ViewModels;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.ScreensaverConfig
{
	/// <summary>
    /// Interaction logic for NoServiceView.xaml
    /// </summary>
    public partial class NoServiceView : ViewBase
    {
        private IRegionManager regionManager;

        public NoServiceView(IUnityContainer container, UnregisterViewModel viewModel)
            : base(viewModel)
        {
            regionManager = container.Resolve<IRegionManager>();

            InitializeComponent();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
             Application.Current.Shutdown(0);
        }

        void OkButton_Click(object sender, RoutedEventArgs e)
        {
            var mainRegion = regionManager.Regions["MainRegion"];
            var vie = mainRegion.ActiveViews;
            var enumerator = vie.GetEnumerator();
            // Only the first active view is taken; Module registers MainView with this region,
            // which is what the cast relies on.
            enumerator.MoveNext();
            var mainView = (MainView)enumerator.Current;
            mainView.Refresh();
        }
    }
}
