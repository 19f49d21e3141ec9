using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography;


using System.Xml;

using Infra;
using Infra.Bazy;
using Infra.Obliczenia;

using ZensaRex.Licencje;

using LoginManagerService.XML;
using LoginManagerService.XML.LicencjaInfra_1_0;
using LoginManagerService.XML.LicencjaUKO_1_0;
using LoginManagerService.XML.LicencjaAktualizacje_1_0;
using WSInfraLicencje;

using LicencjeManager = ZensaRex.Licencje.Licencje;

namespace LoginManagerService.ObslugaLicencji
{
    /// <summary>
    /// Zarządza plikami licencji systemu Infra.
    /// Stanowi warstwę abstrakcji dla dostępu do plików licencji.
    /// Przed użyciem konieczne jest wywołanie metody Konfiguruj(...).
    /// </summary>
    public class MenedzerLicencji
    {
        #region Fields
        /// <summary>
        /// Instanacja Singletona.
        /// </summary>
        private static MenedzerLicencji _Instanacja;
        /// <summary>
        /// Ścieżka do folderu zawierającego pliki licencji.
        /// </summary>
        private string katalogPrzechowywaniaLicencji;
        /// <summary>
        /// Nazwa pliku na licencję, na podstawie której działają systemy Infra
        /// </summary>
        private const String NazwaPlikuLicencjiInfra = "Licencja.xml";
        /// <summary>
        /// Nazwa pliku na licencję UKO
        /// </summary>
        private const String NazwaPlikuLicencjiUKO = "LicencjaUKO.xml";
        /// <summary>
        /// Prefiks nazw plików licencji aktualizacji
        /// </summary>
        private const String NazwaPrefixuLicencjiAktualizacji = "Aktualizacje";
        /// <summary>
        /// Nazwa schematu XML licencji na Infra w wersji 1.0
        /// </summary>
        private const String NazwaSchematuXMLLicencjiInfra_1_0 = "LicencjaInfra_1-0.xsd";
        /// <summary>
        /// Nazwa schematu XML licencji na UKO w wersji 1.0
        /// </summary>
        private const String NazwaSchematuXMLLicencjiUKO_1_0 = "LicencjaUKO_1-0.xsd";
        /// <summary>
        /// Nazwa schematu XML licencji aktualizacji w wersji 1.0
        /// </summary>
        private const String NazwaSchematuXMLLicencjiAktualizacji_1_0 = "LicencjaAktualizacje_1-0.xsd";
        /// <summary>
        /// Typ dokumentu XML (licencja Infra) w wersji 1.0
        /// </summary>
        private const String TypDokumentuXMLLicencjiInfra_1_0 = "LicencjaInfra_1-0";
        /// <summary>
        /// Typ dokumentu XML (licencja UKO) w wersji 1.0
        /// </summary>
        private const String TypDokumentuXMLLicencjiUKO_1_0 = "LicencjaUKO_1-0";
        /// <summary>
        /// Typ dokumentu XML (licencja aktualizacje) w wersji 1.0
        /// </summary>
        private const String TypDokumentuXMLLicencjiAktualizacji_1_0 = "LicencjaAktualizacje_1-0";
        /// <summary>
        /// Liczba dni przed wygaśnięciem licencji, od której plik licencji wymaga pobrania z serwera.
        /// </summary>
        private const Int32 MaxDniLicencjiBezOdswiezenia = 45;
        /// <summary>
        /// Klucz publiczny podpisu pliku licencji
        /// </summary>
        private const String KluczPublicznyPodpisuXML =
            "<RSAKeyValue>" +
            "<Modulus>21tosjiRKdk08yrD1lSzHThgX7lgyKfaCgoWw7Jio9peLw52/57yIHtj1y51fXRkZTp479c3sK2y5o63EanTw6dqX0liyjJ8vIsgX+/XG3r" +
            "5BbxtHe359Pyns44+JTyRmrBZUgbXhOnYbyN3JnabpNkMzwezSa8/BzMc7G+JDPM=</Modulus><Exponent>AQAB</Exponent>" +
            "</RSAKeyValue>";
        /// <summary>
        /// Grupa logowania dla obsługi licencji
        /// </summary>
        public const String GrupaLogLicencje = "Licencje";
        #endregion
        #region Fields
        /// <summary>
        /// Wczytana licencja systemowa.
        /// </summary>
        Licencja licencjaInfra;
        /// <summary>
        /// Wczytana licencja UKO.
        /// </summary>
        LicencjaUKO licencjaUKO;
        /// <summary>
        /// Wczytana licencja aktualizacji.
        /// </summary>
        LicencjaAktualizacje licencjaAktualizacje;
        /// <summary>
        /// Klasa do weryfikacji XML
        /// </summary>
        XmlValidator xmlValidator = new XmlValidator();
        /// <summary>
        /// Klasa do tworzenia XML
        /// </summary>
        XmlCreator<Licencja> xmlCreatorLicencjaInfra;
        /// <summary>
        /// Klasa do tworzenia XML
        /// </summary>
        XmlCreator<LicencjaUKO> xmlCreatorLicencjaUKO;
        /// <summary>
        /// Obiekt do blokowania wielowątkowego dostępuy.
        /// </summary>
        readonly Object lockObjLicencjaInfra = new Object();
        /// <summary>
        /// Obiekt do blokowania wielowątkowego dostępuy.
        /// </summary>
        readonly Object lockObjLicencjaUKO = new Object();
        /// <summary>
        /// Obiekt do blokowania wielowątkowego dostępuy.
        /// </summary>
        readonly Object lockObjLicencjaAktualizacje = new Object();
        /// <summary>
        /// Klasa do tworzenia XML
        /// </summary>
        XmlCreator<LicencjaAktualizacje> xmlCreatorLicencjaAktualizacji;
        /// <summary>
        /// Połączenie z bazą.
        /// </summary>
        DostepBd baza;
        #endregion
        #region Constructors
        /// <summary>
        /// Tworzy instancję menedżera licencji.
        /// </summary>
        private MenedzerLicencji(Infra.Bazy.DostepBd baza)
        {
            this.baza = baza;
            this.xmlCreatorLicencjaInfra = new XmlCreator<Licencja>(false);
            this.xmlCreatorLicencjaUKO = new XmlCreator<LicencjaUKO>(false);
            this.xmlCreatorLicencjaAktualizacji = new XmlCreator<LicencjaAktualizacje>(false);
        }
        #endregion

        #region Public
        /// <summary>
        /// Zwraca jedyną instancję MenedzeraLicencji.
        /// </summary>
        /// <returns></returns>
        public static MenedzerLicencji Instanacja(Infra.Bazy.DostepBd baza)
        {
            // The database connection is taken from the first call only. Arguments passed on later
            // calls are ignored.
            if (_Instanacja == null)
            {
                _Instanacja = new MenedzerLicencji(baza);
            }
            return _Instanacja;
        }
        /// <summary>
        /// Konfiguruje menadzera pników licencji
        /// </summary>
        /// <param name="katalogPrzechowywaniaLicencji">Ścieżka do folderu zawierającego pliki licencji.</param>
        public void Konfiguruj(String katalogPrzechowywaniaLicencji)
        {
            // This must be set before any read that falls back to disk, because the folder path is
            // combined into file paths there.
            this.katalogPrzechowywaniaLicencji = katalogPrzechowywaniaLicencji;
        }
        /// <summary>
        /// Zwraca wczytaną licencję systemową.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Xml.XmlException"></exception>
        public Licencja DajLicencjeInfra()
        {
            return DajLicencjeInfra(true);
        }
        /// <summary>
        /// Zwraca wczytaną licencję systemową.
        /// </summary>
        /// <param name="weryfikujLicencje">Czy weryfikować licencje?</param>
        /// <returns></returns>
        /// <exception cref="System.Xml.XmlException"></exception>
        private Licencja DajLicencjeInfra(Boolean weryfikujLicencje)
        {
            lock (lockObjLicencjaInfra)
            {
                // A null field means no valid license was loaded, so every call retries the full
                // read until one succeeds.
                if (this.licencjaInfra == null)
                {
                    OdczytajLicencjeInfra(weryfikujLicencje);
                }
                return licencjaInfra;
            }
        }
        /// <summary>
        /// Sprawdza czy logowanie do podanego systemu jest dostępne w ramach istniejacej licencji.
        /// </summary>
        /// <param name="system">Symbol systemu. </param>
        /// <param name="iloscZalogowanychWSystemie">Liczba użytkowników aktualnie zalogowanych w systemie.</param>
        public WeryfikacjaLicencjiEnum CzyLogowanieDoSystemuDostepne(String system, Int32 iloscZalogowanychWSystemie)
        {
            Licencja licencja = DajLicencjeInfra();
            if (licencja == null) return WeryfikacjaLicencjiEnum.BrakLicencji;

            DateTime dataDzis = DateTime.Today;
            // The file's own validity is checked before any system entry. A file valid until today
            // still passes, and it fails from tomorrow.
            if (licencja.DataWaznosciPlikuLicencji < dataDzis) return WeryfikacjaLicencjiEnum.PlikLicencjiStracilWaznosc;

            var systemInfo = licencja.Systemy.Where(s => s.Symbol == system);
            if (!systemInfo.Any()) return WeryfikacjaLicencjiEnum.BrakLicencji;

            // A null end date means the entry never ends. An end date equal to today still counts
            // as valid.
            var licencjaDostepna = systemInfo.Where(sys => sys.DataZakonczenia == null || sys.DataZakonczenia.Value >= dataDzis);
            if (!licencjaDostepna.Any()) return WeryfikacjaLicencjiEnum.LicencjaNaSystemStracilaWaznosc;

            // A system entry with no seat count counts as 99999 seats, and the counts of all
            // still-valid entries for the symbol are added up. For example, entries of 10 and null
            // give 100009.
            Int32 iloscUzytkownikowDostepna = licencjaDostepna.Select(sys => sys.IloscUzytkownikow.GetValueOrDefault(99999)).Sum();
            // The limit is reached when the logged-in count equals the available seats. With 10
            // seats and 10 users logged in, the next login is refused.
            if (iloscUzytkownikowDostepna <= iloscZalogowanychWSystemie) return WeryfikacjaLicencjiEnum.OsiagnietoLimitUzytkownikow;

            return WeryfikacjaLicencjiEnum.LicencjaPoprawna;
        }
        /// <summary>
        /// Sprawdza czy licencja UKO jest dostępna dla podanej daty
        /// </summary>
        /// <param name="dataDoSprawdzenia">Data do sprawdzenia</param>
        /// <returns>Czy licencja UKO jest dostępna dla podanej daty</returns>
        public Boolean CzyLicencjaUKODostepna(DateTime dataDoSprawdzenia)
        {
            var licencja = DajLicencjeUKO();
            // Both dates are inclusive and compared by day only, so the time of day in
            // dataDoSprawdzenia is ignored.
            if (licencja != null && licencja.DataWaznosciPlikuLicencji >= dataDoSprawdzenia.Date &&
                (licencja.DataZakonczenia == null || licencja.DataZakonczenia.Value >= dataDoSprawdzenia.Date))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Sprawdza czy licencja aktualizacji jest dostępna dla podanej daty
        /// </summary>
        /// <param name="dataDoSprawdzenia">Data do sprawdzenia</param>
        /// <returns>Czy licencja aktualizacji jest dostępna dla podanej daty</returns>
        public Boolean CzyLicencjaAktualizacjeDostepna(DateTime dataDoSprawdzenia)
        {
            var licencja = DajLicencjeAktualizacje();
            // Both the file validity and the updates date must cover the given day.
            if (licencja != null && licencja.DataWaznosciPlikuLicencji >= dataDoSprawdzenia.Date &&
                licencja.AktualizacjeDostepneDoDnia >= dataDoSprawdzenia.Date)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Sprawdza czy instalowanie aktualizacji jest dostępne dla podanej daty
        /// </summary>
        /// <param name="dataDoSprawdzenia">Data do sprawdzenia</param>
        /// <returns>Czy instalowanie aktualizacji jest dostępne dla podanej daty</returns>
        public Boolean CzyDostepneInstalowanieAktualizacji(DateTime dataDoSprawdzenia)
        {
            return CzyLicencjaUKODostepna(dataDoSprawdzenia) || CzyLicencjaAktualizacjeDostepna(dataDoSprawdzenia);
        }
        /// <summary>
        /// Zwraca zakres dni w którym instalowanie aktualizacji jest dostępne
        /// </summary>
        /// <returns></returns>
        public DateTime? InstalowanieAktualizacjiDostepneDoDnia()
        {
            DateTime? infraGwarancja = null;
            var licencja = DajLicencjeUKO();
            if (licencja != null)
            {
                // The UKO limit is the earlier of the file validity and the end date.
                infraGwarancja = Math2.Min(licencja.DataWaznosciPlikuLicencji, licencja.DataZakonczenia ?? DateTime.MaxValue);
            }
            var licencjaAktualizacja = DajLicencjeAktualizacje();
            if (licencjaAktualizacja != null)
            {
                DateTime aktualizacjeGwarancja = Math2.Min(licencjaAktualizacja.DataWaznosciPlikuLicencji, licencjaAktualizacja.AktualizacjeDostepneDoDnia);
                if (infraGwarancja != null)
                {
                    // Either license is enough to install updates, matching the OR in
                    // CzyDostepneInstalowanieAktualizacji, so the later of the two limits wins.
                    infraGwarancja = Math2.Max(infraGwarancja.Value, aktualizacjeGwarancja);
                }
                else
                {
                    infraGwarancja = aktualizacjeGwarancja;
                }
            }
            // Null means neither license is loaded.
            return infraGwarancja;
        }
        /// <summary>
        /// Sprawdza czy dozwolona jest kopia zapasowa
        /// </summary>
        /// <returns>Czy dozwolona kopia zapasowa</returns>
        public Boolean CzyDostepneKopiaZHarmonogramu()
        {
            // A backup from the schedule is allowed only while the UKO license is valid today.
            return CzyLicencjaUKODostepna(DateTime.Today);
        }

        /// <summary>
        /// Zwraca wczytaną licencję UKO.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Xml.XmlException"></exception>
        public LicencjaUKO DajLicencjeUKO()
        {
            lock (lockObjLicencjaUKO)
            {
                if (this.licencjaUKO == null)
                {
                    OdczytajLicencjeUKO();
                }
                return licencjaUKO;
            }
        }
        /// <summary>
        /// Zwraca wczytaną licencję dla aktualizacji.
        /// </summary>
        /// <returns></returns>
        /// <exception cref="System.Xml.XmlException"></exception>
        public LicencjaAktualizacje DajLicencjeAktualizacje()
        {
            lock (lockObjLicencjaAktualizacje)
            {
                if (this.licencjaAktualizacje == null)
                {
                    OdczytajLicencjeAktualizacje();
                }
                return licencjaAktualizacje;
            }
        }
        /// <summary>
        /// Sprawdza czy podany XML jest poprawnym plikiem licencji.
        /// Używany przed instalowaniem nowej licencji w systemie.
        /// </summary>
        /// <param name="xml"></param>
        /// <returns>Komunikat zawierający opis błędu; lub null - jeśli XML jest poprawnym plikiem licencji.</returns>
        public String SprawdzPlikLicencji(XmlDocument xml)
        {
            // Sprawdzenie RodzajDokumentu
            String rodzaj = "BRAK RODZAJU";
            // A missing RodzajDokumentu attribute leaves the placeholder text, which matches no
            // known type and ends in the "not recognised" message.
            XmlAttribute xmlAtr = xml.DocumentElement.Attributes["RodzajDokumentu"];
            if (null != xmlAtr)
                rodzaj = xmlAtr.Value;

            // Wybranie odpowiedniego schematu XSD na podstawie rodzaju dokumentu odczytanego w XMLu
            String schemat = null;
            if (rodzaj == TypDokumentuXMLLicencjiInfra_1_0)
            {
                schemat = NazwaSchematuXMLLicencjiInfra_1_0;
            }
            else if (rodzaj == TypDokumentuXMLLicencjiUKO_1_0)
            {
                schemat = NazwaSchematuXMLLicencjiUKO_1_0;
            }
            else if (rodzaj == TypDokumentuXMLLicencjiAktualizacji_1_0)
            {
                schemat = NazwaSchematuXMLLicencjiAktualizacji_1_0;
            }
            else
            {
                return "Podany plik XML nie został rozpoznany jako poprawny plik licencji.";
            }
            // The signature is checked before schema validation, so an unsigned file is rejected
            // before its contents are examined.
            if (!WeryfikujPodpis(xml))
            {
                return "Podany plik licencji ma błędny podpis cyfrowy";
            }
            // Weryfikacja XSD
            String[] bledy = xmlValidator.Validate(xml, schemat);
            // A null or empty error array means the document matches the schema.
            if (bledy != null && bledy.Length > 0)
                return "Podany plik licencji zawiera błędy: " + String.Join("; ", bledy);
            // Weryfikacja zgodności z obecnym plikiem licnecji
            Licencja licencja = DajLicencjeInfra(false);
            // When no Infra license is loaded yet, a correctly signed and schema-valid file is
            // accepted for any subject.
            if (licencja != null)
            {
                if (rodzaj == TypDokumentuXMLLicencjiInfra_1_0)
                {
                    Licencja licencjaNowa = xmlCreatorLicencjaInfra.Create(xml);
                    if (licencjaNowa.IdLicencji != licencja.IdLicencji)
                        return "Podany plik licencji został wygenerowany dla innego podmiotu";
                }
                else if (rodzaj == TypDokumentuXMLLicencjiUKO_1_0)
                {
                    LicencjaUKO licencjaNowa = xmlCreatorLicencjaUKO.Create(xml);
                    if (licencjaNowa.IdLicencji != licencja.IdLicencji)
                        return "Podany plik licencji został wygenerowany dla innego podmiotu";
                } else if (rodzaj == TypDokumentuXMLLicencjiAktualizacji_1_0)     
                {
                    LicencjaAktualizacje licencjaNowa = xmlCreatorLicencjaAktualizacji.Create(xml);
                    // An updates license is matched through its own IdLicencjiInfra field against
                    // the Infra license id.
                    if (licencjaNowa.IdLicencjiInfra != licencja.IdLicencji)
                        return "Podany plik licencji został wygenerowany dla innego podmiotu";
                }
            }
            return null;
        }
        /// <summary>
        /// Zapisuje podany plik licencji do bazy danych
        /// /// <exception cref="System.InvalidOperationException">Podany plik licencji jest błędny lub nie został rozpoznany</exception>
        /// </summary>
        /// <param name="xml"></param>
        public void ZapiszPlikLicencji(XmlDocument xml)
        {
            String errMsg;
            // Every file, including one downloaded from the server, passes signature, schema and
            // subject checks before it is stored.
            errMsg = SprawdzPlikLicencji(xml);
            if (null != errMsg)
            {
                Log.Instancja.LogujBlad(GrupaLogLicencje, "Wykryto próbę zapisania błędnego pliku licencji: " + errMsg);
                // The caller gets the same message that was logged.
                throw new InvalidOperationException(errMsg);
            }

            // Sprawdzenie rodzaju licencji
            String rodzaj = "BRAK RODZAJU";
            XmlAttribute xmlAtr = xml.DocumentElement.Attributes["RodzajDokumentu"];
            if (null != xmlAtr)
                rodzaj = xmlAtr.Value;
            // The table must exist before any of the writes below.
            LicencjeManager.CreateTableIfNotExists(this.baza);
            if (rodzaj == TypDokumentuXMLLicencjiInfra_1_0)
            {
                lock (lockObjLicencjaInfra)
                {
                    // Upewnienie się że stare pliki licencji zostały skasowane
                    try
                    {
                        // Deleting the old disk file means the disk fallback can no longer bring
                        // back the replaced license. A failed delete does not stop the database
                        // write.
                        String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiInfra);
                        if (File.Exists(filePath))
                            File.Delete(filePath);
                    }
                    catch
                    {
                        // Ingore
                    }
                    // Zapis nowej licencji
                    using (StringWriter sw = new StringWriter())
                    {
                        xml.Save(sw);
                        LicencjeManager.ZapiszLicencje(this.baza, LicencjeManager.SYS, sw.ToString());
                    }
                    // Clearing the cached object under the same lock makes the next read reload
                    // the stored text from the database.
                    licencjaInfra = null;
                    Log.Instancja.LogujInformacje(GrupaLogLicencje, "Pomyślnie zapisano nowy plik licencji na system INFRA");
                }
            }
            else if (rodzaj == TypDokumentuXMLLicencjiUKO_1_0)
            {
                lock (lockObjLicencjaUKO)
                {
                    // Upewnienie się że stare pliki licencji zostały skasowane
                    try
                    {
                        String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiUKO);
                        if (File.Exists(filePath))
                            File.Delete(filePath);
                    }
                    catch
                    {
                        // Ingore
                    }
                    // Zapis nowej licencji
                    using (StringWriter sw = new StringWriter())
                    {
                        xml.Save(sw);
                        LicencjeManager.ZapiszLicencje(this.baza, LicencjeManager.UKO, sw.ToString());
                    }
                    licencjaUKO = null;
                    Log.Instancja.LogujInformacje(GrupaLogLicencje, "Pomyślnie zapisano nowy plik licencji UKO");
                }
            }
            else if (rodzaj == TypDokumentuXMLLicencjiAktualizacji_1_0)
            {
                lock (lockObjLicencjaAktualizacje)
                {
                    try
                    {
                        String fileName = NazwaPrefixuLicencjiAktualizacji+DateTime.Now.Ticks+".xml";
                        var filePath = Path.Combine(katalogPrzechowywaniaLicencji, fileName);
                        if (File.Exists(filePath))
                            File.Delete(filePath);

                    }
                    catch
                    {
                        // Ignore
                    }
                    using (StringWriter sw = new StringWriter())
                    {
                        xml.Save(sw);
                        LicencjeManager.ZapiszLicencje(this.baza, LicencjeManager.AKT, sw.ToString());
                    }
                    licencjaAktualizacje = null;
                    Log.Instancja.LogujInformacje(GrupaLogLicencje, "Pomyślnie zapisano nowy plik licencji na aktualizacje");
                }
            }
            else
            {
                throw new InvalidOperationException("Nie rozpoznano pliku licencji");
            }
        }
        /// <summary>
        /// Sprawdza czy plik licencji Infra, na podstawie którego działają systemy Infra wymaga odświeżenia.
        /// </summary>
        /// <returns>Czy plik licencji Infra wymaga pobrania z serwera ponownego (Czy zbliża się wygaśnięcie licencji które uniemożliwi logowanie do systemu)</returns>
        public Boolean CzyPlikLicencjiInfraWymagaOdswiezenia()
        {
            var licencja = DajLicencjeInfra();
            if (licencja != null)
            {
                // The effective limit is the earliest of the file validity and all system end
                // dates. A system without an end date counts as never ending.
                DateTime dataGraniczna = licencja.DataWaznosciPlikuLicencji;

                if (licencja.Systemy != null)
                {
                    var minDataWaznoscSystemu = licencja.Systemy.Select(s => new
                    {
                        sys = s,
                        dataWaznosci = s.DataZakonczenia ?? DateTime.MaxValue
                    }).Select(b => b.dataWaznosci).Min();
                    dataGraniczna = Math2.Min(dataGraniczna, minDataWaznoscSystemu);
                }
                // Days is the whole-day difference, so a date 44 days away triggers a refresh and
                // one 45 days away does not. A date already past gives a negative value and also
                // triggers it.
                if ((dataGraniczna - DateTime.Today).Days < MaxDniLicencjiBezOdswiezenia)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Pobiera plik licencji Infra z serwera udostępniającego strony Infry - web.
        /// Nadpisuje lub tworzy plik licencji.
        /// </summary>
        /// <param name="komentarzZSerwera">Komentarz zwracany przez serwer - używany tylko w przypadku wystąpienia błędu.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Nie można pobrać licencji z serwera z podaniem komunikatu o powodzie.</exception>
        public Boolean PobierzPlikLicencjiInfraZSerwera(out String komentarzZSerwera)
        {
            Boolean zrodzilZmiane = false;

            LicencjeManager.CreateTableIfNotExists(this.baza);

            // Upewnienie się w licencji jest odczytana; to będzie podana w zapytaniu do serwera, i bedzie on szukać aktualnej dla tego podmiotu wersji pliku licencji Infra
            if (this.DajLicencjeInfra() == null)
            {
                throw new InvalidOperationException("Nie można wykonać operacji ponieważ licencja na system INFRA nie została odnaleziona.");
            }

            {
                // Odczytanie aktulanego pliku licencji - jeśli nie istnieje - wtedy pobierze aktualm=ną wersję z serwera
               String tekstLicencji = "";
               try 
               {
                   tekstLicencji = LicencjeManager.OdczytajLicencje(this.baza,LicencjeManager.SYS);
               } catch {
                    // ignore
               }
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiInfra);
                    if (File.Exists(filePath))
                        tekstLicencji = File.ReadAllText(filePath);
                    // A license found only on disk is copied into the database, so later reads use
                    // the database copy. An empty text is written too when no file exists.
                    LicencjeManager.ZapiszLicencje(this.baza,LicencjeManager.SYS, tekstLicencji);
                }
               

                    var xmlLicencji = new XmlDocument();
                    // Without any Infra license text, the server is not called. The method returns
                    // false with an empty comment.
                    if (String.IsNullOrWhiteSpace(tekstLicencji))
                    {
                        komentarzZSerwera = "";
                        return zrodzilZmiane;
                    }
                    xmlLicencji.Load(new StringReader(tekstLicencji));

                var xmlLicencjiBytes = DajXMLJakoBajty(xmlLicencji);

                // Wywołanie serwisu licencji na serwerze
                var wsLicencje = new WSInfraLicencjeSoapClient();
                // The current Infra license is sent as the request, so the server can tell which
                // subject to return a file for.
                DajLicencjeWynik licencjaWynik = wsLicencje.DajLicencjeInfra(xmlLicencjiBytes);
                // Instalacja nowego pliku licencji

                if (licencjaWynik.PlikLicencji != null && licencjaWynik.PlikLicencji.Length > 0)
                {
                    komentarzZSerwera = null;

                    var xmlPobranyZSerwera = DajBajtyJakoXML(licencjaWynik.PlikLicencji);
                    // The two documents are compared by their serialized XML. An identical file is
                    // not saved again and the method returns false.
                    if (!xmlPobranyZSerwera.OuterXml.Equals(xmlLicencji.OuterXml))
                    {
                        // Saving runs the full verification again and throws
                        // InvalidOperationException when the downloaded file fails it.
                        this.ZapiszPlikLicencji(xmlPobranyZSerwera);
                        zrodzilZmiane = true;
                    }
                }
                else
                {
                    // An empty file from the server is not an exception. The server's comment is
                    // returned and the method returns false.
                    komentarzZSerwera = licencjaWynik.Komentarz;
                }
            }
            return zrodzilZmiane;
        }
        /// <summary>
        /// Pobiera plik licencji UKO z serwera udostępniającego strony Infry - web.
        /// Nadpisuje lub tworzy plik licencji.
        /// </summary>
        /// <param name="komentarzZSerwera">Komentarz zwracany przez serwer - używany tylko w przypadku wystąpienia błędu.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Nie można pobrać licencji z serwera z podaniem komunikatu o powodzie.</exception>
        public Boolean PobierzPlikLicencjiUKOZSerwera(out String komentarzZSerwera)
        {
            Boolean zrodzilZmiane = false;
            if (this.DajLicencjeInfra() == null)
            {
                throw new InvalidOperationException("Nie można wykonać operacji ponieważ licencja na system INFRA nie została odnaleziona.");
            }

            // Odczytanie aktulanego pliku licencji - jeśli nie istnieje - wtedy pobierze aktualm=ną wersję z serwera
            {
                String tekstLicencji = "";
                try 
                {
                    tekstLicencji = LicencjeManager.OdczytajLicencje(this.baza,LicencjeManager.SYS);
                } catch {
                    // ignore
                }
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiInfra);
                    if (File.Exists(filePath))
                        tekstLicencji = File.ReadAllText(filePath);
                    LicencjeManager.ZapiszLicencje(this.baza,LicencjeManager.SYS, tekstLicencji);
                }

                var xmlLicencji = new XmlDocument();
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    komentarzZSerwera = "";
                    return zrodzilZmiane;
                }
                xmlLicencji.Load(new StringReader(tekstLicencji));

                var xmlLicencjiBytes = DajXMLJakoBajty(xmlLicencji);

                // Wywołanie serwisu licencji na serwerze
                var wsLicencje = new WSInfraLicencjeSoapClient();
                // The UKO request also sends the Infra license, not the UKO one.
                DajLicencjeWynik licencjaWynik = wsLicencje.DajLicencjeUKO(xmlLicencjiBytes);

                // Instalacja nowego pliku licencji
                if (licencjaWynik.PlikLicencji != null && licencjaWynik.PlikLicencji.Length > 0)
                {
                    komentarzZSerwera = null;

                    var xmlPobranyZSerwera = DajBajtyJakoXML(licencjaWynik.PlikLicencji);
                    XmlDocument xmlObecnejLicencjiUKO = null;
                    try
                    {
                        tekstLicencji = LicencjeManager.OdczytajLicencje(this.baza,LicencjeManager.UKO);
                    } catch {
                        // ignore
                    }
                    if (String.IsNullOrWhiteSpace(tekstLicencji))
                    {
                        String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiUKO);
                        if (File.Exists(filePath))
                            tekstLicencji = File.ReadAllText(filePath);
                    }
                    if (!String.IsNullOrWhiteSpace(tekstLicencji))
                    {
                        xmlObecnejLicencjiUKO = new XmlDocument();
                        xmlObecnejLicencjiUKO.LoadXml(tekstLicencji);
                    }

                    // A download is saved when no UKO license is stored yet, or when its XML
                    // differs from the stored one.
                    if ((xmlObecnejLicencjiUKO == null) || !xmlPobranyZSerwera.OuterXml.Equals(xmlObecnejLicencjiUKO.OuterXml))
                    {
                        this.ZapiszPlikLicencji(xmlPobranyZSerwera);
                        zrodzilZmiane = true;
                    }
                }
                else
                {
                    komentarzZSerwera = licencjaWynik.Komentarz;
                }
            }
            return zrodzilZmiane;
        }
        /// <summary>
        /// Pobiera plik licencji licencji aktualizacji z serwera udostępniającego strony Infry - web.
        /// Nadpisuje lub tworzy plik licencji.
        /// </summary>
        /// <param name="komentarzZSerwera">Komentarz zwracany przez serwer - używany tylko w przypadku wystąpienia błędu.</param>
        /// <returns></returns>
        /// <exception cref="System.InvalidOperationException">Nie można pobrać licencji z serwera z podaniem komunikatu o powodzie.</exception>
        public Boolean PobierzPlikLicencjiAktualizacjiZSerwera(out String komentarzZSerwera)
        {
            Boolean zrodzilZmiane = false;
            if (this.DajLicencjeInfra() == null)
            {
                throw new InvalidOperationException("Nie można wykonać operacji ponieważ licencja na system INFRA nie została odnaleziona.");
            }

            // Odczytanie aktulanego pliku licencji - jeśli nie istnieje - wtedy pobierze aktualm=ną wersję z serwera
            {
                String tekstLicencji = "";
                try 
                {
                    tekstLicencji = LicencjeManager.OdczytajLicencje(this.baza,LicencjeManager.SYS);
                } catch {
                    // ignore
                }
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiInfra);
                    if (File.Exists(filePath))
                        tekstLicencji = File.ReadAllText(filePath);
                    LicencjeManager.ZapiszLicencje(this.baza,LicencjeManager.SYS, tekstLicencji);
                }

                var xmlLicencji = new XmlDocument();
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    komentarzZSerwera = "";
                    return zrodzilZmiane;
                }
                xmlLicencji.Load(new StringReader(tekstLicencji));

                var xmlLicencjiBytes = DajXMLJakoBajty(xmlLicencji);

                // Wywołanie serwisu licencji na serwerze
                var wsLicencje = new WSInfraLicencjeSoapClient();
                DajLicencjeWynik licencjaWynik = wsLicencje.DajLicencjeAktualizacje(xmlLicencjiBytes);

                // Instalacja nowego pliku licencji
                if (licencjaWynik.PlikLicencji != null && licencjaWynik.PlikLicencji.Length > 0)
                {
                    komentarzZSerwera = null;

                    var xmlPobranyZSerwera = DajBajtyJakoXML(licencjaWynik.PlikLicencji);
                    // The downloaded file is parsed here only to compare dates. Its verification
                    // happens in ZapiszPlikLicencji.
                    var pobrana = xmlCreatorLicencjaAktualizacji.Create(xmlPobranyZSerwera);
                    var obecna = DajLicencjeAktualizacje();

                    // Updates licenses are compared by their two dates, not by text, so a file
                    // that differs only elsewhere is not saved.
                    if ((obecna == null) || (pobrana.DataWaznosciPlikuLicencji!=obecna.DataWaznosciPlikuLicencji) || (pobrana.AktualizacjeDostepneDoDnia!=obecna.AktualizacjeDostepneDoDnia))
                    {
                        this.ZapiszPlikLicencji(xmlPobranyZSerwera);
                        zrodzilZmiane = true;
                    }
                }
                else
                {
                    komentarzZSerwera = licencjaWynik.Komentarz;
                }
            }
            return zrodzilZmiane;
        }
        /// <summary>
        /// Sprawdza czy plik licencji UKO wymaga odświeżenia.
        /// </summary>
        /// <returns>Czy plik licencji UKO wymaga pobrania z serwera ponownego (Czy zbliża się wygaśnięcie licencji)</returns>
        public Boolean CzyPlikLicencjiUKOWymagaOdswiezenia()
        {
            var licencja = DajLicencjeUKO();
            if (licencja != null)
            {
                // The effective UKO date is the earlier of the file validity and the end date. A
                // missing end date means only the file validity applies.
                DateTime dataGraniczna = Math2.Min(licencja.DataWaznosciPlikuLicencji, licencja.DataZakonczenia ?? DateTime.MaxValue);
                if ((dataGraniczna.Date - DateTime.Today).Days < MaxDniLicencjiBezOdswiezenia)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Sprawdza czy plik licencji licencji aktualizacji wymaga odświeżenia.
        /// </summary>
        /// <returns>Czy plik licencji aktualizacji wymaga pobrania z serwera ponownego (Czy zbliża się wygaśnięcie licencji)</returns>
        public Boolean CzyPlikLicencjiAktualizacjiWymagaOdswiezenia()
        {
            var licencja = DajLicencjeAktualizacje();
            if (licencja != null)
            {
                // A refresh is considered only when the file stays valid longer than the updates
                // period. Otherwise a new file would not extend anything.
                if (licencja.DataWaznosciPlikuLicencji.Date > licencja.AktualizacjeDostepneDoDnia.Date)
                {
                    DateTime dataGraniczna = Math2.Min(licencja.DataWaznosciPlikuLicencji, licencja.AktualizacjeDostepneDoDnia);
                    if ((dataGraniczna.Date - DateTime.Today).Days < MaxDniLicencjiBezOdswiezenia)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
        #region Private

        /// <summary>
        /// Serializuje podany plik XML do tablicy bajtów.
        /// Używane przy komunikacji z web-serwisami, oraz przy wysyłaniu pliku na serwer licencji.
        /// </summary>
        /// <param name="xmlDoc">XML do serializacji.</param>
        /// <returns></returns>
        private Byte[] DajXMLJakoBajty(XmlDocument xmlDoc)
        {
            Byte[] xmlComBajty = null;
            using (var memStream = new MemoryStream())
            {
                xmlDoc.Save(memStream);
                memStream.Close();
                xmlComBajty = memStream.GetBuffer();
            }
            return xmlComBajty;
        }
        /// <summary>
        /// Odczytuje podaną tablicę bajtów jako XmlDocument-y.
        /// </summary>
        /// <param name="bajty"></param>
        /// <returns></returns>
        private XmlDocument DajBajtyJakoXML(Byte[] bajty)
        {
            var xmlDnot = new XmlDocument();
            // The whole array is parsed as one XML document.
            using (var memStreamWykonanie = new MemoryStream(bajty))
                xmlDnot.Load(memStreamWykonanie);
            return xmlDnot;
        }
        /// <summary>
        /// Odczytuje plik licencji z bazy danych lub z dysku i weryfikuje jego poprawność.
        /// Gdy zostanie wykryty problem przy weryfikacji pliku licencji - dany plik jest dalej ignorowany.
        /// </summary>
        /// <exception cref="System.Xml.XmlException"></exception>
        private void OdczytajLicencjeInfra(Boolean weryfikujLicencje)
        {
            lock (this.lockObjLicencjaInfra)
            {
                LicencjeManager.CreateTableIfNotExists(this.baza);
                this.licencjaInfra = null;
                String tekstLicencji = "";
                try 
                {
                    tekstLicencji = LicencjeManager.OdczytajLicencje(this.baza,LicencjeManager.SYS);
                } catch {
                    // ignore
                }
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiInfra);
                    if (File.Exists(filePath))
                        tekstLicencji = File.ReadAllText(filePath);
                    LicencjeManager.ZapiszLicencje(this.baza,LicencjeManager.SYS, tekstLicencji);
                }
                var xml = new XmlDocument();
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    return;
                }
                xml.Load(new StringReader(tekstLicencji));

                String errMsg = null;
                // With false, the stored text is loaded without checking signature, schema or
                // subject.
                if (weryfikujLicencje)
                    errMsg = SprawdzPlikLicencji(xml);

                if (null != errMsg)
                {
                    // A file that fails verification leaves the field null. It is not loaded, and
                    // it is not removed from the database.
                    Log.Instancja.LogujBlad(GrupaLogLicencje, "Wykryto problem przy weryfikacji pliku licencji: " + errMsg);
                    return;
                }
                // Only reached for text that passed verification or was loaded with checks
                // disabled.
                licencjaInfra = xmlCreatorLicencjaInfra.Create(xml);
            }
        }
        /// <summary>
        /// Odczytuje plik licencji z bazy danych lub z dysku i weryfikuje jego poprawność.
        /// Gdy zostanie wykryty problem przy weryfikacji pliku licencji - dany plik jest dalej ignorowany.
        /// </summary>
        /// <exception cref="System.Xml.XmlException"></exception>
        private void OdczytajLicencjeUKO()
        {
            lock (this.lockObjLicencjaUKO)
            {
                LicencjeManager.CreateTableIfNotExists(this.baza);
                this.licencjaUKO = null;
                String tekstLicencji = "";
                try 
                {
                    tekstLicencji = LicencjeManager.OdczytajLicencje(this.baza,LicencjeManager.UKO);
                } catch {
                    // ignore
                }
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    String filePath = Path.Combine(katalogPrzechowywaniaLicencji, NazwaPlikuLicencjiUKO);
                    if (File.Exists(filePath))
                        tekstLicencji = File.ReadAllText(filePath);
                    // As for the Infra license, a disk file is copied into the database on first
                    // read.
                    LicencjeManager.ZapiszLicencje(this.baza,LicencjeManager.UKO, tekstLicencji);
                }
                var xml = new XmlDocument();
                if (String.IsNullOrWhiteSpace(tekstLicencji))
                {
                    return;
                }
                xml.Load(new StringReader(tekstLicencji));

                // UKO text is always verified. Its subject check depends on the Infra license
                // loaded by SprawdzPlikLicencji.
                String errMsg = SprawdzPlikLicencji(xml);

                if (null != errMsg)
                {
                    Log.Instancja.LogujBlad(GrupaLogLicencje, "Wykryto problem przy weryfikacji pliku licencji UKO: " + errMsg);
                    return;
                }
                licencjaUKO = xmlCreatorLicencjaUKO.Create(xml);
            }
        }
        /// <summary>
        /// Odczytuje plik licencji z bazy danych lub z dysku i weryfikuje jego poprawność.
        /// Gdy zostanie wykryty problem przy weryfikacji pliku licencji - dany plik jest dalej ignorowany.
        /// </summary>
        /// <exception cref="System.Xml.XmlException"></exception>
        private void OdczytajLicencjeAktualizacje()
        {
            lock (this.lockObjLicencjaAktualizacje)
            {
                licencjaAktualizacje = null;
                XmlDocument xml = new XmlDocument();
                String tekstLicencji="";
                // Any failure here, such as no stored text, empty text or unparsable XML, falls
                // through to scanning the folder.
                try 
                {
                    tekstLicencji = LicencjeManager.OdczytajLicencje(this.baza,LicencjeManager.AKT);
                    xml.Load(new StringReader(tekstLicencji));
                    if (null == SprawdzPlikLicencji(xml))
                        licencjaAktualizacje = xmlCreatorLicencjaAktualizacji.Create(xml);
                    // Once database text loads and parses, the folder is not scanned, even when
                    // that text fails verification and the field stays null.
                    return;
                } catch {
                    // Fall to default method from xml file
                }
                // Every file named with the updates prefix is checked. Files that fail
                // verification are skipped.
                foreach (var f in Directory.GetFiles(katalogPrzechowywaniaLicencji, NazwaPrefixuLicencjiAktualizacji+"*.xml"))
                {
                    var xmlA = new XmlDocument();
                    // A file that cannot be parsed stops the scan with an exception.
                    xmlA.Load(f);

                    String errMsg = SprawdzPlikLicencji(xmlA);

                    if (null != errMsg)
                    {
                        Log.Instancja.LogujBlad(GrupaLogLicencje, "Wykryto problem przy weryfikacji pliku licencji na aktualizacje: " + errMsg);
                        continue;
                    }
                    var pobrana = xmlCreatorLicencjaAktualizacji.Create(xmlA);

                    // Among valid files, the one with the latest AktualizacjeDostepneDoDnia is
                    // kept. When dates are equal, the first file found wins.
                    if (licencjaAktualizacje == null || licencjaAktualizacje.AktualizacjeDostepneDoDnia < pobrana.AktualizacjeDostepneDoDnia)
                    {
                        licencjaAktualizacje = pobrana;
                        using (StringWriter sw = new StringWriter())
                        {
                            xmlA.Save(sw);
                            // The file chosen so far is written to the database, so later reads
                            // take the database path and skip the scan.
                            LicencjeManager.ZapiszLicencje(this.baza, LicencjeManager.AKT, sw.ToString());
                        }
                    }
                }
            }
        }

        private Boolean WeryfikujPodpis(XmlDocument doc)
        {
            Boolean result = false;
            try
            {
                RSACryptoServiceProvider key = new RSACryptoServiceProvider();
                key.FromXmlString(KluczPublicznyPodpisuXML);
                SignedXml signedXml = new SignedXml(doc);
                // Only the first Signature element in the document is verified. With none, the
                // cast or LoadXml throws, and the catch below turns that into a false result.
                XmlNodeList nodeList = doc.GetElementsByTagName("Signature");
                signedXml.LoadXml((XmlElement)nodeList[0]);
                // The signature is checked against the embedded public key only, not against any
                // key carried in the document.
                result = signedXml.CheckSignature(key);
            }
            catch (Exception e)
            {
                // Every failure here, including a malformed key or a missing signature, is logged
                // and reported as an invalid signature instead of propagating.
                Log.Instancja.LogujBlad(GrupaLogLicencje, "Nie można zweryfikować podpisu cyfrowego: " + e.Message);
            }
            return result;
        }

        #endregion
    }
}
