/*
 * Modal dialog that shows one login and lets the user pick a database from the controller's list.
 * OK passes the choice and the login to the controller, and the dialog closes only when the
 * controller reports success.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace Infra.LoginManager
{
	/// <summary>
	/// Zmiana bazy danych, do której ma dostęp jeden użytkownik.
	/// </summary>
	internal sealed class FrmZarzBazamiDM : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtLogin;
		private System.Windows.Forms.ComboBox cmbBazy;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnAnuluj;

		private ZarzBazami control;

		internal FrmZarzBazamiDM(ZarzBazami control)
		{
			InitializeComponent();
			this.control = control;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.txtLogin = new System.Windows.Forms.TextBox();
			this.cmbBazy = new System.Windows.Forms.ComboBox();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnAnuluj = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(90, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Identyfikator";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(90, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Baza danych";
			// 
			// txtLogin
			// 
			this.txtLogin.Location = new System.Drawing.Point(104, 8);
			this.txtLogin.Name = "txtLogin";
			this.txtLogin.ReadOnly = true;
			this.txtLogin.Size = new System.Drawing.Size(240, 20);
			this.txtLogin.TabIndex = 1;
			// 
			// cmbBazy
			// 
			this.cmbBazy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbBazy.Location = new System.Drawing.Point(104, 36);
			this.cmbBazy.Name = "cmbBazy";
			this.cmbBazy.Size = new System.Drawing.Size(240, 21);
			this.cmbBazy.TabIndex = 3;
			// 
			// btnOk
			// 
			this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnOk.Location = new System.Drawing.Point(136, 72);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new System.Drawing.Size(100, 24);
			this.btnOk.TabIndex = 4;
			this.btnOk.Text = "OK";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnAnuluj
			// 
			this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnAnuluj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnAnuluj.Location = new System.Drawing.Point(244, 72);
			this.btnAnuluj.Name = "btnAnuluj";
			this.btnAnuluj.Size = new System.Drawing.Size(100, 24);
			this.btnAnuluj.TabIndex = 5;
			this.btnAnuluj.Text = "Anuluj";
			// 
			// FrmZarzBazamiDM
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnAnuluj;
			this.ClientSize = new System.Drawing.Size(352, 104);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtLogin);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cmbBazy);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnAnuluj);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmZarzBazamiDM";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Dostęp do bazy danych";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Pokazuje okno modalnie z bazą db wybraną na liście baz (tabela "Bazy", kolumna Id).
		/// </summary>
		internal void Modyfikuj(string db, string login)
		{
			txtLogin.Text = login;
			cmbBazy.DataSource = control.DajBazy();
			cmbBazy.DisplayMember = "Id";
			cmbBazy.ValueMember = "Id";
			// Set after DataSource and ValueMember so the value is matched against the Id column
			// of the list.
			cmbBazy.SelectedValue = db;
			this.ShowDialog();
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
			// Setting DialogResult closes the modal dialog, so it stays open when nothing is
			// selected or ZmienDostep returns false; Anuluj closes it through its own Cancel
			// result.
			if (cmbBazy.SelectedValue != null && control.ZmienDostep((string)cmbBazy.SelectedValue, txtLogin.Text))
			{
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}
