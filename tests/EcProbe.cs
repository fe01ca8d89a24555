using System;
using System.Diagnostics;
using System.IO;
using TabletMain;

namespace TabletTests
{
    /// <summary>
    /// Runs EcApi.EnableECapi and disableEcapi in a process of their own, so that the library
    /// path decides which EC_Interface.dll there is: "TabletTests.exe" prints both results.
    /// </summary>
    public static class EcProbe
    {
        public static void Main()
        {
            bool enabled = EcApi.EnableECapi();
            Console.WriteLine(enabled + " " + (EcApi.hMod != IntPtr.Zero) + " " + (enabled && EcApi.disableEcapi()));
        }

        /// <summary>Runs the probe with this folder as the library path.</summary>
        public static string Run(string libraryPath)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + new Uri(typeof(EcProbe).Assembly.CodeBase).LocalPath + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["LD_LIBRARY_PATH"] = libraryPath;
            Process probe = Process.Start(info);
            string output = probe.StandardOutput.ReadToEnd().Trim();
            probe.WaitForExit();
            Directory.Delete(libraryPath, true);
            return output;
        }

        /// <summary>A library folder: the stand-ins but the EC, and EC_Interface.dll as given.</summary>
        public static string Folder(string ecLibrary)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ec-probe-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            foreach (string library in Directory.GetFiles(Path.Combine(Paths.Root, "stubs", "bin"), "*.so"))
            {
                File.Copy(library, Path.Combine(folder, Path.GetFileName(library)));
            }
            if (ecLibrary != null)
            {
                File.Copy(Path.Combine(Paths.Root, "stubs", "bin", ecLibrary), Path.Combine(folder, "EC_Interface.dll"));
            }
            return folder;
        }
    }
}
