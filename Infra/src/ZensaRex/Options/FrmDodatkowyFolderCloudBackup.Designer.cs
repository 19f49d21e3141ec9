namespace ZensaRex.Options
{
    partial class FrmDodatkowyFolderCloudBackup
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDodatkowyFolderCloudBackup));
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnAnuluj = new System.Windows.Forms.Button();
            this.btnSzukaj = new System.Windows.Forms.Button();
            this.rbNiePrzesylajFolderu = new System.Windows.Forms.RadioButton();
            this.rbPrzesylajFolder = new System.Windows.Forms.RadioButton();
            this.txtFolder = new System.Windows.Forms.TextBox();
            this.dlgWybierzFolderCBK = new System.Windows.Forms.FolderBrowserDialog();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.txtFolder);
            this.panel1.Controls.Add(this.rbPrzesylajFolder);
            this.panel1.Controls.Add(this.rbNiePrzesylajFolderu);
            this.panel1.Controls.Add(this.btnSzukaj);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(625, 86);
            this.panel1.TabIndex = 0;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnAnuluj);
            this.panel2.Controls.Add(this.btnOK);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 86);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(625, 35);
            this.panel2.TabIndex = 1;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(457, 6);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "&OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnAnuluj
            // 
            this.btnAnuluj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAnuluj.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnAnuluj.Location = new System.Drawing.Point(538, 6);
            this.btnAnuluj.Name = "btnAnuluj";
            this.btnAnuluj.Size = new System.Drawing.Size(75, 23);
            this.btnAnuluj.TabIndex = 1;
            this.btnAnuluj.Text = "&Anuluj";
            this.btnAnuluj.UseVisualStyleBackColor = true;
            // 
            // btnSzukaj
            // 
            this.btnSzukaj.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSzukaj.Location = new System.Drawing.Point(538, 41);
            this.btnSzukaj.Name = "btnSzukaj";
            this.btnSzukaj.Size = new System.Drawing.Size(75, 23);
            this.btnSzukaj.TabIndex = 3;
            this.btnSzukaj.Text = "Przeglądaj";
            this.btnSzukaj.UseVisualStyleBackColor = true;
            this.btnSzukaj.Click += new System.EventHandler(this.btnSzukaj_Click);
            // 
            // rbNiePrzesylajFolderu
            // 
            this.rbNiePrzesylajFolderu.AutoSize = true;
            this.rbNiePrzesylajFolderu.Location = new System.Drawing.Point(12, 21);
            this.rbNiePrzesylajFolderu.Name = "rbNiePrzesylajFolderu";
            this.rbNiePrzesylajFolderu.Size = new System.Drawing.Size(189, 17);
            this.rbNiePrzesylajFolderu.TabIndex = 0;
            this.rbNiePrzesylajFolderu.Text = "Nie przesyłaj dodatkowego folderu";
            this.rbNiePrzesylajFolderu.UseVisualStyleBackColor = true;
            this.rbNiePrzesylajFolderu.CheckedChanged += new System.EventHandler(this.rbFolder_CheckedChanged);
            // 
            // rbPrzesylajFolder
            // 
            this.rbPrzesylajFolder.AutoSize = true;
            this.rbPrzesylajFolder.Checked = true;
            this.rbPrzesylajFolder.Location = new System.Drawing.Point(12, 44);
            this.rbPrzesylajFolder.Name = "rbPrzesylajFolder";
            this.rbPrzesylajFolder.Size = new System.Drawing.Size(150, 17);
            this.rbPrzesylajFolder.TabIndex = 1;
            this.rbPrzesylajFolder.TabStop = true;
            this.rbPrzesylajFolder.Text = "Przesyłaj wskazany folder:";
            this.rbPrzesylajFolder.UseVisualStyleBackColor = true;
            this.rbPrzesylajFolder.CheckedChanged += new System.EventHandler(this.rbFolder_CheckedChanged);
            // 
            // txtFolder
            // 
            this.txtFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFolder.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtFolder.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtFolder.Location = new System.Drawing.Point(230, 43);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new System.Drawing.Size(302, 20);
            this.txtFolder.TabIndex = 2;
            // 
            // dlgWybierzFolderCBK
            // 
            this.dlgWybierzFolderCBK.Description = "Proszę wybrać folder przekazywany z kopiami. Można wybrać wyłącznie folder na lokal" +
                "nym komputerze.";
            this.dlgWybierzFolderCBK.RootFolder = System.Environment.SpecialFolder.MyComputer;
            this.dlgWybierzFolderCBK.ShowNewFolderButton = false;
            // 
            // FrmDodatkowyFolderCloudBackup
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnAnuluj;
            this.ClientSize = new System.Drawing.Size(625, 121);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmDodatkowyFolderCloudBackup";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Wybór dodatkowego folderu do kopii";
            this.Load += new System.EventHandler(this.FrmDodatkowyFolderCloudBackup_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TextBox txtFolder;
        private System.Windows.Forms.RadioButton rbPrzesylajFolder;
        private System.Windows.Forms.RadioButton rbNiePrzesylajFolderu;
        private System.Windows.Forms.Button btnSzukaj;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Button btnAnuluj;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.FolderBrowserDialog dlgWybierzFolderCBK;
    }
}
