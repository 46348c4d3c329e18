using System.Security.Cryptography;
using System.Windows.Forms;

namespace ZalleDor
{
    public static class LoTWUsers
    {
        public static bool CheckIfInList(string call)
        {
            // Never consults any data; every callsign is reported as not in the list.
            return false;
        }
    }
}
