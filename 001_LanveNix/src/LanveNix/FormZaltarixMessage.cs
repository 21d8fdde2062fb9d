/*
 * Shows a modal message box with a read-only text area, a picture, and up to three buttons that
 * return Yes, Cancel or No. The constructor picks which buttons are visible and moves them to
 * fixed left offsets based on the mode. Show builds the form, runs it modally, disposes it and
 * returns the DialogResult of the button that was clicked. Pressing Escape always returns Cancel.
 */
using System.Windows.Forms;

using AssemblyLoading;

namespace LanveNix
{
    public class FormZaltarixMessage : Form
    {
        /// <summary>
        /// Left offsets in pixels that the constructor assigns to buttons when the mode changes the
        /// layout.
        /// </summary>
        const int OKButtonLeft = 7;
        const int OKButtonLeft_Alone = 186;
        const int NoButtonLeft = 365;

        private System.ComponentModel.IContainer components = null;
        private PictureBox pictureBox1;
        private TextBox textBox1;
        private Button button1;
        private Button button2;
        private Button button3;

        public FormZaltarixMessage(string text, string title, MessageEnum mode)
        {
            InitializeComponent();

            this.Text = title;
            this.textBox1.Text = text;

            // Any mode value not handled below keeps the designer layout: Yes at 12, No at 191 and
            // Cancel at 370.
            if (mode == MessageEnum.Yes)
            {
                this.button2.Visible = false;
                this.button3.Visible = false;
                this.button1.Left = OKButtonLeft_Alone;
            }
            else if (mode == MessageEnum.YesNo)
            {
                // In YesNo mode the Cancel button is hidden and No moves to 365, close to where
                // Cancel would sit.
                this.button2.Visible = false;
                this.button3.Left = NoButtonLeft;
            }
            else if (mode == MessageEnum.YesCancelNo)
            {
                this.button2.Visible = true;
                this.button3.Visible = true;
                this.button1.Left = OKButtonLeft;
            }
        }

        public static DialogResult Show(string text, string title, MessageEnum mode)
        {
            // The dialog is disposed when ShowDialog returns, so its result is read before
            // disposal.
            using (FormZaltarixMessage f = new FormZaltarixMessage(text, title, mode))
                return f.ShowDialog();
        }

        private void FormZaltarixMessage_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Cancel is returned even in modes where the Cancel button is hidden.
            if (e.KeyCode == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormZaltarixMessage));
            this.pictureBox1 = new PictureBox();
            this.textBox1 = new TextBox();
            this.button1 = new Button();
            this.button2 = new Button();
            this.button3 = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ImageResources.Logo_AY;
            this.pictureBox1.Location = new System.Drawing.Point(371, 5);
            this.pictureBox1.Name = StringTable.Get(5658);
            this.pictureBox1.Size = new System.Drawing.Size(82, 72);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // textBox1
            // 
            this.textBox1.BorderStyle = BorderStyle.FixedSingle;
            this.textBox1.Font = new System.Drawing.Font(StringTable.Get(1219), 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.textBox1.Location = new System.Drawing.Point(12, 5);
            this.textBox1.Multiline = true;
            this.textBox1.Name = StringTable.Get(6382);
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(353, 72);
            this.textBox1.TabIndex = 9;
            this.textBox1.TabStop = false;
            this.textBox1.TextAlign = HorizontalAlignment.Center;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.LightGreen;
            this.button1.DialogResult = DialogResult.Yes;
            this.button1.FlatStyle = FlatStyle.Flat;
            this.button1.Location = new System.Drawing.Point(12, 83);
            this.button1.Name = StringTable.Get(6395);
            this.button1.Size = new System.Drawing.Size(82, 23);
            this.button1.TabIndex = 24;
            this.button1.Text = StringTable.Get(6410);
            this.button1.UseVisualStyleBackColor = false;
            // 
            // button2
            // 
            this.button2.BackColor = System.Drawing.Color.PapayaWhip;
            this.button2.DialogResult = DialogResult.Cancel;
            this.button2.FlatStyle = FlatStyle.Flat;
            this.button2.Location = new System.Drawing.Point(370, 83);
            this.button2.Name = StringTable.Get(888);
            this.button2.Size = new System.Drawing.Size(82, 23);
            this.button2.TabIndex = 25;
            this.button2.Text = StringTable.Get(3525);
            this.button2.UseVisualStyleBackColor = false;
            // 
            // button3
            // 
            this.button3.BackColor = System.Drawing.Color.LightSalmon;
            this.button3.DialogResult = DialogResult.No;
            this.button3.FlatStyle = FlatStyle.Flat;
            this.button3.Location = new System.Drawing.Point(191, 83);
            this.button3.Name = StringTable.Get(6417);
            this.button3.Size = new System.Drawing.Size(82, 23);
            this.button3.TabIndex = 26;
            this.button3.Text = StringTable.Get(6430);
            this.button3.UseVisualStyleBackColor = false;
            // 
            // FormZaltarixMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(458, 110);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.Get(400))));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.Get(6435);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = StringTable.Get(6468);
            this.PreviewKeyDown += new PreviewKeyDownEventHandler(this.FormZaltarixMessage_PreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// YesCancelNo is 0, so a default or uninitialised MessageEnum selects the three-button layout.
    /// </summary>
    public enum MessageEnum { Yes = 1, YesNo = 2, YesCancelNo = 0 };
}
