using System.Collections.Generic;
using System.Linq;
using System.Threading;
using LoginManagerServiceContracts;

namespace LoginManagerService
{
  /// <summary>
  /// Klasa umożliwiająca śledzenie postępu akcji wykonywanej przez LoginManagerService.
  /// </summary>
  public class LogPostepuAkcji
  {
    /// <summary>
    /// Zwraca true, jeżeli akcja została zakończona i znane są jej wyniki. Zwraca false, jeżeli akcja jest w toku.
    /// </summary>
    public bool CzyZakonczony()
    {
      // Any entry marked as finishing ends the action, not only the last one; an empty log counts
      // as still running.
      lock (lockObj)
        return statusy.Count > 0 && statusy.Any(s => s.CzyZakonczona);
    }//CzyZakonczony

    /// <summary>
    /// Dodaje do dziennika informację o tym, że w trakcie akcji zostały wykonane opisane czynności dotyczące jednego zestawu.
    /// </summary>
    /// <param name="status">Informacja o wykonanych czynnościach</param>
    public void DodajWpis(StatusAkcji status)
    {
      lock (lockObj)
      {
        statusy.Add(status);
      }
    }//DodajWpis

    /// <summary>
    /// Zwraca liczbę wpisów w dzienniku.
    /// </summary>
    public int DajLiczbeWpisow()
    {
      lock (lockObj)
        return statusy.Count;
    }//DajLiczbeWpisow

    /// <summary>
    /// Enumeruje kolejne wpisy w dzienniku. Jeżeli czynności trwają, enumerator zaczeka na utworzenie kolejnego wpisu.
    /// Po zwróceniu wpisu oznaczonego jako kończący akcję enumeracja się kończy.
    /// </summary>
    public IEnumerator<StatusAkcji> Enumeruj()
    {
      int numerWpisu = 0;
      bool koniec = false;
      while (!koniec)
      {
        // Polls every 250 ms with no timeout, so enumeration blocks forever if no finishing entry
        // is ever added.
        while (numerWpisu >= DajLiczbeWpisow())
          Thread.Sleep(250);

        StatusAkcji wpis = null;
        // The list is only read under the lock because another thread may be adding to it at the
        // same moment.
        lock (lockObj)
          wpis = statusy[numerWpisu];

        // The finishing entry is still yielded before the loop stops, so the caller always sees
        // it.
        koniec = wpis.CzyZakonczona;
        ++numerWpisu;

        yield return wpis;
      }//while
    }//Enumeruj

    public IEnumerator<StatusAkcji> GetEnumerator()
    {
      return Enumeruj();
    }//GetEnumerator

    List<StatusAkcji> statusy = new List<StatusAkcji>();
    object lockObj = new object();
  }//LogPostepuAkcji
}//LoginManagerService
