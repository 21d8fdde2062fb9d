using System.Drawing;
using System.Windows.Forms;

namespace Zaltarix.SAE_J1939_Controls.DordeRel
{
    /// <summary>
    /// Small tool window of a gauge or a macro button. Closing it by hand only hides it; its
    /// editor closes it for good with CloseWindow.
    /// </summary>
    internal class FloatingWindow : Form
    {
        private bool closeForGood;

        public FloatingWindow()
        {
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(180, 90);
        }

        /// <summary>
        /// Takes the saved bounds; -1 keeps the window's own value.
        /// </summary>
        public void ApplyBounds(int left, int top, int width, int height)
        {
            Rectangle bounds = Bounds;
            Bounds = new Rectangle(left == -1 ? bounds.X : left, top == -1 ? bounds.Y : top,
                width == -1 ? bounds.Width : width, height == -1 ? bounds.Height : height);
        }

        public void CloseWindow()
        {
            closeForGood = true;
            Close();
            Dispose();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!closeForGood)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
