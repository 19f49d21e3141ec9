/*
 * Collects the login, description, passwords and expiry date of one user in a single dialog that
 * is reused for adding, copying and editing. Before each showing, DopiszUzytkownik,
 * KopiaUzytkownik or ModyfikujUzytkownik resets the fields, sets which of them are editable and
 * sets modyfikuj. btnOk_Click then validates the input, builds a Uzytkownik and saves it through
 * the UserLookup, choosing the path from modyfikuj. On success DaneWprowadzone is set and the form
 * closes; on a validation or save failure a message is shown and the form stays open.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using Infra.Bezpieczenstwo;
using Infra.Formy;

namespace Infra.LoginManager
{
	/// <summary>
	/// Summary description for FrmSlUzytkownikowDM.
	/// </summary>
	internal sealed class FrmSlUzytkownikowDM : System.Windows.Forms.Form
	{
		/// <summary>
		/// Wymagana zmienna projektant.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The designer forces upper case and a limit of 10 characters on this field.
		/// </summary>
		private ValidTextBox txtLogin;
		private ValidTextBox txtDescription;
		private ValidTextBox txtPassword;
		private ValidTextBox txtPasswordAgain;
		private NullableDateTimePicker dtpExpiryDate;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;

		private UserLookup	control;
		private System.Windows.Forms.Label label6;
		private ValidTextBox txtPrevPassword;
		/// <summary>
		/// Zachowuje kod mowiacy o tym, czy modyfikujemy czy tez wprowadzamy
		/// w momencie nacisniecia Ok.
		/// </summary>
		private bool	modyfikuj;

		internal FrmSlUzytkownikowDM(UserLookup control)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.control = control;
		}

		
		internal void ApplyPermissions(Uprawnienia upr, System.Windows.Forms.MainMenu menu)
		{
			txtDescription.Enabled = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Null until Ok succeeds. Each setup method resets it, so after the dialog closes the
		/// caller can tell a cancel from a save.
		/// </summary>
		public Uzytkownik DaneWprowadzone { get; private set; }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtLogin = new ValidTextBox();
			this.txtDescription = new ValidTextBox();
			this.txtPassword = new ValidTextBox();
			this.txtPasswordAgain = new ValidTextBox();
			this.dtpExpiryDate = new NullableDateTimePicker(); ;
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.label6 = new System.Windows.Forms.Label();
			this.txtPrevPassword = new Infra.Formy.ValidTextBox();
			this.SuspendLayout();
			
			// 
			// txtLogin
			// 
			this.txtLogin.CharacterCasing = CharacterCasing.Upper;
			this.txtLogin.FieldReference = "";
			this.txtLogin.Location = new System.Drawing.Point(104, 4);
			this.txtLogin.MaxLength = 10;
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.Required = true;
			this.txtLogin.Size = new System.Drawing.Size(184, 20);
			this.txtLogin.TabIndex = 0;
			this.txtLogin.Text = "";
			this.txtLogin.ValidText = "";
			// 
			// txtDescription
			// 
			this.txtDescription.FieldReference = "";
			this.txtDescription.Location = new System.Drawing.Point(104, 36);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Required = true;
			this.txtDescription.Size = new System.Drawing.Size(184, 84);
			this.txtDescription.TabIndex = 1;
			this.txtDescription.Text = "";
			this.txtDescription.ValidText = "";
			// 
			// txtPassword
			// 
			this.txtPassword.FieldReference = "";
			this.txtPassword.Location = new System.Drawing.Point(104, 164);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(184, 20);
			this.txtPassword.TabIndex = 3;
			this.txtPassword.Text = "";
			this.txtPassword.ValidText = "";
			// 
			// txtPasswordAgain
			// 
			this.txtPasswordAgain.FieldReference = "";
			this.txtPasswordAgain.Location = new System.Drawing.Point(104, 196);
			this.txtPasswordAgain.Name = "txtPasswordAgain";
			this.txtPasswordAgain.PasswordChar = '*';
			this.txtPasswordAgain.Size = new System.Drawing.Size(184, 20);
			this.txtPasswordAgain.TabIndex = 4;
			this.txtPasswordAgain.Text = "";
			this.txtPasswordAgain.ValidText = "";
			// 
			// dtpExpiryDate
			// 
			this.dtpExpiryDate.Location = new System.Drawing.Point(104, 228);
			this.dtpExpiryDate.Name = "dtpExpiryDate";
			this.dtpExpiryDate.Size = new System.Drawing.Size(188, 20);
			this.dtpExpiryDate.TabIndex = 5;
			this.dtpExpiryDate.Value = new System.DateTime(2004, 3, 1, 16, 0, 39, 640);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 5;
			this.label1.Text = "Login";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Opis";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(4, 168);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 7;
			this.label3.Text = "Hasło";
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(4, 200);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 16);
			this.label4.TabIndex = 8;
			this.label4.Text = "Hasło ponownie";
			// 
			// label5
			// 
			this.label5.Location = new System.Drawing.Point(4, 232);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(100, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "Data ważności";
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(100, 264);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(100, 24);
			this.button1.TabIndex = 6;
			this.button1.Text = "Ok";
			this.button1.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(208, 264);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(100, 24);
			this.button2.TabIndex = 7;
			this.button2.Text = "Anuluj";
			this.button2.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// label6
			// 
			this.label6.Location = new System.Drawing.Point(4, 136);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(100, 16);
			this.label6.TabIndex = 12;
			this.label6.Text = "Aktualne hasło";
			// 
			// txtPrevPassword
			// 
			this.txtPrevPassword.FieldReference = "";
			this.txtPrevPassword.Location = new System.Drawing.Point(104, 132);
			this.txtPrevPassword.Name = "txtPrevPassword";
			this.txtPrevPassword.PasswordChar = '*';
			this.txtPrevPassword.Size = new System.Drawing.Size(184, 20);
			this.txtPrevPassword.TabIndex = 0;
			this.txtPrevPassword.Text = "";
			this.txtPrevPassword.ValidText = "";
			// 
			// FrmSlUzytkownikowDM
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(316, 294);
			this.Controls.Add(this.txtPrevPassword);
			this.Controls.Add(this.txtPasswordAgain);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtLogin);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.dtpExpiryDate);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSlUzytkownikowDM";
			this.ShowInTaskbar = false;
			this.Text = "Użytkownicy - dod. / mod.";
			this.KeyPress += new KeyPressEventHandler(FrmSlUzytkownikowDM_KeyPress);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// In add mode every field is blank and the login is editable, and the current-password box
		/// is disabled because a new user has no password yet. The expiry starts at the picker's
		/// MinDate.
		/// </summary>
		internal void DopiszUzytkownik()
		{
			DaneWprowadzone = null;
			txtLogin.Text = "";
			txtLogin.ClearErrors();
			txtLogin.Enabled = true;
			txtPassword.Text = "";
			txtPassword.ClearErrors();
			txtPassword.Enabled = true;
			txtPasswordAgain.Text = "";
			txtPasswordAgain.ClearErrors();
			txtPasswordAgain.Enabled = true;
			txtDescription.Text = "";
			txtDescription.ClearErrors();
			txtPrevPassword.Text = "";
			txtPrevPassword.ClearErrors();
			txtPrevPassword.Enabled = false;
			dtpExpiryDate.Value = dtpExpiryDate.MinDate;
			modyfikuj = false;
			txtLogin.Select();
		}

		/// <summary>
		/// In edit mode the login is locked and the description and expiry are loaded. The password
		/// boxes start blank, so leaving them empty keeps the existing password through
		/// UpdateUserWithoutPassword.
		/// </summary>
		internal void ModyfikujUzytkownik(Uzytkownik uzytkownik)
		{
			DaneWprowadzone = null;
			txtLogin.Text = uzytkownik.login;
			txtLogin.ClearErrors();
			txtLogin.Enabled = false;
			txtPassword.Text = "";
			txtPassword.ClearErrors();
			txtPasswordAgain.Text = "";
			txtPasswordAgain.ClearErrors();
			txtPrevPassword.Text = "";
			txtPrevPassword.ClearErrors();
			txtPrevPassword.Enabled = true;
			txtDescription.Text = uzytkownik.description;
			txtDescription.ClearErrors();
			dtpExpiryDate.Value = uzytkownik.expiryDate;
			modyfikuj = true;
			txtDescription.Select();
		}

		/// <summary>
		/// Copy prefills the login, description and expiry from the source user but leaves the
		/// login editable and the passwords blank. Because modyfikuj is false, the result is saved
		/// through the add path.
		/// </summary>
		internal void KopiaUzytkownik(Uzytkownik uzytkownik)
		{
 			DaneWprowadzone = null;
			txtLogin.Text = uzytkownik.login;
			txtLogin.ClearErrors();
			txtLogin.Enabled = true;
			txtPassword.Text = "";
			txtPassword.ClearErrors();
			txtPassword.Enabled = true;
			txtPasswordAgain.Text = "";
			txtPasswordAgain.ClearErrors();
			txtPasswordAgain.Enabled = true;
			txtPrevPassword.Text = "";
			txtPrevPassword.ClearErrors();
			txtPrevPassword.Enabled = false;
			txtDescription.Text = uzytkownik.description;
			txtDescription.ClearErrors();
			dtpExpiryDate.Value = uzytkownik.expiryDate;
			modyfikuj = false;
			txtDescription.Select();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Login and description are marked Required, and IsOk is checked in field order so
			// focus lands on the first field that fails.
			if (txtLogin.IsOk() == false)
			{
				MessageBox.Show(this, "Pole Login jest wymagane", 
					"Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtLogin.Select();
				return;
			}

			if (txtDescription.IsOk() == false)
			{
				MessageBox.Show(this, "Pole Opis jest wymagane", 
					"Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtDescription.Select();
				return;
			}
            // After this check both password boxes hold the same text, and the branches below rely
            // on that.
            if (txtPassword.Text != txtPasswordAgain.Text)
			{
				MessageBox.Show(this, "Hasło i Hasło ponownie są różne", 
					"Błędne dane", MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtPasswordAgain.Select();
				return;
			}

			Uzytkownik uzytkownik;
			try
			{
				// Both dates before the expiry are set to today. A failure in the constructor
				// shows a general error and keeps the dialog open.
				uzytkownik = new Uzytkownik(
					txtLogin.Text,
					txtPassword.Text,
					txtDescription.Text,
					DateTime.Today,
					DateTime.Today,
					dtpExpiryDate.Value,
					"InfraSQL");
			}
			catch
			{
				MessageBox.Show(this, "Wystąpił nieznany błąd. \nProszę upewnić się, ze wprowadzone dane są prawidłowe,\n i spróbować ponownie. \n gdyby błąd się powtarzal,\n proszę zgłościć obsłudze technicznej", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			
			if (modyfikuj)
			{
				try
				{
					// Any text in either box means a password change checked against the current
					// password; for example, a blank new password with the current one filled
					// still calls ChangePassword. Only when both are blank does the password stay
					// as it is.
					if ((txtPassword.Text != "") || (txtPrevPassword.Text != ""))
						control.ChangePassword(uzytkownik, txtPrevPassword.Text);
					else
						control.UpdateUserWithoutPassword(uzytkownik);
					DaneWprowadzone = uzytkownik;
				}
				catch (Exception ex)
				{
					ex.ToString();
					MessageBox.Show(this, "Modyfikowanie nie powiodło się", "Błąd",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else
			{
				// The passwords are already equal here, so this fires only when both are blank; No
				// is the default answer.
				if ((txtPassword.Text == "") || (txtPasswordAgain.Text == ""))
				{
					if (MessageBox.Show(this, "Czy stworzyć użytkownika bez hasła?", "Uwaga!", 
						MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button2) == DialogResult.No)
					{
						txtPassword.Select();
						return;
					}
				}
				try
				{
					control.DodajUzytkownik(uzytkownik);
					DaneWprowadzone = uzytkownik;
				}
				catch
				{
					MessageBox.Show(this, "Dodawanie nie powiodło się", "Błąd",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			// A dialog shown with ShowDialog is not disposed by Close, so the same instance serves
			// the next add, copy or edit.
			this.Close();
		}

		private void btnAnuluj_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Enter moves focus to the next control, as Tab does, and Escape closes the dialog without
		/// saving.
		/// </summary>
		private void FrmSlUzytkownikowDM_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Enter) this.ProcessTabKey(true);
			if (e.KeyChar == (char)Keys.Escape) Close();
		}
	}
}
