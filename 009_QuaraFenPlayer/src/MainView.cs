using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Dralevio.Common;
using Unity;
using QuaraFen.Player.Contracts;
using QuaraFen.Shared.Contracts;

namespace QuaraFen.Player
{
    /// <summary>
    /// The view of the shell's "MainRegion": the views that 013's view factory builds for the
    /// player's broadcast, scaled to the window, over the idle image that shows while the player
    /// is idle. The player starts once the view is shown (the start has set the run mode by then).
    /// </summary>
    public class MainView : UserControl
    {
        private readonly Grid broadcastRoot = new Grid();
        private readonly Image idleImage = new Image { Stretch = Stretch.Uniform };

        public MainView(IUnityContainer container, IPlayer player, IPlayableViewFactory viewFactory, IQuaraFenPlayerConfiguration configuration)
        {
            DataContext = new MainViewModel(container);
            var root = new Grid { Background = Brushes.Black };
            string idleImagePath = new k_EnvironmentDescription().ExpandPath(configuration.IdleImagePath);
            if (File.Exists(idleImagePath))
                idleImage.Source = new BitmapImage(new Uri(Path.GetFullPath(idleImagePath)));
            root.Children.Add(idleImage);
            root.Children.Add(new Viewbox { Child = broadcastRoot });
            Content = root;
            // The video pre-opener puts its hidden media elements here.
            container.Resolve<IMediaElementConcurrencyResolver>().RootUiElement = root;
            // Serves the ActiveX control from the start.
            container.Resolve<IQuaraFenRemoteControl>();

            player.OnNewBroadcast += playable =>
            {
                broadcastRoot.Children.Clear();
                viewFactory.Create(playable, broadcastRoot.Children);
            };
            player.OnBroadcastRemoved += () => broadcastRoot.Children.Clear();
            player.OnIdleStateChanged += idle => idleImage.Visibility = idle ? Visibility.Visible : Visibility.Hidden;

            RoutedEventHandler start = null;
            start = (s, e) =>
            {
                Loaded -= start;
                player.Initialize();
            };
            Loaded += start;
        }
    }
}
