using Quartz;
using System.Threading.Tasks;

namespace LoginManagerService.Harmonogram
{
    /// <summary>
    /// Job odczytujący ustawienia harmonogramu z bazy danych
    /// i ustawiający je w harmonogramie joba <see cref="JobKopiaBazyDanych"/>
    /// </summary>
    [DisallowConcurrentExecution]
    public class JobKonfiguracjaHarmonogramu : IJob
    {
        internal const string DaneNumerProby = "NumerProbyKonfiguracji";

        public Task Execute(IJobExecutionContext context)
        {
            int numerProby = 1;
            if(context.Trigger.JobDataMap != null && context.Trigger.JobDataMap.ContainsKey(DaneNumerProby))
            {
                numerProby = context.Trigger.JobDataMap.GetIntValue(DaneNumerProby);
            }
            MenedzerHarmonogram.Instancja.SprobujUstawicHarmonogramyZBazy(numerProby);
            return Task.CompletedTask;
        }
    }
}
