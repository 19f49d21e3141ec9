/*
 * Edits one extra database entry for backups, made up of an identifier, a connection string and a
 * description. The owning CntrlBackupDataBases calls DopiszBaza or ModyfikujBaza to reset the
 * fields before showing the form. The test flag records whether the current string passed the
 * controller's TestujConStr, and any edit clears it. Ok validates the fields and passes a new
 * BackupDataBases to the controller's DodajBaza or ModyfikujBaza, closing only when that returns
 * true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Infra.Formy;



namespace Infra.LoginManager
{
	/// <summary>
	/// Dodawanie i zmiana dodatkowej bazy danych do kopii. Okno pokazywane przez ShowDialog nie jest
	/// niszczone przy zamknięciu i jest używane ponownie przez CntrlBackupDataBases.
	/// </summary>
	internal sealed class FrmBackupDataBasesDM : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button1;
		private ValidTextBox txtDescription;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label3;
		private ValidTextBox txtId;
		private Button btnTest;
		private ValidTextBox txtConStr;
		
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// True when an existing entry is being edited, which makes Ok call ModyfikujBaza instead
		/// of DodajBaza.
		/// </summary>
		private bool modyfikuj=false;
		
		private CntrlBackupDataBases control;
		/// <summary>
		/// Set by a successful test or by loading an existing entry, and cleared whenever the
		/// connection string text changes.
		/// </summary>
		bool test = false;

		
		internal FrmBackupDataBasesDM(CntrlBackupDataBases control)
		{
			InitializeComponent();			
			this.control=control;
		}
		
		protected override void Dispose(bool disposing )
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
		


		private void InitializeComponent()
		{
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.txtDescription = new ValidTextBox();
			this.txtConStr = new ValidTextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.txtId = new ValidTextBox();
			this.btnTest = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// button2
			// 
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(208, 220);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(100, 24);
			this.button2.TabIndex = 6;
			this.button2.Text = "Anuluj";
			this.button2.Click += new System.EventHandler(this.btnAnuluj_Click);
			// 
			// button1
			// 
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(100, 220);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(100, 24);
			this.button1.TabIndex = 5;
			this.button1.Text = "Ok";
			this.button1.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// txtDescription
			// 
			this.txtDescription.FieldReference = "";
			this.txtDescription.Location = new System.Drawing.Point(104, 128);
			this.txtDescription.Multiline = true;
			this.txtDescription.Name = "txtDescription";
			this.txtDescription.Required = true;
			this.txtDescription.Size = new System.Drawing.Size(184, 84);
			this.txtDescription.TabIndex = 4;
			this.txtDescription.Text = "";
			this.txtDescription.ValidText = "";
			// 
			// txtConStr
			// 
			this.txtConStr.FieldReference = "";
			this.txtConStr.Location = new System.Drawing.Point(104, 36);
			this.txtConStr.Multiline = true;
			this.txtConStr.Name = "txtConStr";
			this.txtConStr.Required = true;
			this.txtConStr.Size = new System.Drawing.Size(184, 81);
			this.txtConStr.TabIndex = 2;
			this.txtConStr.Text = "";
			this.txtConStr.ValidText = "";
			this.txtConStr.TextChanged += new System.EventHandler(this.txtConStr_TextChanged);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(4, 132);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 16);
			this.label2.TabIndex = 16;
			this.label2.Text = "Opis";
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(4, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "Connection String";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(4, 12);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(100, 16);
			this.label3.TabIndex = 17;
			this.label3.Text = "Identyfikator";
			// 
			// txtId
			// 
			this.txtId.FieldReference = "";
			this.txtId.Location = new System.Drawing.Point(104, 8);
			this.txtId.Name = "txtId";
			this.txtId.Required = true;
			this.txtId.Size = new System.Drawing.Size(184, 20);
			this.txtId.TabIndex = 1;
			this.txtId.Text = "";
			this.txtId.ValidText = "";
			// 
			// btnTest
			// 
			this.btnTest.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnTest.Location = new System.Drawing.Point(4, 92);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(96, 24);
			this.btnTest.TabIndex = 3;
			this.btnTest.Text = "Testuj";
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// DatabaseEditForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(312, 250);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.txtId);
			this.Controls.Add(this.txtDescription);
			this.Controls.Add(this.txtConStr);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmBackupDataBasesDM";
			this.ShowInTaskbar = false;
			this.Text = "Bazy danych do kopii - Dod. / Mod.";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSlGrupDM_KeyPress);
			this.ResumeLayout(false);

		}

		internal void DopiszBaza()
		{
			this.txtId.Text="";
			this.txtId.ClearErrors();
			this.txtId.Enabled=true;
			this.txtConStr.Text="";
			this.txtConStr.ClearErrors();
			this.txtDescription.Text="";
			this.txtDescription.ClearErrors();
			modyfikuj = false;
			this.txtId.Select();
			// This is set after clearing txtConStr, whose TextChanged handler also resets the
			// flag.
			test=false;
			this.btnTest.Enabled = true;
		}

		/// <summary>
		/// Bez wskazanej bazy (null) okno działa jak przy dopisywaniu.
		/// </summary>
		internal void ModyfikujBaza(BackupDataBases baza)
		{
			if (baza == null)
			{
				this.DopiszBaza();
				return;
			}
			this.txtId.Text= baza.id;
			this.txtId.ClearErrors();
			// The identifier cannot be changed while an existing entry is edited.
			this.txtId.Enabled=false;
			this.txtConStr.Text= baza.connectionString;
			this.txtConStr.ClearErrors();		
			this.txtDescription.Text = baza.description; 
			this.txtDescription.ClearErrors();		
			modyfikuj = true;
			this.txtConStr.Select();
			// This must come after the assignment to txtConStr.Text, whose TextChanged handler
			// would otherwise reset test and re-enable the button. A stored string counts as
			// already tested.
			test=true;
			this.btnTest.Enabled = false;
		}   

	
		private void btnOk_Click(object sender, System.EventArgs e)
		{

			// An untested string asks for confirmation with No as the default, and answering No
			// moves focus to the test button.
			if(!test&&MessageBox.Show(this,"String połączeniowy nie został przetestowany.\nKontynuować?","Uwaga!",MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2)==DialogResult.No)
			{
				this.btnTest.Select();
				return;
			}


			// The fields are checked from top to bottom, and the first one that fails gets focus
			// and an error icon.
			if (!(this.txtId.IsOk()))	
			{
				MessageBox.Show(this,"Pole Identyfikator jest wymagane","Brak danych",MessageBoxButtons.OK,MessageBoxIcon.Stop);
				this.txtId.Select();
				return;
			}

			if (!(this.txtConStr.IsOk()))	
			{
				MessageBox.Show(this,"Pole Connection String jest wymagane","Brak danych",MessageBoxButtons.OK,MessageBoxIcon.Stop);
				this.txtConStr.Select();
				return;
			}

			if (!(this.txtDescription.IsOk()))	
			{
				MessageBox.Show(this,"Pole Opis jest wymagane","Brak danych",MessageBoxButtons.OK,MessageBoxIcon.Stop);
				this.txtDescription.Select();
				return;
			}

		
			BackupDataBases bazaDane = new BackupDataBases(this.txtId.Text, this.txtConStr.Text, this.txtDescription.Text);

			// Kontroler sam pokazuje komunikat o błędzie zapisu; okno zostaje wtedy otwarte.
			if (modyfikuj ? control.ModyfikujBaza(bazaDane) : control.DodajBaza(bazaDane))
			{
				this.Close();
			}
		}

		private void btnAnuluj_Click(object sender, System.EventArgs e) {this.Close();}

		private void FrmSlGrupDM_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// KeyPreview lets the form see keys first: Enter moves focus to the next control, and
			// Escape closes the form without saving.
			if (e.KeyChar == '\r')
				this.ProcessTabKey(true);
			if (e.KeyChar == (char)Keys.Escape)
				this.Close();
		}

		private void txtConStr_TextChanged(object sender, System.EventArgs e)
		{
			test = false;
			this.btnTest.Enabled = true;
		}

		private void btnTest_Click(object sender, System.EventArgs e)
		{
			if (control.TestujConStr(this.txtConStr.Text))
			{
				test = true;
				// After a successful test the button stays disabled until the string is edited
				// again.
				this.btnTest.Enabled = false;
			}
			else
			{
				MessageBox.Show(this,"Połączenie z bazą nie udało się.","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Stop);
			}			
		}
	}
}
