using System;
using System.Collections;
using System.Configuration.Install;
using System.Reflection;
using CustomAction;

namespace InstallHost
{
    /// <summary>
    /// Plays the Windows Installer's part for the custom action: InstallHost install|uninstall
    /// FOLDER. The folder is passed as "targetdir", ending in a backslash as the installer writes
    /// it. AfterInstall follows Install and BeforeUninstall comes before Uninstall.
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
            bool baseRaisesEvents = BaseRaisesEvents();
            if (args[0] == "install")
            {
                editor.Install(new Hashtable());
                if (!baseRaisesEvents)
                {
                    Raise(editor, "OnAfterInstall");
                }
            }
            else
            {
                if (!baseRaisesEvents)
                {
                    Raise(editor, "OnBeforeUninstall");
                }
                editor.Uninstall(new Hashtable());
            }
            return 0;
        }

        /// <summary>
        /// Whether the installer base class raises the events around Install and Uninstall, as on
        /// Windows; Mono's raises none, and then the host raises them.
        /// </summary>
        static bool BaseRaisesEvents()
        {
            Installer probe = new Installer();
            probe.Context = new InstallContext();
            bool raised = false;
            probe.BeforeUninstall += (sender, e) => raised = true;
            probe.Uninstall(new Hashtable());
            return raised;
        }

        static void Raise(Installer installer, string name)
        {
            typeof(Installer).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(installer, new object[] { new Hashtable() });
        }
    }
}
