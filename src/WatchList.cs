/*
 * Loads a watch list of call signs with descriptions from WatchList.txt into a shared static list
 * and answers lookups against it. OpenWatchListFile finds the folder by swapping "ARRL-160" for
 * "ACLog" in the settings path, clears the shared list and adds one record per line. Both search
 * methods read that same list, so they find nothing until it has been loaded.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;

namespace ZalleDor
{
    public static class WatchList
    {
        public static void OpenWatchListFile()
        {
            string watchListHome = MainWorker.userPathSettings;
            watchListHome = watchListHome.Replace("ARRL-160", "ACLog");
            // With no folder it returns before clearing, so records already loaded stay.
            if (!ApplicationPath.DirectoryExists(watchListHome))
                return;
            watchListHome += "\\WatchList.txt";
            try
            {
                // Cleared before the file check, so a missing file leaves the list empty.
                WatchListRecords.WatchlistRecords.Clear();
                if (ApplicationPath.FileExists(watchListHome))
                {
                    
                    foreach (string line in FileFunctions.ReadAsciiFile(watchListHome, true))
                    {
                        VariablesWatchListRecords p = new VariablesWatchListRecords();
                        // A line that parses to fewer than two fields makes the index throw; the
                        // catch reports it and keeps the records added before it.
                        List<string> t = StringFunctions.ParseCommaDelimitedData(line);
                        p.Call = t[0];
                        p.Description = t[1];
                        WatchListRecords.WatchlistRecords.Add(p);
                    }
                     

                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message, "Error Opening Watch List", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            }

        public static string SearchWatchList(string Callsign)
        {
            // Find returns the first exact, case-sensitive match; a miss yields an empty string.
            VariablesWatchListRecords x = WatchListRecords.WatchlistRecords.Find(p => p.Call == Callsign);
            if (x != null)
            {
                return x.Description;
            }
            return "";

           }
        public static bool SearchWatchListBool(string Callsign)
        {
            try
            {
                VariablesWatchListRecords x = WatchListRecords.WatchlistRecords.Find(p => p.Call == Callsign);
                if (x != null)
                {
                    return true;
                }
                return false;

            }catch
            {
                return false;
            }
           

        }
    }

    public class WatchListRecords
    {
        public static List<VariablesWatchListRecords> WatchlistRecords = new List<VariablesWatchListRecords>();
    }

    public class VariablesWatchListRecords
    {
        public string Call;
        public string Description;

    }

    public class DXSpotsListACLog
    {
        public static List<VariablesWatchListRecords> DXSpotslist = new List<VariablesWatchListRecords>();
    }
}
