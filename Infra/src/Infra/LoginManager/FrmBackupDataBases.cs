/*
 * List form for the backup databases: it shows Id and Description in a read-only grid and sends
 * add, change and delete requests to its CntrlBackupDataBases. UstawDane binds both the grid and
 * the txtId text box to one sorted DataView, so txtId.Text follows the grid's current row and
 * serves as the key for delete and change. After each action the form reloads its data through the
 * controller. Closing is cancelled and turned into hiding, so the same form object is shown again
 * later.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

namespace Infra.LoginManager
{
	public class FrmBackupDataBases : System.Windows.Forms.Form
	{
		private CntrlBackupDataBases cntrl;
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGrid dgBazy;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnSzukaj;
        private System.Windows.Forms.Button btnUsun;
        private System.Windows.Forms.Button btnModyfikuj;
        private System.Windows.Forms.Button btnDodaj;
        private System.Windows.Forms.TextBox txtId;

		public FrmBackupDataBases(CntrlBackupDataBases cntrl, MainMenu menu)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.cntrl = cntrl;
            this.Menu = menu.CloneMenu();
		}

        internal void Upr(Infra.Bezpieczenstwo.Uprawnienia upr, MainMenu menu)
        {
            Menu = menu.CloneMenu();
        }

        /// <summary>
        /// Rebuilds the grid on each call. The styles and DataSource are cleared first, so a
        /// repeated call does not add a second style for the same "Bazy" mapping name. The style
        /// lists only Id and Description, so the connection string is left out of the grid.
        /// </summary>
        internal void UstawDane(DataTable tabela)
        {

            DataView datView = new DataView(tabela);
            datView.Sort = "Id";
            dgBazy.TableStyles.Clear();
            dgBazy.DataSource = null;

            DataGridTableStyle tablSty = new DataGridTableStyle();
            tablSty.MappingName = "Bazy";

            DataGridTextBoxColumn nazwaColu = new DataGridTextBoxColumn();
            nazwaColu.MappingName = "Id";
            nazwaColu.HeaderText = "Identyfikator";
            nazwaColu.Width = 150;
            nazwaColu.ReadOnly = false;


            DataGridTextBoxColumn descColu = new DataGridTextBoxColumn();
            descColu.MappingName = "Description";
            descColu.HeaderText = "Opis";
            descColu.Width = 350;
            descColu.ReadOnly = false;


            tablSty.GridColumnStyles.Add(nazwaColu);
            tablSty.GridColumnStyles.Add(descColu);
            dgBazy.TableStyles.Add(tablSty);


            // Binding txtId to the same DataView as the grid gives both one currency position, so
            // its Text tracks the Id of the selected row.
            txtId.DataBindings.Clear();
            txtId.DataBindings.Add("Text", datView, "Id");



            dgBazy.DataSource = datView;
        }

        /// <summary>
        /// CurrentRowIndex is -1 when the grid has no current row. The data is reloaded even when
        /// the user answers No.
        /// </summary>
        private void btnUsun_Click(object sender, System.EventArgs e)
        {
            if (dgBazy.CurrentRowIndex > -1)
            {
                if (MessageBox.Show(this, "Usunąć?", "Uwaga!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    try
                    {
                        cntrl.UsunBaza(txtId.Text);
                    }
                    catch
                    {
                        MessageBox.Show(this, "Usunięcie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                UstawDane(cntrl.OdswiezDane());
            }
        }

        /// <summary>
        /// The controller shows the edit dialog modally, so the reload runs after editing ends.
        /// </summary>
        private void btnModyfikuj_Click(object sender, System.EventArgs e)
        {
            if (dgBazy.CurrentRowIndex > -1)
            {
                cntrl.ModyfikujBaza(txtId.Text); 
                UstawDane(cntrl.OdswiezDane());
            }
        }

        private void btnDopisz_Click(object sender, System.EventArgs e)
        {
            cntrl.DodajBaza();
            UstawDane(cntrl.OdswiezDane());
        }


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ){
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Designer layout: the grid fills the form and the buttons sit on a panel docked at the
        /// bottom; btnDodaj is wired to btnDopisz_Click, and KeyPreview routes keys to the form's
        /// KeyPress first.
        /// </summary>
        private void InitializeComponent()
        {
            this.dgBazy = new System.Windows.Forms.DataGrid();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnSzukaj = new System.Windows.Forms.Button();
            this.btnUsun = new System.Windows.Forms.Button();
            this.btnModyfikuj = new System.Windows.Forms.Button();
            this.btnDodaj = new System.Windows.Forms.Button();
            this.txtId = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.dgBazy)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dgBazy
            // 
            this.dgBazy.DataMember = "";
            this.dgBazy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgBazy.HeaderForeColor = System.Drawing.SystemColors.ControlText;
            this.dgBazy.Location = new System.Drawing.Point(0, 0);
            this.dgBazy.Name = "dgBazy";
            this.dgBazy.ReadOnly = true;
            this.dgBazy.Size = new System.Drawing.Size(773, 391);
            this.dgBazy.TabIndex = 6;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnSzukaj);
            this.panel1.Controls.Add(this.btnUsun);
            this.panel1.Controls.Add(this.btnModyfikuj);
            this.panel1.Controls.Add(this.btnDodaj);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 391);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(773, 32);
            this.panel1.TabIndex = 7;
            // 
            // btnSzukaj
            // 
            this.btnSzukaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnSzukaj.Location = new System.Drawing.Point(660, 4);
            this.btnSzukaj.Name = "btnSzukaj";
            this.btnSzukaj.Size = new System.Drawing.Size(100, 24);
            this.btnSzukaj.TabIndex = 5;
            this.btnSzukaj.Text = "Szukaj";
            this.btnSzukaj.Click += new System.EventHandler(this.btnSzukaj_Click);
            // 
            // btnUsun
            // 
            this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnUsun.Location = new System.Drawing.Point(552, 4);
            this.btnUsun.Name = "btnUsun";
            this.btnUsun.Size = new System.Drawing.Size(100, 24);
            this.btnUsun.TabIndex = 4;
            this.btnUsun.Text = "Usuń";
            this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
            // 
            // btnModyfikuj
            // 
            this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnModyfikuj.Location = new System.Drawing.Point(444, 4);
            this.btnModyfikuj.Name = "btnModyfikuj";
            this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
            this.btnModyfikuj.TabIndex = 3;
            this.btnModyfikuj.Text = "Zmień";
            this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
            // 
            // btnDodaj
            // 
            this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btnDodaj.Location = new System.Drawing.Point(336, 4);
            this.btnDodaj.Name = "btnDodaj";
            this.btnDodaj.Size = new System.Drawing.Size(100, 24);
            this.btnDodaj.TabIndex = 2;
            this.btnDodaj.Text = "Dopisz";
            this.btnDodaj.Click += new System.EventHandler(this.btnDopisz_Click);
            // 
            // txtId
            // 
            this.txtId.Location = new System.Drawing.Point(100, 104);
            this.txtId.Name = "txtId";
            this.txtId.Size = new System.Drawing.Size(100, 20);
            this.txtId.TabIndex = 8;
            this.txtId.Text = "Pole niewidoczne";
            this.txtId.TextChanged += new System.EventHandler(this.txtId_TextChanged);
            // 
            // FrmBackupDataBases
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(773, 423);
            this.Controls.Add(this.dgBazy);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtId);
            this.KeyPreview = true;
            this.Name = "FrmBackupDataBases";
            this.Text = "Dodatkowe bazy danych do kopii";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmBackupDataBases_Closing);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmBackupDataBases_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.dgBazy)).EndInit();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void FrmBackupDataBases_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling the close keeps the form alive for the controller to show again later.
            e.Cancel = true;
            cntrl.UkryjSlownik();
        }

        private void btnSzukaj_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// Deleting is disabled while the current row's Id is one of these two entries.
        /// </summary>
        private void txtId_TextChanged(object sender, System.EventArgs e)
        {
            if (txtId.Text == "Bez dostępu do bazy danych" || txtId.Text == "InfraSQL")
            {
                btnUsun.Enabled = false;
            }
            else
            {
                btnUsun.Enabled = true;
            }
        }

        /// <summary>
        /// Enter moves focus to the next control. Escape calls Close, which the Closing handler
        /// turns into hiding.
        /// </summary>
        private void FrmBackupDataBases_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                ProcessTabKey(true);
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                Close();
            }

        }

	}
}
