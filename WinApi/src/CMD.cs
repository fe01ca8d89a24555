using System;
using System.Diagnostics;

namespace WinApi
{
    /// <summary>
    /// Process helpers, by process name (the file name without ".exe").
    /// </summary>
    public class CMD
    {
        /// <summary>
        /// True while at least one process of this name runs.
        /// </summary>
        public static bool ExecExist(string name)
        {
            return Process.GetProcessesByName(name).Length > 0;
        }

        /// <summary>
        /// Ends every process of this name and waits for each to exit.
        /// </summary>
        public static void closeProc(string name)
        {
            foreach (Process proc in Process.GetProcessesByName(name))
            {
                try
                {
                    proc.Kill();
                    proc.WaitForExit();
                }
                catch (Exception)
                {
                    // The process may have ended on its own meanwhile.
                }
            }
        }

        /// <summary>
        /// Starts file in workingDir with args; with wait true it returns once the program has
        /// exited.
        /// </summary>
        public static void executeapp(string file, string workingDir, string args, bool wait)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, args);
            // The folder's separators are the system's own (a no-op on Windows).
            info.WorkingDirectory = workingDir.Replace('\\', System.IO.Path.DirectorySeparatorChar);
            info.UseShellExecute = false;
            Process proc = Process.Start(info);
            if (wait)
            {
                proc.WaitForExit();
            }
        }
    }
}
