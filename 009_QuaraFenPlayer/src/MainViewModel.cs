using Unity;
using QuaraFen.Shared;

namespace QuaraFen.Player
{
    /// <summary>
    /// Main ViewModel for host application
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Passes true to the base along with the container.
        /// </summary>
        public MainViewModel(IUnityContainer container) : base(container, true)
        {
        }
    }
}
