/*
 * Two Quartz jobs for daily maintenance, which MenedzerHarmonogram schedules at 15:00 and 14:00.
 * Each logs an information entry under the maintenance group, then asks the backup-copy manager or
 * the version manager to do its maintenance. Any exception is logged with its message and rethrown
 * as JobExecutionException, so Quartz records the run as failed.
 */
using System;
using Quartz;
using System.Threading.Tasks;

namespace LoginManagerService.Harmonogram
{
    public class JobKonserwacjaKopii : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            try
            {                
                Log.Instancja.LogujInformacje(MenedzerHarmonogram.GrupaLogKonserwacja, "Wykonywanie czynności konserwacyjnych dla kopii baz danych");
                ObslugaBaz.MenedzerKopii.Instancja.WykonajCzynnosciKonserwacyjne();
            }
            catch (Exception blad)
            {    
                Log.Instancja.LogujBlad(MenedzerHarmonogram.GrupaLogKonserwacja, "Wystąpił błąd w funkcji konserwacji kopii baz danych: " + blad.Message);
                // With the default JobExecutionException settings the trigger stays scheduled, so
                // the next daily run still happens.
                throw new JobExecutionException(blad);
            }
            return Task.CompletedTask;
        }
    }
    public class JobKonserwacjaWersji : IJob
    {
        public Task Execute(IJobExecutionContext context)
        {
            try
            {
                Log.Instancja.LogujInformacje(MenedzerHarmonogram.GrupaLogKonserwacja, "Wykonywanie czynności konserwacyjnych dla wersji systemu");
                Aktualizacje.MenedzerWersji.Instancja.WykonajCzynnosciKonserwacyjne();
            }
            catch (Exception blad)
            {
                Log.Instancja.LogujBlad(MenedzerHarmonogram.GrupaLogKonserwacja, "Wystąpił błąd w funkcji konserwacji wersji systemu: " + blad.Message);
                throw new JobExecutionException(blad);
            }
            return Task.CompletedTask;
        }
    }
}
