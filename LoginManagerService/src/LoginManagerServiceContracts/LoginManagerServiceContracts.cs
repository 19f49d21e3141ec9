using System;

namespace LoginManagerServiceContracts
{
    /// <summary>
    /// Stan akcji wykonywanej przez LoginManagerService, przekazywany klientowi przez remoting.
    /// </summary>
    [Serializable]
    public class StatusAkcji
    {
        public bool CzyZakonczona { get; set; }
    }

    public interface IPostepAkcji
    {
        /// <summary>
        /// Czeka na kolejny stan akcji i go zwraca; po stanie kończącym akcję zwraca ciągle ten sam.
        /// </summary>
        StatusAkcji OczekujZmianyStatusu();
    }
}
