/*
 * Loads and saves groups of program settings and a list of database entries in tables where each
 * stored text is kept as Base64 of the CryptoInit.crypto.Cipher output of its UTF-16 bytes. On
 * read, the reverse chain runs: Base64, then DeCipher, then UTF-16, then Obetnij. Each options
 * class starts from the defaults set in its constructor. It reads its group through
 * Options.DajOpcjeZGrupy and overwrites only the keys it recognises, then writes every property
 * back one key at a time through Options.ZapiszWartoscOpcji. Baza does the same ciphering for rows
 * of the DataBases table and returns decoded DataTables keyed on Id, or single instances.
 * BazaEventArgs carries a Baza together with a settable Anuluj flag.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.Sql;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Resources;
using System.Reflection.Emit;
using System.Globalization;
using System.Text;
using C1.Win.C1Input;
#endregion

namespace Infra.LoginManager
{
    /// <summary>
    /// Opcje aktualizacji.
    /// </summary>
    public class OpcjeAktualizacji
    {
        // Stałe.
        public const string GrupaOpcjiAktualizacjiWBazie = "AKTUALIZACJE";

        /// <summary>
        /// Czy pobierać aktualizacje.
        /// </summary>
        public Boolean CzyPobieracAktualizacje { get; set; }

        /// <summary>
        /// Czy robić kopię.
        /// </summary>
        public Boolean CzyKopia { get; set; }

        /// <summary>
        /// Maksymalna ilość wersji w archiwum.
        /// </summary>
        public Int32 MaksymalnaIloscWersjiArchiwalnych { get; set; }

        /// <summary>
        /// Czy instalować automatycznie.
        /// </summary>
        public Boolean CzyInstalowacAutomatycznie { get; set; }

        /// <summary>
        /// Harmonogram instalacji automatycznej: częstotliwość
        /// </summary>
        public String HarmonogramAutoInstalacjiCzestotliwosc { get; set; }

        #region Konstruktor

        /// <summary>
        /// Konstruktor ustawia tylko wartości domyślne
        /// </summary>
        public OpcjeAktualizacji ()
        {
            // These defaults stay in effect for any key that OdczytajOpcjeZBazy does not find or
            // finds blank. For example, with no rows in the AKTUALIZACJE group, the result has
            // downloads and copies on, 10 archived versions, and automatic install off.
            this.CzyPobieracAktualizacje = true;
            this.CzyKopia = true;
            this.MaksymalnaIloscWersjiArchiwalnych = 10;
            this.CzyInstalowacAutomatycznie = false;
            // The schedule is held as one opaque string; this class stores and returns it
            // unchanged and never parses it.
            this.HarmonogramAutoInstalacjiCzestotliwosc = "{02:00}|1|2|3|4|5|6|7";
        }

        #endregion

        /// <summary>
        /// Zwraca listę opcji w langach walidacji w formacie Nazwa=Wartość|Nazwa=Wartość...
        /// </summary>
        public override string ToString()
        {
            // Invariant culture gives bool values as "True" or "False" whatever the user's locale.
            // The text covers the download, copy and archive-count settings, but not the
            // automatic-install flag or the schedule.
            return "CzyPobieracAktualizacje=" + this.CzyPobieracAktualizacje.ToString(CultureInfo.InvariantCulture) + 
                "|CzyKopia=" + this.CzyKopia.ToString(CultureInfo.InvariantCulture) + 
                "|MaksymalnaIloscWersjiArchiwalnych=" + this.MaksymalnaIloscWersjiArchiwalnych.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Odczytuje opcje z bazy danych.
        /// </summary>
        public static OpcjeAktualizacji OdczytajOpcjeZBazy(Infra.Bazy.DostepBd baza)
        {
            // Starting from a defaulted instance means every option absent from the database keeps
            // its constructor value.
            OpcjeAktualizacji opcje = new OpcjeAktualizacji();

            // Keys arrive already decoded to plain text, so the case labels below compare against
            // readable names. The match is case-sensitive, and unrecognised keys are passed over
            // without error.
            Dictionary<string, string> opcjeWBazie = Options.DajOpcjeZGrupy(GrupaOpcjiAktualizacjiWBazie, baza);

            foreach (string klucz in opcjeWBazie.Keys)
            {
                string wartosc = opcjeWBazie[klucz];

                // Jeżeli mamy wartość null, to nie wykona się nic, co oznacza, że opcja
                // nie zostanie zresetowana. Warto to uwzględnić w przypadku opcji, dla których domyślną
                // wartością nie jest null.
                if (!string.IsNullOrWhiteSpace(wartosc))
                {
                    switch (klucz)
                    {
                        case "CZY_POBIERAC":
                            // Text other than "True" or "False" (in any letter case) makes
                            // Convert.ToBoolean throw FormatException, so the whole read fails and
                            // no options object is returned.
                            opcje.CzyPobieracAktualizacje = WartoscToBool(wartosc);
                            break;

                        case "CZY_KOPIE":
                            opcje.CzyKopia = WartoscToBool(wartosc);
                            break;

                        case "ILE_WERSJI_ARCHIWUM":
                            // Non-numeric text throws FormatException, and a number beyond Int32
                            // throws OverflowException. No range is enforced, so a stored 0 or a
                            // negative count is taken as is.
                            opcje.MaksymalnaIloscWersjiArchiwalnych = WartoscToInt(wartosc);
                            break;

                        case "CZY_AUTO_INSTALACJA":
                            opcje.CzyInstalowacAutomatycznie = WartoscToBool(wartosc);
                            break;

                        case "HARM_AUTOINSTAL_DT_CZESTOTLIWOSC":
                            opcje.HarmonogramAutoInstalacjiCzestotliwosc = wartosc;
                            break;
                    }
                }
            }

            return opcje;
        }
        /// <summary>
        /// Writes all five options under the same key names the reader switches on, so a save
        /// followed by a read gives back equal values. Each key is a separate ZapiszWartoscOpcji
        /// call, so an exception partway leaves the earlier keys saved and the later ones at their
        /// previous stored values.
        /// </summary>
        public static void ZapiszOpcjeDoBazy(OpcjeAktualizacji opcje, Infra.Bazy.DostepBd baza)
        {
            string wartosc = BoolToWartosc(opcje.CzyPobieracAktualizacje);
            Options.ZapiszWartoscOpcji(GrupaOpcjiAktualizacjiWBazie, "CZY_POBIERAC", wartosc, baza);

            wartosc = BoolToWartosc(opcje.CzyKopia);
            Options.ZapiszWartoscOpcji(GrupaOpcjiAktualizacjiWBazie, "CZY_KOPIE", wartosc, baza);

            wartosc = IntToWartosc(opcje.MaksymalnaIloscWersjiArchiwalnych);
            Options.ZapiszWartoscOpcji(GrupaOpcjiAktualizacjiWBazie, "ILE_WERSJI_ARCHIWUM", wartosc, baza);

            wartosc = BoolToWartosc(opcje.CzyInstalowacAutomatycznie);
            Options.ZapiszWartoscOpcji(GrupaOpcjiAktualizacjiWBazie, "CZY_AUTO_INSTALACJA", wartosc, baza);

            wartosc = opcje.HarmonogramAutoInstalacjiCzestotliwosc;
            // Encoding.Unicode.GetBytes throws on a null string, so a null schedule is saved as
            // empty text. Reading it back then keeps the constructor default, because blank values
            // are skipped by the reader.
            Options.ZapiszWartoscOpcji(GrupaOpcjiAktualizacjiWBazie, "HARM_AUTOINSTAL_DT_CZESTOTLIWOSC", wartosc ?? "", baza);
        }

        /// <summary>
        /// Konwersja wartości bool do stringa zgodnie z kulturą: invariant.
        /// </summary>
        private static string BoolToWartosc(bool wartosc)
        {
            // Produces "True" or "False", exactly the text WartoscToBool accepts, so the stored
            // form does not depend on the current locale.
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Konwersja stringa do wartości bool zgodnie z kulturą: invariant.
        /// </summary>
        private static bool WartoscToBool(string wartosc)
        {
            return Convert.ToBoolean(wartosc, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Konwersja wartości int do stringa zgodnie z kulturą: invariant.
        /// </summary>
        private static string IntToWartosc(int wartosc)
        {
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Konwersja stringa do wartości int zgodnie z kulturą: invariant.
        /// </summary>
        private static int WartoscToInt(string wartosc)
        {
            // The reader filters out blank values before calling this, so only non-empty text
            // reaches the conversion.
            return Convert.ToInt32(wartosc, CultureInfo.InvariantCulture);
        }

    }

    /// <summary>
    /// Opcje harmonogramu.
    /// </summary>
    public class OpcjeHarmonogramu
    {
        // Stałe.
        public const string GrupaOpcjiKopiiWBazie = "HARMONOGRAM";

        /// <summary>
        /// Harmonogram kopii: częstotliwość
        /// </summary>
        public String HarmonogramKopiiCzestotliwosc { get; set; }

        #region Konstruktor

        /// <summary>
        /// Konstruktor ustawia tylko wartości domyślne
        /// </summary>
        public OpcjeHarmonogramu()
        {
            // Default used when the HARMONOGRAM group holds no HARMONOGRAM_DT_CZESTOTLIWOSC key.
            this.HarmonogramKopiiCzestotliwosc = "{22:00}|1|2|3|4|5";
        }

        #endregion

        /// <summary>
        /// Zwraca listę opcji w langach walidacji w formacie Nazwa=Wartość|Nazwa=Wartość...
        /// </summary>
        public override string ToString()
        {
            // The value is wrapped in double quotes. A null schedule yields just the two quotes,
            // because string concatenation treats null as empty.
            return "HarmonogramKopiiCzestotliwosc=\"" + this.HarmonogramKopiiCzestotliwosc + "\"";
        }

        /// <summary>
        /// Odczytuje opcje z bazy danych.
        /// </summary>
        public static OpcjeHarmonogramu OdczytajOpcjeZBazy(Infra.Bazy.DostepBd baza)
        {
            OpcjeHarmonogramu opcje = new OpcjeHarmonogramu();

            Dictionary<string, string> opcjeWBazie = Options.DajOpcjeZGrupy(GrupaOpcjiKopiiWBazie, baza);

            foreach (string klucz in opcjeWBazie.Keys)
            {
                string wartosc = opcjeWBazie[klucz];
                
                // There is no blank check here, unlike the other readers, so a stored empty string
                // replaces the default schedule with empty text. Since ZapiszOpcjeDoBazy saves
                // null as "", a null schedule comes back as "" rather than the default.
                switch (klucz)
                {
                    case "HARMONOGRAM_DT_CZESTOTLIWOSC":
                        opcje.HarmonogramKopiiCzestotliwosc = wartosc;
                        break;
                }
            }

            return opcje;
        }

        /// <summary>
        /// Zapisuje opcje do bazy danych.
        /// </summary>
        public static void ZapiszOpcjeDoBazy(OpcjeHarmonogramu opcje, Infra.Bazy.DostepBd baza)
        {
            string wartosc = opcje.HarmonogramKopiiCzestotliwosc;
            // Null is turned into "" because Encoding.Unicode.GetBytes throws
            // ArgumentNullException for a null string.
            Options.ZapiszWartoscOpcji(GrupaOpcjiKopiiWBazie, "HARMONOGRAM_DT_CZESTOTLIWOSC", wartosc ?? "", baza);
        }

        /// <summary>
        /// Konwersja wartości bool do stringa zgodnie z kulturą: invariant.
        /// </summary>
        private static string BoolToWartosc(bool wartosc)
        {
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Konwersja stringa do wartości bool zgodnie z kulturą: invariant.
        /// </summary>
        private static bool WartoscToBool(string wartosc)
        {
            return Convert.ToBoolean(wartosc, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Opcje CloudBackup - funkcjonalności kopii danych w chmurze danych.
    /// </summary>
    public class OpcjeCloudBackup
    {
        // Stałe.
        public const string GrupaOpcjiCludBackupWBazie = "CHMURA";

        /// <summary>
        /// Czy cloud backup jest włączone.
        /// </summary>
        public bool CzyCloudBackupWlaczone { get; set; }

        /// <summary>
        /// Czy klucz szyfrowania jest ustawiony.
        /// </summary>
        public bool CzyKluczSzyfrowaniaUstawiony
        {
            get
            {
                // Computed on every read rather than stored. A key made only of spaces counts as
                // not set, just like an empty one.
                return !string.IsNullOrWhiteSpace(this.KluczSzyfrowania);
            }
        }

        /// <summary>
        /// Klucz szyfrowania.
        /// </summary>
        public string KluczSzyfrowania { get; set; }

        /// <summary>
        /// Dodatkowy folder używany w cloudBackup.
        /// </summary>
        public string DodatkowyFolder { get; set; }

        #region Konstruktor

        /// <summary>
        /// Konstruktor, który ustawia wartości domyślne. 
        /// </summary>
        public OpcjeCloudBackup()
        {
            this.CzyCloudBackupWlaczone = false;
            // Empty strings rather than null let ToString and ZapiszOpcjeDoBazy use these values
            // straight away after construction.
            this.KluczSzyfrowania = string.Empty;
            this.DodatkowyFolder = string.Empty;
        }

        #endregion

        /// <summary>
        /// Zwraca listę opcji w langach walidacji w formacie Nazwa=Wartość|Nazwa=Wartość...
        /// </summary>
        public override string ToString()
        {
            // Reports only whether a key is present, through CzyKluczSzyfrowaniaUstawiony, and
            // never the key text itself.
            return "CzyCloudBackupWlaczone=" + this.CzyCloudBackupWlaczone.ToString(CultureInfo.InvariantCulture) +
                "|CzyKluczSzyfrowaniaUstalony=" + this.CzyKluczSzyfrowaniaUstawiony.ToString(CultureInfo.InvariantCulture) +
                "|DodatkowyFolder=" + this.DodatkowyFolder.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Odczytuje z bazy danych opcje CloudBackup.
        /// </summary>
        /// <param name="baza">Obiekt wskazujący na bazę danych.</param>
        public static OpcjeCloudBackup OdczytajOpcjeZBazy(Infra.Bazy.DostepBd baza)
        {
            OpcjeCloudBackup opcje = new OpcjeCloudBackup();

            Dictionary<string, string> opcjeWBazie = Options.DajOpcjeZGrupy(GrupaOpcjiCludBackupWBazie, baza);

            foreach (string klucz in opcjeWBazie.Keys)
            {
                string wartosc = opcjeWBazie[klucz];

                // Jeżeli mamy wartość null, to nie wykona się nic, co oznacza, że opcja
                // nie zostanie zresetowana. Warto to uwzględnić w przypadku opcji, dla których domyślną
                // wartością nie jest null.
                if (!string.IsNullOrEmpty(wartosc))
                {
                    switch (klucz)
                    {
                        case "CZY_WLACZONE":
                            // Accepts "True" or "False" in any letter case; other non-empty text
                            // throws FormatException and stops the whole read.
                            opcje.CzyCloudBackupWlaczone = WartoscToBool(wartosc);
                            break;

                        case "KLUCZ_KRYPTO":
                            // An empty stored key never gets here, so KluczSzyfrowania keeps
                            // string.Empty and CzyKluczSzyfrowaniaUstawiony stays false.
                            opcje.KluczSzyfrowania = wartosc;
                            break;

                        case "DODATKOWY_FOLDER":
                            opcje.DodatkowyFolder = wartosc;
                            break;
                    }
                }
            }

            return opcje;
        }

        /// <summary>
        /// Zapisuje opcje do bazy danych.
        /// </summary>
        /// <param name="opcje">OBiekt z opcjami.</param>
        /// <param name="baza">Obiekt wskazujący na bazę danych.</param>
        public static void ZapiszOpcjeDoBazy(OpcjeCloudBackup opcje, Infra.Bazy.DostepBd baza)
        {
            // Saves the three options under the keys the reader matches. The key text goes under
            // KLUCZ_KRYPTO through the same Cipher and Base64 step that ZapiszWartoscOpcji applies
            // to every value.
            string wartosc = BoolToWartosc(opcje.CzyCloudBackupWlaczone);
            Options.ZapiszWartoscOpcji(GrupaOpcjiCludBackupWBazie, "CZY_WLACZONE", wartosc, baza);

            wartosc = opcje.KluczSzyfrowania;
            // Null is stored as "", since the byte conversion inside ZapiszWartoscOpcji cannot
            // take null. When read back, "" is skipped, so the field returns to string.Empty.
            Options.ZapiszWartoscOpcji(GrupaOpcjiCludBackupWBazie, "KLUCZ_KRYPTO", wartosc ?? "", baza);

            wartosc = opcje.DodatkowyFolder;
            Options.ZapiszWartoscOpcji(GrupaOpcjiCludBackupWBazie, "DODATKOWY_FOLDER", wartosc ?? "", baza);
        }

        /// <summary>
        /// Konwersja wartości bool do stringa zgodnie z kulturą: invariant.
        /// </summary>
        private static string BoolToWartosc(bool wartosc)
        {
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Konwersja stringa do wartości bool zgodnie z kulturą: invariant.
        /// </summary>
        private static bool WartoscToBool(string wartosc)
        {
            return Convert.ToBoolean(wartosc, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Konwersja wartości int do stringa zgodnie z kulturą: invariant.
        /// </summary>
        private static string IntToWartosc(int wartosc)
        {
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Konwersja stringa do wartości int zgodnie z kulturą: invariant.
        /// </summary>
        private static int WartoscToInt(string wartosc)
        {
            return Convert.ToInt32(wartosc, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Opcje kopii.
    /// </summary>
    public class OpcjeKopii
    {
        // Stałe.
        public const string GrupaOpcjiKopiiWBazie = "KOPIA";

        /// <summary>
        /// Czy kopie są włączone.
        /// </summary>
        public Boolean CzyKopieWlaczone { get; set; }

        /// <summary>
        /// Czy kopia baz jest ze słownika.
        /// </summary>
        public Boolean CzyKopiaBazZeSlownika { get; set; }

        /// <summary>
        /// Czy kopia baz systemy InfraSecurity.
        /// </summary>
        public Boolean CzyKopiaInfraSecurity { get; set; }

        /// <summary>
        /// Stored under the KOPIA_DOLACZ_SYSTEM key, and defaults to true in the constructor.
        /// </summary>
        public bool CzyDolaczacSystemDoKopii { get; set; }

        /// <summary>
        /// Ile dni przechowywać kopie zwykłe (nie blokujące odtworzenie baz danych).
        /// </summary>
        public int IleDniPrzechowywacKopieZwykle { get; set; }

        #region Konstruktor

        /// <summary>
        /// Konstruktor ustawia tylko wartości domyślne
        /// </summary>
        public OpcjeKopii()
        {
            this.CzyKopieWlaczone = true;
            this.CzyKopiaBazZeSlownika = true;
            this.CzyKopiaInfraSecurity = true;
            this.CzyDolaczacSystemDoKopii = true;
            // The 180-day default applies until an ILE_DNI_PRZECHOWYWAC key with a non-empty value
            // is read.
            this.IleDniPrzechowywacKopieZwykle = 180;
        }

        #endregion

        /// <summary>
        /// Zapisuje opcje do bazy danych.
        /// </summary>
        public static void ZapiszOpcjeDoBazy(OpcjeKopii opcje, Infra.Bazy.DostepBd baza)
        {
            // Writes each of the five properties under the key name that OdczytajOpcjeZBazy
            // switches on. Each key is saved by its own call, so an exception partway leaves the
            // earlier keys already written.
            string wartosc = BoolToWartosc(opcje.CzyKopieWlaczone);
            Options.ZapiszWartoscOpcji(GrupaOpcjiKopiiWBazie, "CZY_WLACZONE", wartosc, baza);

            wartosc = BoolToWartosc(opcje.CzyKopiaBazZeSlownika);
            Options.ZapiszWartoscOpcji(GrupaOpcjiKopiiWBazie, "AUTO_BAZY_SLOWNIK", wartosc, baza);

            wartosc = BoolToWartosc(opcje.CzyKopiaInfraSecurity);
            Options.ZapiszWartoscOpcji(GrupaOpcjiKopiiWBazie, "KOPIA_INFRA_SECURITY", wartosc, baza);

            wartosc = BoolToWartosc(opcje.CzyDolaczacSystemDoKopii);
            Options.ZapiszWartoscOpcji(GrupaOpcjiKopiiWBazie, "KOPIA_DOLACZ_SYSTEM", wartosc, baza);

            wartosc = IntToWartosc(opcje.IleDniPrzechowywacKopieZwykle);
            Options.ZapiszWartoscOpcji(GrupaOpcjiKopiiWBazie, "ILE_DNI_PRZECHOWYWAC", wartosc, baza);
        }

        /// <summary>
        /// Zwraca listę opcji w langach walidacji w formacie Nazwa=Wartość|Nazwa=Wartość...
        /// </summary>
        public override string ToString()
        {
            // Covers the dictionary, InfraSecurity and system flags; CzyKopieWlaczone and the
            // retention days are not included in the text.
            return "CzyKopiaBazZeSlownika=" + this.CzyKopiaBazZeSlownika.ToString(CultureInfo.InvariantCulture) +
                "|CzyKopiaInfraSecurity=" + this.CzyKopiaInfraSecurity.ToString(CultureInfo.InvariantCulture) +
                "|CzyDolaczacSystemDoKopii=" + this.CzyDolaczacSystemDoKopii.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Odczytuje opcje z bazy danych.
        /// </summary>
        public static OpcjeKopii OdczytajOpcjeZBazy(Infra.Bazy.DostepBd baza)
        {
            OpcjeKopii opcje = new OpcjeKopii();

            Dictionary<string, string> opcjeWBazie = Options.DajOpcjeZGrupy(GrupaOpcjiKopiiWBazie, baza);

            foreach (string klucz in opcjeWBazie.Keys)
            {
                string wartosc = opcjeWBazie[klucz];

                // Jeżeli mamy wartość null, to nie wykona się nic, co oznacza, że opcja
                // nie zostanie zresetowana. Warto to uwzględnić w przypadku opcji, dla których domyślną
                // wartością nie jest null.
                if (!string.IsNullOrEmpty(wartosc))
                {
                    switch (klucz)
                    {
                        case "CZY_WLACZONE":
                            // Accepts "True" or "False" in any letter case; other text throws
                            // FormatException and aborts the read.
                            opcje.CzyKopieWlaczone = WartoscToBool(wartosc);
                            break;

                        case "AUTO_BAZY_SLOWNIK":
                            opcje.CzyKopiaBazZeSlownika = WartoscToBool(wartosc);
                            break;

                        case "KOPIA_INFRA_SECURITY":
                            opcje.CzyKopiaInfraSecurity = WartoscToBool(wartosc);
                            break;

                        case "KOPIA_DOLACZ_SYSTEM":
                            opcje.CzyDolaczacSystemDoKopii = WartoscToBool(wartosc);
                            break;

                        case "ILE_DNI_PRZECHOWYWAC":
                            // Non-numeric text throws FormatException. The number of days is not
                            // range-checked, so 0 or a negative value is kept as read.
                            opcje.IleDniPrzechowywacKopieZwykle = WartoscToInt(wartosc);
                            break;
                    }
                }
            }

            return opcje;
        }

        /// <summary>
        /// Konwersja wartości bool do stringa zgodnie z kulturą: invariant.
        /// </summary>
        private static string BoolToWartosc(bool wartosc)
        {
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Konwersja stringa do wartości bool zgodnie z kulturą: invariant.
        /// </summary>
        private static bool WartoscToBool(string wartosc)
        {
            return Convert.ToBoolean(wartosc, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Konwersja wartości int do stringa zgodnie z kulturą: invariant.
        /// </summary>
        private static string IntToWartosc(int wartosc)
        {
            return Convert.ToString(wartosc, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Konwersja stringa do wartości int zgodnie z kulturą: invariant.
        /// </summary>
        private static int WartoscToInt(string wartosc)
        {
            return Convert.ToInt32(wartosc, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Static access to the Options table, where group, key and value are each stored as Base64 of
    /// ciphered UTF-16 text. Lookups cipher the plain group and key and compare the result with the
    /// stored text, so rows are found only if Cipher gives the same output for the same input every
    /// time.
    /// </summary>
    public static class Options
    {
        /// <summary>
        /// Pobiera wartość opcji.
        /// </summary>
        public static string DajWartoscOpcji(string grupa, string opcja, Infra.Bazy.DostepBd baza)
        {
            // The ciphered group is bound to @0 and the ciphered key to @1, in the order the
            // arguments are passed to PolDajDataReader below.
            string strSql = "SELECT OptionValue\r\n" +
                "FROM    Options\r\n" +
                "WHERE   OptionGroup = @0\r\n" +
                "    AND OptionKey = @1";

            // UTF-16 (Encoding.Unicode) must match the encoding used when the rows were written,
            // or the ciphered Base64 text will not compare equal.
            byte[] grupaByte = Encoding.Unicode.GetBytes(grupa);
            byte[] opcjaByte = Encoding.Unicode.GetBytes(opcja);

            grupaByte = CryptoInit.crypto.Cipher(grupaByte);
            opcjaByte = CryptoInit.crypto.Cipher(opcjaByte);

            string grupaStr = Convert.ToBase64String(grupaByte);
            string opcjaStr = Convert.ToBase64String(opcjaByte);

            // Stays null when no row matches; CzyIstnieje relies on this null to decide between
            // UPDATE and INSERT.
            string toReturn = null;
            using (IDataReader idr = baza.PolDajDataReader(strSql,
                grupaStr, DbType.String, grupaStr.Length,
                opcjaStr, DbType.String, opcjaStr.Length))
            {
                // Only the first row is read; further rows with the same group and key are left
                // unread.
                if (idr.Read())
                {
                    toReturn = idr.GetString(0);
                    // Reverses the write chain: Base64 to bytes, then DeCipher, then UTF-16 to
                    // text, then Obetnij.
                    toReturn = Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String(toReturn))));
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Pobiera opcje z danej Grupy.
        /// </summary>
        public static Dictionary<string, string> DajOpcjeZGrupy(string grupa, Infra.Bazy.DostepBd baza)
        {
            // One query fetches every key of the group at once, so each options class needs a
            // single round trip to load.
            string strSql = "SELECT OptionKey, OptionValue\r\n" +
                "FROM    Options\r\n" +
                "WHERE   OptionGroup = @0";

            byte[] grupaByte = Encoding.Unicode.GetBytes(grupa);

            grupaByte = CryptoInit.crypto.Cipher(grupaByte);

            string grupaStr = Convert.ToBase64String(grupaByte);

            Dictionary<string, string> toReturn = new Dictionary<string, string>();
            using (IDataReader idr = baza.PolDajDataReader(strSql,
                grupaStr, DbType.String, grupaStr.Length))
            {
                // Every row of the group becomes one dictionary entry, with both columns decoded
                // in the same way as in DajWartoscOpcji.
                while (idr.Read())
                {
                    // Dictionary.Add throws ArgumentException if two rows decode to the same key,
                    // and the whole call then fails.
                    string klucz = idr.GetString(0);
                    string wartosc = idr.GetString(1);

                    // Do tablicy dodajemy WSZYSTKIE opcje (także te, dla których wartość zostanie ustawiona
                    // jako null; warto to uwzględnić)
                    toReturn.Add(Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String(klucz)))),
                          Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String(wartosc)))));
                }
            }
            return toReturn;
        }

        /// <summary>
        /// Zapisuje wartość do tabeli opcji.
        /// </summary>
        public static void ZapiszWartoscOpcji(string grupa, string opcja, string wartosc,
            Infra.Bazy.DostepBd baza)
        {
            string strSql = null;
            // The existing value is read and decoded first: a found row makes this an UPDATE, and
            // otherwise an INSERT creates the row.
            if (CzyIstnieje(grupa, opcja, baza))
            {
                // The value is @2 and the group and key are @0 and @1 in both statements, so the
                // single PolBezW call below fits either text.
                strSql = "UPDATE Options\r\n" +
                "SET OptionValue = @2\r\n" +
                "WHERE   OptionGroup = @0\r\n" +
                "    AND OptionKey = @1";
            }
            else
            {
                strSql = "INSERT INTO Options(OptionGroup, OptionKey, OptionValue) " +
                    "VALUES (@0, @1, @2)";
            }

            byte[] grupaByte = Encoding.Unicode.GetBytes(grupa);
            byte[] opcjaByte = Encoding.Unicode.GetBytes(opcja);
            // GetBytes throws ArgumentNullException for a null value, which is why the options
            // classes pass "" in place of null.
            byte[] wartoscByte = Encoding.Unicode.GetBytes(wartosc);

            grupaByte = CryptoInit.crypto.Cipher(grupaByte);
            opcjaByte = CryptoInit.crypto.Cipher(opcjaByte);
            wartoscByte = CryptoInit.crypto.Cipher(wartoscByte);

            string grupaStr = Convert.ToBase64String(grupaByte);
            string opcjaStr = Convert.ToBase64String(opcjaByte);
            string wartoscStr = Convert.ToBase64String(wartoscByte);

            // Arguments come as value, type and length triples in the order @0, @1, @2, with each
            // length taken from the Base64 text.
            baza.PolBezW(strSql,
                grupaStr, DbType.String, grupaStr.Length,
                opcjaStr, DbType.String, opcjaStr.Length,
                wartoscStr, DbType.String, wartoscStr.Length);
        }

        /// <summary>
        /// True when DajWartoscOpcji finds a row. The stored value is fully decoded only to test
        /// whether it exists.
        /// </summary>
        public static bool CzyIstnieje(string grupa, string opcja, Infra.Bazy.DostepBd baza)
        {
            return DajWartoscOpcji(grupa, opcja, baza) != null;
        }
    }

    /// <summary>
    /// Holds one DataBases entry in plain text. Static members read rows and decode them, while
    /// instance members cipher this entry's three fields and write them.
    /// </summary>
    public sealed class Baza
    {
        /// <summary>
        /// These fields are plain text here and are ciphered only when UsunBaza, DopiszBaza or
        /// ModyfikujBaza write them.
        /// </summary>
        public string connectionString;
        public string description;
        public string id;
        public Baza(string id, string connectionString, string description)
        {
            this.connectionString = connectionString;
            this.description = description;
            this.id = id;
        }

        /// <summary>
        /// Builds a new table with three string columns and fills it with decoded copies of each
        /// source row, leaving tabelaOrg unchanged. A DBNull cell makes the (string) cast throw
        /// InvalidCastException.
        /// </summary>
        private static DataTable DeszyfrujTabele(DataTable tabelaOrg)
        {
            DataTable toReturn = new DataTable("Bazy");
            toReturn.Columns.Add("Id", System.Type.GetType("System.String"));
            toReturn.Columns.Add("ConnectionString", System.Type.GetType("System.String"));
            toReturn.Columns.Add("Description", System.Type.GetType("System.String"));
            foreach (DataRow drTabela in tabelaOrg.Rows)
            {
                toReturn.Rows.Add(
                    Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)drTabela["Id"])))),
                    Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)drTabela["ConnectionString"])))),
                    Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)drTabela["Description"]))))
                    );
            }
            return toReturn;
        }

        /// <summary>
        /// Does the same as DeszyfrujTabele but for the Id column only, matching the single-column
        /// query in DajBazaWszystkieId.
        /// </summary>
        private static DataTable DeszyfrujTabeleOkrojona(DataTable tabelaOrg)
        {
            DataTable toReturn = new DataTable("Bazy");
            toReturn.Columns.Add("Id", System.Type.GetType("System.String"));
            foreach (DataRow drTabela in tabelaOrg.Rows)
            {
                toReturn.Rows.Add(
                    Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)drTabela["Id"]))))
                    );
            }
            return toReturn;
        }

        /// <summary>
        /// Returns the matching entry decoded into a new Baza, or null when no row has the given
        /// Id.
        /// </summary>
        public static Baza SzukajBaza(string Id, Infra.Bazy.DostepBd baza)
        {
            // The Id is ciphered exactly as DopiszBaza stores it, so the equality test in the
            // WHERE clause can match the stored text.
            byte[] IdByte = CryptoInit.crypto.Cipher(Encoding.Unicode.GetBytes(Id));
            DataTable dtPol = baza.PolDajDT_DA("select * from DataBases where Id=@0", "Bazy",
                    Convert.ToBase64String(IdByte),
                    DbType.String, Convert.ToBase64String(IdByte).Length);
            DataRow tabela;
            // An empty result makes Rows[0] throw, and the catch turns that into a null return.
            // When several rows match, only the first one is used.
            try
            {
                tabela = dtPol.Rows[0];
            }
            catch
            {
                return null;
            }
            return new Baza(Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)tabela["Id"])))),
                Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)tabela["ConnectionString"])))),
                Infra.Konwersje.Strings.Obetnij(Encoding.Unicode.GetString(CryptoInit.crypto.DeCipher(Convert.FromBase64String((string)tabela["Description"])))));
        }

        public static DataTable DajBazaWszystkie(Infra.Bazy.DostepBd baza)
        {
            DataTable dane;
            // The whole DataBases table is fetched and then decoded row by row.
            dane = DeszyfrujTabele(baza.PolDajDT_DA("select * from DataBases", "Bazy"));
            // A primary key on the decoded Id makes lookups such as Rows.Find possible. Setting it
            // throws if two rows decode to the same Id.
            dane.PrimaryKey = new DataColumn[] { dane.Columns["Id"] };
            return dane;
        }
        /// <summary>
        /// Uses the same query as SzukajBaza but returns a decoded DataTable, which is empty when
        /// no row matches, instead of a Baza or null.
        /// </summary>
        public static DataTable DajBazaId(string id, Infra.Bazy.DostepBd baza)
        {
            byte[] IdByte = Encoding.Unicode.GetBytes(id);
            IdByte = CryptoInit.crypto.Cipher(IdByte);
            DataTable dane;
            dane = baza.PolDajDT_DA("select * from DataBases where Id=@0", "Bazy",
                Convert.ToBase64String(IdByte),
                DbType.String, Convert.ToBase64String(IdByte).Length);
            dane = DeszyfrujTabele(dane);
            dane.PrimaryKey = new DataColumn[] { dane.Columns["Id"] };
            return dane;
        }

        /// <summary>
        /// Matches only on this instance's id, ciphered the same way DopiszBaza stored it; the
        /// connection string and description play no part.
        /// </summary>
        public void UsunBaza(Infra.Bazy.DostepBd baza)
        {
            byte[] IdByte = Encoding.Unicode.GetBytes(id);
            IdByte = CryptoInit.crypto.Cipher(IdByte);
            baza.PolBezW("delete from DataBases where Id=@0",
                Convert.ToBase64String(IdByte),
                DbType.String, Convert.ToBase64String(IdByte).Length);
        }
        /// <summary>
        /// The insert has no column list, so the three ciphered values fill the table's columns in
        /// order. This relies on the table's columns being Id, ConnectionString and Description in
        /// that order.
        /// </summary>
        public void DopiszBaza(Infra.Bazy.DostepBd baza)
        {
            byte[] IdByte = Encoding.Unicode.GetBytes(id);
            byte[] CStByte = Encoding.Unicode.GetBytes(connectionString);
            byte[] Desc = Encoding.Unicode.GetBytes(description);
            IdByte = CryptoInit.crypto.Cipher(IdByte);
            CStByte = CryptoInit.crypto.Cipher(CStByte);
            Desc = CryptoInit.crypto.Cipher(Desc);
            baza.PolBezW("insert into DataBases values(@0, @1, @2)",
                Convert.ToBase64String(IdByte),
                DbType.String, Convert.ToBase64String(IdByte).Length,
                Convert.ToBase64String(CStByte),
                DbType.String, Convert.ToBase64String(CStByte).Length,
                Convert.ToBase64String(Desc),
                DbType.String, Convert.ToBase64String(Desc).Length);
        }
        public void ModyfikujBaza(Infra.Bazy.DostepBd baza)
        {
            byte[] CStByte = Encoding.Unicode.GetBytes(connectionString);
            byte[] Desc = Encoding.Unicode.GetBytes(description);
            byte[] IdByte = Encoding.Unicode.GetBytes(id);
            CStByte = CryptoInit.crypto.Cipher(CStByte);
            Desc = CryptoInit.crypto.Cipher(Desc);
            IdByte = CryptoInit.crypto.Cipher(IdByte);
            baza.PolBezW("update DataBases set Description=@0 ,ConnectionString=@1 where Id=@2",
                Convert.ToBase64String(Desc),
                DbType.String, Convert.ToBase64String(Desc).Length,
                Convert.ToBase64String(CStByte),
                DbType.String, Convert.ToBase64String(CStByte).Length,
                Convert.ToBase64String(IdByte),
                DbType.String, Convert.ToBase64String(IdByte).Length);
        }

        /// <summary>
        /// Only the Id column is queried and decoded, so connection strings are never deciphered
        /// when only the list of entries is needed.
        /// </summary>
        public static DataTable DajBazaWszystkieId(Infra.Bazy.DostepBd baza)
        {
            DataTable dane;
            dane = DeszyfrujTabeleOkrojona(baza.PolDajDT_DA("select Id from DataBases", "Bazy"));
            dane.PrimaryKey = new DataColumn[] { dane.Columns["Id"] };
            return dane;
        }
    }
    /// <summary>
    /// Passes a Baza to event handlers together with the Anuluj flag.
    /// </summary>
    public class BazaEventArgs : EventArgs
    {
        public BazaEventArgs(Baza baza, bool anuluj)
        {
            this.Baza = baza;
            this.Anuluj = anuluj;
        }

        /// <summary>
        /// Set only by the constructor, so handlers cannot swap the entry.
        /// </summary>
        public Baza Baza { get; private set; }
        /// <summary>
        /// Has a public setter, so a handler can change the value after the args are built, and the
        /// code that raised the event can read it back.
        /// </summary>
        public bool Anuluj { get; set; }
    }
}
