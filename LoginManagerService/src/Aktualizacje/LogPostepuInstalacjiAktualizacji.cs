using InfraLauncherContracts;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace LoginManagerService.Aktualizacje
{
    /// <summary>
    /// Log wiadomości postępu instalacji aktualizacji
    /// </summary>
    public class LogPostepuInstalacjiAktualizacji
    {
        private List<StatusInstalacji> statusy = new List<StatusInstalacji>();
        private object lockObj = new object();

        /// <summary>
        /// Dodaje nowy status postępu instalacji do logu
        /// </summary>
        /// <param name="status"></param>
        public void DodajWpis(StatusInstalacji status)
        {
            lock (lockObj)
                statusy.Add(status);
        }
        /// <summary>
        /// Zwraca ilość otrzymanych wpisów statusu postępu instalacji
        /// </summary>
        public int DajLiczbeWpisow()
        {
            lock (lockObj)
                return statusy.Count;
        }
        /// <summary>
        /// Czy instalacja została już zakończona (udanie lub błędem)
        /// </summary>
        public bool CzyZakonczony()
        {
            lock (lockObj)
                return statusy.Count > 0 && statusy.Any(s => s.CzyZakonczona == true);
        }

        /// <summary>
        /// Do enumerowania otrzymanych wpisów statusu postępu instalacji
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerator<StatusInstalacji> Enumeruj()
        {
            int numerWpisu = 0;
            bool koniec = false;
            while(!koniec)
            {
                // MoveNext waits here, polling every 250 ms, until a new entry is added. The
                // sequence ends only after it yields an entry with CzyZakonczona set.
                while (numerWpisu >= DajLiczbeWpisow())
                    Thread.Sleep(250);

                StatusInstalacji status = null;
                // Entries are only ever appended, so an index below the count read under the lock
                // stays valid. Each enumerator keeps its own position, so every reader sees all
                // entries from the first.
                lock (lockObj)
                    status = statusy[numerWpisu];

                koniec = status.CzyZakonczona;
                numerWpisu++;

                yield return status;
            }
        }

        /// <summary>
        /// Allows foreach over the log. Every call starts a new pass from the first entry.
        /// </summary>
        public IEnumerator<StatusInstalacji> GetEnumerator()
        {
            return Enumeruj();
        }
    }
}
