/*
 * Keeps installed and pending versions of the system on disk, one subfolder per version in a
 * configured storage directory. Each folder is named with a one-letter state prefix followed by
 * the version number, and a version changes state by renaming its folder. Uploaded packages are
 * unpacked into a temporary folder and checked: the metadata is validated against an XSD, its RSA
 * signature is verified and the SHA1 hashes of its files are compared. A package that passes is
 * renamed into a pending folder. Installation locks the pending version and loads its update
 * library into a separate AppDomain to check and upgrade every database, then refreshes print data
 * and the SHWS services, promotes the version to current and archives the previous one, reporting
 * progress through a shared log. Konfiguruj must run before any method that touches the disk or
 * the database.
 */
using Infra.Bezpieczenstwo;
using LoginManagerService.ObslugaLicencji;
using LoginManagerService.SelfHostedWebServer;
using LoginManagerService.XML;
using LoginManagerService.XML.ListaZmian_1_0;
using LoginManagerService.XML.MetadaneAktualizacji_1_0;
using LoginManagerService.XML.MetadaneKopii_1_0;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using EUslugiSvc;
using InfraLauncherContracts;
using Infra.LoginManager;
using InfraAktualizacjaContracts;
using ZensaRex.BazyInfraSQL;
using LoginManagerService;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;
using LoginManagerService.ObslugaBaz;

namespace LoginManagerService.Aktualizacje
{
    /// <summary>
    /// Singleton reached through Instancja; the private constructor allows no other instance, so
    /// the progress log, the cached server versions and the install flag are shared by every
    /// caller.
    /// </summary>
    public class MenedzerWersji
    {
        public static readonly MenedzerWersji Instancja = new MenedzerWersji();
        /// <summary>
        /// Database access used to read update options, the options dictionary and database
        /// entries; it stays null until Konfiguruj is called.
        /// </summary>
        private Infra.Bazy.DostepBd baza;
        /// <summary>
        /// Root folder holding one subfolder per version, plus the tmp- and tmpdl- working folders,
        /// which CzyKatalogWersji never treats as versions.
        /// </summary>
        private string katalogPrzechowywaniaWersji;
        /// <summary>
        /// ZmienStatusKataloguWersji swaps only the first character of a folder name, so each of
        /// these four prefixes must stay exactly one character long.
        /// </summary>
        private const string prefixWersjaBiezaca = "b";
        private const string prefixWersjaOczekujaca = "o";
        private const string prefixWersjaZablokowana = "z";
        private const string prefixWersjaArchiwalna = "a";
        /// <summary>
        /// Log groups are public so other classes can log under the same update and maintenance
        /// headings.
        /// </summary>
        public const string GrupaLogAktualizacja = "Aktualizacja";
        public const string GrupaLogKonserwacja = "Konserwacja";
        /// <summary>
        /// Looked up at the top level of every version folder; reading a folder without it throws.
        /// </summary>
        private const string NazwaPlikuMetadanychAktualizacji = "Metadane.xml";
        /// <summary>
        /// Copy of the uploaded package, written into the version folder by ZapiszWersje and served
        /// back by DajPlikZipWersji.
        /// </summary>
        private const string NazwaPlikuZipWersji = "Wersja.zip";
        /// <summary>
        /// Built once in the constructor and reused to turn validated XmlDocuments into typed
        /// metadata and change-list objects.
        /// </summary>
        private XmlCreator<Aktualizacja> xmlCreatorAktualizacja;
        private XmlCreator<ListaZmian> xmlCreatorListaZmian;
        /// <summary>
        /// Replaced wholesale by PrzygotujLogPostepuInstalacji, so an enumerator taken earlier from
        /// DajLogPostepuInstalacji keeps reading the old instance.
        /// </summary>
        private LogPostepuInstalacjiAktualizacji logPostepuInstalacji;
        /// <summary>
        /// Program identifier sent with every query to the update web service.
        /// </summary>
        private const string IdProgramuNaSerwerzeInfra = "INFRA";
        /// <summary>
        /// Cached results of the last OdswiezDaneODostepnychWersjachNaSerwerze call; both are null
        /// before the first call and after a failed one.
        /// </summary>
        private EUslugiSvc.DaneWersjiData najnowszaWersjaInfraWS;
        private EUslugiSvc.DaneWersjiData najnowszaWersjaWgLicencjiInfraWS;
        /// <summary>
        /// True only while ZainstalujAktualizacje runs; CzyMoznaRozpoczacPobieranieAktualizacji
        /// reads it to refuse starting a download during an install.
        /// </summary>
        private bool trwaInstalacjaWersji = false;
        /// <summary>
        /// Public key in the RSA XML key format, used by WeryfikujPodpis to check the signature of
        /// every metadata file.
        /// </summary>
        private string KluczPublicznyPodpisuXMLWersji = "<RSAKeyValue><Modulus>qScsfUxKQsmfI3ROrS5AptvJJfowQUSa1HrTzobfbYZXY2ZOHLuG8Npyokrgc7Mdhp2M0IrRoDYddsJyCsqY6ipktgSI71KQCdiqR75a8uHWU+AMkvXC4Hzv10mZkbQA7IEC5KY0tATAjN5mN937nysFzp53Tgmbjek/VSuvyN0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        private XmlValidator xmlValidator = new XmlValidator();
        /// <summary>
        /// Supplies the random suffix that separates temporary folder names created in the same
        /// second.
        /// </summary>
        private Random random = new Random();
        /// <summary>
        /// ZapiszWersje holds this lock for its whole body, so only one upload at a time unpacks,
        /// checks and renames folders.
        /// </summary>
        private Object lockZapisWersji = new Object();

        private MenedzerWersji()
        {
            // The same creators and validator serve every later read, so the constructor must
            // finish before any metadata or change list is parsed.
            this.xmlCreatorAktualizacja = new XmlCreator<Aktualizacja>(false);
            this.xmlCreatorListaZmian = new XmlCreator<ListaZmian>(false);
            this.logPostepuInstalacji = new LogPostepuInstalacjiAktualizacji();
            this.logPostepuInstalacji.DodajWpis(new StatusInstalacji() { CzyZakonczona = true, CzyPowodzenie = true }); //wpis startowy, na wypadek odpytania o log postepu przed rozpoczeciem instalacji, aby nie blokowac enumeratora
        }

        /// <summary>
        /// Must be called before any other method that builds paths or reads options; until then
        /// the storage path is null and Path.Combine throws ArgumentNullException.
        /// </summary>
        public void Konfiguruj(string katalogPrzechowywaniaWersji, Infra.Bazy.DostepBd baza)
        {
            this.baza = baza;
            this.katalogPrzechowywaniaWersji = katalogPrzechowywaniaWersji;
        }

        /// <summary>
        /// Returns the highest-numbered folder with the current-version prefix, or null when none
        /// exists.
        /// </summary>
        public DaneWersji DajBiezacaWersjeSystemu()
        {
            return this.DajWersjeBiezaca();
        }

        /// <summary>
        /// Version of the executing assembly, which is this service, not the installed system
        /// version.
        /// </summary>
        public Version DajBiezacaWersjeLoginManager()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Passing null selects folders of every state, as long as their names parse as a prefix
        /// plus a version.
        /// </summary>
        public DaneWersji[] DajWszystkieWersjeSystemu()
        {
            return this.DajWersjeWszystkie(null);
        }

        /// <summary>
        /// The file name comes from the version's metadata and is resolved inside its folder; the
        /// whole file is read into memory and a missing file throws.
        /// </summary>
        public byte[] DajInstalatorLaunchera(DaneWersji dane)
        {
            string sciezkaPliku = Path.Combine(katalogPrzechowywaniaWersji, dane.Katalog, dane.Metadane.PlikInstalacyjnyLaunchera);
            return File.ReadAllBytes(sciezkaPliku);
        }

        /// <summary>
        /// Same pattern as DajInstalatorLaunchera, but for the system zip named in the metadata.
        /// </summary>
        public byte[] DajPlikZipSystemu(DaneWersji dane)
        {
            string sciezkaPliku = Path.Combine(katalogPrzechowywaniaWersji, dane.Katalog, dane.Metadane.PlikZipSystemu);
            return File.ReadAllBytes(sciezkaPliku);
        }

        /// <summary>
        /// Returns the package copy that ZapiszWersje stored next to the unpacked files.
        /// </summary>
        public byte[] DajPlikZipWersji(DaneWersji dane)
        {
            string sciezkaPliku = Path.Combine(katalogPrzechowywaniaWersji, dane.Katalog, NazwaPlikuZipWersji);
            return File.ReadAllBytes(sciezkaPliku);
        }

        /// <summary>
        /// Stores an uploaded package as the pending version: unpack, check, compare versions, copy
        /// the zip in, rename to the pending name, then remove other pending folders. Every failure
        /// before the rename deletes the temporary folder and throws ApplicationException.
        /// </summary>
        public void ZapiszWersje(byte[] plikZipAktualizacji)
        {
            lock (lockZapisWersji)
            {
                Debug.WriteLine(DateTime.Now.ToString() + " ZapiszWersje weszlo");

                // The timestamp plus a random number from 0 to 9998 gives the temporary folder a
                // name that is unlikely to clash between uploads.
                string czas = DateTime.Now.ToString("yyyyMMdd-hhmmss");
                int losowa = random.Next(9999);
                string katTymczasowy = "tmp-" + czas + "-" + losowa.ToString();
                string sciezkaKatTymczasowego = Path.Combine(katalogPrzechowywaniaWersji, katTymczasowy);

                try
                {
                    //Rozpakuj wersje
                    RozpakujPlikZip(plikZipAktualizacji, sciezkaKatTymczasowego);
                }
                catch (Exception ex)
                {
                    // Unpacking can fail halfway, so any partial folder is removed before the
                    // error is rethrown.
                    if (Directory.Exists(sciezkaKatTymczasowego))
                        UsunKatalog(sciezkaKatTymczasowego);
                    throw new ApplicationException("Aktualizacja nie może być rozpakowana", ex);
                }

                try
                {
                    //Sprawdź poprawność pliku wersji
                    SprawdzKompletnoscKataloguWersji(sciezkaKatTymczasowego);
                }
                catch (Exception ex)
                {
                    UsunKatalog(sciezkaKatTymczasowego);
                    throw new ApplicationException("Aktualizacja zawiera zepsute pliki, jest niekompletna lub wymaga nowszej wersji LoginManagera. Szczegóły: " + ex.Message, ex);
                }

                //Sprawdź wersję i jej status
                DaneWersji daneNowejWersji = this.OdczytajDaneWersjiZKatalogu(sciezkaKatTymczasowego);
                DaneWersji wersjaBiezaca = this.DajWersjeBiezaca();

                //Nie zezwalaj na wgranie pliku z wersja starsza niz aktualnie zainstalowana
                if ((wersjaBiezaca != null) && (wersjaBiezaca.WersjaAplikacji > daneNowejWersji.WersjaAplikacji))
                {
                    UsunKatalog(sciezkaKatTymczasowego);
                    throw new ApplicationException("Przesłana wersja jest starsza niż aktualnie zainstalowana.");
                }

                DaneWersji wersjaOczekujaca = this.DajWersjeOczekujaca();
                //Nie zezwalaj na wgranie pliku z wersja starsza niz aktualnie oczekujaca
                if ((wersjaOczekujaca != null) && (wersjaOczekujaca.WersjaAplikacji >= daneNowejWersji.WersjaAplikacji))
                {
                    UsunKatalog(sciezkaKatTymczasowego);
                    throw new ApplicationException("Ta wersja lub nowsza już oczekuje na instalacje.");
                }

                //Przenieś plik ZIP do katalogu
                File.WriteAllBytes(Path.Combine(sciezkaKatTymczasowego, NazwaPlikuZipWersji), plikZipAktualizacji);

                //Zmień nazwę tymczasowego katalogu na właściwą
                string katOczekujacej = "o" + daneNowejWersji.WersjaAplikacji.ToString();
                string sciezkaKatOczekujacej = Path.Combine(katalogPrzechowywaniaWersji, katOczekujacej);
                if (Directory.Exists(sciezkaKatOczekujacej))
                    UsunKatalog(sciezkaKatOczekujacej);
                Directory.Move(sciezkaKatTymczasowego, sciezkaKatOczekujacej);

                Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Zapisano nową wersję systemu: " + daneNowejWersji.WersjaAplikacji.ToString());

                //Po zapisaniu wersji i zmianie statusu, przeszukaj inne wersje oczekujace i usun je, jesli zostały na dysku
                try
                {
                    DaneWersji[] wersjeOczekujace = this.DajWersjeWszystkie(prefixWersjaOczekujaca);
                    foreach (DaneWersji dw in wersjeOczekujace)
                    {
                        // Only the folder of the version just saved is kept; every other pending
                        // version is deleted.
                        if (dw.WersjaAplikacji != daneNowejWersji.WersjaAplikacji)
                        {
                            string sciezka = Path.Combine(katalogPrzechowywaniaWersji, dw.Katalog);
                            UsunKatalog(sciezka);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Instancja.LogujOstrzezenie(GrupaLogAktualizacja, "Nie udało się usunąć poprzednich wersji oczekujących: " + ex.Message);
                }

                Debug.WriteLine(DateTime.Now.ToString() + " ZapiszWersje wychodzi");
            }
        }

        /// <summary>
        /// Returns the pending version only when no current version exists or the pending one is
        /// strictly newer, so with current 2.0 and pending 2.0 the result is null.
        /// </summary>
        public DaneWersji CzyOczekujeNowaWersja()
        {
            DaneWersji wersjaOczekujaca = this.DajWersjeOczekujaca();
            if (wersjaOczekujaca != null)
            {
                DaneWersji wersjaBiezaca = this.DajWersjeBiezaca();
                if (wersjaBiezaca != null)
                {
                    if (wersjaBiezaca.WersjaAplikacji < wersjaOczekujaca.WersjaAplikacji)
                        return wersjaOczekujaca;
                    else
                        return null;
                }
                else
                {
                    return wersjaOczekujaca;
                }
            }
            else
                return null;
        }

        /// <summary>
        /// Returns null when the metadata names no change-list file or the file is missing, and
        /// throws ArgumentException when the file fails XSD validation.
        /// </summary>
        public ListaZmian OdczytajListeZmian(DaneWersji daneWersji)
        {
            ListaZmian wynik = null;

            // A change list is optional in a package, so its absence is not an error here or in
            // SprawdzKompletnoscKataloguWersji, which calls this method as a check.
            if (!string.IsNullOrEmpty(daneWersji.Metadane.PlikListyZmian))
            {
                string sciezkaPliku = Path.Combine(katalogPrzechowywaniaWersji, daneWersji.Katalog, daneWersji.Metadane.PlikListyZmian);
                if (File.Exists(sciezkaPliku))
                {
                    XmlDocument xmlList = new XmlDocument();
                    xmlList.Load(sciezkaPliku);
                    string[] bledyWalidacji = xmlValidator.Validate(xmlList, "ListaZmian_1-0.xsd");
                    if (bledyWalidacji.Length > 0)
                    {
                        throw new ArgumentException("Błędy walidacji pliku listy zmian: " + String.Join("|", bledyWalidacji));
                    }

                    wynik = xmlCreatorListaZmian.Create(xmlList);
                }
            }

            return wynik;
        }

        /// <summary>
        /// Builds a plain-text change log from the parsed list, with the newest version first and
        /// each change written as a dash line. A null list gives an empty string.
        /// </summary>
        public string DajOpisListyZmianFormatTxt(ListaZmian listaZmian, Version wersjaOd, Version wersjaDo, string[] filtrModuly)
        {
            string wynik = string.Empty;

            if (listaZmian != null)
            {
                // The module filter works at two levels: a version is kept if any of its changes
                // matches, then only its matching changes are listed. A null or empty filter keeps
                // everything, and Version.Parse throws on a malformed version attribute.
                KeyValuePair<Version, string[]>[] wersje = listaZmian.Wersja.Where(wersjaZmiana => (
                                filtrModuly == null || filtrModuly.Length == 0 || wersjaZmiana.Zmiana.Any(z => filtrModuly.Contains(z.modul))
                            ))
                            .Select(wersjaZmiana => new KeyValuePair<Version, string[]>(
                                Version.Parse(wersjaZmiana.wersja),
                                wersjaZmiana.Zmiana.Where(z => filtrModuly == null || filtrModuly.Length == 0 || filtrModuly.Contains(z.modul)).Select(z => "Moduł " + z.modul + ": " + z.Value).ToArray())
                                ).ToArray()
                            .Where(wersja => (wersjaOd == null || wersja.Key >= wersjaOd) && (wersjaDo == null || wersja.Key <= wersjaDo))
                            .OrderByDescending(wersja => wersja.Key).ToArray();
                         
                StringBuilder sb = new StringBuilder();

                foreach (KeyValuePair<Version, string[]> wersja in wersje)
                {
                    // Puts a blank line between version blocks, but not before the first one.
                    if (sb.Length > 0)
                        sb.AppendLine();
                    sb.AppendLine(wersja.Key.ToString());
                    foreach (string zmiana in wersja.Value)
                    {
                        sb.AppendLine("- " + zmiana);
                    }
                }

                wynik = sb.ToString();
            }

            return wynik;
        }

        /// <summary>
        /// Starts a fresh, empty log for the next installation.
        /// </summary>
        public void PrzygotujLogPostepuInstalacji()
        {
            this.logPostepuInstalacji = new LogPostepuInstalacjiAktualizacji();
        }

        /// <summary>
        /// Marks the log as finished and failed at 100 percent, so anyone polling the log sees the
        /// end of an install that never started.
        /// </summary>
        public void AnulujLogPostepuInstalacji(string wiadomosc)
        {
            WpiszLogPostepuInstalacji(false, true, 100, wiadomosc);
        }

        /// <summary>
        /// Only builds the handler for the library path named in the metadata; the caller must load
        /// it with ZaladujBibliotekeWNowymAppDomain and later release it with UsunAppDomain.
        /// </summary>
        public AktualizacjaSystemuDllObsluga DajObslugeBibliotekiAktualizacji(DaneWersji daneWersji)
        {
            string sciezkaPliku = Path.Combine(katalogPrzechowywaniaWersji, daneWersji.Katalog, daneWersji.Metadane.PlikDllAktualizacji);
            var aktualizacjaDllObsluga = new AktualizacjaSystemuDllObsluga(sciezkaPliku);
            return aktualizacjaDllObsluga;
        }

        /// <summary>
        /// Installs a pending version in stages, reporting progress at set milestones. Any
        /// exception writes a failed entry, unloads the library and renames the folder back to
        /// pending before it is rethrown.
        /// </summary>
        public void ZainstalujAktualizacje(DaneWersji daneWersji)
        {
            // Set before any work and reset in the outer finally, so downloads stay blocked for
            // the whole install, whether it succeeds or fails.
            trwaInstalacjaWersji = true;

            try
            {
                Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Rozpoczęto instalacje nowej wersji systemu");
                // Progress goes from 0 to 10 after the checks, 40 after the backup, 70 after the
                // databases, 80 after the print data, 95 after the SHWS step and 100 at the end.
                int procentOperacji = 0;
                const int procentPoSprawdzeniu = 10;
                const int procentPoKopii = 40;
                const int procentPoBazach = 70;
                const int procentPoWydrukach = 80;
                const int procentPoSHWS = 95;

                const int procentPoAktualizacji = 100;
                AktualizacjaSystemuDllObsluga aktualizacjaBiblioteka = null;
                try
                {
                    // The constructor's seed entry is already finished, so the warning appears
                    // only if a previous install left its log open.
                    if (logPostepuInstalacji.DajLiczbeWpisow() > 0)
                    {
                        Trace.WriteLine("UWAGA: LogPostepuInstalacji nie został wyczyszczony przed uruchomieniem metody ZainstalujAktualizacje");
                        if (!logPostepuInstalacji.CzyZakonczony())
                            Log.Instancja.LogujOstrzezenie(GrupaLogAktualizacja, "Nieznany błąd - log postepu instalacji nie zostal zakończony");
                        PrzygotujLogPostepuInstalacji();
                    }

                    // Renaming to the locked prefix takes the version out of both the pending and
                    // current lists while it is being installed.
                    this.ZmienStatusWersji(daneWersji, StanWersji.Zablokowana);

                    WpiszLogPostepuInstalacji(false, false, procentOperacji, "Sprawdzanie warunków wstępnych do instalacji");

                    // The hashes are checked before the update library is loaded, so a library
                    // changed on disk never runs.
                    try
                    {
                        SprawdzSkrotySHAPlikow(daneWersji);
                    }
                    catch (Exception ex)
                    {
                        // The inner error is wrapped so the progress log reports the package as
                        // damaged.
                        throw new InvalidOperationException("Plik wersji uszkodzony: " + ex.Message);
                    }

                    // The library runs in its own AppDomain, and every exit path below must call
                    // UsunAppDomain.
                    aktualizacjaBiblioteka = this.DajObslugeBibliotekiAktualizacji(daneWersji);
                    aktualizacjaBiblioteka.ZaladujBibliotekeWNowymAppDomain();
                    var aktualizacjaObiekt = aktualizacjaBiblioteka.ObiektAktualizacji;

                    // A null object means the library contains no class that handles updates.
                    if (aktualizacjaObiekt == null)
                    {
                        aktualizacjaBiblioteka.UsunAppDomain();
                        throw new InvalidOperationException("Pakiet aktualizacji niekompletny - nie odnaleziono klasy obsługującej aktualizacje");
                    }

                    // The update library itself decides whether this service version can install
                    // it.
                    if (!aktualizacjaObiekt.CzyWersjaLoginManagerWspierana(DajBiezacaWersjeLoginManager()))
                    {
                        aktualizacjaBiblioteka.UsunAppDomain();
                        throw new InvalidOperationException("Pakiet aktualizacji nie może być zainstalowany, ponieważ posiadana wersja LoginManagera nie jest obsługiwana: " + DajBiezacaWersjeLoginManager().ToString());
                    }

                    Version wersjaBazyAktualizacji = aktualizacjaObiekt.DajWersjeBazy();

                    // Database sources are grouped into BazaWSQLServer entries, and only the first
                    // source of each entry provides the connection string used below.
                    ObslugaBaz.ZrodloBazy[] zrodlaBaz = ObslugaBaz.MenedzerBazDanych.Instancja.DajZrodloBazyZeSlownikaBazDanych();
                    BazaWSQLServer[] bazyDanychAktualizacji = ObslugaBaz.MenedzerBazDanych.Instancja.AgregujZrodlaBazDanych(zrodlaBaz);
                    for (int i = 0; i < bazyDanychAktualizacji.Length; i++)
                    {
                        BazaWSQLServer bdd = bazyDanychAktualizacji[i];
                        ObslugaBaz.ZrodloBazy zrodloBazy = bdd.Zrodla[0];
                        Version wersjaBazyDanych = ObslugaBaz.MenedzerBazDanych.Instancja.DajWersjeBazy(zrodloBazy.ConnectionString);
                        // All databases are checked before any backup or change, so one database
                        // newer than the library aborts the install without touching the others. A
                        // database that is equal or older passes.
                        if (wersjaBazyDanych > wersjaBazyAktualizacji)
                        {
                            Log.Instancja.LogujBlad(MenedzerWersji.GrupaLogAktualizacja, "Nie można dokonać aktualizacji ponieważ wczytywana aktualizacja pracuje na starszej wersji bazy niż baza danych obsługiwana przez program. Baza danych: " + bdd.DataSource + " \\ " + bdd.InitialCatalog + " ma wersję: " + wersjaBazyDanych + ", wersja aktualizacji " + wersjaBazyAktualizacji);
                            aktualizacjaBiblioteka.UsunAppDomain();
                            throw new InvalidOperationException("Pakiet aktualizacji nie może być zainstalowany, ponieważ pracuje na starszej wersji bazy danych niż posiadana. Należy zainstalować bieżącą wersję systemu.");
                        }
                    }

                    procentOperacji = procentPoSprawdzeniu;

                    //robimy kopie (opcjonalnie)
                    OpcjeAktualizacji opcjeAktualizacji = OpcjeAktualizacji.OdczytajOpcjeZBazy(baza);

                    DaneKopii kopieTworzeneDlaBaz = null;
                    if (opcjeAktualizacji.CzyKopia)
                    {
                        WpiszLogPostepuInstalacji(false, false, procentOperacji, "Wykonywanie kopii bazy danych");
                        //interfejs do sprawdzania z aktualizacji niestety musi byc zwalniany
                        aktualizacjaObiekt = null;
                        aktualizacjaBiblioteka.UsunAppDomain();

                        Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Wykonywanie kopii bazy danych");
                        // The backup runs while the library's AppDomain is unloaded, and the
                        // library is reloaded below into a fresh AppDomain.
                        kopieTworzeneDlaBaz = MenedzerKopii.Instancja.WykonajKopie(TRodzajKopii.Automatyczna, "Automatyczna kopia przy instalacji wersji: " + daneWersji.WersjaAplikacji, false);
                        // A null result means the backup failed; the outer catch then puts the
                        // version back to pending.
                        if (kopieTworzeneDlaBaz == null)
                            throw new InvalidOperationException("Nie udało się stworzyć kopii bazy danych. Więcej informacji znajduje się w logu.");

                        aktualizacjaBiblioteka.ZaladujBibliotekeWNowymAppDomain();
                        //wczytaj ponownie interfejs do aktualizacji
                        aktualizacjaObiekt = aktualizacjaBiblioteka.ObiektAktualizacji;
                    }
                    else
                    {
                        Log.Instancja.LogujOstrzezenie(MenedzerWersji.GrupaLogAktualizacja, "Aktualnie ustawione opcje nie pozwalają na utworzenie kopii baz danych przed instalacją nowej wersji systemu.");
                    }
                    procentOperacji = procentPoKopii;

                    //zmieniamy bazy (jeżeli kopia nie powiedzie się w zaktualizowanym systemie to będziemy z niej przywracać, na starym nie przywrócimy, starego obiektu DB pewnie nie odmarshallujemy)
                    int ilośćBaz = bazyDanychAktualizacji.Length;
                    int procentOperacjiAktualizacjiBazy = procentPoBazach;
                    // Each database gets an equal share of the 40 to 70 range, truncated to an
                    // integer: 3 databases give 10 each, and 7 give 4 each (30/7 = 4.28).
                    int procentNaBazę = Math.Max(0, (int)((float)(procentOperacjiAktualizacjiBazy - procentOperacji) / ilośćBaz));

                    List<BazaWSQLServer> zaktualizowaneBazy = new List<BazaWSQLServer>();
                    try
                    {
                        for (int i = 0; i < bazyDanychAktualizacji.Length; i++)
                        {
                            string opisOperacji = (bazyDanychAktualizacji.Length == 1 ? "Aktualizacja baz danych" : "Aktualizacja baz danych (" + (i + 1) + " z " + bazyDanychAktualizacji.Length + ")");
                            WpiszLogPostepuInstalacji(false, false, procentOperacji, opisOperacji);
                            BazaWSQLServer bdd = bazyDanychAktualizacji[i];

                            // A database is added to the list before its upgrade, so the one that
                            // fails is also restored from the backup.
                            zaktualizowaneBazy.Add(bdd);

                            ObslugaBaz.ZrodloBazy zrodloBazy = bdd.Zrodla[0];
                            String opisBazyDoLogu = bdd.DataSource + " \\ " + bdd.InitialCatalog;
                            // The overload either upgrades the schema or, when the versions are
                            // equal, only reloads the install data.
                            this.AktualizujBazeDanych(aktualizacjaObiekt, zrodloBazy.ConnectionString, opisBazyDoLogu);
                            procentOperacji += procentNaBazę;
                        }

                        aktualizacjaBiblioteka.UsunAppDomain();
                    }
                    catch (Exception ex)
                    {
                        aktualizacjaBiblioteka.UsunAppDomain();
                        Log.Instancja.LogujBlad(GrupaLogAktualizacja, "Wystąpił błąd przy zmianie struktur bazy: " + ex.Message);
                        //jeżeli mamy kopię to przywracamy bazę to tej kopii tylko tę bazę (na innych bazach nie było operacji aktualizacji)
                        //musi być tak zrobione i ewentualne błędy przy przywracaniu nie mogą powodować pominięcia DLL przywracającej
                        if (kopieTworzeneDlaBaz != null)
                        {
                            for (int i = 0; i < zaktualizowaneBazy.Count; i++)
                            {
                                // Only databases in zaktualizowaneBazy are restored; a failed
                                // restore is logged and the loop moves on to the next one.
                                string opisOperacji = (zaktualizowaneBazy.Count == 1 ? "Wystąpił błąd - przywracanie baz danych z kopii" : "Wystąpił błąd - przywracanie baz danych z kopii (" + (i + 1) + " z " + zaktualizowaneBazy.Count + ")");
                                WpiszLogPostepuInstalacji(false, false, procentOperacji, opisOperacji);
                                ObslugaBaz.ZrodloBazy zrodloBazy = zaktualizowaneBazy[i].Zrodla[0];
                                if (!MenedzerKopii.Instancja.PrzywrocBazeZKopii(kopieTworzeneDlaBaz, zrodloBazy.Typ, zrodloBazy.Id))
                                    Log.Instancja.LogujOstrzezenie(GrupaLogAktualizacja, "Nie udało się przywrócić bazy z kopii: " + zrodloBazy.Typ + ", " + zrodloBazy.Id);
                            }
                        }
                        else
                        {
                            Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Bazy danych nie zostaną przywrócone z kopii ponieważ kopia nie została wykonana.");
                        }

                        // Rethrows into the outer catch, which logs the failure and puts the
                        // version back to pending.
                        throw;
                    }

                    procentOperacji = procentPoBazach;
                    procentOperacjiAktualizacjiBazy = procentPoWydrukach;
                    // The print stage splits the 70 to 80 range the same way, so 2 databases move
                    // progress by 5 each.
                    procentNaBazę = Math.Max(0, (int)((float)(procentOperacjiAktualizacjiBazy - procentOperacji) / ilośćBaz));

                    //wczytaj dane o wydrukach
                    if (daneWersji.Metadane.PlikWydrukow != null)
                    {
                        Wydruki daneWydrukow = new Wydruki();
                        for (int i = 0; i < bazyDanychAktualizacji.Length; i++)
                        {
                            string opisOperacji = (bazyDanychAktualizacji.Length == 1 ? "Wczytywanie danych o wydrukach" : "Wczytywanie danych o wydrukach (" + (i + 1) + " z " + bazyDanychAktualizacji.Length + ")");
                            WpiszLogPostepuInstalacji(false, false, procentOperacji, opisOperacji);

                            ObslugaBaz.ZrodloBazy zrodloBazy = bazyDanychAktualizacji[i].Zrodla[0];

                            try
                            {
                                daneWydrukow.WczytajDaneOWydrukach(zrodloBazy.ConnectionString, Path.Combine(katalogPrzechowywaniaWersji, daneWersji.Katalog, daneWersji.Metadane.PlikWydrukow));
                            }
                            catch (Exception ex)
                            {
                                Log.Instancja.LogujBlad(GrupaLogAktualizacja, "Nie udało się wczytać danych o wydrukach, connection string: " + zrodloBazy.ConnectionString + " błąd: " + ex.ToString());
                                throw;
                            }
                            procentOperacji += procentNaBazę;
                        }
                    }
                    else
                    {
                        Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Pomijanie wczytania danych o wydrukach ponieważ nie ma ich w pakiecie aktualizacji");
                    }

                    procentOperacji = procentPoWydrukach;
                    WpiszLogPostepuInstalacji(false, false, procentOperacji, "Aktualizacja usług SHWS");

                    try
                    {
                        // The services are stopped, their folder is emptied and the system zip is
                        // unpacked there; any failure is only a warning and the install goes on.
                        MenedzerSHWebServer.Instancja.ZatrzymajSHWS();

                        MenedzerSHWebServer.Instancja.WyczyscKatalogSHWS();
                        string plikRarSHWS = Path.Combine(katalogPrzechowywaniaWersji, daneWersji.Katalog, daneWersji.Metadane.PlikZipSystemu);
                        MenedzerSHWebServer.Instancja.WypakujSHWS(plikRarSHWS);
                    }
                    catch (Exception ex)
                    {
                        Log.Instancja.LogujOstrzezenie(GrupaLogAktualizacja, "Nie udało się zatrzymać usług SHWS. Usługi nadal pracują, ale w nieaktualnej wersji. Błąd: " + ex.Message);
                    }

                    try
                    {
                        //start usług SHWS
                        if (CntrlOptions.DajSlownik(baza).CzySHWSWlaczone() == true && MenedzerSHWebServer.Instancja.CzyUruchomionoSHWS == false)
                            MenedzerSHWebServer.Instancja.UruchomSHWS();
                    }
                    catch (Exception ex)
                    {
                        Log.Instancja.LogujOstrzezenie(GrupaLogAktualizacja, "Nie udało się uruchomić usług SHWS. Błąd: " + ex.Message);
                    }

                    procentOperacji = procentPoSHWS;
                    WpiszLogPostepuInstalacji(false, false, procentOperacji, "Kończenie instalacji");

                    // Read before the promotion, because afterwards DajWersjeBiezaca would return
                    // the new version instead of the old one.
                    DaneWersji wersjaPoprzednia = this.DajWersjeBiezaca();

                    this.ZmienStatusWersji(daneWersji, StanWersji.Biezaca);
                    if (wersjaPoprzednia != null)
                    {
                        try
                        {
                            // A failure to archive the previous version is logged but does not
                            // fail an install that is otherwise complete.
                            this.ZmienStatusWersji(wersjaPoprzednia, StanWersji.Archiwalna);
                        }
                        catch (Exception ex)
                        {
                            Log.Instancja.LogujOstrzezenie(GrupaLogAktualizacja, "Nie udało się przenieść wersji: " + wersjaPoprzednia.WersjaAplikacji + " do archiwum: " + ex.Message);
                        }
                    }
                    
                    procentOperacji = procentPoAktualizacji;

                    try
                    {
                        // Pruning errors are ignored so they cannot turn a successful install into
                        // a failure.
                        this.UsunNadmiarWersjiArchiwalnych();
                    }
                    catch
                    { }

                    Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Pomyślnie zainstalowano wersję: " + daneWersji.WersjaAplikacji + " z dnia: " + daneWersji.Metadane.DataWersji.ToShortDateString());
                    WpiszLogPostepuInstalacji(true, true, procentOperacji, "Instalacja zakończona sukcesem");
                }
                catch (Exception ex)
                {
                    // The failure entry carries the last milestone reached, so the reported
                    // percentage shows how far the install got.
                    WpiszLogPostepuInstalacji(false, true, procentOperacji, "Wystąpił błąd w trakcie instalacji aktualizacji: " + ex.Message + ". Więcej informacji znajduje się w logu.");
                    // The null check covers failures that happen before the library handler was
                    // created.
                    aktualizacjaBiblioteka?.UsunAppDomain();
                    // Whatever state the folder reached, such as locked, it is renamed back to
                    // pending so the install can be retried.
                    if (daneWersji.StanWersji != StanWersji.Oczekujaca)
                        this.ZmienStatusWersji(daneWersji, StanWersji.Oczekujaca);
                    throw;
                }
            }
            finally
            {
                trwaInstalacjaWersji = false;
            }
        }

        /// <summary>
        /// The enumerator is bound to the log instance present at call time; after
        /// PrzygotujLogPostepuInstalacji a caller must request a new one.
        /// </summary>
        public IEnumerator<StatusInstalacji> DajLogPostepuInstalacji()
        {
            return this.logPostepuInstalacji.GetEnumerator();
        }

        /// <summary>
        /// Returns true when the database is older than the current version's library and false
        /// when they are equal or no version is installed. It throws for an unknown id or a
        /// database newer than the library.
        /// </summary>
        public bool CzyBazaWymagaAktualizacji(string idBazyZeSlownika)
        {
            DaneWersji wersjaBiezaca = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();

            if (wersjaBiezaca != null)
            {
                var aktualizacjaBiblioteka = MenedzerWersji.Instancja.DajObslugeBibliotekiAktualizacji(wersjaBiezaca);
                try
                {
                    // The library is loaded only to read its database version, and the finally
                    // block always unloads it.
                    aktualizacjaBiblioteka.ZaladujBibliotekeWNowymAppDomain();
                    Version wersjaBazyAktualizacji = aktualizacjaBiblioteka.ObiektAktualizacji.DajWersjeBazy();

                    //szukamy connection string
                    Baza bazySWP = Baza.SzukajBaza(idBazyZeSlownika, baza);
                    if (bazySWP == null)
                        throw new ArgumentException("Nie odnaleziono bazy: " + idBazyZeSlownika);

                    Version wersjaBazyDanych = ObslugaBaz.MenedzerBazDanych.Instancja.DajWersjeBazy(bazySWP.connectionString);
                    if (wersjaBazyDanych < wersjaBazyAktualizacji)
                    {
                        return true;
                    }
                    else if (wersjaBazyDanych == wersjaBazyAktualizacji)
                    {
                        return false;
                    }
                    else
                    {
                        throw new InvalidOperationException("Wskazana baza danych jest w nowszej wersji niż wspierana przez zainstalowaną wersję systemu INFRA.");
                    }
                }
                finally
                {
                    aktualizacjaBiblioteka.UsunAppDomain();
                }
            }
            else
                return false;
        }

        /// <summary>
        /// Upgrades one database from the dictionary when CzyBazaWymagaAktualizacji says it is
        /// needed, with an optional backup of just that database that is restored if the upgrade
        /// fails.
        /// </summary>
        public void AktualizujBazeDanych(string idBazyZeSlownika, bool czyKopia)
        {
            if (CzyBazaWymagaAktualizacji(idBazyZeSlownika))
            {
                DaneWersji wersjaBiezaca = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();

                if (wersjaBiezaca != null)
                {
                    //szukamy connection string
                    Baza bazaSWP = Baza.SzukajBaza(idBazyZeSlownika, baza);
                    if (bazaSWP == null)
                        throw new ArgumentException("Nie odnaleziono bazy: " + idBazyZeSlownika);

                    Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Otrzymano żądanie aktualizacji bazy danych: " + bazaSWP.id);

                    ObslugaBaz.DaneKopii dk = null;
                    ObslugaBaz.BazaWSQLServer[] bazyDanychAktualizacji = null;
                    if (czyKopia)
                    {
                        Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Wykonywanie kopii bazy danych");
                        //tworzymy kopie
                        ObslugaBaz.ZrodloBazy zrodloBazy = ObslugaBaz.MenedzerBazDanych.Instancja.DajZrodloBazyZeSlownikaBazDanych().FirstOrDefault(b => String.Equals(b.Id, idBazyZeSlownika, StringComparison.CurrentCultureIgnoreCase));
                        bazyDanychAktualizacji = ObslugaBaz.MenedzerBazDanych.Instancja.AgregujZrodlaBazDanych(new ObslugaBaz.ZrodloBazy[] { zrodloBazy });

                        dk = MenedzerKopii.Instancja.WykonajKopie(TRodzajKopii.Automatyczna, "Automatyczna kopia przy aktualizacji bazy danych: " + idBazyZeSlownika, false, true, bazyDanychAktualizacji);
                        // A null backup stops the request before the library is loaded.
                        if (dk == null)
                            throw new InvalidOperationException("Nie udało się stworzyć kopii bazy danych. Więcej informacji znajduje się w logu.");
                    }

                    //zmieniamy bazy (jeżeli kopia nie powiedzie się w zaktualizowanym systemie to będziemy z niej przywracać, na starym nie przywrócimy, starego obiektu DB pewnie nie odmarshallujemy)                        
                    var aktualizacjaBiblioteka = MenedzerWersji.Instancja.DajObslugeBibliotekiAktualizacji(wersjaBiezaca);
                    try
                    {
                        aktualizacjaBiblioteka.ZaladujBibliotekeWNowymAppDomain();
                        var aktualizacjaObiekt = aktualizacjaBiblioteka.ObiektAktualizacji;

                        Version wersjaBazyAktualizacji = aktualizacjaObiekt.DajWersjeBazy();

                        String opisBazyDoLogu = bazaSWP.id + " - " + bazaSWP.description;
                        // The shared overload compares the versions again and either upgrades or
                        // reloads install data.
                        this.AktualizujBazeDanych(aktualizacjaObiekt, bazaSWP.connectionString, opisBazyDoLogu);
                    }
                    catch (Exception ex)
                    {
                        aktualizacjaBiblioteka.UsunAppDomain();
                        Log.Instancja.LogujBlad(GrupaLogAktualizacja, "Wystąpił błąd przy zmianie struktur bazy: " + ex.Message);
                        if (dk != null)
                        {
                            // The restore uses the first source of the single aggregated entry
                            // built for the backup.
                            ObslugaBaz.ZrodloBazy zrodloBazy = bazyDanychAktualizacji[0].Zrodla[0];
                            if (!MenedzerKopii.Instancja.PrzywrocBazeZKopii(dk, zrodloBazy.Typ, zrodloBazy.Id))
                                Log.Instancja.LogujOstrzezenie(GrupaLogAktualizacja, "Nie udało się przywrócić bazy z kopii: " + zrodloBazy.Typ + ", " + zrodloBazy.Id);
                        }
                        else
                        {
                            Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Bazy danych nie zostaną przywrócone z kopii ponieważ kopia nie została wykonana.");
                        }

                        throw;
                    }
                    finally
                    {
                        // The AppDomain is released on every path, including after a successful
                        // upgrade.
                        aktualizacjaBiblioteka.UsunAppDomain();
                    }

                }
                else
                    throw new InvalidOperationException("Nie zainstalowano żadnej wersji systemu INFRA");
            }
        }

        /// <summary>
        /// Loads print data from the current version's print file into one database from the
        /// dictionary. It logs and returns when the package has no print file, and throws when no
        /// version is installed or the id is unknown.
        /// </summary>
        public void WczytajDaneOWydrukach(string idBazyZeSlownika)
        {
            DaneWersji wersjaBiezaca = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();

            if (wersjaBiezaca != null)
            {
                if (wersjaBiezaca.Metadane.PlikWydrukow != null)
                {
                    //szukamy connection string
                    Baza bazaSWP = Baza.SzukajBaza(idBazyZeSlownika, baza);
                    if (bazaSWP == null)
                        throw new ArgumentException("Nie odnaleziono bazy: " + idBazyZeSlownika);

                    Wydruki daneWydrukow = new Wydruki();
                    try
                    {
                        daneWydrukow.WczytajDaneOWydrukach(bazaSWP.connectionString, Path.Combine(katalogPrzechowywaniaWersji, wersjaBiezaca.Katalog, wersjaBiezaca.Metadane.PlikWydrukow));
                    }
                    catch (Exception ex)
                    {
                        // The full exception text is logged together with the connection string
                        // before rethrowing, so the caller still sees the failure.
                        Log.Instancja.LogujBlad(GrupaLogAktualizacja, "Nie udało się wczytać danych o wydrukach, connection string: " + bazaSWP.connectionString + " błąd: " + ex.ToString());
                        throw;
                    }
                }
                else
                {
                    Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Pomijanie wczytania danych o wydrukach ponieważ nie ma ich w pakiecie aktualizacji");
                    return;
                }
            }
            else
                throw new InvalidOperationException("Nie zainstalowano żadnej wersji systemu INFRA");
        }

        /// <summary>
        /// Compares the database version with the library's target version: an older database gets
        /// AktualizujBaze, an equal one gets only WczytajDaneInstalacyjne, and a newer one throws.
        /// For example, database 5.2 with library 5.3 is upgraded, while 5.3 with 5.3 only has its
        /// install data reloaded.
        /// </summary>
        public void AktualizujBazeDanych(IAktualizacjaSystemu bibliotekaAktualizacji, string connectionString, string opisBazyDoLogu)
        {
            Version wersjaBazyAktualizacji = bibliotekaAktualizacji.DajWersjeBazy();
            Version wersjaBazyDanych = ObslugaBaz.MenedzerBazDanych.Instancja.DajWersjeBazy(connectionString);

            if (wersjaBazyDanych < wersjaBazyAktualizacji)
            {
                Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Zmiana struktur bazy: " + opisBazyDoLogu + " z wersji " + wersjaBazyDanych + " do wersji " + wersjaBazyAktualizacji);
                bibliotekaAktualizacji.AktualizujBaze(connectionString);
            }
            else if (wersjaBazyDanych == wersjaBazyAktualizacji)
            {
                Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Baza: " + opisBazyDoLogu + " nie wymaga zmiany struktur, wersja bazy " + wersjaBazyDanych + " wersja po aktualizacji: " + wersjaBazyAktualizacji);
                Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Wczytywanie danych instalacyjnych: " + opisBazyDoLogu);
                bibliotekaAktualizacji.WczytajDaneInstalacyjne(connectionString);
            }
            else
            {
                throw new InvalidOperationException("Nie można zaktualizować bazy danych. Wskazana baza danych jest w nowszej wersji niż wspierana przez zainstalowaną wersję systemu INFRA.");
            }
        }

        /// <summary>
        /// Asks the web service for the newest version and for the newest version allowed by the
        /// license date, and caches both. A missing license or installed version is sent as null.
        /// </summary>
        public void OdswiezDaneODostepnychWersjachNaSerwerze()
        {
            EUslugiLogSoapClient ws = new EUslugiLogSoapClient();
            var licencja = MenedzerLicencji.Instanacja(LoginManagerService._baza).DajLicencjeInfra();
            string idLicencjiInfra = null;
            if (licencja != null)
                idLicencjiInfra = licencja.IdLicencji;

            DaneWersji bieżacaWersja = DajBiezacaWersjeSystemu();
            string wersjaKlienta = null;
            if (bieżacaWersja != null)
            {
                wersjaKlienta = bieżacaWersja.WersjaAplikacji.ToString();
            }

            DateTime? instalowacAutomatycznieDo = MenedzerLicencji.Instanacja(LoginManagerService._baza).InstalowanieAktualizacjiDostepneDoDnia();


            try
            {
                najnowszaWersjaInfraWS = ws.DajNajnowszaWersjeZData(IdProgramuNaSerwerzeInfra, idLicencjiInfra, wersjaKlienta);
                // The second query runs only when the license gives a final date for installing
                // updates; otherwise that cache is cleared.
                if (instalowacAutomatycznieDo.HasValue)
                {
                    najnowszaWersjaWgLicencjiInfraWS = ws.DajNajnowszaWersjeDoDaty(IdProgramuNaSerwerzeInfra, instalowacAutomatycznieDo.Value, idLicencjiInfra, wersjaKlienta);
                }
                else
                {
                    najnowszaWersjaWgLicencjiInfraWS = null;
                }
                // The client is closed on success and aborted in the catch, and any error clears
                // both caches.
                ws.Close();
            }
            catch (Exception ex)
            {
                ws.Abort();
                Log.Instancja.LogujBlad(GrupaLogAktualizacja, "Nie udało się pobrac danych o najnowszej wersji systemu z serwera: " + ex.Message);
                najnowszaWersjaInfraWS = null;
                najnowszaWersjaWgLicencjiInfraWS = null;
            }
        }

        /// <summary>
        /// Returns the last cached answer, which is null until a refresh succeeds.
        /// </summary>
        public EUslugiSvc.DaneWersjiData DajDaneNajnowszejWersjiNaSerwerze()
        {
            return najnowszaWersjaInfraWS;
        }

        /// <summary>
        /// Null when the license has no update date or the last refresh failed.
        /// </summary>
        public EUslugiSvc.DaneWersjiData DajDaneNajnowszejDostepnejWgLicencjiWersjiNaSerwerze()
        {
            return najnowszaWersjaWgLicencjiInfraWS;
        }

        /// <summary>
        /// Applies the same version rules as ZapiszWersje and a license date check, then starts a
        /// background download and returns without waiting; progress is read through
        /// DajStanPobieraniaWersji.
        /// </summary>
        public void RozpocznijPobieranieWersjiZSerweraIZapiszJakoOczekujaca(Version wersja, DateTime dataWersji, string urlWersji)
        {
            DaneWersji wersjaBiezaca = this.DajWersjeBiezaca();
            if ((wersjaBiezaca != null) && (wersjaBiezaca.WersjaAplikacji > wersja))
            {
                throw new ApplicationException("Wersja nie zostanie pobrana, poniewąż jest starsza niż aktualnie zainstalowana.");
            }

            DaneWersji wersjaOczekujaca = this.DajWersjeOczekujaca();
            if ((wersjaOczekujaca != null) && (wersjaOczekujaca.WersjaAplikacji >= wersja))
            {
                throw new ApplicationException("Wersja nie zostanie pobrana, ponieważ ta wersja (lub nowsza) już oczekuje na instalacje.");
            }

            DateTime? instalowacAutomatycznieDo = MenedzerLicencji.Instanacja(LoginManagerService._baza).InstalowanieAktualizacjiDostepneDoDnia();
            if (instalowacAutomatycznieDo.HasValue)
            {
                // The version date is compared with the license date after the time part of the
                // license date is removed; a license with no date refuses any download.
                if (dataWersji > instalowacAutomatycznieDo.Value.Date)
                {
                    throw new InvalidOperationException("Pobranie tej aktualizacji systemu INFRA jest niemożliwa. Twoje prawa do instalacji aktulizacji wygasły z dniem: " + instalowacAutomatycznieDo.Value.ToShortDateString() + ", pobierana wersja jest z dnia: " + dataWersji.ToShortDateString());
                }
            }
            else
            {
                throw new InvalidOperationException("Pobranie aktualizacji systemu INFRA wymaga aktywnej Umowy o Konserwacji Oprogramowania.");
            }

            Log.Instancja.LogujInformacje(GrupaLogAktualizacja, "Rozpoczynanie pobierania wersji z serwera aktualizacji: " + wersja + " z dnia " + dataWersji.ToShortDateString());

            // For example, version 3.1.0 dated on some day gives the folder
            // "tmpdl-<yyyyMMdd>-3.1.0", a name CzyKatalogWersji never treats as a version.
            string katTymczasowy = "tmpdl-" + dataWersji.ToString("yyyyMMdd") + "-" + wersja;
            string sciezkaKatTymczasowego = Path.Combine(katalogPrzechowywaniaWersji, katTymczasowy);

            MenedzerPobierania.Instancja.PobierzPlikWersjiWNowymWatku(sciezkaKatTymczasowego, wersja, dataWersji, urlWersji);
            
        }

        public StanPobieraniaWersji DajStanPobieraniaWersji()
        {
            return MenedzerPobierania.Instancja.StanPobierania;
        }

        public bool CzyMoznaRozpoczacPobieranieAktualizacji()
        {
            // A new download may start only when none is in progress and no installation is
            // running.
            return (DajStanPobieraniaWersji().Status != StatusPobierania.Pobieranie && !trwaInstalacjaWersji);
        }

        /// <summary>
        /// Maintenance currently consists only of pruning archived versions.
        /// </summary>
        public void WykonajCzynnosciKonserwacyjne()
        {
            UsunNadmiarWersjiArchiwalnych();
        }

        /// <summary>
        /// The option is read from the database on every call, so a change made in the options
        /// takes effect at once.
        /// </summary>
        public bool CzyAutomatycznaInstalacjaWersjiWlaczona()
        {
            return OpcjeAktualizacji.OdczytajOpcjeZBazy(baza).CzyInstalowacAutomatycznie;
        }

        /// <summary>
        /// Keeps the newest archived versions up to the configured maximum, ordered by metadata
        /// date, and deletes the rest. A maximum of zero or less turns pruning off; for example, 5
        /// archived versions with a maximum of 3 lose the two oldest.
        /// </summary>
        private void UsunNadmiarWersjiArchiwalnych()
        {
            DaneWersji[] wersjeArchiwalne = this.DajWersjeWszystkie(prefixWersjaArchiwalna);
            if (wersjeArchiwalne != null && wersjeArchiwalne.Length > 0)
            {
                OpcjeAktualizacji opcjeAktualizacji = OpcjeAktualizacji.OdczytajOpcjeZBazy(baza);
                if (opcjeAktualizacji.MaksymalnaIloscWersjiArchiwalnych > 0 && wersjeArchiwalne.Length > opcjeAktualizacji.MaksymalnaIloscWersjiArchiwalnych)
                {
                    Log.Instancja.LogujInformacje(MenedzerWersji.GrupaLogKonserwacja, "Usuwanie nadmiarowych wersji archiwalnych (wersji: " + wersjeArchiwalne.Length + ", maksimum: " + opcjeAktualizacji.MaksymalnaIloscWersjiArchiwalnych + ")");
                    foreach (DaneWersji wersjaArchiwalna in wersjeArchiwalne.OrderByDescending(w => w.Metadane.DataWersji).Skip(opcjeAktualizacji.MaksymalnaIloscWersjiArchiwalnych).ToArray())
                    {
                        // Each deletion is tried on its own, so one folder that cannot be deleted
                        // is logged and the others are still removed.
                        try
                        {
                            string sciezkaKatWersji = Path.Combine(katalogPrzechowywaniaWersji, wersjaArchiwalna.Katalog);
                            UsunKatalog(sciezkaKatWersji);
                        }
                        catch (Exception ex)
                        {
                            Log.Instancja.LogujBlad(GrupaLogKonserwacja, "Nie można usunąć katalogu wersji archiwalnej: " + wersjaArchiwalna.Katalog + ", błąd: " + ex.Message);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every entry carries both flags, the percentage and the message, so a reader can tell a
        /// running, succeeded or failed install from the latest entry alone.
        /// </summary>
        private void WpiszLogPostepuInstalacji(bool czyPowodzenie, bool czyZakonczona, int procentZakonczenia, string wiadomosc)
        {
            this.logPostepuInstalacji.DodajWpis(new StatusInstalacji() { CzyPowodzenie = czyPowodzenie, CzyZakonczona = czyZakonczona, ProcentZakonczenia = procentZakonczenia, Wiadomosc = wiadomosc });
        }

        #region Operacje na katalogach i plikach

        /// <summary>
        /// Pobierz liste katalogow spelniajacych podany filtr
        /// </summary>
        /// <param name="prefixWersji">null, aby pobrac wszystkie katalogi, lub prefix wersji: b - biezaca, o - oczekujaca, z - zablokowana, a - archiwalna</param>
        private DaneWersji[] DajWersjeWszystkie(string prefixWersji)
        {
            // Folders are filtered first by the name pattern and then by CzyKatalogWersji; an
            // exception while reading any matching folder's metadata propagates and ends the
            // listing.
            List<DaneWersji> wynik = new List<DaneWersji>();
            string[] katalogi;
            if (string.IsNullOrEmpty(prefixWersji))
                katalogi = Directory.GetDirectories(katalogPrzechowywaniaWersji);
            else
                katalogi = Directory.GetDirectories(katalogPrzechowywaniaWersji, prefixWersji + "*");

            foreach (string sciezkaKatalogu in katalogi)
            {
                DirectoryInfo diKatalog = new DirectoryInfo(sciezkaKatalogu);
                if (this.CzyKatalogWersji(diKatalog.Name))
                {
                    DaneWersji daneWersji = this.OdczytajDaneWersjiZKatalogu(sciezkaKatalogu);
                    if (daneWersji != null)
                        wynik.Add(daneWersji);
                }
            }
            return wynik.ToArray();
        }

        private DaneWersji DajWersjeBiezaca()
        {
            // Returns the highest version among the current-prefix folders, or null when there are
            // none.
            return this.DajWersjeWszystkie(prefixWersjaBiezaca).OrderByDescending(w => w.WersjaAplikacji).FirstOrDefault(); ;
        }

        private DaneWersji DajWersjeOczekujaca()
        {
            // Same rule as DajWersjeBiezaca, applied to pending folders.
            return this.DajWersjeWszystkie(prefixWersjaOczekujaca).OrderByDescending(w => w.WersjaAplikacji).FirstOrDefault(); ;
        }

        /// <summary>
        /// True only when the name is one state prefix followed by a string that Version can parse.
        /// "a2.3.0" qualifies, while "tmp-..." and a bare "b" do not, and neither does "o5",
        /// because Version needs at least major.minor.
        /// </summary>
        private bool CzyKatalogWersji(string katalog)
        {
            bool wynik = false;

            string prefix = null;
            if (katalog.StartsWith(prefixWersjaBiezaca))
                prefix = prefixWersjaBiezaca;
            else if (katalog.StartsWith(prefixWersjaOczekujaca))
                prefix = prefixWersjaOczekujaca;
            else if (katalog.StartsWith(prefixWersjaZablokowana))
                prefix = prefixWersjaZablokowana;
            else if (katalog.StartsWith(prefixWersjaArchiwalna))
                prefix = prefixWersjaArchiwalna;

            if (prefix != null)
            {
                Version wersja = new Version();
                if (Version.TryParse(katalog.Substring(prefix.Length), out wersja))
                    wynik = true;
            }

            return wynik;
        }

        /// <summary>
        /// Maps a state to its folder prefix; an enum value outside the four known states throws
        /// ArgumentException.
        /// </summary>
        private string DajPrefixKataloguDlaStanu(StanWersji stan)
        {
            switch (stan)
            {
                case StanWersji.Biezaca:
                    {
                        return prefixWersjaBiezaca;
                    }

                case StanWersji.Oczekujaca:
                    {
                        return prefixWersjaOczekujaca;
                    }

                case StanWersji.Zablokowana:
                    {
                        return prefixWersjaZablokowana;
                    }

                case StanWersji.Archiwalna:
                    {
                        return prefixWersjaArchiwalna;
                    }

                default:
                    throw new ArgumentException("Nieznany stan", "stan");
            }
        }

        /// <summary>
        /// Renames the folder and updates the passed object, so later calls with the same object
        /// use the new folder name; if the rename throws, the object is left unchanged.
        /// </summary>
        private void ZmienStatusWersji(DaneWersji wersja, StanWersji stan)
        {
            string prefixKataloguNowejWersji = this.DajPrefixKataloguDlaStanu(stan);
            string katalogNowejWersji = this.ZmienStatusKataloguWersji(wersja.Katalog, prefixKataloguNowejWersji);

            wersja.Katalog = katalogNowejWersji;
            wersja.StanWersji = stan;
        }

        /// <summary>
        /// Replaces only the first character of the name, so "o3.1.0" moved to the current state
        /// becomes "b3.1.0". A name that already has the prefix is returned without touching the
        /// disk, and rename errors are wrapped in InvalidOperationException.
        /// </summary>
        private string ZmienStatusKataloguWersji(string katalog, string nowyPrefixStatusu)
        {
            try
            {
                if (!katalog.StartsWith(nowyPrefixStatusu))
                {
                    //Usuń poprzedni prefix
                    string nowaNazwaKatalogu = nowyPrefixStatusu + katalog.Substring(1);

                    string sciezkaKatOczekujacej = Path.Combine(katalogPrzechowywaniaWersji, katalog);
                    string sciezkaKatNowej = Path.Combine(katalogPrzechowywaniaWersji, nowaNazwaKatalogu);

                    Directory.Move(sciezkaKatOczekujacej, sciezkaKatNowej);
                    return nowaNazwaKatalogu;
                }
                else
                    return katalog;
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Nie można zmienić statusu katalogu wersji", ex);
            }
        }

        /// <summary>
        /// Runs against the temporary folder, which works because OdczytajDaneWersjiZKatalogu sets
        /// Katalog to that folder's own name.
        /// </summary>
        private void SprawdzKompletnoscKataloguWersji(string sciezkaKatalogu)
        {
            DaneWersji daneWersji = this.OdczytajDaneWersjiZKatalogu(sciezkaKatalogu);
            this.OdczytajListeZmian(daneWersji); //Odczytuj plik aby sprawdzic poprawnosc

            SprawdzSkrotySHAPlikow(daneWersji);
        }

        /// <summary>
        /// The system zip and the launcher installer must always match their hashes, while the
        /// update DLL is checked only when the metadata names one. A missing file makes
        /// File.OpenRead throw.
        /// </summary>
        private void SprawdzSkrotySHAPlikow(DaneWersji dane)
        {
            string sciezkaPlikuZip = Path.Combine(katalogPrzechowywaniaWersji, dane.Katalog, dane.Metadane.PlikZipSystemu);
            if (dane.Metadane.PlikZipSystemuSHA1 != ObliczHashSHA1(sciezkaPlikuZip))
            {
                throw new InvalidOperationException("Skrót SHA1 systemu nie zgadza się z opisem w metadanych");
            }
            string sciezkaPlikuInstalatora = Path.Combine(katalogPrzechowywaniaWersji, dane.Katalog, dane.Metadane.PlikInstalacyjnyLaunchera);
            if (dane.Metadane.PlikInstalacyjnyLauncheraSHA1 != ObliczHashSHA1(sciezkaPlikuInstalatora))
            {
                throw new InvalidOperationException("Skrót SHA1 pliku instalatora aplikacji startowej nie zgadza się z opisem w metadanych");
            }
            if (!string.IsNullOrEmpty(dane.Metadane.PlikDllAktualizacji))
            {
                string sciezkaDllAktualizacji = Path.Combine(katalogPrzechowywaniaWersji, dane.Katalog, dane.Metadane.PlikDllAktualizacji);
                if (dane.Metadane.PlikDllAktualizacjiSHA1 != ObliczHashSHA1(sciezkaDllAktualizacji))
                {
                    throw new InvalidOperationException("Skrót SHA1 pliku biblioteki aktualizacji nie zgadza się z opisem w metadanych");
                }
            }
        }

        /// <summary>
        /// Returns the digest as Base64, matching the form stored in the metadata; a 20-byte SHA1
        /// digest always gives a 28-character string.
        /// </summary>
        private string ObliczHashSHA1(string sciezkaPliku)
        {
            SHA1 sha1 = new SHA1Managed();
            byte[] hash;
            using (var f = File.OpenRead(sciezkaPliku))
            {
                hash = sha1.ComputeHash(f);
            }

            string skrot = Convert.ToBase64String(hash);
            return skrot;
        }

        /// <summary>
        /// Takes the state from the first letter of the folder name; a name that matches no prefix,
        /// such as a temporary folder, falls back to the locked state.
        /// </summary>
        private DaneWersji OdczytajDaneWersjiZKatalogu(string sciezkaKatalogu)
        {
            DirectoryInfo d = new DirectoryInfo(sciezkaKatalogu);
            string nazwaKatalogu = d.Name;

            StanWersji stan = StanWersji.Zablokowana;
            if (nazwaKatalogu.StartsWith(prefixWersjaBiezaca))
                stan = StanWersji.Biezaca;
            else if (nazwaKatalogu.StartsWith(prefixWersjaOczekujaca))
                stan = StanWersji.Oczekujaca;
            else if (nazwaKatalogu.StartsWith(prefixWersjaZablokowana))
                stan = StanWersji.Zablokowana;
            else if (nazwaKatalogu.StartsWith(prefixWersjaArchiwalna))
                stan = StanWersji.Archiwalna;

            return this.OdczytajDaneWersjiZKatalogu(sciezkaKatalogu, stan);
        }

        /// <summary>
        /// Validates the metadata against the XSD and then checks its signature, throwing
        /// ArgumentException if either fails, and only then builds the typed metadata.
        /// </summary>
        private DaneWersji OdczytajDaneWersjiZKatalogu(string sciezkaKatalogu, StanWersji stanWersji)
        {
            //Sprawdz poprawnosc pliku metadanych
            string sciezkaPliku = Path.Combine(sciezkaKatalogu, NazwaPlikuMetadanychAktualizacji);

            XmlDocument xmlMetadane = new XmlDocument();
            xmlMetadane.Load(sciezkaPliku);
            string[] bledyWalidacji = xmlValidator.Validate(xmlMetadane, "MetadaneAktualizacji_1-0.xsd");
            if (bledyWalidacji.Length > 0)
            {
                throw new ArgumentException("Błędy walidacji pliku metadanych aktualizacji: " + String.Join("|", bledyWalidacji));
            }
            if (WeryfikujPodpis(xmlMetadane) == false)
            {
                throw new ArgumentException("Plik metadanych aktualizacji ma błedny podpis cyfrowy");
            }

            //Daj sciezke bazowa (dla wersji bez podkatalogu to bedzie to sama nazwa katalogu)
            DirectoryInfo dk = new DirectoryInfo(sciezkaKatalogu);
            DirectoryInfo dp = new DirectoryInfo(this.katalogPrzechowywaniaWersji);
            // Climbs up to the direct child of the storage directory, so a path such as
            // storage\o3.1.0\sub yields "o3.1.0".
            while ((dk.Parent != null) && (dk.Parent.FullName != dp.FullName))
            {
                dk = dk.Parent;
            }
            string nazwaKatalogu = dk.Name;

            DaneWersji wynik = new DaneWersji();
            wynik.Katalog = nazwaKatalogu;
            wynik.StanWersji = stanWersji;
            wynik.Metadane = this.xmlCreatorAktualizacja.Create(xmlMetadane);

            return wynik;
        }

        private void RozpakujPlikZip(byte[] plikZip, string sciezkaKatalogu)
        {
            ZipFile zipFile = null;
            
                using (MemoryStream ms = new MemoryStream())
                {
                    //uzywam streamu aby uniknac problemu z plikami kodowanymi w UTF-8 (w plikEntry.Name)
                    ms.Write(plikZip, 0, plikZip.Length);
                    ms.Seek(0, SeekOrigin.Begin);

                    zipFile = new ZipFile(ms);

                    // The target path is normalized to end with exactly one separator, so the
                    // prefix check below cannot accept a sibling folder such as "dir2" when the
                    // target is "dir".
                    string katalogDocelowy = Path.GetFullPath(sciezkaKatalogu).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                    foreach (ZipEntry plikEntry in zipFile)
                    {
                        // Directory entries are skipped; the folders a file needs are created from
                        // its own path.
                        if (plikEntry.IsFile)
                        {
                            string plikEntryScieżkaNazwa = plikEntry.Name;

                            string plikEntrySciezkaPelna = Path.GetFullPath(Path.Combine(sciezkaKatalogu, plikEntryScieżkaNazwa));
                            // An entry whose resolved path leaves the target folder, such as
                            // "..\x", stops the whole unpack with an exception, and ZapiszWersje
                            // then deletes the partial folder.
                            if (!plikEntrySciezkaPelna.StartsWith(katalogDocelowy, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new InvalidOperationException("Plik w archiwum wskazuje położenie poza katalogiem docelowym: " + plikEntryScieżkaNazwa);
                            }
                            // Files that already exist are not overwritten, so when two entries
                            // share a path only the first one is written.
                            if (!File.Exists(plikEntrySciezkaPelna))
                            {
                                byte[] buffer = new byte[4096]; // 4K is optimum

                                Stream inputStream = zipFile.GetInputStream(plikEntry);
                                try
                                {
                                    string katalogWyjscia = Path.GetDirectoryName(plikEntrySciezkaPelna);
                                    // Create the directory if it does not exist                                
                                    if (katalogWyjscia.Length > 0)
                                    {
                                        Directory.CreateDirectory(katalogWyjscia);
                                    }

                                    // Unzip file in buffered chunks. This is just as fast as unpacking
                                    // to a buffer the full size of the file, but does not waste memory.
                                    using (FileStream fs = File.Create(plikEntrySciezkaPelna))
                                    {
                                        StreamUtils.Copy(inputStream, fs, buffer);
                                    }
                                }  
                                finally
                                { 
                                    // The entry stream is closed even when creating the folder or
                                    // copying the file fails.
                                    inputStream.Close();
                                }
                            }
                        }
                    }
                }
         
        }

        /// <summary>
        /// Deletes depth first: subfolders, then files, then the folder itself, because
        /// Directory.Delete without the recursive flag requires an empty folder.
        /// </summary>
        private void UsunKatalog(string sciezkaKatalogu)
        {
            foreach (string katalog in Directory.GetDirectories(sciezkaKatalogu))
            {
                this.UsunKatalog(katalog);
            }

            foreach (string plik in Directory.GetFiles(sciezkaKatalogu))
            {
                File.Delete(plik);
            }

            Directory.Delete(sciezkaKatalogu);
        }

        /// <summary>
        /// Checks the first element named Signature against the embedded public key. Any exception,
        /// including one caused by a missing Signature element, is logged and the method returns
        /// false, which the caller turns into an ArgumentException.
        /// </summary>
        private bool WeryfikujPodpis(XmlDocument doc)
        {
            bool wynik = false;
            try
            {
                RSACryptoServiceProvider rsaKey = new RSACryptoServiceProvider();
                rsaKey.FromXmlString(this.KluczPublicznyPodpisuXMLWersji);
                SignedXml signedXml = new SignedXml(doc);
                XmlNodeList nodeList = doc.GetElementsByTagName("Signature");
                signedXml.LoadXml((XmlElement)nodeList[0]);
                wynik = signedXml.CheckSignature(rsaKey);
            }
            catch (Exception ex)
            {
                Log.Instancja.LogujBlad(GrupaLogAktualizacja, "Nie można zweryfikować podpisu cyfrowego: " + ex.Message);
            }
            return wynik;
        }

        #endregion
    }
}
