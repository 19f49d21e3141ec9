using Common.Logging;
using LoginManagerService.Aktualizacje;
using LoginManagerService.ObslugaLicencji;
using LoginManagerService.XML;
using LoginManagerService.XML.MetadaneKopii_1_0;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace LoginManagerService.ObslugaBaz
{
    /// <summary>
    /// Klasa odpowiedzialna za obsługe kopii baz danych.
    /// </summary>
    public class MenedzerKopii
    {
        #region Pola

        private string katalogPrzechowywaniaKopii;

        private const string prefixKopia = "k";

        private Infra.Bazy.DostepBd baza;

        private XmlCreator<Kopia> xmlCreatorKopia;

        public const string GrupaLog = "Kopia";

        public const string PlikMetadanychKopii = "metadane.xml";

        /// <summary>
        /// Ścieżka do pliku z wersją systemu w paczce kompresji zip.
        /// </summary>
        public const string PlikZipWersjiKopia = "Wersja.zip";

        /// <summary>
        /// Identyfikator typu bazy - system słownikowy.
        /// </summary>
        public const string TypBazySlownik = "Slownik";

        /// <summary>
        /// Identyfikator typu bazy - inna baza danych.
        /// </summary>
        public const string TypBazyDodatkowyBackup = "DodatkowyBackup";

        /// <summary>
        /// Identyfikator typu bazy - baza InfaSecurity.
        /// </summary>
        public const string TypBazyInfraSecurity = "InfraSecurity";

        /// <summary>
        /// Nazwa systemu CloudBackup w licencji.
        /// </summary>
        public const string NazwaSystemuCloudBackup = "CBK";

        /// <summary>
        /// Nazwa systemu CloudBackup Light w licencji.
        /// </summary>
        public const string NazwaSystemuCloudBackupLight = "CBKL";

        private Random random = new Random();

        private XmlValidator xmlValidator = new XmlValidator();

        #endregion Pola

        #region Inicjalizacja

        /// <summary>
        /// Instancja klasy kreatora.
        /// </summary>
        public static readonly MenedzerKopii Instancja = new MenedzerKopii();

        /// <summary>
        /// Inicjalizacja bieżącej instaancji.
        /// </summary>
        private MenedzerKopii()
        {
            xmlCreatorKopia = new XmlCreator<Kopia>(false);
        }

        #endregion Inicjalizacja

        /// <summary>
        /// Konfiguruje klasę na potrzeby bieżącego wywołania.
        /// </summary>
        /// <param name="katalogPrzechowywaniaKopii">Katalog przechowywania kopii.</param>
        /// <param name="baza">Informacje o bazie do której nastąpiło podłączenie. Bazę wykorzystuje się do pobrania opcji kopii.</param>
        public void Konfiguruj(string katalogPrzechowywaniaKopii, Infra.Bazy.DostepBd baza)
        {
            this.baza = baza;

            this.katalogPrzechowywaniaKopii = katalogPrzechowywaniaKopii;
        }

        /// <summary>
        /// Określa, czy kopie przez system LoginManager są włączone.
        /// </summary>
        /// <returns>True - kopie włączone, False - kopie wyłączone.</returns>
        public bool CzyKopieWlaczone()
        {
            Infra.LoginManager.OpcjeKopii opcje = Infra.LoginManager.OpcjeKopii.OdczytajOpcjeZBazy(baza);
            return opcje.CzyKopieWlaczone;
        }

        /// <summary>
        /// Wykonuje kopię bazy danych dla bazy skonfigurowanej w systemie LoginManager i zgodnie z opcjami
        /// wykonywania kopii określonymi dla systemu LoginManager.
        /// Kopię wykonuje się poprzez utworzenie kopii archiwalnej bazy danych (*.bak) oraz informacji dodatkowych (metadane.xml)
        /// w podkatalogu tymczasowym katalogu kopii. Po wykonaniu tych kroków katalog tymczasowy jest zmieniany na serwerowy.
        /// </summary>
        /// <param name="rodzaj">Rodzaj kopii.</param>
        /// <param name="opis">Opis kopii.</param>
        /// <param name="przekazacKopieNaSerwerBackup">True - w przypadku, gdy serwer Backup jest wlączony, należy przekazać kopię na serwer Backup.
        /// False - nie przekazywać kopii na serwer Backup.</param>
        /// <returns>Informacje o wykonanej kopii.</returns>
        public DaneKopii WykonajKopie(TRodzajKopii rodzaj, string opis, bool przekazacKopieNaSerwerBackup = false)
        {
            return WykonajKopie(rodzaj, opis, przekazacKopieNaSerwerBackup, true, null);
        }

        /// <summary>
        /// Wykonuje kopię bazy danych dla bazy skonfigurowanej w systemie LoginManager i zgodnie z opcjami
        /// wykonywania kopii określonymi dla systemu LoginManager.
        /// Kopię wykonuje się poprzez utworzenie kopii archiwalnej bazy danych (*.bak) oraz informacji dodatkowych (metadane.xml)
        /// w podkatalogu tymczasowym katalogu kopii. Po wykonaniu tych kroków katalog tymczasowy jest zmieniany na serwerowy.
        /// </summary>
        /// <param name="rodzaj">Rodzaj kopii.</param>
        /// <param name="opis">Opis kopii.</param>
        /// <param name="przekazacKopieNaSerwerBackup">True - w przypadku, gdy serwer Backup jest wlączony, należy przekazać kopię na serwer Backup.
        /// False - nie przekazywać kopii na serwer Backup.</param>
        /// <param name="dolaczSystemInfraDoKopii">True - dołacz do kopii informacje o zainstalowanej wersji systemu.</param>
        /// <param name="bazyDoKopii">Tablica z bazami do kopii. Jeśli null, wykonuje sie zgodnie z opcjami systemu LoginMAnager.</param>
        /// <returns>Informacje o wykonanej kopii.</returns>
        public DaneKopii WykonajKopie(TRodzajKopii rodzaj, string opis, bool przekazacKopieNaSerwerBackup, bool dolaczSystemInfraDoKopii, BazaWSQLServer[] bazyDoKopii)
        {
            // Checked before anything is created on disk, so a disabled configuration leaves no
            // temporary folder behind.
            if (CzyKopieWlaczone() == false)
            {
                throw new InvalidOperationException("Wykonywanie kopii przez system LoginManager zostało wyłaczone przez administratora");
            }

            // The hour uses the 24-hour "HH" pattern and a random number from 0 to 9998 is
            // appended. Two copies started within the same second therefore get different folder
            // names unless the random values collide.
            string sufiksSygnatura = DateTime.Now.ToString("yyyyMMdd-HHmmss");
            int sufiksLosowaWartosc = random.Next(9999);
            string sufiksKatalogu = sufiksSygnatura + "-" + sufiksLosowaWartosc.ToString(CultureInfo.InvariantCulture);

            // The folder name is "k" + yyyyMMdd-HHmmss + "-" + random number. DajKopieWszystkie
            // and CzyKatalogKopii recognise copies only by this "k" prefix.
            string nazwaKatalogu = prefixKopia + sufiksKatalogu;
            // The temporary folder shares the suffix but starts with "tmp", so listings never pick
            // up a half-written copy.
            string katalogTymczasowy = Path.Combine(katalogPrzechowywaniaKopii, "tmp" + sufiksKatalogu);
            string katalogSerwerowy = Path.Combine(katalogPrzechowywaniaKopii, nazwaKatalogu);

            // Stays null on any failure; callers receive null instead of an exception.
            DaneKopii r = null;
            try
            {
                Log.Instancja.LogujInformacje(GrupaLog, "Ropoczęto tworzenie kopii baz danych");

                Log.Instancja.LogujInformacje(GrupaLog, "Katalog kopii: " + katalogSerwerowy);

                //Pobranie bazy danych do kopii i opcji
                string opcje;

                // A null array means "use the configured options", and only then are the options
                // logged and kept in the metadata. An explicit array is recorded with a fixed
                // description instead.
                if (bazyDoKopii == null)
                {
                    Infra.LoginManager.OpcjeKopii opcjeLogin = Infra.LoginManager.OpcjeKopii.OdczytajOpcjeZBazy(baza);
                    LogujOpcjeKopii(opcjeLogin);
                    bazyDoKopii = DajBazyDoKopii();
                    opcje = opcjeLogin.ToString();
                }
                else
                {
                    Log.Instancja.LogujInformacje(GrupaLog, "Kopia tylko wskazanych baz danych");
                    opcje = "Kopia wykonana tylko dla wybranych baz danych";
                }

                int lBaz = bazyDoKopii.Length;
                // Aggregation can merge several source entries that point at one physical
                // database. For example, 2 databases built from 3 entries log as "2 (na podstawie
                // 3 wpisów)".
                int lZrodelDlaBaz = bazyDoKopii.Select(b => b.Zrodla.Count).Sum();

                if (lBaz == lZrodelDlaBaz)
                {
                    Log.Instancja.LogujInformacje(GrupaLog, "Liczba baz do skopiowania: " + lBaz.ToString());
                }
                else
                {
                    Log.Instancja.LogujInformacje(GrupaLog, "Liczba baz do skopiowania: " + lBaz.ToString() + " (na podstawie " + lZrodelDlaBaz.ToString() + " wpisów)");
                }

                //Utworzenie katalogu tymczasowego
                Directory.CreateDirectory(katalogTymczasowy);

                // Indexed in step with bazyDoKopii so that the metadata loop below can pair each
                // database with its own backup file.
                string[] plikiKopiiBaz = new string[bazyDoKopii.Length];

                //Utworzenie kopii baz danych
                for (int licznik = 0; licznik < bazyDoKopii.Length; licznik++)
                {
                    BazaWSQLServer bazaDoKopii = bazyDoKopii[licznik];
                    Log.Instancja.LogujInformacje(GrupaLog, "Tworzenie kopii bazy: " + bazaDoKopii.InitialCatalog);
                    // The returned value is a file name relative to the temporary folder, not a
                    // full path. It is stored as such in the metadata.
                    string plikKopiiBazy = MenedzerBazDanych.Instancja.WykonajPolecenieSQLKopii(bazaDoKopii, katalogTymczasowy);
                    // Verification uses the first source's connection; any source of a merged
                    // database reaches the same server. A failed verification throws and discards
                    // the whole copy.
                    MenedzerBazDanych.Instancja.WykonajPolecenieSQLVerifyBackup(bazaDoKopii.Zrodla.First(), System.IO.Path.Combine(katalogTymczasowy, plikKopiiBazy));
                    plikiKopiiBaz[licznik] = plikKopiiBazy;
                    Log.Instancja.LogujInformacje(GrupaLog, "Pomyśnie utworzono kopię bazy: " + bazaDoKopii.InitialCatalog);
                }

                //Utworzenie metadanych kopii
                Log.Instancja.LogujInformacje(GrupaLog, "Zapis pliku metadaych kopii");
                Kopia metadaneKopii = new Kopia();
                // This timestamp, not the folder name, drives age-based expiry in
                // UsunStarszeKopieArchiwalne.
                metadaneKopii.Data = DateTime.Now;

                //Wersja systemu
                DaneWersji wersja = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();
                // With no installed system version, both version fields stay empty and the version
                // zip is skipped further down.
                if (wersja != null)
                {
                    metadaneKopii.WersjaSystemu = wersja.WersjaAplikacji.ToString();
                    metadaneKopii.WersjaLauchera = wersja.WersjaLaunchera.ToString();
                }

                //Wersja menadżera wersji (zmiana definicji metadanych)
                metadaneKopii.WersjaLoginManager =
                    MenedzerWersji.Instancja.DajBiezacaWersjeLoginManager().ToString();

                //Informacje o bazach
                List<TBaza> ListaBaz = new List<TBaza>();

                // Every source entry gets its own metadata row, all pointing at the shared file. A
                // restore can then look a file up by any Typ/Id pair that fed into a merged
                // database.
                for (int licznik = 0; licznik < bazyDoKopii.Length; licznik++)
                {
                    BazaWSQLServer baza = bazyDoKopii[licznik];
                    string plikKopiiBaza = plikiKopiiBaz[licznik];

                    foreach (ZrodloBazy zrodlo in baza.Zrodla)
                    {
                        TBaza zrodloKopii = new TBaza();
                        zrodloKopii.Id = zrodlo.Id;
                        zrodloKopii.Typ = zrodlo.Typ;
                        zrodloKopii.Plik = plikKopiiBaza;
                        ListaBaz.Add(zrodloKopii);
                    }
                }
                metadaneKopii.Baza = ListaBaz.ToArray();
                metadaneKopii.Opis = opis;
                metadaneKopii.RodzajKopii = rodzaj;

                //Informacje o wykonaniu kopii
                metadaneKopii.Opcje = opcje;

                // The XML is produced from the same Kopia object that is returned to the caller,
                // so the file on disk and the result agree.
                XmlDocument plikKopiiDoZapisu = xmlCreatorKopia.Create(metadaneKopii);

                string sciezkaCalaMetadanychKopii = Path.Combine(katalogTymczasowy, PlikMetadanychKopii);
                // The metadata file must exist for CzyKatalogKopii to treat the folder as a copy.
                // A folder without it is silently ignored by listings and maintenance.
                plikKopiiDoZapisu.Save(sciezkaCalaMetadanychKopii);

                //Dolaczenie wersji systemu INFRA
                if (dolaczSystemInfraDoKopii == true && wersja != null)
                {
                    // A failed version zip only logs a warning; the database backups are still
                    // kept.
                    try
                    {
                        byte[] zawartoscPlikuWersji = MenedzerWersji.Instancja.DajPlikZipWersji(wersja);
                        File.WriteAllBytes(Path.Combine(katalogTymczasowy, PlikZipWersjiKopia), zawartoscPlikuWersji);
                    }
                    catch (Exception exc)
                    {
                        Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie udało się zapisać pliku z bieżącą wersją systemu: " + exc.Message);
                    }
                }

                //Zamiana katalogu tymczasowego na katalog kopii
                Directory.Move(katalogTymczasowy, katalogSerwerowy);
                // Reached only after the folder rename, so from here the copy is visible to
                // listings and is no longer removed on error.
                Log.Instancja.LogujInformacje(GrupaLog, "Pomyślnie utworzono kopie baz danych");

                r = new DaneKopii();
                r.Metadane = metadaneKopii;
                // Katalog holds only the folder name; full paths are rebuilt against
                // katalogPrzechowywaniaKopii.
                r.Katalog = nazwaKatalogu;

                //Sprawdzenie opcji CloudBackup
                Infra.LoginManager.OpcjeCloudBackup opcjeCloudBackup = Infra.LoginManager.CntrlOptions.DajSlownik(baza).DajOpcjeCloudBackup();
                // Cloud hand-over happens only when both the cloud option and the caller's flag
                // are set. Any failure in it is logged but does not fail the local copy.
                if (opcjeCloudBackup.CzyCloudBackupWlaczone == true)
                {
                    if (przekazacKopieNaSerwerBackup == true)
                    {
                        WeryfikacjaLicencjiEnum licencjaNaCloudBackup = MenedzerLicencji.Instanacja(LoginManagerService._baza).CzyLogowanieDoSystemuDostepne(NazwaSystemuCloudBackup, 0);
                        WeryfikacjaLicencjiEnum licencjaNaCloudBackupLight = MenedzerLicencji.Instanacja(LoginManagerService._baza).CzyLogowanieDoSystemuDostepne(NazwaSystemuCloudBackupLight, 0);

                        // An expired licence for either variant blocks the hand-over, even if the
                        // other variant is valid.
                        if (licencjaNaCloudBackupLight == WeryfikacjaLicencjiEnum.LicencjaNaSystemStracilaWaznosc
                            || licencjaNaCloudBackup == WeryfikacjaLicencjiEnum.LicencjaNaSystemStracilaWaznosc)
                        {
                            Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie można przekazać kopii na serwer backup, ponieważ licencja na usługę straciła ważność");
                        }
                        else
                        {
                            if (licencjaNaCloudBackupLight == WeryfikacjaLicencjiEnum.LicencjaPoprawna
                            || licencjaNaCloudBackup == WeryfikacjaLicencjiEnum.LicencjaPoprawna)
                            {
                                // Packing is requested only when the Light licence is the sole
                                // valid one. A valid full licence always sends the copy unpacked.
                                bool spakowacBazy = licencjaNaCloudBackup != WeryfikacjaLicencjiEnum.LicencjaPoprawna && licencjaNaCloudBackupLight == WeryfikacjaLicencjiEnum.LicencjaPoprawna;

                                //Dodanie kopii do serwera Backup
                                try
                                {
                                    MenedzerCloudBackup.Instancja.CreateCloudBackup(r, spakowacBazy, opcjeCloudBackup.DodatkowyFolder);
                                }
                                catch (Exception exc)
                                {
                                    Log.Instancja.LogujBlad(GrupaLog, "Nie udało się przekazać kopii na serwer backupu. Szczegóły: " + exc.ToString());
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception exc)
            {
                // Logged in full because the caller only sees null.
                Log.Instancja.LogujBlad(GrupaLog, "Nie udało się wykonać kopii baz danych. Szczegóły: " + exc.ToString());

                r = null;

                //Wyczyszczenie katalogu tymczasowego w przypadku błedu
                if (Directory.Exists(katalogTymczasowy) == true)
                {
                    // Only the temporary folder is removed. If the failure happens after the
                    // rename, for example in the cloud step's option lookup, the finished copy
                    // stays on disk.
                    UsunKatalog(katalogTymczasowy);
                }
            }

            return r;
        }

        /// <summary>
        /// Przywraca bazę danych z kopii zapisanej w systemie LoginManager.
        /// </summary>
        /// <param name="daneKopii">Informacje o przywracanej kopii.</param>
        /// <param name="typBazy">Typ bazy danych, która ma być odtworzona. 
        /// Odpowiada atrybutowi typ w pliku metadanych kopii (/Baza/Id) i pliku Options.Cfg. Null, jeśli nie dotyczy.</param>
        /// <param name="idBazy">Identyfikator bazy danych, która ma być odtworzona. 
        /// Odpowiada atrybutowi id w pliku metadanych kopii (/Baza/Id) i pliku Options.Cfg. Null, jeśli nie dotyczy.</param>
        /// <returns>True - odtworzono bazę danych, False - nie udało się odtworzyć bazy danych.</returns>
        public bool PrzywrocBazeZKopii(DaneKopii daneKopii, string typBazy, string idBazy)
        {
            // Any failure below is logged and turned into false; nothing is thrown to the caller.
            bool r = false;
            try
            {
                Log.Instancja.LogujInformacje(GrupaLog, "Ropoczęto przywracanie bazy danych z kopii, baza: " + typBazy + ", " + idBazy);

                //Pobranie danych o kopii z metadanych
                if (daneKopii.Metadane == null || daneKopii.Metadane.Baza == null)
                {
                    throw new InvalidOperationException("Plik metadanych kopii nie zawiera informacji o bazach danych");
                }

                // Both Typ and Id must match exactly, so a null typBazy or idBazy matches only
                // metadata rows where that field is also null.
                string plikKopii = daneKopii.Metadane.Baza.Where(b => b.Typ == typBazy && b.Id == idBazy).
                    Select(b => b.Plik).FirstOrDefault();

                if (string.IsNullOrEmpty(plikKopii))
                {
                    throw new InvalidOperationException("Plik metadanych kopii nie zawiera informacji o wybranej bazie danych");
                }

                // The path is rebuilt from the storage folder and the copy's folder name.
                // DaneKopii from another storage location resolves against the currently
                // configured one.
                string sciezkaKopii = System.IO.Path.Combine(katalogPrzechowywaniaKopii, daneKopii.Katalog, plikKopii);

                //Sprawdzenie, czy plik kopii archiwalnej istnieje
                if (File.Exists(sciezkaKopii) == false)
                {
                    throw new InvalidOperationException("Nie odnaleziono pliku kopii: " + sciezkaKopii);
                }

                //Pobranie informacji o bazie do odtworzenia
                ZrodloBazy zrodlo = MenedzerBazDanych.Instancja.DajZrodloBazy(typBazy, idBazy);

                // The target is looked up in the current configuration, not in the metadata, so a
                // source removed from the options can no longer be restored.
                if (zrodlo == null)
                {
                    throw new InvalidOperationException("Nie można odnaleźć bazy do odtworzenia dla parametrów: typ=" + typBazy + ", id=" + idBazy);
                }

                //Restorowanie bazy z kopii
                MenedzerBazDanych.Instancja.WykonajPolecenieSQLRestore(zrodlo, sciezkaKopii);

                Log.Instancja.LogujInformacje(GrupaLog, "Pomyślnie przywrócono bazę danych z kopii");

                r = true;
            }
            catch (Exception exc)
            {
                // Katalog is read here too, so this line itself throws if daneKopii is null.
                Log.Instancja.LogujBlad(GrupaLog, "Nie udało się przywrócić bazy danych z kopii, katalog kopii=" + daneKopii.Katalog +
                    ", baza: " + typBazy + ", " + idBazy + "; błąd: " + exc.Message);
            }
            return r;
        }

        /// <summary>
        /// Zwraca ścieżkę do katalogu z kopiami względem dysku.
        /// </summary>
        /// <param name="katalogKopii">Katalog kopii (nazwa).</param>
        /// <returns>Ścieżka do katalogu.</returns>
        public string DajSciezkeBezwzglednaKataloguKopii(string katalogKopii)
        {
            return System.IO.Path.Combine(katalogPrzechowywaniaKopii, katalogKopii);
        }

        /// <summary>
        /// Zwraca informacje o wszystkich kopiach zawartych w katalogu przechowywania (bez sprawdzenia uprawnień bieżącego uzytkownika).
        /// </summary>
        /// <returns>Informacje o wszystkich kopiach.</returns>
        public DaneKopii[] DajKopieWszystkie()
        {
            List<DaneKopii> r = new List<DaneKopii>();

            // The search pattern only narrows the list; each match is then checked for the exact
            // prefix and the metadata file.
            string[] katalogi = Directory.GetDirectories(katalogPrzechowywaniaKopii, prefixKopia + "*");

            foreach (string katalog in katalogi)
            {
                //Sprawdzenie, czy katalog jest w rzeczywistości katalogiem kopii
                string nazwa = new DirectoryInfo(katalog).Name;
                bool czyKatalogKopii = CzyKatalogKopii(nazwa);
                if (czyKatalogKopii == true)
                {
                    //Pobranie informacji o katalogu kopii
                    DaneKopii kopia = OdczytajDaneKopiiZKatalogu(katalog);

                    // OdczytajDaneKopiiZKatalogu returns null on unreadable or invalid metadata,
                    // so one bad folder is left out of the listing.
                    if (kopia != null)
                    {
                        r.Add(kopia);
                    }
                }
            }

            return r.ToArray();
        }

        /// <summary>
        /// Wykonuje zadania konserwacyjne kopii baza danych archiwalnych LoginManager. 
        /// Do zadający należą usuwanie starych kopii archiwalnych.
        /// </summary>
        public void WykonajCzynnosciKonserwacyjne()
        {
            UsunStarszeKopieArchiwalne();

        }

        /// <summary>
        /// Usuwa stare kopie archiwalne.
        /// </summary>
        private void UsunStarszeKopieArchiwalne()
        {
            DaneKopii[] kopie = DajKopieWszystkie();

            // Nothing to read when there are no copies, so the options lookup is skipped.
            if (kopie == null || kopie.Length == 0)
            {
                return;
            }

            Infra.LoginManager.OpcjeKopii opcje = Infra.LoginManager.OpcjeKopii.OdczytajOpcjeZBazy(baza);

            foreach (DaneKopii kopia in kopie)
            {
                // Special copies are never expired.
                if (kopia.Metadane.RodzajKopii != TRodzajKopii.Specjalna)
                {
                    //Nie przetwarzaj katalogów kopii specjanych

                    int iloscDni = ((DateTime.Today.Date) - (kopia.Metadane.Data.Date)).Days;

                    // Whole calendar days are compared. A copy dated the 1st is 9 days old on the
                    // 10th and is removed when the limit is 7. A limit of 0 or less keeps every
                    // copy.
                    if (opcje.IleDniPrzechowywacKopieZwykle > 0 && iloscDni > opcje.IleDniPrzechowywacKopieZwykle)
                    {
                        //Usunięcie kopii archiwalnej, ponieważ jest przestarzała
                        Log.Instancja.LogujInformacje("Konserwacja", "Usuwanie kopii bazy danych ponieważ jest starsza (" + iloscDni.ToString() + " dni) " +
                            " niż określono w opcjach (" + opcje.IleDniPrzechowywacKopieZwykle.ToString() + " dni). Kopia: " + kopia.Katalog);

                        try
                        {
                            string sciezkaKopiiDoUsuniecia = System.IO.Path.Combine(katalogPrzechowywaniaKopii, kopia.Katalog);

                            UsunKatalog(sciezkaKopiiDoUsuniecia);
                        }
                        catch (Exception exc)
                        {
                            Log.Instancja.LogujBlad("Konserwacja", "Nie można usunąć katalogu kopii: " + kopia.Katalog + ", błąd: " + exc.Message);
                            // The rethrow stops the loop, so copies after a failed one are not
                            // checked in this run.
                            throw;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Weryfikuje, czy określony katalog zawiera kopię archiwalną bazu danych.
        /// </summary>
        /// <param name="katalog">Katalog do weryfikacji.</param>
        /// <returns>True - katalog zawiera kopię, False - katalog nie zawiera kopii.</returns>
        bool CzyKatalogKopii(string katalog)
        {
            // The name is expected without a path; the metadata file is checked in the storage
            // folder.
            bool r = false;
            string prefiks = null;

            //Sprawdzenie prefiksu
            if (katalog.StartsWith(prefixKopia))
            {
                prefiks = prefixKopia;
            }

            //Sprawdzenie metadanych kopii
            if (prefiks != null)
            {
                // The prefix match is case-sensitive, while the directory search on Windows is
                // not. A folder starting with an upper-case letter therefore passes the search but
                // fails here.
                if (File.Exists(Path.Combine(katalogPrzechowywaniaKopii, katalog, PlikMetadanychKopii)))
                {
                    r = true;
                }
            }

            return r;
        }

        /// <summary>
        /// Odczytuje informacje o kopii z metadanych.
        /// </summary>
        /// <param name="sciezkaKatalogu">Ściażka do katalogu w którym przechowywana jest kopia.</param>
        /// <returns>Informacje o kopii. Null, jeśli informacji nie można odczytać.</returns>
        DaneKopii OdczytajDaneKopiiZKatalogu(string sciezkaKatalogu)
        {
            string plikMetadanych = Path.Combine(sciezkaKatalogu, PlikMetadanychKopii);

            //Odczytanie metadanych
            XmlDocument plikXml = new XmlDocument();

            Kopia metadaneKopii;
            try
            {
                //Wczytanie pliku z metadanymi
                plikXml.Load(plikMetadanych);
                // Metadata is validated against the 1.0 schema before deserialisation. A file that
                // cannot be read or fails validation gives null.
                string[] bledyWalidacji = xmlValidator.Validate(plikXml, "MetadaneKopii_1-0.xsd");

                //Sprawdzenie poprawności dokumentu
                if (bledyWalidacji.Length > 0)
                {
                    throw new ArgumentException("Błędy walidacji pliku metadanych kopii: " + String.Join("|", bledyWalidacji));
                }

                //Wczytanie danych
                metadaneKopii = xmlCreatorKopia.Create(plikXml);
            }
            catch (Exception exc)
            {
                Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie można odczytać metadanych kopii: " + sciezkaKatalogu + ", błąd: " + exc.Message);
                return null;
            }

            //Pobranie nazwy katalogu
            DirectoryInfo di = new DirectoryInfo(sciezkaKatalogu);
            // The loop walks up from the given path until its parent is the storage folder, so a
            // path nested deeper still yields the top-level copy folder name.
            DirectoryInfo diNadrzedny = new DirectoryInfo(katalogPrzechowywaniaKopii);

            // For a path outside the storage folder, the loop climbs to the drive root and returns
            // that name.
            while (di.Parent != null && di.Parent.FullName != diNadrzedny.FullName)
            {
                di = di.Parent;
            }

            return new DaneKopii() { Katalog = di.Name, Metadane = metadaneKopii };
        }

        /// <summary>
        /// Loguje informacje na temat opcji wykonywania kopii.
        /// </summary>
        /// <param name="opcje">Opcje wykonywania kopii.</param>
        private void LogujOpcjeKopii(Infra.LoginManager.OpcjeKopii opcje)
        {
            StringBuilder komunikat = new StringBuilder();
            komunikat.Append("Opcje kopii: ").Append(opcje.ToString());

            Log.Instancja.LogujInformacje(GrupaLog, komunikat.ToString());
        }

        /// <summary>
        /// Zwraca bazy danych do kopii zgodnie z ustawieniami opcji.
        /// </summary>
        /// <returns>Lista baz danych do kopii.</returns>
        public BazaWSQLServer[] DajBazyDoKopii()
        {
            // The order is dictionary sources, then additional sources, then InfraSecurity. The
            // aggregation then collapses sources that share a database.
            List<ZrodloBazy> ListaZrodel = new List<ZrodloBazy>();

            Infra.LoginManager.OpcjeKopii opcje = Infra.LoginManager.OpcjeKopii.OdczytajOpcjeZBazy(baza);

            if (opcje.CzyKopiaBazZeSlownika == true)
            {
                //Kopie baz pobrane ze słownika
                ZrodloBazy[] zrodlaZeSlownika = MenedzerBazDanych.Instancja.DajZrodloBazyZeSlownikaBazDanych();
                ListaZrodel.AddRange(zrodlaZeSlownika);
            }

            //Kopie baz dodatkowych
            ZrodloBazy[] zrodlaDodatkoweDoKopii = MenedzerBazDanych.Instancja.DajZrodloBazyDodatkoweDoKopii();
            // Additional databases are always included, regardless of the dictionary and
            // InfraSecurity switches.
            ListaZrodel.AddRange(zrodlaDodatkoweDoKopii);

            if (opcje.CzyKopiaInfraSecurity == true)
            {
                //Kopia bazy danych InfraSecurity
                ZrodloBazy zrodloBazaInfraSecurity = MenedzerBazDanych.Instancja.DajZrodloBazaInfraSecurity();
                ListaZrodel.Add(zrodloBazaInfraSecurity);
            }

            // Each returned BazaWSQLServer can carry several Zrodla, which WykonajKopie expands
            // back into separate metadata rows.
            return MenedzerBazDanych.Instancja.AgregujZrodlaBazDanych(ListaZrodel.ToArray());
        }

        /// <summary>
        /// Wykonuje kopię bazy danych pozbawionej danych wrażliwych.
        /// </summary>
        /// <param name="bazaZrodlowa">Definicja bazy danych do skopiowania.</param>
        /// <param name="bazaRobocza">Definicja roboczej bazy danych do skopiowania. Jeśli baza nie istnieje,
        /// zostanie utworzona. Jeśli baza istnieje, zostanie użyta do utworzenia kopii. Jeśli baza nie istniała przed wywoałaniem
        /// funkcji, po zakończeniu operacji zostanie usunięta.</param>
        /// <returns>Informacje o utworzonej kopii.</returns>
        public DaneKopii WykonajKopieBezDanychOsobowych(BazaWSQLServer bazaZrodlowa, BazaWSQLServer bazaRobocza)
        {
            //Sprawdzenie, czy bazy są inne
            if (bazaZrodlowa.DataSource == bazaRobocza.DataSource && bazaZrodlowa.InitialCatalog == bazaRobocza.InitialCatalog)
            {
                // Restoring into the source would overwrite live data with a copy that is then
                // stripped of personal data.
                throw new InvalidOperationException("Robocza baza danych do usuwania danych osobowych musi być inna niż źródłowa baza danych");
            }

            //Sprawdzenie wersji systemu
            MenedzerWersji menedzerWersji = MenedzerWersji.Instancja;
            // The installed version is required because its update library is loaded below.
            DaneWersji wersja = menedzerWersji.DajBiezacaWersjeSystemu();
            if (wersja == null)
            {
                throw new InvalidOperationException("Nie można wykonać operacji, ponieważ żadna wersja systemu INFRA ERP nie została zainstalowana"
                    + " w systemie LoginManager.");
            }

            // Checked here as well as inside WykonajKopie, so the working database is not created
            // when copies are disabled.
            if (CzyKopieWlaczone() == false)
            {
                throw new InvalidOperationException("Nie można wykonać operacji, ponieważ wykonywanie kopii baz danych przez system LoginManager"
                    + " zostało wyłączone w opcjach.");
            }

            // Only the first source of each database is used for the connection and the log.
            ZrodloBazy zrodloRobocze = bazaRobocza.Zrodla[0];
            string nazwaBazyRoboczej = bazaRobocza.InitialCatalog;

            Log.Instancja.LogujInformacje(MenedzerKopii.GrupaLog, "Ropoczęto wykonywanie kopii bazy danych pozbawionej danych osobowych; idetyfikator bazy: "
                + bazaZrodlowa.Zrodla[0].Id);

            //Kopia archiwalna bazy danych, która ma być pozbawiona danych wrażliwych
            DaneKopii daneKopiiZrodlowej = WykonajKopie(TRodzajKopii.Uzytkownika, "Do przygotowania kopii pozbawionej danych osobowych", false,
                true, new BazaWSQLServer[] { bazaZrodlowa });
            if (daneKopiiZrodlowej == null)
                throw new InvalidOperationException("Nie udało się stworzyć kopii bazy danych. Więcej informacji znajduje się w logu.");

            //Kopia archiwalna roboczej bazy danych
            ZrodloBazy zrodloBazyDoKopii = new ZrodloBazy();
            zrodloBazyDoKopii.ConnectionString = zrodloRobocze.ConnectionString;

            //Sprawdzenie, czy baza danych istnieje, jeśli nie - utworzenie roboczej bazy
            bool usuwacBazeRobocza;
            if (MenedzerBazDanych.Instancja.CzyBazaSQLServerIstnieje(zrodloRobocze.ConnectionString) == false)
            {
                Log.Instancja.LogujInformacje(GrupaLog, "Tworzenie roboczej bazy danych do usunięcia danych osobowych; nazwa bazy: "
                    + nazwaBazyRoboczej);
                usuwacBazeRobocza = MenedzerBazDanych.Instancja.StworzBazeDanych(zrodloRobocze.ConnectionString);
                if (!usuwacBazeRobocza)
                {
                    throw new InvalidOperationException("Nie udało się utworzyć bazy danych, sprawdź uprawnienia w SQL Server");
                }

            }
            else
            {
                Log.Instancja.LogujInformacje(GrupaLog, "Wykorzystywanie istniejącej bazy danych do usunięcia danych osobowych; nazwa bazy: "
                    + nazwaBazyRoboczej);
                usuwacBazeRobocza = false;
            }

            //Przywrócenie danych z kopii do bazy roboczej
            Log.Instancja.LogujInformacje(GrupaLog, "Przywracanie danych do roboczej bazy danych");
            // The source copy was made from a single database, so its first metadata row names the
            // only backup file.
            string nazwaPlikuKopii = daneKopiiZrodlowej.Metadane.Baza[0].Plik;
            string pelnaSciezkaPlikuKopii = Path.Combine(katalogPrzechowywaniaKopii, daneKopiiZrodlowej.Katalog, nazwaPlikuKopii);
            // The restore overwrites whatever the working database held, including an existing
            // database that was reused.
            MenedzerBazDanych.Instancja.WykonajPolecenieSQLRestore(zrodloRobocze, pelnaSciezkaPlikuKopii);

            //Usunięcie danych użytkowników
            Log.Instancja.LogujInformacje(MenedzerKopii.GrupaLog, "Usuwanie danych osobowych na roboczej bazie danych; nazwa bazy: "
                + nazwaBazyRoboczej);

            AktualizacjaSystemuDllObsluga bibliotekaAktualizacji = null;
            try
            {
                // The library is loaded into a separate AppDomain so that it can be unloaded
                // afterwards.
                bibliotekaAktualizacji = menedzerWersji.DajObslugeBibliotekiAktualizacji(wersja);
                bibliotekaAktualizacji.ZaladujBibliotekeWNowymAppDomain();
                InfraAktualizacjaContracts.IAktualizacjaSystemu biblioteka = bibliotekaAktualizacji.ObiektAktualizacji;
            }
            finally
            {
                if (bibliotekaAktualizacji != null)
                {
                    try
                    {
                        // Unload errors are swallowed so that they cannot replace an exception
                        // from the load.
                        bibliotekaAktualizacji.UsunAppDomain();
                    }
                    catch
                    { }
                    bibliotekaAktualizacji = null;
                }
            }

            Log.Instancja.LogujInformacje(MenedzerKopii.GrupaLog, "Tworzenie kopii bazy danych roboczej, pozbawionej danych osobowych; nazwa bazy: "
                + nazwaBazyRoboczej);

            // This second copy of the working database is the result. The intermediate source copy
            // stays in storage as an ordinary user copy.
            DaneKopii daneKopiiRobocza = WykonajKopie(TRodzajKopii.Uzytkownika, "Kopia pozbawiona danych osobowych", false, true,
                new BazaWSQLServer[] { bazaRobocza });

            // The working database is dropped only if this call created it; a pre-existing one is
            // left in place.
            if (usuwacBazeRobocza)
            {
                Log.Instancja.LogujInformacje(GrupaLog, "Usuwanie roboczej bazy danych; nazwa bazy: "
                    + nazwaBazyRoboczej);
                // A failed drop only warns, so the finished copy is still returned.
                try
                {
                    MenedzerBazDanych.Instancja.UsunBazeDanych(zrodloRobocze.ConnectionString);
                }
                catch (Exception exc)
                {
                    Log.Instancja.LogujOstrzezenie(GrupaLog, "Nie udało się usunąć roboczej bazy danych; nazwa bazy: "
                        + nazwaBazyRoboczej + ". Błąd: " + exc.Message);
                }
            }

            return daneKopiiRobocza;
        }

        /// <summary>
        /// Usuwa rekurencyjnie zawartość katalogu oraz sam katalog.
        /// </summary>
        /// <param name="sciezkaKatalogu">Ścieżka katalogu do usunięcia.</param>
        public void UsunKatalog(string sciezkaKatalogu)
        {
            // Subfolders are emptied first because Directory.Delete without the recursive flag
            // fails on a non-empty folder.
            string[] katalogi = Directory.GetDirectories(sciezkaKatalogu);
            foreach (string katalog in katalogi)
            {
                UsunKatalog(katalog);
            }

            string[] pliki = Directory.GetFiles(sciezkaKatalogu);

            foreach (string plik in pliki)
            {
                File.Delete(plik);
            }

            // Read-only files or open handles make the deletes above throw. The exception reaches
            // the caller.
            Directory.Delete(sciezkaKatalogu);
        }

        /// <summary>
        /// Określa, czy kopia do chmury jest włączona.
        /// </summary>
        /// <returns>True - kopia włączona, False - kopia wyłączona.</returns>
        public bool CzyKopiaWChmurzeWlaczona()
        {
            Dictionary<string, string> opcje = Infra.LoginManager.Options.DajOpcjeZGrupy("CHMURA", baza);

            // A missing or null CZY_WLACZONE entry means disabled; any other text that is not
            // "True" or "False" throws a FormatException.
            if (!opcje.ContainsKey("CZY_WLACZONE") || opcje["CZY_WLACZONE"] == null)
            {
                return false;
            }
            return Convert.ToBoolean(opcje["CZY_WLACZONE"], CultureInfo.InvariantCulture);
        } 

        /// <summary>
        /// Dane przekazywane do metody asynchronicznej wykonującej kopię.
        /// </summary>
        private class DaneDoWykonaniaKopiiAsynchronicznie
        {
            /// <summary>
            /// Pobiera rodzaj informacji wykonywanej kopii.
            /// </summary>
            public TRodzajKopii Rodzaj { get; private set; }

            /// <summary>
            /// Pobiera wykonywany opis kopii.
            /// </summary>
            public string Opis { get; private set; }

            /// <summary>
            /// True means hand the copy to the Backup server when the cloud option is enabled.
            /// </summary>
            public bool PrzekazacKopieNaSerwerBackup { get; private set; }

            /// <summary>
            /// Określa czy należy dołączyć wersję sytemu INFRA do kopii.
            /// </summary>
            public bool DolaczSystemInfraDoKopii { get; private set; }

            /// <summary>
            /// Baza do kopii
            /// </summary>
            public BazaWSQLServer[] BazyDoKopii { get; private set; }

            /// <summary>
            /// Pobiera callback wywoływany pod koniec asynchronicznego wykonania kopii.
            /// </summary>
            public Wspolne.AkcjaAsynchronicznaCallback<DaneKopii> Callback { get; private set; }

            /// <summary>
            /// Jedyny konstruktor danych.
            /// </summary>
            /// <param name="rodzaj">Rodzaj kopii.</param>
            /// <param name="opis">Opis kopii.</param>
            /// <param name="przekazacKopieNaSerwerBackup">True - przekazac kopię na serwer backup, False - nie przekazywać kopii.</param>
            /// <param name="dolaczSystemInfraDoKopii">True - dołączyć do kopii informacje o systemie INFRA, False - nie dołączać informacji.</param>
            /// <param name="bazyDoKopii">Bazy do kopii.</param>
            /// <param name="callback">Callback wywoływany po zakończeniu asynchronicznego wykonania kopii.</param>
            public DaneDoWykonaniaKopiiAsynchronicznie(TRodzajKopii rodzaj, string opis, bool przekazacKopieNaSerwerBackup,
                bool dolaczSystemInfraDoKopii, BazaWSQLServer[] bazyDoKopii, Wspolne.AkcjaAsynchronicznaCallback<DaneKopii> callback)
            {
                Rodzaj = rodzaj;
                Opis = opis;
                PrzekazacKopieNaSerwerBackup = przekazacKopieNaSerwerBackup;
                DolaczSystemInfraDoKopii = dolaczSystemInfraDoKopii;
                BazyDoKopii = bazyDoKopii;
                Callback = callback;
            }
        }
    }
}
