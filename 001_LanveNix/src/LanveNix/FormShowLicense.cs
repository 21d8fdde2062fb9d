/*
 * Shows a CryptoLicense in six read-only boxes, and a Mode switch controls which buttons appear.
 * The caller sets License and Mode before showing the form. The boxes are filled only in OnLoad,
 * so a licence set after the form loads is not shown. Mode can change at any time because
 * UpdateButtons runs in its setter. ID and status come straight from the licence. User, company,
 * key and the fallback validity text come from parts of UserData. The Limit box shows the first of
 * four limit tests that holds.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LogicNP.CryptoLicensing;

namespace LanveNix
{
    /// <summary>
    /// Whether FormShowLicense asks to accept a licence being activated or only shows the current
    /// one.
    /// </summary>
    public enum LicenseShowMode { Activation = 0, Display = 1 }

    /// <summary>
    /// Read-only view of a licence: its ID, status, the user data fields and its limit. In
    /// Activation mode OK accepts the licence and Cancel refuses it; in Display mode there is only
    /// Close.
    /// </summary>
    public class FormShowLicense : Form
    {
        private CryptoLicense _License;
        /// <summary>
        /// With this default, a caller that never sets Mode gets the accept/refuse dialog.
        /// </summary>
        private LicenseShowMode _Mode = LicenseShowMode.Activation;

        private TableLayoutPanel tableLayoutFields;
        private TextBox textBoxID;
        private TextBox textBoxStatus;
        private TextBox textBoxUser;
        private TextBox textBoxCompany;
        private TextBox textBoxKey;
        private TextBox textBoxLimit;
        private Button buttonOK;
        private Button buttonCancel;

        public FormShowLicense()
        {
            InitializeComponent();
            // Called here so the buttons already match the default mode before any Mode
            // assignment.
            UpdateButtons();
        }

        public CryptoLicense License
        {
            get { return _License; }
            set { _License = value; }
        }

        public LicenseShowMode Mode
        {
            get { return _Mode; }
            set { _Mode = value; UpdateButtons(); }
        }

        /// <summary>
        /// In either mode buttonCancel stays the form's CancelButton, so Escape and the button both
        /// return DialogResult.Cancel; only its caption changes.
        /// </summary>
        private void UpdateButtons()
        {
            bool activation = _Mode == LicenseShowMode.Activation;
            buttonOK.Visible = activation;
            buttonCancel.Text = activation ? "Cancel" : "Close";
        }

        /// <summary>
        /// Fields as the main window shows them: user data split by LR.Delimiter gives the user
        /// name and company first and the licence key and validity last. Missing fields stay
        /// empty.
        /// </summary>
        private void ShowLicense()
        {
            // With no licence every box keeps its empty text.
            if (_License == null)
                return;

            textBoxID.Text = _License.ID.ToString();
            textBoxStatus.Text = _License.Status.ToString();

            // A null UserData becomes an empty string, which splits to a single part, so the user
            // fields are skipped. For four parts A, B, K, V: user is A, company B, key K, validity
            // V. With exactly two parts, key and validity reuse parts 0 and 1.
            string[] userData = (_License.UserData ?? "").Split(DordeRel.ZaltarixSC.LR.Delimiter, StringSplitOptions.None);
            string validity = "";
            if (userData.Length >= 2)
            {
                textBoxUser.Text = userData[0];
                textBoxCompany.Text = userData[1];
                textBoxKey.Text = userData[userData.Length - 2];
                validity = userData[userData.Length - 1];
            }

            // The tests are ordered: executions below 32767 come first, then usage days above 0
            // and below 32767, then an expiry year before 9999. Otherwise the validity part is
            // shown. For example, MaxUsageDays 30 with CurrentUsageDays 12 shows 30 and 18
            // remaining.
            if (_License.MaxExecutions < 32767)
            {
                textBoxLimit.Text = "<max-executions-text>" + _License.MaxExecutions.ToString();
            }
            else if (_License.MaxUsageDays > 0 && _License.MaxUsageDays < 32767)
            {
                textBoxLimit.Text = "<max-usage-days-text>" + _License.MaxUsageDays.ToString()
                    + "<remaining-days-text>" + (_License.MaxUsageDays - _License.CurrentUsageDays).ToString();
            }
            else if (_License.DateExpires.Year < 9999)
            {
                textBoxLimit.Text = "<expiry-date-text>" + _License.DateExpires.ToShortDateString();
            }
            else
            {
                textBoxLimit.Text = "<unlimited-license-text>" + validity;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ShowLicense();
        }

        /// <summary>
        /// Puts a caption label in column 0 and a filling read-only box in column 1 of the given
        /// row, and returns the box so InitializeComponent can keep it in a field.
        /// </summary>
        private TextBox AddField(string caption, int row)
        {
            Label label = new Label() { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left };
            TextBox textBox = new TextBox() { ReadOnly = true, BorderStyle = BorderStyle.FixedSingle, Dock = DockStyle.Fill };
            this.tableLayoutFields.Controls.Add(label, 0, row);
            this.tableLayoutFields.Controls.Add(textBox, 1, row);
            return textBox;
        }

        private void InitializeComponent()
        {
            this.tableLayoutFields = new TableLayoutPanel();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // tableLayoutFields
            // 
            this.tableLayoutFields.ColumnCount = 2;
            this.tableLayoutFields.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            this.tableLayoutFields.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutFields.Location = new Point(12, 12);
            this.tableLayoutFields.Name = "tableLayoutFields";
            this.tableLayoutFields.RowCount = 6;
            this.tableLayoutFields.Size = new Size(420, 162);
            this.textBoxID = AddField("ID:", 0);
            this.textBoxStatus = AddField("Status:", 1);
            this.textBoxUser = AddField("User:", 2);
            this.textBoxCompany = AddField("Company:", 3);
            this.textBoxKey = AddField("Key:", 4);
            this.textBoxLimit = AddField("Limit:", 5);
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = Color.LightGreen;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Location = new Point(278, 184);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(74, 23);
            this.buttonOK.TabIndex = 1;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = Color.PapayaWhip;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Location = new Point(358, 184);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(74, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // FormShowLicense
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(444, 219);
            this.Controls.Add(this.tableLayoutFields);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormShowLicense";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "License";
            this.ResumeLayout(false);
        }
    }
}
