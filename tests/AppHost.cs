using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using TabletMain;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace TabletTests
{
    /// <summary>
    /// Runs Main on a UI thread of its own as Program.Main does, and reaches into it.
    /// </summary>
    public class AppHost : IDisposable
    {
        public const string Edition = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        public Main Form;
        private readonly ManualResetEvent shown = new ManualResetEvent(false);

        [DllImport("libc")]
        public static extern int setenv(string name, string value, int overwrite);

        // Mono's WindowsFormsSynchronizationContext sends to the thread that first made one, so
        // every form of the tests lives on this one UI thread, one Application.Run after another.
        private static readonly BlockingCollection<Action> runs = new BlockingCollection<Action>();
        private static readonly Thread uiThread = StartUiThread();

        private static Thread StartUiThread()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action run in runs.GetConsumingEnumerable())
                {
                    run();
                }
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        public static AppHost Start()
        {
            AppHost host = new AppHost();
            ManualResetEvent created = new ManualResetEvent(false);
            host.ended = new ManualResetEvent(false);
            runs.Add(() =>
            {
                host.Form = new Main();
                host.Form.Shown += (s, e) => host.shown.Set();
                created.Set();
                Application.Run(host.Form);
                host.Form.Dispose();
                host.ended.Set();
            });
            created.WaitOne();
            if (!host.shown.WaitOne(30000))
            {
                throw new TimeoutException("Main was not shown");
            }
            return host;
        }

        public ManualResetEvent ended;

        public T Ui<T>(Func<T> call)
        {
            return (T)Form.Invoke(call);
        }

        public void Ui(Action call)
        {
            Form.Invoke(call);
        }

        public Bar Bar { get { return Ui(() => Get<Bar>(Form, "_bBar")); } }

        public static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
        }

        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>Presses a key as the tablet sends it, through user32's keybd_event.</summary>
        public static void Press(byte scan, bool extended = true)
        {
            Main.keybd_event(0xFF, scan, extended ? 1 : 0, 0);
            Main.keybd_event(0xFF, scan, (extended ? 1 : 0) | 2, 0);
        }

        /// <summary>
        /// Waits for a message box on the form's thread, answers it with the given result and
        /// returns its text.
        /// </summary>
        public static string AnswerMessageBox(Control owner, DialogResult answer, int timeoutMs = 15000)
        {
            for (int waited = 0; waited < timeoutMs; waited += 100)
            {
                Thread.Sleep(100);
                string text = null;
                try
                {
                    text = (string)owner.Invoke(new Func<string>(() =>
                    {
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"));
                        if (box == null)
                        {
                            return null;
                        }
                        string found = string.Join("|", box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                            .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)));
                        box.DialogResult = answer;
                        return found;
                    }));
                }
                catch (InvalidOperationException)
                {
                    // The handle is not there yet.
                }
                if (text != null)
                {
                    return text;
                }
            }
            return null;
        }

        public static bool WaitFor(Func<bool> condition, int timeoutMs)
        {
            for (int waited = 0; waited < timeoutMs; waited += 100)
            {
                if (condition())
                {
                    return true;
                }
                Thread.Sleep(100);
            }
            return condition();
        }

        public static string StubsLog()
        {
            string path = Environment.GetEnvironmentVariable("STUBS_LOG");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        public static void ClearStubsLog()
        {
            File.WriteAllText(Environment.GetEnvironmentVariable("STUBS_LOG"), "");
        }

        public static void ResetTabletKey()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\DORDANOR", true);
            if (key != null && key.OpenSubKey("Tablet") != null)
            {
                key.DeleteSubKeyTree("Tablet");
            }
        }

        public static void SetEdition(string edition)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            if (edition == null)
            {
                key.DeleteValue("EditionID", false);
            }
            else
            {
                key.SetValue("EditionID", edition);
            }
            key.Close();
        }

        public void Dispose()
        {
            if (!ended.WaitOne(0))
            {
                try
                {
                    Ui(() => Form.Close());
                }
                catch (Exception)
                {
                    // Already closing.
                }
                ended.WaitOne(15000);
            }
        }
    }
}
