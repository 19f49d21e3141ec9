/*
 * Shows the permission dictionary in a read-only grid with Add, Change and Delete buttons, each
 * forwarding to an SlUprawnien controller. UstawDane binds the table the controller returns and
 * defines four columns. Every button handler reloads the table through OdswiezDane afterwards, so
 * the grid matches the database. A hidden text box bound to the Permission column follows the
 * grid's selected row and supplies the name for change and delete. A close request is cancelled
 * and passed to the controller as a hide, so the same form is reused.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using Infra.Bezpieczenstwo;
using Infra.Konwersje;
using Infra.Formy;

namespace Infra.LoginManager
{
	/// <summary>
	/// opis klasy FrmSlUprawnien
	/// </summary>
	internal sealed class FrmSlUprawnien : System.Windows.Forms.Form
	{
		private Panel panel1;
		private Button btnUsun;
		private Button btnModyfikuj;
		private Button btnDodaj;
		private DataGrid dgUprawnienia;
		/// <summary>
		/// Used only through its binding in UstawDane, where its designer text is replaced by the
		/// selected row's Permission value.
		/// </summary>
		private TextBox txtPermission;
		private System.ComponentModel.Container components = null;
		SlUprawnien control;
		/// <summary>
		/// Ignores upr and only gives the form a new copy of the menu.
		/// </summary>
		internal void Upr(Uprawnienia upr, MainMenu menu)
		{
			//niezależne od uprawnien- jest otwarcie
			this.Menu=menu.CloneMenu();}
		internal FrmSlUprawnien(SlUprawnien control, MainMenu menu)
		{
			this.InitializeComponent();
			this.control=control;
			this.Menu=menu.CloneMenu();}
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
					components.Dispose();}
			base.Dispose(disposing);}
		private void InitializeComponent()
		{
			this.panel1=new System.Windows.Forms.Panel();
			this.btnUsun=new System.Windows.Forms.Button();
			this.btnModyfikuj=new System.Windows.Forms.Button();
			this.btnDodaj=new System.Windows.Forms.Button();
			this.dgUprawnienia=new System.Windows.Forms.DataGrid();
			this.txtPermission=new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgUprawnienia)).BeginInit();
			this.SuspendLayout();
			panel1.Controls.Add(this.btnUsun);
			panel1.Controls.Add(this.btnModyfikuj);
			panel1.Controls.Add(this.btnDodaj);
			panel1.Dock=System.Windows.Forms.DockStyle.Bottom;
			panel1.Location=new System.Drawing.Point(0, 397);
			panel1.Name="panel1";
			panel1.Size=new System.Drawing.Size(761, 32);
			panel1.TabIndex=1;
			btnUsun.FlatStyle=System.Windows.Forms.FlatStyle.System;
			btnUsun.Location=new System.Drawing.Point(649, 3);
			btnUsun.Name="btnUsun";
			btnUsun.Size=new System.Drawing.Size(100, 24);
			btnUsun.TabIndex=4;
			btnUsun.Text="Usuń";
			btnUsun.Click+= new System.EventHandler(this.btnUsun_Click);
			btnModyfikuj.FlatStyle=System.Windows.Forms.FlatStyle.System;
			btnModyfikuj.Location=new System.Drawing.Point(541, 3);
			btnModyfikuj.Name="btnModyfikuj";
			btnModyfikuj.Size=new System.Drawing.Size(100, 24);
			btnModyfikuj.TabIndex=3;
			btnModyfikuj.Text="Zmień";
			btnModyfikuj.Click+= new System.EventHandler(this.btnModyfikuj_Click);
			btnDodaj.FlatStyle=System.Windows.Forms.FlatStyle.System;
			btnDodaj.Location=new System.Drawing.Point(433, 3);
			btnDodaj.Name="btnDodaj";
			btnDodaj.Size=new System.Drawing.Size(100, 24);
			btnDodaj.TabIndex=2;
			btnDodaj.Text="Dopisz";
			btnDodaj.Click+= new System.EventHandler(this.btnDopisz_Click);
			dgUprawnienia.DataMember="";
			dgUprawnienia.Dock=System.Windows.Forms.DockStyle.Fill;
			dgUprawnienia.HeaderForeColor=System.Drawing.SystemColors.ControlText;
			dgUprawnienia.Location=new System.Drawing.Point(0, 0);
			dgUprawnienia.Name="dgUprawnienia";
			dgUprawnienia.ReadOnly=true;
			dgUprawnienia.Size=new System.Drawing.Size(761, 397);
			dgUprawnienia.TabIndex=1;
			txtPermission.Location=new System.Drawing.Point(120, 96);
			txtPermission.Name="txtPermission";
			txtPermission.Size=new System.Drawing.Size(100, 20);
			txtPermission.TabIndex=3;
			txtPermission.Text="textBox1";
			this.AutoScaleBaseSize=new System.Drawing.Size(5, 13);
			this.ClientSize=new System.Drawing.Size(761, 429);
			this.Controls.Add(this.dgUprawnienia);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtPermission);
			this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.KeyPreview=true;
			this.MaximizeBox=false;
			this.MinimizeBox=false;
			this.Name="FrmSlUprawnien";
			this.ShowInTaskbar=false;
			this.Text="Słownik uprawnień";
			this.Closing+= new CancelEventHandler(this.FrmSlUprawnien_Closing);
			this.KeyPress+= new KeyPressEventHandler(this.FrmSlUprawnien_KeyPress);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgUprawnienia)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();}
		internal void UstawDane(DataTable tabela)
		{			
			this.dgUprawnienia.DataSource=tabela;
			DataGridTableStyle ts=new DataGridTableStyle();
			// The style applies only if the bound table's TableName is "Uprawnienia"; otherwise
			// the grid shows all columns with default headers.
			ts.MappingName="Uprawnienia";
			DataGridTextBoxColumn tfSlIp=new DataGridTextBoxColumn();
			tfSlIp.MappingName="Permission";
			tfSlIp.HeaderText="Nazwa uprawnienia";
			tfSlIp.Width=200;
			DataGridTextBoxColumn tfVar1=new DataGridTextBoxColumn();
			tfVar1.MappingName="Description";
			tfVar1.HeaderText="Opis uprawnienia";
			tfVar1.Width=320;
			DataGridTextBoxColumn tfKol=new DataGridTextBoxColumn();
			tfKol.MappingName="ExpiryDate";
			tfKol.HeaderText="data wygaśnięcia";
			tfKol.Width=100;
			DataGridConvertingTextBoxColumn dctb=new DataGridConvertingTextBoxColumn();
			// Cells of InfraSpecyfic are displayed through Strings.TrueFalseNaTakNie rather than
			// as the raw value.
			dctb.DelegatDekodujacy=new DataGridConvertingTextBoxColumn.Dekoduj(Konwersje.Strings.TrueFalseNaTakNie);
			dctb.MappingName="InfraSpecyfic";
			dctb.HeaderText="Spec.";
			dctb.Width=50;
			ts.GridColumnStyles.Add(tfSlIp);
			ts.GridColumnStyles.Add(tfVar1);
			ts.GridColumnStyles.Add(tfKol);
			ts.GridColumnStyles.Add(dctb);
			// Cleared first because UstawDane runs after every change, and a second style with the
			// same MappingName would be rejected.
			this.dgUprawnienia.TableStyles.Clear();
			this.dgUprawnienia.TableStyles.Add(ts);
			// Cleared for the same reason, since a second binding to Text on the same text box
			// would fail.
			this.txtPermission.DataBindings.Clear();
			this.txtPermission.DataBindings.Add("Text",tabela,"Permission");}
		private void btnUsun_Click(object sender, EventArgs e)
		{
			if(this.dgUprawnienia.CurrentRowIndex > -1)
			{
				if(MessageBox.Show(this,"Usunąć?","Uwaga!",MessageBoxButtons.YesNo ,
					MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)==DialogResult.Yes)
				{
					try{this.control.UsunUprawnienie(this.txtPermission.Text);}
					catch
					{
						MessageBox.Show(this,"Usunięcie nie powiodło się","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Error);}}
				// Reloads even when the user declined, and also after a failed delete.
				this.UstawDane(this.control.OdswiezDane());}}
		private void btnModyfikuj_Click(object sender, EventArgs e)
		{
			if(this.dgUprawnienia.CurrentRowIndex > -1)
			{
				// Passes the selected row's name taken from the bound text box; what the change
				// does is decided by the controller.
				this.control.ModyfikujUprawnienie(this.txtPermission.Text);
				this.UstawDane(this.control.OdswiezDane());}}
		private void btnDopisz_Click(object sender, EventArgs e)
		{
			control.DodajUprawnienie();
			this.UstawDane(control.OdswiezDane());}
		private void FrmSlUprawnien_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// e.Cancel keeps the form instance, and the controller hides it instead, including
			// when Esc calls Close.
			e.Cancel=true;
			this.control.UkryjSlownik();}
		private void FrmSlUprawnien_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar==(char)Keys.Escape)Close();
			if(e.KeyChar==(char)Keys.Enter)this.ProcessTabKey(true);}}}
