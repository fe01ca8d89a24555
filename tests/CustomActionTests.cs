/*
 * Runs ManifestEditor's Install and Uninstall as an installer would. An InstallContext's targetdir
 * points at a fresh temporary folder that holds a copy of dpinst.exe. The tests then check
 * registry values, running processes, and the dpinst calls recorded in dpinst.log in that folder,
 * which DpinstCalls reads back line by line. Each test gets its own folder, and Dispose deletes
 * it.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using CustomAction;
using Microsoft.Win32;
using Xunit;

namespace TabletTests
{
    /// <summary>
    /// ManifestEditor driven as the installer drives it, with the install folder as targetdir.
    /// </summary>
    public class CustomActionTests : IDisposable
    {
        /// <summary>
        /// This machine-wide Run key is where install writes the Fnkey value pointing at
        /// TabletMain.exe in the install folder.
        /// </summary>
        private const string Run = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// A new GUID for each instance keeps every test's folder separate.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "tablet-install-" + Guid.NewGuid().ToString("N"));
        private readonly ManifestEditor editor = new ManifestEditor();

        public CustomActionTests()
        {
            Directory.CreateDirectory(folder);
            File.Copy(Path.Combine(Paths.Root, "stubs", "bin", "dpinst.exe"), Path.Combine(folder, "dpinst.exe"));
            editor.Context = new InstallContext();
            // targetdir ends in a backslash, so the expected Run value is this string followed
            // directly by TabletMain.exe.
            editor.Context.Parameters["targetdir"] = folder + "\\";
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string[] DpinstCalls()
        {
            return File.ReadAllLines(Path.Combine(folder, "dpinst.log"));
        }

        [Fact]
        public void InstallSetsTheHookTimeoutRemovesOldSettingsInstallsDriversAndTheRunValue()
        {
            // An RF ACT value is written first, so that removal of the whole settings key can be
            // checked.
            Registry.SetValue(@"HKEY_CURRENT_USER\Software\DORDANOR\Tablet\RF", "ACT", 1);
            editor.Install(new Hashtable());
            // Outside the Starter edition, install sets LowLevelHooksTimeout to 10000; on Starter
            // it is 100.
            Assert.Equal(10000, Registry.GetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "LowLevelHooksTimeout", null));
            Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\DORDANOR\Tablet"));
            // Install makes exactly one dpinst call, with /S /A /SA.
            Assert.Equal(new[] { "/S /A /SA" }, DpinstCalls());
            Assert.Equal(folder + "\\TabletMain.exe", Registry.GetValue(Run, "Fnkey", null));
        }

        [Fact]
        public void InstallOnStarterSetsTheShortHookTimeoutWithoutOldSettings()
        {
            // The settings key is reset before install, and the edition is restored in finally
            // even if Install throws.
            AppHost.ResetTabletKey();
            AppHost.SetEdition("Starter");
            try
            {
                editor.Install(new Hashtable());
            }
            finally
            {
                AppHost.SetEdition(null);
            }
            Assert.Equal(100, Registry.GetValue(@"HKEY_CURRENT_USER\Control Panel\Desktop", "LowLevelHooksTimeout", null));
        }

        [Fact]
        public void ExampleHostAsksTheRestartQuestionAfterInstallAndOnlyYesRestarts()
        {
            // The install host runs twice, once answered Yes and once No. Only the Yes run may log
            // ExitWindowsEx(0x6).
            foreach (string answer in new[] { "Yes", "No" })
            {
                AppHost.ClearStubsLog();
                AppProcess host = AppProcess.Start("mono", "\"" + AppProcess.InstallHost + "\" install " + folder);
                try
                {
                    Assert.True(AppProcess.Click(answer));
                    Assert.True(host.EndsCleanly());
                    Assert.Equal(answer == "Yes", AppHost.StubsLog().Contains("ExitWindowsEx(0x6)"));
                }
                finally
                {
                    host.Kill();
                }
            }
        }

        [Fact]
        public void UninstallClosesTheProgramsRemovesSettingsDriversAndTheRunValue()
        {
            // TabletMain runs as its own process with a ready sensor, so PopUpApp_Acc is running
            // before uninstall.
            AppProcess tabletMain = AppProcess.StartTabletMain("SENSORS=Ready");
            try
            {
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("PopUpApp_Acc"), 15000));
                WinApi.CMD.executeapp(Paths.Sar, Path.GetDirectoryName(Paths.Sar), "", false);
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("TabletMain") && WinApi.CMD.ExecExist("SAR"), 3000));
                Registry.SetValue(@"HKEY_CURRENT_USER\Software\DORDANOR\Tablet\RF", "ACT", 1);
                Registry.SetValue(Run, "Fnkey", folder + "\\TabletMain.exe");

                // Uninstall must end TabletMain, PopUpApp_Acc and SAR, delete the settings key,
                // and remove both INF drivers in this order. It must also delete the Run value.
                editor.Uninstall(new Hashtable());

                Assert.True(tabletMain.Exited(5000));
                Assert.False(WinApi.CMD.ExecExist("TabletMain") || WinApi.CMD.ExecExist("PopUpApp_Acc") || WinApi.CMD.ExecExist("SAR"));
                Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\DORDANOR\Tablet"));
                Assert.Equal(new[] { "/U EC_Interface.inf /S", "/U LPCtoHID.inf /S" }, DpinstCalls());
                Assert.Null(Registry.GetValue(Run, "Fnkey", null));

                // With the Run value already gone, as after removing it by hand, uninstall still ends.
                editor.Uninstall(new Hashtable());
                // The repeated uninstall adds its two dpinst calls, for four lines in all.
                Assert.Equal(4, DpinstCalls().Length);
            }
            finally
            {
                tabletMain.Kill();
            }
        }
    }
}
