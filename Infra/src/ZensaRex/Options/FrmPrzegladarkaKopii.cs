/*
 * Lists backups kept on an FTP server in a folder named after the licence id, and downloads and
 * decrypts the chosen one to a local file. Load connects over explicit TLS 1.2, creates the folder
 * if absent, and fills the list with file names cut at the first dot, in descending name order.
 * The download button fetches the matching .crypto file next to the chosen save path while a
 * splash dialog shows progress. DecryptFile then writes the Rijndael-decrypted result to the
 * chosen path, and the temporary file is deleted. The key comes either from the stored CHMURA
 * options or from the text box.
 */
using FluentFTP;
using Infra.Bazy;
using Infra.Formy;
using Infra.Kryptografia;
using Infra.Standardy;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace ZensaRex.Options
{
    public partial class FrmPrzegladarkaKopii : Form
    {
        /// <summary>
        /// The server, login and _P strings are built at run time by casting chosen entries of fog
        /// to characters and concatenating them, so editing fog changes all three.
        /// </summary>
        private String SerwerFTP
        {
            get
            {
                return ((char)fog[16]).ToString() + ((char)fog[93]).ToString() + ((char)fog[49]).ToString() + ((char)fog[91]).ToString() + ((char)fog[67]).ToString() + ((char)fog[68]).ToString() + ((char)fog[46]).ToString() + ((char)fog[64]).ToString();
            }
        }

        private String LoginFTP
        {
            get
            {
                return ((char)fog[18]).ToString() + ((char)fog[67]).ToString() + ((char)fog[21]).ToString() + ((char)fog[0]).ToString() + ((char)fog[83]).ToString() + ((char)fog[46]).ToString() + ((char)fog[68]).ToString()
                                + ((char)fog[16]).ToString() + ((char)fog[93]).ToString() + ((char)fog[49]).ToString() + ((char)fog[91]).ToString() + ((char)fog[67]).ToString() + ((char)fog[68]).ToString() + ((char)fog[46]).ToString()
                                + ((char)fog[64]).ToString() + ((char)fog[24]).ToString() + ((char)fog[2]).ToString() + ((char)fog[79]).ToString() + ((char)fog[8]).ToString()
                                + ((char)fog[14]).ToString() + ((char)fog[38]).ToString() + ((char)fog[62]).ToString() + ((char)fog[18]).ToString() + ((char)fog[67]).ToString() + ((char)fog[21]).ToString()
                                + ((char)fog[0]).ToString() + ((char)fog[83]).ToString() + ((char)fog[46]).ToString();
            }
        }

        private String _P
        {
            get
            {
                return ((char)fog[52]).ToString() + ((char)fog[64]).ToString() + ((char)fog[90]).ToString() + ((char)fog[83]).ToString() + ((char)fog[43]).ToString() + ((char)fog[40]).ToString() + ((char)fog[67]).ToString() + ((char)fog[21]).ToString() + ((char)fog[0]).ToString() + ((char)fog[83]).ToString() + ((char)fog[46]).ToString();
            }                
        }

        /// <summary>
        /// Obtained by passing an empty first argument and _P to CryptoStringHelper.Decrypt;
        /// DecryptFile builds its IV from the same call.
        /// </summary>
        private String HasloFTP
        {
            get
            {
                return CryptoStringHelper.Decrypt("", _P);
            }
        }

        private String IdLicencji { get; set; }

        private DostepBd baza {get;set;}

        /// <summary>
        /// Read only by the character-building properties. Positions matter: reordering or removing
        /// entries changes every derived string, and each used index must stay within bounds.
        /// </summary>
        private int[] fog = new int[] { 107, 62, 84, 43, 35, 45, 103, 76, 78, 89, 42, 40, 64, 109, 71, 321, 105, 211, 98, 63, 82, 99, 77, 73, 124, 260, 58, 118, 85, 346, 61, 91, 281, 263, 113, 88, 123, 324, 79, 60, 66, 95, 378, 100, 115, 125, 112, 93, 377, 102, 104, 37, 67, 75, 77, 280, 120, 72, 39, 122, 34, 36, 92, 59, 108, 41, 379, 97, 46, 121, 83, 44, 38, 90, 94, 86, 243, 380, 106, 65, 261, 262, 80, 117, 116, 68, 347, 74, 70, 322, 111, 114, 101, 110, 69, 323, 33, 119, 81 };

        /// <summary>
        /// Both arguments are only stored. The licence id selects the remote folder, and baza is
        /// used to read the saved key when decrypting.
        /// </summary>
        public FrmPrzegladarkaKopii(String idLicencji, DostepBd baza)
        {
            InitializeComponent();
            IdLicencji = idLicencji;
            this.baza = baza;
        }

        private void FrmPrzegladarkaKopii_Load(object sender, EventArgs e)
        {
            try
            {
                using (FtpClient client = new FtpClient(SerwerFTP, LoginFTP, HasloFTP))
                {
                    // Explicit mode upgrades the plain control connection to TLS. PASVEX opens
                    // passive data connections to the control connection's host rather than to the
                    // address the server reports.
                    client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                    client.Config.DataConnectionType = FtpDataConnectionType.PASVEX;
                    client.Config.SslProtocols = SslProtocols.Tls12;

                    client.Connect();
                    // These checks turn a missing connection or a failed login into an explicit
                    // message for the catch below.
                    if (!client.IsConnected)
                    {
                        throw new InvalidOperationException("Nie udało się nawiązać połączenia z serwerem FTP.");
                    }
                    if(!client.IsAuthenticated)
                    {
                        throw new InvalidOperationException("Połączenie nawiązane, lecz uwierzytelnienie (login/hasło) nie powiodło się.");
                    }

                    // Each licence has its own remote folder. It is created on first visit, so a
                    // new licence sees an empty list instead of an error.
                    String folder = IdLicencji + "/";
                    if (!client.DirectoryExists(folder))
                    {
                        client.CreateDirectory(folder);
                    }
                    client.SetWorkingDirectory(folder);

                    // Directories are skipped. A file named abc.crypto is listed as abc, and
                    // a.b.crypto becomes a.
                    foreach (var item in client.GetListing().OrderByDescending(i => i.Name))
                    {
                        if (item.Type == FtpObjectType.File)
                        {
                            int idx = item.Name.IndexOf('.');
                            String nazwa = idx >= 0 ? item.Name.Substring(0, idx) : item.Name;
                            lstKopie.Items.Add(nazwa);
                        }
                    }

                    client.Disconnect();
                }
            }
            catch (Exception ex)
            {
                OknaDialogowe.ErrorSzablon("Wystąpił błąd przy pobieraniu listy kopii: " + ex.Message, "Błąd", ex);
            }
        }

        private void btnGet_Click(object sender, EventArgs e)
        {
            // Both checks run before the save dialog, so the user is not asked for a path that
            // cannot be used.
            if(lstKopie.SelectedItem == null)
            {
                InfraToastNotifier.Blad("Nie zaznaczono kopii do pobrania");
                return;
            }

            if (rdbThisKey.Checked && String.IsNullOrWhiteSpace(txtKey.Text))
            {
                InfraToastNotifier.Blad("Proszę wpisać klucz szyfrowania");
                return;
            }

            sfd.FileName = lstKopie.SelectedItem + ".7z";
            if(sfd.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                // These are declared outside the try so the catch can close the splash and dispose
                // the client whichever step failed.
                SplashDialog scr = null;
                FtpClient client = null;
                try
                {
                    String baseText = "Proszę czekać, pobieram plik kopii. \nPobrano: ";
                    scr = new SplashDialog("Pobieranie", baseText + "0 bajtów - 0%");
                    scr.Show();

                    // This connection sets only the encryption mode, unlike Load, which also sets
                    // PASVEX and TLS 1.2.
                    client = new FtpClient(SerwerFTP, LoginFTP, HasloFTP);
                    client.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                    client.Connect();
                    // If the licence folder cannot be entered, it is created and entered again; a
                    // second failure goes to the outer catch.
                    try
                    {
                        client.SetWorkingDirectory(IdLicencji + "/");
                    }
                    catch
                    {
                        client.CreateDirectory(IdLicencji);
                        client.SetWorkingDirectory(IdLicencji + "/");
                    }

                    // The temporary file sits beside the target and takes the part of the chosen
                    // name before its first dot, e.g. D:\kopie\abc.7z gives D:\kopie\abc.crypto.
                    // An existing file is deleted first because OpenWrite does not truncate.
                    FileInfo fi = new FileInfo(Path.Combine(Path.GetDirectoryName(sfd.FileName), Path.GetFileName(sfd.FileName).Split('.')[0] + ".crypto"));
                    if (fi.Exists) fi.Delete();

                    using (Stream file = fi.OpenWrite())
                    {
                        
                        // Shows the bytes so far and the percent truncated to an integer, e.g.
                        // 524288 bytes at 50.7 gives "524288 - 50%".
                        Action<FtpProgress> postep = new Action<FtpProgress>(p =>
                        {
                            scr.ChangeText(baseText + p.TransferredBytes + " - " + (int)p.Progress + "%");
                        });
                        // The remote name is the listed entry plus .crypto, read from the
                        // beginning with no stop position.
                        client.DownloadStream(file, lstKopie.SelectedItem + ".crypto", 0, postep, 0);
                    }

                    // The connection is closed before decrypting, which works only on the local
                    // file.
                    client.Disconnect();
                    client.Dispose();

                    scr.ChangeText("Odszyfrowuję plik kopii");

                    // DecryptFile reports failure as false rather than throwing, so it is turned
                    // into an exception here. The delete below is then skipped and the .crypto
                    // file stays.
                    if (!DecryptFile(fi.FullName, sfd.FileName))
                        throw new InvalidOperationException("Nie udało się odszyfrować pliku kopii. Sprawdź klucz szyfrowania.");
                    fi.Delete();

                    scr.Close();

                    InfraToastNotifier.Sukces("Poprawnie pobrano i odszyfrowano plik kopii");
                }
                catch(Exception ex)
                {
                    if (scr != null) scr.Close();
                    if (client != null) client.Dispose();
                    OknaDialogowe.ErrorSzablon("Wystąpiły błędy podczas pobierania pliku kopii", "Błąd", ex);
                }
            }
        }

        /// <summary>
        /// Returns an empty string when the CHMURA options lack KLUCZ_KRYPTO; otherwise returns the
        /// stored value decrypted with _P.
        /// </summary>
        String DajKluczSzyfrowania()
        {
            var opcje = Infra.LoginManager.Options.DajOpcjeZGrupy("CHMURA", baza);

            if (!opcje.ContainsKey("KLUCZ_KRYPTO")) return "";
            else return CryptoStringHelper.Decrypt(opcje["KLUCZ_KRYPTO"], _P);
        }
        private bool DecryptFile(string inFile, string outFile)
        {
            try
            {
                // The output is deleted first because OpenWrite would otherwise leave the trailing
                // bytes of a longer old file.
                FileInfo _fi = new FileInfo(outFile);
                if (_fi.Exists) _fi.Delete();

                RijndaelManaged managed = new RijndaelManaged();

                string klucz = "";
                // The key text is left-padded with '0' to at least 32 characters and then cut by
                // Left(32), e.g. "abc" becomes 29 zeros followed by "abc". ASCII encoding maps
                // each character to one byte (non-ASCII ones become '?'), giving a 256-bit key.
                if (rdbSavedKey.Checked) klucz = DajKluczSzyfrowania().PadLeft(32, '0').Left(32);
                else klucz = txtKey.Text.PadLeft(32, '0').Left(32);

                managed.Key = System.Text.Encoding.ASCII.GetBytes(klucz);
                // The IV is built the same way to 16 characters (128 bits) from the same Decrypt
                // call as HasloFTP, so it does not depend on which key option is chosen.
                managed.IV = System.Text.Encoding.ASCII.GetBytes(CryptoStringHelper.Decrypt("", _P).PadLeft(16, '0').Left(16));

                // Copying through a 1 MB buffer means a large backup is never held whole in
                // memory.
                var b = new byte[1048576]; // 1 MB

                // Disposing the CryptoStream flushes the final block and strips padding. Errors
                // raised there, such as a padding mismatch, are caught below and reported as
                // false.
                using (FileStream fin = System.IO.File.OpenRead(inFile), fout = System.IO.File.OpenWrite(outFile))
                using (CryptoStream decStream = new CryptoStream(fout, managed.CreateDecryptor(), CryptoStreamMode.Write))
                {
                    var len = fin.Read(b, 0, b.Length);
                    while (len > 0)
                    {
                        decStream.Write(b, 0, len);

                        len = fin.Read(b, 0, b.Length);
                    }
                }

                return true;
            }
            catch
            {
                // Any exception yields false, and the caller builds the message.
                return false;
            }
        }

        /// <summary>
        /// The manual key box is editable only while its option is selected; the designer starts it
        /// disabled to match the default saved-key option.
        /// </summary>
        private void rdbThisKey_CheckedChanged(object sender, EventArgs e)
        {
            txtKey.Enabled = rdbThisKey.Checked;
        }
    }
}
