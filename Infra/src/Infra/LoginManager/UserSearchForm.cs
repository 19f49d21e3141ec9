/*
 * Shows the user list in a read-only grid for choosing, searching, adding, editing or deleting
 * users, all through the owning UserLookup. UstawDane binds a table to the grid and binds txtLogin
 * to its Login column, so txtLogin always holds the current row's login. The buttons use that
 * text, and its TextChanged handler enables or disables editing and deleting for the INFRA and
 * ADMIN accounts. Ok stores the chosen user on the controller and closes the form, which ends the
 * wait in SelectUser.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infra.LoginManager
{
	internal sealed class UserSearchForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnUsun;
		private System.Windows.Forms.Button btnModyfikuj;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.DataGrid dgUzytkownicy;
		private System.Windows.Forms.TextBox txtLogin;
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.TextBox txtSzukaj;
		private System.Windows.Forms.Button btnSzukaj;
		/// <summary>
		/// The owning controller; every data operation and lookup goes through it.
		/// </summary>
		private UserLookup control;

		internal UserSearchForm(UserLookup control)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.control = control;
		}

		/// <summary>
		/// Adding is always enabled here.
		/// </summary>
		internal void ApplyPermissions(Infra.Bezpieczenstwo.Uprawnienia upr, MainMenu menu)
		{
			btnDodaj.Enabled = true;
			// Delete and edit follow the current login, so protected accounts stay protected.
			txtLogin_TextChanged(this, EventArgs.Empty);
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnSzukaj = new System.Windows.Forms.Button();
			this.txtSzukaj = new System.Windows.Forms.TextBox();
			this.btnAnuluj = new System.Windows.Forms.Button();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnUsun = new System.Windows.Forms.Button();
			this.btnModyfikuj = new System.Windows.Forms.Button();
			this.btnDodaj = new System.Windows.Forms.Button();
			this.dgUzytkownicy = new System.Windows.Forms.DataGrid();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).BeginInit();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnSzukaj);
			this.panel1.Controls.Add(this.txtSzukaj);
			this.panel1.Controls.Add(this.btnAnuluj);
			this.panel1.Controls.Add(this.btnOk);
			this.panel1.Controls.Add(this.btnUsun);
			this.panel1.Controls.Add(this.btnModyfikuj);
			this.panel1.Controls.Add(this.btnDodaj);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 300);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(570, 64);
			this.panel1.TabIndex = 4;
			// 
			// btnSzukaj
			// 
			this.btnSzukaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSzukaj.Location = new System.Drawing.Point(468, 36);
			this.btnSzukaj.Name = "btnSzukaj";
			this.btnSzukaj.Size = new System.Drawing.Size(100, 24);
			this.btnSzukaj.TabIndex = 2;
			this.btnSzukaj.Text = "Szukaj";
			this.btnSzukaj.Click += new System.EventHandler(this.btnSzukaj_Click);
			// 
			// txtSzukaj
			// 
			this.txtSzukaj.Location = new System.Drawing.Point(248, 36);
			this.txtSzukaj.Name = "txtSzukaj";
			this.txtSzukaj.Size = new System.Drawing.Size(208, 20);
			this.txtSzukaj.TabIndex = 1;
			// 
			// btnAnuluj
			// 
			this.btnAnuluj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAnuluj.Location = new System.Drawing.Point(468, 4);
			this.btnAnuluj.Name = "btnAnuluj";
			this.btnAnuluj.Size = new System.Drawing.Size(100, 24);
			this.btnAnuluj.TabIndex = 7;
			this.btnAnuluj.Text = "Anuluj";
			this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// btnOk
			// 
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(360, 4);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(100, 24);
			this.btnOk.TabIndex = 3;
			this.btnOk.Text = "Ok";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnUsun
			// 
			this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUsun.Location = new System.Drawing.Point(252, 4);
			this.btnUsun.Name = "btnUsun";
			this.btnUsun.Size = new System.Drawing.Size(100, 24);
			this.btnUsun.TabIndex = 6;
			this.btnUsun.Text = "Usuń";
			this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
			// 
			// btnModyfikuj
			// 
			this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnModyfikuj.Location = new System.Drawing.Point(144, 4);
			this.btnModyfikuj.Name = "btnModyfikuj";
			this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
			this.btnModyfikuj.TabIndex = 5;
			this.btnModyfikuj.Text = "Zmień";
			this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
			// 
			// btnDodaj
			// 
			this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDodaj.Location = new System.Drawing.Point(36, 4);
			this.btnDodaj.Name = "btnDodaj";
			this.btnDodaj.Size = new System.Drawing.Size(100, 24);
			this.btnDodaj.TabIndex = 4;
			this.btnDodaj.Text = "Dopisz";
			this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
			// 
			// dgUzytkownicy
			// 
			this.dgUzytkownicy.DataMember = "";
			this.dgUzytkownicy.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgUzytkownicy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgUzytkownicy.Location = new System.Drawing.Point(0, 0);
			this.dgUzytkownicy.Name = "dgUzytkownicy";
			this.dgUzytkownicy.ReadOnly = true;
			this.dgUzytkownicy.Size = new System.Drawing.Size(570, 300);
			this.dgUzytkownicy.TabIndex = 0;
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(220, 80);
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.Size = new System.Drawing.Size(100, 20);
			this.txtLogin.TabIndex = 5;
			this.txtLogin.Text = "Ukryta";
			this.txtLogin.TextChanged += new System.EventHandler(this.txtLogin_TextChanged);
			// 
			// UserSearchForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(570, 364);
			this.Controls.Add(this.dgUzytkownicy);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtLogin);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserSearchForm";
			this.ShowInTaskbar = false;
			this.Text = "Użytkownicy - szukanie";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.UserSearchForm_KeyPress);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Rebinds the grid and rebuilds its column style each time it is called. The style's
		/// mapping name must match the bound table's name to take effect; the date columns are
		/// passed through ConvertNullDates for display.
		/// </summary>
		internal void UstawDane(System.Data.DataTable tabela)
		{
			dgUzytkownicy.DataSource = tabela;
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = ("Uzytkownicy");
			DataGridTextBoxColumn tc = new DataGridTextBoxColumn();
			tc.MappingName = ("Login");
			tc.HeaderText = ("Identyfikator");
			tc.Width = 70;
			DataGridTextBoxColumn tcDescription = new DataGridTextBoxColumn();
			tcDescription.MappingName = ("Description");
			tcDescription.HeaderText = ("Opis");
			tcDescription.Width = 190;
			Formy.DataGridConvertingTextBoxColumn tcLastLogin = new Formy.DataGridConvertingTextBoxColumn();
			tcLastLogin.MappingName = "LastLogin";
			tcLastLogin.HeaderText = "Ost logowanie";
			tcLastLogin.Width = 80;
			tcLastLogin.DelegatDekodujacy = new Formy.DataGridConvertingTextBoxColumn.Dekoduj(Infra.Konwersje.Dates.ConvertNullDates);
			Formy.DataGridConvertingTextBoxColumn tcLastFailedLogin = new Formy.DataGridConvertingTextBoxColumn();
			tcLastFailedLogin.MappingName = "LastFailedLogin";
			tcLastFailedLogin.HeaderText = "Ost. nieudane";
			tcLastFailedLogin.Width = 80;
			tcLastFailedLogin.DelegatDekodujacy = new Formy.DataGridConvertingTextBoxColumn.Dekoduj(Infra.Konwersje.Dates.ConvertNullDates);
			Formy.DataGridConvertingTextBoxColumn tcExpiryDate = new Formy.DataGridConvertingTextBoxColumn();
			tcExpiryDate.MappingName = "ExpiryDate";
			tcExpiryDate.HeaderText = "Term. ważności";
			tcExpiryDate.Width = 90;
			tcExpiryDate.DelegatDekodujacy = new Formy.DataGridConvertingTextBoxColumn.Dekoduj(Infra.Konwersje.Dates.ConvertNullDates);

			ts.GridColumnStyles.Add(tc);
			ts.GridColumnStyles.Add(tcDescription);
			ts.GridColumnStyles.Add(tcLastLogin);
			ts.GridColumnStyles.Add(tcLastFailedLogin);
			ts.GridColumnStyles.Add(tcExpiryDate);

			dgUzytkownicy.TableStyles.Clear();
			dgUzytkownicy.TableStyles.Add(ts);

			// Bindings are cleared first because a second binding to the same Text property would
			// throw.
			txtLogin.DataBindings.Clear();
			txtLogin.DataBindings.Add("Text", tabela, "Login");
		}

		private void btnDodaj_Click(object sender, System.EventArgs e)
		{
			control.DodajUzytkownik();
			this.UstawDane(control.OdswiezDane());
		}

		/// <summary>
		/// CurrentRowIndex is -1 when no row is current, so an empty list does nothing; the grid
		/// reloads after the edit dialog closes.
		/// </summary>
		private void btnModyfikuj_Click(object sender, System.EventArgs e)
		{
			if (dgUzytkownicy.CurrentRowIndex>-1)
			{
				control.EditUserByLogin(txtLogin.Text);
				this.UstawDane(control.OdswiezDane());
			}
		}

		/// <summary>
		/// The grid reloads after the prompt whether the answer was Yes or No.
		/// </summary>
		private void btnUsun_Click(object sender, System.EventArgs e)
		{
			if (dgUzytkownicy.CurrentRowIndex>-1)
			{
				if (MessageBox.Show(this, "Usunąć?", "Uwaga!", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2)==DialogResult.Yes)
				{
					try
					{
						control.UsunUzytkownik(txtLogin.Text);
					}
					catch
					{
						MessageBox.Show(this, "Usunięcie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					}
				}
				this.UstawDane(control.OdswiezDane());
			}
		}

		/// <summary>
		/// Empty search text leaves the current list unchanged; otherwise the grid is replaced by
		/// the matching rows.
		/// </summary>
		private void btnSzukaj_Click(object sender, System.EventArgs e)
		{
			if (txtSzukaj.Text!="")
			{
				this.UstawDane(control.FindUserRowsByLogin(txtSzukaj.Text));
			}
		}

		/// <summary>
		/// Setting znaleziony before closing is what lets SelectUser return the user.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			if (dgUzytkownicy.CurrentRowIndex>-1)
			{
				control.znaleziony = control.FindUserByLogin(txtLogin.Text);
				this.Close();
			}
		}

		private void btnAnuluj_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Enter moves focus to the next control instead of submitting; Escape closes the form as a
		/// cancel.
		/// </summary>
		private void UserSearchForm_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (e.KeyChar==(char)Keys.Enter)
			{
				this.ProcessTabKey(true);
			}
			if (e.KeyChar==(char)Keys.Escape)
			{
				this.Close();
			}
		}

		/// <summary>
		/// INFRA can be edited only while INFRA is the logged-in login, and neither INFRA nor ADMIN
		/// can be deleted from this form; every other login enables both buttons.
		/// </summary>
		private void txtLogin_TextChanged(object sender, System.EventArgs e)
		{
			switch (txtLogin.Text)
			{
				case "INFRA":btnModyfikuj.Enabled = CryptoInit.Permissions.Login =="INFRA";
					btnUsun.Enabled = false;
					break;
				case "ADMIN": btnModyfikuj.Enabled = true;
					btnUsun.Enabled = false;
					break;
				default: btnModyfikuj.Enabled = true;
					btnUsun.Enabled = true;
					break;
			}
		}

	}
}
