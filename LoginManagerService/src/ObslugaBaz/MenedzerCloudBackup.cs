/*
 * Produces encrypted off-site backups. CreateCloudBackup packs a local backup directory with the
 * bundled 7-Zip and may add another folder to the same archive. It then encrypts the archive with
 * AES under a key kept in the service options, uploads it over FTP with explicit TLS into a
 * directory named after the license id, and prunes older files there. Konfiguruj must be called on
 * Instancja first, because packing, encryption and the local paths use the values it stores. Each
 * stage reports failure by logging and returning false.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Infra;
using Infra.Bazy;
using Infra.Kryptografia;
using Infra.LoginManager;
using LoginManagerService.XML.MetadaneKopii_1_0;
using FluentFTP;
using LoginManagerService.ObslugaLicencji;

namespace LoginManagerService.ObslugaBaz
{
    public class MenedzerCloudBackup
    {
        public static readonly MenedzerCloudBackup Instancja = new MenedzerCloudBackup();
        /// <summary>
        /// Number of files CleanupFTP keeps per remote directory: 15 regular and 2 special (s_)
        /// copies in full mode, and 2 and 1 in light mode.
        /// </summary>
        private const int IleKopiiCBK = 15;
        private const int IleKopiiSpecCBK = 2;
        private const int IleKopiiCBKL = 2;
        private const int IleKopiiSpecCBKL = 1;
        private string katalogBibliotek;
        private string katalogPrzechowywaniaKopii;
        private DostepBd baza;
        const string nazwaProgramu7Zip = "7za.exe";

        private const string SerwerFTP = "****************************************";
        private const string LoginFTP = "****************************************";
        private const string _P =
            "****************************************";

        /// <summary>
        /// Decrypted again on every read, and nothing keeps the result.
        /// </summary>
        private string HasloFTP
        {
            get
            {
                return CryptoStringHelper.Decrypt("", _P);
            }
        }

        private string IV
        {
            get
            {
                return CryptoStringHelper.Decrypt("", _P);
            }
        }

        private MenedzerCloudBackup()
        {
        }

        public const string GrupaLog = "CloudBackup";

        public void Konfiguruj(string katalogBibliotek, string katalogPrzechowywaniaKopii, DostepBd baza)
        {
            this.katalogBibliotek = katalogBibliotek;
            this.katalogPrzechowywaniaKopii = katalogPrzechowywaniaKopii;
            this.baza = baza;
        }

        /// <summary>
        /// Runs 7za with a, -t7z and -r, so an archive that already exists at plikWynikowy is added
        /// to rather than replaced, which is how two folders end up in one archive. It waits with
        /// no timeout and returns false on a nonzero exit code or when the process cannot start.
        /// </summary>
        public bool SpakujKatalog(string plikWynikowy, string katalogDoSpakowania, string haslo = null)
        {
            string pelnaNazwaProgramu = Path.Combine(katalogBibliotek, nazwaProgramu7Zip);

            if (haslo != null)
            {
                // The password is placed in the command line unquoted, so only letters and digits
                // are accepted, otherwise ArgumentException is thrown before anything runs.
                // char.IsLetterOrDigit also accepts non-ASCII letters.
                bool czyNieDozowolone = haslo.Any(c => !char.IsLetterOrDigit(c));
                if (czyNieDozowolone)
                {
                    throw new System.ArgumentException("Hasło może składać się wyłącznie z liter i cyfr");
                }
            }

            string parametryHasla = "";
            if (haslo != null)
            {
                // A password abc1 becomes the switch -pabc1 followed by a space.
                parametryHasla = "-p" + haslo + " ";
            }

            try
            {
                using (var proces = Process.Start(pelnaNazwaProgramu,
                    "a -t7z -r " + parametryHasla + "\"" + plikWynikowy + "\" \"" + katalogDoSpakowania + "\""))
                {
                    proces.WaitForExit();
                    if (proces.ExitCode != 0)
                        return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the encrypted file reaches the FTP server. Every failure is
        /// logged and gives false, and no exception escapes.
        /// </summary>
        public bool CreateCloudBackup(DaneKopii kopia, bool CBKLight, string dodatkowyFolder)
        {
            try
            {
                Log.Instancja.LogujInformacje(GrupaLog, "Rozpoczęto wykonywanie kopii w chmurze");
                string dirPath = kopia.Katalog;

                string fullPathToBackup = Path.Combine(katalogBibliotek, nazwaProgramu7Zip);
                string localdir = Path.Combine(katalogPrzechowywaniaKopii, dirPath);

                string tempileToWrite = null;
                string encfileToWrite = null;

                // Special copies get an s_ prefix, which CleanupFTP uses to count them apart from
                // regular copies. Otherwise, both names come from DateToString of the backup date.
                if (kopia.Metadane.RodzajKopii == TRodzajKopii.Specjalna)
                {
                    tempileToWrite = Path.Combine(katalogPrzechowywaniaKopii, dirPath, "s_" + DateToString(kopia.Metadane.Data) + ".7z");
                    encfileToWrite = Path.Combine(katalogPrzechowywaniaKopii, dirPath, "s_" + DateToString(kopia.Metadane.Data) + ".crypto");
                }
                else
                {
                    tempileToWrite = Path.Combine(katalogPrzechowywaniaKopii, dirPath, DateToString(kopia.Metadane.Data) + ".7z");
                    encfileToWrite = Path.Combine(katalogPrzechowywaniaKopii, dirPath, DateToString(kopia.Metadane.Data) + ".crypto");
                }

                if (!SpakujKatalog(tempileToWrite, localdir))
                {
                    Log.Instancja.LogujBlad(GrupaLog, "Nie udało się spakować kopii");
                    return false;
                }

                // The extra folder is added only in full mode. A missing folder or a packing
                // failure is logged, and the backup continues without it.
                if (!CBKLight && !string.IsNullOrWhiteSpace(dodatkowyFolder))
                {
                    if (!Directory.Exists(dodatkowyFolder))
                    {
                        Log.Instancja.LogujOstrzezenie(GrupaLog, "Dodatkowy folder nie istnieje: " + dodatkowyFolder);
                    }
                    else
                    {
                        try
                        {
                            if (!SpakujKatalog(tempileToWrite, dodatkowyFolder))
                            {
                                Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie udało się spakować dodatkowego folderu: " + dodatkowyFolder);
                            }
                        }
                        catch(Exception e)
                        {
                            Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie udało się spakować dodatkowego folderu: " + dodatkowyFolder + " błąd: " + e.Message);
                        }
                    }
                }


                // The plain archive is deleted whether or not encryption succeeded, so no
                // unencrypted copy is left behind. A failed delete is only logged.
                bool czySzyfrowanie = EncryptFile(tempileToWrite, encfileToWrite);

                try
                {
                    new FileInfo(tempileToWrite).Delete();
                }
                catch
                {
                    Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie udało się skasować tymczasowego archiwum kopii");
                }

                if (!czySzyfrowanie)
                {
                    Log.Instancja.LogujBlad(GrupaLog, "Nie udało się zaszyfrować pliku kopii");
                    return false;
                }

                var zaszyfrowanyPlik = new FileInfo(encfileToWrite);

                // The license id names the remote directory that the file is sent to and that
                // CleanupFTP prunes. The licence is read through LoginManagerService._baza, not
                // through the DostepBd given to Konfiguruj.
                string kth = MenedzerLicencji.Instanacja(LoginManagerService._baza).DajLicencjeInfra().IdLicencji;

                bool czyUpload = UploadFile(zaszyfrowanyPlik, kth, kopia.Metadane.Data, CBKLight);
                if (!czyUpload)
                {
                    Log.Instancja.LogujBlad(GrupaLog, "Nie udało się wysłać pliku kopii na serwer INFRA");
                }
                else
                {
                    Log.Instancja.LogujInformacje(GrupaLog, "Poprawnie przesłano kopię do chmury");
                }

                // The local encrypted file is removed even after a failed upload.
                try
                {
                    zaszyfrowanyPlik.Delete();
                }
                catch
                {
                    Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie udało się skasować pliki zaszyfrowanego");
                }


                return czyUpload;
            }
            catch (Exception ex)
            {
                Log.Instancja.LogujBlad(GrupaLog, "Nie udało się wykonać kopii w chmurze: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Works in the directory that WyslijPlik left as the working directory. Names start with
        /// zero-padded dates, so a descending sort puts the newest first, and files beyond the
        /// limit of their group are deleted. For example, with 17 regular files in full mode the
        /// two oldest are removed. Folders are ignored.
        /// </summary>
        private void CleanupFTP(FtpClient ftpc, DateTime date, bool CBKLight)
        {
            FtpListItem[] fileList = ftpc.GetListing();

            int counter = 0;
            int count_spec = 0;

            int ileMaxSpec;
            int ileMax;

            if (CBKLight)
            {
                ileMaxSpec = IleKopiiSpecCBKL;
                ileMax = IleKopiiCBKL;
            }
            else
            {
                ileMaxSpec = IleKopiiSpecCBK;
                ileMax = IleKopiiCBK;
            }

            foreach (var plik in fileList.OrderByDescending(f => f.Name))
            {
                if (plik.Type == FtpObjectType.File)
                {
                    if (plik.Name.StartsWith("s_"))
                    {
                        count_spec++;
                        if (count_spec > ileMaxSpec)
                        {
                            ftpc.DeleteFile(plik.Name);
                        }

                    }
                    else
                    {
                        counter++;
                        if (counter > ileMax)
                        {
                            ftpc.DeleteFile(plik.Name);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Uploads to any FTP server using explicit TLS and returns false on any failure, including
        /// connect or login.
        /// </summary>
        public bool WyslijPlik(FileInfo file, string serwerFtp, string loginFtp, string hasloFtp,
            string katalogFtp)
        {
            try
            {
                bool ret;

                using (FtpClient ftpc = new FtpClient(serwerFtp, loginFtp, hasloFtp))
                {
                    ftpc.Config.EncryptionMode = FtpEncryptionMode.Explicit;
                    ftpc.Connect();
                    ret = WyslijPlik(ftpc, file, katalogFtp);
                    ftpc.Disconnect();
                }

                return ret;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Changes to katalogFtp, creating it if the change fails, then uploads under the local
        /// file name and overwrites any remote file of that name. The working directory stays at
        /// katalogFtp, which CleanupFTP relies on.
        /// </summary>
        private bool WyslijPlik(FtpClient ftpc, FileInfo file, string katalogFtp)
        {
            try
            {
                try
                {
                    ftpc.SetWorkingDirectory(katalogFtp + "/");
                }
                catch
                {
                    ftpc.CreateDirectory(katalogFtp);
                    ftpc.SetWorkingDirectory(katalogFtp + "/");
                }


                using (Stream s = file.OpenRead())
                {
                    ftpc.UploadStream(s, file.Name, FtpRemoteExists.Overwrite);
                    s.Close();
                }


                return true;
            }
            catch
            {
                return false;
            }


        }

        /// <summary>
        /// Prunes only after a successful upload. An exception during pruning still returns false,
        /// even though the file was already sent.
        /// </summary>
        private bool UploadFile(FileInfo file, string kthNum, DateTime date, bool CBKLight)
        {
            try
            {
                using (FtpClient ftpc = new FtpClient(SerwerFTP, LoginFTP, HasloFTP))
                {
                    ftpc.Config.EncryptionMode = FtpEncryptionMode.Explicit;

                    ftpc.Connect();

                    if (!WyslijPlik(ftpc, file, kthNum))
                    {
                        return false;
                    }

                    CleanupFTP(ftpc, date, CBKLight);

                    ftpc.Disconnect();
                }


                return true;
            }
            catch
            {
                return false;
            }
        }

        private string DajKluczSzyfrowania()
        {
            // If option KLUCZ_KRYPTO is missing from group CHMURA, this throws
            // InvalidOperationException, which EncryptFile catches and reports as an encryption
            // failure.
            var options = Options.DajOpcjeZGrupy("CHMURA", baza);
            if (!options.ContainsKey("KLUCZ_KRYPTO"))
            {
                throw new InvalidOperationException("Nie ustawiono klucza szyfrowania kopii w chmurze");
            }

            return CryptoStringHelper.Decrypt(options["KLUCZ_KRYPTO"], _P);
        }

        /// <summary>
        /// RijndaelManaged uses its default 128-bit blocks, CBC mode and PKCS7 padding, and with a
        /// 32-byte key this is AES-256. The file is read 1 MiB at a time. Disposing the
        /// CryptoStream writes the final padded block, so the output is complete only after the
        /// using block ends.
        /// </summary>
        private bool EncryptFile(string inFile, string outFile)
        {
            try
            {
                Log.Instancja.LogujInformacje(GrupaLog, "Szyfrowanie, InFile: " + inFile);
                Log.Instancja.LogujInformacje(GrupaLog, "Szyfrowanie, OutFile: " + outFile);
                var myRijndael = new RijndaelManaged();
                // The key string is padded on the left with '0' to 32 characters, so a key abc
                // becomes 29 zeros followed by abc. ASCII encoding turns every non-ASCII character
                // into '?'.
                myRijndael.Key = Encoding.ASCII.GetBytes(
                    StringExtensions.Left(DajKluczSzyfrowania().PadLeft(32, '0'), 32)
                    );
                // The IV is built the same way and padded to 16 characters.
                myRijndael.IV = Encoding.ASCII.GetBytes(StringExtensions.Left(CryptoStringHelper.Decrypt("", _P).PadLeft(16, '0'), 16));

                const int readChunkSize = 1024 * 1024;
   

                byte[] dataToRead = new byte[readChunkSize];

                using (var inStream = File.OpenRead(inFile))
                {
                    using (var outStream = File.OpenWrite(outFile))
                    using (var cstream = new System.Security.Cryptography.CryptoStream(outStream, myRijndael.CreateEncryptor(),
                        System.Security.Cryptography.CryptoStreamMode.Write))
                    {
                        int numberOfBytesToRead = inStream.Read (dataToRead, 0, readChunkSize);
                        while (numberOfBytesToRead > 0)
                        {
                            cstream.Write(dataToRead, 0, numberOfBytesToRead);
                            numberOfBytesToRead = inStream.Read(dataToRead, 0, readChunkSize);
                        }
                    }


                }

                return true;
            }
            catch(Exception e)
            {
                Log.Instancja.LogujBlad(GrupaLog, "Błąd szyfrowania: " + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Formats the date as year-month-day_hour-minute with two-digit fields, so CleanupFTP can
        /// sort names as strings in time order. Two backups made in the same minute get the same
        /// name, and the later upload overwrites the earlier one.
        /// </summary>
        private string DateToString(DateTime data)
        {
            return data.Year.ToString() + "-"
                + data.Month.ToString().PadLeft(2, '0') + "-"
                + data.Day.ToString().PadLeft(2, '0')
                + "_" + data.Hour.ToString().PadLeft(2, '0')
                + "-" + data.Minute.ToString().PadLeft(2, '0');
        }
    }
}
