/*
 * Builds the secondary windows of the main form, each reading the log as it stands when the window
 * is made. SectionList turns the division table into section labels and colors the ones found in
 * the worked-section list. The statistics, country, graph and map windows read QSOList and the
 * multiplier lists once in their constructors, so reopening a window is the only way to see newer
 * contacts. Two windows write back: frmVoiceNavigation stores the chosen mode in Variables, and
 * frmSplash records a passing registration in Variables and in Settings.xml.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ZalleDor
{
    /// <summary>
    /// The ARRL and RAC sections by division, for the main window's section grid and the map.
    /// </summary>
    public static class SectionList
    {
        /// <summary>
        /// Each entry is a division name, a colon, then its sections separated by single spaces;
        /// AddSectionLabels splits on those two characters, so a name may hold spaces but not a
        /// colon.
        /// </summary>
        public static readonly string[] Divisions =
        {
            "Atlantic: DE EPA MDC NNY SNJ WNY WPA",
            "Central: IL IN WI",
            "Dakota: MN ND SD",
            "Delta: AR LA MS TN",
            "Great Lakes: KY MI OH",
            "Hudson: ENY NLI NNJ",
            "Midwest: IA KS MO NE",
            "New England: CT EMA ME NH RI VT WMA",
            "Northwestern: AK EWA ID MT OR WWA",
            "Pacific: EB NV PAC SCV SF SJV SV",
            "Roanoke: NC SC VA WV",
            "Rocky Mountain: CO NM UT WY",
            "Southeastern: AL GA NFL PR SFL VI WCF",
            "Southwestern: AZ LAX ORG SB SDG",
            "West Gulf: NTX OK STX WTX",
            "Canada (RAC): AB BC GH MB NB NL NS ONE ONN ONS PE QC SK TER"
        };

        /// <summary>
        /// Adds a label for each section; with divisions, each division takes a row that starts
        /// with its name.
        /// </summary>
        public static void AddSectionLabels(FlowLayoutPanel panel, bool withDivisions)
        {
            foreach (string division in Divisions)
            {
                // Example: "Central: IL IN WI" splits into "Central" and " IL IN WI". The trim
                // drops the leading space before the second split, so no empty label is made.
                string[] parts = division.Split(':');
                if (withDivisions)
                {
                    // The name label gets no Name, so ColorSectionsWorked, which looks for the
                    // lblSection prefix, never recolors it.
                    panel.Controls.Add(new Label { Text = parts[0], Width = 120, Font = new Font(panel.Font, FontStyle.Bold) });
                }
                foreach (string section in parts[1].Trim().Split(' '))
                {
                    // The lblSection prefix is what ColorSectionsWorked matches on, and the
                    // label's text is the value looked up in the worked-section list.
                    panel.Controls.Add(new Label { Name = "lblSection" + section, Text = section, Width = 38, TextAlign = ContentAlignment.MiddleCenter, BorderStyle = BorderStyle.FixedSingle, Margin = new Padding(1) });
                }
                // The break is set on the division's last label, so with divisions each division
                // ends its own row; without them the flag is false and all sections run on in one
                // wrapped flow.
                panel.SetFlowBreak(panel.Controls[panel.Controls.Count - 1], withDivisions);
            }
        }

        /// <summary>
        /// Works on any container filled by AddSectionLabels and may be called again to refresh it:
        /// a section is green once it is in OtherMultipliers160, plain control color otherwise.
        /// </summary>
        public static void ColorSectionsWorked(Control panel)
        {
            foreach (Control label in panel.Controls)
            {
                if (label.Name.StartsWith("lblSection"))
                {
                    label.BackColor = OtherMultiplierLists.OtherMultipliers160.Contains(label.Text) ? Color.LightGreen : SystemColors.Control;
                }
            }
        }
    }

    public class frmStatistics : Form
    {
        internal Label lblStatistics = new Label { Dock = DockStyle.Fill, Padding = new Padding(10) };

        public frmStatistics()
        {
            Text = "Statistics";
            ClientSize = new Size(300, 260);
            string text = "Contacts: " + QSOList.QSOlist.Count + "\r\n";
            // Contacts are grouped by their mode text, and an empty mode is listed as "No mode"
            // rather than as a blank name.
            foreach (IGrouping<string, VariablesQSORecord> mode in QSOList.QSOlist.GroupBy(record => record.fldMode))
            {
                text += "    " + (mode.Key.Length > 0 ? mode.Key : "No mode") + ": " + mode.Count() + "\r\n";
            }
            int points = MainWorker.TotalPoints();
            // Score is points times multipliers, for example 9 points and 3 multipliers give 27.
            // Multipliers comes from TotalMultipliers, not from adding the two counts shown above
            // it.
            text += "Points: " + points + "\r\nSections: " + OtherMultiplierLists.OtherMultipliers160.Count + "\r\nDX countries: " + OtherMultiplierLists.OtherMultipliers160DX.Count + "\r\nMultipliers: " + OtherMultiplierLists.TotalMultipliers() + "\r\nScore: " + points * OtherMultiplierLists.TotalMultipliers();
            lblStatistics.Text = text;
            Controls.Add(lblStatistics);
        }
    }

    public class frmFrequencyPrivileges : Form
    {
        public frmFrequencyPrivileges()
        {
            Text = "Frequency Privileges";
            ClientSize = new Size(420, 180);
            // Fixed text; nothing here reads the log or the current band.
            Controls.Add(new Label { Dock = DockStyle.Fill, Padding = new Padding(10), Text = "160 meters: 1.800 to 2.000 MHz\r\n\r\nAmateur Extra, Advanced and General: the whole band, CW, RTTY, data, phone and image, 1500 W PEP output.\r\n\r\nTechnician and Novice: no privileges on 160 meters." });
        }
    }

    public class frmCountryList : Form
    {
        internal ListBox lstCountries = new ListBox { Dock = DockStyle.Fill };

        public frmCountryList()
        {
            Text = "DX Countries Worked";
            ClientSize = new Size(260, 300);
            foreach (string country in OtherMultiplierLists.OtherMultipliers160DX)
            {
                // String equality is exact, so a country stored under two spellings, such as JAPAN
                // and Japan, gets two lines with separate counts.
                lstCountries.Items.Add(country + ": " + QSOList.QSOlist.Count(record => record.fldCountryWorked == country));
            }
            Controls.Add(lstCountries);
        }
    }

    /// <summary>
    /// Bars of contacts for each UTC hour with contacts.
    /// </summary>
    public class frmGraph : Form
    {
        /// <summary>
        /// Keyed by the date text, a space, the hour and z; sorted keys put the bars in date and
        /// hour order as long as dates are written year first.
        /// </summary>
        internal SortedDictionary<string, int> ContactsPerHour = new SortedDictionary<string, int>();

        public frmGraph()
        {
            Text = "Contacts per UTC Hour";
            ClientSize = new Size(600, 300);
            DoubleBuffered = true;
            ResizeRedraw = true;
            foreach (VariablesQSORecord record in QSOList.QSOlist)
            {
                // A time shorter than two characters gives a key ending in " z", so such contacts
                // share one bar for their date.
                string hour = record.fldDateStr + " " + (record.fldTimeOnStr.Length >= 2 ? record.fldTimeOnStr.Substring(0, 2) : "") + "z";
                int count;
                // TryGetValue leaves count at 0 for an unseen key, so the first contact of an hour
                // stores 1.
                ContactsPerHour.TryGetValue(hour, out count);
                ContactsPerHour[hour] = count + 1;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Bars share the width left after a 10-pixel margin on each side; Max(1, …) keeps an
            // empty log from dividing by zero. Example: 600 pixels wide with 4 hours gives bars
            // 145 pixels apart.
            int width = (ClientSize.Width - 20) / Math.Max(1, ContactsPerHour.Count);
            int x = 10;
            foreach (KeyValuePair<string, int> hour in ContactsPerHour)
            {
                // Heights scale to the busiest hour, which fills the height less 80 pixels. At 300
                // pixels high, an hour with 5 contacts beside a busiest hour of 10 is 220 * 5 / 10
                // = 110 pixels tall.
                int height = (ClientSize.Height - 80) * hour.Value / ContactsPerHour.Values.Max();
                e.Graphics.FillRectangle(Brushes.SteelBlue, x + 2, ClientSize.Height - 45 - height, width - 4, height);
                e.Graphics.DrawString(hour.Value.ToString(), Font, Brushes.Black, x + 2, ClientSize.Height - 62 - height);
                e.Graphics.DrawString(hour.Key, Font, Brushes.Black, new RectangleF(x, ClientSize.Height - 40, width, 40));
                x += width;
            }
        }
    }

    public class frmSectionMap : Form
    {
        internal FlowLayoutPanel pnlSections = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };

        public frmSectionMap()
        {
            Text = "Section Map";
            ClientSize = new Size(700, 430);
            // True gives one row per division, headed by its name; the coloring happens once, at
            // opening.
            SectionList.AddSectionLabels(pnlSections, true);
            SectionList.ColorSectionsWorked(pnlSections);
            Controls.Add(pnlSections);
        }
    }

    public class frmVoiceNavigation : Form
    {
        /// <summary>
        /// A button's index equals the VoiceNavigationEnabled value it stands for, 0 to 2, in the
        /// order of the choices array.
        /// </summary>
        internal RadioButton[] radChoices = new RadioButton[3];

        public frmVoiceNavigation()
        {
            Text = "Voice Navigation";
            ClientSize = new Size(280, 140);
            string[] choices = { "Off", "Call field only", "Every field with a .wav file" };
            for (int i = 0; i < choices.Length; i++)
            {
                // The button whose index equals the current setting starts checked. All three
                // share the form as their container, so checking one unchecks the others.
                radChoices[i] = new RadioButton { Text = choices[i], Location = new Point(12, 12 + 26 * i), Width = 250, Checked = Variables.VoiceNavigationEnabled == i };
                Controls.Add(radChoices[i]);
            }
            // When the form is shown modally, its DialogResult closes it after the Click handler
            // has stored the choice.
            Button btnOK = new Button { Text = "OK", Location = new Point(100, 100), DialogResult = DialogResult.OK };
            btnOK.Click += btnOK_Click;
            AcceptButton = btnOK;
            Controls.Add(btnOK);
        }

        internal void btnOK_Click(object sender, EventArgs e)
        {
            // FindIndex turns the checked button back into its number; for example, the second
            // button stores 1.
            Variables.VoiceNavigationEnabled = Array.FindIndex(radChoices, radio => radio.Checked);
            Close();
        }
    }

    /// <summary>
    /// Registration: a call sign and the password issued for it.
    /// </summary>
    public class frmSplash : Form
    {
        /// <summary>
        /// Upper casing applies as the user types, so the call sign is both checked and saved in
        /// capitals.
        /// </summary>
        internal TextBox txtCallsign = new TextBox { Location = new Point(100, 12), Width = 160, CharacterCasing = CharacterCasing.Upper };
        internal TextBox txtPassword = new TextBox { Location = new Point(100, 42), Width = 160 };

        public frmSplash()
        {
            Text = "Register";
            ClientSize = new Size(280, 115);
            Controls.Add(new Label { Text = "Call sign", Location = new Point(12, 15), Width = 85 });
            Controls.Add(new Label { Text = "Password", Location = new Point(12, 45), Width = 85 });
            Controls.Add(txtCallsign);
            Controls.Add(txtPassword);
            Button btnRegister = new Button { Text = "Register", Location = new Point(100, 78) };
            btnRegister.Click += btnRegister_Click;
            Button btnCancel = new Button { Text = "Cancel", Location = new Point(185, 78), DialogResult = DialogResult.Cancel };
            Controls.Add(btnRegister);
            Controls.Add(btnCancel);
            AcceptButton = btnRegister;
            CancelButton = btnCancel;
        }

        internal void btnRegister_Click(object sender, EventArgs e)
        {
            // Both fields are trimmed for the check and again for saving, so stray spaces neither
            // fail the check nor reach the settings file.
            if (CheckRegistration(txtCallsign.Text.Trim(), txtPassword.Text.Trim()))
            {
                UserPreferencesGeneric userPreferencesGeneric = new UserPreferencesGeneric();
                // An existing settings file is loaded first, and the two keys are set on what was
                // loaded before the file is written back.
                if (ApplicationPath.FileExists(MainWorker.userPathSettings + "\\Settings.xml"))
                {
                    userPreferencesGeneric.LoadSettingsFile(MainWorker.userPathSettings + "\\Settings.xml");
                }
                userPreferencesGeneric.UpdateUserPreferences("Callsign", txtCallsign.Text.Trim());
                userPreferencesGeneric.UpdateUserPreferences("Password", txtPassword.Text.Trim());
                userPreferencesGeneric.SaveSettingsFile(MainWorker.userPathSettings + "\\Settings.xml");
                Close();
                return;
            }
            // A refusal leaves the form open, so the entry can be corrected or cancelled.
            MessageBox.Show("The password is not valid for " + txtCallsign.Text.Trim() + ".  This copy stays unregistered, limited to 30 contacts.", "Registration Refused", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Asks the registration check; a call sign and password that pass it mark this copy
        /// registered.
        /// </summary>
        internal static bool CheckRegistration(string callsign, string password)
        {
            // Variables change only when the check passes; a refusal leaves any earlier status and
            // call sign as they were.
            if (!RegistrationCheck.PasswordIsValid(callsign, password))
            {
                return false;
            }
            Variables.userPasswordStatus = "3.4";
            Variables.userCallsign = callsign;
            return true;
        }
    }
}
