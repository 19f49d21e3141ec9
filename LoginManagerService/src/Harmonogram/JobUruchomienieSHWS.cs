using Quartz;
using System.Threading.Tasks;

namespace LoginManagerService.Harmonogram
{
    /// <summary>
    /// Job odczytujący ustawienia harmonogramu z bazy danych i uruchamiający serwer SHWS (jeżeli jest skonfigurowany)
    /// w tym samym czasie, co wykonywanie kopii bazy danych <see cref="JobKopiaBazyDanych"/>
    /// </summary>
    [DisallowConcurrentExecution]
    public class JobUruchomienieSHWS : IJob
    {
        internal const string DaneNumerProby = "NumerProbySHWS";

        public Task Execute(IJobExecutionContext context)
        {
            int numerProby = 1;
            if (context.Trigger.JobDataMap != null && context.Trigger.JobDataMap.ContainsKey(DaneNumerProby))
            {
                numerProby = context.Trigger.JobDataMap.GetIntValue(DaneNumerProby);
            }
            MenedzerHarmonogram.Instancja.SprobujUruchomicSHWS(numerProby);
            return Task.CompletedTask;
        }
    }
}
