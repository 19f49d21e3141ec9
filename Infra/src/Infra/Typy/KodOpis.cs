namespace Infra.Typy
{
    /// <summary>Para kod - opis dla list wyboru (ValueMember Kod, DisplayMember Opis).</summary>
    public class KodOpis
    {
        public KodOpis(string kod, string opis)
        {
            this.Kod = kod;
            this.Opis = opis;
        }

        public string Kod { get; set; }

        public string Opis { get; set; }
    }
}
