/*
 * Gives each test a fresh Form1 in its own temporary settings folder and drives it the way a user
 * would. Type feeds key presses through the protected OnKeyPress, Answer clicks away message boxes
 * while a modal call runs, and Call invokes private handlers. The constructor resets MainWorker's
 * paths and the Variables fields, since these statics outlive any one window. That shared state is
 * also why the assembly turns off parallel tests.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalleDor.Tests
{
    /// <summary>
    /// Starts Form1 as Program does, in a settings folder of its own, and types into it.
    /// </summary>
    public abstract class TestWindow : IDisposable
    {
        /// <summary>
        /// A new folder under the temp path for each test instance. The ARRL-160 level leaves room
        /// for the ACLog folder that tests write beside it.
        /// </summary>
        protected readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "ARRL-160");
        protected Form1 form;
        protected string messageShown;

        protected TestWindow()
        {
            // With this context, the background worker's completion is posted to this thread and
            // runs inside DoEvents.
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            // A culture whose date and time separators are not / and :, as the log's are.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fi-FI");
            // The window reads its paths and options from these statics, which stay set between
            // tests, so each test begins with an empty folder and these defaults.
            Directory.CreateDirectory(folder);
            MainWorker.userPathSettings = folder;
            MainWorker.userPathShared = folder + "/Shared";
            MainWorker.userPathFile = folder + "/ARRL160Log.db";
            Variables.userPasswordStatus = "";
            Variables.FillFieldsWhenTabbingFromCall = false;
            Variables.VoiceNavigationEnabled = 0;
        }

        protected Form1 Start()
        {
            form = new Form1();
            form.Show();
            // DoEvents lets the window's load and first paint run before the test goes on.
            Application.DoEvents();
            return form;
        }

        protected void Restart()
        {
            // Closing first lets the window write its settings; Start then reads them back in a
            // new window.
            form.Close();
            form.Dispose();
            Start();
        }

        /// <summary>
        /// Types into the field that has the cursor, as the keyboard would; Enter waits for the store.
        /// </summary>
        protected void Type(string keys)
        {
            foreach (char key in keys)
            {
                // The active control is read again for each key, because the previous key may have
                // moved the cursor to another field.
                TextBox textBox = (TextBox)form.ActiveControl;
                KeyPressEventArgs e = new KeyPressEventArgs(key);
                // OnKeyPress is protected, so reflection calls it. This raises the form's key
                // handlers with this same arguments object, whose Handled and KeyChar they may
                // change.
                typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(textBox, new object[] { e });
                // A key that is not marked handled, and not blanked by a handler, is inserted at
                // the cursor, replacing any selection, as a text box would do.
                if (!e.Handled && e.KeyChar != '\0')
                {
                    textBox.SelectedText = e.KeyChar.ToString();
                }
                // Events are pumped at least once and then until the background worker is done, so
                // an Enter that stores a contact finishes before the next key.
                do
                {
                    Application.DoEvents();
                }
                while (form.backgroundWorker1.IsBusy);
            }
        }

        protected void Log(string call, string section, string country = "", string date = "", string time = "")
        {
            // Date and time are set before the call is typed, so a test can log a contact at
            // chosen values.
            form.txtEntryDate.Text = date;
            form.txtEntryTimeOn.Text = time;
            form.txtEntryCountryWorked.Text = country;
            form.txtEntrySection.Text = section;
            form.txtEntryCall.Focus();
            Type(call + "\r");
        }

        /// <summary>
        /// Runs the action and answers the message box it shows with the button given.
        /// </summary>
        protected void Answer(string button, Action action)
        {
            // A message box blocks the action, but its modal loop still delivers this timer's
            // ticks, which find the box and answer it.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form open in Application.OpenForms)
                {
                    if (open.GetType().Name == "MessageBoxForm")
                    {
                        timer.Stop();
                        // The title and text go into messageShown as "title: text" for the test to
                        // check; the text is read from a private field of the box.
                        messageShown = open.Text + ": " + (string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open);
                        foreach (Control control in open.Controls)
                        {
                            if (control.Text == button)
                            {
                                ((Button)control).PerformClick();
                            }
                        }
                        // The timer is already stopped, so one box is answered for each call.
                        return;
                    }
                }
            };
            timer.Start();
            action();
            // If the action showed no box, the timer is disposed without having answered anything.
            timer.Dispose();
        }

        /// <summary>
        /// Calls a method of the form; a handler is called as its control would call it.
        /// </summary>
        protected void Call(string name, params object[] arguments)
        {
            // The name must match a private or protected instance method of Form1.
            MethodInfo method = typeof(Form1).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            // A two-parameter method called with no arguments gets the form as sender and empty
            // event arguments, as an event handler expects. Otherwise the given arguments are
            // passed through unchanged.
            method.Invoke(form, method.GetParameters().Length == 2 && arguments.Length == 0 ? new object[] { form, EventArgs.Empty } : arguments);
        }

        public void Dispose()
        {
            // A test may already have closed the window, so only a live one is closed and disposed
            // here.
            if (form != null && !form.IsDisposed)
            {
                form.Close();
                form.Dispose();
            }
        }
    }
}
