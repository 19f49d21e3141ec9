/*
 * Serves launcher and installer clients over .NET Remoting: it reports launcher and application
 * versions, hands out the launcher installer and the application zip, and drives installation of a
 * pending update. All version, file and update methods except AktualizacjaCzyWToku and
 * AktualizacjaDajPostep throw AktualizacjaWTokuException while a static in-progress flag is set.
 * Permissions and the login block are handled through a remoting proxy to the login manager on
 * localhost, at the port from LoginManagerObject.DajPortDlaSerwisow. Installation runs in a fixed
 * order: check permission and preconditions, block all logins, set the flag, prepare the progress
 * log, then queue a pool work item that installs, lifts the block and clears the flag.
 */
using InfraLauncherContracts;
using LoginManagerService;
using LoginManagerService.Aktualizacje;
using LoginManagerService.ObslugaLicencji;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Infra.Bezpieczenstwo
{
    public class InfraLauncherObject : MarshalByRefObject, IInfraLauncher
    {
        /// <summary>
        /// Returning null gives this remoting object an infinite lifetime lease, so its server-side
        /// instance is not disconnected when a lease would otherwise expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region Aktualizacje

        /// <summary>
        /// Static, so one flag is shared by every instance in the process; it is set only in
        /// AktualizacjaZainstaluj and cleared when queueing fails or when the work item finishes.
        /// </summary>
        private static bool czyAktualizacjaWToku = false;

        /// <summary>
        /// Zwraca numer wersji IL, zawiera informację o wersji, którą będzie można zainstalować;
        /// jeżeli wersja systemu nie jest skonfigurowana - jest zwracana wersja 0.0
        /// </summary>
        /// <returns></returns>
        public Version LauncherDajNumerWersji()
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            // A null result means no system version is configured, and 0.0 is returned instead.
            DaneWersji dw = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();
            if (dw != null)
                return dw.WersjaLaunchera;
            return new Version(0, 0);
        }

        /// <summary>
        /// Zwraca bieżąco używany plik instalatora
        /// </summary>
        /// <returns></returns>
        public byte[] LauncherDajInstalator()
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            DaneWersji dw = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();
            if (dw != null) {
                // Returns null when no current version is configured, so callers must handle a
                // missing installer.
                return MenedzerWersji.Instancja.DajInstalatorLaunchera(dw);
            }
            return null;
        }

        /// <summary>
        /// Sprawdza czy powinna zostać zainstalowana nowa wersja systemu
        /// </summary>
        public bool AktualizacjaCzyOczekujeInstalacji()
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            // A non-null result from CzyOczekujeNowaWersja is the pending version, so null means
            // there is nothing to install.
            return MenedzerWersji.Instancja.CzyOczekujeNowaWersja() != null;
        }

        /// <summary>
        /// Zwraca informacje ogólne zawierające metadane oraz listę zmian w aktualizacji 
        /// oraz dostępne formaty listy zmian
        /// </summary>
        public DaneAktualizacji AktualizacjaDajInformacje(String formatListyZmian)
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            DaneAktualizacji informacje = null;
            DaneWersji dwCzegoOczekuje = MenedzerWersji.Instancja.CzyOczekujeNowaWersja();
            // With no pending version the method returns null rather than an empty
            // DaneAktualizacji.
            if (dwCzegoOczekuje != null) {
                informacje = new DaneAktualizacji();
                DaneWersji dwBiezacaWersja = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();
                // The "installed" fields stay unset when no current version is configured; the
                // changelog then starts from no lower bound.
                if (dwBiezacaWersja != null) {
                    informacje.PosiadanaWersjaDataWersji = dwBiezacaWersja.Metadane.DataWersji;
                    informacje.PosiadanaWersjaNumer = dwBiezacaWersja.WersjaAplikacji;
                    informacje.PosiadanaWersjaDataInstalacji = DateTime.Today;
                }
                informacje.CzyWymagaZmianyStruktur = true;
                informacje.NumerWersji = dwCzegoOczekuje.WersjaAplikacji;
                informacje.DataWersji = dwCzegoOczekuje.Metadane.DataWersji;
                // The formatListyZmian argument is not consulted; the changelog is always produced
                // as "txt".
                informacje.ListaZmianFormat = "txt";
                informacje.ListaZmian = DajOpisListyZmianFormatTxt(dwBiezacaWersja, dwCzegoOczekuje);
            }
            return informacje;
        }

        /// <summary>
        /// Sprawdza czy użytkownik może przeprowadzić aktualizację (czyli podać hasło)
        /// </summary>
        /// <param name="login"></param>
        /// <param name="haslo"></param>
        /// <returns></returns>
        public bool AktualizacjaCzyUprawniony(string login, string haslo)
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            int port = LoginManagerObject.DajPortDlaSerwisow();
            string uri = "RemoteLoginManager";
            // Activator.GetObject only builds a proxy to the login manager's TCP endpoint, and the
            // remote call happens on the next line, so a connection failure surfaces as an
            // exception from SprawdzUprawnienie.
            ILoginInterface2 li = (ILoginInterface2)Activator.GetObject(typeof(ILoginInterface2), "tcp://localhost:" + port.ToString() + "/" + uri);
            return li.SprawdzUprawnienie(login, haslo, "XX-ADMIN-AKTUALIZACJE");                
        }

        /// <summary>
        /// Metoda sprawdza czy można zainstalować aktualizację: czy login ma do tego prawa, 
        /// czy akutalizacja jest oczekiwana, czy wersja aktualizacji jest odpowiednia,
        /// czy system jest zablokowany, czy obecnie nie trwa już inna aktualizacja
        /// 
        /// Jeżeli zwróci null lub pusty tekst oznacza, że można zainstalować aktualizację
        /// Jeżeli zwróci tekst - wtedy aktualizacja nie będzie mogła być zainstalowana
        /// Niezależnie od tego co zwróci - rezultat ma efekt informacyjny dla użytkownika
        /// </summary>
        /// <param name="login"></param>
        /// <param name="haslo"></param>
        /// <returns></returns>
        public String AktualizacjaCzyMozeBycZainstalowana(string login, string haslo)
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            // The permission check returns early with a single message, so no other reasons are
            // collected for a caller without rights.
            if (!AktualizacjaCzyUprawniony(login, haslo)) {
                return "Nie masz uprawnień do wykonania tej akcji";
            }
            int port = LoginManagerObject.DajPortDlaSerwisow();
            string uri = "RemoteLoginManager";
            ILoginInterface2 li = (ILoginInterface2)Activator.GetObject(typeof(ILoginInterface2), "tcp://localhost:" + port.ToString() + "/" + uri);
            List<String> lPreInfo = new List<string>();
            if (li.CzyBlokadaLogowania()) {
                lPreInfo.Add("Na serwerze jest aktywna blokada logowania");
            }
            // Each element is cast to Klient, and names are de-duplicated so a user with several
            // sessions is listed once.
            System.Collections.ArrayList arr = ((ILoginInterface)li).UpdateRemote();
            if (arr != null && arr.Count > 0) {
                StringBuilder sbKlienci = new StringBuilder();
                sbKlienci.Append("W systemie są zalogowani następujący użytkownicy:");
                foreach (String sNazwaUzytkownika in 
                    arr.Cast<Klient>().Select(kl => kl.user).Distinct()) {
                    sbKlienci.AppendLine();
                    sbKlienci.Append("    - ").Append(sNazwaUzytkownika);
                }
                lPreInfo.Add(sbKlienci.ToString());
            }
            DaneWersji dwOczekujaca = MenedzerWersji.Instancja.CzyOczekujeNowaWersja();
            if (dwOczekujaca == null) {
                lPreInfo.Add("Aktualizacja nie została odnaleziona");
            } else if (!MenedzerLicencji.Instanacja(null).CzyDostepneInstalowanieAktualizacji(dwOczekujaca.Metadane.DataWersji)) {
                DateTime? dtaKDoKtorej = MenedzerLicencji.Instanacja(LoginManagerService.LoginManagerService._baza).InstalowanieAktualizacjiDostepneDoDnia();
                if (dtaKDoKtorej != null) {
                    lPreInfo.Add("Instalacja tej aktualizacji systemu INFRA jest niemożliwa. Twoje prawa do instalacji aktulizacji wygasły z dniem: " 
                        + dtaKDoKtorej.Value.ToShortDateString() + ", instalowana wersja jest z dnia: " + dwOczekujaca.Metadane.DataWersji.ToShortDateString());
                } else {
                    lPreInfo.Add("Instalacja aktualizacji systemu INFRA wymaga aktywnej Umowy o Konserwacji Oprogramowania.");
                }
            }
            // Messages are separated by a blank line; with no reasons the list is empty,
            // string.Join returns an empty string, and the caller treats that as permission to
            // install.
            return string.Join(Environment.NewLine + Environment.NewLine, lPreInfo);
        }

        /// <summary>
        /// Funkcja instaluje nową wersję systemu
        /// 1) sprawdza czy aktualizacja może zostać zainstalowana
        /// 2) zakłada blokadę logowania do systemu
        /// 3) uruchamia wątek instalujący aktualizację
        /// </summary>
        /// <param name="login"></param>
        /// <param name="haslo"></param>
        public void AktualizacjaZainstaluj(string login, string haslo)
        {
            // The first check rejects a running update without taking the lock, and the second,
            // inside the lock, catches an update started while this call was waiting.
            WyrzucWyjatekJezeliAktualizacjaWToku();
            // lockObj is an instance field, so this lock only serializes calls made on the same
            // object.
            lock (lockObj) {
                WyrzucWyjatekJezeliAktualizacjaWToku();
                Log.Instancja.LogujInformacje("Aktualizacja", "Otrzymano żądanie instalacji nowej wersji od użytkownika: " + login);
                DaneWersji oczekujaca = MenedzerWersji.Instancja.CzyOczekujeNowaWersja();
                if (oczekujaca != null) {
                    // Any non-empty reason, including logged-in users or an active login block,
                    // stops installation with an exception; the detailed reasons are only written
                    // to the log.
                    String sOdpowiedzCzyMozeBycZainstalowana = AktualizacjaCzyMozeBycZainstalowana(login, haslo);
                    if (!string.IsNullOrEmpty(sOdpowiedzCzyMozeBycZainstalowana)) {
                        Log.Instancja.LogujInformacje("Aktualizacja", "Instalacja nowej wersji niemożliwa z przyczyn: " + sOdpowiedzCzyMozeBycZainstalowana);
                        throw new InvalidOperationException("Aktualizacja nie może zostać zainstalowana, sprawdź przyczyny");
                    }
                } else if (!AktualizacjaCzyUprawniony(login, haslo)) {
                    Log.Instancja.LogujInformacje("Aktualizacja", "Instalacja nowej wersji niemożliwa z przyczyn: Nie masz uprawnień do wykonania tej akcji");
                    throw new InvalidOperationException("Aktualizacja nie może zostać zainstalowana, sprawdź przyczyny");
                }
                int port = LoginManagerObject.DajPortDlaSerwisow();
                string uri = "RemoteLoginManager";
                ILoginInterface li = (ILoginInterface)Activator.GetObject(typeof(ILoginInterface), "tcp://localhost:" + port.ToString() + "/" + uri);
                try {
                    // The flag is set only after the full login block succeeds, so a refused block
                    // leaves the state unchanged.
                    if (li.CalkowicieZablokujLogowanie(true)) {
                        czyAktualizacjaWToku = true;
                        MenedzerWersji.Instancja.PrzygotujLogPostepuInstalacji();
                        // QueueUserWorkItem returning false means no thread will ever clear the
                        // flag, so it is cleared here and the prepared progress log is cancelled.
                        if (!System.Threading.ThreadPool.QueueUserWorkItem(WykonajProcesAktualizacji, oczekujaca)) {
                            czyAktualizacjaWToku = false;
                            MenedzerWersji.Instancja.AnulujLogPostepuInstalacji("Nie można uruchomić wątku aktualizacji");
                            Log.Instancja.LogujBlad("Aktualizacja", "Nie można uruchomić wątku aktualizacji");
                            throw new InvalidOperationException("Nie można uruchomić wątku aktualizacji");
                        }
                    } else {
                        Log.Instancja.LogujInformacje("Aktualizacja", "Nie udało się założyć blokady logowania do systemu");
                        throw new InvalidOperationException("Nie udało się założyć blokady logowania do systemu");
                    }
                } catch (Exception ex) {
                    Log.Instancja.LogujBlad("Aktualizacja", "Wystąpił błąd w trakcie inicjalizacji procesu aktualizacji: " + ex.Message);
                    if (li.CalkowicieZablokujLogowanie(false)) {
                        Log.Instancja.LogujBlad("Aktualizacja", "Nie udało się wyłączyć blokady logowania do systemu");
                    }
                    throw ex;
                }
            }
        }

        private object lockObj = new object();

        /// <summary>
        /// Runs on a thread-pool thread. Install errors are logged and not rethrown, so the finally
        /// block always runs to release logins and clear the flag.
        /// </summary>
        private void WykonajProcesAktualizacji(Object daneWersjiObj)
        {
            DaneWersji dw = (DaneWersji)daneWersjiObj;
            try {
                MenedzerWersji.Instancja.ZainstalujAktualizacje(dw);
                Log.Instancja.LogujInformacje("Aktualizacja", "Kończenie pracy wątku aktualizacji");
            } catch (Exception ex) {
                Log.Instancja.LogujBlad("Aktualizacja", "Wystąpił błąd w procesie instalacji aktualizacji: " + ex.ToString());
            } finally {
                // wyłączenie blokady logowania
                try {
                    int port = LoginManagerObject.DajPortDlaSerwisow();
                    string uri = "RemoteLoginManager";
                    ILoginInterface li = (ILoginInterface)Activator.GetObject(typeof(ILoginInterface), "tcp://localhost:" + port.ToString() + "/" + uri);
                    if (li.CalkowicieZablokujLogowanie(false)) {
                        Log.Instancja.LogujOstrzezenie("Aktualizacja", "Nie udało się wyłączyć blokady logowania do systemu");
                    }
                } catch (Exception ex) {
                    Log.Instancja.LogujOstrzezenie("Aktualizacja", "Nie udało się wyłączyć blokady logowania, błąd: " + ex.ToString());
                }
                // Clearing the flag last reopens every guarded method only after the login block
                // release has been attempted.
                czyAktualizacjaWToku = false;
            }
        }

        /// <summary>
        /// Używane przez Instalator do informacji kiedy będzie można wykonać kolejny instalator
        /// </summary>
        public bool AktualizacjaCzyWToku()
        {
            return czyAktualizacjaWToku;
        }

        /// <summary>
        /// Also unguarded, so clients can read installation progress while the update runs; each
        /// call wraps the current progress log in a new reporter.
        /// </summary>
        public IPostepInstalacji AktualizacjaDajPostep()
        {
            return new ReporterPostepuInstalacjiAktualizacji(MenedzerWersji.Instancja.DajLogPostepuInstalacji());
        }

        #endregion Aktualizacje

        #region Program

        public Version ProgramDajNumerWersji()
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            // Stays at 0.0 when no current system version is configured.
            Version v = new Version(0,0);
            DaneWersji dw = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();
            if (dw != null)
                v = dw.WersjaAplikacji;
            return v;
        }

        public byte[] ProgramPobierzPlikiProgramu()
        {
            WyrzucWyjatekJezeliAktualizacjaWToku();
            byte[] plikWersji = null;
            DaneWersji dw = MenedzerWersji.Instancja.DajBiezacaWersjeSystemu();
            if (dw != null)
                plikWersji = MenedzerWersji.Instancja.DajPlikZipSystemu(dw);
            return plikWersji;
        }
        #endregion Program

        #region prywatne metody pomocnicze

        /// <summary>
        /// Returns an empty string when the pending version has no readable changelog.
        /// </summary>
        private String DajOpisListyZmianFormatTxt(DaneWersji daneWersjiBiezacej, DaneWersji daneWersjiOczekujacej)
        {
            string sRes = string.Empty;
            LoginManagerService.XML.ListaZmian_1_0.ListaZmian lz = MenedzerWersji.Instancja.OdczytajListeZmian(daneWersjiOczekujacej);
            if (lz != null) {
                Version vOdKiedyInfo = null;
                if (daneWersjiBiezacej != null) {
                    vOdKiedyInfo = new Version(daneWersjiBiezacej.WersjaAplikacji.Major, daneWersjiBiezacej.WersjaAplikacji.Minor, daneWersjiBiezacej.WersjaAplikacji.Build, daneWersjiBiezacej.WersjaAplikacji.Revision + 2);
                }
                sRes = MenedzerWersji.Instancja.DajOpisListyZmianFormatTxt(lz, vOdKiedyInfo, null, null);
            }
            return sRes;
        }

        /// <summary>
        /// Shared guard for the update, version and file methods, which must not run while an
        /// installation is in progress.
        /// </summary>
        private void WyrzucWyjatekJezeliAktualizacjaWToku()
        {
            if (AktualizacjaCzyWToku()) {
                throw new AktualizacjaWTokuException();
            }
        }
        #endregion prywatne metody pomocnicze
    }
}
