/*
 * Exposes installation progress to remote callers. Each OczekujZmianyStatusu call advances the
 * wrapped enumerator once, so with LogPostepuInstalacjiAktualizacji.Enumeruj it blocks until the
 * next entry. Once a finished status arrives, that status is returned on every later call.
 */
using InfraLauncherContracts;
using System;
using System.Collections.Generic;

namespace LoginManagerService.Aktualizacje
{
    [Serializable]
    public class ReporterPostepuInstalacjiAktualizacji : MarshalByRefObject, IPostepInstalacji
    {
        IEnumerator<StatusInstalacji> enumeratorStatusow;
        StatusInstalacji ostatniStatus;

        public ReporterPostepuInstalacjiAktualizacji(IEnumerator<StatusInstalacji> enumeratorStatusow)
        {
            this.enumeratorStatusow = enumeratorStatusow;
        }

        public StatusInstalacji OczekujZmianyStatusu()
        {
            if(ostatniStatus == null || !ostatniStatus.CzyZakonczona)
            {
                if(enumeratorStatusow.MoveNext())
                    ostatniStatus = enumeratorStatusow.Current;
            }
            return ostatniStatus;
        }
    }
}
