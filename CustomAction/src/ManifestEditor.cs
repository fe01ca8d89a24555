/*
 * Installer custom action that sets up the tablet function-key utility and removes it again. The
 * installer host calls Install, which sets the current user's low-level hook timeout by Windows
 * edition, clears old per-user settings, installs drivers with dpinst.exe from the target folder
 * and registers the utility in the machine-wide Run key. AfterInstall then offers a restart.
 * Before uninstall the utility is closed, and Uninstall closes helper processes, removes settings
 * and drivers and deletes the Run entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration.Install;
using System.Threading;
using System.Windows.Forms;
using WinApi;
using Microsoft.Win32;

namespace CustomAction
{
    [System.ComponentModel.RunInstaller(true)]
    public class ManifestEditor :
             System.Configuration.Install.Installer
    {
        private System.ComponentModel.IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //*********************************************************************
        //*********************************************************************
        // Initialize Component

        private void InitializeComponent()
        {
            this.BeforeUninstall += new System.Configuration.Install.InstallEventHandler(this.ManifestEditor_BeforeUninstall_1);
            this.AfterInstall += new System.Configuration.Install.InstallEventHandler(this.ManifestEditor_AfterInstall);
        }

        //*********************************************************************
        //*********************************************************************
        // Constractor

        public ManifestEditor()
        {
            // InitializeComponent already subscribes a BeforeUninstall handler that closes the
            // same process, so both handlers run before uninstall and the close request is issued
            // twice.
            this.InitializeComponent();
            this.BeforeUninstall +=
                new InstallEventHandler(ManifestEditor_BeforeUninstall);
        }
        //*********************************************************************
        //*********************************************************************
        // BeforeUninstall

        private void ManifestEditor_BeforeUninstall(object sender,
                  InstallEventArgs e)
        {
            CMD.closeProc("TabletMain");
        }

        //*********************************************************************
        //*********************************************************************
        // Install

        public override void Install(IDictionary stateSaver)
        {
            // targetdir must be present and end in a backslash: TrimEnd removes only forward
            // slashes, and file names are appended without a separator, so "C:\App\" gives
            // "C:\App\dpinst.exe".
            string strPathLocation = Context.Parameters["targetdir"];
            strPathLocation = strPathLocation.TrimEnd('/');
            string strAppName;
            RegistryKey reg;
            RegistryKey regKey;
            RegistryKey regKey2;
            RegistryKey regKey3;
            strAppName = "TabletMain.exe";
            string strCheckOS;
            // A missing EditionID value yields the "false" default, so only an exact "Starter"
            // result sets a 100 ms timeout and every other result sets 10000 ms.
            strCheckOS = Convert.ToString(Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "EditionID", "false"));
            if (strCheckOS == "Starter")
            {
                reg = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop", true);
                reg.SetValue("LowLevelHooksTimeout", 100, RegistryValueKind.DWord);
                reg.Close();
            }
            else
            {
                regKey = Registry.CurrentUser.OpenSubKey("Control Panel\\Desktop", true);
                regKey.SetValue("LowLevelHooksTimeout", 10000, RegistryValueKind.DWord);
                regKey.Close();
            }
            // The subkey is opened only to test that it exists. It is then closed and deleted
            // through its writable parent, because DeleteSubKeyTree removes a child of an open
            // key.
            regKey2 = Registry.CurrentUser.OpenSubKey("Software\\DORDANOR\\Tablet", true);
            if (regKey2 != null)
            {
                regKey2.Close();
                regKey2 = Registry.CurrentUser.OpenSubKey("Software\\DORDANOR", true);
                regKey2.DeleteSubKeyTree("Tablet");
                regKey2.Close();
            }
            // The driver install runs before the Run entry is written, with the flags passed
            // exactly as given.
            CMD.executeapp(strPathLocation + "dpinst.exe", strPathLocation, "/S /A /SA", true);

            //	create startup record
            regKey3 =
                Registry.LocalMachine.OpenSubKey(
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            // Values under this machine-wide Run key are launched at each user logon, so the
            // utility starts from the installed path.
            regKey3.SetValue("Fnkey", strPathLocation + strAppName, RegistryValueKind.String);
            regKey3.Close();
            Thread.Sleep(5000);
            base.Install(stateSaver);
        }

        //*********************************************************************
        //*********************************************************************
        // UnInstall

        public override void Uninstall(IDictionary stateSaver)
        {
            // get properly working directory
            string strPathLocation = Context.Parameters["targetdir"];
            strPathLocation = strPathLocation.TrimEnd('/');
            RegistryKey regKey;
            base.Uninstall(stateSaver);
            // Besides the main utility, two helper processes are closed before the settings and
            // drivers are removed.
            CMD.closeProc("TabletMain");
            CMD.closeProc("PopUpApp_Acc");
            CMD.closeProc("SAR");
            regKey = Registry.CurrentUser.OpenSubKey("Software\\DORDANOR\\Tablet", true);
            if (regKey != null)
            {
                regKey.Close();
                regKey = Registry.CurrentUser.OpenSubKey("Software\\DORDANOR", true);
                regKey.DeleteSubKeyTree("Tablet");
                regKey.Close();
            }
            // Each driver package is uninstalled by INF name in its own dpinst.exe run, using the
            // same target-folder path rule as Install.
            CMD.executeapp(strPathLocation + "dpinst.exe", strPathLocation, "/U EC_Interface.inf /S", true);
            CMD.executeapp(strPathLocation + "dpinst.exe", strPathLocation, "/U LPCtoHID.inf /S", true);
            regKey =
                Registry.LocalMachine.OpenSubKey(
                "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
            // A missing Run key is skipped instead of throwing on the null key.
            if (regKey != null)
            {
                // A "Fnkey" value that is already absent, for example removed by hand, is no error.
                regKey.DeleteValue("Fnkey", false);
                regKey.Close();
            }
        }

        private void ManifestEditor_AfterInstall(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            DialogResult dr = MessageBox.Show("To finish installing function key utility for Tablet PC platform. you must restart your computer. do you want to restart now ?", "Information", MessageBoxButtons.YesNo, MessageBoxIcon.Information);

            // Only a Yes answer reboots. Any other answer leaves the restart to the user, and the
            // utility is still registered to start at the next logon.
            if (dr == DialogResult.Yes)
            {
                PowerCtrl.Reboot();
            }

        }

        private void ManifestEditor_BeforeUninstall_1(object sender, System.Configuration.Install.InstallEventArgs e)
        {
            CMD.closeProc("TabletMain");
        }
    }
}
