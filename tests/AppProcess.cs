using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace TabletTests
{
    /// <summary>
    /// A program in a process of its own, started as the README starts it, and used from the
    /// outside as a user or the session does: its windows, found by name on the X display, are
    /// clicked or asked to close (WM_DELETE_WINDOW).
    /// </summary>
    public class AppProcess
    {
        public static readonly string TabletMain = Path.Combine(Paths.Root, "TabletMain", "bin", "Debug", "net48", "TabletMain.exe");
        public static readonly string InstallHost = Path.Combine(Paths.Root, "CustomAction", "example", "bin", "Debug", "net48", "InstallHost.exe");

        public Process Process;
        private string home;
        private readonly StringBuilder output = new StringBuilder();

        /// <summary>Runs a program, with the settings given as NAME=VALUE.</summary>
        public static AppProcess Start(string file, string arguments, params string[] settings)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.UseShellExecute = false;
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            foreach (string setting in settings)
            {
                string[] pair = setting.Split(new[] { '=' }, 2);
                info.EnvironmentVariables[pair[0]] = pair[1];
            }
            AppProcess app = new AppProcess();
            app.Process = new Process();
            app.Process.StartInfo = info;
            app.Process.OutputDataReceived += (s, e) => app.Record(e.Data);
            app.Process.ErrorDataReceived += (s, e) => app.Record(e.Data);
            app.Process.Start();
            app.Process.BeginOutputReadLine();
            app.Process.BeginErrorReadLine();
            return app;
        }

        /// <summary>
        /// TabletMain under the Mono runtime named after it (stubs/bin/TabletMain), for a user of
        /// its own: Mono writes the tests' registry changes to disk some seconds later, and a file
        /// half written then would read as missing values.
        /// </summary>
        public static AppProcess StartTabletMain(params string[] settings)
        {
            string home = Path.Combine(Path.GetTempPath(), "tablet-user-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            AppProcess app = Start(Path.Combine(Paths.Root, "stubs", "bin", "TabletMain"), "\"" + TabletMain + "\"", settings.Concat(new[] { "HOME=" + home }).ToArray());
            app.home = home;
            return app;
        }

        private void Record(string line)
        {
            if (line != null)
            {
                lock (output)
                {
                    output.AppendLine(line);
                }
            }
        }

        /// <summary>What the process printed on stdout and stderr, once it has ended.</summary>
        public string Output
        {
            get
            {
                Process.WaitForExit();
                lock (output)
                {
                    return output.ToString();
                }
            }
        }

        public bool Exited(int timeoutMs)
        {
            return Process.WaitForExit(timeoutMs);
        }

        /// <summary>Whether it ends in time with status 0, printing no exception and no crash.</summary>
        public bool EndsCleanly(int timeoutMs = 15000)
        {
            return Exited(timeoutMs) && Process.ExitCode == 0 && !Output.Contains("Exception") && !Output.Contains("Crash");
        }

        public void Kill()
        {
            if (!Process.HasExited)
            {
                Process.Kill();
                Process.WaitForExit();
            }
            if (home != null)
            {
                Directory.Delete(home, true);
            }
        }

        //============================== X client ==============================
        [DllImport("libX11")]
        private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11")]
        private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11")]
        private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11")]
        private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11")]
        private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport("libX11")]
        private static extern int XFree(IntPtr data);
        [DllImport("libX11")]
        private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11")]
        private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr eventMask, long[] xevent);

        private static IntPtr[] Children(IntPtr display, IntPtr window)
        {
            IntPtr root, parent, list;
            int count;
            IntPtr[] children = new IntPtr[0];
            if (XQueryTree(display, window, out root, out parent, out list, out count) != 0 && list != IntPtr.Zero)
            {
                children = new IntPtr[count];
                Marshal.Copy(list, children, 0, count);
                XFree(list);
            }
            return children;
        }

        private static string Name(IntPtr display, IntPtr window)
        {
            IntPtr text;
            if (XFetchName(display, window, out text) == 0 || text == IntPtr.Zero)
            {
                return null;
            }
            string name = Marshal.PtrToStringAnsi(text);
            XFree(text);
            return name;
        }

        /// <summary>
        /// The window of this name at or below this one, the topmost first; with client, its
        /// client area (a Mono control's first child window), which takes the mouse.
        /// </summary>
        private static IntPtr Find(IntPtr display, IntPtr window, string name, bool client)
        {
            IntPtr[] children = Children(display, window);
            if (Name(display, window) == name)
            {
                return client && children.Length > 0 ? children[0] : window;
            }
            for (int i = children.Length - 1; i >= 0; i--)
            {
                IntPtr match = Find(display, children[i], name, client);
                if (match != IntPtr.Zero)
                {
                    return match;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Waits for a window of this name on the display, then sends it the events that the
        /// call builds (an XEvent as 24 longs, given the display and the window).
        /// </summary>
        private static bool Send(string name, bool client, int timeoutMs, Func<IntPtr, IntPtr, long[][]> events)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            try
            {
                IntPtr window = IntPtr.Zero;
                for (int waited = 0; window == IntPtr.Zero && waited < timeoutMs; waited += 100)
                {
                    Thread.Sleep(100);
                    window = Find(display, XDefaultRootWindow(display), name, client);
                }
                if (window == IntPtr.Zero)
                {
                    return false;
                }
                foreach (long[] xevent in events(display, window))
                {
                    xevent[3] = (long)display;
                    xevent[4] = (long)window;
                    XSendEvent(display, window, false, IntPtr.Zero, xevent);
                }
                return true;
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        /// <summary>Waits for a window of this name on the display.</summary>
        public static bool Shown(string name, int timeoutMs = 15000)
        {
            return Send(name, false, timeoutMs, (display, window) => new long[0][]);
        }

        /// <summary>Clicks the window (a button) of this name with the left mouse button.</summary>
        public static bool Click(string name, int timeoutMs = 15000)
        {
            return Send(name, true, timeoutMs, (display, window) =>
            {
                // XButtonEvent: type, ..., root [5], x and y [8], state and button [10], same_screen [11].
                long[] press = new long[24], release = new long[24];
                press[0] = 4;
                release[0] = 5;
                foreach (long[] button in new[] { press, release })
                {
                    button[5] = (long)XDefaultRootWindow(display);
                    button[8] = 5L << 32 | 5;
                    button[10] = 1L << 32;
                    button[11] = 1;
                }
                return new[] { press, release };
            });
        }

        /// <summary>Asks the window of this name to close, as the session does at log-off.</summary>
        public static bool Close(string name, int timeoutMs = 15000)
        {
            return Send(name, false, timeoutMs, (display, window) =>
            {
                // XClientMessageEvent: type, ..., message_type [5], format [6], data [7].
                long[] message = new long[24];
                message[0] = 33;
                message[5] = (long)XInternAtom(display, "WM_PROTOCOLS", false);
                message[6] = 32;
                message[7] = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
                return new[] { message };
            });
        }
    }
}
