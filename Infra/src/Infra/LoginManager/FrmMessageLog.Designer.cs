namespace Infra.LoginManager
{
    partial class FrmMessageLog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMessageLog));
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnOdswiez = new System.Windows.Forms.Button();
            this.cmgTyp = new System.Windows.Forms.ComboBox();
            this.bdsTypy = new System.Windows.Forms.BindingSource(this.components);
            this.cmbGrupa = new System.Windows.Forms.ComboBox();
            this.bdsGrupy = new System.Windows.Forms.BindingSource(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.numLiczbaWierszy = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.chkAutoodswiezanie = new System.Windows.Forms.CheckBox();
            this.loadingCircle1 = new Infra.Formy.LoadingCircle();
            this.ideDataDo = new Infra.Formy.InfraDateEdit();
            this.label2 = new System.Windows.Forms.Label();
            this.ideDataOd = new Infra.Formy.InfraDateEdit();
            this.label1 = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.dgDziennik = new Infra.Formy.InfraFlexGrid();
            this.bds = new System.Windows.Forms.BindingSource(this.components);
            this.ds = new DSMessageLog();
            this.bgwOdswiezDane = new System.ComponentModel.BackgroundWorker();
            this.tmrOdswiezanie = new System.Windows.Forms.Timer(this.components);
            this.cmnuGrid = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.kopiujToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.testToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mitEskportujWszystkie = new System.Windows.Forms.ToolStripMenuItem();
            this.edycjaToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mitKopiujZaznaczone = new System.Windows.Forms.ToolStripMenuItem();
            this.mitKopiujWszystkie = new System.Windows.Forms.ToolStripMenuItem();
            this.mitEksportujZaznaczone = new System.Windows.Forms.ToolStripMenuItem();
            this.dlgZapiszLog = new System.Windows.Forms.SaveFileDialog();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bdsTypy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsGrupy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLiczbaWierszy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ideDataDo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ideDataOd)).BeginInit();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgDziennik)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bds)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ds)).BeginInit();
            this.cmnuGrid.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnOdswiez);
            this.panel2.Controls.Add(this.cmgTyp);
            this.panel2.Controls.Add(this.cmbGrupa);
            this.panel2.Controls.Add(this.label5);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.numLiczbaWierszy);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.chkAutoodswiezanie);
            this.panel2.Controls.Add(this.loadingCircle1);
            this.panel2.Controls.Add(this.ideDataDo);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.ideDataOd);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 24);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(951, 68);
            this.panel2.TabIndex = 0;
            // 
            // btnOdswiez
            // 
            this.btnOdswiez.Location = new System.Drawing.Point(681, 35);
            this.btnOdswiez.Name = "btnOdswiez";
            this.btnOdswiez.Size = new System.Drawing.Size(160, 23);
            this.btnOdswiez.TabIndex = 14;
            this.btnOdswiez.Text = "Odśwież teraz";
            this.btnOdswiez.UseVisualStyleBackColor = true;
            this.btnOdswiez.Click += new System.EventHandler(this.btnOdswiez_Click);
            // 
            // cmgTyp
            // 
            this.cmgTyp.DataSource = this.bdsTypy;
            this.cmgTyp.DisplayMember = "Opis";
            this.cmgTyp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmgTyp.FormattingEnabled = true;
            this.cmgTyp.Location = new System.Drawing.Point(340, 37);
            this.cmgTyp.Name = "cmgTyp";
            this.cmgTyp.Size = new System.Drawing.Size(129, 21);
            this.cmgTyp.TabIndex = 13;
            this.cmgTyp.ValueMember = "Kod";
            this.cmgTyp.SelectedIndexChanged += new System.EventHandler(this.cmgTyp_SelectedIndexChanged);
            // 
            // bdsTypy
            // 
            this.bdsTypy.DataSource = typeof(Infra.Typy.KodOpis);
            // 
            // cmbGrupa
            // 
            this.cmbGrupa.DataSource = this.bdsGrupy;
            this.cmbGrupa.DisplayMember = "Opis";
            this.cmbGrupa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbGrupa.FormattingEnabled = true;
            this.cmbGrupa.Location = new System.Drawing.Point(108, 37);
            this.cmbGrupa.Name = "cmbGrupa";
            this.cmbGrupa.Size = new System.Drawing.Size(112, 21);
            this.cmbGrupa.TabIndex = 12;
            this.cmbGrupa.ValueMember = "Kod";
            this.cmbGrupa.SelectedIndexChanged += new System.EventHandler(this.cmbGrupa_SelectedIndexChanged);
            // 
            // bdsGrupy
            // 
            this.bdsGrupy.DataSource = typeof(Infra.Typy.KodOpis);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(237, 40);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(68, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Typ zdarzeń:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 40);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(79, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Grupa zdarzeń:";
            // 
            // numLiczbaWierszy
            // 
            this.numLiczbaWierszy.Location = new System.Drawing.Point(596, 9);
            this.numLiczbaWierszy.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numLiczbaWierszy.Name = "numLiczbaWierszy";
            this.numLiczbaWierszy.Size = new System.Drawing.Size(59, 20);
            this.numLiczbaWierszy.TabIndex = 8;
            this.numLiczbaWierszy.Value = new decimal(new int[] {
            250,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(482, 12);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(108, 13);
            this.label3.TabIndex = 7;
            this.label3.Text = "Maksymalnie wierszy:";
            // 
            // chkAutoodswiezanie
            // 
            this.chkAutoodswiezanie.AutoSize = true;
            this.chkAutoodswiezanie.Location = new System.Drawing.Point(681, 11);
            this.chkAutoodswiezanie.Name = "chkAutoodswiezanie";
            this.chkAutoodswiezanie.Size = new System.Drawing.Size(213, 17);
            this.chkAutoodswiezanie.TabIndex = 6;
            this.chkAutoodswiezanie.Text = "Odświeżaj automatycznie co 10 sekund";
            this.chkAutoodswiezanie.UseVisualStyleBackColor = true;
            this.chkAutoodswiezanie.CheckedChanged += new System.EventHandler(this.chkAutoodswiezanie_CheckedChanged);
            // 
            // loadingCircle1
            // 
            this.loadingCircle1.Active = false;
            this.loadingCircle1.Color = System.Drawing.SystemColors.ActiveCaption;
            this.loadingCircle1.InnerCircleRadius = 7;
            this.loadingCircle1.Location = new System.Drawing.Point(847, 31);
            this.loadingCircle1.Name = "loadingCircle1";
            this.loadingCircle1.NumberSpoke = 30;
            this.loadingCircle1.OuterCircleRadius = 8;
            this.loadingCircle1.RotationSpeed = 50;
            this.loadingCircle1.Size = new System.Drawing.Size(47, 27);
            this.loadingCircle1.SpokeThickness = 3;
            this.loadingCircle1.TabIndex = 5;
            this.loadingCircle1.Text = "loadingCircle1";
            this.loadingCircle1.Visible = false;
            // 
            // ideDataDo
            // 
            this.ideDataDo._NazwaPola = "";
            this.ideDataDo._Wymagane = false;
            this.ideDataDo.ButtonImages.DropImage = ((System.Drawing.Image)(resources.GetObject("resource.DropImage")));
            this.ideDataDo.ButtonImages.ModalImage = ((System.Drawing.Image)(resources.GetObject("resource.ModalImage")));
            this.ideDataDo.Calendar.UIStrings.Content = new string[] {
        "&Clear:&Wyczyść",
        "&Today:&Dziś"};
            this.ideDataDo.EmptyAsNull = true;
            this.ideDataDo.FormatType = C1.Win.C1Input.FormatTypeEnum.ShortDate;
            this.ideDataDo.Location = new System.Drawing.Point(340, 9);
            this.ideDataDo.Name = "ideDataDo";
            this.ideDataDo.Size = new System.Drawing.Size(129, 20);
            this.ideDataDo.TabIndex = 3;
            this.ideDataDo.Tag = null;
            this.ideDataDo.ValueChanged += new System.EventHandler(this.ideDataDo_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(237, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(96, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Data zdarzenia do:";
            // 
            // ideDataOd
            // 
            this.ideDataOd._NazwaPola = "";
            this.ideDataOd._Wymagane = false;
            this.ideDataOd.ButtonImages.DropImage = ((System.Drawing.Image)(resources.GetObject("resource.DropImage1")));
            this.ideDataOd.ButtonImages.ModalImage = ((System.Drawing.Image)(resources.GetObject("resource.ModalImage1")));
            this.ideDataOd.Calendar.UIStrings.Content = new string[] {
        "&Clear:&Wyczyść",
        "&Today:&Dziś"};
            this.ideDataOd.EmptyAsNull = true;
            this.ideDataOd.FormatType = C1.Win.C1Input.FormatTypeEnum.ShortDate;
            this.ideDataOd.Location = new System.Drawing.Point(108, 9);
            this.ideDataOd.Name = "ideDataOd";
            this.ideDataOd.Size = new System.Drawing.Size(112, 20);
            this.ideDataOd.TabIndex = 1;
            this.ideDataOd.Tag = null;
            this.ideDataOd.ValueChanged += new System.EventHandler(this.ideDataOd_ValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Data zdarzenia od:";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.dgDziennik);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 92);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(951, 417);
            this.panel3.TabIndex = 1;
            // 
            // dgDziennik
            // 
            this.dgDziennik.AutoClipboard = true;
            this.dgDziennik.AutoSearchDelay = 5D;
            this.dgDziennik.ColumnInfo = resources.GetString("dgDziennik.ColumnInfo");
            this.dgDziennik.DataSource = this.bds;
            this.dgDziennik.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgDziennik.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.dgDziennik.Location = new System.Drawing.Point(0, 0);
            this.dgDziennik.Name = "dgDziennik";
            this.dgDziennik.OriginalFilter = "";
            this.dgDziennik.Rows.Count = 2;
            this.dgDziennik.Rows.DefaultSize = 17;
            this.dgDziennik.Rows.Fixed = 2;
            this.dgDziennik.Rows.MinSize = 20;
            this.dgDziennik.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.RowRange;
            this.dgDziennik.ShowCellLabels = false;
            this.dgDziennik.Size = new System.Drawing.Size(951, 417);
            this.dgDziennik.StyleInfo = resources.GetString("dgDziennik.StyleInfo");
            this.dgDziennik.TabIndex = 0;
            this.dgDziennik.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dgDziennik_MouseUp);
            this.dgDziennik.Resize += new System.EventHandler(this.dgDziennik_Resize);
            // 
            // bds
            // 
            this.bds.DataMember = "MessageLog";
            this.bds.DataSource = this.ds;
            this.bds.Filter = "";
            // 
            // ds
            // 
            this.ds.DataSetName = "DSMessageLog";
            this.ds.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // bgwOdswiezDane
            // 
            this.bgwOdswiezDane.DoWork += new System.ComponentModel.DoWorkEventHandler(this.bgwOdswiezDane_DoWork);
            this.bgwOdswiezDane.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.bgwOdswiezDane_RunWorkerCompleted);
            // 
            // tmrOdswiezanie
            // 
            this.tmrOdswiezanie.Interval = 10000;
            this.tmrOdswiezanie.Tick += new System.EventHandler(this.tmrOdswiezanie_Tick);
            // 
            // cmnuGrid
            // 
            this.cmnuGrid.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.kopiujToolStripMenuItem});
            this.cmnuGrid.Name = "cmnuGrid";
            this.cmnuGrid.Size = new System.Drawing.Size(172, 26);
            // 
            // kopiujToolStripMenuItem
            // 
            this.kopiujToolStripMenuItem.Name = "kopiujToolStripMenuItem";
            this.kopiujToolStripMenuItem.Size = new System.Drawing.Size(171, 22);
            this.kopiujToolStripMenuItem.Text = "&Kopiuj zaznaczone";
            this.kopiujToolStripMenuItem.Click += new System.EventHandler(this.kopiujToolStripMenuItem_Click);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.testToolStripMenuItem,
            this.edycjaToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(951, 24);
            this.menuStrip1.TabIndex = 3;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // testToolStripMenuItem
            // 
            this.testToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mitEskportujWszystkie,
            this.mitEksportujZaznaczone});
            this.testToolStripMenuItem.Name = "testToolStripMenuItem";
            this.testToolStripMenuItem.Size = new System.Drawing.Size(38, 20);
            this.testToolStripMenuItem.Text = "Plik";
            // 
            // mitEskportujWszystkie
            // 
            this.mitEskportujWszystkie.Name = "mitEskportujWszystkie";
            this.mitEskportujWszystkie.Size = new System.Drawing.Size(186, 22);
            this.mitEskportujWszystkie.Text = "Eksportuj wszystkie";
            this.mitEskportujWszystkie.Click += new System.EventHandler(this.mitEskportujWszystkie_Click);
            // 
            // edycjaToolStripMenuItem
            // 
            this.edycjaToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mitKopiujWszystkie,
            this.mitKopiujZaznaczone});
            this.edycjaToolStripMenuItem.Name = "edycjaToolStripMenuItem";
            this.edycjaToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
            this.edycjaToolStripMenuItem.Text = "Edycja";
            // 
            // mitKopiujZaznaczone
            // 
            this.mitKopiujZaznaczone.Name = "mitKopiujZaznaczone";
            this.mitKopiujZaznaczone.Size = new System.Drawing.Size(171, 22);
            this.mitKopiujZaznaczone.Text = "Kopiuj zaznaczone";
            this.mitKopiujZaznaczone.Click += new System.EventHandler(this.mitKopiujZaznaczone_Click);
            // 
            // mitKopiujWszystkie
            // 
            this.mitKopiujWszystkie.Name = "mitKopiujWszystkie";
            this.mitKopiujWszystkie.Size = new System.Drawing.Size(171, 22);
            this.mitKopiujWszystkie.Text = "Kopiuj wszystkie";
            this.mitKopiujWszystkie.Click += new System.EventHandler(this.mitKopiujWszystkie_Click);
            // 
            // mitEksportujZaznaczone
            // 
            this.mitEksportujZaznaczone.Name = "mitEksportujZaznaczone";
            this.mitEksportujZaznaczone.Size = new System.Drawing.Size(186, 22);
            this.mitEksportujZaznaczone.Text = "Eksportuj zaznaczone";
            this.mitEksportujZaznaczone.Click += new System.EventHandler(this.mitEksportujZaznaczone_Click);
            // 
            // dlgZapiszLog
            // 
            this.dlgZapiszLog.DefaultExt = "txt";
            this.dlgZapiszLog.FileName = "LoginManagerLog.txt";
            this.dlgZapiszLog.Filter = "Pliki *.txt|*.txt|Wszystkie pliki|*.*";
            this.dlgZapiszLog.Title = "Eksport listy zdarzeń";
            // 
            // FrmMessageLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(951, 509);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmMessageLog";
            this.Text = "Dziennik zdarzeń";
            this.Load += new System.EventHandler(this.FrmMessageLog_Load);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bdsTypy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bdsGrupy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numLiczbaWierszy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ideDataDo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ideDataOd)).EndInit();
            this.panel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgDziennik)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bds)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ds)).EndInit();
            this.cmnuGrid.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infra.Formy.InfraFlexGrid dgDziennik;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private Infra.Formy.LoadingCircle loadingCircle1;
        private Infra.Formy.InfraDateEdit ideDataDo;
        private System.Windows.Forms.Label label2;
        private Infra.Formy.InfraDateEdit ideDataOd;
        private System.Windows.Forms.Label label1;
        private System.ComponentModel.BackgroundWorker bgwOdswiezDane;
        private DSMessageLog ds;
        private System.Windows.Forms.BindingSource bds;
        private System.Windows.Forms.Timer tmrOdswiezanie;
        private System.Windows.Forms.CheckBox chkAutoodswiezanie;
        private System.Windows.Forms.NumericUpDown numLiczbaWierszy;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cmgTyp;
        private System.Windows.Forms.ComboBox cmbGrupa;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.BindingSource bdsGrupy;
        private System.Windows.Forms.BindingSource bdsTypy;
        private System.Windows.Forms.Button btnOdswiez;
        private System.Windows.Forms.ContextMenuStrip cmnuGrid;
        private System.Windows.Forms.ToolStripMenuItem kopiujToolStripMenuItem;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem testToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mitEskportujWszystkie;
        private System.Windows.Forms.ToolStripMenuItem mitEksportujZaznaczone;
        private System.Windows.Forms.ToolStripMenuItem edycjaToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mitKopiujWszystkie;
        private System.Windows.Forms.ToolStripMenuItem mitKopiujZaznaczone;
        private System.Windows.Forms.SaveFileDialog dlgZapiszLog;
    }
}
