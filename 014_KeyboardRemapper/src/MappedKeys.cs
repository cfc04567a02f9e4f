using System.Windows.Forms;

namespace Keyboard_Remapper
{
    /// <summary>
    /// Raised by a KeyRow the first time its key is set, so that the list can add the next blank row.
    /// </summary>
    public delegate void FirstFill();

    /// <summary>
    /// Keys a hot key can be remapped to; each value is the key's virtual-key code, as in Keys.
    /// </summary>
    public enum MappedKeys
    {
        None = 0,
        Back = (int)Keys.Back, Tab = (int)Keys.Tab, Enter = (int)Keys.Enter, Escape = (int)Keys.Escape,
        Space = (int)Keys.Space, PageUp = (int)Keys.PageUp, PageDown = (int)Keys.PageDown,
        End = (int)Keys.End, Home = (int)Keys.Home, Left = (int)Keys.Left, Up = (int)Keys.Up,
        Right = (int)Keys.Right, Down = (int)Keys.Down, Insert = (int)Keys.Insert, Delete = (int)Keys.Delete,
        F1 = (int)Keys.F1, F2 = (int)Keys.F2, F3 = (int)Keys.F3, F4 = (int)Keys.F4, F5 = (int)Keys.F5,
        F6 = (int)Keys.F6, F7 = (int)Keys.F7, F8 = (int)Keys.F8, F9 = (int)Keys.F9, F10 = (int)Keys.F10,
        F11 = (int)Keys.F11, F12 = (int)Keys.F12
    }
}
