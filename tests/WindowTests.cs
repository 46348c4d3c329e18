/*
 * Checks the main window and its other forms against a shared log built with the TestWindow
 * helpers. LogFour starts the window and logs four contacts over two hours. The tests then compare
 * the statistics, country list, hourly graph and section map with what those contacts imply, and
 * also check the 30-contact limit and a refused registration.
 */
using System.Linq;
using Xunit;

namespace ZalleDor.Tests
{
    public class WindowTests : TestWindow
    {
        /// <summary>
        /// The contacts fall at 01:10 and 01:50, then 02:05 and 02:30, giving two per hour; CT
        /// repeats, so only the sections CT and ONE plus one DX country count.
        /// </summary>
        private void LogFour()
        {
            Start();
            form.txtEntryMode.Text = "CW";
            Log("K1ABC", "CT", "", "2026/12/13", "01:10:00");
            Log("VE3XYZ", "ONE", "", "2026/12/13", "01:50:00");
            Log("G4ABC", "DX", "ENGLAND", "2026/12/13", "02:05:00");
            Log("W1AW", "CT", "", "2026/12/13", "02:30:00");
        }

        [Fact]
        public void StatisticsShowTheMainWindowsFigures()
        {
            LogFour();
            // Multipliers are the 2 sections plus 1 country, and the score is points times
            // multipliers: 11 × 3 = 33.
            Assert.Equal("Contacts: 4\r\n    CW: 1\r\n    No mode: 3\r\nPoints: 11\r\nSections: 2\r\nDX countries: 1\r\nMultipliers: 3\r\nScore: 33", new frmStatistics().lblStatistics.Text);
            Assert.Equal("Score: 33", form.lblScore.Text);
        }

        [Fact]
        public void CountryListGraphAndMapComeFromTheLog()
        {
            // Clearing the shared list first means the empty-list check does not depend on earlier
            // tests.
            QSOList.QSOlist.Clear();
            Assert.Empty(new frmCountryList().lstCountries.Items);
            LogFour();
            Assert.Equal(new object[] { "ENGLAND: 1" }, new frmCountryList().lstCountries.Items.Cast<object>());
            Assert.Equal(new[] { 2, 2 }, new frmGraph().ContactsPerHour.Values);
            Assert.Equal("2026/12/13 01z", new frmGraph().ContactsPerHour.Keys.First());
            frmSectionMap map = new frmSectionMap();
            // Only sections with a contact are expected in green, in panel order.
            Assert.Equal(new[] { "CT", "ONE" }, map.pnlSections.Controls.Cast<System.Windows.Forms.Control>().Where(label => label.BackColor == System.Drawing.Color.LightGreen).Select(label => label.Text));
            Assert.Equal(85, map.pnlSections.Controls.Count - SectionList.Divisions.Length);
        }

        [Fact]
        public void AnUnregisteredCopyRefusesThe31stContact()
        {
            Start();
            for (int i = 0; i < 30; i++)
            {
                MainWorker.AddRecord(new VariablesQSORecord { fldCall = "K" + i + "AA", fldSection = "CT" }, 1);
            }
            Call("fileTimer_Tick");
            Answer("OK", () => Log("W1AW", "CT"));
            Assert.StartsWith("30 Contact Limit", messageShown);
            Assert.Equal(30, QSOList.QSOlist.Count);
            Assert.Equal("Example Software's ARRL 160 Meter Contest Log - Unregistered", form.Text);
        }

        [Fact]
        public void ARefusedRegistrationLeavesTheCopyUnregistered()
        {
            Start();
            frmSplash splash = new frmSplash();
            splash.txtCallsign.Text = "K1ABC";
            splash.txtPassword.Text = "3.4";
            // Answer supplies OK to the message box that the click shows, so messageShown holds
            // its text.
            Answer("OK", () => splash.btnRegister_Click(null, null));
            Assert.StartsWith("Registration Refused", messageShown);
            Assert.NotEqual("3.4", Variables.userPasswordStatus);
        }
    }
}
