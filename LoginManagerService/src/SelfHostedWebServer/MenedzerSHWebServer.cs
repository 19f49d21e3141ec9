/*
 * Runs one shared controller for an internal HTTP server whose library is loaded into a separate
 * AppDomain through SHWSAppDomainObsluga. Konfiguruj must be called first, because starting,
 * stopping, cleaning and unpacking all use the directory, database and AppDomain handler it
 * stores. Starting reads the address from the database options and records the outcome. Stopping
 * unloads the AppDomain. Cleaning and unzipping prepare the server's files in the configured
 * directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using Infra.Bazy;
using Infra.LoginManager;
using LoginManagerWebServiceContracts;

namespace LoginManagerService.SelfHostedWebServer
{
    public class MenedzerSHWebServer
    {
        public static readonly MenedzerSHWebServer Instancja = new MenedzerSHWebServer();
        public static string SHWSLogGroup = "SHWebServer";

        private SHWSAppDomainObsluga shwsAppDomain;
        private string katalogSHWS;
        private DostepBd baza;
        /// <summary>
        /// Guards czyUruchomiono, shwsUri and the AppDomain load and unload, so start, stop and the
        /// property reads cannot interleave.
        /// </summary>
        private object shwsLockObj = new object();
        private bool czyUruchomiono;
        private Uri shwsUri;

        private MenedzerSHWebServer() { }
        
        public void Konfiguruj(string katalogSHWS, DostepBd baza)
        {
            this.katalogSHWS = katalogSHWS;
            this.baza = baza;

            shwsAppDomain = new SHWSAppDomainObsluga(katalogSHWS);
        }

        /// <summary>
        /// Returns an empty string on success, or the error text from Start, which is also logged.
        /// The library is loaded only when it is not loaded yet, so a restart reuses the existing
        /// AppDomain. DajUri returns null when an option is missing, and that null is passed to
        /// Start unchanged.
        /// </summary>
        public String UruchomSHWS()
        {
            lock (shwsLockObj)
            {
                if (!shwsAppDomain.CzyBibliotekaZaladowana)
                {
                    shwsAppDomain.ZaladujBibliotekeWNowymAppDomain();
                }
                Uri uri = DajUri(baza);
                string wynik = shwsAppDomain.ObiektUslugi.Start(uri);
                if (wynik != "")
                {
                    czyUruchomiono = false;
                    shwsUri = null;
                    Log.Instancja.LogujBlad(SHWSLogGroup, wynik);
                }
                else
                {
                    czyUruchomiono = true;
                    shwsUri = uri;
                    Log.Instancja.LogujInformacje(SHWSLogGroup, $"Uruchomiono wewnętrzny serwer HTTP pod adresem: {uri}");
                }
                return wynik;
            }
        }

        /// <summary>
        /// Returns true when nothing is loaded. The AppDomain is unloaded whatever Stop returns.
        /// Any exception is logged and turned into false.
        /// </summary>
        public bool ZatrzymajSHWS()
        {
            try
            {
                bool wynik = true;
                lock (shwsLockObj)
                {
                    if (shwsAppDomain.CzyBibliotekaZaladowana)
                    {
                        wynik = shwsAppDomain.ObiektUslugi.Stop();
                        shwsAppDomain.UsunAppDomain();
                        Log.Instancja.LogujInformacje(SHWSLogGroup, "Zatrzymano wewnętrzny serwer HTTP");
                    }
                    // Cleared even when no library was loaded, so the flag ends false on every
                    // path that does not throw.
                    czyUruchomiono = false;
                }
                return wynik;
            }
            catch (Exception ex)
            {
                Log.Instancja.LogujBlad(SHWSLogGroup, $"Wystąpił błąd przy zatrzymywaniu usług SHWS: {ex.Message}");

                return false;
            }
        }

        public bool CzyUruchomionoSHWS
        {
            get
            {
                lock (shwsLockObj)
                {
                    return czyUruchomiono;
                }
            }
        }

        public Uri SHWSUri
        {
            get
            {
                lock (shwsLockObj)
                {
                    return shwsUri;
                }
            }
        }

        /// <summary>
        /// Monitor locks are re-entrant, so the nested property read and ZatrzymajSHWS can take
        /// shwsLockObj again on this thread without deadlock. The files are deleted after the lock
        /// is released.
        /// </summary>
        public void WyczyscKatalogSHWS()
        {
            lock (shwsLockObj)
            {
                if (CzyUruchomionoSHWS)
                {
                    ZatrzymajSHWS();
                }
            }

            UsunKatalog(katalogSHWS, true);
        }

        /// <summary>
        /// Files that already exist are skipped during extraction, so call WyczyscKatalogSHWS first
        /// to replace them.
        /// </summary>
        public void WypakujSHWS(string plikZIPWersji)
        {
            RozpakujPlikZip(plikZIPWersji, katalogSHWS);
        }

        /// <summary>
        /// Depth first: each subdirectory is emptied and removed before this level's files are
        /// deleted. The top call passes true, so the root directory itself is kept.
        /// </summary>
        private void UsunKatalog(string sciezkaKatalogu, bool tylkoZawartosc)
        {
            string[] subdirs = Directory.GetDirectories(sciezkaKatalogu);
            foreach (string subdir in subdirs)
            {
                UsunKatalog(subdir, false);
            }
            string[] files = Directory.GetFiles(sciezkaKatalogu);
            foreach (string file in files)
            {
                File.Delete(file);
            }

            if (!tylkoZawartosc)
            {
                Directory.Delete(sciezkaKatalogu);
            }
        }
        private void RozpakujPlikZip(string plikZip, string sciezkaKatalogu)
        {
            ZipFile zipFile = null;
            // The full path with a trailing separator makes the prefix test below match only real
            // children. For example, a base of C:\a\shws\ does not match C:\a\shws2\x.
            string katalogBazowy = Path.GetFullPath(string.IsNullOrEmpty(sciezkaKatalogu) ? "." : sciezkaKatalogu);
            if (!katalogBazowy.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                katalogBazowy += Path.DirectorySeparatorChar;
            }
            using (FileStream fileStream = File.OpenRead(plikZip))
            {
                zipFile = new ZipFile(fileStream);
                foreach (ZipEntry entry in zipFile)
                {
                    // Directory entries are skipped; the folders a file needs are created from its
                    // own path further down.
                    if (!entry.IsFile)
                    {
                        continue;
                    }
                    string entryFileName = entry.Name;
                    // 4K is optimum
                    byte[] buffer = new byte[4096];

                    string fullZipToPath = Path.Combine(sciezkaKatalogu, entryFileName);
                    // Entries that resolve outside the base are skipped. For example, ..\x.dll
                    // under C:\a\shws\ resolves to C:\a\x.dll and is not written.
                    if (!Path.GetFullPath(Path.Combine(katalogBazowy, entryFileName)).StartsWith(katalogBazowy, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    // Existing files are never overwritten.
                    if (File.Exists(fullZipToPath))
                    {
                        continue;
                    }

                    using (Stream zipStream = zipFile.GetInputStream(entry))
                    {
                        // Gets the parent directory of the file and creates it if it doesn't already exists
                        // without the folder does not exist and extract the file will report an error
                        string directoryName = Path.GetDirectoryName(fullZipToPath);
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        using (FileStream streamWriter = File.Create(fullZipToPath))
                        {
                            ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, streamWriter, buffer);
                        }
                    }
                }
            }
        }

        public static Uri DajUri(DostepBd baza)
        {
            string ip = "";
            string port = "";
            Dictionary<String, String> options = Options.DajOpcjeZGrupy(CntrlOptions._SHWSGrupa, baza);
            if (!options.ContainsKey(CntrlOptions._SHWSIP))
            {
                return null;
            }
            ip = options[CntrlOptions._SHWSIP];
            options = Options.DajOpcjeZGrupy(CntrlOptions._SHWSGrupa, baza);
            if (!options.ContainsKey(CntrlOptions._SHWSPort))
            {
                return null;
            }
            port = options[CntrlOptions._SHWSPort];

            if (!ip.StartsWith("http"))
            {
                ip = "http://" + ip;
            }

            return new Uri(ip + ":" + port);
        }

    }
}
