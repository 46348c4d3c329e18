/*
 * Checks how contacts reach the SQLite log file and come back from it. Contacts are entered by
 * keys, scored, reloaded after a restart and sorted by date. Other cases are a file that cannot be
 * written, a TCP client refusing to sort, and rows added to the same file by another copy of the
 * program. QSOList in memory is compared with the file through its primary keys.
 */
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using Xunit;

namespace ZalleDor.Tests
{
    public class LogTests : TestWindow
    {
        /// <summary>
        /// Writes a row straight into the log file, with no primary key given, as another copy
        /// sharing the file would. Only a reload from the file can bring this row into the window.
        /// </summary>
        private void AddFromAnotherCopy(string call)
        {
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + MainWorker.userPathFile))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = "insert into tblcontacts (fldCall, fldDateStr, fldTimeOnStr, fldSection) values (@call, '2026/12/13', '02:00:00', 'CT')";
                command.Parameters.AddWithValue("@call", call);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Each contact is listed as its primary key followed by its call, for example 1K1ABC, so
        /// numbering and order are checked together.
        /// </summary>
        private string Calls()
        {
            return string.Join(" ", QSOList.QSOlist.Select(record => record.fldPrimaryKey + record.fldCall));
        }

        [Fact]
        public void ContactsAreLoggedScoredAndBackAfterARestart()
        {
            Start();
            form.txtEntryCall.Focus();
            Type("K1ABC 599 599 CT\r");
            // Enter with an empty call logs nothing, so four Enters give three contacts.
            Type("\r");
            Type("VE3XYZ 599 599 ONE\r");
            // Two spaces pass over the section field, leaving it empty, and reach the country
            // field.
            Type("G4ABC 599 599  ENGLAND\r");
            Assert.Equal(3, form.listView1.Items.Count);
            Assert.Equal("", form.txtEntryCall.Text);
            // Three multipliers, CT, ONE and ENGLAND, times 9 points give 27; the same figures
            // come back after the restart.
            Assert.Equal("Score: 27", form.lblScore.Text);
            Assert.Matches("^20[0-9][0-9]/[01][0-9]/[0-3][0-9] [0-2][0-9]:[0-5][0-9]:[0-5][0-9]$", QSOList.QSOlist[0].fldDateStr + " " + QSOList.QSOlist[0].fldTimeOnStr);
            Restart();
            Assert.Equal(3, form.listView1.Items.Count);
            Assert.Equal("ENGLAND", form.lstCountryWorked.Items[0]);
            Assert.Equal("Points: 9", form.lblPoints.Text);
            Assert.Equal("Multipliers: 3", form.lblMultipliers.Text);
        }

        [Fact]
        public void SortRebuildsTheLogInDateOrderOnlyWhenTheCountsMatch()
        {
            Start();
            Log("K1ABC", "CT", "", "2026/12/13", "03:00:00");
            Log("W1AW", "CT", "", "2026/12/12", "23:00:00");
            Log("VE3XYZ", "ONE", "", "2026/12/13", "01:00:00");
            AddFromAnotherCopy("N1XX");
            // The window holds three contacts while the file holds four, so the sort is refused
            // and the keys stay in logging order.
            Answer("OK", () => Call("sortLogOnDateToolStripMenuItem_Click"));
            Assert.Equal("1K1ABC 2W1AW 3VE3XYZ", Calls());
            // The tick loads N1XX. With the counts now equal, the sort renumbers all four by date
            // and time, W1AW first and K1ABC last, and leaves a backup of the file.
            Call("fileTimer_Tick");
            Answer("OK", () => Call("sortLogOnDateToolStripMenuItem_Click"));
            Assert.Equal("1W1AW 2VE3XYZ 3N1XX 4K1ABC", Calls());
            Assert.NotEmpty(Directory.GetFiles(folder + "/Backup"));
            Assert.Equal("Score: 16", form.lblScore.Text);
        }

        [Fact]
        public void AContactTheLogFileCannotTakeIsReportedAndTheClockGoesOn()
        {
            Start();
            // Closing the connection and deleting the folder leave no file to write the contact
            // to.
            AccessDatabaseManager.CloseMDBConnection();
            Directory.Delete(folder, true);
            Answer("OK", () => Log("K1ABC", "CT"));
            Assert.Contains("Error adding the contact to the log file.", messageShown);
            // After the error, the call stays in the entry field and the file timer keeps running.
            Assert.Equal("K1ABC", form.txtEntryCall.Text);
            Assert.True(form.fileTimer.Enabled);
            Directory.CreateDirectory(folder);
        }

        [Fact]
        public void SortIsRefusedOnATcpClient()
        {
            // These settings make this copy a TCP network client of a server named SHACK-PC.
            File.WriteAllText(folder + "/Settings.xml", "<Settings><Setting Name=\"TCPNetworkLogging\">True</Setting><Setting Name=\"TCPNetworkClient\">True</Setting><Setting Name=\"ServerName\">SHACK-PC</Setting></Settings>");
            Start();
            Answer("OK", () => Call("sortLogOnDateToolStripMenuItem_Click"));
            Assert.Contains("only the server SHACK-PC can", messageShown);
            // No backup folder is made, so the refusal comes before any file is touched.
            Assert.False(Directory.Exists(folder + "/Backup"));
        }

        [Fact]
        public void ContactsOfAnotherCopyAreListedOnceEach()
        {
            Start();
            Log("K1ABC", "CT");
            AddFromAnotherCopy("N1XX");
            Log("W1AW", "CT");
            // Logging first loads rows that another copy added, so N1XX takes key 2 between the
            // two contacts logged here.
            Assert.Equal("1K1ABC 2N1XX 3W1AW", Calls());
            AddFromAnotherCopy("N2XX");
            Call("fileTimer_Tick");
            Assert.Equal(4, form.listView1.Items.Count);
            // Setting the increment to 9 does not change the next key; it still follows the file,
            // and K2AA gets 5.
            MainWorker.LastLoadedPrimaryKeyNumberIncrement = 9;
            Log("K2AA", "NLI");
            Assert.Equal("1K1ABC 2N1XX 3W1AW 4N2XX 5K2AA", Calls());
            // After WriteEditDeleteFile with false and an emptied list, one tick loads all five
            // rows back.
            MainWorker.WriteEditDeleteFile(MainWorker.userPathFile, false);
            QSOList.QSOlist.Clear();
            Call("fileTimer_Tick");
            Assert.Equal(5, QSOList.QSOlist.Count);
        }

        [Fact]
        public void MultipliersLeaveOutNumberedSectionsAndHomeCountries()
        {
            Start();
            foreach (string[] contact in new[] { new[] { "R1", "JAPAN" }, new[] { "DX", "JAPAN" }, new[] { "PAC", "HAWAII" }, new[] { "PR", "PUERTO RICO" }, new[] { "CT", "USA" }, new[] { "DX", "Japan" } })
            {
                // These contacts go straight into the list and are counted by the load-time
                // multiplier update, without passing through the file.
                QSOList.QSOlist.Add(new VariablesQSORecord { fldSection = contact[0], fldCountryWorked = contact[1] });
            }
            Call("UpdateMultiplierListsOnLoad");
            // R1 is left out and DX is not a section. PAC, PR and CT count even though their
            // countries are HAWAII, PUERTO RICO and USA.
            Assert.Equal(new[] { "PAC", "PR", "CT" }, OtherMultiplierLists.OtherMultipliers160);
            // Only JAPAN and Japan are DX countries, kept apart because they differ in case;
            // HAWAII, PUERTO RICO and USA are not counted.
            Assert.Equal(new[] { "JAPAN", "Japan" }, OtherMultiplierLists.OtherMultipliers160DX);
        }
    }
}
