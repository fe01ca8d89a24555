using System;
using System.Collections;
using System.Configuration.Install;
using CustomAction;

namespace InstallHost
{
    /// <summary>
    /// Plays the Windows Installer's part for the custom action: InstallHost install|uninstall
    /// FOLDER. The folder is passed as "targetdir", ending in a backslash as the installer writes
    /// it.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length != 2 || (args[0] != "install" && args[0] != "uninstall"))
            {
                Console.Error.WriteLine("usage: InstallHost install|uninstall FOLDER");
                return 2;
            }
            ManifestEditor editor = new ManifestEditor();
            editor.Context = new InstallContext();
            editor.Context.Parameters["targetdir"] = args[1].TrimEnd('/', '\\') + "\\";
            if (args[0] == "install")
            {
                editor.Install(new Hashtable());
            }
            else
            {
                editor.Uninstall(new Hashtable());
            }
            return 0;
        }
    }
}
