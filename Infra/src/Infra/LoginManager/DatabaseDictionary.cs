using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;

using Infra.Bazy;
using Infra.Bezpieczenstwo;

namespace Infra.LoginManager
{
    /// <summary>
    /// Single shared instance obtained through DajSlownik. It owns the three forms, which hide
    /// rather than close so that they are reused between calls.
    /// </summary>
    public sealed class DatabaseDictionary
    {
        /// <summary>
        /// Referencja do formularza właściwego
        /// </summary>
        private DatabaseDictionaryForm frmMain;
        /// <summary>
        /// Referencja do formularza Dodaj/Modyfikuj
        /// </summary>
        private DatabaseEditForm frmDM;
        /// <summary>
        /// Referencja do formularza szukaj
        /// </summary>
        private DatabaseSearchForm frmS;
        /// <summary>
        /// Przechowalnia instancji singletona
        /// </summary>
        private static DatabaseDictionary slBaz;
        /// <summary>
        /// Znacznik instancji
        /// </summary>
        private static bool istnieje;
        /// <summary>
        /// Dostęp do bazy danych
        /// </summary>
        private DostepBd baza;

        /// <summary>
        /// Referencja do okna wywołującego
        /// </summary>
        private Form wywolujaca;

        /// <summary>
        /// Znaleziona baza
        /// </summary>
        internal Baza znaleziony;

        /// <summary>
        /// Uprawnienia dla operatora
        /// </summary>
        /// <param name="upr">Obiekt klasy Uprawnienia</param>
        /// <param name="menu">Menu czyli referencja do menu okna formatki</param>
        public void ApplyPermissions(Uprawnienia upr, MainMenu menu)
        {
            frmMain.ApplyPermissions(upr, menu);
        }

        /// <summary>
        /// Konstruktor słownika bazy danych
        /// </summary>
        /// <param name="baza">Dostęp do bazy</param>
        /// <param name="menu">Menu kontekstowe</param>
        private DatabaseDictionary(DostepBd baza, MainMenu menu)
        {
            // Referencja do formy właściwej
            this.frmMain = new DatabaseDictionaryForm(this, menu);
            // Formularz dodawania/zmiany
            this.frmDM = new DatabaseEditForm(this);
            // Formularz szukania
            this.frmS = new DatabaseSearchForm(this);
            // Ustaw znacznik i referencję singletona
            istnieje = true;
            slBaz = this;
            this.baza = baza;
        }

        /// <summary>
        /// Tworzy instancję singletona
        /// </summary>
        /// <param name="baza">Dostęp do bazy</param>
        /// <param name="menu">Menu prawy klawisz</param>
        /// <returns>Obiekt DatabaseDictionary</returns>
        public static DatabaseDictionary DajSlownik(DostepBd baza, MainMenu menu)
        {
            // Once an instance exists, the arguments are ignored and the first call's DostepBd and
            // menu stay in use.
            if (istnieje)
            {
                return slBaz;
            }
            else
            {
                return new DatabaseDictionary(baza, menu);
            }
        }
        
        /// <summary>
        /// Pokazuje słownik baz danych, okno wywołujące, zdarzenie dla okna wywołującego
        /// </summary>
        /// <param name="wywolujaca">Okno wywołujące</param>
        /// <param name="dopiszZmienCallback">Zdarzenie przy modyfikacji bazy</param>
        public void PokazSlownik(Form wywolujaca, EventHandler<BazaEventArgs> dopiszZmienCallback)
        {
            this.wywolujaca = wywolujaca;
            // Załaduj dane
            frmMain.UstawDane(OdswiezDane());
            if (dopiszZmienCallback != null)
            {
                // Dodaj zdarzenie przy dopisywaniu/modyfikowaniu danych
                frmMain.DopiszZmienBaze -= dopiszZmienCallback;// na wszelki wypadek
                // The removal just before this makes repeated calls with the same handler leave
                // one subscription instead of one per call.
                frmMain.DopiszZmienBaze += dopiszZmienCallback;
            }
            // Pokaż okno
            frmMain.Show(wywolujaca);
        }

        internal DataTable OdswiezDane()
        {
            // The full list is reloaded from the database each time. Both forms call this after
            // every change.
            return Baza.DajBazaWszystkie(this.baza);
        }

        /// <summary>
        /// Dodaje bazę do słownika
        /// </summary>
        /// <param name="bazaDanych">Dane bazy do dodania</param>
        /// <returns>true-doday, false-nie dodany</returns>
        public bool DodajBaza(Baza bazaDanych)
        {
            // Otwórz połączenie
            this.baza.OtworzPolaczenie();
            // Otwórz transakcję
            this.baza.OtworzTransakcje();
            // Every path ends both the transaction and the connection. It commits only when
            // DopiszBaza succeeds and rolls back otherwise.
            try
            {
                // Dopisz
                bazaDanych.DopiszBaza(this.baza);
                // Zatwierdź
                this.baza.ZamknijTransakcje(true);
                // Zamknij
                this.baza.ZamknijPolaczenie();
                return true;
            }
            catch (Exception err) // Wyjątek
            {
                // Odwołaj Transakcję
                this.baza.ZamknijTransakcje(false);
                // Zamknij
                this.baza.ZamknijPolaczenie();
                // Failures are reported here and turned into false, so callers never see the
                // exception.
                MessageBox.Show("Dopisywanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(err.ToString());
                return false;
            }
        }

        /// <summary>
        /// Usuwa bazę danych
        /// </summary>
        /// <param name="connectionString">Identyfikator bazy danych</param>
        /// <returns>True-usunięto, false-nie usunięto</returns>
        public bool UsunBaza(string connectionString)
        {
            baza.OtworzPolaczenie();
            try
            {
                Baza usun = Baza.SzukajBaza(connectionString, this.baza);
                // The lookup's connection is closed first because the overload below opens the
                // connection and a transaction itself.
                baza.ZamknijPolaczenie();
                // Usuń znalezioną
                return UsunBaza(usun);
            }
            catch
            {
                baza.ZamknijPolaczenie();
                MessageBox.Show("Usuwanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Usuwa bazę danych
        /// </summary>
        /// <param name="bazaDanych">Dane bazy do usunięcia</param>
        /// <returns>True-usunięto, false-nie usunięto</returns>
        public bool UsunBaza(Baza bazaDanych)
        {
            // Same pattern as DodajBaza: commit and close on success, roll back and close on any
            // exception, and report failure as false.
            baza.OtworzPolaczenie();
            baza.OtworzTransakcje();
            try
            {
                bazaDanych.UsunBaza(baza);
                baza.ZamknijTransakcje(true);
                baza.ZamknijPolaczenie();
                return true;
            }
            catch
            {
                baza.ZamknijTransakcje(false);
                baza.ZamknijPolaczenie();
                MessageBox.Show("Usuwanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Pokaż formularz szukania
        /// </summary>
        /// <param name="dopiszZmienCallback">Funkcja zwrotna</param>
        /// <returns>Znaleziona baza</returns>
        public Baza SearchDatabase(EventHandler<BazaEventArgs> dopiszZmienCallback)
        {
            // Najpierw czyścimy ewentualny znaleziony
            znaleziony = null;
            // Załaduj dane
            frmS.UstawDane(OdswiezDane());
            // The handler is attached only for this dialog and removed afterwards, so the shared
            // search form never keeps a caller's handler between searches.
            if (dopiszZmienCallback != null)
            {
                // Dodaj zdarzenie przy dopisywaniu/modyfikowaniu danych
                frmS.DopiszZmienBaze += dopiszZmienCallback;
            }
            // Pokaż okno
            frmS.ShowDialog();
            while (frmS.Visible)
            {
                Thread.Sleep(100);
            }
            if (dopiszZmienCallback != null)
            {
                // Zdejmij zdarzenie po zamknięciu
                frmS.DopiszZmienBaze -= dopiszZmienCallback;
            }
            // This is null unless Zatwierdź was pressed on a selected row during this call, since
            // znaleziony is cleared before the form is shown.
            return this.znaleziony;
        }

        /// <summary>
        /// Szuka Bazy po identyfikatorze
        /// </summary>
        /// <param name="id">Identyfikator</param>
        /// <returns>Zwraca obiek bazy danych lub nullnie znaleziony</returns>
        public Baza FindDatabase(string id)
        {
            return Baza.SzukajBaza(id, this.baza);
        }

        /// <summary>
        /// Szuka bazy po identyfikatorze
        /// </summary>
        /// <param name="id">Identyfikator</param>
        /// <returns>DataTable</returns>
        public DataTable FindDatabaseData(string id)
        {
            return Baza.DajBazaId(id, this.baza);
        }

        /// <summary>
        /// Dodajemy bazę danych, obie formy otwierane jako modalne
        /// </summary>
        /// <returns>Dopisana baza lub null</returns>
        public Baza DodajBaza()
        {
            // The edit form is prepared for a new record before it is shown modally. The result is
            // whatever the form leaves in DaneWprowadzoneBaza.
            frmDM.DopiszBaza();
            frmDM.ShowDialog();
            while (frmDM.Visible)
            {
                Thread.Sleep(100);
            }
            return frmDM.DaneWprowadzoneBaza;
        }

        /// <summary>
        /// Zmiana informacji o bazie danych
        /// </summary>
        /// <param name="id">Identyfikator bazy danych</param>
        /// <returns>Zmieniona baza lub null</returns>
        public Baza ModyfikujBaza(string id)
        {
            // Szukaj bazy
            Baza ModyfikowanyBaza = Baza.SzukajBaza(id, this.baza);
            // The found record is loaded into the shared edit form. The search form treats a null
            // result as no change.
            frmDM.ModyfikujBaza(ModyfikowanyBaza);
            frmDM.ShowDialog();
            while (frmDM.Visible)
            {
                Thread.Sleep(100);
            }
            return frmDM.DaneWprowadzoneBaza;
        }

        /// <summary>
        /// Modyfikuj bazę danych
        /// </summary>
        /// <param name="bazaDanych">Nowe dane bazy danych</param>
        /// <returns>true-zmieniono, false-nie zmieniono</returns>
        public bool ModyfikujBaza(Baza bazaDanych)
        {
            // The search form also calls this to write back the earlier record when a subscriber
            // vetoes a change.
            this.baza.OtworzPolaczenie();
            this.baza.OtworzTransakcje();
            try
            {
                bazaDanych.ModyfikujBaza(this.baza);
                // Zatwierdź
                this.baza.ZamknijTransakcje(true);
                // Zamknij
                this.baza.ZamknijPolaczenie();
                return true;
            }
            catch (Exception err)
            {
                // Odwołaj
                this.baza.ZamknijTransakcje(false);
                // Zamknij
                this.baza.ZamknijPolaczenie();
                MessageBox.Show("Modyfikowanie nie powiodło się", "Błąd", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Console.WriteLine(err.ToString());
                return false;
            }
        }

        /// <summary>
        /// This reports only the main dictionary window; the search and edit forms are not
        /// considered.
        /// </summary>
        public bool IsVisible()
        {
            return frmMain.Visible;
        }

        /// <summary>
        /// Hiding keeps frmMain for the next PokazSlownik, and the calling window is shown and
        /// brought forward again.
        /// </summary>
        public void HideDictionary()
        {
            // Nie wiem czy widoczny
            frmMain.Hide();
            // Jeśli okno wywołujące określone to je pokaż
            if (wywolujaca != null)
            {
                wywolujaca.Show();
                // Wyciągnij
                wywolujaca.Select();
            }
        }

        /// <summary>
        /// Testuje connection 
        /// </summary>
        /// <param name="connectionString">Connection do przetestowania</param>
        /// <returns>true-połączenie udane, false-połączenie nieudane</returns>
        internal bool TestujConStr(string connectionString)
        {
            // Any exception while creating, opening or closing the connection yields false. On
            // success the connection is closed straight away.
            bool sukces = false;
            try
            {
                // Utwórz dostęp do bazy
                DostepBd NowaBaza = FabrykaDostepu.DajDostepBd(connectionString);
                NowaBaza.OtworzPolaczenie();
                NowaBaza.ZamknijPolaczenie();
                sukces = true;
            }
            catch
            { }
            return sukces;
        }
    }
}
