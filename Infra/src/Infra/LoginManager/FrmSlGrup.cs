/*
 * A group list window driven by SlGrup: it shows a DataTable of groups in a read-only grid, tracks
 * the selected row's Name through a hidden bound text box, and hands adding, changing, deleting
 * and searching to SlGrup, reloading the grid from control.OdswiezDane after each. Closing is
 * cancelled and turned into SlGrup.UkryjSlownik, so the user's close hides the form instead of
 * destroying it. The form's menu is a copy of the one passed in, replaced again whenever
 * ApplyPermissions runs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Infra.Bezpieczenstwo;

namespace Infra.LoginManager
{
    /// <summary>
    /// Słownik grup
    /// </summary>
    public class FrmSlGrup : System.Windows.Forms.Form
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.DataGrid dgGrupy;
		private System.Windows.Forms.Button btnSzukaj;
		private System.Windows.Forms.Button btnUsun;
		private System.Windows.Forms.Button btnModyfikuj;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.TextBox txtName;
        /// <summary>
        /// Owning group dictionary that performs every data operation for this window.
        /// </summary>
        private SlGrup control;

        internal FrmSlGrup(SlGrup control, MainMenu menu)
		{
			InitializeComponent();
            // Gives this form its own copy of the menu rather than the caller's instance.
            Menu = menu.CloneMenu();
            this.control = control;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
            this.btnUsun = new System.Windows.Forms.Button();
            this.btnModyfikuj = new System.Windows.Forms.Button();
            this.btnDodaj = new System.Windows.Forms.Button();
            this.dgGrupy = new System.Windows.Forms.DataGrid();
            this.txtName = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSzukaj);
            this.panel1.Controls.Add(this.btnUsun);
            this.panel1.Controls.Add(this.btnModyfikuj);
            this.panel1.Controls.Add(this.btnDodaj);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 322);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(560, 32);
            this.panel1.TabIndex = 0;
            // 
            // btnSzukaj
            // 
            this.btnSzukaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSzukaj.Location = new System.Drawing.Point(456, 4);
            this.btnSzukaj.Name = "btnSzukaj";
            this.btnSzukaj.Size = new System.Drawing.Size(100, 24);
            this.btnSzukaj.TabIndex = 5;
            this.btnSzukaj.Text = "Szukaj";
            this.btnSzukaj.Click += new System.EventHandler(this.btnSzukaj_Click);
            // 
            // btnUsun
            // 
            this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUsun.Location = new System.Drawing.Point(348, 4);
            this.btnUsun.Name = "btnUsun";
            this.btnUsun.Size = new System.Drawing.Size(100, 24);
            this.btnUsun.TabIndex = 4;
            this.btnUsun.Text = "Usuń";
            this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
            // 
            // btnModyfikuj
            // 
            this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnModyfikuj.Location = new System.Drawing.Point(240, 4);
            this.btnModyfikuj.Name = "btnModyfikuj";
            this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
            this.btnModyfikuj.TabIndex = 3;
            this.btnModyfikuj.Text = "Zmień";
            this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
            // 
            // btnDodaj
            // 
            this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDodaj.Location = new System.Drawing.Point(132, 4);
            this.btnDodaj.Name = "btnDodaj";
            this.btnDodaj.Size = new System.Drawing.Size(100, 24);
            this.btnDodaj.TabIndex = 2;
            this.btnDodaj.Text = "Dodaj";
            this.btnDodaj.Click += new System.EventHandler(this.btnDopisz_Click);
            // 
            // dgGrupy
            // 
            this.dgGrupy.DataMember = "";
            this.dgGrupy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgGrupy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgGrupy.Location = new System.Drawing.Point(0, 0);
            this.dgGrupy.Name = "dgGrupy";
            this.dgGrupy.ReadOnly = true;
            this.dgGrupy.Size = new System.Drawing.Size(560, 322);
            this.dgGrupy.TabIndex = 1;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(100, 104);
            this.txtName.Name = "txtName";
            this.txtName.TabIndex = 2;
            this.txtName.Text = "Pole niewidoczne";
            // 
            // FrmSlGrup
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(560, 354);
            this.Controls.Add(this.dgGrupy);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSlGrup";
            this.ShowInTaskbar = false;
            this.Text = "Słownik grup";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmSlGrup_Closing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSlGrup_KeyPress);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Uprawnienie dla operatora
        /// </summary>
        /// <param name="upr">Obiekt klasy Uprownienia</param>
        /// <param name="menu">Menu czyli referencja do menu okna</param>
        internal void ApplyPermissions(Uprawnienia upr, MainMenu menu)
        {
            // Only the menu is replaced with a fresh copy; upr is not read here.
            Menu = menu.CloneMenu();
        }


        /// <summary>
        /// Załaduj dane
        /// </summary>
        internal void UstawDane(DataTable tabela)
        {
            // Ustaw zbiór danych
            dgGrupy.DataSource = tabela;
            // Przygotuj tabelaryczny format
            DataGridTableStyle lkStyle = new DataGridTableStyle();
            // Must equal the bound table's TableName, and the table needs Name and Description
            // columns, or the grid shows its default layout.
            lkStyle.MappingName = "Grupy";
            // Column Name
            DataGridTextBoxColumn DgNameStyle = new DataGridTextBoxColumn();
            DgNameStyle.MappingName = "Name";
            DgNameStyle.HeaderText = "Nazwa grupy";
            DgNameStyle.Width = 150;
            // Column Opis
            DataGridTextBoxColumn DgOpisStyle = new DataGridTextBoxColumn();
            DgOpisStyle.MappingName = "Description";
            DgOpisStyle.HeaderText = "Opis";
            DgOpisStyle.Width = 350;
            // Dodaj do listy
            lkStyle.GridColumnStyles.Add(DgNameStyle);
            lkStyle.GridColumnStyles.Add(DgOpisStyle);
            // Cleared first because UstawDane is called after every change and a duplicate
            // MappingName cannot be added.
            dgGrupy.TableStyles.Clear();
            dgGrupy.TableStyles.Add(lkStyle);
            // Ustal powiązanie 
            txtName.DataBindings.Clear();
            // Ustaw powiązanie z kontrolkami
            txtName.DataBindings.Add("Text", tabela, "Name");
        }

        /// <summary>
        /// Deletes by the bound Name of the selected row; the grid is reloaded whatever the answer.
        /// </summary>
        private void btnUsun_Click(object sender, System.EventArgs e)
        {
            if (dgGrupy.CurrentRowIndex > -1)
            {
                if (MessageBox.Show(this, "Usunąć?", "Uwaga!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    try
                    {
                        control.UsunGrupa(txtName.Text);
                    }
                    catch
                    {
                        MessageBox.Show(this, "Usunięcie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                UstawDane(control.OdswiezDane());
            }
        }

        /// <summary>
        /// Unlike the database window, no event is raised here, so a change cannot be vetoed.
        /// </summary>
        private void btnModyfikuj_Click(object sender, System.EventArgs e)
        {
            if (dgGrupy.CurrentRowIndex > -1)
            {
                control.ModyfikujGrupa(txtName.Text);
                UstawDane(control.OdswiezDane());
            }

        }

        /// <summary>
        /// Adding needs no selection; the grid is reloaded even if nothing was added.
        /// </summary>
        private void btnDopisz_Click(object sender, System.EventArgs e)
        {
            control.DodajGrupa();
            UstawDane(control.OdswiezDane());
        }

        private void FrmSlGrup_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling keeps the form alive; UkryjSlownik then hides it, and Escape ends up here
            // too.
            e.Cancel = true;
            control.UkryjSlownik();
        }

        /// <summary>
        /// SzukajGrupa returns the chosen group or null; the grid is reloaded first so the found
        /// group's row is in the table being scanned.
        /// </summary>
        private void btnSzukaj_Click(object sender, System.EventArgs e)
        {
            Grupa znaleziony = control.SzukajGrupa();
            UstawDane(control.OdswiezDane());
            if (znaleziony != null)
            {
                DataTable DaneTabeli = (DataTable)dgGrupy.DataSource;
                DaneTabeli.Rows.Find(znaleziony.name);
                int i = 0;
                // Linear scan by Name: if the group sits in the fourth row, the loop stops with i
                // = 3.
                while (i < DaneTabeli.Rows.Count && DaneTabeli.Rows[i]["Name"].ToString() != znaleziony.name)
                {
                    i++;
                }
                // When no row matches, i equals Rows.Count and the selection is left unchanged.
                if (i < DaneTabeli.Rows.Count)
                {
                    // Setting CurrentRowIndex moves the binding, and so txtName, to the row;
                    // Select also highlights it.
                    dgGrupy.CurrentRowIndex = i;
                    dgGrupy.Select(i);
                }
            }
        }

        private void FrmSlGrup_KeyPress(object sender, KeyPressEventArgs e)
        {
            // KeyPreview is on, so the form sees these keys before the focused control does.
            if (e.KeyChar == (char)Keys.Escape)
            {
                Close();
            }
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Enter moves focus to the next control in tab order.
                ProcessTabKey(true);
            }
        }


	}
}
