/*
 * Drives the bar's buttons through a running AppHost and checks what changes in the measure bar,
 * the selector, the EC ports, the registry and the started processes. The private mouse and click
 * handlers are called by name on the UI thread. Click presses and releases one bar item by slot.
 * ClickMeasureBar sends one mouse event at a chosen x to the measure bar, then calls UpdateInfo.
 * The constructor resets the shared static Main flags and the SENSORS variable before each test,
 * and Dispose closes the helper programs a test may have started. Most tests first press scan code
 * 0x01 so that the bar is shown.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using TabletMain;
using Xunit;

namespace TabletTests
{
    /// <summary>
    /// The bar's buttons, clicked as the bar's own mouse handlers receive them.
    /// </summary>
    public class ButtonTests : IDisposable
    {
        /// <summary>
        /// This is the root of the per-user settings; the tests read and write its Brightness and
        /// RF subkeys.
        /// </summary>
        private const string Tablet = @"HKEY_CURRENT_USER\Software\DORDANOR\Tablet";

        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test. The
        /// Main fields are static and would otherwise carry over from the previous test.
        /// </summary>
        public ButtonTests()
        {
            // Tests write and read EC ports directly through EcApi, so EC access is enabled first.
            EcApi.EnableECapi();
            // With SENSORS cleared, no sensor is reported unless a test sets one before
            // AppHost.Start.
            Environment.SetEnvironmentVariable("SENSORS", null);
            // A click clears ItemReady. A click made while it is false leaves the item's program
            // alone, as the HDMI test shows, so tests set it back before a second click.
            Main.ItemReady = true;
            Main.SelectorReady = true;
            Main.Rotation_Enable = true;
            Main.Rotation_Status = false;
        }

        public void Dispose()
        {
            // closeProc is called for every name, whether or not the test started that program.
            foreach (string name in new[] { "PopUpApp_Acc", "DisplaySwitch", "osk", "uWebCam", "SAR" })
            {
                WinApi.CMD.closeProc(name);
            }
        }

        /// <summary>
        /// Sends MouseDown and then MouseUp, with the same left-button event, to the bar item in
        /// the given slot. Both run on the UI thread, in the order a real click arrives.
        /// </summary>
        private static void Click(AppHost host, int slot)
        {
            Bar bar = host.Bar;
            host.Ui(() =>
            {
                MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0);
                AppHost.Call(bar, "Item_MouseDown", bar.Item[slot], e);
                AppHost.Call(bar, "Item_MouseUp", bar.Item[slot], e);
            });
        }

        /// <summary>
        /// The x coordinate chooses the point on the 210 x 51 measure bar, and y is fixed at 25.
        /// UpdateInfo runs after the event, before the test reads fields such as mutestatus.
        /// </summary>
        private static void ClickMeasureBar(AppHost host, string handler, int x, MouseButtons button = MouseButtons.Left)
        {
            MeasureBar measure = host.Bar._bMeasureBar;
            host.Ui(() =>
            {
                measure.UI.Refresh();
                AppHost.Call(measure, handler, measure.UI, new MouseEventArgs(button, 1, x, 25, 0));
                measure.UpdateInfo();
            });
        }

        [Fact]
        public void TrayIconClickShowsAndHidesTheBar()
        {
            using (AppHost host = AppHost.Start())
            {
                Bar bar = host.Bar;
                MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0);
                // The same left click on the tray icon handler toggles the bar: the first click
                // shows it and the second hides it.
                host.Ui(() => AppHost.Call(host.Form, "TabletNotify_MouseClick", null, left));
                Assert.True(host.Ui(() => bar.Visible));
                host.Ui(() => AppHost.Call(host.Form, "TabletNotify_MouseClick", null, left));
                Assert.False(host.Ui(() => bar.Visible));
            }
        }

        [Fact]
        public void VolumeButtonShowsTheLevelSetsItAndSendsTheMuteKey()
        {
            // The file named by COREAUDIO_ENDPOINT is written before AppHost.Start, so the program
            // starts against this content.
            File.WriteAllText(Environment.GetEnvironmentVariable("COREAUDIO_ENDPOINT"), "80 0\n");
            using (AppHost host = AppHost.Start())
            {
                MeasureBar measure = host.Bar._bMeasureBar;
                // Slot 0 is the volume button. It opens the measure bar with index 1 and marks
                // TargetItem[0].
                AppHost.Press(0x01);
                Click(host, 0);
                Assert.True(host.Ui(() => measure.Visible));
                Assert.Equal(1, measure.index);
                Assert.True(host.Bar.TargetItem[0]);

                // 60 px into the 121 px track of a 210 x 51 bar is 60 * 100 / 121 = 49.
                ClickMeasureBar(host, "UI_MouseClick", 125);
                Assert.Equal(49, new CoreAudioApi.Audio().GetVolume());
                // At x = 200 the pointer is 135 px into the track, and 135 * 100 / 121 = 111. The
                // level set is 100.
                ClickMeasureBar(host, "UI_MouseMove", 200);
                Assert.Equal(100, new CoreAudioApi.Audio().GetVolume());
                // The pointer passing over the track with no button down sets nothing.
                ClickMeasureBar(host, "UI_MouseMove", 125, MouseButtons.None);
                Assert.Equal(100, new CoreAudioApi.Audio().GetVolume());

                // x = 10 lies left of the track. A click there turns mute on, both on the audio
                // device and in measure.mutestatus.
                ClickMeasureBar(host, "UI_MouseClick", 10);
                Assert.True(new CoreAudioApi.Audio().GetMuteStatus());
                Assert.True(measure.mutestatus);

                // A second click on the volume button hides the measure bar again.
                Click(host, 0);
                Assert.False(host.Ui(() => measure.Visible));
            }
        }

        [Fact]
        public void BrightnessButtonWritesTheLevelToTheEcAndTogglesTheLightSensor()
        {
            using (AppHost host = AppHost.Start())
            {
                // LightSensor and port 0x1085 are cleared after start, so the toggle below begins
                // from off.
                Registry.SetValue(Tablet + @"\Brightness", "LightSensor", 0, RegistryValueKind.DWord);
                EcApi.bWrite_Port(0x1085, 0);
                MeasureBar measure = host.Bar._bMeasureBar;
                AppHost.Press(0x01);
                // Slot 2 is brightness, which opens the measure bar with index 3.
                Click(host, 2);
                Assert.Equal(3, measure.index);

                // A drag writes the level + 128 and does not save it.
                Registry.SetValue(Tablet + @"\Brightness", "Value", 7, RegistryValueKind.DWord);
                ClickMeasureBar(host, "UI_MouseMove", 125);
                Assert.Equal((byte)(3 + 128), EcApi.bRead_Port(0x1084));
                // Port 0x1083 receives the level without the 128 added to port 0x1084.
                Assert.Equal((byte)3, EcApi.bRead_Port(0x1083));
                Assert.Equal(7, Registry.GetValue(Tablet + @"\Brightness", "Value", null));

                // A click left of the track is level 0, and is saved.
                ClickMeasureBar(host, "UI_MouseClick", 55);
                // Level 0 still carries the added 128 on port 0x1084, while port 0x1083 gets 0.
                Assert.Equal((byte)128, EcApi.bRead_Port(0x1084));
                Assert.Equal((byte)0, EcApi.bRead_Port(0x1083));
                Assert.Equal(0, Registry.GetValue(Tablet + @"\Brightness", "Value", null));

                // Each click at x = 10 flips the light sensor. The first sets port 0x1085 to 0x02
                // and LightSensor to 1, and the second returns both to 0.
                ClickMeasureBar(host, "UI_MouseClick", 10);
                Assert.Equal((byte)0x02, EcApi.bRead_Port(0x1085));
                Assert.Equal(1, Registry.GetValue(Tablet + @"\Brightness", "LightSensor", null));
                ClickMeasureBar(host, "UI_MouseClick", 10);
                Assert.Equal((byte)0, EcApi.bRead_Port(0x1085));
                Assert.Equal(0, Registry.GetValue(Tablet + @"\Brightness", "LightSensor", null));
            }
        }

        [Fact]
        public void WirelessButtonListsThePresentRadiosAndSwitchesOne()
        {
            using (AppHost host = AppHost.Start())
            {
                // Wifi (0x80), 3G (0x40) and Bluetooth (0x20) present; Wifi and Bluetooth on.
                EcApi.bWrite_Port(0x1080, 0xE0);
                // Port 0x1081 holds the on-state bits: 0xA0 is 0x80 | 0x20.
                EcApi.bWrite_Port(0x1081, 0xA0);
                Selector selector = host.Bar._bSelector;
                AppHost.Press(0x01);
                Click(host, 3);
                Assert.True(host.Ui(() => selector.Visible));
                // Three radios are present, two of them on. The fourth entry is absent in both
                // arrays.
                Assert.Equal(new[] { true, true, true, false }, selector.Exist);
                Assert.Equal(new[] { true, true, false, false }, selector.Act);

                // Switching item 2 adds bit 0x40 to the on-state, so 0xA0 becomes 0xE0 on port
                // 0x1081. Port 0x1082 and the saved RF ACT value both get 0xE8.
                host.Ui(() => AppHost.Call(selector, "Item_Click", selector.Item[2], EventArgs.Empty));
                Assert.Equal(new[] { true, true, true, false }, selector.Act);
                Assert.Equal((byte)0xE8, EcApi.bRead_Port(0x1082));
                Assert.Equal((byte)0xE0, EcApi.bRead_Port(0x1081));
                Assert.Equal(0xE8, Registry.GetValue(Tablet + @"\RF", "ACT", null));

                // One toggle each time SelectorReady is set.
                host.Ui(() => AppHost.Call(selector, "Item_Click", selector.Item[2], EventArgs.Empty));
                // SelectorReady is not set again, so the second click leaves item 2 on.
                Assert.True(selector.Act[2]);
            }
        }

        [Fact]
        public void HdmiButtonStartsAndClosesDisplaySwitchAndSelfHidingSendsItEnter()
        {
            using (AppHost host = AppHost.Start())
            {
                AppHost.Press(0x01);
                Click(host, 1);
                // Slot 1 starts DisplaySwitch, which appears only after a moment, hence the wait
                // of up to 3 s. The click also clears ItemReady.
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("DisplaySwitch"), 3000));
                Assert.False(Main.ItemReady);
                // With ItemReady false, this second click does not close DisplaySwitch.
                Click(host, 1);
                Assert.True(WinApi.CMD.ExecExist("DisplaySwitch"));

                // CloseTime = 1 lets the bar hide itself soon. When it hides, the log must show an
                // Enter key (vk 0x0d) sent down.
                AppHost.ClearStubsLog();
                Main.CloseTime = 1;
                Assert.True(AppHost.WaitFor(() => !host.Ui(() => host.Bar.Visible), 5000));
                Assert.Contains("vk 0x0d scan 0x00 extended down", AppHost.StubsLog());

                // Once the bar is shown again and ItemReady is true, a click on slot 1 closes
                // DisplaySwitch.
                AppHost.Press(0x01);
                Main.ItemReady = true;
                Click(host, 1);
                Assert.False(WinApi.CMD.ExecExist("DisplaySwitch"));
            }
        }

        [Fact]
        public void RotationButtonClosesAndRestartsThePopupWithAnAccelerometer()
        {
            // A ready sensor makes the host start PopUpApp_Acc at startup.
            Environment.SetEnvironmentVariable("SENSORS", "Ready");
            using (AppHost host = AppHost.Start())
            {
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("PopUpApp_Acc"), 3000));
                AppHost.Press(0x01);
                host.Ui(() => AppHost.Call(host.Form, "FinishTargetBarItem"));
                // Slot 4 is rotation. A click while the popup runs closes it and keeps the item
                // highlighted.
                Click(host, 4);
                Assert.False(WinApi.CMD.ExecExist("PopUpApp_Acc"));
                Assert.True(host.Bar.TargetItem[4]);

                Main.ItemReady = true;
                // With ItemReady set again, the second click restarts the popup and sets
                // Rotation_Status.
                Click(host, 4);
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("PopUpApp_Acc"), 3000));
                Assert.True(Main.Rotation_Status);
            }
        }

        [Fact]
        public void RotationButtonStaysHighlightedWithoutAnAccelerometer()
        {
            // A ready ambient light sensor is no accelerometer.
            Environment.SetEnvironmentVariable("SENSORS", "97F115C8-599A-4153-8894-D2D12899918A:Ready");
            using (AppHost host = AppHost.Start())
            {
                // Without an accelerometer the popup never starts, and a rotation click only
                // highlights the item.
                Assert.False(WinApi.CMD.ExecExist("PopUpApp_Acc"));
                AppHost.Press(0x01);
                Click(host, 4);
                Assert.True(host.Bar.TargetItem[4]);
                Assert.False(WinApi.CMD.ExecExist("PopUpApp_Acc"));
            }
        }

        [Fact]
        public void KeyboardButtonOnStarterStartsAndClosesOsk()
        {
            // With the Starter edition, slot 5 holds the keyboard item, and clicking it starts and
            // later closes osk.
            AppHost.SetEdition("Starter");
            try
            {
                using (AppHost host = AppHost.Start())
                {
                    AppHost.Press(0x01);
                    Assert.NotNull(host.Bar.Item[5]);
                    Click(host, 5);
                    Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("osk"), 3000));
                    Main.ItemReady = true;
                    Click(host, 5);
                    Assert.False(WinApi.CMD.ExecExist("osk"));
                }
            }
            finally
            {
                // The edition is reset in finally, so a failure here cannot leave Starter set for
                // later tests.
                AppHost.SetEdition(null);
            }
        }

        [Fact]
        public void CameraAppForcesRotationZeroAndThePopupComesBackAfterIt()
        {
            Environment.SetEnvironmentVariable("SENSORS", "Ready");
            WinApi.Display.Display display = new WinApi.Display.Display();
            using (AppHost host = AppHost.Start())
            {
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("PopUpApp_Acc"), 3000));
                // Rotation is set to 1 before the camera program starts, so the forced return to 0
                // can be seen.
                display.SetRotation(1);
                System.Diagnostics.Process camera = System.Diagnostics.Process.Start(@"C:\Program Files\Intel(R) Learning Series\ArcSoft WebCam Companion 3\uWebCam.exe");
                // The host reacts to the camera by setting rotation 0 within 8 s and closing the
                // popup.
                Assert.True(AppHost.WaitFor(() => display.GetRotation() == 0, 8000));
                Assert.False(WinApi.CMD.ExecExist("PopUpApp_Acc"));
                // The launched process exits within 3 s, while a process named uWebCam keeps
                // running.
                Assert.True(camera.WaitForExit(3000));
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("uWebCam"), 3000));

                // Once uWebCam is closed, the popup comes back and Rotation_Enable is true again.
                WinApi.CMD.closeProc("uWebCam");
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("PopUpApp_Acc"), 5000));
                Assert.True(Main.Rotation_Enable);
            }
        }

        [Fact]
        public void ModemCallbackLeavesSarAloneWithoutTheGlobeTrotterAdapter()
        {
            // SAR is started and marked active before AvailabilityCallback is invoked by
            // reflection. It is a private static method, called with a null sender.
            WinApi.CMD.executeapp(Paths.Sar, Path.GetDirectoryName(Paths.Sar), "", false);
            Main.SAR_Active = true;
            typeof(Main).GetMethod("AvailabilityCallback", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).Invoke(null, new object[] { null, EventArgs.Empty });
            Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("SAR"), 3000));
            // While offline and without the adapter, the callback leaves SAR running and
            // SAR_Active true.
            Assert.True(Main.SAR_Active);
            Assert.False(Main.IsOnline());
        }

        [Fact]
        public void FinishTargetBarItemClearsHighlightsWhosePopupOrProgramIsGone()
        {
            using (AppHost host = AppHost.Start())
            {
                Bar bar = host.Bar;
                // DisplaySwitch is started directly, not through the bar, so only the running
                // program links it to slot 1.
                WinApi.CMD.executeapp("/Windows/System32/DisplaySwitch.exe", "/", "", false);
                Assert.True(AppHost.WaitFor(() => WinApi.CMD.ExecExist("DisplaySwitch"), 3000));
                host.Ui(() =>
                {
                    // All four highlights are set. FinishTargetBarItem keeps only slot 1, whose
                    // program is running, and clears the rest.
                    for (int i = 0; i < 4; i++)
                    {
                        bar.TargetItem[i] = true;
                    }
                    AppHost.Call(host.Form, "FinishTargetBarItem");
                });
                Assert.Equal(new[] { false, true, false, false }, new[] { bar.TargetItem[0], bar.TargetItem[1], bar.TargetItem[2], bar.TargetItem[3] });
            }
        }
    }
}
