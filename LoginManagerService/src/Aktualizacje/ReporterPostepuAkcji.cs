/*
 * Adapts an enumerator of action statuses to IPostepAkcji for remote callers. Each
 * OczekujZmianyStatusu call advances the enumerator one step, which may wait for the next status.
 * Once a finished status has been seen, it is returned again without advancing.
 */
using LoginManagerServiceContracts;
using System;
using System.Collections.Generic;

namespace LoginManagerService.Aktualizacje
{
    [Serializable]
    public class ReporterPostepuAkcji : MarshalByRefObject, IPostepAkcji
    {
        IEnumerator<StatusAkcji> enumeratorStatusow;
        StatusAkcji ostatniStatus;
        
        public ReporterPostepuAkcji(IEnumerator<StatusAkcji> enumeratorStatusow)
        {
            this.enumeratorStatusow = enumeratorStatusow;
        }

        public StatusAkcji OczekujZmianyStatusu()
        {
            if (ostatniStatus == null || !ostatniStatus.CzyZakonczona)
            {
                if (enumeratorStatusow.MoveNext())
                    ostatniStatus = enumeratorStatusow.Current;
            }
            return ostatniStatus;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
