/*
 * Shows the user dictionary in a read-only grid and hands add, copy, edit, delete and search to
 * the UserLookup it was given, then rebuilds the grid from control.OdswiezDane() after each
 * action. UstawDane binds the table and also binds txtLogin to its Login column, so that box
 * always holds the login of the current grid row, and every action reads its target login from
 * there. Changes to that text run txtLogin_TextChanged, which enables or disables delete and edit
 * for each account. Closing is cancelled and passed to control.HideLookup, so the same form
 * instance stays alive between uses.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Data;
using Infra.Bezpieczenstwo;
using Infra.Konwersje;
using Infra.Formy;

namespace Infra.LoginManager
{
	/// <summary>
	/// Summary description for FrmSlUzytkownikow.
	/// </summary>
	internal sealed class FrmSlUzytkownikow : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dgUzytkownicy;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.Button btnModyfikuj;
		private System.Windows.Forms.Button btnUsun;
		private System.Windows.Forms.Button btnSzukaj;
		/// <summary>
		/// Bound to the Login column in UstawDane; the grid, docked to fill and added to Controls
		/// first, sits on top of it and covers it.
		/// </summary>
		private System.Windows.Forms.TextBox txtLogin;
		/// <summary>
		/// Wymagana zmienna projektant.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.Button btnKopia;

		/// <summary>
		/// Performs every data operation; this form only displays the results and forwards button
		/// actions.
		/// </summary>
		private UserLookup		control;

		internal FrmSlUzytkownikow (UserLookup control, System.Windows.Forms.MainMenu menu) 
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			this.control = control;
			// The form gets its own copy of the menu rather than sharing the items of the menu
			// passed in.
			Menu = menu.CloneMenu();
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
			this.dgUzytkownicy = new System.Windows.Forms.DataGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnSzukaj = new System.Windows.Forms.Button();
			this.btnUsun = new System.Windows.Forms.Button();
			this.btnModyfikuj = new System.Windows.Forms.Button();
			this.btnDodaj = new System.Windows.Forms.Button();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.btnKopia = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).BeginInit();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dgUzytkownicy
			// 
			this.dgUzytkownicy.DataMember = "";
			this.dgUzytkownicy.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgUzytkownicy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgUzytkownicy.Location = new System.Drawing.Point(0, 0);
			this.dgUzytkownicy.Name = "dgUzytkownicy";
			this.dgUzytkownicy.ReadOnly = true;
			this.dgUzytkownicy.Size = new System.Drawing.Size(762, 419);
			this.dgUzytkownicy.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnKopia);
			this.panel1.Controls.Add(this.btnSzukaj);
			this.panel1.Controls.Add(this.btnUsun);
			this.panel1.Controls.Add(this.btnModyfikuj);
			this.panel1.Controls.Add(this.btnDodaj);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 419);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(762, 36);
			this.panel1.TabIndex = 1;
			// 
			// btnSzukaj
			// 
			this.btnSzukaj.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnSzukaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSzukaj.Location = new System.Drawing.Point(658, 8);
			this.btnSzukaj.Name = "btnSzukaj";
			this.btnSzukaj.Size = new System.Drawing.Size(100, 24);
			this.btnSzukaj.TabIndex = 4;
			this.btnSzukaj.Text = "Szukaj";
			this.btnSzukaj.Click += new System.EventHandler(this.btnSzukaj_Click);
			// 
			// btnUsun
			// 
			this.btnUsun.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUsun.Location = new System.Drawing.Point(550, 8);
			this.btnUsun.Name = "btnUsun";
			this.btnUsun.Size = new System.Drawing.Size(100, 24);
			this.btnUsun.TabIndex = 3;
			this.btnUsun.Text = "Usuń";
			this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
			// 
			// btnModyfikuj
			// 
			this.btnModyfikuj.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnModyfikuj.Location = new System.Drawing.Point(444, 8);
			this.btnModyfikuj.Name = "btnModyfikuj";
			this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
			this.btnModyfikuj.TabIndex = 2;
			this.btnModyfikuj.Text = "Zmień";
			this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
			// 
			// btnDodaj
			// 
			this.btnDodaj.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDodaj.Location = new System.Drawing.Point(232, 8);
			this.btnDodaj.Name = "btnDodaj";
			this.btnDodaj.Size = new System.Drawing.Size(100, 24);
			this.btnDodaj.TabIndex = 0;
			this.btnDodaj.Text = "Dopisz";
			this.btnDodaj.Click += new System.EventHandler(this.btnDopisz_Click);
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(220, 80);
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.Size = new System.Drawing.Size(100, 20);
			this.txtLogin.TabIndex = 2;
			this.txtLogin.Text = "Ukryta";
			this.txtLogin.TextChanged += new System.EventHandler(this.txtLogin_TextChanged);
			// 
			// btnKopia
			// 
			this.btnKopia.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnKopia.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnKopia.Location = new System.Drawing.Point(338, 8);
			this.btnKopia.Name = "btnKopia";
			this.btnKopia.Size = new System.Drawing.Size(100, 24);
			this.btnKopia.TabIndex = 1;
			this.btnKopia.Text = "&Kopia";
			this.btnKopia.Click += new System.EventHandler(this.btnKopia_Click);
			// 
			// FrmSlUzytkownikow
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(762, 455);
			this.Controls.Add(this.dgUzytkownicy);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtLogin);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSlUzytkownikow";
			this.ShowInTaskbar = false;
			this.Text = "Słownik użytkowników";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmSlUzytkownikow_Closing);
			this.KeyPress += new KeyPressEventHandler(FrmSlUzytkownikow_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		/// <summary>
		/// Called after every action with a fresh table, so the styles are rebuilt each time; they
		/// take effect only when the table's TableName is "Uzytkownicy", otherwise the grid shows
		/// default columns.
		/// </summary>
		internal void UstawDane(System.Data.DataTable tabela)
		{
			dgUzytkownicy.DataSource = tabela;
			// utworz definicje wyswietlania
			DataGridTableStyle ts;
			DataGridTextBoxColumn c1, c2;
			DataGridTextBoxColumn c3, c4, c5;

			ts = new DataGridTableStyle();
			ts.MappingName = "Uzytkownicy";
         
			c1 = new DataGridTextBoxColumn();
			c1.MappingName = "Login";
			c1.HeaderText = "Identyfikator";
			c1.Width = 100;

			c2 = new DataGridTextBoxColumn();
			c2.MappingName = "Description";
			c2.HeaderText = "Opis";
			c2.Width = 150;

			// Each of the three date columns passes its cell values through Dates.ConvertNullDates
			// before they are shown.
			c3 = new DataGridConvertingTextBoxColumn();
			c3.MappingName = "LastLogin";
			c3.HeaderText = "Ost logowanie";
			c3.Width = 80;
			((DataGridConvertingTextBoxColumn)c3).DelegatDekodujacy = 
				new Infra.Formy.DataGridConvertingTextBoxColumn.Dekoduj(Dates.ConvertNullDates);

			c4 = new DataGridConvertingTextBoxColumn();
			c4.MappingName = "LastFailedLogin";
			c4.HeaderText = "Ost. nieudane";
			c4.Width = 80;
			((DataGridConvertingTextBoxColumn)c4).DelegatDekodujacy = 
				new Infra.Formy.DataGridConvertingTextBoxColumn.Dekoduj(Dates.ConvertNullDates);

			c5 = new DataGridConvertingTextBoxColumn();
			c5.MappingName = "ExpiryDate";
			c5.HeaderText = "Term. ważności";
			c5.Width = 90;
			((DataGridConvertingTextBoxColumn)c5).DelegatDekodujacy = 
				new Infra.Formy.DataGridConvertingTextBoxColumn.Dekoduj(Dates.ConvertNullDates);


			ts.GridColumnStyles.Add(c1);
			ts.GridColumnStyles.Add(c2);
			ts.GridColumnStyles.Add(c3);
			ts.GridColumnStyles.Add(c4);
			ts.GridColumnStyles.Add(c5);

			// Clearing first stops repeated calls from stacking several styles with the same
			// mapping name.
			dgUzytkownicy.TableStyles.Clear();
			dgUzytkownicy.TableStyles.Add(ts);

			// The old binding points at the previous table, and a second binding on Text would be
			// rejected, so it is removed first.
			txtLogin.DataBindings.Clear();
			txtLogin.DataBindings.Add("Text", tabela, "Login");
		}

		internal void ApplyPermissions(Uprawnienia upr, System.Windows.Forms.MainMenu menu)
		{
			Menu = menu.CloneMenu();

			btnDodaj.Enabled = true;
			// Delete and edit follow the current login, so protected accounts stay protected.
			txtLogin_TextChanged(this, EventArgs.Empty);
		}

		private void btnUsun_Click(object sender, System.EventArgs e)
		{
			// -1 means there is no current row, for example when the table is empty.
			if (dgUzytkownicy.CurrentRowIndex > -1)
			{
				// Button2 makes No the default, so pressing Enter does not delete.
				if (MessageBox.Show(this, "Usunąć?", "Uwaga!", 
					MessageBoxButtons.YesNo, MessageBoxIcon.Warning,
					MessageBoxDefaultButton.Button2) == DialogResult.Yes)
				{
					try
					{
						control.UsunUzytkownik(txtLogin.Text);
					}
					catch
					{
						MessageBox.Show(this, "Usunięcie nie powiodło się", "Błąd",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
				}

				// The refresh runs even after No or a failed delete, so the grid always matches
				// the store.
				this.UstawDane(control.OdswiezDane());
			}
		}

		private void btnKopia_Click(object sender, System.EventArgs e)
		{
			if (dgUzytkownicy.CurrentRowIndex > -1)
			{
				// Rebinding resets the position, so the row index is saved here and restored after
				// the refresh.
				int index = dgUzytkownicy.CurrentRowIndex;
				control.KopiaUzytkownik(txtLogin.Text);
				this.UstawDane(control.OdswiezDane());
				dgUzytkownicy.CurrentRowIndex = index;
			}
		}

		private void btnModyfikuj_Click(object sender, System.EventArgs e)
		{
			if (dgUzytkownicy.CurrentRowIndex > -1)
			{
				int index = dgUzytkownicy.CurrentRowIndex;
				control.EditUserByLogin(txtLogin.Text);
				this.UstawDane(control.OdswiezDane());
				dgUzytkownicy.CurrentRowIndex = index;
			}
		}

		private void btnDopisz_Click(object sender, System.EventArgs e)
		{
			// Adding needs no selected row, so there is no row guard here.
			control.DodajUzytkownik();
			this.UstawDane(control.OdswiezDane());						
		}

		private void FrmSlUzytkownikow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			control.HideLookup();
		}

		private void btnSzukaj_Click(object sender, System.EventArgs e)
		{
			// A null result means nothing was chosen; the grid is still refreshed.
			Uzytkownik wybrany = control.SelectUser();
			this.UstawDane(control.OdswiezDane());
			if (wybrany != null)
			{
				DataTable dt = (DataTable)dgUzytkownicy.DataSource;
				dt.Rows.Find(wybrany.login);
				int i = 0;
				// This is a linear scan on the Login text. With rows A, B, C and B chosen, i stops
				// at 1; if there is no match, i ends at Count and the selection is left alone.
				while (i < dt.Rows.Count && dt.Rows[i]["Login"].ToString() != wybrany.login)
					i++;
				if (i < dt.Rows.Count)
				{
					dgUzytkownicy.CurrentRowIndex = i;
					dgUzytkownicy.Select(i);
				}
			}
		}

		private void txtLogin_TextChanged(object sender, System.EventArgs e)
		{
			switch (txtLogin.Text)
			{
				// An INFRA account can never be deleted, and only a logged-in INFRA user may edit
				// it.
				case "INFRA":
					btnUsun.Enabled = false;
					if (CryptoInit.Permissions.Login == "INFRA")
						btnModyfikuj.Enabled = true;
					else
						btnModyfikuj.Enabled = false;
					break;

				// An ADMIN account cannot be deleted but anyone may edit it.
				case "ADMIN":
					btnUsun.Enabled = false;
					btnModyfikuj.Enabled = true;
					break;

				default:
					btnModyfikuj.Enabled = true;
					btnUsun.Enabled = true;
					break;
			}
		}

		private void FrmSlUzytkownikow_KeyPress(object sender, KeyPressEventArgs e)
		{
			// With KeyPreview on, Escape closes the form and Enter moves focus like Tab.
			if (e.KeyChar == (char)Keys.Escape) Close();
			if (e.KeyChar == (char)Keys.Enter) this.ProcessTabKey(true);
		}
	}
}
