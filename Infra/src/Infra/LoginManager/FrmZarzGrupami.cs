/*
 * Edits group membership with three grids: groups, every user, and the members of the selected
 * group. Moving in the group grid records the group name in grupa and loads that group's members
 * from the controller into a table. Dodaj and Usuń change only that local table. Aktualizuj sends
 * the table together with grupa to the controller and then reloads it, so grupa must name the
 * group the member table came from. Closing and Escape hide the form through the controller.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Infra.Bezpieczenstwo;

namespace Infra.LoginManager
{
	/// <summary>
	/// Członkowie grup: lista grup, wszyscy użytkownicy i użytkownicy wybranej grupy. Zmiany
	/// członków zapisuje przycisk "Aktualizuj grupę".
	/// </summary>
	internal sealed class FrmZarzGrupami : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dgGrupy;
		private System.Windows.Forms.DataGrid dgUzytkownicy;
		private System.Windows.Forms.DataGrid dgUzytkownicyGrupy;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.Button btnUsun;
		private System.Windows.Forms.Button btnAktualizuj;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.ComponentModel.Container components = null;

		private ZarzGrupami control;
		/// <summary>
		/// Grupa, której członkowie są pokazani w dgUzytkownicyGrupy.
		/// </summary>
		private string grupa;

		internal FrmZarzGrupami(ZarzGrupami control, System.Windows.Forms.MainMenu menu)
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
			this.dgGrupy = new System.Windows.Forms.DataGrid();
			this.dgUzytkownicy = new System.Windows.Forms.DataGrid();
			this.dgUzytkownicyGrupy = new System.Windows.Forms.DataGrid();
			this.btnDodaj = new System.Windows.Forms.Button();
			this.btnUsun = new System.Windows.Forms.Button();
			this.btnAktualizuj = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicyGrupy)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(200, 16);
			this.label1.Text = "Grupy";
			// 
			// dgGrupy
			// 
			this.dgGrupy.DataMember = "";
			this.dgGrupy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgGrupy.Location = new System.Drawing.Point(8, 28);
			this.dgGrupy.Name = "dgGrupy";
			this.dgGrupy.ReadOnly = true;
			this.dgGrupy.Size = new System.Drawing.Size(280, 360);
			this.dgGrupy.TabIndex = 0;
			this.dgGrupy.CurrentCellChanged += new System.EventHandler(this.dgGrupy_CurrentCellChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(296, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(200, 16);
			this.label2.Text = "Użytkownicy";
			// 
			// dgUzytkownicy
			// 
			this.dgUzytkownicy.DataMember = "";
			this.dgUzytkownicy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgUzytkownicy.Location = new System.Drawing.Point(296, 28);
			this.dgUzytkownicy.Name = "dgUzytkownicy";
			this.dgUzytkownicy.ReadOnly = true;
			this.dgUzytkownicy.Size = new System.Drawing.Size(200, 360);
			this.dgUzytkownicy.TabIndex = 1;
			// 
			// btnDodaj
			// 
			this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDodaj.Location = new System.Drawing.Point(504, 150);
			this.btnDodaj.Name = "btnDodaj";
			this.btnDodaj.Size = new System.Drawing.Size(80, 24);
			this.btnDodaj.TabIndex = 2;
			this.btnDodaj.Text = "Dodaj >>";
			this.btnDodaj.Click += new System.EventHandler(this.btnDodaj_Click);
			// 
			// btnUsun
			// 
			this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUsun.Location = new System.Drawing.Point(504, 182);
			this.btnUsun.Name = "btnUsun";
			this.btnUsun.Size = new System.Drawing.Size(80, 24);
			this.btnUsun.TabIndex = 3;
			this.btnUsun.Text = "<< Usuń";
			this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(592, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(200, 16);
			this.label3.Text = "Użytkownicy grupy";
			// 
			// dgUzytkownicyGrupy
			// 
			this.dgUzytkownicyGrupy.DataMember = "";
			this.dgUzytkownicyGrupy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgUzytkownicyGrupy.Location = new System.Drawing.Point(592, 28);
			this.dgUzytkownicyGrupy.Name = "dgUzytkownicyGrupy";
			this.dgUzytkownicyGrupy.ReadOnly = true;
			this.dgUzytkownicyGrupy.Size = new System.Drawing.Size(200, 360);
			this.dgUzytkownicyGrupy.TabIndex = 4;
			// 
			// btnAktualizuj
			// 
			this.btnAktualizuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAktualizuj.Location = new System.Drawing.Point(652, 396);
			this.btnAktualizuj.Name = "btnAktualizuj";
			this.btnAktualizuj.Size = new System.Drawing.Size(140, 24);
			this.btnAktualizuj.TabIndex = 5;
			this.btnAktualizuj.Text = "Aktualizuj grupę";
			this.btnAktualizuj.Click += new System.EventHandler(this.btnAktualizuj_Click);
			// 
			// FrmZarzGrupami
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(800, 428);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.dgGrupy);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.dgUzytkownicy);
			this.Controls.Add(this.btnDodaj);
			this.Controls.Add(this.btnUsun);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.dgUzytkownicyGrupy);
			this.Controls.Add(this.btnAktualizuj);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmZarzGrupami";
			this.ShowInTaskbar = false;
			this.Text = "Użytkownicy grup";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmZarzGrupami_Closing);
			this.KeyPress += new KeyPressEventHandler(FrmZarzGrupami_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicyGrupy)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Tabela "Grupy" z kolumnami Name i Description; lista wszystkich użytkowników jest
		/// wczytywana przy tym samym.
		/// </summary>
		internal void UstawDane(DataTable tabela)
		{
			dgGrupy.DataSource = tabela;
			dgUzytkownicy.DataSource = control.GetAllUsers();
			this.PokazUzytkownikowGrupy();
		}

		internal void Upr(Uprawnienia upr, System.Windows.Forms.MainMenu menu)
		{
			Menu = menu.CloneMenu();
		}

		/// <summary>
		/// Reads through DefaultView so the grid's row index maps to the row actually shown, even
		/// when the view is sorted. Returns null for a source that is not a DataTable, for no
		/// current row, or for an index past the end of the view.
		/// </summary>
		private static DataRow BiezacyWiersz(DataGrid siatka)
		{
			DataTable tabela = siatka.DataSource as DataTable;
			if (tabela == null || siatka.CurrentRowIndex < 0 || siatka.CurrentRowIndex >= tabela.DefaultView.Count)
			{
				return null;
			}
			return tabela.DefaultView[siatka.CurrentRowIndex].Row;
		}

		private void PokazUzytkownikowGrupy()
		{
			DataRow wiersz = BiezacyWiersz(dgGrupy);
			grupa = wiersz == null ? null : (string)wiersz["Name"];
			dgUzytkownicyGrupy.DataSource = grupa == null ? null : control.DajUzytkownikowGrupy(grupa);
		}

		private void dgGrupy_CurrentCellChanged(object sender, System.EventArgs e)
		{
			// CurrentCellChanged fires on any cell move, including moves within one row. Each
			// time, the member table is reloaded, which replaces any edits not yet sent with
			// Aktualizuj.
			this.PokazUzytkownikowGrupy();
		}

		private void btnDodaj_Click(object sender, System.EventArgs e)
		{
			DataRow uzytkownik = BiezacyWiersz(dgUzytkownicy);
			DataTable czlonkowie = dgUzytkownicyGrupy.DataSource as DataTable;
			// Rows.Find needs a primary key on the member table and throws without one; a login
			// that is already present is skipped. Rows.Add with a single value fills only the
			// first column.
			if (uzytkownik != null && czlonkowie != null && czlonkowie.Rows.Find(uzytkownik["Login"]) == null)
			{
				czlonkowie.Rows.Add(uzytkownik["Login"]);
			}
		}

		private void btnUsun_Click(object sender, System.EventArgs e)
		{
			DataRow czlonek = BiezacyWiersz(dgUzytkownicyGrupy);
			if (czlonek != null)
			{
				czlonek.Delete();
				// AcceptChanges removes the deleted row at once and also clears Added states, so
				// the table later handed to ModyfikujGrupe is simply the current member list.
				czlonek.Table.AcceptChanges();
			}
		}

		private void btnAktualizuj_Click(object sender, System.EventArgs e)
		{
			DataTable czlonkowie = dgUzytkownicyGrupy.DataSource as DataTable;
			if (grupa != null && czlonkowie != null)
			{
				control.ModyfikujGrupe(czlonkowie, grupa);
				this.PokazUzytkownikowGrupy();
			}
		}

		private void FrmZarzGrupami_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Formularz jest tylko ukrywany, by kontroler mógł go użyć ponownie.
			e.Cancel = true;
			control.HideDictionary();
		}

		private void FrmZarzGrupami_KeyPress(object sender, KeyPressEventArgs e)
		{
			if (e.KeyChar == (char)Keys.Escape) Close();
		}
	}
}
