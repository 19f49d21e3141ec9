/*
 * A two-tab Windows Forms window for editing permissions: one tab for users, one for groups.
 * UstawDane fills the top grid and the "all permissions" grid of each tab from the
 * ZarzUprawnieniami held in control. Hidden TextBoxes bound to those DataViews follow the current
 * row, and their TextChanged handlers load the selected user's or group's permission table into
 * the right-hand grid. Add and remove change that table only in memory and set zmiana. The update
 * buttons pass the whole table to control along with numer or numerGr, and switching user, group
 * or tab, or calling PerformCheck, first offers to save pending changes.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Infra.LoginManager
{
  internal sealed class FrmZarzUprawnieniami : System.Windows.Forms.Form
  {
    /// <summary>
    /// Never assigned in InitializeComponent, which is why Dispose checks it for null.
    /// </summary>
    private System.ComponentModel.Container components;
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage tabUzytkownicy;
    private System.Windows.Forms.TabPage tabGrupy;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.GroupBox groupBox2;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.DataGrid dgUzytkownicy;
    private System.Windows.Forms.DataGrid dgUprawnieniaUzytkownika;
    private System.Windows.Forms.Button btnDodajUprawnienie;
    private System.Windows.Forms.TextBox txtSzukajUprUzytkownika;
    private System.Windows.Forms.Button btnUsunUprawnienie;
    private System.Windows.Forms.Button btnAktualizuj;
    private System.Windows.Forms.TextBox txtSzukajUzytkownika;
    /// <summary>
    /// Bound in UstawDane to the Login column of the user grid's view, so its Text follows the
    /// current user row and its TextChanged drives loading that user's permissions.
    /// </summary>
    private System.Windows.Forms.TextBox txtUser;
    /// <summary>
    /// Bound to the Permission column of the "all permissions" view on the user tab;
    /// btnDodajUprawnienie_Click reads the permission to add from here.
    /// </summary>
    private System.Windows.Forms.TextBox txtPermission;
    /// <summary>
    /// Bound to the Permission column of the selected user's permission view;
    /// btnUsunUprawnienie_Click looks up the row to remove by this text.
    /// </summary>
    private System.Windows.Forms.TextBox txtUsersPermission;
    private System.Windows.Forms.DataGrid dgUprawnieniaWszystkie;
    private System.Windows.Forms.TextBox txtSzukajUprWszystkie;
    private System.Windows.Forms.Panel panel4;
    private System.Windows.Forms.Panel panel5;
    private System.Windows.Forms.Panel panel7;
    private System.Windows.Forms.GroupBox groupBox3;
    private System.Windows.Forms.GroupBox groupBox4;
    private System.Windows.Forms.Button btnDodajGr;
    private System.Windows.Forms.Button btnUsunGr;
    private System.Windows.Forms.Button btnAktualizujGr;
    private System.Windows.Forms.TextBox txtSzukajUprawnieniaGr;
    private System.Windows.Forms.TextBox txtSzukajUprawnieniaGrupy;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.TextBox txtSzukajGrupy;
    /// <summary>
    /// Bound to the Name column of the group grid's view; its TextChanged loads the selected
    /// group's permissions.
    /// </summary>
    private System.Windows.Forms.TextBox txtGrupa;
    private System.Windows.Forms.DataGrid dgUprawnieniaGrupy;
    private System.Windows.Forms.DataGrid dgUprawnieniaGr;
    private System.Windows.Forms.DataGrid dgGrupy;
    private System.Windows.Forms.TextBox zle2;
    private System.Windows.Forms.TextBox zle1;
    /// <summary>
    /// Bound to Permission of the group tab's "all permissions" view; btnDodajGr_Click adds this
    /// value.
    /// </summary>
    private System.Windows.Forms.TextBox txtUprawnienieGr;
    /// <summary>
    /// Bound to Permission of the selected group's permission view; btnUsunGr_Click finds the row
    /// to remove by this text.
    /// </summary>
    private System.Windows.Forms.TextBox txtUprawnienieGrupy;
    /// <summary>
    /// Only rdbNadawanie.Checked is read: when it is false this option is in effect, and added user
    /// permissions get the "- " prefix instead of "+ ".
    /// </summary>
    private System.Windows.Forms.RadioButton rdbOdbieranie;
    private System.Windows.Forms.RadioButton rdbNadawanie;
    private System.Windows.Forms.Label lblUprawnieniaWszystkie;
    private System.Windows.Forms.Label lblUprawnieniaUzytkownika;
    private System.Windows.Forms.Label lblUprawneiniaGr;
    private System.Windows.Forms.Label lblUprawneiniaGrupy;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    private System.Windows.Forms.Panel panel8;
    private System.Windows.Forms.Panel panel9;
    private System.Windows.Forms.Panel panel10;
    private System.Windows.Forms.Panel panel11;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;

    /// <summary>
    /// Constructed with the object that supplies data and performs saves; every data call in the
    /// form goes through it.
    /// </summary>
    internal FrmZarzUprawnieniami(ZarzUprawnieniami control, System.Windows.Forms.MainMenu menu)
    {
      InitializeComponent();          
      this.control = control;
      // CloneMenu gives the form its own copy of the caller's menu rather than attaching the
      // caller's instance.
      Menu = menu.CloneMenu();
      
    }   
    /// <summary>
    /// Of its arguments only the menu is used: the form's Menu is replaced with a fresh clone of
    /// it.
    /// </summary>
    internal void Upr(Infra.Bezpieczenstwo.Uprawnienia upr, System.Windows.Forms.MainMenu menu)
    {
      Menu = menu.CloneMenu();      
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.components != null)
        {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Each tab is a three-row table: a 250-pixel row for the list and its search box, a stretching
    /// row split into two 50% columns (all permissions, and the selected item's permissions), and a
    /// 33-pixel row for the update button. Handlers for filtering, adding, removing, tab Leave,
    /// Closing and KeyPress are wired here. The TextBoxes with TabStop off are not for typing;
    /// later code binds them to grid rows.
    /// </summary>
    private void InitializeComponent()
    {
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.tabUzytkownicy = new System.Windows.Forms.TabPage();
      this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.dgUzytkownicy = new System.Windows.Forms.DataGrid();
      this.panel2 = new System.Windows.Forms.Panel();
      this.txtSzukajUzytkownika = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.txtUser = new System.Windows.Forms.TextBox();
      this.panel3 = new System.Windows.Forms.Panel();
      this.btnAktualizuj = new System.Windows.Forms.Button();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.dgUprawnieniaWszystkie = new System.Windows.Forms.DataGrid();
      this.lblUprawnieniaWszystkie = new System.Windows.Forms.Label();
      this.rdbNadawanie = new System.Windows.Forms.RadioButton();
      this.rdbOdbieranie = new System.Windows.Forms.RadioButton();
      this.panel8 = new System.Windows.Forms.Panel();
      this.btnDodajUprawnienie = new System.Windows.Forms.Button();
      this.txtSzukajUprWszystkie = new System.Windows.Forms.TextBox();
      this.txtPermission = new System.Windows.Forms.TextBox();
      this.groupBox2 = new System.Windows.Forms.GroupBox();
      this.dgUprawnieniaUzytkownika = new System.Windows.Forms.DataGrid();
      this.lblUprawnieniaUzytkownika = new System.Windows.Forms.Label();
      this.panel9 = new System.Windows.Forms.Panel();
      this.txtSzukajUprUzytkownika = new System.Windows.Forms.TextBox();
      this.btnUsunUprawnienie = new System.Windows.Forms.Button();
      this.txtUsersPermission = new System.Windows.Forms.TextBox();
      this.tabGrupy = new System.Windows.Forms.TabPage();
      this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
      this.panel5 = new System.Windows.Forms.Panel();
      this.btnAktualizujGr = new System.Windows.Forms.Button();
      this.panel4 = new System.Windows.Forms.Panel();
      this.dgGrupy = new System.Windows.Forms.DataGrid();
      this.panel7 = new System.Windows.Forms.Panel();
      this.txtSzukajGrupy = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.txtGrupa = new System.Windows.Forms.TextBox();
      this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
      this.groupBox3 = new System.Windows.Forms.GroupBox();
      this.dgUprawnieniaGr = new System.Windows.Forms.DataGrid();
      this.lblUprawneiniaGr = new System.Windows.Forms.Label();
      this.panel10 = new System.Windows.Forms.Panel();
      this.txtSzukajUprawnieniaGr = new System.Windows.Forms.TextBox();
      this.btnDodajGr = new System.Windows.Forms.Button();
      this.txtUprawnienieGr = new System.Windows.Forms.TextBox();
      this.groupBox4 = new System.Windows.Forms.GroupBox();
      this.dgUprawnieniaGrupy = new System.Windows.Forms.DataGrid();
      this.lblUprawneiniaGrupy = new System.Windows.Forms.Label();
      this.panel11 = new System.Windows.Forms.Panel();
      this.txtSzukajUprawnieniaGrupy = new System.Windows.Forms.TextBox();
      this.btnUsunGr = new System.Windows.Forms.Button();
      this.txtUprawnienieGrupy = new System.Windows.Forms.TextBox();
      this.zle2 = new System.Windows.Forms.TextBox();
      this.zle1 = new System.Windows.Forms.TextBox();
      this.tabControl1.SuspendLayout();
      this.tabUzytkownicy.SuspendLayout();
      this.tableLayoutPanel3.SuspendLayout();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).BeginInit();
      this.panel2.SuspendLayout();
      this.panel3.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaWszystkie)).BeginInit();
      this.panel8.SuspendLayout();
      this.groupBox2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaUzytkownika)).BeginInit();
      this.panel9.SuspendLayout();
      this.tabGrupy.SuspendLayout();
      this.tableLayoutPanel4.SuspendLayout();
      this.panel5.SuspendLayout();
      this.panel4.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).BeginInit();
      this.panel7.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.groupBox3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaGr)).BeginInit();
      this.panel10.SuspendLayout();
      this.groupBox4.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaGrupy)).BeginInit();
      this.panel11.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Controls.Add(this.tabUzytkownicy);
      this.tabControl1.Controls.Add(this.tabGrupy);
      this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(750, 691);
      this.tabControl1.TabIndex = 0;
      this.tabControl1.Leave += new System.EventHandler(this.tabControl1_Leave);
      // 
      // tabUzytkownicy
      // 
      this.tabUzytkownicy.Controls.Add(this.tableLayoutPanel3);
      this.tabUzytkownicy.Location = new System.Drawing.Point(4, 22);
      this.tabUzytkownicy.Name = "tabUzytkownicy";
      this.tabUzytkownicy.Size = new System.Drawing.Size(742, 665);
      this.tabUzytkownicy.TabIndex = 0;
      this.tabUzytkownicy.Text = "Uprawnienia użytkowników";
      this.tabUzytkownicy.Leave += new System.EventHandler(this.tabUzytkownicy_Leave);
      // 
      // tableLayoutPanel3
      // 
      this.tableLayoutPanel3.ColumnCount = 1;
      this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel3.Controls.Add(this.panel1, 0, 0);
      this.tableLayoutPanel3.Controls.Add(this.panel3, 0, 2);
      this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel1, 0, 1);
      this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel3.Name = "tableLayoutPanel3";
      this.tableLayoutPanel3.RowCount = 3;
      this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 250F));
      this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
      this.tableLayoutPanel3.Size = new System.Drawing.Size(742, 665);
      this.tableLayoutPanel3.TabIndex = 5;
      // 
      // panel1
      // 
      this.panel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.panel1.Controls.Add(this.dgUzytkownicy);
      this.panel1.Controls.Add(this.panel2);
      this.panel1.Controls.Add(this.txtUser);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(3, 3);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(736, 244);
      this.panel1.TabIndex = 0;
      // 
      // dgUzytkownicy
      // 
      this.dgUzytkownicy.DataMember = "";
      this.dgUzytkownicy.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgUzytkownicy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dgUzytkownicy.Location = new System.Drawing.Point(0, 0);
      this.dgUzytkownicy.Name = "dgUzytkownicy";
      this.dgUzytkownicy.ReadOnly = true;
      this.dgUzytkownicy.Size = new System.Drawing.Size(736, 216);
      this.dgUzytkownicy.TabIndex = 1;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.txtSzukajUzytkownika);
      this.panel2.Controls.Add(this.label1);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel2.Location = new System.Drawing.Point(0, 216);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(736, 28);
      this.panel2.TabIndex = 0;
      // 
      // txtSzukajUzytkownika
      // 
      this.txtSzukajUzytkownika.Location = new System.Drawing.Point(224, 4);
      this.txtSzukajUzytkownika.Name = "txtSzukajUzytkownika";
      this.txtSzukajUzytkownika.Size = new System.Drawing.Size(180, 20);
      this.txtSzukajUzytkownika.TabIndex = 2;
      this.txtSzukajUzytkownika.TextChanged += new System.EventHandler(this.txtSzukajUzytkownika_TextChanged);
      // 
      // label1
      // 
      this.label1.Location = new System.Drawing.Point(4, 8);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(220, 16);
      this.label1.TabIndex = 0;
      this.label1.Text = "Pole szybkiego wyszukiwania użytkownika";
      // 
      // txtUser
      // 
      this.txtUser.Location = new System.Drawing.Point(148, 80);
      this.txtUser.Name = "txtUser";
      this.txtUser.Size = new System.Drawing.Size(100, 20);
      this.txtUser.TabIndex = 2;
      this.txtUser.TabStop = false;
      this.txtUser.Text = "pole ukryte";
      this.txtUser.TextChanged += new System.EventHandler(this.txtUser_TextChanged);
      // 
      // panel3
      // 
      this.panel3.Controls.Add(this.btnAktualizuj);
      this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel3.Location = new System.Drawing.Point(3, 635);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(736, 27);
      this.panel3.TabIndex = 1;
      // 
      // btnAktualizuj
      // 
      this.btnAktualizuj.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.btnAktualizuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnAktualizuj.Location = new System.Drawing.Point(300, 3);
      this.btnAktualizuj.Name = "btnAktualizuj";
      this.btnAktualizuj.Size = new System.Drawing.Size(128, 24);
      this.btnAktualizuj.TabIndex = 11;
      this.btnAktualizuj.Text = "Aktualizuj użytkownika";
      this.btnAktualizuj.Click += new System.EventHandler(this.btnAktualizuj_Click);
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLayoutPanel1.ColumnCount = 2;
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.groupBox2, 1, 0);
      this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 250);
      this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 1;
      this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel1.Size = new System.Drawing.Size(742, 382);
      this.tableLayoutPanel1.TabIndex = 4;
      // 
      // groupBox1
      // 
      this.groupBox1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.groupBox1.Controls.Add(this.dgUprawnieniaWszystkie);
      this.groupBox1.Controls.Add(this.lblUprawnieniaWszystkie);
      this.groupBox1.Controls.Add(this.rdbNadawanie);
      this.groupBox1.Controls.Add(this.rdbOdbieranie);
      this.groupBox1.Controls.Add(this.panel8);
      this.groupBox1.Controls.Add(this.txtPermission);
      this.groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox1.Location = new System.Drawing.Point(0, 0);
      this.groupBox1.Margin = new System.Windows.Forms.Padding(0);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Padding = new System.Windows.Forms.Padding(0);
      this.groupBox1.Size = new System.Drawing.Size(371, 382);
      this.groupBox1.TabIndex = 2;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Wszystkie uprawnienia";
      // 
      // dgUprawnieniaWszystkie
      // 
      this.dgUprawnieniaWszystkie.DataMember = "";
      this.dgUprawnieniaWszystkie.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgUprawnieniaWszystkie.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dgUprawnieniaWszystkie.Location = new System.Drawing.Point(0, 13);
      this.dgUprawnieniaWszystkie.Name = "dgUprawnieniaWszystkie";
      this.dgUprawnieniaWszystkie.ReadOnly = true;
      this.dgUprawnieniaWszystkie.Size = new System.Drawing.Size(371, 298);
      this.dgUprawnieniaWszystkie.TabIndex = 3;
      this.dgUprawnieniaWszystkie.DoubleClick += new System.EventHandler(this.dgUprawnieniaWszystkie_DoubleClick);
      // 
      // lblUprawnieniaWszystkie
      // 
      this.lblUprawnieniaWszystkie.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.lblUprawnieniaWszystkie.Location = new System.Drawing.Point(0, 311);
      this.lblUprawnieniaWszystkie.Name = "lblUprawnieniaWszystkie";
      this.lblUprawnieniaWszystkie.Size = new System.Drawing.Size(371, 16);
      this.lblUprawnieniaWszystkie.TabIndex = 8;
      // 
      // rdbNadawanie
      // 
      this.rdbNadawanie.Checked = true;
      this.rdbNadawanie.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.rdbNadawanie.Location = new System.Drawing.Point(0, 327);
      this.rdbNadawanie.Name = "rdbNadawanie";
      this.rdbNadawanie.Size = new System.Drawing.Size(371, 16);
      this.rdbNadawanie.TabIndex = 4;
      this.rdbNadawanie.TabStop = true;
      this.rdbNadawanie.Text = "Nadawanie uprawnień";
      // 
      // rdbOdbieranie
      // 
      this.rdbOdbieranie.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.rdbOdbieranie.Location = new System.Drawing.Point(0, 343);
      this.rdbOdbieranie.Name = "rdbOdbieranie";
      this.rdbOdbieranie.Size = new System.Drawing.Size(371, 16);
      this.rdbOdbieranie.TabIndex = 5;
      this.rdbOdbieranie.Text = "Odbieranie uprawnień";
      // 
      // panel8
      // 
      this.panel8.Controls.Add(this.btnDodajUprawnienie);
      this.panel8.Controls.Add(this.txtSzukajUprWszystkie);
      this.panel8.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel8.Location = new System.Drawing.Point(0, 359);
      this.panel8.Name = "panel8";
      this.panel8.Size = new System.Drawing.Size(371, 23);
      this.panel8.TabIndex = 9;
      // 
      // btnDodajUprawnienie
      // 
      this.btnDodajUprawnienie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDodajUprawnienie.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnDodajUprawnienie.Location = new System.Drawing.Point(293, 1);
      this.btnDodajUprawnienie.Name = "btnDodajUprawnienie";
      this.btnDodajUprawnienie.Size = new System.Drawing.Size(75, 23);
      this.btnDodajUprawnienie.TabIndex = 7;
      this.btnDodajUprawnienie.Text = "Dodaj";
      this.btnDodajUprawnienie.Click += new System.EventHandler(this.btnDodajUprawnienie_Click);
      // 
      // txtSzukajUprWszystkie
      // 
      this.txtSzukajUprWszystkie.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSzukajUprWszystkie.Location = new System.Drawing.Point(2, 2);
      this.txtSzukajUprWszystkie.Name = "txtSzukajUprWszystkie";
      this.txtSzukajUprWszystkie.Size = new System.Drawing.Size(287, 20);
      this.txtSzukajUprWszystkie.TabIndex = 6;
      this.txtSzukajUprWszystkie.TextChanged += new System.EventHandler(this.txtSzukajUprWszystkie_TextChanged);
      // 
      // txtPermission
      // 
      this.txtPermission.Location = new System.Drawing.Point(92, 80);
      this.txtPermission.Name = "txtPermission";
      this.txtPermission.Size = new System.Drawing.Size(100, 20);
      this.txtPermission.TabIndex = 3;
      this.txtPermission.TabStop = false;
      this.txtPermission.Text = "pole ukryte";
      // 
      // groupBox2
      // 
      this.groupBox2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.groupBox2.Controls.Add(this.dgUprawnieniaUzytkownika);
      this.groupBox2.Controls.Add(this.lblUprawnieniaUzytkownika);
      this.groupBox2.Controls.Add(this.panel9);
      this.groupBox2.Controls.Add(this.txtUsersPermission);
      this.groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox2.Location = new System.Drawing.Point(371, 0);
      this.groupBox2.Margin = new System.Windows.Forms.Padding(0);
      this.groupBox2.Name = "groupBox2";
      this.groupBox2.Padding = new System.Windows.Forms.Padding(0);
      this.groupBox2.Size = new System.Drawing.Size(371, 382);
      this.groupBox2.TabIndex = 3;
      this.groupBox2.TabStop = false;
      this.groupBox2.Text = "Uprawnienia użytkownika";
      // 
      // dgUprawnieniaUzytkownika
      // 
      this.dgUprawnieniaUzytkownika.DataMember = "";
      this.dgUprawnieniaUzytkownika.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgUprawnieniaUzytkownika.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dgUprawnieniaUzytkownika.Location = new System.Drawing.Point(0, 13);
      this.dgUprawnieniaUzytkownika.Name = "dgUprawnieniaUzytkownika";
      this.dgUprawnieniaUzytkownika.ReadOnly = true;
      this.dgUprawnieniaUzytkownika.Size = new System.Drawing.Size(371, 331);
      this.dgUprawnieniaUzytkownika.TabIndex = 8;
      this.dgUprawnieniaUzytkownika.Navigate += new System.Windows.Forms.NavigateEventHandler(this.dgUprawnieniaUzytkownika_Navigate);
      this.dgUprawnieniaUzytkownika.DoubleClick += new System.EventHandler(this.dgUprawnieniaUzytkownika_DoubleClick);
      // 
      // lblUprawnieniaUzytkownika
      // 
      this.lblUprawnieniaUzytkownika.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.lblUprawnieniaUzytkownika.Location = new System.Drawing.Point(0, 344);
      this.lblUprawnieniaUzytkownika.Name = "lblUprawnieniaUzytkownika";
      this.lblUprawnieniaUzytkownika.Size = new System.Drawing.Size(371, 16);
      this.lblUprawnieniaUzytkownika.TabIndex = 11;
      // 
      // panel9
      // 
      this.panel9.Controls.Add(this.txtSzukajUprUzytkownika);
      this.panel9.Controls.Add(this.btnUsunUprawnienie);
      this.panel9.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel9.Location = new System.Drawing.Point(0, 360);
      this.panel9.Name = "panel9";
      this.panel9.Size = new System.Drawing.Size(371, 22);
      this.panel9.TabIndex = 12;
      // 
      // txtSzukajUprUzytkownika
      // 
      this.txtSzukajUprUzytkownika.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSzukajUprUzytkownika.Location = new System.Drawing.Point(2, 1);
      this.txtSzukajUprUzytkownika.Name = "txtSzukajUprUzytkownika";
      this.txtSzukajUprUzytkownika.Size = new System.Drawing.Size(287, 20);
      this.txtSzukajUprUzytkownika.TabIndex = 9;
      this.txtSzukajUprUzytkownika.TextChanged += new System.EventHandler(this.txtSzukajUprUzytkownika_TextChanged);
      // 
      // btnUsunUprawnienie
      // 
      this.btnUsunUprawnienie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnUsunUprawnienie.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnUsunUprawnienie.Location = new System.Drawing.Point(293, 0);
      this.btnUsunUprawnienie.Name = "btnUsunUprawnienie";
      this.btnUsunUprawnienie.Size = new System.Drawing.Size(75, 23);
      this.btnUsunUprawnienie.TabIndex = 10;
      this.btnUsunUprawnienie.Text = "Usuń";
      this.btnUsunUprawnienie.Click += new System.EventHandler(this.btnUsunUprawnienie_Click);
      // 
      // txtUsersPermission
      // 
      this.txtUsersPermission.Location = new System.Drawing.Point(92, 80);
      this.txtUsersPermission.Name = "txtUsersPermission";
      this.txtUsersPermission.Size = new System.Drawing.Size(100, 20);
      this.txtUsersPermission.TabIndex = 3;
      this.txtUsersPermission.TabStop = false;
      this.txtUsersPermission.Text = "pole ukryte";
      // 
      // tabGrupy
      // 
      this.tabGrupy.Controls.Add(this.tableLayoutPanel4);
      this.tabGrupy.Location = new System.Drawing.Point(4, 22);
      this.tabGrupy.Name = "tabGrupy";
      this.tabGrupy.Size = new System.Drawing.Size(742, 665);
      this.tabGrupy.TabIndex = 1;
      this.tabGrupy.Text = "Uprawnienia grup";
      this.tabGrupy.Leave += new System.EventHandler(this.tabGrupy_Leave);
      // 
      // tableLayoutPanel4
      // 
      this.tableLayoutPanel4.ColumnCount = 1;
      this.tableLayoutPanel4.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel4.Controls.Add(this.panel5, 0, 2);
      this.tableLayoutPanel4.Controls.Add(this.panel4, 0, 0);
      this.tableLayoutPanel4.Controls.Add(this.tableLayoutPanel2, 0, 1);
      this.tableLayoutPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel4.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel4.Name = "tableLayoutPanel4";
      this.tableLayoutPanel4.RowCount = 3;
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 250F));
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel4.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
      this.tableLayoutPanel4.Size = new System.Drawing.Size(742, 665);
      this.tableLayoutPanel4.TabIndex = 3;
      // 
      // panel5
      // 
      this.panel5.Controls.Add(this.btnAktualizujGr);
      this.panel5.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel5.Location = new System.Drawing.Point(3, 635);
      this.panel5.Name = "panel5";
      this.panel5.Size = new System.Drawing.Size(736, 27);
      this.panel5.TabIndex = 1;
      // 
      // btnAktualizujGr
      // 
      this.btnAktualizujGr.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.btnAktualizujGr.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnAktualizujGr.Location = new System.Drawing.Point(300, 3);
      this.btnAktualizujGr.Name = "btnAktualizujGr";
      this.btnAktualizujGr.Size = new System.Drawing.Size(128, 24);
      this.btnAktualizujGr.TabIndex = 9;
      this.btnAktualizujGr.Text = "Aktualizuj grupę";
      this.btnAktualizujGr.Click += new System.EventHandler(this.btnAktualizujGr_Click);
      // 
      // panel4
      // 
      this.panel4.Controls.Add(this.dgGrupy);
      this.panel4.Controls.Add(this.panel7);
      this.panel4.Controls.Add(this.txtGrupa);
      this.panel4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel4.Location = new System.Drawing.Point(3, 3);
      this.panel4.Name = "panel4";
      this.panel4.Size = new System.Drawing.Size(736, 244);
      this.panel4.TabIndex = 0;
      // 
      // dgGrupy
      // 
      this.dgGrupy.DataMember = "";
      this.dgGrupy.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgGrupy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dgGrupy.Location = new System.Drawing.Point(0, 0);
      this.dgGrupy.Name = "dgGrupy";
      this.dgGrupy.ReadOnly = true;
      this.dgGrupy.Size = new System.Drawing.Size(736, 216);
      this.dgGrupy.TabIndex = 1;
      // 
      // panel7
      // 
      this.panel7.Controls.Add(this.txtSzukajGrupy);
      this.panel7.Controls.Add(this.label2);
      this.panel7.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel7.Location = new System.Drawing.Point(0, 216);
      this.panel7.Name = "panel7";
      this.panel7.Size = new System.Drawing.Size(736, 28);
      this.panel7.TabIndex = 0;
      // 
      // txtSzukajGrupy
      // 
      this.txtSzukajGrupy.Location = new System.Drawing.Point(224, 4);
      this.txtSzukajGrupy.Name = "txtSzukajGrupy";
      this.txtSzukajGrupy.Size = new System.Drawing.Size(180, 20);
      this.txtSzukajGrupy.TabIndex = 2;
      this.txtSzukajGrupy.TextChanged += new System.EventHandler(this.txtSzukajGrupy_TextChanged);
      // 
      // label2
      // 
      this.label2.Location = new System.Drawing.Point(4, 8);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(220, 16);
      this.label2.TabIndex = 0;
      this.label2.Text = "Pole szybkiego wyszukiwania grupy";
      // 
      // txtGrupa
      // 
      this.txtGrupa.Location = new System.Drawing.Point(252, 92);
      this.txtGrupa.Name = "txtGrupa";
      this.txtGrupa.Size = new System.Drawing.Size(100, 20);
      this.txtGrupa.TabIndex = 2;
      this.txtGrupa.TabStop = false;
      this.txtGrupa.Text = "Pole ukryte";
      this.txtGrupa.TextChanged += new System.EventHandler(this.txtGrupa_TextChanged);
      // 
      // tableLayoutPanel2
      // 
      this.tableLayoutPanel2.ColumnCount = 2;
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel2.Controls.Add(this.groupBox3, 0, 0);
      this.tableLayoutPanel2.Controls.Add(this.groupBox4, 1, 0);
      this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 250);
      this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.tableLayoutPanel2.RowCount = 1;
      this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableLayoutPanel2.Size = new System.Drawing.Size(742, 382);
      this.tableLayoutPanel2.TabIndex = 2;
      // 
      // groupBox3
      // 
      this.groupBox3.Controls.Add(this.dgUprawnieniaGr);
      this.groupBox3.Controls.Add(this.lblUprawneiniaGr);
      this.groupBox3.Controls.Add(this.panel10);
      this.groupBox3.Controls.Add(this.txtUprawnienieGr);
      this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox3.Location = new System.Drawing.Point(0, 0);
      this.groupBox3.Margin = new System.Windows.Forms.Padding(0);
      this.groupBox3.Name = "groupBox3";
      this.groupBox3.Padding = new System.Windows.Forms.Padding(0);
      this.groupBox3.Size = new System.Drawing.Size(371, 382);
      this.groupBox3.TabIndex = 0;
      this.groupBox3.TabStop = false;
      this.groupBox3.Text = "Wszystkie uprawnienia";
      // 
      // dgUprawnieniaGr
      // 
      this.dgUprawnieniaGr.DataMember = "";
      this.dgUprawnieniaGr.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgUprawnieniaGr.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dgUprawnieniaGr.Location = new System.Drawing.Point(0, 13);
      this.dgUprawnieniaGr.Name = "dgUprawnieniaGr";
      this.dgUprawnieniaGr.ReadOnly = true;
      this.dgUprawnieniaGr.Size = new System.Drawing.Size(371, 330);
      this.dgUprawnieniaGr.TabIndex = 3;
      this.dgUprawnieniaGr.DoubleClick += new System.EventHandler(this.dgUprawnieniaGr_DoubleClick);
      // 
      // lblUprawneiniaGr
      // 
      this.lblUprawneiniaGr.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.lblUprawneiniaGr.Location = new System.Drawing.Point(0, 343);
      this.lblUprawneiniaGr.Name = "lblUprawneiniaGr";
      this.lblUprawneiniaGr.Size = new System.Drawing.Size(371, 16);
      this.lblUprawneiniaGr.TabIndex = 7;
      // 
      // panel10
      // 
      this.panel10.Controls.Add(this.txtSzukajUprawnieniaGr);
      this.panel10.Controls.Add(this.btnDodajGr);
      this.panel10.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel10.Location = new System.Drawing.Point(0, 359);
      this.panel10.Name = "panel10";
      this.panel10.Size = new System.Drawing.Size(371, 23);
      this.panel10.TabIndex = 8;
      // 
      // txtSzukajUprawnieniaGr
      // 
      this.txtSzukajUprawnieniaGr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSzukajUprawnieniaGr.Location = new System.Drawing.Point(1, 1);
      this.txtSzukajUprawnieniaGr.Name = "txtSzukajUprawnieniaGr";
      this.txtSzukajUprawnieniaGr.Size = new System.Drawing.Size(287, 20);
      this.txtSzukajUprawnieniaGr.TabIndex = 4;
      this.txtSzukajUprawnieniaGr.TextChanged += new System.EventHandler(this.txtSzukajUprawnieniaGr_TextChanged);
      // 
      // btnDodajGr
      // 
      this.btnDodajGr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDodajGr.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnDodajGr.Location = new System.Drawing.Point(292, 0);
      this.btnDodajGr.Name = "btnDodajGr";
      this.btnDodajGr.Size = new System.Drawing.Size(75, 23);
      this.btnDodajGr.TabIndex = 5;
      this.btnDodajGr.Text = "Dodaj";
      this.btnDodajGr.Click += new System.EventHandler(this.btnDodajGr_Click);
      // 
      // txtUprawnienieGr
      // 
      this.txtUprawnienieGr.Location = new System.Drawing.Point(96, 88);
      this.txtUprawnienieGr.Name = "txtUprawnienieGr";
      this.txtUprawnienieGr.Size = new System.Drawing.Size(100, 20);
      this.txtUprawnienieGr.TabIndex = 6;
      this.txtUprawnienieGr.Text = "textBox1";
      // 
      // groupBox4
      // 
      this.groupBox4.Controls.Add(this.dgUprawnieniaGrupy);
      this.groupBox4.Controls.Add(this.lblUprawneiniaGrupy);
      this.groupBox4.Controls.Add(this.panel11);
      this.groupBox4.Controls.Add(this.txtUprawnienieGrupy);
      this.groupBox4.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupBox4.Location = new System.Drawing.Point(371, 0);
      this.groupBox4.Margin = new System.Windows.Forms.Padding(0);
      this.groupBox4.Name = "groupBox4";
      this.groupBox4.Padding = new System.Windows.Forms.Padding(0);
      this.groupBox4.Size = new System.Drawing.Size(371, 382);
      this.groupBox4.TabIndex = 1;
      this.groupBox4.TabStop = false;
      this.groupBox4.Text = "Uprawnienia grupy";
      // 
      // dgUprawnieniaGrupy
      // 
      this.dgUprawnieniaGrupy.DataMember = "";
      this.dgUprawnieniaGrupy.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgUprawnieniaGrupy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
      this.dgUprawnieniaGrupy.Location = new System.Drawing.Point(0, 13);
      this.dgUprawnieniaGrupy.Name = "dgUprawnieniaGrupy";
      this.dgUprawnieniaGrupy.ReadOnly = true;
      this.dgUprawnieniaGrupy.Size = new System.Drawing.Size(371, 330);
      this.dgUprawnieniaGrupy.TabIndex = 6;
      this.dgUprawnieniaGrupy.DoubleClick += new System.EventHandler(this.dgUprawnieniaGrupy_DoubleClick);
      // 
      // lblUprawneiniaGrupy
      // 
      this.lblUprawneiniaGrupy.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.lblUprawneiniaGrupy.Location = new System.Drawing.Point(0, 343);
      this.lblUprawneiniaGrupy.Name = "lblUprawneiniaGrupy";
      this.lblUprawneiniaGrupy.Size = new System.Drawing.Size(371, 16);
      this.lblUprawneiniaGrupy.TabIndex = 10;
      // 
      // panel11
      // 
      this.panel11.Controls.Add(this.txtSzukajUprawnieniaGrupy);
      this.panel11.Controls.Add(this.btnUsunGr);
      this.panel11.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel11.Location = new System.Drawing.Point(0, 359);
      this.panel11.Name = "panel11";
      this.panel11.Size = new System.Drawing.Size(371, 23);
      this.panel11.TabIndex = 11;
      // 
      // txtSzukajUprawnieniaGrupy
      // 
      this.txtSzukajUprawnieniaGrupy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.txtSzukajUprawnieniaGrupy.Location = new System.Drawing.Point(3, 2);
      this.txtSzukajUprawnieniaGrupy.Name = "txtSzukajUprawnieniaGrupy";
      this.txtSzukajUprawnieniaGrupy.Size = new System.Drawing.Size(287, 20);
      this.txtSzukajUprawnieniaGrupy.TabIndex = 7;
      this.txtSzukajUprawnieniaGrupy.TextChanged += new System.EventHandler(this.txtSzukajUprawnieniaGrupy_TextChanged);
      // 
      // btnUsunGr
      // 
      this.btnUsunGr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnUsunGr.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnUsunGr.Location = new System.Drawing.Point(293, 1);
      this.btnUsunGr.Name = "btnUsunGr";
      this.btnUsunGr.Size = new System.Drawing.Size(75, 23);
      this.btnUsunGr.TabIndex = 8;
      this.btnUsunGr.Text = "Usuń";
      this.btnUsunGr.Click += new System.EventHandler(this.btnUsunGr_Click);
      // 
      // txtUprawnienieGrupy
      // 
      this.txtUprawnienieGrupy.Location = new System.Drawing.Point(88, 88);
      this.txtUprawnienieGrupy.Name = "txtUprawnienieGrupy";
      this.txtUprawnienieGrupy.Size = new System.Drawing.Size(100, 20);
      this.txtUprawnienieGrupy.TabIndex = 9;
      this.txtUprawnienieGrupy.Text = "textBox1";
      // 
      // zle2
      // 
      this.zle2.Location = new System.Drawing.Point(252, 92);
      this.zle2.Name = "zle2";
      this.zle2.Size = new System.Drawing.Size(100, 20);
      this.zle2.TabIndex = 0;
      this.zle2.TabStop = false;
      this.zle2.Text = "Pole ukryte";
      // 
      // zle1
      // 
      this.zle1.Location = new System.Drawing.Point(252, 92);
      this.zle1.Name = "zle1";
      this.zle1.Size = new System.Drawing.Size(100, 20);
      this.zle1.TabIndex = 0;
      this.zle1.TabStop = false;
      this.zle1.Text = "Pole ukryte";
      // 
      // FrmZarzUprawnieniami
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(750, 691);
      this.Controls.Add(this.tabControl1);
      this.KeyPreview = true;
      this.MinimizeBox = false;
      this.Name = "FrmZarzUprawnieniami";
      this.ShowInTaskbar = false;
      this.Text = "Zarządzanie uprawnieniami";
      this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmZarzUprawnieniami_Closing);
      this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmZarzUprawnieniami_KeyPress);
      this.tabControl1.ResumeLayout(false);
      this.tabUzytkownicy.ResumeLayout(false);
      this.tableLayoutPanel3.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUzytkownicy)).EndInit();
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.panel3.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaWszystkie)).EndInit();
      this.panel8.ResumeLayout(false);
      this.panel8.PerformLayout();
      this.groupBox2.ResumeLayout(false);
      this.groupBox2.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaUzytkownika)).EndInit();
      this.panel9.ResumeLayout(false);
      this.panel9.PerformLayout();
      this.tabGrupy.ResumeLayout(false);
      this.tableLayoutPanel4.ResumeLayout(false);
      this.panel5.ResumeLayout(false);
      this.panel4.ResumeLayout(false);
      this.panel4.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgGrupy)).EndInit();
      this.panel7.ResumeLayout(false);
      this.panel7.PerformLayout();
      this.tableLayoutPanel2.ResumeLayout(false);
      this.groupBox3.ResumeLayout(false);
      this.groupBox3.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaGr)).EndInit();
      this.panel10.ResumeLayout(false);
      this.panel10.PerformLayout();
      this.groupBox4.ResumeLayout(false);
      this.groupBox4.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgUprawnieniaGrupy)).EndInit();
      this.panel11.ResumeLayout(false);
      this.panel11.PerformLayout();
      this.ResumeLayout(false);

    }

    /// <summary>
    /// Escapes text for a DataView LIKE filter. A single quote is doubled so it cannot end the
    /// string literal, and the characters [, ], * and % are each wrapped in brackets so they match
    /// literally. For example, a'b%c becomes a''b[%]c.
    /// </summary>
    private static String EscapeLike(String value)
    {
      StringBuilder sb = new StringBuilder();
      foreach (char c in value)
      {
        if (c == '\'')
          sb.Append("''");
        else if (c == '[' || c == ']' || c == '*' || c == '%')
          sb.Append('[').Append(c).Append(']');
        else
          sb.Append(c);
      }
      return sb.ToString();
    }

    /// <summary>
    /// Typing "ad" sets the filter to Login like 'ad%', so only logins starting with "ad" remain
    /// visible. Empty text sets the filter to "", which shows every row.
    /// </summary>
    private void txtSzukajUzytkownika_TextChanged(object sender, System.EventArgs e)
    {      
       String sort = "";
      if (txtSzukajUzytkownika.Text != "")
       {
        sort = "Login like '" + EscapeLike(txtSzukajUzytkownika.Text) + "%'";
       }
      System.Data.DataView view = (System.Data.DataView)dgUzytkownicy.DataSource;
        view.RowFilter = sort;
    }
    private void txtSzukajUprWszystkie_TextChanged(object sender, System.EventArgs e)
    {
      String sort = "";
      if (txtSzukajUprWszystkie.Text != "")
      {
        sort = "Permission like '" + EscapeLike(txtSzukajUprWszystkie.Text) + "%'";
      }
      System.Data.DataView view = (System.Data.DataView)dgUprawnieniaWszystkie.DataSource;
      view.RowFilter = sort;
    }
    private void txtSzukajUprUzytkownika_TextChanged(object sender, System.EventArgs e)
    {
      String sort = "";
      if (txtSzukajUprUzytkownika.Text != "")
      {
        // Unlike the other filters, this one matches anywhere in the value, so typed text also
        // matches entries that start with the "+ " or "- " prefix that btnDodajUprawnienie_Click
        // puts in front.
        sort = "Permission like '%" + EscapeLike(txtSzukajUprUzytkownika.Text) + "%'";
      }
      System.Data.DataView view = (System.Data.DataView)dgUprawnieniaUzytkownika.DataSource;
      view.RowFilter = sort;
    }
    /// <summary>
    /// Compares each stored permission with its first two characters dropped, which skips the "+ "
    /// or "- " prefix. For example, a row "- X" matches "X", so a permission that is already
    /// granted or already revoked cannot be added again in either mode.
    /// </summary>
    private bool SzukajUprawnieniaUUzytkownika(System.Data.DataTable dt, String permission)
    {
      foreach (System.Data.DataRow dr in dt.Rows)
      {
        if (dr["Permission"].ToString().Substring(2, dr["Permission"].ToString().Length - 2) == permission)
        {

          return true;
        }
      }
      return false;
    }
    private void btnDodajUprawnienie_Click(object sender, System.EventArgs e)
    {
      // CurrentRowIndex is -1 when the "all permissions" grid has no current row, for example when
      // the filter hides every row. In that case nothing is added and no message is shown.
      if (dgUprawnieniaWszystkie.CurrentRowIndex > -1)
      {
        
        if (!SzukajUprawnieniaUUzytkownika(
          ((System.Data.DataView)dgUprawnieniaUzytkownika.DataSource).Table, txtPermission.Text))
        {
          // The values are matched to the table's columns by position. The date new DateTime(1, 1,
          // 1) is DateTime.MinValue, the two empty strings fill the middle columns, and the last
          // value is the description label that is bound to the selected permission.
          if (rdbNadawanie.Checked)
          {
            ((System.Data.DataView)dgUprawnieniaUzytkownika.DataSource).Table.Rows.Add(
                                                                             "+ " + txtPermission.Text,
                                                                             new DateTime(1, 1, 1),
                                                                             "",
                                                                             "",
                                                                             lblUprawnieniaWszystkie.Text);
          }
          else
          {
            ((System.Data.DataView)dgUprawnieniaUzytkownika.DataSource).Table.Rows.Add(
                                                                             "- " + txtPermission.Text,
                                                                             new DateTime(1, 1, 1),
                                                                             "",
                                                                             "",
                                                                             lblUprawnieniaWszystkie.Text);
          }
          // The change exists only in the in-memory table until btnAktualizuj_Click sends it to
          // control.
          zmiana = true;
        }
        else
         System.Windows.Forms.MessageBox.Show(this, "Użytkownik już posiada uprawnienie",
                             "Uwaga!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
      }
      
    }

    private void btnUsunUprawnienie_Click(object sender, System.EventArgs e)
    {
      System.Data.DataTable dt = ((System.Data.DataView)dgUprawnieniaUzytkownika.DataSource).Table;
      // DataRowCollection.Find searches by primary key, so the table from
      // DajUprawnieniaUzytkownikaEdycja must have its key on the column that txtUsersPermission is
      // bound to.
      dt.Rows.Remove(dt.Rows.Find(txtUsersPermission.Text));
      zmiana = true;
    }
    /// <summary>
    /// Unsaved-change flag for both tabs at once. Add and remove set it, and saving or declining a
    /// save prompt clears it, so a pending user edit still counts when a group is selected, and the
    /// other way round.
    /// </summary>
    private bool zmiana = false;
    private void btnAktualizuj_Click(object sender, System.EventArgs e)
    {
      System.Data.DataTable dt = ((System.Data.DataView)dgUprawnieniaUzytkownika.DataSource).Table;
      // Sends the whole table, including the prefixed rows added here, under numer: the user the
      // table was loaded for, not necessarily the row now selected.
      control.ModifyUser(dt, numer);
      zmiana = false;
    }

    /// <summary>
    /// Entry point that loads all data, called each time the form is filled. The user grid shows
    /// the table passed in. The two "all permissions" grids each get their own view of the list
    /// returned for CryptoInit.Permissions.Login, so filtering one grid does not affect the other.
    /// </summary>
    internal void UstawDane(System.Data.DataTable tabela)
    {
       System.Data.DataView widok1 = new System.Data.DataView(tabela);
      dgUzytkownicy.DataSource = widok1;
      System.Windows.Forms.DataGridTableStyle gts = new System.Windows.Forms.DataGridTableStyle();
      // A DataGridTableStyle applies only when its MappingName equals the bound table's name. If
      // the table is not named "Uzytkownicy", the grid falls back to showing every column with
      // default headers.
      gts.MappingName = "Uzytkownicy";
      System.Windows.Forms.DataGridTextBoxColumn col = new System.Windows.Forms.DataGridTextBoxColumn();
      col.MappingName = "Login";
      col.HeaderText = "Nazwa użytkownika";
      col.Width = 180;
      System.Windows.Forms.DataGridTextBoxColumn col1 = new System.Windows.Forms.DataGridTextBoxColumn();
      col1.MappingName = "Description";
      col1.HeaderText = "Opis użytkownika";
      col1.Width = 330;      
      gts.GridColumnStyles.Add(col);
      gts.GridColumnStyles.Add(col1);
      dgUzytkownicy.TableStyles.Clear();
      dgUzytkownicy.TableStyles.Add(gts);
      txtUser.DataBindings.Clear();
      // Adding the binding pushes the current row's Login into txtUser. If that changes the text,
      // txtUser_TextChanged runs and loads that user's permissions into the right-hand grid.
      txtUser.DataBindings.Add("Text",
                  widok1,
                  "Login");

      System.Data.DataView widok2 = new System.Data.DataView(control.DajUprawnieniaUzytkownika(CryptoInit.Permissions.Login));

      dgUprawnieniaWszystkie.DataSource = widok2;
      System.Windows.Forms.DataGridTableStyle gts1 = new System.Windows.Forms.DataGridTableStyle();
      gts1.MappingName = "Uprawnienia";
      System.Windows.Forms.DataGridTextBoxColumn col2 = new System.Windows.Forms.DataGridTextBoxColumn();
      col2.MappingName = "Permission";
      col2.HeaderText = "Nazwa uprawnienia";
      col2.Width = 200;
      col2.ReadOnly = true;
      System.Windows.Forms.DataGridTextBoxColumn col3 = new System.Windows.Forms.DataGridTextBoxColumn();
      col3.MappingName = "Description";
      col3.HeaderText = "Opis uprawnienia";
      col3.Width = 300;
      col3.ReadOnly = true;      
      gts1.GridColumnStyles.Add(col2);
      gts1.GridColumnStyles.Add(col3);
      dgUprawnieniaWszystkie.TableStyles.Clear();
      dgUprawnieniaWszystkie.TableStyles.Add(gts1);
      txtPermission.DataBindings.Clear();
      txtPermission.DataBindings.Add("Text",
                  widok2,
                  "Permission");
      lblUprawnieniaWszystkie.DataBindings.Clear();
      lblUprawnieniaWszystkie.DataBindings.Add("Text",
                  widok2,
                  "Description");
      // The group tab is rebuilt at the same time, so both tabs reflect one load.
      UstawGrupy();
      rdbNadawanie.Checked = true;
      // The views created above have no filter, so clearing the search boxes keeps the boxes
      // consistent with that. Any box that still held text fires its TextChanged and applies an
      // empty filter to the new view.
      txtSzukajGrupy.Text = "";
      txtSzukajUprawnieniaGr.Text = "";
      txtSzukajUprawnieniaGrupy.Text = "";
      txtSzukajUprUzytkownika.Text = "";
      txtSzukajUprWszystkie.Text = "";
      txtSzukajUzytkownika.Text = "";
    }
    private void UstawGrupy()
    {
      System.Data.DataView widok3 = new System.Data.DataView(control.DajGrupyWszystkie());
      dgGrupy.DataSource = widok3;
      System.Windows.Forms.DataGridTableStyle gts3 = new System.Windows.Forms.DataGridTableStyle();
      gts3.MappingName = "Grupy";
      
      System.Windows.Forms.DataGridTextBoxColumn col5 = new System.Windows.Forms.DataGridTextBoxColumn();
      col5.MappingName = "Name";
      col5.HeaderText = "Nazwa grupy";
      col5.Width = 180;
      col5.ReadOnly = true;
      System.Windows.Forms.DataGridTextBoxColumn col6 = new System.Windows.Forms.DataGridTextBoxColumn();
      col6.MappingName = "Description";
      col6.HeaderText = "Opis grupy";
      col6.Width = 330;
      col6.ReadOnly = true;      
      gts3.GridColumnStyles.Add(col5);
      gts3.GridColumnStyles.Add(col6);
      dgGrupy.TableStyles.Clear();
      dgGrupy.TableStyles.Add(gts3);
      txtGrupa.DataBindings.Clear();
      txtGrupa.DataBindings.Add("Text",
                  widok3,
                  "Name");

      System.Data.DataView widok4 = new System.Data.DataView(control.DajUprawnieniaUzytkownika(CryptoInit.Permissions.Login));

      dgUprawnieniaGr.DataSource = widok4;
      System.Windows.Forms.DataGridTableStyle gts4 = new System.Windows.Forms.DataGridTableStyle();
      gts4.MappingName = "Uprawnienia";
      System.Windows.Forms.DataGridTextBoxColumn col7 = new System.Windows.Forms.DataGridTextBoxColumn();
      col7.MappingName = "Permission";
      col7.HeaderText = "Nazwa uprawnienia";
      col7.Width = 200;
      col7.ReadOnly = true;
      System.Windows.Forms.DataGridTextBoxColumn col8 = new System.Windows.Forms.DataGridTextBoxColumn();
      col8.MappingName = "Description";
      col8.HeaderText = "Opis uprawnienia";
      col8.Width = 300;
      col8.ReadOnly = true;
      gts4.GridColumnStyles.Add(col7);
      gts4.GridColumnStyles.Add(col8);
      dgUprawnieniaGr.TableStyles.Clear();
      dgUprawnieniaGr.TableStyles.Add(gts4);
      txtUprawnienieGr.DataBindings.Clear();
      txtUprawnienieGr.DataBindings.Add("Text",
                  widok4,
                  "Permission");
      lblUprawneiniaGr.DataBindings.Clear();
      lblUprawneiniaGr.DataBindings.Add("Text",
             widok4,
             "Description");
    }
    /// <summary>
    /// Runs whenever binding moves txtUser to another login. Empty text returns early and leaves
    /// the current grid and numer untouched.
    /// </summary>
    private void txtUser_TextChanged(object sender, System.EventArgs e)
    {
      if (txtUser.Text == "")
        return;
      
      // The save prompt must come before the rebind below. btnAktualizuj_Click saves the table
      // still shown, under numer, which both still belong to the previous user. Answering No
      // discards the edits by clearing the flag.
      if (txtUser.Text != numer && zmiana)
      {
        if (System.Windows.Forms.DialogResult.Yes == 
          Standardy.OknaDialogowe.QuestionSzablon("Uprawnienia użytkownika zostały zmienione. Zapisać zmiany?",
                                                  "Uwaga!"))          
        {

         
                    btnAktualizuj_Click(null, null);
                  }
        else 
        {
          zmiana = false;
        }    
      }
      // Reloads from control, so rows that were added or removed but not saved for the previous
      // user are dropped.
      System.Data.DataView widok = new System.Data.DataView(control.DajUprawnieniaUzytkownikaEdycja(txtUser.Text));
      dgUprawnieniaUzytkownika.DataSource = widok;      
      System.Windows.Forms.DataGridTableStyle gts = new System.Windows.Forms.DataGridTableStyle();
      gts.MappingName = "Uprawnienia";
      System.Windows.Forms.DataGridTextBoxColumn col = new System.Windows.Forms.DataGridTextBoxColumn();
      col.MappingName = "Permission";
      col.HeaderText = "Nazwa uprawnienia";
      col.Width = 200;
      col.ReadOnly = true;
      System.Windows.Forms.DataGridTextBoxColumn col1 = new System.Windows.Forms.DataGridTextBoxColumn();
      col1.MappingName = "Description";
      col1.HeaderText = "Opis uprawnienia";
      col1.Width = 300;
      col1.ReadOnly = true;      
      gts.GridColumnStyles.Add(col);
      gts.GridColumnStyles.Add(col1);
      dgUprawnieniaUzytkownika.TableStyles.Clear();
      dgUprawnieniaUzytkownika.TableStyles.Add(gts);
      txtUsersPermission.DataBindings.Clear();
      txtUsersPermission.DataBindings.Add("Text",
                  widok,
                  "Permission");
      lblUprawnieniaUzytkownika.DataBindings.Clear();
      lblUprawnieniaUzytkownika.DataBindings.Add("Text",
             widok,
             "Description");
      // Remembers which user the grid now holds; later saves and the change checks compare against
      // it.
      numer = txtUser.Text;
    }
    /// <summary>
    /// The close is always cancelled, so the form object and its fields stay alive;
    /// control.HideDictionary handles what happens to the window instead.
    /// </summary>
    private void FrmZarzUprawnieniami_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      e.Cancel = true;
      control.HideDictionary();
    }
    /// <summary>
    /// Counterpart of txtUser_TextChanged for groups. It offers to save the previous group's table
    /// under numerGr before loading the newly selected group and updating numerGr.
    /// </summary>
    private void txtGrupa_TextChanged(object sender, System.EventArgs e)
    {
      if (txtGrupa.Text == "")
        return;

      if (txtGrupa.Text != numerGr && zmiana)
      {
        if (System.Windows.Forms.DialogResult.Yes == Standardy.OknaDialogowe.QuestionSzablon
          ("Uprawnienia grupy zostały zmienione. Zapisać zmiany?", "Uwaga!"))
        {
          btnAktualizujGr_Click(null, null);
        }
        else
        {
          zmiana = false;
        }
      }
      System.Data.DataView widok = new System.Data.DataView(control.DajUprawnieniaGrupy(txtGrupa.Text));
      dgUprawnieniaGrupy.DataSource = widok;
      System.Windows.Forms.DataGridTableStyle gts = new System.Windows.Forms.DataGridTableStyle();
      gts.MappingName = "Uprawnienia";
      System.Windows.Forms.DataGridTextBoxColumn col = new System.Windows.Forms.DataGridTextBoxColumn();
      col.MappingName = "Permission";
      col.HeaderText = "Nazwa uprawnienia";
      col.Width = 200;
      col.ReadOnly = true;
      System.Windows.Forms.DataGridTextBoxColumn col1 = new System.Windows.Forms.DataGridTextBoxColumn();
      col1.MappingName = "Description";
      col1.HeaderText = "Opis uprawnienia";
      col1.Width = 300;
      col1.ReadOnly = true;      
      gts.GridColumnStyles.Add(col);
      gts.GridColumnStyles.Add(col1);
      dgUprawnieniaGrupy.TableStyles.Clear();
      dgUprawnieniaGrupy.TableStyles.Add(gts);
      txtUprawnienieGrupy.DataBindings.Clear();
      txtUprawnienieGrupy.DataBindings.Add("Text",
                  widok,
                  "Permission");
      lblUprawneiniaGrupy.DataBindings.Clear();
      lblUprawneiniaGrupy.DataBindings.Add("Text",
             widok,
             "Description");
      numerGr = txtGrupa.Text;

    }
    private void txtSzukajUprawnieniaGr_TextChanged(object sender, System.EventArgs e)
    {
      String sort = "";
      if (txtSzukajUprawnieniaGr.Text != "")
      {
        sort = "Permission like '" + EscapeLike(txtSzukajUprawnieniaGr.Text) + "%'";
      }
      System.Data.DataView view = (System.Data.DataView)dgUprawnieniaGr.DataSource;
      view.RowFilter = sort;
    }
    private void txtSzukajUprawnieniaGrupy_TextChanged(object sender, System.EventArgs e)
    {
      String sort = "";
      if (txtSzukajUprawnieniaGrupy.Text != "")
      {
        sort = "Permission like '" + EscapeLike(txtSzukajUprawnieniaGrupy.Text) + "%'";
      }
      System.Data.DataView view = (System.Data.DataView)dgUprawnieniaGrupy.DataSource;
      view.RowFilter = sort;
    }
    private void txtSzukajGrupy_TextChanged(object sender, System.EventArgs e)
    {
      String sort = "";
      if (txtSzukajGrupy.Text != "")
      {
        sort = "Name like '" + EscapeLike(txtSzukajGrupy.Text) + "%'";
      }
      System.Data.DataView view = (System.Data.DataView)dgGrupy.DataSource;
      view.RowFilter = sort;

    }
    /// <summary>
    /// Unlike the user check, this compares the whole stored value, because group rows are added
    /// without a "+ " or "- " prefix.
    /// </summary>
    private bool SzukajUprawnieniaUGrupy(System.Data.DataTable dt, String permission)
    {
      foreach (System.Data.DataRow dr in dt.Rows)
      {
        if (dr["Permission"].ToString() == permission)
        {

          return true;
        }
      }
      return false;
    }
    private void btnDodajGr_Click(object sender, System.EventArgs e)
    {

      // As on the user tab, -1 means the grid has no current row, and then nothing happens.
      if (dgUprawnieniaGr.CurrentRowIndex > -1)
      {

        // Group rows have four values: the permission, DateTime.MinValue, an empty string, and the
        // bound description.
        if (!SzukajUprawnieniaUGrupy(
          ((System.Data.DataView)dgUprawnieniaGrupy.DataSource).Table, txtUprawnienieGr.Text))
        {
          
            ((System.Data.DataView)dgUprawnieniaGrupy.DataSource).Table.Rows.Add(
                                                                             txtUprawnienieGr.Text,
                                                                             new DateTime(1, 1, 1),                                                                             
                                                                             "",
                                                                             lblUprawneiniaGr.Text);
          
          zmiana = true;
        }
        else
          System.Windows.Forms.MessageBox.Show(this, "Grupa już posiada uprawnienie",
                              "Uwaga!", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
      }
    }

    private void btnUsunGr_Click(object sender, System.EventArgs e)
    {
      System.Data.DataTable dt = ((System.Data.DataView)dgUprawnieniaGrupy.DataSource).Table;
      // Find needs a primary key on the group permission table, on the column that
      // txtUprawnienieGrupy is bound to.
      dt.Rows.Remove(dt.Rows.Find(txtUprawnienieGrupy.Text));
      zmiana = true;
    }
    private void btnAktualizujGr_Click(object sender, System.EventArgs e)
    {
      System.Data.DataTable dt = ((System.Data.DataView)dgUprawnieniaGrupy.DataSource).Table;
      // Saves under numerGr, the group whose permissions were last loaded into the grid.
      control.ModyfikujGrupe(dt, numerGr);
      zmiana = false;
    }

    /// <summary>
    /// Double-clicking a row in the "all permissions" grid does the same as pressing Dodaj.
    /// </summary>
    private void dgUprawnieniaWszystkie_DoubleClick(object sender, System.EventArgs e)
    {
      btnDodajUprawnienie_Click(sender, e);
    }

    private void dgUprawnieniaUzytkownika_Navigate(object sender, System.Windows.Forms.NavigateEventArgs ne)
    {

    }

    /// <summary>
    /// Double-clicking a user permission removes it, as Usuń does.
    /// </summary>
    private void dgUprawnieniaUzytkownika_DoubleClick(object sender, System.EventArgs e)
    {
      btnUsunUprawnienie_Click(sender, e);
    }

    private void dgUprawnieniaGr_DoubleClick(object sender, System.EventArgs e)
    {
      btnDodajGr_Click(sender, e);
    }

    private void dgUprawnieniaGrupy_DoubleClick(object sender, System.EventArgs e)
    {
      btnUsunGr_Click(sender, e);
    }

    private void tabControl1_Leave(object sender, System.EventArgs e)
    {
     
    }

    /// <summary>
    /// Offers the user save on leaving the tab, but only when the bound login differs from numer
    /// and there are unsaved changes. Declining clears the shared flag.
    /// </summary>
    private void tabUzytkownicy_Leave(object sender, System.EventArgs e)
    {
      if (txtUser.Text != numer && zmiana)
      {
        if (System.Windows.Forms.DialogResult.Yes == 
          Standardy.OknaDialogowe.QuestionSzablon("Uprawnienia użytkownika zostały zmienione. Zapisać zmiany?",
                                                  "Uwaga!"))        
        {
          btnAktualizuj_Click(null, null);
        }
        else 
        {
          zmiana = false;
        }      
      }
    }

    /// <summary>
    /// Group version of the tab-leave check, comparing the bound group name with numerGr.
    /// </summary>
    private void tabGrupy_Leave(object sender, System.EventArgs e)
    {
      if (txtGrupa.Text != numerGr && zmiana)
      {
        if (System.Windows.Forms.DialogResult.Yes ==
          Standardy.OknaDialogowe.QuestionSzablon
          ("Uprawnienia grupy zostały zmienione. Zapisać zmiany?", "Uwaga!"))
        {
          btnAktualizujGr_Click(null, null);
        }
        else
        {
          zmiana = false;
        }
      }
    }

    /// <summary>
    /// Lets code outside the form settle pending edits. It chooses the user or group prompt by the
    /// selected tab, without the numer comparison used by the Leave handlers. Either answer leaves
    /// zmiana false: Yes saves through the update handler, and No clears the flag.
    /// </summary>
    internal void PerformCheck()
    {
      if (tabGrupy == tabControl1.SelectedTab)
      {
        if (zmiana)
        {
          if (System.Windows.Forms.DialogResult.Yes ==
               Standardy.OknaDialogowe.QuestionSzablon
               ("Uprawnienia grupy zostały zmienione. Zapisać zmiany?", "Uwaga!"))
          {
            btnAktualizujGr_Click(null, null);
          }
          else
          {
            zmiana = false;
          }
        }
      }
      else
        if (zmiana)
        {
          if (System.Windows.Forms.DialogResult.Yes ==
            Standardy.OknaDialogowe.QuestionSzablon("Uprawnienia użytkownika zostały zmienione. Zapisać zmiany?",
                                                    "Uwaga!"))
          {
            btnAktualizuj_Click(null, null);
          }
          else
          {
            zmiana = false;
          } 
        }
    }
    
    /// <summary>
    /// KeyPreview is on, so the form sees these keys before the focused control does. Enter
    /// moves focus to the next control, and Escape goes through the cancelled close.
    /// </summary>
    private void FrmZarzUprawnieniami_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
    {      
      if (e.KeyChar == (char)System.Windows.Forms.Keys.Enter)
      {
        this.ProcessTabKey(true);
      }

      if (e.KeyChar == (char)System.Windows.Forms.Keys.Escape)
      {
        // Close fires the Closing handler, which cancels it, so Escape ends in
        // control.HideDictionary.
        Close();
      }
       
    }

    /// <summary>
    /// Supplies every table shown here and receives the edited tables through ModifyUser and
    /// ModyfikujGrupe.
    /// </summary>
    private ZarzUprawnieniami control;

    /// <summary>
    /// Name of the group whose permissions fill dgUprawnieniaGrupy; empty until the first group is
    /// loaded.
    /// </summary>
    private String numerGr = "";
    /// <summary>
    /// Login of the user whose permissions fill dgUprawnieniaUzytkownika; empty until the first
    /// user is loaded.
    /// </summary>
    private String numer = "";        
  }

}
