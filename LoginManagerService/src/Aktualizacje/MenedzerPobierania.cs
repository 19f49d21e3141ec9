/*
 * Downloads a version archive from a URL on a thread-pool thread, resuming a partial download when
 * the server allows it, and publishes progress through a shared state object.
 * PobierzPlikWersjiWNowymWatku refuses to start while the state says Pobieranie, then sets that
 * state and queues WykonajProcesPobierania. The worker streams the response into a .download file,
 * renames it to Wersja.zip, hands the bytes to MenedzerWersji and marks the state Pobrano. All
 * state changes go through the ZmienStanPobierania overloads under a lock, and readers get
 * snapshots. The private constructor leaves Instancja as the only instance.
 */
using Infra.Bezpieczenstwo;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace LoginManagerService.Aktualizacje
{
    /// <summary>
    /// Menedżer do pobierania plików wersji z serwera
    /// </summary>
    public class MenedzerPobierania
    {
        const string NazwaPlikuDocelowego = "Wersja.zip";
        const string suffixPobierania = ".download";

        /// <summary>
        /// Shared progress state, which is also the lock for every read and write of it, so it must
        /// not be replaced or handed out directly.
        /// </summary>
        private readonly StanPobieraniaWersji _unsafe_StanPobierania = null;

        /// <summary>
        /// Obiekt do synchornizacji pobierania (aby nie rozpoczynać dwóch jednoczesnych pobierań)
        /// </summary>
        private readonly object lockPobieranie = new object();

        private MenedzerPobierania()
        {
            _unsafe_StanPobierania = new StanPobieraniaWersji();
            _unsafe_StanPobierania.Status = StatusPobierania.Nic;
            _unsafe_StanPobierania.PobranoBajtow = 0;
            _unsafe_StanPobierania.WszystkichBajtow = 0;
            _unsafe_StanPobierania.Wiadomosc = null;
        }

        /// <summary>
        /// Pobiera stan pobierania z serwera
        /// </summary>
        public StanPobieraniaWersji StanPobierania
        {
            get
            {
                // The clone is taken under the lock, so a snapshot never mixes values from two
                // updates.
                lock (_unsafe_StanPobierania)
                    return (StanPobieraniaWersji)_unsafe_StanPobierania.Clone();
            }
        }

        private void ZmienStanPobierania(StatusPobierania status, int pobranoBajtow, int wszystkichBajtow, string wiadomosc)
        {
            lock (_unsafe_StanPobierania)
            {
                _unsafe_StanPobierania.Status = status;
                _unsafe_StanPobierania.PobranoBajtow = pobranoBajtow;
                _unsafe_StanPobierania.WszystkichBajtow = wszystkichBajtow;
                _unsafe_StanPobierania.Wiadomosc = wiadomosc;
            }
        }

        /// <summary>
        /// Adds one chunk's size to the byte counter, leaving status, total and message unchanged.
        /// </summary>
        private void ZmienStanPobierania(int pobranoBajtowPrzyrost)
        {
            lock (_unsafe_StanPobierania)
            {
                _unsafe_StanPobierania.PobranoBajtow += pobranoBajtowPrzyrost;
            }
        }

        /// <summary>
        /// Instancja singletona menedżera pobierania
        /// </summary>
        public static readonly MenedzerPobierania Instancja = new MenedzerPobierania();

        /// <summary>
        /// Pobiera plik wersji z serwera - rozpoczyna proces pobierania w nowym wątku
        /// </summary>
        /// <param name="folderDocelowy"></param>
        /// <param name="wersja"></param>
        /// <param name="dataWersji"></param>
        /// <param name="url">Adres URL wersji na serwerze</param>
        public void PobierzPlikWersjiWNowymWatku(string folderDocelowy, Version wersja, DateTime dataWersji, string url)
        {
            // The lock makes checking the status and switching it to Pobieranie a single step, so
            // two callers cannot both start a download. The worker thread does not take this lock;
            // the Pobieranie status is what blocks a second start until the worker sets Pobrano.
            lock (lockPobieranie)
            {
                var stanPob = StanPobierania;
                if (stanPob.Status == StatusPobierania.Pobieranie)
                    throw new InvalidOperationException("Nie można rozpocząć pobierania, ponieważ trwa już pobieranie wersji: " + stanPob.Wiadomosc);

                // The archive always goes to Wersja.zip inside folderDocelowy, and the worker
                // later deletes that folder as a whole.
                string plikDocelowy = Path.Combine(folderDocelowy, NazwaPlikuDocelowego);

                // The status is set before queuing, so a caller reading StanPobierania right after
                // this method already sees Pobieranie.
                ZmienStanPobierania(StatusPobierania.Pobieranie, 0, 0, wersja?.ToString() + " z dnia: " + dataWersji.ToShortDateString());

                if (!ThreadPool.QueueUserWorkItem(new WaitCallback(WykonajProcesPobierania), new DaneDoPobierania(plikDocelowy, url, wersja, dataWersji)))
                {
                    Log.Instancja.LogujBlad("Aktualizacja", "Nie można uruchomić wątku pobierania wersji z serwera");
                    // If the work item cannot be queued, the status goes back to Nic so a new
                    // download can be started.
                    ZmienStanPobierania(StatusPobierania.Nic, 0, 0, "Wystapił błąd: Nie można uruchomić wątku pobierania wersji z serwera");
                }
            }
        }

        private class DaneDoPobierania
        {
            public Version Wersja { get; private set; }
            public DateTime DataWersji { get; private set; }
            public string PlikDocelowy { get; private set; }
            public string URL { get; private set; }

            public DaneDoPobierania(string plikDocelowy, string url, Version wersja, DateTime dataWersji)
            {
                PlikDocelowy = plikDocelowy;
                URL = url;
                Wersja = wersja;
                DataWersji = dataWersji;
            }
        }

        /// <summary>
        /// Wątek pobierania wersji
        /// </summary>
        /// <param name="state"></param>
        private void WykonajProcesPobierania(object state)
        {
            DaneDoPobierania dane = (DaneDoPobierania)state;
            string katalogNaWersje = Path.GetDirectoryName(dane.PlikDocelowy);
            try
            {
                if (!Directory.Exists(katalogNaWersje))
                    Directory.CreateDirectory(katalogNaWersje);

                if (!File.Exists(dane.PlikDocelowy))
                {
                    // The length of an existing .download file is the resume offset; for example,
                    // 1000 saved bytes make the request ask for bytes from 1000 onward.
                    int startPos;
                    var fi = new FileInfo(dane.PlikDocelowy + suffixPobierania);
                    if (fi.Exists)
                        startPos = (int)fi.Length;
                    else
                        startPos = 0;

                    byte[] buffer = new byte[4096];
                    var request = (HttpWebRequest)WebRequest.Create(dane.URL);
                    request.AddRange(startPos);
                    var response = (HttpWebResponse)request.GetResponse();
                    // A server that ignores the range sends the whole file, which then replaces the part.
                    if (response.StatusCode != HttpStatusCode.PartialContent)
                        startPos = 0;
                    // Progress counts from the resume offset: resuming at 1000 with a
                    // ContentLength of 500 shows 1000 of 1500 bytes.
                    int totalSize = (int)response.ContentLength;
                    ZmienStanPobierania(StatusPobierania.Pobieranie, startPos, startPos + totalSize, dane.Wersja?.ToString() + " z dnia: " + dane.DataWersji.ToShortDateString());
                    using (Stream stream = response.GetResponseStream())
                    {
                        // A nonzero offset appends to the partial file. Zero creates or truncates
                        // it, which also discards the old part when the server sent the whole
                        // file.
                        using (FileStream fs = new FileStream(fi.FullName, startPos > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write))
                        {
                            int bufferSize = stream.Read(buffer, 0, buffer.Length);
                            while (bufferSize > 0)
                            {
                                // The counter grows before each chunk is written, so it can run
                                // one chunk ahead of the file.
                                ZmienStanPobierania(bufferSize);
                                fs.Write(buffer, 0, bufferSize);
                                bufferSize = stream.Read(buffer, 0, buffer.Length);
                            }
                        }
                    }
                    // The archive gets its final name only after the whole body has been read. If
                    // Wersja.zip already existed, the download was skipped and that file is used
                    // as is.
                    fi.MoveTo(dane.PlikDocelowy);
                }
                MenedzerWersji.Instancja.ZapiszWersje(File.ReadAllBytes(dane.PlikDocelowy));

                FileInfo fiDane = new FileInfo(dane.PlikDocelowy);
                ZmienStanPobierania(StatusPobierania.Pobrano, (int)fiDane.Length, (int)fiDane.Length, dane.Wersja?.ToString() + " z dnia: " + dane.DataWersji.ToShortDateString());
            }
            catch (Exception ex)
            {
                Log.Instancja.LogujBlad("Aktualizacja", "Wystąpił błąd w wątku pobierania aktualizacji: " + ex.Message + " (wersja " + dane.Wersja?.ToString() + " z dnia " + dane.DataWersji.ToShortDateString() + ")");
                // A failure is reported as status Pobrano with both byte counts at -1 and a
                // message starting with the error. Readers tell it from success by the counts or
                // the message, and the status no longer blocks a new download.
                ZmienStanPobierania(StatusPobierania.Pobrano, -1, -1, "Wystąpił błąd: " + ex.Message + " (wersja " + dane.Wersja?.ToString() + " z dnia " + dane.DataWersji.ToShortDateString() + ")");
            }
            finally
            {
                // A partly downloaded file is kept, so the next download resumes from it.
                try
                {
                    // The whole target folder is deleted unless a .download part remains. After
                    // success, the folder and Wersja.zip are removed once MenedzerWersji already
                    // has the bytes.
                    if (Directory.Exists(katalogNaWersje) && !File.Exists(dane.PlikDocelowy + suffixPobierania))
                        UsunKatalog(katalogNaWersje);
                }
                catch (Exception ex)
                {
                    Log.Instancja.LogujOstrzezenie("Aktualizacja", "Nie udało się usunąć katalogu pobierania wersji: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Deletes subfolders depth first, then files, then the folder itself, because
        /// Directory.Delete without recursion fails on a folder that is not empty.
        /// </summary>
        private void UsunKatalog(string sciezkaKatalogu)
        {
            foreach (string katalog in Directory.GetDirectories(sciezkaKatalogu))
                UsunKatalog(katalog);

            foreach (string plik in Directory.GetFiles(sciezkaKatalogu))
                File.Delete(plik);

            Directory.Delete(sciezkaKatalogu);
        }
    }
}
