/*
 * Helpers shared by the forms: UserPreferencesGeneric keeps settings in a dictionary mirrored to
 * an XML file of Setting elements, and the static classes wrap file checks, ASCII line reading,
 * upper-casing keystrokes, comma splitting that honours quotes, list box changes run on the form's
 * thread, and the About box. Settings are read only after LoadSettingsFile, and a save writes only
 * what the dictionary then holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ZalleDor
{
    /// <summary>
    /// Name and value pairs kept in a small XML file, one Setting element each.
    /// </summary>
    public class UserPreferencesGeneric
    {
        private Dictionary<string, string> preferences = new Dictionary<string, string>();

        public void UpdateUserPreferences(string name, string value)
        {
            // Adds the name or replaces its value; nothing reaches disk until SaveSettingsFile.
            preferences[name] = value;
        }

        public string GetUserPerferences(string name, string defaultValue)
        {
            string value;
            if (preferences.TryGetValue(name, out value))
            {
                return value;
            }
            return defaultValue;
        }

        public void SaveSettingsFile(string path)
        {
            // Gives, for example, <Settings><Setting Name="Callsign">value</Setting></Settings>,
            // with the values escaped by XElement.
            XElement settings = new XElement("Settings", preferences.Select(p => new XElement("Setting", new XAttribute("Name", p.Key), p.Value)));
            // The whole file is replaced, so any setting not in the dictionary is gone from it.
            File.WriteAllText(path, settings.ToString());
        }

        public void LoadSettingsFile(string path)
        {
            if (!File.Exists(path))
            {
                // A missing file leaves the dictionary as it was, so every lookup falls back to
                // its default.
                return;
            }
            foreach (XElement setting in XElement.Parse(File.ReadAllText(path)).Elements("Setting"))
            {
                // A later Setting with the same Name overwrites an earlier one.
                preferences[(string)setting.Attribute("Name")] = setting.Value;
            }
        }
    }

    public static class ApplicationPath
    {
        public static bool FileExists(string path)
        {
            return File.Exists(path);
        }

        public static bool DirectoryExists(string path)
        {
            return Directory.Exists(path);
        }
    }

    public static class FileFunctions
    {
        public static List<string> ReadAsciiFile(string path, bool skipBlankLines)
        {
            // Encoding.ASCII turns each byte outside ASCII into '?'.
            List<string> lines = new List<string>(File.ReadAllLines(path, Encoding.ASCII));
            if (skipBlankLines)
            {
                // Lines holding only whitespace count as blank.
                lines.RemoveAll(line => line.Trim().Length == 0);
            }
            return lines;
        }
    }

    public static class StringFunctions
    {
        public static void CapitalForce(KeyPressEventArgs e)
        {
            e.KeyChar = char.ToUpper(e.KeyChar);
        }

        /// <summary>
        /// Splits a line at its commas; a field in double quotes is kept whole, commas included,
        /// without its quotes.
        /// </summary>
        public static List<string> ParseCommaDelimitedData(string line)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool inQuotes = false;
            foreach (char c in line)
            {
                if (c == '"')
                {
                    // Quotes are dropped and only toggle the state, so a doubled quote is not kept
                    // as a quote; a,"b,c",d gives a, b,c and d.
                    inQuotes = !inQuotes;
                }
                else if (c == ',' && !inQuotes)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }
            // The last field is always added: an empty line gives one empty field, and a trailing
            // comma gives a trailing empty one.
            fields.Add(field.ToString());
            return fields;
        }
    }

    /// <summary>
    /// List box changes that may be asked from the worker thread; they run on the form's thread.
    /// </summary>
    public static class FormFunctions
    {
        public static void SetClearAllListboxTextItems(Form form, ListBox listBox)
        {
            if (listBox.InvokeRequired)
            {
                // Invoke waits until the form's thread has run the change, so the caller continues
                // only after the list is updated.
                form.Invoke((MethodInvoker)delegate { listBox.Items.Clear(); });
            }
            else
            {
                listBox.Items.Clear();
            }
        }

        public static void SetAddTextListboxItem(Form form, ListBox listBox, string text)
        {
            if (listBox.InvokeRequired)
            {
                form.Invoke((MethodInvoker)delegate { listBox.Items.Add(text); });
            }
            else
            {
                listBox.Items.Add(text);
            }
        }
    }

    public static class MiscellaneousFunctions
    {
        public static void DisplayHelpAbout()
        {
            MessageBox.Show(Application.ProductName + "\r\n\r\nVersion " + Application.ProductVersion, "About", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
