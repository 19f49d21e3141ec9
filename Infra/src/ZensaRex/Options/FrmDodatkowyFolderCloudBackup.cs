/*
 * Dialog where the user either turns off the extra backup folder or picks one local folder,
 * exchanging the choice with the caller through DaneWprowadzoneFolder. The caller sets that
 * property before showing the form. Load reads it to pick a radio button and fill the text box,
 * and each radio change enables or disables the path controls. OK accepts a folder only if it
 * exists and is not a network drive, writes it back (or null when turned off) and closes with
 * DialogResult.OK. Cancel leaves the property as it was.
 */
using Infra.Standardy;
using System;
using System.IO;
using System.Windows.Forms;

namespace ZensaRex.Options
{
    public partial class FrmDodatkowyFolderCloudBackup : Form
    {
        public FrmDodatkowyFolderCloudBackup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// On entry, a null or whitespace value means no folder. After OK it holds the validated
        /// path, or null if sending was turned off.
        /// </summary>
        public String DaneWprowadzoneFolder { get; set; }

        /// <summary>
        /// The path box and browse button are usable only while the send-folder option is checked.
        /// </summary>
        private void WlaczWylaczKontrolki()
        {
            txtFolder.Enabled = rbPrzesylajFolder.Checked;
            btnSzukaj.Enabled = rbPrzesylajFolder.Checked;
        }

        /// <summary>
        /// The designer checks the send option by default, so the empty case must switch to the
        /// other button; that change fires CheckedChanged, which disables the path controls.
        /// </summary>
        private void FrmDodatkowyFolderCloudBackup_Load(object sender, EventArgs e)
        {
            // Ustaw state
            if (!String.IsNullOrWhiteSpace(DaneWprowadzoneFolder))
            {
                rbPrzesylajFolder.Checked = true;
                txtFolder.Text = DaneWprowadzoneFolder;
            }
            else
            {
                rbNiePrzesylajFolderu.Checked = true;
            }
        }

        private void rbFolder_CheckedChanged(object sender, EventArgs e)
        {
            WlaczWylaczKontrolki();
        }

        private void btnSzukaj_Click(object sender, EventArgs e)
        {
            // The browser opens at the typed path when there is one; cancelling it leaves the text
            // unchanged.
            if (!String.IsNullOrWhiteSpace(txtFolder.Text))
                dlgWybierzFolderCBK.SelectedPath = txtFolder.Text;

            if (dlgWybierzFolderCBK.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                txtFolder.Text = dlgWybierzFolderCBK.SelectedPath;
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (rbPrzesylajFolder.Checked)
                {
                    // Directory.Exists is false for an empty or invalid path, so an empty box is
                    // rejected here too, and returning keeps the dialog open.
                    if (!System.IO.Directory.Exists(txtFolder.Text))
                    {
                        MessageBox.Show("Wybrany folder nie istnieje. Wybierz inny folder.", "Błędny folder", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }
                    else if (Infra.Standardy.MappedDriveResolver.IsNetworkDrive(txtFolder.Text))
                    {
                        MessageBox.Show("Wybrano sieciowy folder lub dysk. Dodatkowy folder do kopii musi być folderem lokalnym. Proszę wybrać inny folder.", "Błędny folder", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                        return;
                    }
                    else DaneWprowadzoneFolder = txtFolder.Text;
                }
                else DaneWprowadzoneFolder = null;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                // An exception from any check is shown through the shared error dialog, and the
                // form is not closed.
                OknaDialogowe.ErrorSzablon(this, ex);
            }
        }
    }
}
