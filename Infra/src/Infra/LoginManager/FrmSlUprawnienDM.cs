/*
 * Modal dialog for adding or editing one permission record: a name, a description, a type chosen
 * from a list loaded from the database, an expiry date and a special flag. The owning SlUprawnien
 * first calls DopiszUprawnienie or ModyfikujUprawnienie to reset the fields and set the mode, then
 * shows the dialog. On OK the fields are checked, an Uprawnienie is built and passed back to the
 * same controller to be inserted or updated. The controller reuses one instance, so each prepare
 * method resets every field.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infra.Formy;

namespace Infra.LoginManager
{
	sealed internal class FrmSlUprawnienDM : Form
	{
		private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button button1;
        private Infra.Formy.ValidTextBox txtDescription;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkInfraSpecyfic;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Mode flag: false after DopiszUprawnienie, true after ModyfikujUprawnienie; btnOk_Click
        /// uses it to choose between the controller's add and modify calls.
        /// </summary>
        private bool modyfikuj;
        /// <summary>
        /// The designer sets this box to upper-case typed text, with a pattern of three or four
        /// hyphen-separated groups of capital letters or asterisks, for example ABC-DEF-* or
        /// A-B-C-D.
        /// </summary>
        private Infra.Formy.ValidTextBox txtPermission;
        private System.Windows.Forms.ComboBox cmbTypes;
        private System.Windows.Forms.Label label3;
        private NullableDateTimePicker dtpDataWaznosci;
        private Label label4;
        private SlUprawnien control;
		internal FrmSlUprawnienDM(SlUprawnien control)
		{
			//
			// Obsługa elementów zaprojektowanych przez system
			//
			InitializeComponent();
            this.control = control;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#region Kod wygenerowany przez Projektanta formularzy Windows
		/// <summary>
		/// Metoda wymagana do obsługi projektanta - nie należy modyfikować
		/// jej zawartości w edytorze kodu.
		/// </summary>
		private void InitializeComponent()
		{
            this.button2 = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.txtDescription = new Infra.Formy.ValidTextBox();
            this.txtPermission = new Infra.Formy.ValidTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkInfraSpecyfic = new System.Windows.Forms.CheckBox();
            this.cmbTypes = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.dtpDataWaznosci = new Infra.Formy.NullableDateTimePicker();
            this.label4 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button2.Location = new System.Drawing.Point(204, 224);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 24);
            this.button2.TabIndex = 7;
            this.button2.Text = "Anuluj";
            this.button2.Click += new System.EventHandler(this.btnAnuluj_Click);
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(96, 224);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(100, 24);
            this.button1.TabIndex = 6;
            this.button1.Text = "Ok";
            this.button1.Click += new System.EventHandler(this.btnOk_Click);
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
            // txtPermission
            // 
            this.txtPermission.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this.txtPermission.FieldReference = "";
            this.txtPermission.Location = new System.Drawing.Point(104, 4);
            this.txtPermission.Name = "txtPermission";
            this.txtPermission.Required = true;
            this.txtPermission.Size = new System.Drawing.Size(184, 20);
            this.txtPermission.TabIndex = 1;
            this.txtPermission.Text = "";
            this.txtPermission.ValidText = "\\A(?:(([A-Z]+|[*]+)-([A-Z]+|[*]+)-([A-Z]+|[*]+)-([A-Z]+|[*]+))|(([A-Z]+|[*]+)-(" +
                "[A-Z]+|[*]+)-([A-Z]+|[*]+)))\\z";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(100, 16);
            this.label2.TabIndex = 16;
            this.label2.Text = "Opis";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 16);
            this.label1.TabIndex = 15;
            this.label1.Text = "Nazwa";
            // 
            // chkInfraSpecyfic
            // 
            this.chkInfraSpecyfic.Location = new System.Drawing.Point(4, 192);
            this.chkInfraSpecyfic.Name = "chkInfraSpecyfic";
            this.chkInfraSpecyfic.Size = new System.Drawing.Size(284, 24);
            this.chkInfraSpecyfic.TabIndex = 5;
            this.chkInfraSpecyfic.Text = "Uprawnienie specjalne INFRA";
            // 
            // cmbTypes
            // 
            this.cmbTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTypes.Location = new System.Drawing.Point(104, 132);
            this.cmbTypes.Name = "cmbTypes";
            this.cmbTypes.Size = new System.Drawing.Size(184, 21);
            this.cmbTypes.TabIndex = 3;
            this.cmbTypes.Visible = false;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(4, 136);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 16);
            this.label3.TabIndex = 18;
            this.label3.Text = "Typ";
            this.label3.Visible = false;
            // 
            // dtpDataWaznosci
            // 
            this.dtpDataWaznosci.CustomFormat = "";
            this.dtpDataWaznosci.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dtpDataWaznosci.Location = new System.Drawing.Point(104, 164);
            this.dtpDataWaznosci.Name = "dtpDataWaznosci";
            this.dtpDataWaznosci.Size = new System.Drawing.Size(184, 20);
            this.dtpDataWaznosci.TabIndex = 4;
            this.dtpDataWaznosci.Value = new System.DateTime(2005, 8, 3, 0, 0, 0, 0);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(4, 168);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 16);
            this.label4.TabIndex = 20;
            this.label4.Text = "Data ważności";
            // 
            // FrmSlUprawnienDM
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(308, 252);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.dtpDataWaznosci);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.cmbTypes);
            this.Controls.Add(this.chkInfraSpecyfic);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.txtPermission);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmSlUprawnienDM";
            this.ShowInTaskbar = false;
            this.Text = "Uprawnienia - Dod. / Mod.";
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSlUprawnienDM_KeyPress);
            this.ResumeLayout(false);

		}
        #endregion

        internal void WypelnijTypy()
        {
            // Clearing first keeps the list from growing each time the reused dialog is prepared;
            // each entry is the Type column of one row.
            cmbTypes.Items.Clear();
            foreach (System.Data.DataRow element in control.DajTypy().Rows)
            {
                cmbTypes.Items.Add(element["Type"].ToString());
            }
        }
        internal void DopiszUprawnienie()
		{
            WypelnijTypy();
            txtPermission.Text = "";
            txtPermission.ClearErrors();
            txtPermission.Enabled = true;
			txtDescription.Text = "";
			txtDescription.ClearErrors();
			chkInfraSpecyfic.Checked = false;
			modyfikuj = false;
            txtPermission.Select();
            // Assumes the type table has at least one row; a new record starts with the first type
            // selected.
            cmbTypes.SelectedIndex = 0;
            dtpDataWaznosci.Value = dtpDataWaznosci.MinDate;
		}
        internal void ModyfikujUprawnienie(Uprawnienie uprawnienie)
		{
            WypelnijTypy();
            txtPermission.Text = uprawnienie.permission;
            txtPermission.ClearErrors();
            // The name is how the record is looked up, so it is locked while modifying.
            txtPermission.Enabled = false;
            txtDescription.Text = uprawnienie.description;
            txtDescription.ClearErrors();
            // The flag is stored as text; btnOk_Click writes it with bool.ToString ("True" or
            // "False"), which Boolean.Parse reads back.
            chkInfraSpecyfic.Checked = Boolean.Parse(uprawnienie.infraSpecific);
            modyfikuj = true;
            txtDescription.Select();
            // FindStringExact gives -1 when the stored type is no longer listed, leaving nothing
            // selected, so OK then asks for a type.
            cmbTypes.SelectedIndex = cmbTypes.FindStringExact(uprawnienie.type);
            dtpDataWaznosci.Value = uprawnienie.dataWaznosci;
		}

        private void btnOk_Click(object sender, EventArgs e)
		{
			// Checks stop at the first failing field and put focus there for correction.
			if(!txtPermission.IsOk())
			{
				MessageBox.Show(this, "Pole Nazwa jest wymagane", "Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtPermission.Select();
				return;
			}
			if(!txtDescription.IsOk())
			{
				MessageBox.Show(this, "Pole Opis jest wymagane", "Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtDescription.Select();
				return;
            }
            if (cmbTypes.SelectedIndex < 0)
            {
                MessageBox.Show(this, "Pole Typ jest wymagane", "Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
                cmbTypes.Select();
                return;
            }
			Uprawnienie uprawnienie;
			try
			{
                uprawnienie = new Uprawnienie(txtPermission.Text, txtDescription.Text, chkInfraSpecyfic.Checked.ToString(), cmbTypes.Items[cmbTypes.SelectedIndex].ToString(), dtpDataWaznosci.Value);
			}
			catch
			{
				MessageBox.Show(this, "Wystąpił nieznany błąd. \nProszę upewnić się, ze wprowadzone dane są prawidłowe,\n i spróbować ponownie. \n gdyby błąd się powtarzal,\n proszę zgłościć obsłudze technicznej", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			if(modyfikuj)
			{
				try
				{
                    // The controller catches database errors itself, shows its own message and
                    // returns false, so this catch only sees exceptions that escape it.
                    control.ModyfikujUprawnienie(uprawnienie);
				}
				catch(Exception exc)
				{
					exc.ToString();
					MessageBox.Show(this, "Modyfikowanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			else
			{
				try
				{
                    control.DodajUprawnienie(uprawnienie);
				}
				catch
				{
					MessageBox.Show(this, "Dodawanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}
			}
			// Reached only when no exception was thrown. On an error the dialog stays open with
			// the input kept. Close does not dispose a dialog shown with ShowDialog, so the
			// controller can reuse the same dialog instance.
			Close();
		}

		private void btnAnuluj_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void FrmSlUprawnienDM_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar == (char)Keys.Escape)
				Close();
			// With KeyPreview on, the form gets keys first: Escape closes without saving, and
			// Enter moves focus to the next control rather than confirming.
			if(e.KeyChar == (char)Keys.Enter)
				ProcessTabKey(true);
		}
	}
}
