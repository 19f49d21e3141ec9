/*
 * Shows a read-only grid of login and database pairs supplied by the controller, and on "Zmień"
 * hands the current pair back to it. The two hidden text boxes are bound to the same table as the
 * grid, so their Text follows the grid's current row. UstawDane sets up that binding and must run
 * before the button reads the boxes. After each change the grid is rebuilt from a fresh table
 * returned by the controller. Closing and Escape both end in the controller hiding the form rather
 * than disposing it.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infra.Bezpieczenstwo;

namespace Infra.LoginManager
{
	/// <summary>
	/// Lista użytkowników z bazą danych, do której mają dostęp; "Zmień" otwiera FrmZarzBazamiDM.
	/// </summary>
	internal sealed class FrmZarzBazami : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dgUzytkownicy;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnModyfikuj;
		/// <summary>
		/// Ukryte pola niosące Login i DB bieżącego wiersza przez wiązanie danych, jak w
		/// FrmSlUzytkownikow.
		/// </summary>
		private System.Windows.Forms.TextBox txtLogin;
		private System.Windows.Forms.TextBox txtDB;
		private System.ComponentModel.Container components = null;

		private ZarzBazami control;

		internal FrmZarzBazami(ZarzBazami control, System.Windows.Forms.MainMenu menu)
		{
			InitializeComponent();

			this.control = control;
			Menu = menu.CloneMenu();
		}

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
		private void InitializeComponent()
		{
			this.dgUzytkownicy = new System.Windows.Forms.DataGrid();
			this.panel1 = new System.Windows.Forms.Panel();
			this.btnModyfikuj = new System.Windows.Forms.Button();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.txtDB = new System.Windows.Forms.TextBox();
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
			this.dgUzytkownicy.Size = new System.Drawing.Size(512, 339);
			this.dgUzytkownicy.TabIndex = 0;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnModyfikuj);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 339);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(512, 36);
			this.panel1.TabIndex = 1;
			// 
			// btnModyfikuj
			// 
			this.btnModyfikuj.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnModyfikuj.Location = new System.Drawing.Point(408, 8);
			this.btnModyfikuj.Name = "btnModyfikuj";
			this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
			this.btnModyfikuj.TabIndex = 0;
			this.btnModyfikuj.Text = "Zmień";
			this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(220, 80);
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.Size = new System.Drawing.Size(100, 20);
			this.txtLogin.TabIndex = 2;
			this.txtLogin.Text = "Ukryta";
			// 
			// txtDB
			// 
			this.txtDB.Location = new System.Drawing.Point(220, 110);
			this.txtDB.Name = "txtDB";
			this.txtDB.Size = new System.Drawing.Size(100, 20);
			this.txtDB.TabIndex = 3;
			this.txtDB.Text = "Ukryta";
			// 
			// FrmZarzBazami
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(512, 375);
			this.Controls.Add(this.dgUzytkownicy);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtLogin);
			this.Controls.Add(this.txtDB);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmZarzBazami";
			this.ShowInTaskbar = false;
			this.Text = "Dostęp użytkowników do baz danych";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmZarzBazami_Closing);
			this.KeyPress += new KeyPressEventHandler(FrmZarzBazami_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Tabela "Uzytkownicy" z kolumnami Login i DB.
		/// </summary>
		internal void UstawDane(DataTable tabela)
		{
			dgUzytkownicy.DataSource = tabela;

			// MappingName must equal the table's TableName, "Uzytkownicy"; otherwise the grid
			// ignores this style and shows every column with default headers.
			DataGridTableStyle ts = new DataGridTableStyle();
			ts.MappingName = "Uzytkownicy";

			DataGridTextBoxColumn c1 = new DataGridTextBoxColumn();
			c1.MappingName = "Login";
			c1.HeaderText = "Identyfikator";
			c1.Width = 150;

			DataGridTextBoxColumn c2 = new DataGridTextBoxColumn();
			c2.MappingName = "DB";
			c2.HeaderText = "Baza danych";
			c2.Width = 300;

			ts.GridColumnStyles.Add(c1);
			ts.GridColumnStyles.Add(c2);

			// Styles and bindings are cleared first because UstawDane runs again after every
			// change, and re-adding a style with the same mapping name or a second Text binding
			// would throw.
			dgUzytkownicy.TableStyles.Clear();
			dgUzytkownicy.TableStyles.Add(ts);

			txtLogin.DataBindings.Clear();
			// Binding to the same table as the grid shares its current position, so these boxes
			// hold the selected row's values.
			txtLogin.DataBindings.Add("Text", tabela, "Login");
			txtDB.DataBindings.Clear();
			txtDB.DataBindings.Add("Text", tabela, "DB");
		}

		internal void Upr(Uprawnienia upr, System.Windows.Forms.MainMenu menu)
		{
			Menu = menu.CloneMenu();
		}

		private void btnModyfikuj_Click(object sender, System.EventArgs e)
		{
			if (dgUzytkownicy.CurrentRowIndex > -1)
			{
				// Loading a new table moves the grid back to its first row, so the index is kept
				// to restore the selection afterwards.
				int index = dgUzytkownicy.CurrentRowIndex;
				control.ModifyAccess(txtDB.Text, txtLogin.Text);
				this.UstawDane(control.OdswiezDane());
				dgUzytkownicy.CurrentRowIndex = index;
			}
		}

		private void FrmZarzBazami_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Formularz jest tylko ukrywany, by kontroler mógł go użyć ponownie.
			e.Cancel = true;
			control.HideDictionary();
		}

		private void FrmZarzBazami_KeyPress(object sender, KeyPressEventArgs e)
		{
			// KeyPreview lets the form see Escape even while the grid has focus, and Close goes
			// through the Closing handler, which hides the form.
			if (e.KeyChar == (char)Keys.Escape) Close();
		}
	}
}
