/*
 * A modal window that lists the registered databases in a read-only grid and lets the user add,
 * change, delete or pick one, with every lookup and write handed to the DatabaseDictionary passed
 * in. UstawDane binds one DataTable to both the grid and the hidden text box txtId, so txtId.Text
 * follows the selected row's Id and is what each button acts on. After an add or change made
 * through the dictionary's edit dialogs, DopiszZmienBaze is raised and a subscriber can set Anuluj
 * to have that change undone.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;

using Infra.Bazy;

namespace Infra.LoginManager
{
    /// <summary>
    /// Formularz szukania bazy danych
    /// </summary>
    internal sealed class DatabaseSearchForm : Form
	{
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.DataGrid dgBazy;
		private System.Windows.Forms.TextBox txtId;
		private System.Windows.Forms.Button btnAnuluj;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnUsun;
		private System.Windows.Forms.Button btnModyfikuj;
		private System.Windows.Forms.Button btnDodaj;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.TextBox txtSzukaj;
		/// <summary>
		/// Required designer variable.
		/// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Owning dictionary: it performs every database operation and receives the picked result
        /// in its znaleziony field.
        /// </summary>
        private DatabaseDictionary control;

        /// <summary>
        /// Inicjalizacja formularza
        /// </summary>
        /// <param name="control">Słownik baz danych</param>
        internal DatabaseSearchForm(DatabaseDictionary control)
		{
			InitializeComponent();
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
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnUsun = new System.Windows.Forms.Button();
            this.btnModyfikuj = new System.Windows.Forms.Button();
            this.btnDodaj = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.txtSzukaj = new System.Windows.Forms.TextBox();
            this.dgBazy = new System.Windows.Forms.DataGrid();
            this.txtId = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgBazy)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnAnuluj);
            this.panel1.Controls.Add(this.btnOk);
            this.panel1.Controls.Add(this.btnUsun);
            this.panel1.Controls.Add(this.btnModyfikuj);
            this.panel1.Controls.Add(this.btnDodaj);
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.txtSzukaj);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 288);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(572, 60);
            this.panel1.TabIndex = 7;
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAnuluj.Location = new System.Drawing.Point(468, 4);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(100, 24);
            this.btnAnuluj.TabIndex = 8;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // btnOk
            // 
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(360, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 24);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "Zatwierdź";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnUsun
            // 
            this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUsun.Location = new System.Drawing.Point(252, 4);
            this.btnUsun.Name = "btnUsun";
            this.btnUsun.Size = new System.Drawing.Size(100, 24);
            this.btnUsun.TabIndex = 7;
            this.btnUsun.Text = "Usuń";
            this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
            // 
            // btnModyfikuj
            // 
            this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnModyfikuj.Location = new System.Drawing.Point(144, 4);
            this.btnModyfikuj.Name = "btnModyfikuj";
            this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
            this.btnModyfikuj.TabIndex = 6;
            this.btnModyfikuj.Text = "Zmień";
            this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
            // 
            // btnDodaj
            // 
            this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDodaj.Location = new System.Drawing.Point(36, 4);
            this.btnDodaj.Name = "btnDodaj";
            this.btnDodaj.Size = new System.Drawing.Size(100, 24);
            this.btnDodaj.TabIndex = 5;
            this.btnDodaj.Text = "Dopisz";
            this.btnDodaj.Click += new System.EventHandler(this.btnDopisz_Click);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(468, 32);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 24);
            this.button1.TabIndex = 3;
            this.button1.Text = "Szukaj";
            this.button1.Click += new System.EventHandler(this.btnSzukaj_Click);
            // 
            // txtSzukaj
            // 
            this.txtSzukaj.Location = new System.Drawing.Point(252, 32);
            this.txtSzukaj.Name = "txtSzukaj";
            this.txtSzukaj.Size = new System.Drawing.Size(208, 20);
            this.txtSzukaj.TabIndex = 2;
            this.txtSzukaj.Text = "";
            // 
            // dgBazy
            // 
            this.dgBazy.DataMember = "";
            this.dgBazy.Dock = System.Windows.Forms.DockStyle.Top;
            this.dgBazy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgBazy.Location = new System.Drawing.Point(0, 0);
            this.dgBazy.Name = "dgBazy";
            this.dgBazy.ReadOnly = true;
            this.dgBazy.Size = new System.Drawing.Size(572, 292);
            this.dgBazy.TabIndex = 1;
            // 
            // txtId
            // 
            this.txtId.Location = new System.Drawing.Point(100, 104);
            this.txtId.Name = "txtId";
            this.txtId.TabIndex = 8;
            this.txtId.Text = "Pole niewidoczne";
            this.txtId.TextChanged += new System.EventHandler(this.txtId_TextChanged);
            // 
            // DatabaseSearchForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(572, 348);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.dgBazy);
            this.Controls.Add(this.txtId);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DatabaseSearchForm";
            this.ShowInTaskbar = false;
            this.Text = "Bazy danych - Szukanie";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.DatabaseSearchForm_KeyPress);
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgBazy)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Ustaw dane
        /// </summary>
        /// <param name="tabela"></param>
        internal void UstawDane(DataTable tabela)
        {
            // Ustaw zbiór danych
            dgBazy.DataSource = tabela;
            // Przygotuj tabelaryczny format
            DataGridTableStyle lkStyle = new DataGridTableStyle();
            // A DataGrid applies a table style only when MappingName equals the bound DataTable's
            // TableName, so both the full list and the search result must be named Bazy or the
            // grid falls back to its default columns.
            lkStyle.MappingName = "Bazy";
            // Column Id
            DataGridTextBoxColumn DgIdStyle = new DataGridTextBoxColumn();
            // The source table must have columns named Id and Description for these two columns to
            // show.
            DgIdStyle.MappingName = "Id";
            DgIdStyle.HeaderText = "Identyfikator";
            DgIdStyle.Width = 150;
            // Column Opis
            DataGridTextBoxColumn DgOpisStyle = new DataGridTextBoxColumn();
            DgOpisStyle.MappingName = "Description";
            DgOpisStyle.HeaderText = "Opis";
            DgOpisStyle.Width = 350;
            // Dodaj do listy
            lkStyle.GridColumnStyles.Add(DgIdStyle);
            lkStyle.GridColumnStyles.Add(DgOpisStyle);
            // UstawDane runs again after every refresh and search, and a second style with the
            // same MappingName cannot be added, so the old one is cleared first; the txtId binding
            // is cleared for the same reason.
            dgBazy.TableStyles.Clear();
            dgBazy.TableStyles.Add(lkStyle);
            // Ustal powiązanie 
            txtId.DataBindings.Clear();
            // Ustaw powiązanie z kontrolkami
            txtId.DataBindings.Add("Text", tabela, "Id");
        }

        /// <summary>
        /// CurrentRowIndex is -1 when no row is selected, so nothing happens then.
        /// </summary>
        private void btnUsun_Click(object sender, System.EventArgs e)
        {
            if (dgBazy.CurrentRowIndex > -1)
            {
                // Button2, the No answer, is the default so a stray Enter does not delete.
                if (MessageBox.Show(this, "Usunąć?", "Uwaga!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    try
                    {
                        // UsunBaza reports its own failure with a message box and returns false
                        // rather than throwing; its result is not checked, and the catch only
                        // covers anything else.
                        control.UsunBaza(txtId.Text);
                    }
                    catch
                    {
                        MessageBox.Show(this, "Usunięcie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // Reloads the grid even when the user answered No.
                UstawDane(control.OdswiezDane());
            }
        }

        /// <summary>
        /// Guzik modyfikacji baz danych
        /// </summary>
        /// <param name="sender">Nadawca zdarzenia</param>
        /// <param name="e">Argumenty zdarzenia</param>
        private void btnModyfikuj_Click(object sender, System.EventArgs e)
        {
            if (dgBazy.CurrentRowIndex > -1)
            {
                // The record is read before editing so the old values can be written back if a
                // subscriber vetoes the change.
                Baza stara = control.FindDatabase(txtId.Text);
                // Zmiana nowego 
                Baza nowa = control.ModyfikujBaza(txtId.Text);
                // Akceptacja zmiany
                if (nowa != null)
                {
                    if (this.DopiszZmienBaze != null)
                    {
                        BazaEventArgs arg = new BazaEventArgs(nowa, false);
                        try
                        {
                            DopiszZmienBaze(this, arg);
                            if (arg.Anuluj)
                            {
                                // Rolling back means saving the earlier copy over the edited
                                // record through ModyfikujBaza(Baza).
                                control.ModyfikujBaza(stara);
                            }
                        }
                        catch (Exception) { }
                    }
                    // Odśwież
                    UstawDane(control.OdswiezDane());
                }
            }
        }

        private void btnDopisz_Click(object sender, System.EventArgs e)
        {
            // Opens the edit dialog modally; a null result means nothing was entered and the grid
            // is left as it is.
            Baza Dopisany = control.DodajBaza();
            if (Dopisany != null)
            {
                if (this.DopiszZmienBaze != null)
                {
                    BazaEventArgs arg = new BazaEventArgs(Dopisany, false);
                    try
                    {
                        DopiszZmienBaze(this, arg);
                        if (arg.Anuluj)
                        {
                            // A veto of an addition is undone by deleting the record that was just
                            // added.
                            control.UsunBaza(Dopisany);
                        }
                    }
                    catch (Exception) { }
                }
                // Odśwież
                UstawDane(control.OdswiezDane());
            }
        }

        /// <summary>
        /// An empty search box leaves the grid unchanged; otherwise the grid is rebound to the rows
        /// FindDatabaseData returns for that text.
        /// </summary>
        private void btnSzukaj_Click(object sender, System.EventArgs e)
        {
            if (txtSzukaj.Text != "")
            {
                UstawDane(control.FindDatabaseData(txtSzukaj.Text));
            }
        }

        /// <summary>
        /// SearchDatabase attaches a handler before showing the dialog and detaches it after;
        /// exceptions thrown by a handler are swallowed by the button code.
        /// </summary>
        public event EventHandler<BazaEventArgs> DopiszZmienBaze;

        private void btnOk_Click(object sender, System.EventArgs e)
        {
            // With no row selected the click is ignored and the window stays open.
            if (dgBazy.CurrentRowIndex > -1)
            {
                // The choice is handed back through control.znaleziony, which SearchDatabase
                // returns once this form is closed.
                control.znaleziony = control.FindDatabase(txtId.Text);
                Close();
            }
        }

        private void btnAnuluj_Click(object sender, System.EventArgs e)
        {
            // znaleziony stays null as SearchDatabase set it, so the search returns null. Escape,
            // which calls Close, acts the same. Close does not dispose a dialog shown with
            // ShowDialog, so the single instance held by DatabaseDictionary is reused.
            Close();
        }

        /// <summary>
        /// Sprawdza czy naciśnięto enter lub escape
        /// </summary>
        /// <param name="sender">Informacje o nadawcy zdarzenia</param>
        /// <param name="e">Informacja o zdarzeniu</param>
        private void DatabaseSearchForm_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Jeżeli naciśnięto enter 
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Przejdź do następnego pola uzależnionego od tabulacji, prawda= idź w przód
                ProcessTabKey(true);
            }
            // Jeżeli naciśnięto escape
            if (e.KeyChar == (char)Keys.Escape)
            {
                // Zamknij okno
                Close();
            }
        }

        /// <summary>
        /// Runs each time the binding moves txtId to another row, so the buttons follow the
        /// selection.
        /// </summary>
        private void txtId_TextChanged(object sender, System.EventArgs e)
        {
            // Jeżeli brak bazy to nie ma możliwości modyfikować jej danych
            if (txtId.Text == "Bez dostępu do bazy danych")
            {
                // The row whose Id is this placeholder text can be neither changed nor deleted.
                btnModyfikuj.Enabled = false;
            }
            else
            {
                btnModyfikuj.Enabled = true;
            }
            // Jeżeli brak bazy to nie ma możliwości jej usunięcia
            if (txtId.Text == "Bez dostępu do bazy danych" || txtId.Text == "InfraSQL")
            {
                // The InfraSQL entry can still be changed but not deleted.
                btnUsun.Enabled = false;
            }
            else
            {
                btnUsun.Enabled = true;
            }

        }
    }
}
