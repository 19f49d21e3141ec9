/*
 * Shows the permission-type dictionary as a read-only grid with Add and Delete buttons, and hands
 * every action to its SlTypowUpr controller. UstawDane binds the table the controller returns, and
 * it runs again after each add or delete to reload that table. A hidden text box bound to the same
 * table follows the grid's current row and supplies the name to delete. A close request is
 * cancelled and turned into a hide through the controller, so one instance is reused.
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
	internal sealed class FrmSlTypowUpr : System.Windows.Forms.Form
	{
		private System.ComponentModel.Container components = null;
		private Panel panel1;
		private DataGrid dgTypy;
		private Button btnUsun;
		private Button btnDodaj;
		private TextBox txtTyp;
		SlTypowUpr control;
		/// <summary>
		/// Ignores upr and only gives the form a fresh copy of the given menu.
		/// </summary>
		internal void Upr(Uprawnienia upr, MainMenu menu)
		{
			this.Menu=menu.CloneMenu();}
		internal FrmSlTypowUpr(SlTypowUpr control, MainMenu menu)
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
			this.btnDodaj=new System.Windows.Forms.Button();
			this.dgTypy=new System.Windows.Forms.DataGrid();
			this.txtTyp=new System.Windows.Forms.TextBox();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgTypy)).BeginInit();
			this.SuspendLayout();
			panel1.Controls.Add(this.btnUsun);
			panel1.Controls.Add(this.btnDodaj);
			panel1.Dock=System.Windows.Forms.DockStyle.Bottom;
			panel1.Location=new System.Drawing.Point(0, 300);
			panel1.Name="panel1";
			panel1.Size=new System.Drawing.Size(394, 28);
			panel1.TabIndex=0;
			btnUsun.FlatStyle=System.Windows.Forms.FlatStyle.System;
			btnUsun.Location=new System.Drawing.Point(292, 2);
			btnUsun.Name="btnUsun";
			btnUsun.Size=new System.Drawing.Size(100, 24);
			btnUsun.TabIndex=6;
			btnUsun.Text="Usuń";
			btnUsun.Click+= new EventHandler(this.btnUsun_Click);
			btnDodaj.FlatStyle=System.Windows.Forms.FlatStyle.System;
			btnDodaj.Location=new System.Drawing.Point(188, 2);
			btnDodaj.Name="btnDodaj";
			btnDodaj.Size=new System.Drawing.Size(100, 24);
			btnDodaj.TabIndex=5;
			btnDodaj.Text="Dopisz";
			btnDodaj.Click+= new EventHandler(this.btnDopisz_Click);
			dgTypy.DataMember="";
			dgTypy.Dock=System.Windows.Forms.DockStyle.Fill;
			dgTypy.HeaderForeColor=System.Drawing.SystemColors.ControlText;
			dgTypy.Location=new System.Drawing.Point(0, 0);
			dgTypy.Name="dgTypy";
			dgTypy.ReadOnly=true;
			dgTypy.Size=new System.Drawing.Size(394, 300);
			dgTypy.TabIndex=1;
			txtTyp.Location=new System.Drawing.Point(104, 100);
			txtTyp.Name="txtTyp";
			txtTyp.TabIndex=2;
			txtTyp.Text="pole ukryte";
			this.AutoScaleBaseSize=new System.Drawing.Size(5, 13);
			this.BackColor=System.Drawing.SystemColors.Control;
			this.ClientSize=new System.Drawing.Size(394, 328);
			this.Controls.Add(this.dgTypy);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtTyp);
			this.Cursor=System.Windows.Forms.Cursors.Default;
			this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.KeyPreview=true;
			this.MaximizeBox=false;
			this.MinimizeBox=false;
			this.Name="FrmSlTypowUpr";
			this.ShowInTaskbar=false;
			this.Text="Słownik typów uprawnień";
			this.Closing+= new CancelEventHandler(this.FrmSlTypowUpr_Closing);
			this.KeyPress+= new KeyPressEventHandler(this.FrmSlTypowUpr_KeyPress);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgTypy)).EndInit();
			this.ResumeLayout(false);
		}
		internal void UstawDane(DataTable tabela)
		{
			this.dgTypy.DataSource=tabela;
			DataGridTableStyle ts=new DataGridTableStyle();
			// Must equal the DataTable's name ("Typy", as built by TypUpr.DeszyfrujTabele), or the
			// style is not applied.
			ts.MappingName="Typy";
			DataGridTextBoxColumn tfSlIp=new DataGridTextBoxColumn();
			tfSlIp.MappingName="Type";
			tfSlIp.HeaderText="Typ uprawnienia";
			tfSlIp.Width=350;
			ts.GridColumnStyles.Add(tfSlIp);
			// Old styles are cleared because this method runs after every change, and adding a
			// second style with the same MappingName would be rejected.
			this.dgTypy.TableStyles.Clear();
			this.dgTypy.TableStyles.Add(ts);
			this.txtTyp.DataBindings.Clear();
			// Bound to the same table object as the grid, so it shares the grid's position and its
			// Text follows the selected row.
			this.txtTyp.DataBindings.Add("Text",tabela,"Type");}
		private void btnUsun_Click(object sender, EventArgs e)
		{
			// CurrentRowIndex is -1 when the grid has no rows, and nothing happens then.
			if(this.dgTypy.CurrentRowIndex > -1)
			{
				if(MessageBox.Show(this,"Usunąć?","Uwaga!",MessageBoxButtons.YesNo ,MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2)==DialogResult.Yes)
				{
					try{this.control.UsunTypUpr(this.txtTyp.Text);}
					catch
					{
						MessageBox.Show(this,"Usunięcie nie powiodło się","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Error);}}
				// Runs whether the user answered Yes or No, reloading the grid from the database.
				this.UstawDane(this.control.OdswiezDane());}}
		private void btnDopisz_Click(object sender, EventArgs e)
		{
			control.DodajTypUpr();
			this.UstawDane(control.OdswiezDane());}
		private void FrmSlTypowUpr_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancel keeps the form alive; the controller hides it and returns focus to the
			// calling form.
			e.Cancel=true;
			this.control.UkryjSlownik();}
		private void FrmSlTypowUpr_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar==(char)Keys.Enter)this.ProcessTabKey(true);
			if(e.KeyChar==(char)Keys.Escape)this.Close();}}}
