/*
 * Modal dialog that collects one permission-type name and hands it to SlTypowUpr for insertion.
 * Before every ShowDialog the controller calls DopiszTypUpr to clear the field. btnOk_Click then
 * validates the field, wraps the text in a TypUpr and passes it to the controller's DodajTypUpr.
 * An empty field or an exception shows a message and keeps the dialog open. Otherwise it closes,
 * including when the controller reports failure by returning false.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Infra.Formy;

namespace Infra.LoginManager
{
	/// <summary>
	/// Add dialog. It is created once by SlTypowUpr and, shown with ShowDialog, not disposed on close, so state carries
	/// over between uses.
	/// </summary>
	internal sealed class FrmSlTypowUprDM : System.Windows.Forms.Form
	{
		private Button button2;
		private Button button1;
		private ValidTextBox txtTyp;
		private Label label1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		SlTypowUpr control;
		/// <summary>
		/// The controller is kept so the Ok handler can pass the new type to it.
		/// </summary>
		internal FrmSlTypowUprDM(SlTypowUpr control)
		{
			// Required for Windows Form Designer support
			this.InitializeComponent();
			this.control=control;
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.button2 = new System.Windows.Forms.Button();
			this.button1 = new System.Windows.Forms.Button();
			this.txtTyp = new Infra.Formy.ValidTextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.button2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button2.Location = new System.Drawing.Point(216, 36);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(100, 24);
			this.button2.TabIndex = 3;
			this.button2.Text = "Anuluj";
			this.button2.Click += new System.EventHandler(this.btnAnuluj_Click);
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(108, 36);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(100, 24);
			this.button1.TabIndex = 2;
			this.button1.Text = "Ok";
			this.button1.Click += new System.EventHandler(this.btnOk_Click);
			this.txtTyp.FieldReference = "";
			this.txtTyp.Location = new System.Drawing.Point(104, 4);
			this.txtTyp.Name = "txtTyp";
			this.txtTyp.Required = true;
			this.txtTyp.Size = new System.Drawing.Size(184, 20);
			this.txtTyp.TabIndex = 1;
			this.txtTyp.Text = "";
			this.txtTyp.ValidText = "";
			this.label1.Location = new System.Drawing.Point(4, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 15;
			this.label1.Text = "Typ";
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 66);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.txtTyp);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSlTypowUprDM";
			this.ShowInTaskbar = false;
			this.Text = "Typy uprawnień - Dodawanie";
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSlTypowUprDM_KeyPress);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// The dialog is reused, so the previous name and validation errors would otherwise remain
		/// from the last use; focus then goes to the field.
		/// </summary>
		internal void DopiszTypUpr()
		{
			this.txtTyp.Text="";
			this.txtTyp.ClearErrors();
			this.txtTyp.Select();}
		private void btnOk_Click(object sender, EventArgs e)
		{
			// On failure the dialog stays open with focus back in the field, so the user can
			// correct it.
			if(!this.txtTyp.IsOk())
			{
				MessageBox.Show(this,"Pole Typ jest wymagane","Brak danych", MessageBoxButtons.OK, MessageBoxIcon.Error);
				this.txtTyp.Select();
				return;}
			TypUpr typ;
			try
			{
				typ=new TypUpr(this.txtTyp.Text);}
			catch
			{
				MessageBox.Show(this,"Wystąpił nieznany błąd. \nProszę upewnić się, ze wprowadzone dane są prawidłowe,\n i spróbować ponownie. \n gdyby błąd się powtarzal,\n proszę zgłościć obsłudze technicznej","Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;}
			try
			{
				// The controller catches its own errors, shows its own message and returns false;
				// that result is not checked, so the dialog also closes after a failed insert.
				this.control.DodajTypUpr(typ);}
			catch
			{
				MessageBox.Show(this,"Dodawanie nie powiodło się","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;}
			this.Close();}
		private void btnAnuluj_Click(object sender, EventArgs e)
		{
			// Close on a form shown with ShowDialog hides it, which lets ShowDialog return in the
			// controller.
			this.Close();}
		private void FrmSlTypowUprDM_KeyPress(object sender, KeyPressEventArgs e)
		{
			// Enter moves focus to the next control. Esc closes the dialog.
			if(e.KeyChar==(char)Keys.Enter)this.ProcessTabKey(true);
			if(e.KeyChar==(char)Keys.Escape)this.Close();}}}
