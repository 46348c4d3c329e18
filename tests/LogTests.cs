using System.Windows.Forms;
using Xunit;

namespace ZalleDor.Tests
{
    public class LogTests : TestWindow
    {
        [Fact]
        public void ContactsAreLoggedScoredAndBackAfterARestart()
        {
            Start();
            form.txtEntryCall.Focus();
            Type("K1ABC 599 599 CT\r");
            Type("\r");
            Type("VE3XYZ 599 599 ONE\r");
            Type("G4ABC 599 599  ENGLAND\r");
            Assert.Equal(3, form.listView1.Items.Count);
            Assert.Equal("", form.txtEntryCall.Text);
            Assert.Equal("Score: 27", form.lblScore.Text);
            Restart();
            Assert.Equal(3, form.listView1.Items.Count);
            Assert.Equal("ENGLAND", form.lstCountryWorked.Items[0]);
            Assert.Equal("Points: 9", form.lblPoints.Text);
            Assert.Equal("Multipliers: 3", form.lblMultipliers.Text);
        }
    }
}
