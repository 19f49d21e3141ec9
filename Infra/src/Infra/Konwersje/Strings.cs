namespace Infra.Konwersje
{
    public static class Strings
    {
        /// <summary>Obcina końcowe znaki '\0' (dopełnienie po odszyfrowaniu) i białe znaki.</summary>
        public static string Obetnij(string s)
        {
            return s == null ? null : s.TrimEnd('\0', ' ', '\t', '\r', '\n');
        }

        /// <summary>"True"/"False" jako "Tak"/"Nie"; inne wartości bez zmian.</summary>
        public static string TrueFalseNaTakNie(object wartosc)
        {
            string s = System.Convert.ToString(wartosc);
            if (string.Equals(s, bool.TrueString, System.StringComparison.OrdinalIgnoreCase))
            {
                return "Tak";
            }
            if (string.Equals(s, bool.FalseString, System.StringComparison.OrdinalIgnoreCase))
            {
                return "Nie";
            }
            return s;
        }
    }
}
