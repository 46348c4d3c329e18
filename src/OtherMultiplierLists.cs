/*
 * Holds two static string lists shared process-wide and sums their entry counts as a double.
 */
using System.Collections.Generic;

namespace ZalleDor
{
    class OtherMultiplierLists
    {
        public static List<string> OtherMultipliers160 = new List<string>();
        public static List<string> OtherMultipliers160DX = new List<string>();

        public static double TotalMultipliers()
        {
            // Duplicate strings count once per occurrence.
            return OtherMultipliers160.Count + OtherMultipliers160DX.Count;
        }
    }
}
