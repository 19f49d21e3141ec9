namespace Infra.Kryptografia
{
    public static class StringExtensions
    {
        /// <summary>Pierwsze n znaków (cały tekst, gdy jest krótszy).</summary>
        public static string Left(this string s, int n)
        {
            return s.Length <= n ? s : s.Substring(0, n);
        }
    }
}
