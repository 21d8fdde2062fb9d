using System;
using System.Drawing;
using System.Windows.Forms;

namespace LanveNix
{
    /// <summary>
    /// Window shown while a project loads. It is built on the UI thread and shown with ShowDialog
    /// on a thread of its own, so the constructor creates no window handle.
    /// </summary>
    public class FormSplash : Form
    {
        private volatile bool closeRequested;

        private PictureBox pictureBoxLogo;
        private Label labelLoading;

        public FormSplash()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Closes the splash from any thread, also before its window exists: then it closes as
        /// soon as it is shown.
        /// </summary>
        public void CloseCurrentSplash()
        {
            closeRequested = true;
            if (IsHandleCreated)
            {
                try
                {
                    BeginInvoke(new Action(Close));
                }
                catch (InvalidOperationException)
                {
                    // The window was destroyed meanwhile: it is closed already.
                }
            }
        }

        /// <summary>
        /// Shows the splash on the calling thread until it closes. It is not modal: under Mono a
        /// modal loop disables and re-enables every other window, and the main window belongs to
        /// another thread.
        /// </summary>
        public new DialogResult ShowDialog()
        {
            Application.Run(this);
            return DialogResult;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (closeRequested)
            {
                Close();
            }
        }

        private void InitializeComponent()
        {
            this.pictureBoxLogo = new PictureBox();
            this.labelLoading = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Image = ImageResources.Logo_AY;
            this.pictureBoxLogo.Location = new Point(12, 12);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new Size(82, 72);
            this.pictureBoxLogo.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBoxLogo.TabStop = false;
            // 
            // labelLoading
            // 
            this.labelLoading.Location = new Point(100, 12);
            this.labelLoading.Name = "labelLoading";
            this.labelLoading.Size = new Size(220, 72);
            this.labelLoading.Text = "Loading project...";
            this.labelLoading.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // FormSplash
            // 
            this.BackColor = Color.White;
            this.ClientSize = new Size(332, 96);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.labelLoading);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FormSplash";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
