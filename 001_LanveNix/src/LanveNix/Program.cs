using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

[assembly: InternalsVisibleTo("Tests")]

namespace LanveNix
{
    /// <summary>
    /// Entry point of the program. The licence is loaded on the first Application.Idle of the
    /// main form, so it needs the message loop started here.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// STA serves the file dialogs and the splash window's own thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form_LanveNix());
        }
    }
}
