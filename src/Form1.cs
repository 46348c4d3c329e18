/*
 * Handlers on the main logging form rebuild the log file in date and time order, add newly entered
 * contacts on a background worker, save and restore list column order and widths, and react to
 * keystrokes, focus and menu clicks in the entry fields. The background add runs on a worker
 * thread and hands a result string to its completed handler, which decides whether the log is
 * reopened, updated or left alone. Work that touches the database file first stops fileTimer and
 * starts it again when done, and the background path also holds accessingDatabase true until its
 * completed handler clears it. The column handlers only raise NeedToSave flags outside
 * LoadingForm1, and the saved layout is read back by the Load methods. After a reload,
 * UpdateMultiplierListsOnLoad rebuilds the section and country multiplier lists from
 * QSOList.QSOlist.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Media;
using System.Speech.Synthesis;
using System.Windows.Forms;
using FlexLib;
using Newtonsoft.Json;


namespace ZalleDor
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Rewrites the log file in date and time order: it backs up, reads every record sorted,
        /// recreates the database, adds the records back one by one, and then reloads the form's
        /// lists and scores from the new file.
        /// </summary>
        private void sortLogOnDateToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A TCP network client has no direct access to the database file, so only the server
            // may rebuild it.
            if (NetworkLogging.TCPNetworkLogging && NetworkLogging.TCPNetworkClient)
            {
                MessageBox.Show("This is a TCP Network client.  When using the TCP Network logging method, only the server " + NetworkBandAndChat.ServerName + " can perform this function.\r\n\r\nPlease either switch to the File Share Network method (Settings > Network) or have the server perform this function.", "Direct Database File Access is Required", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            fileTimer.Enabled = false;
            SystemSounds.Asterisk.Play();
            if (MessageBox.Show("Use this function to sort your log by date and time.\r\n\r\nNote that after you execute this function, if you previously deleted QSO records, some of your QSOs may be assigned new, lower record numbers.\r\n\r\nBefore continuing, please close any other clients connected to:\r\n\r\n" + MainWorker.userPathFile + ".\r\n\r\nOnce executed, this function can not be undone.  If you are uncertain, please first create a backup by clicking File > Export ADIF.\r\n\r\nPlease click OK to continue or Cancel to exit.", "Sort Log on Date", MessageBoxButtons.OKCancel, MessageBoxIcon.Question).ToString() == "OK")
            {
                try
                {
                    base.Cursor = Cursors.WaitCursor;
                    // A backup is taken before anything destructive happens, because the database
                    // file is recreated below.
                    Backup.PrimaryBackup();
                    string queryText = "select * from tblcontacts order by fldDateStr, fldTimeOnStr";
                    // The count check that follows reads QSOListTemp.QSOlistTemp as the sorted
                    // result of this query.
                    MainWorker.RetrieveTempRecordsQuery(MainWorker.userPathFile, queryText);
                    // The rebuild only runs when the sorted copy holds as many records as the
                    // loaded list. With 250 loaded and 249 read back, nothing is rebuilt and no
                    // message is shown.
                    if (QSOListTemp.QSOlistTemp.Count == QSOList.QSOlist.Count)
                    {
                        // The open connection is closed before CreateNewAccessDatabase replaces
                        // the file at the same path.
                        AccessDatabaseManager.CloseMDBConnection();
                        MainWorker.CreateNewAccessDatabase(MainWorker.userPathFile);
                        // After the loop, Value reaches Count, one below Maximum.
                        progressBar1.Maximum = QSOListTemp.QSOlistTemp.Count + 1;
                        progressBar1.Value = 0;
                        progressBar1.Visible = true;
                        foreach (VariablesQSORecord record in QSOListTemp.QSOlistTemp)
                        {
                            VariablesQSORecord vars = record;
                            // The record is passed by ref, so FinalCheckBeforeAdding may replace
                            // vars, and whatever it leaves there is what gets added. The foreach
                            // variable itself cannot be passed by ref, which is why the copy is
                            // needed.
                            ADIF.FinalCheckBeforeAdding(ref vars);
                            // The background add passes 0 as the second argument, while this
                            // rebuild passes 1.
                            MainWorker.AddRecord(vars, 1);
                            progressBar1.Value++;
                        }
                        // The connection is closed after the adds and the in-memory list and list
                        // view are emptied, so that OpenLogFile loads the rewritten file into
                        // empty collections.
                        AccessDatabaseManager.CloseMDBConnection();
                        QSOList.QSOlist.Clear();
                        listView1.Items.Clear();
                        progressBar1.Visible = false;
                        MainWorker.OpenLogFile(MainWorker.userPathFile);
                        // Multipliers, worked-section colours, scores and the visible list are all
                        // derived from QSOList.QSOlist, so they are refreshed only after
                        // OpenLogFile has reloaded it.
                        UpdateMultiplierListsOnLoad();
                        ColorSectionsWorkedOnLoad();
                        UpdateScoreLabels();
                        MainWorker.ListCallsInMainList(this, listView1, -1);
                        // The edit/delete file is written with wipeClean false, and TCP clients
                        // are then told that the file changed so they reload the new record order.
                        MainWorker.WriteEditDeleteFile(MainWorker.userPathFile, wipeClean: false);
                        TellTCPClientsAboutFileChange();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message + "\r\n\r\nError sorting log file.");
                    fileTimer.Enabled = true;
                    progressBar1.Visible = false;
                    base.Cursor = Cursors.Default;
                }
            }
            fileTimer.Enabled = true;
            base.Cursor = Cursors.Default;
        }

        private void tmrTest_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Runs on the worker thread with the record given to RunWorkerAsync. It adds the record,
        /// then compares the last index stored in the file for the same call, date and time with
        /// the record's primary key. The result is "None" when they match, "Open" when the file's
        /// index is lower (key 120, file 118) and "Update" when it is higher (key 120, file 122).
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The timer stays off and accessingDatabase stays true until the completed handler
                // resets both. The timer belongs to the form's thread, so it is stopped there.
                Invoke((MethodInvoker)delegate { fileTimer.Enabled = false; });
                // Set from the worker thread and cleared only by
                // backgroundWorker1_RunWorkerCompleted, on success or failure.
                accessingDatabase = true;
                // The argument must be a VariablesQSORecord, because with any other type the
                // as-cast gives null.
                VariablesQSORecord vars = e.Argument as VariablesQSORecord;
                MainWorker.AddRecord(vars, 0);
                // Both counters advance once per add, before the index check and whatever the
                // result turns out to be.
                MainWorker.LastLoadedPrimaryKeyNumberIncrement++;
                MainWorker.CCounter++;
                // "None" is the default and stays the result when the stored index equals the
                // primary key.
                e.Result = "None";
                int intLastIndexEntered = MainWorker.DetermineLastIndexNumberEntered(MainWorker.userPathFile, vars.fldCall, vars.fldDateStr, vars.fldTimeOnStr);
                if (intLastIndexEntered != vars.fldPrimaryKey)
                {
                    if (intLastIndexEntered < vars.fldPrimaryKey)
                    {
                        e.Result = "Open";
                    }
                    else
                    {
                        e.Result = "Update";
                    }
                }
                // This call sits inside the try after the result has been chosen, so an exception
                // here replaces that result with the exception.
                MainWorker.PostEnterProcessing(this, txtEntryCall, txtEntryFrequency);
            }
            catch (Exception ex)
            {
                // The exception is stored as the result rather than rethrown, so the completed
                // handler receives it in e.Result and shows its message.
                e.Result = ex;
            }
        }

        /// <summary>
        /// Any result other than "None" or "Open", including the error that stopped the worker,
        /// which is shown first, falls through to the update path.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                if (e.Result is Exception)
                {
                    MessageBox.Show(((Exception)e.Result).Message + "\r\n\r\nError adding the contact to the log file.");
                }
                // With "None" no reload is needed, so only the timer and the flag are restored.
                if ((e.Result as string) == "None")
                {
                    fileTimer.Enabled = true;
                    accessingDatabase = false;
                    return;
                }
                if ((e.Result as string) == "Open")
                {
                    // "Open" reloads the whole file, while every other result, including an
                    // exception, goes through UpdateLogFile.
                    MainWorker.OpenLogFile(MainWorker.userPathFile);
                }
                else
                {
                    MainWorker.UpdateLogFile(MainWorker.userPathFile);
                }
                // The derived displays are rebuilt after either kind of reload, because they read
                // QSOList.QSOlist.
                UpdateMultiplierListsOnLoad();
                ColorSectionsWorkedOnLoad();
                UpdateScoreLabels();
                MainWorker.ListCallsInMainList(this, listView1, -1);
                fileTimer.Enabled = true;
                accessingDatabase = false;
            }
            catch
            {
                // Any failure during the reload still restarts the timer and clears
                // accessingDatabase. Without this, both would stay in the state that DoWork set.
                fileTimer.Enabled = true;
                accessingDatabase = false;
            }
        }

        private void listView1_MouseDown(object sender, MouseEventArgs e)
        {
            // The flag is reset on every press, so only a right-button press leaves it true for
            // the handlers that read it.
            Listview1RightClickDetect = false;
            // This compares the MouseButtons enum name, so only MouseButtons.Right matches.
            if (e.Button.ToString() == "Right")
            {
                Listview1RightClickDetect = true;
            }
        }

        private void fillFieldsWhenTabbingFromCallToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The setting is flipped and the menu check mark is then synced to the new value.
            if (Variables.FillFieldsWhenTabbingFromCall)
            {
                Variables.FillFieldsWhenTabbingFromCall = false;
            }
            else
            {
                Variables.FillFieldsWhenTabbingFromCall = true;
            }
            fillFieldsWhenTabbingFromCallToolStripMenuItem.Checked = Variables.FillFieldsWhenTabbingFromCall;
        }

        /// <summary>
        /// Pre-fills the entry fields. Band and mode are copied only when the rig is not being
        /// polled, and signal reports are 599 for CW and 59 for any other mode.
        /// </summary>
        private void FillFieldsWhenTabbingFromCallField()
        {
            if (!RigInterface.PollingRig)
            {
                txtEntryBand.Text = Variables.currentBand;
                txtEntryMode.Text = Variables.currentMode;
            }
            if (Variables.currentMode == "CW")
            {
                txtEntryRSTR.Text = "599";
                txtEntryRSTS.Text = "599";
            }
            else
            {
                txtEntryRSTR.Text = "59";
                txtEntryRSTS.Text = "59";
            }
            DateTime utcNow = DateTime.UtcNow;
            // The date is formatted with the invariant culture as a four-digit year, a two-digit
            // month and a two-digit day separated by slashes, whatever the user's regional
            // settings.
            txtEntryDate.Text = utcNow.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
            // Time on is copied from the UTC clock label, so it matches what is on screen rather
            // than a fresh clock read.
            txtEntryTimeOn.Text = lblTimeUTC.Text;
        }

        private void listView1_ColumnReordered(object sender, ColumnReorderedEventArgs e)
        {
            // Column changes made while LoadingForm1 is true, such as those from LoadColumnOrder,
            // do not mark the order as needing to be saved.
            if (!LoadingForm1)
            {
                NeedToSaveColumnOrder = true;
            }
        }

        /// <summary>
        /// Saves each column's DisplayIndex under its header text, so a column whose header text
        /// changes loses its saved position.
        /// </summary>
        private void SaveColumnOrder()
        {
            UserPreferencesGeneric userPreferencesGeneric = new UserPreferencesGeneric();
            for (int i = 0; i < listView1.Columns.Count; i++)
            {
                userPreferencesGeneric.UpdateUserPreferences(listView1.Columns[i].Text, listView1.Columns[i].DisplayIndex.ToString());
            }

            userPreferencesGeneric.SaveSettingsFile(MainWorker.userPathSettings + "\\MainListColumnOrder.xml");
        }

        private void LoadColumnOrder()
        {
            // Without the settings file, the designer's column order is kept.
            if (ApplicationPath.FileExists(MainWorker.userPathSettings + "\\MainListColumnOrder.xml"))
            {
                UserPreferencesGeneric userPreferencesGeneric = new UserPreferencesGeneric();
                userPreferencesGeneric.LoadSettingsFile(MainWorker.userPathSettings + "\\MainListColumnOrder.xml");
                for (int i = 0; i < listView1.Columns.Count; i++)
                {
                    string userPerferences = userPreferencesGeneric.GetUserPerferences(listView1.Columns[i].Text, "");
                    // Columns with no stored entry, or with a value that is not an integer, keep
                    // their current position.
                    if (userPerferences.Length <= 0)
                    {
                        continue;
                    }

                    int result = 0;
                    if (int.TryParse(userPerferences, out result))
                    {
                        listView1.Columns[i].DisplayIndex = result;
                    }
                }
            }
        }

        private void listView1_ColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // Same LoadingForm1 guard as for reordering, so LoadColumnWidth does not set
            // NeedToSaveColumnWidth.
            if (!LoadingForm1)
            {
                NeedToSaveColumnWidth = true;
            }
        }

        /// <summary>
        /// Saves widths normalised to a form 1920 pixels wide. The screen width cancels out,
        /// because stored = width × screenW / formW × 1920 / screenW = width × 1920 / formW. A
        /// 100-pixel column on a 960-pixel form is stored as 200.
        /// </summary>
        private void SaveColumnWidth()
        {
            // A minimised form's Width does not reflect the layout the user set, so nothing is
            // saved in that state.
            if (base.WindowState != FormWindowState.Minimized)
            {
                UserPreferencesGeneric userPreferencesGeneric = new UserPreferencesGeneric();
                // 1920f forces floating-point division, so narrow screens do not truncate the
                // ratio to an integer.
                double referenceScale = 1920f / Screen.PrimaryScreen.WorkingArea.Width;
                double formShare = (float)base.Width / Screen.PrimaryScreen.WorkingArea.Width;
                for (int i = 0; i < listView1.Columns.Count; i++)
                {
                    // Math.Round with zero digits uses round-half-to-even by default, so a width
                    // of 12.5 is stored as 12.
                    userPreferencesGeneric.UpdateUserPreferences(listView1.Columns[i].Text, Math.Round(listView1.Columns[i].Width / formShare * referenceScale, 0).ToString());
                }

                userPreferencesGeneric.SaveSettingsFile(MainWorker.userPathSettings + "\\MainListColumnWidth.xml");
            }
        }

        /// <summary>
        /// Stored widths are scaled back from the 1920-pixel reference screen and the form's share
        /// of the working area that SaveColumnWidth applied.
        /// </summary>
        private void LoadColumnWidth()
        {
            if (ApplicationPath.FileExists(MainWorker.userPathSettings + "\\MainListColumnWidth.xml"))
            {
                UserPreferencesGeneric userPreferencesGeneric = new UserPreferencesGeneric();
                userPreferencesGeneric.LoadSettingsFile(MainWorker.userPathSettings + "\\MainListColumnWidth.xml");
                double referenceScale = 1920f / Screen.PrimaryScreen.WorkingArea.Width;
                double formShare = (float)base.Width / Screen.PrimaryScreen.WorkingArea.Width;
                for (int i = 0; i < listView1.Columns.Count; i++)
                {
                    string userPerferences = userPreferencesGeneric.GetUserPerferences(listView1.Columns[i].Text, "");
                    if (userPerferences.Length <= 0)
                    {
                        continue;
                    }

                    int result = 0;
                    if (int.TryParse(userPerferences, out result))
                    {
                        // This is the inverse of the save, stored × formW / 1920. A stored 200 on
                        // a 1200-pixel form gives 125.
                        listView1.Columns[i].Width = (int)Math.Round(result * formShare / referenceScale, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Shared focus handler for the entry text boxes. It applies the active background colour,
        /// then plays a voice prompt when voice navigation is on.
        /// </summary>
        private void TextEntryGenericEnterEvent(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.BackColor != Variables.ActiveTextBoxBackColor)
            {
                textBox.BackColor = Variables.ActiveTextBoxBackColor;
            }
            // A setting of zero or less means no prompts at all.
            if (Variables.VoiceNavigationEnabled <= 0)
            {
                return;
            }

            SoundPlayer soundPlayer = new SoundPlayer();
            // In mode 1 only the call field has a prompt, Call.wav, and it plays only if the file
            // exists in the shared folder.
            if (Variables.VoiceNavigationEnabled == 1 && textBox.Name == "txtEntryCall" && ApplicationPath.FileExists(MainWorker.userPathShared + "\\Call.wav"))
            {
                soundPlayer.SoundLocation = MainWorker.userPathShared + "\\Call.wav";
                soundPlayer.Play();
            }

            // Removes the first eight characters, the length of "txtEntry", so txtEntryGrid maps
            // to Grid.wav. Every text box wired to this handler must have a name at least eight
            // characters long, or Substring throws.
            string text = textBox.Name.Substring(8);
            if (Variables.VoiceNavigationEnabled == 2 && ApplicationPath.FileExists(MainWorker.userPathShared + "\\" + text + ".wav"))
            {
                soundPlayer.SoundLocation = MainWorker.userPathShared + "\\" + text + ".wav";
                // SoundPlayer.Play plays asynchronously, so moving quickly between fields starts a
                // new prompt for each field entered.
                soundPlayer.Play();
            }
        }

        /// <summary>
        /// Restores the normal background that TextEntryGenericEnterEvent replaced when the box got
        /// focus.
        /// </summary>
        private void TextEntryGenericLeaveEvent(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (textBox.BackColor != Variables.TextBoxBackColor)
            {
                textBox.BackColor = Variables.TextBoxBackColor;
            }
        }

        private void txtEntryAge_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Most entry fields simply forward to the shared keypress handler. The Check,
            // Precedence, RSTR, RSTS and SerialNoR handlers also redirect some keys to the next
            // field.
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryARCI_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryBand_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        /// <summary>
        /// In the check field, any key other than a digit, backspace (8), enter (13) or a key
        /// already nulled (0) starts the section field: typing "E" here puts "E" into Section and
        /// moves focus there.
        /// </summary>
        private void txtEntryCheck_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
            // The test below runs after both the shared handler and CapitalForce, so it sees
            // whatever character they leave in e.KeyChar.
            StringFunctions.CapitalForce(e);
            if (e.KeyChar != 8 && e.KeyChar != 13 && e.KeyChar != 0 && (e.KeyChar < '0' || e.KeyChar > '9'))
            {
                // The section text is replaced, not appended to, and the caret is placed after the
                // new character so typing continues from there.
                txtEntrySection.Text = e.KeyChar.ToString();
                txtEntrySection.SelectionLength = 0;
                txtEntrySection.SelectionStart = txtEntrySection.TextLength;
                // Clearing KeyChar and setting Handled keeps the redirected character out of the
                // check box.
                e.KeyChar = '\0';
                e.Handled = true;
                txtEntrySection.Focus();
            }
        }

        private void txtEntryComments_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryContinent_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryCountyR_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryCQZone_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryFists_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryFrequency_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryGrid_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryIARUzone_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryIOTA_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryITUz_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryLightHouse_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryMode_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryNameR_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther1_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther2_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther3_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther4_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther5_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther6_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther7_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryOther8_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryPoints_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryPower_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        /// <summary>
        /// This is the reverse of the check field: the range between '/' and ':' is the digits '0'
        /// to '9', so a digit jumps to Check while letters stay here. Typing "7" puts "7" in Check,
        /// and typing "A" stays in Precedence.
        /// </summary>
        private void txtEntryPrecedence_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
            StringFunctions.CapitalForce(e);
            if (e.KeyChar != 8 && e.KeyChar != 13 && e.KeyChar != 0 && e.KeyChar > '/' && e.KeyChar < ':')
            {
                txtEntryCheck.Text = e.KeyChar.ToString();
                txtEntryCheck.SelectionLength = 0;
                txtEntryCheck.SelectionStart = txtEntryCheck.TextLength;
                e.KeyChar = '\0';
                e.Handled = true;
                txtEntryCheck.Focus();
            }
        }

        private void txtEntryPrefix_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryPropMode_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryQSLConfByR_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryQSLConfByS_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryQSLR_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryQSLS_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryQTHGroup_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        /// <summary>
        /// The same redirect as the check field: a non-digit key starts the section field.
        /// </summary>
        private void txtEntryRSTR_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
            StringFunctions.CapitalForce(e);
            if (e.KeyChar != 8 && e.KeyChar != 13 && e.KeyChar != 0 && (e.KeyChar < '0' || e.KeyChar > '9'))
            {
                txtEntrySection.Text = e.KeyChar.ToString();
                txtEntrySection.SelectionLength = 0;
                txtEntrySection.SelectionStart = txtEntrySection.TextLength;
                e.KeyChar = '\0';
                e.Handled = true;
                txtEntrySection.Focus();
            }
        }

        /// <summary>
        /// A non-digit key in the sent report starts the country field instead of the section
        /// field.
        /// </summary>
        private void txtEntryRSTS_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
            StringFunctions.CapitalForce(e);
            if (e.KeyChar != 8 && e.KeyChar != 13 && e.KeyChar != 0 && (e.KeyChar < '0' || e.KeyChar > '9'))
            {
                txtEntryCountryWorked.Text = e.KeyChar.ToString();
                txtEntryCountryWorked.SelectionLength = 0;
                txtEntryCountryWorked.SelectionStart = txtEntryCountryWorked.TextLength;
                e.KeyChar = '\0';
                e.Handled = true;
                txtEntryCountryWorked.Focus();
            }
        }

        private void txtEntrySatName_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        /// <summary>
        /// A non-digit key in the received serial number starts Precedence. Together with the
        /// handlers above this makes a chain, serial to precedence on a letter, precedence to check
        /// on a digit, and check to section on a letter.
        /// </summary>
        private void txtEntrySerialNoR_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
            StringFunctions.CapitalForce(e);
            if (e.KeyChar != 8 && e.KeyChar != 13 && e.KeyChar != 0 && (e.KeyChar < '0' || e.KeyChar > '9'))
            {
                txtEntryPrecedence.Text = e.KeyChar.ToString();
                txtEntryPrecedence.SelectionLength = 0;
                txtEntryPrecedence.SelectionStart = txtEntryPrecedence.TextLength;
                e.KeyChar = '\0';
                e.Handled = true;
                txtEntryPrecedence.Focus();
            }
        }

        private void txtEntrySPC_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntrySpcNum_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntry1010_TextChanged(object sender, EventArgs e)
        {
        }

        private void txtEntry1010_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryState_TextChanged(object sender, EventArgs e)
        {
        }

        private void txtEntryState_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryTimeOff_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void txtEntryCategory_KeyPress(object sender, KeyPressEventArgs e)
        {
            ThisFormTxtEntryKeypressGeneric(sender, e);
        }

        private void voiceNavigationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // ShowDialog blocks until the dialog closes, so the timer stays off for exactly as
            // long as the dialog is open.
            fileTimer.Enabled = false;
            frmVoiceNavigation frmVoiceNavigation = new frmVoiceNavigation();
            frmVoiceNavigation.ShowDialog();
            fileTimer.Enabled = true;
        }

        private void statisticsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fileTimer.Enabled = false;
            frmStatistics frmStatistics = new frmStatistics();
            frmStatistics.ShowDialog();
            fileTimer.Enabled = true;
        }

        private void frequencyPrivilegesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opened modeless with Show, so the timer keeps running while this window is open.
            frmFrequencyPrivileges frmFrequencyPrivileges = new frmFrequencyPrivileges();
            frmFrequencyPrivileges.Show();
        }

        private void txtEntryCountryWorked_TextChanged(object sender, EventArgs e)
        {
            // The new-country label is hidden on every change and shown again only through
            // CheckForNewLabelDisplayCountry.
            lblNewCntry.Visible = false;
            if (txtEntryCountryWorked.Text.Length > 0)
            {
                // The comparison is case-insensitive through ToUpper. Any non-empty country other
                // than these six names sets the section to "DX". One of these six names leaves the
                // section as it is.
                if (txtEntryCountryWorked.Text.ToUpper() != "USA" && txtEntryCountryWorked.Text.ToUpper() != "CANADA" && txtEntryCountryWorked.Text.ToUpper() != "ALASKA" && txtEntryCountryWorked.Text.ToUpper() != "HAWAII" && txtEntryCountryWorked.Text.ToUpper() != "PUERTO RICO" && txtEntryCountryWorked.Text.ToUpper() != "US VIRGIN IS.")
                {
                    txtEntrySection.Text = "DX";
                    CheckForNewLabelDisplayCountry();
                }
            }
            else
            {
                // Clearing the country also clears the section.
                txtEntrySection.Text = "";
            }
        }

        private void countryListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            frmCountryList frmCountryList = new frmCountryList();
            frmCountryList.Show();
        }

        private void graphToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            frmGraph frmGraph = new frmGraph();
            frmGraph.Show();
        }

        private void mapToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            frmSectionMap frmSectionMap = new frmSectionMap();
            frmSectionMap.Show();
        }

        /// <summary>
        /// Counts every click. When userPasswordStatus is not "3.4" the splash dialog opens
        /// directly. Otherwise the user must confirm with Yes, and No is the default button.
        /// </summary>
        private void registerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            fileTimer.Enabled = false;
            SoftwareRegisterIterationCounter++;
            if (Variables.userPasswordStatus != "3.4")
            {
                frmSplash frmSplash = new frmSplash();
                frmSplash.ShowDialog();
                UpdateTitleBar();
            }
            else if (MessageBox.Show("This software is already registered.  If you would like to update the software for a new callsign, please click Yes.  Otherwise, click No.\r\n\r\nProceeding will temporarily place this program in an unregistered status until you enter your new callsign and a new, valid password for the callsign you wish to register!\r\n\r\nPlease be sure you have already received a NEW password for the callsign you wish to register from us before continuing.  Otherwise, you will revert to the 30 contact limit.\r\n\r\nOnly click Yes if you are sure you wish to proceed!", "Software Already Registered!", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                frmSplash frmSplash2 = new frmSplash();
                frmSplash2.ShowDialog();
                UpdateTitleBar();
            }
            // A third click that still leaves the status other than "3.4" makes the counter exceed
            // 2, and the program closes through CloseForm1Routine, Dispose and Application.Exit in
            // that order.
            if (SoftwareRegisterIterationCounter > 2 && Variables.userPasswordStatus != "3.4")
            {
                MessageBox.Show("There were too many invalid attempts.  Please restart this program to try again.", "Please Resart to Try Again", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                CloseForm1Routine();
                Dispose();
                Application.Exit();
            }
            if (Variables.userPasswordStatus == "3.4")
            {
                // Reaching "3.4" resets the counter, so earlier failed attempts no longer count.
                SoftwareRegisterIterationCounter = 0;
            }
            fileTimer.Enabled = true;
        }

        private void menuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
        }

        private void txtEntryClass_Leave(object sender, EventArgs e)
        {
            // An empty class field is not checked when focus leaves it.
            if (txtEntryClass.TextLength > 0)
            {
                CheckClass();
            }
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Toggles operating-time tracking. Stopping it appends the date and time of the last entry
        /// in QSOList.QSOlist to lblDialogue, and starting it clears lblDialogue. Focus then
        /// returns to the call field.
        /// </summary>
        private void btnOpTime_Click(object sender, EventArgs e)
        {
            if (TrackOperatingTime)
            {
                TrackOperatingTime = false;
                btnOpTime.Text = "Start tracking op time";
                // The count check keeps an empty log from being indexed at position -1.
                if (QSOList.QSOlist.Count > 0)
                {
                    lblDialogue.Text += "Last QSO Logged:\r\n" + QSOList.QSOlist[QSOList.QSOlist.Count - 1].fldDateStr + "\r\n" + QSOList.QSOlist[QSOList.QSOlist.Count - 1].fldTimeOnStr;
                }
            }
            else
            {
                TrackOperatingTime = true;
                btnOpTime.Text = "Stop tracking op time";
                lblDialogue.Text = "";
            }
            txtEntryCall.Focus();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MiscellaneousFunctions.DisplayHelpAbout();
        }

        private void veiwOnlineHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("If you are just getting started with Example Software's ARRL 160 Meter Contest Log and you need additional help, you'll find the online help resources useful, but please don’t begin there!\r\n\r\nFirst, please enter some test contacts, try some of the settings and see what happens.\r\n\r\nAfter using Example Software's ARRL 160 Meter Contest Log for just a few minutes, I hope that you will find the basic features very easy and intuitive.\r\n\r\nThe best way to learn is by experience.  Once you get the feel of the software, you'll likely find that you won't need any additional help at all!\r\n\r\nTo enter a contact, just type the data in the appropriate fields and press enter.\r\n\r\nYou can move from one field to the next by pressing space bar or tab.\r\n\r\nTo edit or delete a contact, just click on it and then click the appropriate command button that appears.\r\n\r\nTo clear all the fields at once, press Esc.\r\n\r\nAfter the contest, to submit your entry, just click File > Write Cabrillo (Contest Submittal) from the menu options, complete the form that appears and e-mail the file that is created.\r\n\r\nAfter experimenting, to clear your test data and start a new contest, click File > New.\r\n\r\nIf you would like to proceed to the online help page now for lots more details, please click Yes.", "Proceed To Online Help?  Much of what you need to know is right here!", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Process.Start on an address opens it in the system's default handler for that
                // address.
                Process.Start("http://www.contestlog.example/help");
            }
        }

        /// <summary>
        /// Rebuilds the section and DX country multiplier sets, and the country list box, from
        /// every loaded QSO. The collections are cleared first, so calling this again after a
        /// reload does not double-count.
        /// </summary>
        private void UpdateMultiplierListsOnLoad()
        {
            FormFunctions.SetClearAllListboxTextItems(this, lstCountryWorked);
            OtherMultiplierLists.OtherMultipliers160.Clear();
            OtherMultiplierLists.OtherMultipliers160DX.Clear();
            for (int i = 0; i < QSOList.QSOlist.Count; i++)
            {
                // Sections "1", "2", "3", "R1", "R2", "R3", "01", "02" and "03", or a null
                // section, exclude the QSO from both multiplier sets.
                if (QSOList.QSOlist[i].fldSection != null && QSOList.QSOlist[i].fldSection != "1" && QSOList.QSOlist[i].fldSection != "2" && QSOList.QSOlist[i].fldSection != "3" && QSOList.QSOlist[i].fldSection != "R1" && QSOList.QSOlist[i].fldSection != "R2" && QSOList.QSOlist[i].fldSection != "R3" && QSOList.QSOlist[i].fldSection != "01" && QSOList.QSOlist[i].fldSection != "02" && QSOList.QSOlist[i].fldSection != "03")
                {
                    // A section counts as a multiplier once, when it is non-empty and not "DX". A
                    // QSO with section "DX" adds nothing here but can still add its country below.
                    if (QSOList.QSOlist[i].fldSection != null && QSOList.QSOlist[i].fldSection.Length > 0 && QSOList.QSOlist[i].fldSection != "DX" && !OtherMultiplierLists.OtherMultipliers160.Contains(QSOList.QSOlist[i].fldSection))
                    {
                        OtherMultiplierLists.OtherMultipliers160.Add(QSOList.QSOlist[i].fldSection);
                    }
                    // A country counts as DX when it is non-empty, is not USA, Canada, Alaska or
                    // Hawaii (in any case) and the section is not PAC, VI or PR. For example,
                    // "Japan" with section "DX" is added once to both the DX list and the list
                    // box.
                    if (QSOList.QSOlist[i].fldCountryWorked != null && QSOList.QSOlist[i].fldCountryWorked.Length > 0 && QSOList.QSOlist[i].fldCountryWorked.ToUpper() != "USA" && QSOList.QSOlist[i].fldCountryWorked.ToUpper() != "CANADA" && QSOList.QSOlist[i].fldCountryWorked.ToUpper() != "ALASKA" && QSOList.QSOlist[i].fldCountryWorked.ToUpper() != "HAWAII" && QSOList.QSOlist[i].fldSection != "PAC" && QSOList.QSOlist[i].fldSection != "VI" && QSOList.QSOlist[i].fldSection != "PR" && !OtherMultiplierLists.OtherMultipliers160DX.Contains(QSOList.QSOlist[i].fldCountryWorked))
                    {
                        OtherMultiplierLists.OtherMultipliers160DX.Add(QSOList.QSOlist[i].fldCountryWorked);
                        FormFunctions.SetAddTextListboxItem(this, lstCountryWorked, QSOList.QSOlist[i].fldCountryWorked);
                    }
                }
            }
        }
    }
}
