using System;

namespace Infra.Typy
{
    /// <summary>Przedział dat; null oznacza przedział otwarty z tej strony.</summary>
    public class PrzedzialCzasu
    {
        public PrzedzialCzasu(DateTime? od, DateTime? @do)
        {
            this.DataOd = od;
            this.DataDo = @do;
        }

        public DateTime? DataOd { get; private set; }

        public DateTime? DataDo { get; private set; }
    }
}
