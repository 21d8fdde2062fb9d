/*
 * Collects a user's contact details and licence status in a dialog, then writes them with a
 * request code and build string to a user-chosen file. The constructor receives the request code
 * and build, shows both read-only, and keeps them for the record. Pressing OK opens a save dialog
 * and then SaveLicenseRequest, which joins the fields, appends a checksum, encrypts the line and
 * writes it. Assigning Adapters refills the adapter drop-down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using RenteRa;
using DordeRel.ZaltarixSC;
using AssemblyLoading;


namespace LanveNix
{
	public class FormLicenseRequest : Form
	{
		private const string SaveDialogFilter = "text files(*.txt)|*.txt|all files(*.*)|*.*";
		/// <summary>
		/// Request code from the constructor; it becomes the last data field, just before the
		/// checksum.
		/// </summary>
		private string m_LicenseRequest;
		private string m_Build;
		private List<ZaltarixAdapterCAN_Base> _Adapters;

		private IContainer components;
		private TextBox textBoxName;
		private Label label1;
		private TextBox textBoxEmail;
		private Label label2;
		private Button buttonOK;
		private Button buttonCancel;
		private TextBox textBoxLicenseRequest;
		private Label label6;
		private TextBox textBoxControlSerial;
		private Label label5;
		private TextBox textBoxContactName;
		private Label label4;
		private TextBox textBoxPosition;
		private Label label3;
		private TextBox textBoxTelephone;
		private Label label7;
		private TextBox textBoxProgram;
		private Label label8;
		private TextBox textBoxCountry;
		private Label label9;
		private TextBox textBoxPhone;
		private Label label10;
		private PictureBox Logo;
		private Label label11;
		private Label label12;
		private ComboBox cb_adapter;
		private TextBox tb_build;
		private Label label13;
		private RadioButton rb_NotLic;
		private RadioButton rb_Lic;
		private Label label14;

		/// <summary>
		/// rq and build are stored and also displayed; the displayed copies are never read back.
		/// </summary>
		public FormLicenseRequest(string rq, string build)
		{
			InitializeComponent();
			m_LicenseRequest = rq;
			m_Build = build;
			textBoxLicenseRequest.Text = rq;
			tb_build.Text = build;
		}

		public List<ZaltarixAdapterCAN_Base> Adapters
		{
			get { return (_Adapters); }
			// Each assignment rebinds the combo box, so replacing the list refreshes the choices.
			set 
			{
				_Adapters = value;
				UpdateDisplay();
			}
		}

		/// <summary>
		/// Field order here defines the record layout: a fixed tag, then the text boxes, the
		/// licence flag, build, date and request code. Month and day are not zero-padded, so single
		/// digits take one character.
		/// </summary>
		private void SaveLicenseRequest(string FileName)
		{
			UTF8Encoding enc = new UTF8Encoding();
			try
			{	
				string str = "ZALTARIX" +
					LR.Delimiter[0] + textBoxEmail.Text +
					LR.Delimiter[0] + textBoxName.Text + 
					LR.Delimiter[0] + textBoxContactName.Text +
					LR.Delimiter[0] + textBoxPosition.Text +
					LR.Delimiter[0] + textBoxTelephone.Text +
					LR.Delimiter[0] + textBoxProgram.Text +
					LR.Delimiter[0] + textBoxCountry.Text +
					LR.Delimiter[0] + textBoxPhone.Text +
					LR.Delimiter[0] + textBoxControlSerial.Text +
					LR.Delimiter[0] + (rb_Lic.Checked ? "LIC" : "NOT_LIC") +
					LR.Delimiter[0] + m_Build +
					LR.Delimiter[0] + DateTime.Now.Year +"/"+ DateTime.Now.Month + "/"+ DateTime.Now.Day +
					LR.Delimiter[0] + m_LicenseRequest;
				// The checksum covers only the plaintext built so far, so it does not include
				// itself.
				uint checksum = Checksum.GetChecksum(0, str);
				str += LR.Delimiter[0] + checksum.ToString(); ;
				StreamWriter sw = new StreamWriter(FileName, false, enc);
				// Encryption is applied to the whole line, checksum included, after the checksum
				// is appended.
				str = StringCrypting.EncryptString(str);
				try
				{
					sw.WriteLine(str);
				}
				catch(Exception)
				{
				}
				finally
				{
					sw.Close();
				}
			}
			catch(Exception)
			{
			}
		}

		private void buttonSendLR_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.DefaultExt = "lr";
			saveFileDialog.Filter = SaveDialogFilter;
			if(saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				SaveLicenseRequest(saveFileDialog.FileName);
			}
		}

		private void UpdateDisplay()
		{
			// Items are shown through the "Text" member set in InitializeComponent.
			cb_adapter.DataSource = _Adapters;	
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region  Windows Designer generated code 
		
		private void InitializeComponent()
		{
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormLicenseRequest));
            this.textBoxName = new TextBox();
            this.label1 = new Label();
            this.textBoxEmail = new TextBox();
            this.label2 = new Label();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.textBoxLicenseRequest = new TextBox();
            this.label6 = new Label();
            this.textBoxControlSerial = new TextBox();
            this.label5 = new Label();
            this.textBoxContactName = new TextBox();
            this.label4 = new Label();
            this.textBoxPosition = new TextBox();
            this.label3 = new Label();
            this.textBoxTelephone = new TextBox();
            this.label7 = new Label();
            this.textBoxProgram = new TextBox();
            this.label8 = new Label();
            this.textBoxCountry = new TextBox();
            this.label9 = new Label();
            this.textBoxPhone = new TextBox();
            this.label10 = new Label();
            this.Logo = new PictureBox();
            this.label11 = new Label();
            this.label12 = new Label();
            this.cb_adapter = new ComboBox();
            this.tb_build = new TextBox();
            this.label13 = new Label();
            this.rb_NotLic = new RadioButton();
            this.rb_Lic = new RadioButton();
            this.label14 = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.Logo)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxName
            // 
            this.textBoxName.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxName.Location = new Point(110, 113);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new Size(344, 20);
            this.textBoxName.TabIndex = 2;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(18, 115);
            this.label1.Name = "label1";
            this.label1.Size = new Size(51, 13);
            this.label1.TabIndex = 8;
            this.label1.Text = "Name:";
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxEmail.Location = new Point(110, 90);
            this.textBoxEmail.Name = "textBoxEmail";
            this.textBoxEmail.Size = new Size(344, 20);
            this.textBoxEmail.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(18, 92);
            this.label2.Name = "label2";
            this.label2.Size = new Size(35, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Email:";
            // 
            // buttonOK
            // 
            this.buttonOK.BackColor = Color.LightGreen;
            this.buttonOK.FlatStyle = FlatStyle.Flat;
            this.buttonOK.Location = new Point(260, 402);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(94, 23);
            this.buttonOK.TabIndex = 10;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new EventHandler(this.buttonSendLR_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.BackColor = Color.PapayaWhip;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.FlatStyle = FlatStyle.Flat;
            this.buttonCancel.Location = new Point(360, 402);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(94, 23);
            this.buttonCancel.TabIndex = 11;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = false;
            // 
            // textBoxLicenseRequest
            // 
            this.textBoxLicenseRequest.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxLicenseRequest.Enabled = false;
            this.textBoxLicenseRequest.Location = new Point(110, 297);
            this.textBoxLicenseRequest.Name = "textBoxLicenseRequest";
            this.textBoxLicenseRequest.ReadOnly = true;
            this.textBoxLicenseRequest.Size = new Size(344, 20);
            this.textBoxLicenseRequest.TabIndex = 28;
            this.textBoxLicenseRequest.TabStop = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(18, 299);
            this.label6.Name = "label6";
            this.label6.Size = new Size(45, 13);
            this.label6.TabIndex = 29;
            this.label6.Text = "Request#:";
            // 
            // textBoxControlSerial
            // 
            this.textBoxControlSerial.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxControlSerial.Location = new Point(110, 274);
            this.textBoxControlSerial.Name = "textBoxControlSerial";
            this.textBoxControlSerial.Size = new Size(344, 20);
            this.textBoxControlSerial.TabIndex = 9;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(18, 276);
            this.label5.Name = "label5";
            this.label5.Size = new Size(35, 13);
            this.label5.TabIndex = 31;
            this.label5.Text = "Serial:";
            // 
            // textBoxContactName
            // 
            this.textBoxContactName.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxContactName.Location = new Point(110, 136);
            this.textBoxContactName.Name = "textBoxContactName";
            this.textBoxContactName.Size = new Size(344, 20);
            this.textBoxContactName.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(18, 138);
            this.label4.Name = "label4";
            this.label4.Size = new Size(75, 13);
            this.label4.TabIndex = 34;
            this.label4.Text = "Contact name:";
            // 
            // textBoxPosition
            // 
            this.textBoxPosition.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxPosition.Location = new Point(110, 159);
            this.textBoxPosition.Name = "textBoxPosition";
            this.textBoxPosition.Size = new Size(344, 20);
            this.textBoxPosition.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(18, 161);
            this.label3.Name = "label3";
            this.label3.Size = new Size(24, 13);
            this.label3.TabIndex = 36;
            this.label3.Text = "Title:";
            // 
            // textBoxTelephone
            // 
            this.textBoxTelephone.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxTelephone.Location = new Point(110, 182);
            this.textBoxTelephone.Name = "textBoxTelephone";
            this.textBoxTelephone.Size = new Size(344, 20);
            this.textBoxTelephone.TabIndex = 5;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(18, 184);
            this.label7.Name = "label7";
            this.label7.Size = new Size(32, 13);
            this.label7.TabIndex = 38;
            this.label7.Text = "Tel.#:";
            // 
            // textBoxProgram
            // 
            this.textBoxProgram.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxProgram.Location = new Point(110, 205);
            this.textBoxProgram.Name = "textBoxProgram";
            this.textBoxProgram.Size = new Size(344, 20);
            this.textBoxProgram.TabIndex = 6;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(18, 207);
            this.label8.Name = "label8";
            this.label8.Size = new Size(43, 13);
            this.label8.TabIndex = 40;
            this.label8.Text = "Program";
            // 
            // textBoxCountry
            // 
            this.textBoxCountry.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxCountry.Location = new Point(110, 228);
            this.textBoxCountry.Name = "textBoxCountry";
            this.textBoxCountry.Size = new Size(344, 20);
            this.textBoxCountry.TabIndex = 7;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(18, 230);
            this.label9.Name = "label9";
            this.label9.Size = new Size(68, 13);
            this.label9.TabIndex = 42;
            this.label9.Text = "Country code:";
            // 
            // textBoxPhone
            // 
            this.textBoxPhone.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxPhone.Location = new Point(110, 251);
            this.textBoxPhone.Name = "textBoxPhone";
            this.textBoxPhone.Size = new Size(344, 20);
            this.textBoxPhone.TabIndex = 8;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(18, 253);
            this.label10.Name = "label10";
            this.label10.Size = new Size(68, 13);
            this.label10.TabIndex = 44;
            this.label10.Text = "Country code:";
            // 
            // pictureBox1
            // 
            this.Logo.Image = ImageResources.Logo_AY;
            this.Logo.Location = new Point(21, 12);
            this.Logo.Name = "pictureBox1";
            this.Logo.Size = new Size(82, 72);
            this.Logo.SizeMode = PictureBoxSizeMode.StretchImage;
            this.Logo.TabIndex = 45;
            this.Logo.TabStop = false;
            // 
            // label11
            // 
            this.label11.BorderStyle = BorderStyle.FixedSingle;
            this.label11.ForeColor = Color.FromArgb(206, 52, 104);
            this.label11.Location = new Point(110, 12);
            this.label11.Name = "label11";
            this.label11.Size = new Size(344, 72);
            this.label11.TabIndex = 46;
            this.label11.Text = "Enter your name and contact information below, and select Send to send this liense request to ZALTARIX";
            this.label11.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // label12
            // 
            this.label12.BorderStyle = BorderStyle.FixedSingle;
            this.label12.ForeColor = Color.FromArgb(206, 52, 104);
            this.label12.Location = new Point(21, 438);
            this.label12.Name = "label12";
            this.label12.Size = new Size(433, 72);
            this.label12.TabIndex = 47;
            this.label12.Text = resources.GetString("label12.Text");
			this.label12.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// comboBoxAdapter
			// 
			this.cb_adapter.DisplayMember = "Text";
			this.cb_adapter.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cb_adapter.FormattingEnabled = true;
			this.cb_adapter.Location = new Point(142, 522);
			this.cb_adapter.Name = "comboBoxAdapter";
			this.cb_adapter.Size = new Size(183, 21);
			this.cb_adapter.TabIndex = 48;
			// 
			// tb_Build
			// 
			this.tb_build.BorderStyle = BorderStyle.FixedSingle;
			this.tb_build.Enabled = false;
			this.tb_build.Location = new Point(110, 320);
			this.tb_build.Name = "tb_build";
			this.tb_build.ReadOnly = true;
			this.tb_build.Size = new Size(344, 20);
			this.tb_build.TabIndex = 49;
			this.tb_build.TabStop = false;
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new Point(18, 322);
			this.label13.Name = "label13";
			this.label13.Size = new Size(54, 13);
			this.label13.TabIndex = 50;
			this.label13.Text = "Version: ";
			// 
			// rb_NotLic
			// 
			this.rb_NotLic.AutoSize = true;
			this.rb_NotLic.Checked = true;
			this.rb_NotLic.Location = new Point(110, 346);
			this.rb_NotLic.Name = "rb_NotLic";
			this.rb_NotLic.Size = new Size(74, 17);
			this.rb_NotLic.TabIndex = 80;
			this.rb_NotLic.TabStop = true;
			this.rb_NotLic.Text = "Not Licensed";
			this.rb_NotLic.UseVisualStyleBackColor = true;
			// 
			// rb_Lic
			// 
			this.rb_Lic.AutoSize = true;
			this.rb_Lic.Location = new Point(110, 369);
			this.rb_Lic.Name = "rb_Lic";
			this.rb_Lic.Size = new Size(120, 17);
			this.rb_Lic.TabIndex = 82;
			this.rb_Lic.Text = "License has expired";
			this.rb_Lic.UseVisualStyleBackColor = true;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.Location = new Point(18, 348);
			this.label14.Name = "label13";
			this.label14.Size = new Size(67, 13);
			this.label14.TabIndex = 83;
			this.label14.Text = "Lic. Status: ";
			// 
			// FormLicenseRequest
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.ClientSize = new Size(466, 561);
			this.Controls.Add(this.label14);
			this.Controls.Add(this.rb_Lic);
			this.Controls.Add(this.rb_NotLic);
			this.Controls.Add(this.tb_build);
			this.Controls.Add(this.label13);
			this.Controls.Add(this.cb_adapter);
			this.Controls.Add(this.label12);
			this.Controls.Add(this.label11);
			this.Controls.Add(this.Logo);
			this.Controls.Add(this.textBoxPhone);
			this.Controls.Add(this.label10);
			this.Controls.Add(this.textBoxCountry);
			this.Controls.Add(this.label9);
			this.Controls.Add(this.textBoxProgram);
			this.Controls.Add(this.label8);
			this.Controls.Add(this.textBoxTelephone);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.textBoxPosition);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textBoxContactName);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.textBoxControlSerial);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.textBoxLicenseRequest);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.textBoxEmail);
			this.Controls.Add(this.label2);
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.Icon = (Icon)resources.GetObject("$this.Icon");
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormLicenseRequest";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "License request";
			((System.ComponentModel.ISupportInitialize)(this.Logo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		#endregion

	}
}
