/*
 * Starts TabletMain either in-process through AppHost or as a separate process through AppProcess.
 * Keys are pressed by scan code through the keyboard hook to check the bar, the measure overlay
 * and the warning box. Other tests feed power and display events into the main form's private
 * handlers by name, then check EC ports, registry values and helper programs. The constructor
 * resets the shared static Main fields and SENSORS before each test. Dispose closes PopUpApp_Acc
 * and SAR in case a test left them running.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using TabletMain;
using Xunit;

namespace TabletTests
{
    /// <summary>
    /// TabletMain as Program starts it, with the keys pressed through the keyboard hook.
    /// </summary>
    public class MainTests : IDisposable
    {
        private const string Tablet = @"HKEY_CURRENT_USER\Software\DORDANOR\Tablet";

        public MainTests()
        {
            EcApi.EnableECapi();
            Environment.SetEnvironmentVariable("SENSORS", null);
            // CloseTime and VolumeCount are static, so values from a previous test would otherwise
            // carry over.
            Main.CloseTime = 0;
            Main.VolumeCount = 0;
            Main.Rotation_Enable = true;
        }

        public void Dispose()
        {
            WinApi.CMD.closeProc("PopUpApp_Acc");
            WinApi.CMD.closeProc("SAR");
        }

        [Fact]
        public void FirstStartSeedsTheRegistryFromTheEcAndStartsTheRotationPopup()
        {
            // With the settings key emptied, the host seeds the registry from the EC at start.
            AppHost.ResetTabletKey();
            // Brightness 5 on 0x1083, light sensor bit 0x02 on 0x1085 and radios 0xA0 on 0x1081
            // become Value 5, LightSensor 1 and RF ACT 0xA0.
            EcApi.bWrite_Port(0x1083, 5);
            EcApi.bWrite_Port(0x1085, 0x02);
            EcApi.bWrite_Port(0x1081, 0xA0);
            // One ready sensor in the list is enough for the popup to start, while G-Sensor Enable
            // is still stored as 0.
            Environment.SetEnvironmentVariable("SENSORS", "NotAvailable,Ready");
            using (AppHost host = AppHost.Start())
            {
                Assert.Equal(5, Registry.GetValue(Tablet + @"\Brightness", "Value", null));
                Assert.Equal(1, Registry.GetValue(Tablet + @"\Brightness", "LightSensor", null));
                Assert.Equal(0xA0, Registry.GetValue(Tablet + @"\RF", "ACT", null));
                Assert.Equal(0, Registry.GetValue(Tablet + @"\G-Sensor", "Enable", null));
                Assert.Equal((byte)0x02, EcApi.bRead_Port(0x1085));
                Bar bar = host.Bar;
                // At start, none of the bar, the measure bar or the selector is visible.
                Assert.False(host.Ui(() => bar.Visible || bar._bMeasureBar.Visible || bar._bSelector.Visible));
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("PopUpApp_Acc"), 3000));
            }
        }

        [Fact]
        public void LaterStartsKeepTheStoredSettingsAndWriteTheLightSensorBack()
        {
            using (AppHost host = AppHost.Start())
            {
                // The stored settings are made to disagree with the EC. ReadReg writes LightSensor
                // 0 back to port 0x1085 and keeps Value 6 instead of taking 2 from the EC.
                Registry.SetValue(Tablet + @"\Brightness", "LightSensor", 0, RegistryValueKind.DWord);
                Registry.SetValue(Tablet + @"\Brightness", "Value", 6, RegistryValueKind.DWord);
                EcApi.bWrite_Port(0x1085, 0x02);
                EcApi.bWrite_Port(0x1083, 2);
                host.Ui(() => host.Form.ReadReg());
                Assert.Equal((byte)0, EcApi.bRead_Port(0x1085));
                Assert.Equal(6, Registry.GetValue(Tablet + @"\Brightness", "Value", null));
            }
        }

        [Fact]
        public void WithoutTheEcDriverTheProgramSaysSoAndExits()
        {
            AppHost.ClearStubsLog();
            // With EC_STARTIO=0 the EC cannot start, so the program shows a message. After OK is
            // clicked it must exit cleanly and log the StartIO failure.
            AppProcess app = AppProcess.StartTabletMain("EC_STARTIO=0");
            try
            {
                Assert.True(AppProcess.Click("OK"));
                Assert.True(app.EndsCleanly());
                Assert.Contains("EC: StartIO failed", AppHost.StubsLog());
            }
            finally
            {
                app.Kill();
            }
        }

        [Fact]
        public void FnKeyTogglesTheBarWhichHidesItselfAfterAboutFiveSeconds()
        {
            using (AppHost host = AppHost.Start())
            {
                Bar bar = host.Bar;
                AppHost.Press(0x01);
                Assert.True(host.Ui(() => bar.Visible));
                // The bar sits 40 px above the bottom of the primary screen.
                Assert.Equal(Screen.PrimaryScreen.Bounds.Height - bar.Height - 40, host.Ui(() => bar.Location.Y));
                AppHost.Press(0x01);
                Assert.False(host.Ui(() => bar.Visible));

                // Only the extended scan code 0x01 is Fn.
                AppHost.Press(0x01, false);
                Assert.False(host.Ui(() => bar.Visible));

                // Left alone, the bar hides itself between 4 and 8 s after it is shown.
                AppHost.Press(0x01);
                DateTime shown = DateTime.Now;
                Assert.True(AppHost.WaitFor(() => !host.Ui(() => bar.Visible), 9000));
                Assert.InRange((DateTime.Now - shown).TotalSeconds, 4, 8);
            }
        }

        [Fact]
        public void VolumeKeysShowTheOverlayAloneOrTheMeasureBarOverTheBar()
        {
            using (AppHost host = AppHost.Start())
            {
                Bar bar = host.Bar;
                // Scan code 0x30 on its own shows only the measure bar, with index 1, which hides
                // itself within 2 to 5 s.
                AppHost.Press(0x30);
                Assert.True(host.Ui(() => bar._bMeasureBar.Visible && !bar.Visible));
                Assert.Equal(1, bar._bMeasureBar.index);
                DateTime shown = DateTime.Now;
                Assert.True(AppHost.WaitFor(() => !host.Ui(() => bar._bMeasureBar.Visible), 6000));
                Assert.InRange((DateTime.Now - shown).TotalSeconds, 2, 5);

                AppHost.Press(0x01);
                // With the bar already shown, 0x2E opens the measure bar above it rather than
                // alone.
                AppHost.Press(0x2E);
                Assert.True(host.Ui(() => bar.Visible && bar._bMeasureBar.Visible));
                Assert.True(host.Ui(() => bar._bMeasureBar.Bottom < bar.Top));
            }
        }

        [Fact]
        public void S3KeyShowsTheOverheatingWarning()
        {
            using (AppHost host = AppHost.Start())
            {
                // Press runs on its own task while this thread answers the warning box with OK.
                // The press must then finish within 5 s.
                Task press = Task.Run(() => AppHost.Press(0x41));
                string text = AppHost.AnswerMessageBox(host.Form, DialogResult.OK);
                Assert.Contains("System will enter sleep mode in 1 minute to avoid overheating.", text);
                Assert.True(press.Wait(5000));
            }
        }

        [Fact]
        public void PowerBroadcastClosesSarAndResumeRestoresTheLightSensor()
        {
            using (AppHost host = AppHost.Start())
            {
                // SAR is started, and LightSensor is stored as 1 with the EC port cleared, before
                // the resume message is sent.
                WinApi.CMD.executeapp(Paths.Sar, System.IO.Path.GetDirectoryName(Paths.Sar), "", false);
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("SAR"), 3000));
                Registry.SetValue(Tablet + @"\Brightness", "LightSensor", 1, RegistryValueKind.DWord);
                EcApi.bWrite_Port(0x1085, 0);
                host.Ui(() =>
                {
                    // The resume broadcast goes to the form's WndProc on the UI thread. It closes
                    // SAR, clears SAR_Active, writes bit 0x02 back to port 0x1085 and sets
                    // CheckTime to 200.
                    Message resume = Message.Create(host.Form.Handle, Main.WM_POWERBROADCAST, (IntPtr)Main.PBT_APMRESUMESUSPEND, IntPtr.Zero);
                    AppHost.Call(host.Form, "WndProc", resume);
                });
                Assert.False(WinApi.CMD.ExecExist("SAR"));
                Assert.False(Main.SAR_Active);
                Assert.Equal((byte)0x02, EcApi.bRead_Port(0x1085));
                Assert.Equal(200, host.Form.CheckTime);
            }
        }

        [Fact]
        public void DisplayChangeClosesThePopupsAndHidesTheBar()
        {
            using (AppHost host = AppHost.Start())
            {
                Bar bar = host.Bar;
                AppHost.Press(0x01);
                AppHost.Press(0x30);
                Assert.True(host.Ui(() => bar.Visible && bar._bMeasureBar.Visible));
                // A display settings change hides the bar and every popup.
                host.Ui(() => AppHost.Call(host.Form, "displaySettingsChanged", null, EventArgs.Empty));
                Assert.False(host.Ui(() => bar.Visible || bar._bMeasureBar.Visible || bar._bSelector.Visible));
            }
        }

        [Fact]
        public void ClosingThroughTheMainWindowReleasesTheEcAndEndsCleanly()
        {
            // A notification area, so that the tray icon is shown and must be taken down.
            AppProcess tray = AppProcess.Start("trayer", "");
            Assert.True(AppProcess.Shown("panel"));
            AppHost.ClearStubsLog();
            // TabletMain runs as its own process. The test waits for "EC: StartIO ok" in the log
            // before closing the FnKeyTablet window.
            AppProcess app = AppProcess.StartTabletMain();
            try
            {
                Assert.True(AppHost.WaitFor(() => AppHost.StubsLog().Contains("EC: StartIO ok"), 15000));
                Assert.True(AppProcess.Close("FnKeyTablet"));
                Assert.True(app.EndsCleanly());
                // Closing through the window must release the EC, which is logged as StopIO.
                Assert.Contains("EC: StopIO", AppHost.StubsLog());
            }
            finally
            {
                app.Kill();
                tray.Kill();
            }
        }
    }
}
