using System;
using System.Windows.Forms;

namespace Keyboard_Remapper
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Remapper());
        }
    }
}
