/*
 * Drives the main window through TestWindow's helpers, by typing keys, leaving fields and calling
 * handlers. It checks what the entry fields, the dialogue label and the saved settings show
 * afterwards. Several tests restart the window to prove that a choice or file survives. Some write
 * a watch list, a LoTW list or a .wav file near the settings folder before starting.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace ZalleDor.Tests
{
    public class EntryTests : TestWindow
    {
        /// <summary>
        /// Moving focus to the frequency field is what makes the edited box run its leave handling;
        /// setting Text alone would check nothing.
        /// </summary>
        private void Leave(TextBox textBox, string text)
        {
            textBox.Focus();
            textBox.Text = text;
            form.txtEntryFrequency.Focus();
        }

        [Fact]
        public void KeysMoveJumpUpperCaseAndClear()
        {
            Start();
            form.txtEntryCall.Focus();
            Type("k1abc 599 599c");
            // Space moves the cursor to the next field and the call is upper-cased. The c typed
            // straight after the second report, with no space, still lands in the section field,
            // so the cursor left the report field by itself.
            Assert.Equal("K1ABC", form.txtEntryCall.Text);
            Assert.Same(form.txtEntrySection, form.ActiveControl);
            Assert.Equal("C", form.txtEntrySection.Text);
            // Only the field with the cursor has the active color; the one just left has gone back
            // to the normal color.
            Assert.Equal(Variables.ActiveTextBoxBackColor, form.txtEntrySection.BackColor);
            Assert.Equal(Variables.TextBoxBackColor, form.txtEntryRSTR.BackColor);
            // Escape returns to the call field and empties the other fields, here the section and
            // the sent report.
            Type("\u001b");
            Assert.Same(form.txtEntryCall, form.ActiveControl);
            Assert.Equal("", form.txtEntrySection.Text + form.txtEntryRSTS.Text);
            // After a space and a digit, the g ends up in the country field with the letter kept,
            // as the GREP OF that follows shows.
            Type(" 5g");
            Assert.Same(form.txtEntryCountryWorked, form.ActiveControl);
            Type("REP OF");
            Assert.Equal("GREP OF", form.txtEntryCountryWorked.Text);
            // A typed key jumps to a fixed field: a letter in the check field goes to section, a
            // letter in the received serial number to precedence, and a digit in precedence to
            // check.
            foreach (KeyValuePair<TextBox, TextBox> jump in new Dictionary<TextBox, TextBox> { { form.txtEntryCheck, form.txtEntrySection }, { form.txtEntrySerialNoR, form.txtEntryPrecedence }, { form.txtEntryPrecedence, form.txtEntryCheck } })
            {
                jump.Key.Focus();
                Type(jump.Key == form.txtEntryPrecedence ? "7" : "x");
                Assert.Same(jump.Value, form.ActiveControl);
            }
        }

        [Fact]
        public void FillFieldsWhenTabbingFromCallIsKeptAcrossARestart()
        {
            Start();
            Leave(form.txtEntryCall, "K1ABC");
            Assert.Equal("", form.txtEntryBand.Text);
            // The menu handler flips the option; the restart then shows that it was saved and read
            // back.
            Call("fillFieldsWhenTabbingFromCallToolStripMenuItem_Click");
            Restart();
            Assert.True(form.fillFieldsWhenTabbingFromCallToolStripMenuItem.Checked);
            Leave(form.txtEntryCall, "K1ABC");
            // With the option on, leaving the call fills band and mode from the current values,
            // 599 both ways, and the time from the UTC clock label.
            Assert.Equal("160 CW 599 599 " + form.lblTimeUTC.Text, form.txtEntryBand.Text + " " + form.txtEntryMode.Text + " " + form.txtEntryRSTS.Text + " " + form.txtEntryRSTR.Text + " " + form.txtEntryTimeOn.Text);
            // Under the fi-FI culture, slashes and colons show the date and time are written with
            // fixed separators, not the culture's own.
            Assert.Matches("^20[0-9][0-9]/[01][0-9]/[0-3][0-9] [0-2][0-9]:[0-5][0-9]:[0-5][0-9]$", form.txtEntryDate.Text + " " + form.txtEntryTimeOn.Text);
        }

        [Fact]
        public void CountryAndClassAreChecked()
        {
            Start();
            form.txtEntryCountryWorked.Text = "England";
            // A country sets the section to DX, and clearing the country empties the section
            // again.
            Assert.Equal("DX", form.txtEntrySection.Text);
            Assert.True(form.lblNewCntry.Visible);
            Log("G4ABC", "DX", "ENGLAND");
            form.txtEntryCountryWorked.Text = "England";
            // Once ENGLAND is logged, England no longer shows as new, so this check does not
            // depend on letter case.
            Assert.False(form.lblNewCntry.Visible);
            form.txtEntryCountryWorked.Text = "";
            Assert.Equal("", form.txtEntrySection.Text);
            // 2A passes with nothing said; Z9 is named in the dialogue as not a class.
            Leave(form.txtEntryClass, "2A");
            Assert.Equal("", form.lblDialogue.Text);
            Leave(form.txtEntryClass, "Z9");
            Assert.Contains("Z9 is not a class", form.lblDialogue.Text);
        }

        [Fact]
        public void WatchListAndLoTWUsersAreNamedOnLeavingTheCall()
        {
            // The watch list is read from an ACLog folder beside the settings folder, and the LoTW
            // list from the shared folder.
            Directory.CreateDirectory(folder + "/../ACLog");
            Directory.CreateDirectory(MainWorker.userPathShared);
            File.WriteAllText(folder + "/../ACLog/WatchList.txt", "K1ABC,Club station\r\nW1AW,\"HQ, Newington\"\r\nN0COMMA\r\nK9LATE,never read\r\n");
            File.WriteAllText(MainWorker.userPathShared + "/lotw-user-activity.csv", "K1ABC,2026-12-01,10:00:00\r\n");
            // The N0COMMA line has no comma and raises the error box at start. The K9LATE line
            // after it is never read, so leaving K9LATE names nothing.
            Answer("OK", () => Start());
            Assert.StartsWith("Error Opening Watch List", messageShown);
            Leave(form.txtEntryCall, "K1ABC");
            // A watch-list note and the LoTW line share the dialogue, note first.
            Assert.Equal("Club station\r\nK1ABC is a LoTW user", form.lblDialogue.Text);
            Leave(form.txtEntryCall, "W1AW");
            Assert.Equal("HQ, Newington", form.lblDialogue.Text);
            Type("\u001b");
            Leave(form.txtEntryCall, "w1aw");
            Leave(form.txtEntryCall, "K9LATE");
            Assert.Equal("", form.lblDialogue.Text);
            File.Delete(folder + "/../ACLog/WatchList.txt");
            // Without the watch list, a restart still names LoTW users.
            Restart();
            Leave(form.txtEntryCall, "K1ABC");
            Assert.Equal("K1ABC is a LoTW user", form.lblDialogue.Text);
        }

        [Fact]
        public void ColumnOrderAndWidthsComeBackAtEachStart()
        {
            Start();
            form.listView1.Columns[2].DisplayIndex = 0;
            // Changing DisplayIndex alone saves nothing, so the reorder handler is called as the
            // list view would call it.
            Call("listView1_ColumnReordered", form.listView1, new ColumnReorderedEventArgs(2, 0, form.listView1.Columns[2]));
            form.listView1.Columns[0].Width = 150;
            form.Close();
            UserPreferencesGeneric saved = new UserPreferencesGeneric();
            saved.LoadSettingsFile(folder + "/MainListColumnWidth.xml");
            // Widths are saved scaled to a window 1920 pixels wide: a 150-pixel column in a
            // 960-pixel form is stored as 300.
            Assert.Equal(System.Math.Round(150 * 1920.0 / form.Width).ToString(), saved.GetUserPerferences("Call", ""));
            // Two starts in a row show that reading the saved layout at start and writing it back
            // at close leave the order and width unchanged.
            for (int i = 0; i < 2; i++)
            {
                Start();
                Assert.Equal(0, form.listView1.Columns[2].DisplayIndex);
                Assert.Equal(150, form.listView1.Columns[0].Width);
                form.Close();
            }
        }

        [Fact]
        public void VoiceNavigationChoiceIsKept()
        {
            Directory.CreateDirectory(MainWorker.userPathShared);
            // A Call.wav in the shared folder gives the call field a sound file of its name.
            File.WriteAllBytes(MainWorker.userPathShared + "/Call.wav", new byte[44]);
            Start();
            frmVoiceNavigation voiceNavigation = new frmVoiceNavigation();
            voiceNavigation.radChoices[1].Checked = true;
            // The OK handler is called directly and stores the second choice, 1.
            voiceNavigation.btnOK_Click(null, null);
            Restart();
            Assert.Equal(1, Variables.VoiceNavigationEnabled);
            // Moving into the call field with the setting at 1 and Call.wav present must not
            // throw; no result is asserted.
            form.txtEntryRSTS.Focus();
            form.txtEntryCall.Focus();
        }

        [Fact]
        public void OperatingTimeCountsAndEndsWithTheLastContact()
        {
            Start();
            Log("K1ABC", "CT", "", "2026/12/13", "01:02:03");
            Call("btnOpTime_Click");
            // Each timer tick adds one second, so two ticks show two seconds.
            Call("fileTimer_Tick");
            Call("fileTimer_Tick");
            Assert.Equal("Operating time: 00:00:02\r\n", form.lblDialogue.Text);
            // Stopping reports the date and time of the last logged contact and resets the button
            // text.
            Call("btnOpTime_Click");
            Assert.EndsWith("Last QSO Logged:\r\n2026/12/13\r\n01:02:03", form.lblDialogue.Text);
            Assert.Equal("Start tracking op time", form.btnOpTime.Text);
        }

        [Fact]
        public void CommaDelimitedDataKeepsQuotedFieldsWhole()
        {
            // A quoted field keeps its comma and loses its quotes, and a trailing comma gives an
            // empty last field.
            Assert.Equal(new[] { "W1AW", "HQ, Newington", "" }, StringFunctions.ParseCommaDelimitedData("W1AW,\"HQ, Newington\","));
        }
    }
}
