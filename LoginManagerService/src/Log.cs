using System.Diagnostics;
using Infra;
using Infra.LoginManager;
using Infra.Bazy;

namespace LoginManagerService {
	/// <summary>
	/// Klasa umożliwiająca zapisanie wiadomości do logu w bazie danych.
	/// </summary>
	public class Log {
		/// <summary>
		/// Values are stored in the database as the message type, so changing them changes the
		/// meaning of existing rows.
		/// </summary>
		public const int TypLoguSlad = 0;
		public const int TypLoguInformacja = 1;
		public const int TypLoguOstrzezenie = 50;
		public const int TypLoguBlad = 90;
		private DostepBd baza;
		Common.Logging.ILog commonLog;

		public static readonly Log Instancja = new Log();

		private Log() {
                  
			// A failure to get the Common.Logging logger leaves commonLog null, and every write
			// then skips it.
			try {
				commonLog = Common.Logging.LogManager.GetLogger<Log>();
			}
			catch { }

		}//Log

		/// <summary>
		/// Zapisuje do logu informację.
		/// </summary>
		/// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
		/// <param name="wiadomosc">Wiadomość</param>
		public void LogujInformacje(string grupa, string wiadomosc) {
			LogujWiadomosc(grupa, wiadomosc, TypLoguInformacja);
		}//LogujInformacje

		/// <summary>
		/// Zapisuje do logu ostrzeżenie.
		/// </summary>
		/// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
		/// <param name="wiadomosc">Wiadomość</param>
		public void LogujOstrzezenie(string grupa, string wiadomosc) {
			LogujWiadomosc(grupa, wiadomosc, TypLoguOstrzezenie);
		}//LogujOstrzezenie

		/// <summary>
		/// Zapisuje do logu komunikat o błędzie.
		/// </summary>
		/// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
		/// <param name="wiadomosc">Wiadomość</param>
		public void LogujBlad(string grupa, string wiadomosc) {
			LogujWiadomosc(grupa, wiadomosc, TypLoguBlad);
		}//LogujBlad

		/// <summary>
		/// Zapisuje do logu komunikat na poziomie śladu. Wpisy na poziomie śladu nie są zapisywane do bazy danych.
		/// </summary>
		/// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
		/// <param name="wiadomosc">Wiadomość</param>
		public void LogujSlad(string grupa, string wiadomosc) {
			LogujWiadomosc(grupa, wiadomosc, TypLoguSlad);
		}//LogujSlad

		/// <summary>
		/// Zapisuje do logu informację.
		/// </summary>
		/// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
		/// <param name="wiadomosc">Wiadomość</param>
		/// <param name="typ">Typ wpisu</param>
		public void LogujWiadomosc(string grupa, string wiadomosc, int typ)
		{
			try
			{

				switch (typ)
				{
					case TypLoguInformacja:
						commonLog?.Info(grupa + " " + wiadomosc);
						break;
					case TypLoguOstrzezenie:
						commonLog?.Warn(grupa + " " + wiadomosc);
						break;
					case TypLoguBlad:
						commonLog?.Error(grupa + " " + wiadomosc);
						break;
					case TypLoguSlad:
						commonLog?.Trace(grupa + " " + wiadomosc);
						break;
					// Unknown types are logged at trace level but, unlike TypLoguSlad, are still
					// written to the database.
					default:
						commonLog?.Trace(grupa + " " + wiadomosc);
						break;
				}
			}
			catch
			{
			}

			//zapis do logu w bazie danych
			if (typ != TypLoguSlad)
				MessageLog.Dopisz(grupa, wiadomosc, typ, baza);
		}//LogujWiadomosc

		/// <summary>
		/// Until this is called, baza is null when passed to MessageLog.Dopisz.
		/// </summary>
		public void Konfiguruj(DostepBd baza) {
			this.baza = baza;
		}//Konfiguruj
	}//Log
}//LoginManagerService
