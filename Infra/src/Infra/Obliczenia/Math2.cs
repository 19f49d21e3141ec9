/*
 * Returns the earlier or the later of two dates; when they are equal, a is returned.
 */
using System;

namespace Infra.Obliczenia
{
    public static class Math2
    {
        public static DateTime Min(DateTime a, DateTime b)
        {
            return a <= b ? a : b;
        }

        public static DateTime Max(DateTime a, DateTime b)
        {
            return a >= b ? a : b;
        }
    }
}
