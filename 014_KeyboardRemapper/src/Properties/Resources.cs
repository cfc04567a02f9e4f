using System.Drawing;

namespace Keyboard_Remapper.Properties
{
    /// <summary>
    /// Toolbar pictures. The program's own icons are not in the repository: each is a blank
    /// 16 x 16 placeholder, and the buttons' texts show as their tool tips.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap save_file_ico { get { return new Bitmap(16, 16); } }
        internal static Bitmap open_folder_ico { get { return new Bitmap(16, 16); } }
        internal static Bitmap activate_ico { get { return new Bitmap(16, 16); } }
        internal static Bitmap deactivate_ico { get { return new Bitmap(16, 16); } }
        internal static Bitmap help_ico { get { return new Bitmap(16, 16); } }
    }
}
