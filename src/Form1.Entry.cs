/*
 * Drives the main entry form. Form1_Load reads Settings.xml into shared flags, opens the log file
 * into QSOlist, draws the displays and then starts fileTimer; CloseForm1Routine writes the flags
 * and any changed column layout back and closes the database connection. Keys in the entry fields
 * move focus, clear the fields or, on Enter, build a VariablesQSORecord that goes to
 * backgroundWorker1 with accessingDatabase set. Each second fileTimer_Tick updates the clock and,
 * unless a store is under way, reloads or extends QSOlist when the file changed. UpdateLogDisplays
 * redraws multipliers, sections, score and list from QSOlist.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ZalleDor
{
    public partial class Form1
    {
        /// <summary>
        /// Set just before a record goes to backgroundWorker1; while it is true, fileTimer_Tick
        /// skips its file checks, so a reload does not run alongside the store.
        /// </summary>
        private bool accessingDatabase;
        private bool Listview1RightClickDetect;
        private bool LoadingForm1;
        /// <summary>
        /// CloseForm1Routine saves the column order, and with the next flag the widths, only when
        /// these are set; otherwise the stored layout is left as it is.
        /// </summary>
        private bool NeedToSaveColumnOrder;
        private bool NeedToSaveColumnWidth;
        private int SoftwareRegisterIterationCounter;
        /// <summary>
        /// While true, each timer tick adds one second to OperatingTimeSeconds and shows it.
        /// </summary>
        private bool TrackOperatingTime;
        // Operating time tracked in this run, and the edit/delete stamp of the log as last opened.
        private int OperatingTimeSeconds;
        /// <summary>
        /// Form1_Load sets this before fileTimer starts, so the first tick does not reopen a log it
        /// has just read.
        /// </summary>
        private string EditDeleteStamp = "";

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            LoadingForm1 = true;
            // The settings file and the log both live under this folder, so it is created before
            // either is touched; nothing happens when it already exists.
            Directory.CreateDirectory(MainWorker.userPathSettings);
            UserPreferencesGeneric userPreferencesGeneric = new UserPreferencesGeneric();
            userPreferencesGeneric.LoadSettingsFile(MainWorker.userPathSettings + "\\Settings.xml");
            // The default passed is empty, so a missing or malformed setting makes TryParse write
            // false or 0 into the shared flag.
            bool.TryParse(userPreferencesGeneric.GetUserPerferences("FillFieldsWhenTabbingFromCall", ""), out Variables.FillFieldsWhenTabbingFromCall);
            int.TryParse(userPreferencesGeneric.GetUserPerferences("VoiceNavigationEnabled", ""), out Variables.VoiceNavigationEnabled);
            bool.TryParse(userPreferencesGeneric.GetUserPerferences("TCPNetworkLogging", ""), out NetworkLogging.TCPNetworkLogging);
            bool.TryParse(userPreferencesGeneric.GetUserPerferences("TCPNetworkClient", ""), out NetworkLogging.TCPNetworkClient);
            NetworkBandAndChat.ServerName = userPreferencesGeneric.GetUserPerferences("ServerName", "");
            frmSplash.CheckRegistration(userPreferencesGeneric.GetUserPerferences("Callsign", ""), userPreferencesGeneric.GetUserPerferences("Password", ""));
            fillFieldsWhenTabbingFromCallToolStripMenuItem.Checked = Variables.FillFieldsWhenTabbingFromCall;
            // The stamp is read before the log is opened: a rebuild that lands between the two is
            // caught by the next tick, while the reverse order could miss it.
            EditDeleteStamp = MainWorker.ReadEditDeleteFile(MainWorker.userPathFile);
            MainWorker.OpenLogFile(MainWorker.userPathFile);
            UpdateLogDisplays();
            LoadColumnOrder();
            LoadColumnWidth();
            WatchList.OpenWatchListFile();
            UpdateTitleBar();
            lblTimeUTC.Text = DateTime.UtcNow.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            // fileTimer starts last, once QSOlist and EditDeleteStamp hold the loaded state its
            // ticks compare against.
            ActiveControl = txtEntryCall;
            LoadingForm1 = false;
            fileTimer.Enabled = true;
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            CloseForm1Routine();
        }

        private void CloseForm1Routine()
        {
            // The timer stops first so no tick reads the log while or after the connection is
            // closed below.
            fileTimer.Enabled = false;
            UserPreferencesGeneric userPreferencesGeneric = new UserPreferencesGeneric();
            // The file is read back before saving because SaveSettingsFile writes only what the
            // dictionary holds; keys this form does not set, such as Callsign and ServerName,
            // would otherwise be lost.
            userPreferencesGeneric.LoadSettingsFile(MainWorker.userPathSettings + "\\Settings.xml");
            userPreferencesGeneric.UpdateUserPreferences("FillFieldsWhenTabbingFromCall", Variables.FillFieldsWhenTabbingFromCall.ToString());
            userPreferencesGeneric.UpdateUserPreferences("VoiceNavigationEnabled", Variables.VoiceNavigationEnabled.ToString());
            userPreferencesGeneric.SaveSettingsFile(MainWorker.userPathSettings + "\\Settings.xml");
            if (NeedToSaveColumnOrder)
            {
                SaveColumnOrder();
            }
            if (NeedToSaveColumnWidth)
            {
                SaveColumnWidth();
            }
            AccessDatabaseManager.CloseMDBConnection();
        }

        /// <summary>
        /// Shows the clock and the operating time, and reloads the log when another copy of the
        /// program rebuilt it (a newer edit/delete stamp) or added records to it.
        /// </summary>
        private void fileTimer_Tick(object sender, EventArgs e)
        {
            lblTimeUTC.Text = DateTime.UtcNow.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            if (TrackOperatingTime)
            {
                // 3725 seconds, for example, shows as 01:02:05.
                OperatingTimeSeconds++;
                lblDialogue.Text = "Operating time: " + TimeSpan.FromSeconds(OperatingTimeSeconds) + "\r\n";
            }
            if (accessingDatabase)
            {
                return;
            }
            try
            {
                string stamp = MainWorker.ReadEditDeleteFile(MainWorker.userPathFile);
                if (stamp != EditDeleteStamp)
                {
                    // A new stamp means the log was rebuilt elsewhere, so the whole file is read
                    // again rather than only the higher keys.
                    EditDeleteStamp = stamp;
                    MainWorker.OpenLogFile(MainWorker.userPathFile);
                }
                else if (MainWorker.HighestPrimaryKeyStored(MainWorker.userPathFile) > MainWorker.LastLoadedPrimaryKeyNumberIncrement)
                {
                    // Only records with keys above the last one loaded are appended.
                    MainWorker.UpdateLogFile(MainWorker.userPathFile);
                }
                else
                {
                    // Nothing changed, so the displays are not rebuilt.
                    return;
                }
                UpdateLogDisplays();
            }
            catch
            {
                // The file is busy with another copy's write; the next tick tries again.
            }
        }

        /// <summary>
        /// Space moves to the next field (not in the country field, whose names hold spaces), Esc
        /// clears the fields, and Enter logs the contact.
        /// </summary>
        private void ThisFormTxtEntryKeypressGeneric(object sender, KeyPressEventArgs e)
        {
            // Every character is upper-cased before the checks below, so letters enter the fields
            // as capitals.
            StringFunctions.CapitalForce(e);
            if (e.KeyChar == ' ' && sender != txtEntryCountryWorked)
            {
                // Clearing KeyChar as well as setting Handled keeps the space out of the field.
                e.KeyChar = '\0';
                e.Handled = true;
                // Moves forward through tab stops, wrapping from the last field back to the first.
                SelectNextControl((Control)sender, true, true, false, true);
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                e.KeyChar = '\0';
                e.Handled = true;
                // Passing null spares no field, so frequency is cleared too, unlike after a stored
                // contact.
                ClearEntryFields(null);
                txtEntryCall.Focus();
            }
            else if (e.KeyChar == '\r')
            {
                e.Handled = true;
                // RunWorkerAsync throws while the worker is busy, so a second Enter before the
                // store ends does nothing.
                if (txtEntryCall.TextLength == 0 || backgroundWorker1.IsBusy)
                {
                    return;
                }
                // Unless userPasswordStatus is "3.4", the same test UpdateTitleBar makes, no
                // contact is logged once QSOlist holds 30.
                if (Variables.userPasswordStatus != "3.4" && QSOList.QSOlist.Count >= 30)
                {
                    MessageBox.Show("This copy is not registered, so it logs at most 30 contacts.  Please click Help > Register.", "30 Contact Limit", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (txtEntryDate.TextLength == 0)
                {
                    txtEntryDate.Text = DateTime.UtcNow.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                }
                if (txtEntryTimeOn.TextLength == 0)
                {
                    // The time comes from the clock label, so it is the UTC time of the last tick.
                    txtEntryTimeOn.Text = lblTimeUTC.Text;
                }
                VariablesQSORecord record = new VariablesQSORecord();
                // Only a guess: another copy may store first, and UpdateLogFile then drops this
                // record and reads back the copy the file holds.
                record.fldPrimaryKey = MainWorker.LastLoadedPrimaryKeyNumberIncrement + 1;
                record.fldCall = txtEntryCall.Text;
                record.fldFrequency = txtEntryFrequency.Text;
                record.fldBand = txtEntryBand.Text;
                record.fldMode = txtEntryMode.Text;
                record.fldDateStr = txtEntryDate.Text;
                record.fldTimeOnStr = txtEntryTimeOn.Text;
                record.fldRSTS = txtEntryRSTS.Text;
                record.fldRSTR = txtEntryRSTR.Text;
                record.fldSection = txtEntrySection.Text;
                record.fldCountryWorked = txtEntryCountryWorked.Text;
                record.fldClass = txtEntryClass.Text;
                record.fldPrecedence = txtEntryPrecedence.Text;
                record.fldCheck = txtEntryCheck.Text;
                record.fldSerialNoR = txtEntrySerialNoR.Text;
                // Trimming happens before band and mode are taken as the current ones, so
                // blank-only fields leave them as they were.
                ADIF.FinalCheckBeforeAdding(ref record);
                if (record.fldBand.Length > 0)
                {
                    Variables.currentBand = record.fldBand;
                }
                if (record.fldMode.Length > 0)
                {
                    Variables.currentMode = record.fldMode;
                }
                // Set before the worker starts, so no tick can slip in between.
                accessingDatabase = true;
                backgroundWorker1.RunWorkerAsync(record);
            }
        }

        private void txtEntryCall_Leave(object sender, EventArgs e)
        {
            if (txtEntryCall.TextLength == 0)
            {
                return;
            }
            // The trimmed call is used for both lookups, so stray spaces do not stop a match.
            string call = txtEntryCall.Text.Trim();
            if (WatchList.SearchWatchListBool(call))
            {
                // A watch list hit replaces any earlier dialogue; the LoTW note below is added on
                // a new line.
                lblDialogue.Text = WatchList.SearchWatchList(call);
            }
            if (LoTWUsers.CheckIfInList(call))
            {
                lblDialogue.Text = (lblDialogue.Text.Length > 0 ? lblDialogue.Text + "\r\n" : "") + call + " is a LoTW user";
            }
            if (Variables.FillFieldsWhenTabbingFromCall)
            {
                FillFieldsWhenTabbingFromCallField();
            }
        }

        internal void ClearEntryFields(TextBox keep)
        {
            lblDialogue.Text = "";
            // Only text boxes placed directly on the form are cleared; keep spares one, as
            // PostEnterProcessing does with frequency.
            foreach (Control control in Controls)
            {
                if (control is TextBox && control != keep)
                {
                    control.Text = "";
                }
            }
        }

        /// <summary>
        /// Rebuilds the multipliers, section colours, score and contact list from QSOlist.
        /// </summary>
        internal void UpdateLogDisplays()
        {
            UpdateMultiplierListsOnLoad();
            ColorSectionsWorkedOnLoad();
            UpdateScoreLabels();
            // -1 scrolls to the last contact.
            MainWorker.ListCallsInMainList(this, listView1, -1);
        }

        private void CheckForNewLabelDisplayCountry()
        {
            string country = txtEntryCountryWorked.Text.Trim();
            // The label shows when the trimmed country is not in OtherMultipliers160DX, compared
            // without regard to case.
            lblNewCntry.Visible = !OtherMultiplierLists.OtherMultipliers160DX.Exists(c => string.Equals(c, country, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// A class is the number of transmitters followed by a letter A to F, as in 2A.
        /// </summary>
        private void CheckClass()
        {
            // "2A" and "12f" pass; "A2", "100A" and "2G" fail.
            if (!Regex.IsMatch(txtEntryClass.Text.Trim(), "^[0-9]{1,2}[A-Fa-f]$"))
            {
                // The message replaces whatever the dialogue held; a valid class leaves it as it
                // is.
                lblDialogue.Text = txtEntryClass.Text + " is not a class: the number of transmitters, then a letter A to F, as in 2A.";
            }
        }

        private void UpdateTitleBar()
        {
            Text = Application.ProductName + " - " + (Variables.userPasswordStatus == "3.4" ? Variables.userCallsign : "Unregistered");
        }

        private void ColorSectionsWorkedOnLoad()
        {
            SectionList.ColorSectionsWorked(pnlSections);
        }

        private void UpdateScoreLabels()
        {
            // Points are read once and used for both labels.
            int points = MainWorker.TotalPoints();
            lblQSOs.Text = "Contacts: " + QSOList.QSOlist.Count;
            lblPoints.Text = "Points: " + points;
            lblMultipliers.Text = "Multipliers: " + OtherMultiplierLists.TotalMultipliers();
            // For example, 10 contacts of which 3 are DX give 3×5 + 7×2 = 29 points; with 12
            // multipliers the score is 348.
            lblScore.Text = "Score: " + points * OtherMultiplierLists.TotalMultipliers();
        }

        private void TellTCPClientsAboutFileChange()
        {
            // This program has no TCP server, so there are no TCP clients to tell; copies sharing the
            // file learn of the change from WriteEditDeleteFile.
        }
    }
}
