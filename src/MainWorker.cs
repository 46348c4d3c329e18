using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mono.Data.Sqlite;

namespace ZalleDor
{
    public class VariablesQSORecord
    {
        public int fldPrimaryKey;
        public string fldCall;
        public string fldFrequency;
        public string fldBand;
        public string fldMode;
        public string fldDateStr;
        public string fldTimeOnStr;
        public string fldRSTS;
        public string fldRSTR;
        public string fldSection;
        public string fldCountryWorked;
        public string fldClass;
        public string fldPrecedence;
        public string fldCheck;
        public string fldSerialNoR;

        // The stored text fields, in the order of the log table and of listView1's columns.
        internal static readonly string[] TextFields = { "fldCall", "fldFrequency", "fldBand", "fldMode", "fldDateStr", "fldTimeOnStr", "fldRSTS", "fldRSTR", "fldSection", "fldCountryWorked", "fldClass", "fldPrecedence", "fldCheck", "fldSerialNoR" };

        internal string this[string fieldName]
        {
            get { return (string)typeof(VariablesQSORecord).GetField(fieldName).GetValue(this); }
            set { typeof(VariablesQSORecord).GetField(fieldName).SetValue(this, value); }
        }
    }

    public class QSOList
    {
        public static List<VariablesQSORecord> QSOlist = new List<VariablesQSORecord>();
    }

    public class QSOListTemp
    {
        public static List<VariablesQSORecord> QSOlistTemp = new List<VariablesQSORecord>();
    }

    public static class ADIF
    {
        /// <summary>
        /// Empty fields become "", every field is trimmed, and the call and section are upper-cased.
        /// </summary>
        public static void FinalCheckBeforeAdding(ref VariablesQSORecord vars)
        {
            foreach (string fieldName in VariablesQSORecord.TextFields)
            {
                vars[fieldName] = (vars[fieldName] ?? "").Trim();
            }
            vars.fldCall = vars.fldCall.ToUpper();
            vars.fldSection = vars.fldSection.ToUpper();
        }
    }

    public static class Backup
    {
        public static void PrimaryBackup()
        {
            string backupFolder = MainWorker.userPathSettings + "\\Backup";
            Directory.CreateDirectory(backupFolder);
            File.Copy(MainWorker.userPathFile, backupFolder + "\\" + Path.GetFileName(MainWorker.userPathFile.Replace('\\', '/')) + DateTime.Now.ToString(".yyyyMMdd-HHmmss") + ".bak", true);
        }
    }

    /// <summary>
    /// The one connection to the log file. The Access engine is not to be had here, so the log is
    /// an SQLite file (Mono.Data.Sqlite) holding the same table, tblcontacts.
    /// </summary>
    public static class AccessDatabaseManager
    {
        private static SqliteConnection connection;

        public static SqliteConnection GetConnection(string path)
        {
            if (connection == null)
            {
                connection = new SqliteConnection("Data Source=" + path.Replace('\\', Path.DirectorySeparatorChar));
                connection.Open();
            }
            return connection;
        }

        public static void CloseMDBConnection()
        {
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }
    }

    public static class MainWorker
    {
        public static string userPathSettings = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Example Software\\ARRL-160";
        public static string userPathShared = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Example Software\\Shared";
        public static string userPathFile = userPathSettings + "\\ARRL160Log.db";
        // The highest key loaded from the log file, and the contacts entered in this run.
        public static int LastLoadedPrimaryKeyNumberIncrement = 0;
        public static int CCounter = 0;
        // Contacts entered here that joined QSOlist before they were read back from the file.
        private static List<VariablesQSORecord> notReadBack = new List<VariablesQSORecord>();

        private static SqliteCommand Command(string path, string queryText, params object[] values)
        {
            SqliteCommand command = AccessDatabaseManager.GetConnection(path).CreateCommand();
            command.CommandText = queryText;
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }

        private static List<VariablesQSORecord> ReadRecords(string path, string queryText, params object[] values)
        {
            List<VariablesQSORecord> records = new List<VariablesQSORecord>();
            using (SqliteCommand command = Command(path, queryText, values))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    VariablesQSORecord record = new VariablesQSORecord();
                    record.fldPrimaryKey = Convert.ToInt32(reader["fldPrimaryKey"]);
                    foreach (string fieldName in VariablesQSORecord.TextFields)
                    {
                        record[fieldName] = reader[fieldName] as string ?? "";
                    }
                    records.Add(record);
                }
            }
            return records;
        }

        private static int ReadKey(string path, string queryText, params object[] values)
        {
            using (SqliteCommand command = Command(path, queryText, values))
            {
                object key = command.ExecuteScalar();
                return key == null || key is DBNull ? 0 : Convert.ToInt32(key);
            }
        }

        public static void CreateNewAccessDatabase(string path)
        {
            AccessDatabaseManager.CloseMDBConnection();
            File.Delete(path);
            using (SqliteCommand command = Command(path, "create table tblcontacts (fldPrimaryKey integer primary key autoincrement, " + string.Join(" text, ", VariablesQSORecord.TextFields) + " text)"))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads the whole log file into QSOlist in key order, creating the file when it is missing.
        /// </summary>
        public static void OpenLogFile(string path)
        {
            AccessDatabaseManager.CloseMDBConnection();
            if (!ApplicationPath.FileExists(path))
            {
                CreateNewAccessDatabase(path);
            }
            QSOList.QSOlist.Clear();
            UpdateLogFile(path);
        }

        /// <summary>
        /// Appends the records stored above the last key loaded. A contact entered here may have been
        /// stored under a higher key than it was given, when another copy added records first, so the
        /// contacts not yet read back are dropped and read back from the file with the others.
        /// </summary>
        public static void UpdateLogFile(string path)
        {
            QSOList.QSOlist.RemoveAll(notReadBack.Contains);
            notReadBack.Clear();
            LastLoadedPrimaryKeyNumberIncrement = QSOList.QSOlist.Count > 0 ? QSOList.QSOlist[QSOList.QSOlist.Count - 1].fldPrimaryKey : 0;
            QSOList.QSOlist.AddRange(ReadRecords(path, "select * from tblcontacts where fldPrimaryKey > @p0 order by fldPrimaryKey", LastLoadedPrimaryKeyNumberIncrement));
            LastLoadedPrimaryKeyNumberIncrement = QSOList.QSOlist.Count > 0 ? QSOList.QSOlist[QSOList.QSOlist.Count - 1].fldPrimaryKey : 0;
        }

        public static void RetrieveTempRecordsQuery(string path, string queryText)
        {
            QSOListTemp.QSOlistTemp = ReadRecords(path, queryText);
        }

        /// <summary>
        /// Stores the record; with 0, a contact just entered, it also joins QSOlist under the key it
        /// was given.
        /// </summary>
        public static void AddRecord(VariablesQSORecord record, int recordSource)
        {
            object[] values = new object[VariablesQSORecord.TextFields.Length];
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = record[VariablesQSORecord.TextFields[i]];
            }
            using (SqliteCommand command = Command(userPathFile, "insert into tblcontacts (" + string.Join(", ", VariablesQSORecord.TextFields) + ") values (@p" + string.Join(", @p", Enumerable.Range(0, values.Length)) + ")", values))
            {
                command.ExecuteNonQuery();
            }
            if (recordSource == 0)
            {
                QSOList.QSOlist.Add(record);
                notReadBack.Add(record);
            }
        }

        public static int DetermineLastIndexNumberEntered(string path, string call, string date, string time)
        {
            return ReadKey(path, "select max(fldPrimaryKey) from tblcontacts where fldCall = @p0 and fldDateStr = @p1 and fldTimeOnStr = @p2", call, date, time);
        }

        public static int HighestPrimaryKeyStored(string path)
        {
            return ReadKey(path, "select max(fldPrimaryKey) from tblcontacts");
        }

        /// <summary>
        /// Runs on the form's thread after a contact is stored: the contact shows in the list, the
        /// multipliers, section colours and score update, and the fields but frequency are cleared.
        /// </summary>
        public static void PostEnterProcessing(Form1 form, TextBox txtEntryCall, TextBox txtEntryFrequency)
        {
            form.Invoke((MethodInvoker)delegate
            {
                form.UpdateLogDisplays();
                form.ClearEntryFields(txtEntryFrequency);
                txtEntryCall.Focus();
            });
        }

        /// <summary>
        /// Fills the list from QSOlist; index -1 scrolls to the last contact, any other shows that one.
        /// </summary>
        public static void ListCallsInMainList(Form form, ListView listView, int index)
        {
            listView.BeginUpdate();
            listView.Items.Clear();
            foreach (VariablesQSORecord record in QSOList.QSOlist)
            {
                ListViewItem item = new ListViewItem(record.fldCall);
                for (int i = 1; i < VariablesQSORecord.TextFields.Length; i++)
                {
                    item.SubItems.Add(record[VariablesQSORecord.TextFields[i]]);
                }
                listView.Items.Add(item);
            }
            listView.EndUpdate();
            if (index < 0)
            {
                index = listView.Items.Count - 1;
            }
            if (index >= 0 && index < listView.Items.Count)
            {
                listView.EnsureVisible(index);
            }
        }

        /// <summary>
        /// The stamp file beside the log tells other copies that the log was rebuilt and must be
        /// reopened; wipeClean empties it.
        /// </summary>
        public static void WriteEditDeleteFile(string path, bool wipeClean)
        {
            File.WriteAllText(path + ".EditDelete.txt", wipeClean ? "" : DateTime.UtcNow.Ticks.ToString());
        }

        public static string ReadEditDeleteFile(string path)
        {
            return ApplicationPath.FileExists(path + ".EditDelete.txt") ? File.ReadAllText(path + ".EditDelete.txt") : "";
        }

        public static int TotalPoints()
        {
            // ARRL 160: two points a W/VE contact, five a DX contact.
            return QSOList.QSOlist.Sum(record => record.fldSection == "DX" ? 5 : 2);
        }
    }
}
