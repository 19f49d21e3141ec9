using System.Diagnostics;
using Common.Logging;

namespace LoginManagerService
{
  /// <summary>
  /// Klasa do zapisywania niecodziennych wpisów w dzienniku Windows i Common.Logging.
  /// </summary>
  public static class LogAwaryjny
  {
    /// <summary>
    /// Nazwa dziennika do którego zapisane zostaną wpisy.
    /// </summary>
    public const string NazwaDziennikaZdarzen = "Application";

    /// <summary>
    /// Źródło z którego dokonywany jest wpis do dziennika.
    /// </summary>
    public const string ZrodloDziennikaZdarzen = "LoginManagerService";

    /// <summary>
    /// Maksymalna dopuszczalna długość wiadomości przekazywanej do dziennika Windows do obcięcia.
    /// </summary>
    const int MaksDlugoscWpisu = 30000;

    private static ILog commonLog;

    /// <summary>
    /// Logger errors are swallowed so that failing to configure Common.Logging cannot break
    /// emergency logging.
    /// </summary>
    static LogAwaryjny()
    {
      try
      {
        commonLog = LogManager.GetLogger(typeof(LogAwaryjny));
      }
      catch { }
    }

    /// <summary>
    /// Zapisuje informację do dziennika systemu Windows.
    /// </summary>
    /// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
    /// <param name="wiadomosc">Wiadomość</param>
    public static void LogujInformacje(string grupa, string wiadomosc)
    {
      Loguj(grupa, wiadomosc, EventLogEntryType.Information, true);
    }//LogujInformacje

    /// <summary>
    /// Zapisuje ostrzeżenie do dziennika systemu Windows.
    /// </summary>
    /// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
    /// <param name="wiadomosc">Wiadomość</param>
    public static void LogujOstrzezenie(string grupa, string wiadomosc)
    {
      Loguj(grupa, wiadomosc, EventLogEntryType.Warning, true);
    }//LogujOstrzezenie

    /// <summary>
    /// Zapisuje komunikat o błędzie do dziennika systemu Windows.
    /// </summary>
    /// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
    /// <param name="wiadomosc">Wiadomość</param>
    public static void LogujBlad(string grupa, string wiadomosc)
    {
      Loguj(grupa, wiadomosc, EventLogEntryType.Error, true);
    }//LogujBlad
    /// <summary>
    /// Zapisuje wiadomość do dziennika.
    /// </summary>
    /// <param name="grupa">Grupa z którą związany jest wpis do logu.</param>
    /// <param name="wiadomosc">Wiadomość</param>
    /// <param name="typ">Typ wpisu (błąd, ostrzeżenie, informacja)</param>
    /// <param name="czyDoDziennikaZdarzen">Czy wiadomość ma być zapisana również jako wpis do dziennika systemu Windows, czy tylko w dzienniku Common.Logging</param>
    public static void Loguj(string grupa, string wiadomosc, EventLogEntryType typ, bool czyDoDziennikaZdarzen)
    {
      string wiadomoscSzczegolowa = grupa + " " + wiadomosc;
      try
      {
        switch (typ)
        {
          case EventLogEntryType.Error:
            commonLog?.Error(wiadomoscSzczegolowa);
            break;
          case EventLogEntryType.Warning:
            commonLog?.Warn(wiadomoscSzczegolowa);
            break;
          default:
            commonLog?.Info(wiadomoscSzczegolowa);
            break;
        }
      }
      catch
      {
      }

      // When false, the entry goes only to Common.Logging and the length limit is not applied.
      if (!czyDoDziennikaZdarzen)
        return;

      try
      {
        // Text over 30000 characters is cut to 30000 plus a suffix, because the Windows event log
        // limits entry size.
        if (wiadomoscSzczegolowa.Length > MaksDlugoscWpisu)
        {
          wiadomoscSzczegolowa = wiadomoscSzczegolowa.Substring(0, MaksDlugoscWpisu) + "... (wiadomość obcięta)";
        }
        using (var log = new EventLog())
        {
          log.Log = NazwaDziennikaZdarzen;
          // Writing with this source may fail if the source is not registered; the catch then
          // falls back to Trace.
          log.Source = ZrodloDziennikaZdarzen;
          log.WriteEntry(wiadomoscSzczegolowa, typ);
        }
      }
      catch
      {
        // This is the last fallback; any failure here is ignored so that logging never throws.
        try { Trace.WriteLine(wiadomoscSzczegolowa); }
        catch { }
      }
    }//Loguj
  }//LogAwaryjny
}//LoginManagerService
