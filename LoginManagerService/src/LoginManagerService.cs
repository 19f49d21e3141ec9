using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using System.Xml.Serialization;
using Infra.Bazy;
using Infra.Bezpieczenstwo;
using LoginManagerService.ObslugaBaz;
using LoginManagerService.ObslugaLicencji;

namespace LoginManagerService {
	/// <summary>
	/// Serwis wykorzystywany do wybierania bazy otwieranej w programie systemowym oraz uaktualniania plików konfiguracyjnych programu systemowego.
	/// Powinien działać na tym samym serwerze na którym jest zainstalowany serwer bazy danych oraz oprogramowanie systemowe.
	/// </summary>
	public class LoginManagerService : ServiceBase {
		/// <summary>
		/// Instancja łącząca komunikację z interfejsem komunikacyjnym serwera, uwalnianie zasobów itp.
		/// </summary>
		internal static LoginManagerObject lm = null;
		public static DostepBd _baza;

		private IContainer components;

		/// <summary>
		/// Klasa wywoływana przez Windows w momencie uruchamiania serwisu
		/// </summary>
		public LoginManagerService() {
			InitializeComponent();
		}//LoginManagerService

		/// <summary>
		/// Metoda wywoływana przez Windows w momencie uruchamiania serwisu.
		/// </summary>
		/// <param name="args">Argumenty uruchomieniowe.</param>
		protected override void OnStart(string[] args) {
			try {
				//Utworzenie instancji interfejsu komunikacyjnego
				lm = new LoginManagerObject();

				//Ustawienie baz danych
				var baza = LoginManagerObject.DajBaze();
				_baza = baza;
				var bazaLog = LoginManagerObject.DajBazeLog();

				// Subfolders below are resolved against the assembly folder, not the working
				// directory, which for a service is usually the system folder.
				string miejsceUruchomienia = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

				// The database log is configured first so that the managers configured after it
				// can log to the database.
				Log.Instancja.Konfiguruj(bazaLog);

				MenedzerBazDanych.Instancja.Konfiguruj(baza);

				string nazwaPodkataloguWprogramowaniu = "Licencje";
				string sciezkaDoKataloguLicencji = Path.Combine(miejsceUruchomienia, nazwaPodkataloguWprogramowaniu);
				// The licence manager is configured before the licence table is created; both use
				// the main database, not the log database.
				MenedzerLicencji.Instanacja(_baza).Konfiguruj(sciezkaDoKataloguLicencji);
				ZensaRex.Licencje.Licencje.CreateTableIfNotExists(_baza);

				string nazwaPodkataloguWersji = "Wersje";
				string sciezkaDoKataloguWersji = Path.Combine(miejsceUruchomienia, nazwaPodkataloguWersji);
				Aktualizacje.MenedzerWersji.Instancja.Konfiguruj(sciezkaDoKataloguWersji, baza);

				string nazwaPodkataloguKopii = "Kopie";
				string sciezkaDoKataloguKopii = Path.Combine(miejsceUruchomienia, nazwaPodkataloguKopii);
				MenedzerKopii.Instancja.Konfiguruj(sciezkaDoKataloguKopii, baza);

				string nazwaPodkataloguLib = "Lib";
				string sciezkaDoPlikowLib = Path.Combine(miejsceUruchomienia, nazwaPodkataloguLib);
				// Cloud backup gets the local backup folder too, so it must stay consistent with
				// the path given to the backup manager.
				MenedzerCloudBackup.Instancja.Konfiguruj(sciezkaDoPlikowLib, sciezkaDoKataloguKopii, baza);

				string nazwaPodkataloguSHWS = "SHWS";
				string sciezkaDoPlikowSHWS = Path.Combine(miejsceUruchomienia, nazwaPodkataloguSHWS);
				SelfHostedWebServer.MenedzerSHWebServer.Instancja.Konfiguruj(sciezkaDoPlikowSHWS, baza);

				// The scheduler is started last, once every manager its jobs may use has been
				// configured.
				Harmonogram.MenedzerHarmonogram.Instancja.Konfiguruj(baza);
				Harmonogram.MenedzerHarmonogram.Instancja.UruchomHarmonogram();
			}
			catch (Exception ex) {
				// Errors are swallowed so Windows still sees the service as started; the failure
				// is visible only in the logs.
				LogAwaryjny.LogujBlad(LogAwaryjny.ZrodloDziennikaZdarzen, "Wystąpił błąd przy uruchamianiu usługi " + LogAwaryjny.ZrodloDziennikaZdarzen + ": " + Environment.NewLine + ex.ToString());
				ZalogujSzczegolyBleduLadowaniaZestawow(ex);
				// The outer exception and its inner exception are both checked, since a type load
				// failure may arrive wrapped.
				ZalogujSzczegolyBleduLadowaniaZestawow(ex.InnerException);

				// The database log may itself be what failed to configure, so this write is
				// allowed to fail silently.
				try {
					Log.Instancja.LogujBlad(LogAwaryjny.ZrodloDziennikaZdarzen, "Błąd uruchomienia usługi: " + ex.ToString());
				}
				catch { }
			}
		}//OnStart

		/// <summary>
		/// Zapisuje szczegóły błędu ładowania zestawów do dziennika awaryjnego.
		/// </summary>
		/// <param name="ex">Wyjątek do spodziania, może być nullem.</param>
		private static void ZalogujSzczegolyBleduLadowaniaZestawow(Exception ex) {
			var rtle = ex as ReflectionTypeLoadException;

			// Only the first loader exception is logged.
			if (rtle == null || rtle.LoaderExceptions == null || rtle.LoaderExceptions.Length == 0)
				return;

			LogAwaryjny.LogujBlad(LogAwaryjny.ZrodloDziennikaZdarzen, "Wystąpił błąd ładowania zestawu usługi " + LogAwaryjny.ZrodloDziennikaZdarzen + ": " + Environment.NewLine + rtle.LoaderExceptions[0].ToString());
		}//ZalogujSzczegolyBleduLadowaniaZestawow

		/// <summary>
		/// Metoda wywoływana przez Windows w momencie zatrzymywania serwisu.
		/// </summary>
		protected override void OnStop() {
			try {
				// The scheduler is stopped first so that no job starts while the web server and lm
				// are being shut down.
				Harmonogram.MenedzerHarmonogram.Instancja.ZatrzymajHarmonogram();
			}
			catch (Exception e) {
				LogAwaryjny.LogujBlad(LogAwaryjny.ZrodloDziennikaZdarzen, "Wystąpił błąd przy zatrzymywaniu usługi " + LogAwaryjny.ZrodloDziennikaZdarzen + ": " + Environment.NewLine + e.ToString());
			}

			//Zwolnienie instancji łączącej komunikację z inferfejsem komunikacyjnym serwera, uwalnianie zasobów itp.
			if (lm != null) {
				try {
					// A false result only goes to Trace; Unregister still runs.
					if (!SelfHostedWebServer.MenedzerSHWebServer.Instancja.ZatrzymajSHWS())
						Trace.WriteLine("Wystąpił błąd przu zatrzymywaniu wewnętrznego serwera WWW");
					lm.Unregister();
				}
				catch (Exception e) {
					LogAwaryjny.LogujBlad(LogAwaryjny.ZrodloDziennikaZdarzen, "Wystąpił błąd przy zatrzymywaniu usługi " + LogAwaryjny.ZrodloDziennikaZdarzen + ": " + Environment.NewLine + e.ToString());
				}
			}
		}//OnStop

		/// <summary>
		/// Zwalnia zasoby używane przez obiekt
		/// </summary>
		/// <param name="disposing">True jeżeli zwolnić wszystkie zasoby, false jeżeli tylko niezarządzane.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}//Dispose

		/// <summary>
		/// Inicjalizuje komponenty serwisu.
		/// </summary>
		private void InitializeComponent() {
			ServiceName = "LoginManagerService";
		}//InitializeComponent
	}//LoginManagerService
}//LoginManagerService
