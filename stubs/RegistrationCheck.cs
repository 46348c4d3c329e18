// Stand-in for the maker's registration check, whose algorithm is not in this code. It always
// refuses, so a copy stays unregistered and limited to 30 contacts; no key or setting passes it.
namespace ZalleDor
{
    public static class RegistrationCheck
    {
        public static bool PasswordIsValid(string callsign, string password)
        {
            return false;
        }
    }
}
