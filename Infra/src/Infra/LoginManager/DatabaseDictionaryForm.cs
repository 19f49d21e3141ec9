/*
 * Shows the database entries in a read-only grid, with buttons to add, change, delete and search.
 * All data work goes through the DatabaseDictionary passed to the constructor, and after each
 * operation the grid is rebuilt by UstawDane from control.OdswiezDane(). A hidden text box is
 * bound to the Id column of the same view as the grid, so its text follows the current row and the
 * handlers read the selected id from it. Adding and changing raise DopiszZmienBaze, and a
 * subscriber that sets Anuluj causes the new entry to be removed or the old entry to be written
 * back. Closing is cancelled and the window is hidden through the control instead, so the same
 * instance is reused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infra.Bezpieczenstwo;



namespace Infra.LoginManager
{
	internal sealed class DatabaseDictionaryForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.DataGrid dgBazy;

		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btnSzukaj;
		private System.Windows.Forms.Button btnUsun;
		private System.Windows.Forms.Button btnModyfikuj;
		private System.Windows.Forms.Button btnDodaj;
		
		public event EventHandler<BazaEventArgs> DopiszZmienBaze;
		
		private System.Windows.Forms.TextBox txtId;
		
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Set once in the constructor and used by every handler for loading, saving, searching and
		/// hiding.
		/// </summary>
		private DatabaseDictionary control = null;

		internal DatabaseDictionaryForm(DatabaseDictionary control, MainMenu menu)
		{
			InitializeComponent();
			this.control=control;
			this.Menu=menu.CloneMenu();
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
			this.dgBazy.Size = new System.Drawing.Size(560, 322);
			this.dgBazy.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.btnSzukaj);
			this.panel1.Controls.Add(this.btnUsun);
			this.panel1.Controls.Add(this.btnModyfikuj);
			this.panel1.Controls.Add(this.btnDodaj);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(0, 322);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(560, 32);
			this.panel1.TabIndex = 3;
			// 
			// btnSzukaj
			// 
			this.btnSzukaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSzukaj.Location = new System.Drawing.Point(456, 4);
			this.btnSzukaj.Name = "btnSzukaj";
			this.btnSzukaj.Size = new System.Drawing.Size(100, 24);
			this.btnSzukaj.TabIndex = 5;
			this.btnSzukaj.Text = "Szukaj";
			this.btnSzukaj.Click += new System.EventHandler(this.btnSzukaj_Click);
			// 
			// btnUsun
			// 
			this.btnUsun.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnUsun.Location = new System.Drawing.Point(348, 4);
			this.btnUsun.Name = "btnUsun";
			this.btnUsun.Size = new System.Drawing.Size(100, 24);
			this.btnUsun.TabIndex = 4;
			this.btnUsun.Text = "Usuń";
			this.btnUsun.Click += new System.EventHandler(this.btnUsun_Click);
			// 
			// btnModyfikuj
			// 
			this.btnModyfikuj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnModyfikuj.Location = new System.Drawing.Point(240, 4);
			this.btnModyfikuj.Name = "btnModyfikuj";
			this.btnModyfikuj.Size = new System.Drawing.Size(100, 24);
			this.btnModyfikuj.TabIndex = 3;
			this.btnModyfikuj.Text = "Zmień";
			this.btnModyfikuj.Click += new System.EventHandler(this.btnModyfikuj_Click);
			// 
			// btnDodaj
			// 
			this.btnDodaj.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDodaj.Location = new System.Drawing.Point(132, 4);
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
			this.txtId.TabIndex = 5;
			this.txtId.Text = "Pole niewidoczne";
			this.txtId.TextChanged += new System.EventHandler(this.txtId_TextChanged);
			// 
			// DatabaseDictionaryForm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(560, 354);
			this.Controls.Add(this.dgBazy);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.txtId);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmSlBaz";
			this.ShowInTaskbar = false;
			this.Text = "Słownik baz danych";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmSlBaz_Closing);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FrmSlBaz_KeyPress);
			((System.ComponentModel.ISupportInitialize)(this.dgBazy)).EndInit();
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Replaces the form's menu with a fresh clone of the given menu.
		/// </summary>
		internal void ApplyPermissions(Uprawnienia upr, MainMenu menu)
		{
			this.Menu=menu.CloneMenu();
		}

	    internal void UstawDane(System.Data.DataTable tabela)
		{
			
		
			System.Data.DataView dataview = new System.Data.DataView(tabela);
			// Sorting by Id is required because btnSzukaj_Click uses DataView.Find, which searches
			// on the sort key.
			dataview.Sort="Id";


			this.dgBazy.TableStyles.Clear();
			this.dgBazy.DataSource = null;

			//Tworze nowy styl tabeli
			DataGridTableStyle gridTableStyle = new DataGridTableStyle();
			//Ustawiam mapowanie na nazwe tablicy w DataSet ktorego zawartosc beda wyswietlal
			gridTableStyle.MappingName = "Bazy";

			DataGridTextBoxColumn gridColumStyle1 = new DataGridTextBoxColumn();
			gridColumStyle1.MappingName = "Id";
			gridColumStyle1.HeaderText = "Identyfikator";
			gridColumStyle1.Width = 150;
			gridColumStyle1.ReadOnly=false;

			DataGridTextBoxColumn gridColumStyle2 = new DataGridTextBoxColumn();
			gridColumStyle2.MappingName = "Description";
			gridColumStyle2.HeaderText = "Opis";
			gridColumStyle2.Width = 350;
			gridColumStyle2.ReadOnly=false;

		
			gridTableStyle.GridColumnStyles.Add(gridColumStyle1);
			gridTableStyle.GridColumnStyles.Add(gridColumStyle2);

			
			this.dgBazy.TableStyles.Add(gridTableStyle);
		   
			this.txtId.DataBindings.Clear();
			// Binding to the same view gives txtId the same currency as the grid, so selecting a
			// row changes txtId.Text and fires txtId_TextChanged.
			this.txtId.DataBindings.Add("Text", dataview, "Id");

			this.dgBazy.DataSource=dataview;
		}
	
		private void btnUsun_Click(object sender, System.EventArgs e)
		{
			// CurrentRowIndex is -1 when the grid has no current row.
			if ( this.dgBazy.CurrentRowIndex>-1)
			{
				if (MessageBox.Show(this,"Usunąć?","Uwaga!",MessageBoxButtons.YesNo,MessageBoxIcon.Warning,MessageBoxDefaultButton.Button2)==DialogResult.Yes)
				{				
					try{
						control.UsunBaza(this.txtId.Text);
					}
					catch
					{
						MessageBox.Show(this,"Usunięcie nie powiodło się","Błąd",MessageBoxButtons.OK,MessageBoxIcon.Stop);
					}
					
				}			
				// The refresh runs whether the user answered No, the delete succeeded or it
				// failed.
				UstawDane(control.OdswiezDane());
			}
		}

		private void btnModyfikuj_Click(object sender, System.EventArgs e)
		{
			if (this.dgBazy.CurrentRowIndex>-1)
			{
				// The entry is captured before ModyfikujBaza so that a veto from a subscriber can
				// restore it.
				Baza stara = control.FindDatabase(this.txtId.Text);
				Baza nowa = control.ModyfikujBaza(this.txtId.Text);

				// A null result skips both the event and the refresh.
				if(nowa!=null)
				{
					if (DopiszZmienBaze!=null)
					{
						BazaEventArgs arg = new BazaEventArgs(nowa,false);
						try
						{
							DopiszZmienBaze(this, arg);

							if(arg.Anuluj)
							{
								// Writes the captured previous entry back, undoing the change.
								control.ModyfikujBaza(stara);
							}
						}
						catch(Exception)
						{
							
						}
					}
					
					UstawDane(control.OdswiezDane());
				}			
			}
		}

		private void btnDopisz_Click(object sender, System.EventArgs e)
		{
			Baza baza=control.DodajBaza();
			if(baza!=null)
			{
				if (DopiszZmienBaze!=null)
				{
					BazaEventArgs arg = new BazaEventArgs(baza,false);
					try
					{
						DopiszZmienBaze(this, arg);

						if(arg.Anuluj)
						{
							// Undoes the add by removing the entry just created.
							control.UsunBaza(baza);
						}
					}
					catch(Exception)
					{
							
					}
				}
						
				UstawDane(control.OdswiezDane());
			}


		}

		private void FrmSlBaz_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Pressing Escape also ends here, because Close raises this event.
			e.Cancel = true;
			control.HideDictionary();
		}
  

		/// <summary>
		/// Passed to the search window so that its add and change events reach this form's
		/// subscribers.
		/// </summary>
		private void FrmSzukaj_DopiszZmienBaze(object sender, BazaEventArgs args)
		{
		
			if (DopiszZmienBaze!=null) DopiszZmienBaze(sender, args);
		}

		private void btnSzukaj_Click(object sender, System.EventArgs e)
		{
		
			Baza baza =control.SearchDatabase(new EventHandler<BazaEventArgs>(FrmSzukaj_DopiszZmienBaze));
			UstawDane(control.OdswiezDane());
		
			if(baza!=null)
			{
				// The grid shows the view sorted by Id, so the row is looked up in the view.
				int licznik = ((System.Data.DataView)this.dgBazy.DataSource).Find(baza.id);
		
				this.dgBazy.CurrentRowIndex = licznik;
				this.dgBazy.Select(licznik);
			}
		}

		private void txtId_TextChanged(object sender, System.EventArgs e)
		{
            // Two fixed Id values lock buttons: the first disables both change and delete, and
            // "InfraSQL" disables only delete.
            if (this.txtId.Text == "Bez dostępu do bazy danych")
                this.btnModyfikuj.Enabled = false;
            else
                this.btnModyfikuj.Enabled = true;
            if(this.txtId.Text=="Bez dostępu do bazy danych"||this.txtId.Text=="InfraSQL")
                this.btnUsun.Enabled = false;
            else
                this.btnUsun.Enabled = true;
		}

		private void FrmSlBaz_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Enter moves focus to the next control, as Tab does.
			if (e.KeyChar == '\r')
				this.ProcessTabKey(true);
			if (e.KeyChar == (char)Keys.Escape)
				this.Close();
		}
	}
}
