namespace ZensaRex.Options
{
    partial class FrmPrzegladarkaKopii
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmPrzegladarkaKopii));
            this.lstKopie = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnGet = new System.Windows.Forms.Button();
            this.sfd = new System.Windows.Forms.SaveFileDialog();
            this.rdbSavedKey = new System.Windows.Forms.RadioButton();
            this.rdbThisKey = new System.Windows.Forms.RadioButton();
            this.txtKey = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lstKopie
            // 
            this.lstKopie.DropDownStyle = System.Windows.Forms.ComboBoxStyle.Simple;
            this.lstKopie.FormattingEnabled = true;
            this.lstKopie.Location = new System.Drawing.Point(12, 30);
            this.lstKopie.Name = "lstKopie";
            this.lstKopie.Size = new System.Drawing.Size(248, 358);
            this.lstKopie.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Lista kopii";
            // 
            // btnGet
            // 
            this.btnGet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnGet.Image = global::ZensaRex.Properties.Resources.Web_Download;
            this.btnGet.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnGet.Location = new System.Drawing.Point(12, 447);
            this.btnGet.Name = "btnGet";
            this.btnGet.Size = new System.Drawing.Size(248, 23);
            this.btnGet.TabIndex = 2;
            this.btnGet.Text = "Pobierz kopię";
            this.btnGet.UseVisualStyleBackColor = true;
            this.btnGet.Click += new System.EventHandler(this.btnGet_Click);
            // 
            // rdbSavedKey
            // 
            this.rdbSavedKey.AutoSize = true;
            this.rdbSavedKey.Checked = true;
            this.rdbSavedKey.Location = new System.Drawing.Point(12, 394);
            this.rdbSavedKey.Name = "rdbSavedKey";
            this.rdbSavedKey.Size = new System.Drawing.Size(212, 17);
            this.rdbSavedKey.TabIndex = 3;
            this.rdbSavedKey.TabStop = true;
            this.rdbSavedKey.Text = "Użyj zapamiętanego klucza szyfrowania";
            this.rdbSavedKey.UseVisualStyleBackColor = true;
            // 
            // rdbThisKey
            // 
            this.rdbThisKey.AutoSize = true;
            this.rdbThisKey.Location = new System.Drawing.Point(12, 417);
            this.rdbThisKey.Name = "rdbThisKey";
            this.rdbThisKey.Size = new System.Drawing.Size(72, 17);
            this.rdbThisKey.TabIndex = 4;
            this.rdbThisKey.Text = "Użyj tego:";
            this.rdbThisKey.UseVisualStyleBackColor = true;
            this.rdbThisKey.CheckedChanged += new System.EventHandler(this.rdbThisKey_CheckedChanged);
            // 
            // txtKey
            // 
            this.txtKey.Enabled = false;
            this.txtKey.Location = new System.Drawing.Point(90, 416);
            this.txtKey.Name = "txtKey";
            this.txtKey.PasswordChar = '●';
            this.txtKey.Size = new System.Drawing.Size(170, 20);
            this.txtKey.TabIndex = 5;
            // 
            // FrmPrzegladarkaKopii
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(270, 478);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(this.rdbThisKey);
            this.Controls.Add(this.rdbSavedKey);
            this.Controls.Add(this.btnGet);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lstKopie);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmPrzegladarkaKopii";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Przeglądarka kopii";
            this.Load += new System.EventHandler(this.FrmPrzegladarkaKopii_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox lstKopie;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnGet;
        private System.Windows.Forms.SaveFileDialog sfd;
        private System.Windows.Forms.RadioButton rdbSavedKey;
        private System.Windows.Forms.RadioButton rdbThisKey;
        private System.Windows.Forms.TextBox txtKey;
    }
}
