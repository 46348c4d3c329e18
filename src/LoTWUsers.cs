using System.Collections.Generic;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace ZalleDor
{
    public static class LoTWUsers
    {
        private static HashSet<string> lotwUsers;
        private static string lotwUsersFile;

        public static bool CheckIfInList(string call)
        {
            // Answers from the LoTW user activity list that the user saves in the Shared folder (the
            // call sign first on each line), read once; with no list, no call is in it.
            string path = MainWorker.userPathShared + "\\lotw-user-activity.csv";
            if (lotwUsersFile != path)
            {
                lotwUsersFile = path;
                lotwUsers = new HashSet<string>();
                if (ApplicationPath.FileExists(path))
                {
                    foreach (string line in FileFunctions.ReadAsciiFile(path, true))
                    {
                        lotwUsers.Add(line.Split(',')[0].Trim().ToUpper());
                    }
                }
            }
            return lotwUsers.Contains(call.ToUpper());
        }
    }
}
