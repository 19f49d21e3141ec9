/*
 * Keeps user groups in a Groups table and group membership in a Log_Group table, storing every
 * name, description and login as Base64 text of CryptoInit.crypto.Cipher applied to its UTF-16
 * bytes. SlGrup is a single shared controller that builds the list form, the add/modify dialog
 * FrmSlGrupDM and the search dialog FrmSlGrupS once and hands itself to each. The forms call back
 * into SlGrup, which opens a connection and transaction on its DostepBd, runs the matching Grupa
 * method, and commits or rolls back. Reads go the other way: Grupa queries the ciphered rows and
 * decrypts them into DataTables named "Grupy" for the grids.
 */
using Infra.Konwersje;
using Infra.Bezpieczenstwo;
using Infra.Formy;
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infra.LoginManager
{
    /// <summary>
    /// Modal dialog that either adds a new group or edits an existing group's description. SlGrup
    /// puts it into the right mode with DopiszGrupa or ModyfikujGrupa before each ShowDialog, and
    /// btnOk_Click sends the entered Grupa back through the same SlGrup.
    /// </summary>
    internal sealed class FrmSlGrupDM : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// False after DopiszGrupa and true after ModyfikujGrupa; btnOk_Click uses it to choose
        /// between insert and update.
        /// </summary>
        private bool modyfikuj;
        private ValidTextBox txtDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private ValidTextBox txtName;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;

        /// <summary>
        /// The controller that created this dialog; it performs the database work and owns the only
        /// instance.
        /// </summary>
        private SlGrup control;
        public FrmSlGrupDM(SlGrup control)
        {
            //
            // Required for Windows Form Designer support
            //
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
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }




        private void InitializeComponent()
        {
            this.txtDescription = new ValidTextBox();
            this.txtName = new ValidTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtDescription
            // 
            this.txtDescription.FieldReference = "";
            this.txtDescription.Location = new System.Drawing.Point(104, 36);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Required = true;
            this.txtDescription.Size = new System.Drawing.Size(184, 84);
            this.txtDescription.TabIndex = 2;
            this.txtDescription.Text = "";
            this.txtDescription.ValidText = "";
            // 
            // txtName
            // 
            this.txtName.FieldReference = "";
            this.txtName.Location = new System.Drawing.Point(104, 4);
            this.txtName.Name = "txtName";
            this.txtName.Required = true;
            this.txtName.Size = new System.Drawing.Size(184, 20);
            this.txtName.TabIndex = 1;
            this.txtName.Text = "";
            this.txtName.ValidText = "";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 16);
            this.label2.TabIndex = 10;
            this.label2.Text = "Opis";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 9;
            this.label1.Text = "Nazwa";
            // 
            // button2
            // 
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button2.Location = new System.Drawing.Point(208, 128);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 24);
            this.button2.TabIndex = 4;
            this.button2.Text = "Anuluj";
            this.button2.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(100, 128);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 24);
            this.button1.TabIndex = 3;
            this.button1.Text = "Ok";
            this.button1.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // FrmSlGrupDM
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(316, 162);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSlGrupDM";
            this.ShowInTaskbar = false;
            this.Text = "Grupy - Dod. / Mod.";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSlGrupDM_KeyPress);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Resets both fields and their error state so nothing from the previous use of this reused
        /// dialog carries over, then puts focus on the name.
        /// </summary>
        internal void DopiszGrupa()
        {
            txtName.Text = "";
            txtName.ClearErrors();
            txtName.Enabled = true;
            txtDescription.Text = "";
            txtDescription.ClearErrors();
            modyfikuj = false;
            txtName.Select();
        }
        /// <summary>
        /// Fills the fields from an existing group for editing and focuses the description, the
        /// only field that can change.
        /// </summary>
        internal void ModyfikujGrupa(Grupa grupa)
        {
            txtName.Text = grupa.name;
            txtName.ClearErrors();
            // The name is locked because the update finds its row by name; a changed name would
            // match no row.
            txtName.Enabled = false;
            txtDescription.Text = grupa.description;
            txtDescription.ClearErrors();
            modyfikuj = true;
            txtDescription.Select();
        }

        /// <summary>
        /// Checks both required fields in order, stopping at the first that IsOk rejects and
        /// focusing it, then builds a Grupa and inserts or updates it through the controller. Any
        /// exception from the controller keeps the dialog open so the user can retry.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            if (!txtName.IsOk())
            {
                MessageBox.Show(this, "Pole Nazwa jest wymagane", "Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtName.Select();
                return;
            }
            if (!txtDescription.IsOk())
            {
                MessageBox.Show(this, "Pole Opis jest wymagane", "Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtDescription.Select();
                return;
            }
            Grupa grupa;
            try
            {
                grupa = new Grupa(txtName.Text, txtDescription.Text);
            }
            catch
            {
                MessageBox.Show(this, "Wystąpił nieznany błąd. " +
                    "\nProszę upewnić się, ze wprowadzone dane są prawidłowe," +
                    "\n i spróbować ponownie. " +
                    "\n gdyby błąd się powtarzal," +
                    "\n proszę zgłościć obsłudze technicznej", "Błąd", MessageBoxButtons.OK,MessageBoxIcon.Error);
                return;
            }
            // Example: opened through ModyfikujGrupa, so this calls control.ModyfikujGrupa(grupa),
            // which rewrites only the description of the row whose name matches.
            if (modyfikuj)
            {
                try
                {
                    control.ModyfikujGrupa(grupa);
                }
                catch (Exception e1)
                {
                    e1.ToString();
                    MessageBox.Show(this, "Modyfikowanie nie powiodło się", "Błąd", MessageBoxButtons.OK,MessageBoxIcon.Error);
                    return;
                }
            }
            else
            {
                try
                {
                    control.DodajGrupa(grupa);
                }
                catch
                {
                    
                    MessageBox.Show(this, "Dodawanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            // Reached also when DodajGrupa or ModyfikujGrupa returned false, since those report
            // their own failure and do not throw. Close does not dispose a dialog shown with
            // ShowDialog, so the single instance owned by SlGrup can be shown again.
            Close();

        }

        private void btnAnuluj_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void FrmSlGrupDM_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Escape)
                Close();
            // KeyPreview lets the form see keys first. Enter moves focus to the next control
            // instead of pressing Ok, and Esc closes the form.
            if (e.KeyChar == (char)Keys.Enter)
                ProcessTabKey(true);


        }
    }

    /// <summary>
    /// Modal search and selection dialog over the groups grid. The grid's current row feeds the
    /// hidden txtName through data binding, and Ok, Usuń and Zmień all read the selected group's
    /// name from that box.
    /// </summary>
    internal sealed class FrmSlGrupS : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.DataGrid dgGrupy;
        /// <summary>
        /// Stays bound to the Name column of whatever table UstawDane last set, so its Text follows
        /// the grid's current row.
        /// </summary>
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox txtSzukaj;
        private System.Windows.Forms.Button btnAnuluj;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnUsun;
        private System.Windows.Forms.Button btnModyfikuj;
        private System.Windows.Forms.Button btnDodaj;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private SlGrup control;


        internal FrmSlGrupS(SlGrup control)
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnUsun = new System.Windows.Forms.Button();
            this.btnModyfikuj = new System.Windows.Forms.Button();
            this.btnDodaj = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.txtSzukaj = new System.Windows.Forms.TextBox();
            this.dgGrupy = new System.Windows.Forms.DataGrid();
            this.txtName = new System.Windows.Forms.TextBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).BeginInit();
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
            this.panel1.Location = new System.Drawing.Point(0, 286);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(564, 64);
            this.panel1.TabIndex = 2;
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnAnuluj.Location = new System.Drawing.Point(460, 4);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(100, 24);
            this.btnAnuluj.TabIndex = 8;
            this.btnAnuluj.Text = "Anuluj";
            this.btnAnuluj.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // btnOk
            // 
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnOk.Location = new System.Drawing.Point(352, 4);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 24);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnUsun
            // 
            this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUsun.Location = new System.Drawing.Point(244, 4);
            this.btnUsun.Name = "btnUsun";
            this.btnUsun.Size = new System.Drawing.Size(100, 24);
            this.btnUsun.TabIndex = 7;
            this.btnUsun.Text = "Usuń";
            this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
            // 
            // btnModyfikuj
            // 
            this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnModyfikuj.Location = new System.Drawing.Point(136, 4);
            this.btnModyfikuj.Name = "btnModyfikuj";
            this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
            this.btnModyfikuj.TabIndex = 6;
            this.btnModyfikuj.Text = "Zmień";
            this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
            // 
            // btnDodaj
            // 
            this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDodaj.Location = new System.Drawing.Point(28, 4);
            this.btnDodaj.Name = "btnDodaj";
            this.btnDodaj.Size = new System.Drawing.Size(100, 24);
            this.btnDodaj.TabIndex = 5;
            this.btnDodaj.Text = "Dopisz";
            this.btnDodaj.Click += new System.EventHandler(this.btnDopisz_Click);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(460, 36);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 24);
            this.button1.TabIndex = 3;
            this.button1.Text = "Szukaj";
            this.button1.Click += new System.EventHandler(this.btnSzukaj_Click);
            // 
            // txtSzukaj
            // 
            this.txtSzukaj.Location = new System.Drawing.Point(240, 36);
            this.txtSzukaj.Name = "txtSzukaj";
            this.txtSzukaj.Size = new System.Drawing.Size(212, 20);
            this.txtSzukaj.TabIndex = 2;
            // 
            // dgGrupy
            // 
            this.dgGrupy.DataMember = "";
            this.dgGrupy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgGrupy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgGrupy.Location = new System.Drawing.Point(0, 0);
            this.dgGrupy.Name = "dgGrupy";
            this.dgGrupy.ReadOnly = true;
            this.dgGrupy.Size = new System.Drawing.Size(564, 286);
            this.dgGrupy.TabIndex = 1;
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(140, 104);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(100, 20);
            this.txtName.TabIndex = 4;
            this.txtName.Text = "Pole niewidoczne";
            // 
            // FrmSlGrupS
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(564, 350);
            this.Controls.Add(this.dgGrupy);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSlGrupS";
            this.ShowInTaskbar = false;
            this.Text = "Grupy - Szukanie";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSlGrupS_KeyPress);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// An empty search box does nothing. Otherwise the grid is replaced by groups whose name
        /// equals the text exactly, because the comparison is made on ciphered values.
        /// </summary>
        private void btnSzukaj_Click(object sender, System.EventArgs e)
        {
            if (txtSzukaj.Text != "")
            {
                UstawDane(control.ZnajdzGrupaNazwa(txtSzukaj.Text));
            }

        }

        /// <summary>
        /// Stores the selected group in control.znaleziony, where SlGrup.SzukajGrupa reads it after
        /// the dialog closes. With no current row the dialog stays open and znaleziony keeps the
        /// null that SzukajGrupa set.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
        {
            if (dgGrupy.CurrentRowIndex > -1)
            {
                control.znaleziony = control.ZnajdzGrupa(txtName.Text);
                Close();
            }
        }

        private void btnAnuluj_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        private void FrmSlGrupS_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Enter moves to the next control and Esc closes the form.
            if (e.KeyChar == (char)Keys.Enter)
                ProcessTabKey(true);
            if (e.KeyChar == (char)Keys.Escape)
                Close();
        }

        /// <summary>
        /// Binds a table to the grid, rebuilds the column styles, and rebinds txtName. It has to
        /// run again for every new table, because txtName's binding and the grid's style refer to
        /// that table.
        /// </summary>
        internal void UstawDane(System.Data.DataTable tabela)
        {
            dgGrupy.DataSource = tabela;
            DataGridTableStyle dgTabStyleGrupy = new DataGridTableStyle();
            // Must equal the DataTable's name, which DeszyfrujTabele sets to "Grupy"; otherwise
            // the style is ignored and the raw columns appear.
            dgTabStyleGrupy.MappingName = "Grupy";
            DataGridTextBoxColumn column;

            column = new DataGridTextBoxColumn();
            column.MappingName = "Name";
            column.HeaderText = "Nazwa grupy";
            column.Width = 150;
            dgTabStyleGrupy.GridColumnStyles.Add(column);

            column = new DataGridTextBoxColumn();
            column.MappingName = "Description";
            column.HeaderText = "Opis";
            column.Width = 350;
            dgTabStyleGrupy.GridColumnStyles.Add(column);



            // A second style with the same MappingName could not be added, so the previous one is
            // removed first.
            this.dgGrupy.TableStyles.Clear();

            this.dgGrupy.TableStyles.Add(dgTabStyleGrupy);

            // A control cannot have two bindings on Text, so the old binding is cleared before
            // binding to the new table.
            txtName.DataBindings.Clear();
            txtName.DataBindings.Add("Text", tabela, "Name");
        }

        /// <summary>
        /// Deletes the selected group only after the user confirms, with No as the default button.
        /// </summary>
        private void btnUsun_Click(object sender, System.EventArgs e)
        {
            if (dgGrupy.CurrentRowIndex > -1)
            {
                if (MessageBox.Show(this, "Usunąć?", "Uwaga!", 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    try
                    {
                        control.UsunGrupa(txtName.Text);
                    }
                    catch
                    {
                        MessageBox.Show(this, "Usunięcie nie powiodło się", "Błąd", 
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                // Reloads all groups even after a refusal or a failure, so any earlier search
                // filter is dropped.
                UstawDane(control.OdswiezDane());

            }
        }

        /// <summary>
        /// Opens the edit dialog for the selected group and reloads the grid after the dialog
        /// closes.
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
        /// Opens the add dialog and then reloads the grid, so a new group appears at once.
        /// </summary>
        private void btnDopisz_Click(object sender, System.EventArgs e)
        {
            control.DodajGrupa();
            UstawDane(control.OdswiezDane());

        }
    }
    /// <summary>
    /// Summary description for Grupa.
    /// </summary>
    public sealed class Grupa
    {
        /// <summary>
        /// Plain text values. Each method below ciphers them only on the way to the database.
        /// </summary>
        public string name, description;
        public Grupa(string name, string description)
        {
            this.name = name;
            this.description = description;
        }
        /// <summary>
        /// Builds a new "Grupy" table with Name and Description decrypted row by row; each stored
        /// Base64 value is decoded, deciphered, read as UTF-16 and passed through Strings.Obetnij.
        /// </summary>
        private static System.Data.DataTable DeszyfrujTabele(System.Data.DataTable tabelaOrg)
        {
            System.Data.DataTable tabela = new System.Data.DataTable("Grupy");
            tabela.Columns.Add("Name", Type.GetType("System.String"));
            tabela.Columns.Add("Description", Type.GetType("System.String"));
            foreach (System.Data.DataRow dr in tabelaOrg.Rows)
            {
                tabela.Rows.Add(new object[] {
                                                 Strings.Obetnij(System.Text.Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(System.Convert.FromBase64String((string)dr["Name"]) ))),
                                                 Strings.Obetnij(System.Text.Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(System.Convert.FromBase64String((string)dr["Description"]))))});
            }
            return tabela;

        }

        /// <summary>
        /// Finds one group by exact name and returns it decrypted, or null when no row matches.
        /// Matching depends on Cipher producing the same bytes for the same name, because the WHERE
        /// clause compares ciphered text.
        /// </summary>
        public static Grupa SzukajGrupa(string name, Infra.Bazy.DostepBd baza)
        {
            byte[] tab;
            tab = System.Text.Encoding.Unicode.GetBytes(name);
            tab = CryptoInit.crypto.Cipher(tab);
            // Each query parameter is passed as three entries: the Base64 value, DbType.String and
            // the length of that value.
            System.Data.DataTable resDT = baza.PolDajDT_DA("select * from Groups where name=@0",
                new object[] {System.Convert.ToBase64String(tab), System.Data.DbType.String, System.Convert.ToBase64String(tab).Length});
            System.Data.DataRow resDR;
            // Rows[0] on an empty result throws, and that exception is how "not found" becomes
            // null.
            try
            {
                resDR = resDT.Rows[0];

            }
            catch
            {
                return null;
            }

            return new Grupa(Strings.Obetnij(System.Text.Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher( System.Convert.FromBase64String( (string)resDR["Name"]) ))),
                Strings.Obetnij(System.Text.Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(System.Convert.FromBase64String((string)resDR["Description"])))));
        }

        /// <summary>
        /// Loads and decrypts every group for the list and search grids.
        /// </summary>
        public static System.Data.DataTable DajGrupaWszystkie(Infra.Bazy.DostepBd baza)
        {
            System.Data.DataTable res = DeszyfrujTabele(baza.PolDajDT_DA("select * from Groups", "Grupy"));
            // Name becomes the key; if two stored names decrypt to the same text, setting the key
            // throws.
            res.PrimaryKey = new System.Data.DataColumn[] { res.Columns["Name"] };
            return res;
        }

        /// <summary>
        /// Same exact-match lookup as SzukajGrupa, but returns a decrypted table for the grid with
        /// zero or one rows instead of an object.
        /// </summary>
        public static System.Data.DataTable DajGrupaNazwa(string name, Infra.Bazy.DostepBd baza)
        {
            byte[] tab;
            tab = System.Text.Encoding.Unicode.GetBytes(name);
            tab = CryptoInit.crypto.Cipher(tab);

            System.Data.DataTable zwrot = baza.PolDajDT_DA("select * from Groups where Name=@0", "Grupy",
                new object[] { System.Convert.ToBase64String(tab), System.Data.DbType.String, System.Convert.ToBase64String(tab).Length });
            zwrot = DeszyfrujTabele(zwrot);
            zwrot.PrimaryKey = new System.Data.DataColumn[] { zwrot.Columns["Name"] };
            return zwrot;
        }

        /// <summary>
        /// Deletes the row whose stored name equals this group's ciphered name; the description
        /// plays no part.
        /// </summary>
        public void UsunGrupa(Infra.Bazy.DostepBd baza)
        {
            byte[] tab;
            tab = System.Text.Encoding.Unicode.GetBytes(name);
            tab = CryptoInit.crypto.Cipher(tab);
            baza.PolBezW("delete from Groups where Name=@0",
                new object[] { System.Convert.ToBase64String(tab), System.Data.DbType.String, System.Convert.ToBase64String(tab).Length });
        }

        /// <summary>
        /// Inserts name and description in that order into Groups, whose columns are given by
        /// position, not by name.
        /// </summary>
        public void DopiszGrupa(Infra.Bazy.DostepBd baza)
        {
            byte[] tab1, tab2;
            tab1 = System.Text.Encoding.Unicode.GetBytes(name);
            tab2 = System.Text.Encoding.Unicode.GetBytes(description);
            tab1 = CryptoInit.crypto.Cipher(tab1);
            tab2 = CryptoInit.crypto.Cipher(tab2);

            baza.PolBezW("insert into Groups values(@0, @1)",
                new object[] { System.Convert.ToBase64String(tab1), System.Data.DbType.String, System.Convert.ToBase64String(tab1).Length,
                                 System.Convert.ToBase64String(tab2), System.Data.DbType.String, System.Convert.ToBase64String(tab2).Length});

        }

        public void ModyfikujGrupa(Infra.Bazy.DostepBd baza)
        {
            byte[] tab1, tab2;
            tab1 = System.Text.Encoding.Unicode.GetBytes(description);
            tab2 = System.Text.Encoding.Unicode.GetBytes(name);
            tab1 = CryptoInit.crypto.Cipher(tab1);
            tab2 = CryptoInit.crypto.Cipher(tab2);


            baza.PolBezW("update groups set Description=@0 where Name=@1",
                new object[] { System.Convert.ToBase64String(tab1), System.Data.DbType.String, System.Convert.ToBase64String(tab1).Length,
                                 System.Convert.ToBase64String(tab2), System.Data.DbType.String, System.Convert.ToBase64String(tab2).Length});
        }

        /// <summary>
        /// Returns the decrypted logins that belong to the named group, keyed by Login.
        /// </summary>
        public static System.Data.DataTable DajUzytkownikowGrupy(string grupa, Infra.Bazy.DostepBd baza)
        {
            byte[] tab;
            tab = CryptoInit.crypto.Cipher(System.Text.Encoding.Unicode.GetBytes(grupa));
            System.Data.DataTable dt = baza.PolDajDT_DA("select Login from Log_Group where GroupName=@0", "UzytkownicyGrupy",
                new object[] { System.Convert.ToBase64String(tab), System.Data.DbType.String, System.Convert.ToBase64String(tab).Length });

            System.Data.DataTable tabela = new System.Data.DataTable("UzytkownicyGrupy");
            tabela.Columns.Add("Login", Type.GetType("System.String"));
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                tabela.Rows.Add(new object[] { Strings.Obetnij(System.Text.Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(System.Convert.FromBase64String((string)dr["Login"])))) });
            }
            tabela.PrimaryKey = new System.Data.DataColumn[] { tabela.Columns["Login"] };


            return tabela;
        }

        /// <summary>
        /// Replaces a group's membership: it deletes every Log_Group row for the group and then
        /// inserts one row per login in dt. It opens no connection or transaction of its own, so it
        /// uses whatever the caller has opened on baza.
        /// </summary>
        public static void ModyfikujUzytkownikowGrupy(System.Data.DataTable dt, string grupa, Infra.Bazy.DostepBd baza)
        {
            byte[] tab;
            tab = CryptoInit.crypto.Cipher(System.Text.Encoding.Unicode.GetBytes(grupa));
            baza.PolBezW("delete from Log_Group where GroupName=@0",
                new object[] { System.Convert.ToBase64String(tab), System.Data.DbType.String, System.Convert.ToBase64String(tab).Length });

            // An empty dt leaves the group with no members. A repeated login is inserted twice.
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                byte[] tab1 = CryptoInit.crypto.Cipher(System.Text.Encoding.Unicode.GetBytes(dr["Login"].ToString()));
                // Columns go in the order login, then group name, matching the table's positional
                // layout.
                baza.PolBezW("insert into Log_Group values(@0, @1)",
                    new object[] { System.Convert.ToBase64String(tab1), System.Data.DbType.String, System.Convert.ToBase64String(tab1).Length, 
                                     System.Convert.ToBase64String(tab), System.Data.DbType.String, System.Convert.ToBase64String(tab).Length});

            }
        }
    }

    /// <summary>
    /// Single shared controller for group maintenance. It owns the three forms and the database
    /// access object, and each form calls back into it.
    /// </summary>
    public sealed class SlGrup
    {
        private FrmSlGrup frmMain;
        private FrmSlGrupDM frmDM;
        private FrmSlGrupS frmS;

        /// <summary>
        /// slGrup and istnieje are set by the first constructor call, and DajSlownik returns that
        /// instance on every later call.
        /// </summary>
        private static SlGrup slGrup;
        private static bool istnieje;

        private Infra.Bazy.DostepBd baza;

        private System.Windows.Forms.Form wywolujaca;
        /// <summary>
        /// Result of the search dialog; set by FrmSlGrupS on Ok and returned by SzukajGrupa.
        /// </summary>
        internal Grupa znaleziony;

        /// <summary>
        /// Passes this to each form before the forms can be used, so every callback reaches the
        /// same instance and the same baza.
        /// </summary>
        private SlGrup(Infra.Bazy.DostepBd baza, MainMenu menu)
        {
            frmMain = new FrmSlGrup(this, menu);
            frmDM = new FrmSlGrupDM(this);
            frmS = new FrmSlGrupS(this);
            istnieje = true;
            slGrup = this;
            this.baza = baza;
        }

        /// <summary>
        /// The arguments count only on the first call. Later calls return the existing instance
        /// with its original database and menu.
        /// </summary>
        public static SlGrup DajSlownik(Infra.Bazy.DostepBd baza, MainMenu menu)
        {
            if (istnieje)
                return slGrup;
            else
                return new SlGrup(baza, menu);
        }
        /// <summary>
        /// Loads all groups into the main form and shows it modelessly, owned by the caller. The
        /// caller is kept so UkryjSlownik can bring it back.
        /// </summary>
        public void PokazSlownik(System.Windows.Forms.Form wywolujaca)
        {
            this.wywolujaca = wywolujaca;
            frmMain.UstawDane(OdswiezDane());
            frmMain.Show(wywolujaca);
        }

        public void Upr(Infra.Bezpieczenstwo.Uprawnienia upr, MainMenu menu)
        {
            frmMain.ApplyPermissions(upr, menu);
        }

        internal System.Data.DataTable OdswiezDane()
        {
            return Grupa.DajGrupaWszystkie(baza);
        }

        /// <summary>
        /// Inserts inside its own transaction. On failure it rolls back, closes the connection,
        /// shows a message, writes the exception to the console and returns false instead of
        /// throwing.
        /// </summary>
        public bool DodajGrupa(Grupa grupa)
        {
            // These two calls sit outside the try, so a failure to connect or to start the
            // transaction reaches the caller as an exception; FrmSlGrupDM catches it and reports
            // it.
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                grupa.DopiszGrupa(baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                return true;
            }
            catch (Exception e)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Dopisywanie nie powiodło się", "Błąd",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Console.WriteLine(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Looks the group up by name on a short-lived connection, closes it, and then deletes
        /// through the Grupa overload, which opens its own connection and transaction.
        /// </summary>
        public bool UsunGrupa(string name)
        {
            baza.OtworzPolaczenie();
            try
            {
                Grupa grupa = Grupa.SzukajGrupa(name, baza);
                baza.ZamknijPolaczenie();
                // When no group matches, SzukajGrupa returns null, and the Grupa overload fails
                // inside its try on the null; it then rolls back, shows its message and returns
                // false.
                return UsunGrupa(grupa);
            }
            catch
            {
                baza.ZamknijPolaczenie();
                MessageBox.Show("Usuwanie nie powiodło się", "Błąd",
                     MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }


        /// <summary>
        /// Deletes one group in a transaction, with the same commit and rollback pattern as
        /// DodajGrupa.
        /// </summary>
        public bool UsunGrupa(Grupa grupa)
        {
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                grupa.UsunGrupa(baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                return true;
            }
            catch
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Usuwanie nie powiodło się", "Błąd",
                     MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Clears the previous result, loads every group into the search dialog and shows it
        /// modally. It returns the group picked with Ok, or null when the dialog was closed any
        /// other way.
        /// </summary>
        public Grupa SzukajGrupa()
        {
            znaleziony = null;
            frmS.UstawDane(OdswiezDane());
            frmS.ShowDialog();
            // Waits in 100 ms steps while the dialog is still visible before reading the result.
            while (frmS.Visible)
                System.Threading.Thread.Sleep(100);
            return znaleziony;

        }

        public Grupa ZnajdzGrupa(string name)
        {
            return Grupa.SzukajGrupa(name, baza);

        }

        /// <summary>
        /// Backs the search button; the match is exact on the whole name.
        /// </summary>
        public System.Data.DataTable ZnajdzGrupaNazwa(string name)
        {
            return Grupa.DajGrupaNazwa(name, baza);

        }

        /// <summary>
        /// Opens the dialog in add mode. Saving happens inside the dialog through
        /// DodajGrupa(Grupa).
        /// </summary>
        public void DodajGrupa()
        {
            frmDM.DopiszGrupa();
            frmDM.ShowDialog();
            while (frmDM.Visible)
                System.Threading.Thread.Sleep(100);
        }

        /// <summary>
        /// Opens the dialog in edit mode for an existing group. Saving happens inside the dialog
        /// through ModyfikujGrupa(Grupa).
        /// </summary>
        public void ModyfikujGrupa(string name)
        {
            Grupa grupa = Grupa.SzukajGrupa(name, baza);
            // A name that no longer matches a row returns quietly, without opening the dialog or
            // showing a message.
            if (grupa == null)
                return;
            frmDM.ModyfikujGrupa(grupa);
            frmDM.ShowDialog();
            while (frmDM.Visible)
                System.Threading.Thread.Sleep(100);

        }

        /// <summary>
        /// Updates the description in a transaction, with the same commit and rollback pattern and
        /// the same false result on failure as DodajGrupa.
        /// </summary>
        public bool ModyfikujGrupa(Grupa grupa)
        {
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                grupa.ModyfikujGrupa(baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                return true;
            }
            catch (Exception e)
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Modyfikowanie nie powiodło się", "Błąd",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Console.WriteLine(e.ToString());
                return false;
            }
        }

        public bool CzyWidoczny()
        {
            return frmMain.Visible;
        }

        /// <summary>
        /// Hides the main form without disposing it so PokazSlownik can show it again, then
        /// restores and focuses the form that opened it, if there was one.
        /// </summary>
        public void UkryjSlownik()
        {
            frmMain.Hide();
            if (wywolujaca != null)
            {
                wywolujaca.Show();
                wywolujaca.Select();
            }

        }
    }
}
