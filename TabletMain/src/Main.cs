/*
 * Runs a hidden, always-on-top form that turns hotkey presses, tray clicks, power events and
 * display changes into showing or hiding the on-screen Bar and its pop-ups, and keeps helper
 * programs in step with hardware state. Main_Load must first enable the EC interface; it then
 * installs a keyboard hook whose events go to Main_KeyDown and Main_KeyUp, seeds and applies
 * registry settings, creates the Bar and Display helpers, and sets AppReady last so CallProgram
 * and HideProgram ignore requests until then. CloseTimer, every 500 ms, drives auto-hide, rotation
 * and camera-program coordination, readiness countdowns and periodic SAR restarts, while timer1
 * hides the volume pop-up. Static flags such as Rotation_Status and SAR_Active carry state between
 * these handlers.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WinApi.Hook;
using WinApi.Display;
using System.Threading;
using System.Net.NetworkInformation;
using System.Media;
using Microsoft.Win32;

namespace TabletMain
{
    public partial class Main : Form
    {

        [DllImport("powrprof.dll")]
        private static extern UInt32
        PowerGetActiveScheme(IntPtr UserRootPowerKey, ref IntPtr ActivePolicyGuid);
        [DllImport("user32.dll")]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        /// <summary>
        /// Each code is 0xE000 (224 &lt;&lt; 8) plus a scan code, matching the value Main_KeyDown
        /// builds; FnScanCode is 57344 + 1 = 57345.
        /// </summary>
        public const ushort FnScanCode = (224 << 8) | 1;
        public const ushort Oem1ScanCode = (224 << 8) | 39;
        public const ushort Oem2ScanCode = (224 << 8) | 40;
        public const ushort TabletPcScanCode = (224 << 8) | 41;
        public const ushort VOLUME_MUTE_SC = (224 << 8) | 32;
        public const ushort VOLUME_DOWN_SC = (224 << 8) | 48;
        public const ushort VOLUME_UP_SC = (224 << 8) | 46;
        public const ushort S3ScanCode = (224 << 8) | 65;
        public const ushort SarScanCode = (224 << 8) | 87;


        /// <summary>
        /// Standard Windows message identifiers; WndProc acts only on WM_POWERBROADCAST.
        /// </summary>
        public const int WM_POWERBROADCAST = 0x0218;
        public const int WM_QUERYENDSESSION = 0x0011;
        public const int WM_DISPLAYCHANGE = 0x007E;
        public const int WM_GESTURE = 0x0119;
        public const int WM_GESTURENOTIFY = 0x011A;
        public const int WM_TOUCH = 0x0240;
        public const int WM_TABLET_QUERY_SYSTEM_GESTURE_STATUS = 0x02CC;


        /// <summary>
        /// Standard wParam values of WM_POWERBROADCAST; WndProc treats the two resume values alike.
        /// </summary>
        public const int PBT_APMQUERYSUSPEND = 0;
        public const int PBT_APMQUERYSTANDBY = 1;
        public const int PBT_APMSUSPEND = 4;
        public const int PBT_APMRESUMESUSPEND = 7;
        public const int PBT_APMRESUMEAUTOMATIC = 18;

        /// <summary>
        /// Low-level keyboard hook installed in Main_Load and removed in Main_FormClosing; its key
        /// events are routed to Main_KeyDown and Main_KeyUp.
        /// </summary>
        WinApi.Hook.KeyboardHook m_HookMain = new WinApi.Hook.KeyboardHook();

        private Bar _bBar;

        /// <summary>
        /// Remaining CloseTimer ticks before the bar hides itself; 10 ticks of 500 ms is about 5
        /// seconds, and 0 means no countdown is running.
        /// </summary>
        public static int CloseTime = 0;
        public static bool SAR_Active = false;

        /// <summary>
        /// Slide step counter shared by UpTime_Tick and DownTime_Tick; UpHeight receives UpTimeCnt
        /// * UpStep, and UpTime stops once the counter reaches MaxTime.
        /// </summary>
        public int UpTimeCnt;
        public int UpStep = 10;
        public int MaxTime = 20;

        /// <summary>
        /// True while the bar has been opened by CallProgram; the Fn key uses it to choose between
        /// opening and hiding.
        /// </summary>
        public bool Keystate;

        /// <summary>
        /// Set by CloseTimer_Tick after short countdowns held in ItemCount and SelectorCount.
        /// </summary>
        public static bool ItemReady = false;
        public static bool SelectorReady = false;
        public int BarHeight;
        /// <summary>
        /// CloseTimer ticks until the next SAR check; stays idle at 0 or 1 until a resume sets it
        /// to 200.
        /// </summary>
        public int CheckTime;
        public int ItemCount;
        public int SelectorCount;
        public int ResumeCnt;
        public static bool DisableGS = false;
        public int ConfirmZAxishadActionCount;
        public int ResetBt;

        public static byte LastBtn = 0;
        public byte RfACt;
        public byte ButtonsIndex;
        public System.Media.SoundPlayer sp2;
        public Display _bDisplay;
        public static bool RequestChnageDisplay = false;
        public static int OS_PowerPlan = 0;
        public static int ChangeDisplayCount = 0;
        public bool AppReady = false;
        /// <summary>
        /// Remaining timer1 ticks before the volume pop-up hides; 30 ticks at the default 100 ms
        /// interval is about 3 seconds.
        /// </summary>
        public static int VolumeCount = 0;
        public static bool callhideall = false;
        public static bool Rotation_Enable = true; // 填寫啟用狀態
        public static bool Rotation_Status = false; // 填寫運行狀態
        public static bool LabCam_Status = false; // 填寫運行狀態
        public static bool uWebCam_Status = false; // 填寫運行狀態
        public Main()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Displaying and then hiding the form at once keeps it out of sight while its window
        /// handle stays alive for WndProc.
        /// </summary>
        private void Main_Shown(object sender, EventArgs e)
        {
            this.Show();
            this.Hide();
        }

        private void Main_Load(object sender, EventArgs e)
        {
            // Everything that follows, including ReadReg, reads or writes EC ports, so the
            // interface has to be enabled before any of it runs.
            if (!EcApi.EnableECapi())
            {
                // CloseTimer would tick on the missing bar while the box is open.
                CloseTimer.Enabled = false;
                MessageBox.Show("EC Interface driver fail ! ");
                Application.Exit();
                return;
            }
            NetworkChange.NetworkAvailabilityChanged += new
            NetworkAvailabilityChangedEventHandler
                (AvailabilityCallback);
            // Subscribing after installation sends both the hook's key events and the form's own
            // key events to the same handlers.
            m_HookMain.Install();
            m_HookMain.OnKeyDown += Main_KeyDown;
            m_HookMain.OnKeyUp += Main_KeyUp;
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("TabletMain.Properties.Resources", typeof(Main).Assembly);
            this.Icon = (Icon)rm.GetObject("btn");
            _bBar = new Bar();
            // Called before the bar is first shown, so the EC light-sensor bit is already set from
            // the registry.
            ReadReg();
            _bBar.Icon = this.Icon;
            _bBar.Show();
            ResumeCnt = 20;
            SystemEvents.DisplaySettingsChanged += displaySettingsChanged;
            _bDisplay = new Display();
            TabletNotify.Icon = this.Icon;

            MainTimer.Enabled = true;
            _bBar.UpdateAcceleroMeterStatus();
            // The rotation helper starts only when an accelerometer is reported, it isn't already
            // running and rotation is enabled.
            if (_bBar.AcceleroMeterExist && !WinApi.CMD.ExecExist("PopUpApp_Acc") && Rotation_Enable)
            {
                Process.Start(@"C:\Program Files\ST Microelectronics\ST_ACCEL\PopUpApp_Acc.exe");
                Rotation_Status = true;
            }
            if (IsOnline())
            {
                WinApi.CMD.executeapp(Application.StartupPath + "\\SAR.exe", Application.StartupPath + "\\", "", false);
            }
            // AppReady is set after everything else, so CallProgram and HideProgram return early
            // while loading is still under way.
            _bBar.fixItemLocation();
            AppReady = true;

        }

        /// <summary>
        /// Disposing the tray icon explicitly stops it lingering in the notification area after
        /// exit.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            EcApi.disableEcapi();
            m_HookMain.Uninstall();
            TabletNotify.Dispose();
        }

        private void CallProgram()
        {
            // Reset before the ready check, so every call restarts the 5-second auto-hide
            // countdown in CloseTimer_Tick.
            CloseTime = 10;
            if (!AppReady)
            {
                return;
            }
            // A pending volume pop-up is closed and its countdown cleared so timer1 does not hide
            // it again later.
            if (VolumeCount > 0)
            {
                _bBar._bMeasureBar.Hide();
                VolumeCount = 0;
            }
            Keystate = true;
            // Places the bar 40 px above the bottom of the primary screen's full bounds, not of
            // the working area.
            _bBar.SetBounds(_bBar.Location.X, Screen.PrimaryScreen.Bounds.Height - _bBar.Height - 40, _bBar.Width, _bBar.Height);
            FinishTargetBarItem();
            _bBar.UpdateAcceleroMeterStatus();
            _bBar.Show();
            _bBar.Refresh();
            _bBar.RefreshItem();
            _bBar.AllowMake = true;
        }

        /// <summary>
        /// Clears Keystate and AllowMake, hides any pop-ups first, then lets FinishTargetBarItem
        /// drop flags whose pop-up is now hidden.
        /// </summary>
        private void HideProgram()
        {
            if (!AppReady)
            {
                return;
            }
            Keystate = false;
            if (_bBar._bMeasureBar.Visible)
            {
                _bBar._bMeasureBar.Hide();
            }
            if (_bBar._bSelector.Visible)
            {
                _bBar._bSelector.Hide();
            }
            FinishTargetBarItem();
            _bBar.AllowMake = false;
            _bBar.Hide();
        }

        private void Main_KeyDown(object sender, KeyEventArgs e)
        {
            // With VCode 1 and ScanCode 1 this gives 0xE000 + 1 = 57345, FnScanCode; keys whose
            // value matches no constant fall to the default case.
            ushort vsc = (ushort)(m_HookMain.VCode * 0xE000 + m_HookMain.ScanCode);

            switch (vsc)
            {
                // Fn toggles the bar: it opens when Keystate is false and hides otherwise.
                case FnScanCode:
                    {
                        if (!Keystate)
                        {
                            CallProgram();
                        }
                        else
                        {
                            HideProgram();
                        }
                    }
                    break;

                case VOLUME_MUTE_SC:
                case VOLUME_DOWN_SC:
                case VOLUME_UP_SC:
                    {
                        // With the bar hidden, only the volume pop-up appears, centred
                        // horizontally 5 px above the working area, and VolumeCount starts its
                        // 3-second countdown.
                        if (!_bBar.Visible)
                        {
                            _bBar._bMeasureBar.index = (int)Bar.BAR_ITEM.BARITEM_VOLUME;
                            _bBar._bMeasureBar.SetBounds((Screen.PrimaryScreen.Bounds.Width - _bBar._bMeasureBar.Width) / 2, Screen.PrimaryScreen.WorkingArea.Height - _bBar._bMeasureBar.Height - 5, _bBar._bMeasureBar.Width, _bBar._bMeasureBar.Height);
                            _bBar._bMeasureBar.UpdateInfo();
                            _bBar._bMeasureBar.Refresh();
                            _bBar._bMeasureBar.Show();
                            VolumeCount = 30;
                        }
                        else
                        {
                            // Volume keys are ignored while DownTime is sliding the bar down.
                            if (DownTime.Enabled)
                            {
                                break;
                            }
                            if (!Keystate)
                            {
                                CallProgram();
                            }
                            _bBar.callmeasureBar((int)Bar.BAR_ITEM.BARITEM_VOLUME);
                        }
                    }
                    break;
                case S3ScanCode:
                    {
                        // The message box is modal, so this handler does not return until the user
                        // dismisses it.
                        MessageBox.Show("System will enter sleep mode in 1 minute to avoid overheating.", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    break;
                default:
                    return;
            }
        }

        private void Main_KeyUp(object sender, KeyEventArgs e)
        {
            ushort vsc = (ushort)(m_HookMain.VCode * 0xE000 + m_HookMain.ScanCode);

            switch (vsc)
            {
                // Fn and S3 releases are matched but trigger nothing; all actions happen on key
                // down.
                case FnScanCode:
                    {

                    }
                    break;
                case S3ScanCode://S3
                    {
                    }
                    break;
            }
        }

        /// <summary>
        /// Forces the display back to rotation 0 when a camera program is running; it is called
        /// only from CloseTimer_Tick in that case. The 200 ms pauses block the UI thread, about 0.8
        /// s in all when the screen is rotated.
        /// </summary>
        private void Check_Rotation() {
            int rotationType = _bDisplay.GetRotation();
            System.Threading.Thread.Sleep(200);
            if (rotationType != 0) {
                // Running camera programs are recorded in static flags and closed before rotating,
                // so they can be restarted afterwards.
                if (WinApi.CMD.ExecExist("uWebCam"))
                {
                    uWebCam_Status = true;
                    WinApi.CMD.closeProc("uWebCam");
                }
                if (WinApi.CMD.ExecExist("LabCam"))
                {
                    LabCam_Status = true;
                    WinApi.CMD.closeProc("LabCam");
                }
                System.Threading.Thread.Sleep(200);
                _bDisplay.SetRotation(0);
                System.Threading.Thread.Sleep(200);
                rotationType = _bDisplay.GetRotation();
                System.Threading.Thread.Sleep(200);
                // Programs are restarted only if the rotation is read back as 0; otherwise their
                // flags stay true for the next call.
                if (rotationType == 0)
                {
                    if (uWebCam_Status) {
                        uWebCam_Status = false;
                        Process.Start(@"C:\Program Files\Intel(R) Learning Series\ArcSoft WebCam Companion 3\uWebCam.exe");
                    }
                    if (LabCam_Status)
                    {
                        LabCam_Status = false;
                        Process.Start(@"C:\Program Files\Intel(R) Learning Series\Labcam by WebCamLaboratory\LabCam.exe");
                    }
                }
            }
        }

        /// <summary>
        /// Slide-up step at the 10 ms UpTime interval: count 5 passes 50 to UpHeight. It stops when
        /// the count reaches MaxTime or the bar's top is within 10 px above working-area bottom
        /// minus bar height, then starts the 5-second auto-hide countdown.
        /// </summary>
        private void UpTime_Tick(object sender, EventArgs e)
        {
            UpTimeCnt++;
            if ((UpTimeCnt < this.MaxTime) && (_bBar.Location.Y > (Screen.PrimaryScreen.WorkingArea.Height - _bBar.Height - 10)))
            {
                _bBar.UpHeight(UpTimeCnt * UpStep);
            }
            else
            {
                _bBar.AllowMake = true;
                UpTime.Enabled = false;
                CloseTimer.Enabled = true;
                CloseTime = 10;
            }
        }

        /// <summary>
        /// Slide-down step at the 40 ms DownTime interval, walking UpTimeCnt back to 0 before
        /// hiding the bar and clearing stale flags.
        /// </summary>
        private void DownTime_Tick(object sender, EventArgs e)
        {
            _bBar.AllowMake = false;
            UpTimeCnt--;
            if (UpTimeCnt > 0)
            {
                _bBar.UpHeight(UpTimeCnt * UpStep);
            }
            else
            {
                UpTimeCnt = 0;
                DownTime.Enabled = false;
                _bBar.Hide();
                FinishTargetBarItem();
            }
        }

        /// <summary>
        /// Flag index i corresponds to TStatus value i + 1, so only the first four flags are
        /// checked. A flag is cleared when its companion pop-up is hidden or, for Projector, when
        /// the DisplaySwitch process is gone; the bar is redrawn for each set flag, changed or not.
        /// </summary>
        private void FinishTargetBarItem()
        {
            for (int i = 0; i < 4; i++)
            {
                if (_bBar.TargetItem[i])
                {
                    switch (i + 1)
                    {
                        case (int)Bar.TStatus.MeasureBar:
                            if (!_bBar._bMeasureBar.Visible)
                            {
                                _bBar.TargetItem[i] = false;
                            }
                            break;
                        case (int)Bar.TStatus.Projector:
                            if (!WinApi.CMD.ExecExist("DisplaySwitch"))
                            {
                                _bBar.TargetItem[i] = false;
                            }
                            break;
                        case (int)Bar.TStatus.TouchScreen:
                            if (!_bBar._bMeasureBar.Visible)
                            {
                                _bBar.TargetItem[i] = false;
                            }
                            break;
                        case (int)Bar.TStatus.Rotation:
                            if (!_bBar._bSelector.Visible)
                            {
                                _bBar.TargetItem[i] = false;
                            }
                            break;
                        case (int)Bar.TStatus.Bluetooth:
                            break;
                        case (int)Bar.TStatus.InternalWeb:
                            break;
                    }
                    _bBar.Refresh();
                    _bBar.RefreshItem();
                }
            }
        }

        /// <summary>
        /// Runs every 500 ms from start-up. It counts down auto-hide, keeps rotation and camera
        /// programs apart, advances the readiness countdowns, retries SAR periodically and
        /// refreshes item flags.
        /// </summary>
        private void CloseTimer_Tick(object sender, EventArgs e)
        {
            if (CloseTime > 0)
            {
                CloseTime--;
                if (CloseTime <= 0)
                {
                    // If DisplaySwitch is open, a synthetic Enter press and release (0x2 adds the
                    // key-up flag) is sent to it, then the thread waits 1 s before hiding.
                    if (WinApi.CMD.ExecExist("DisplaySwitch"))
                    {
                        keybd_event((byte)Keys.Enter, 0, 0x1, 0);
                        keybd_event((byte)Keys.Enter, 0, 0x1 | 0x2, 0);
                        Thread.Sleep(1000);
                    }
                    HideProgram();
                }
            }
            // While either camera program runs, rotation is disabled, a running rotation helper is
            // closed with Rotation_Status set so it can be restarted, and the screen is forced
            // upright.
            if (WinApi.CMD.ExecExist("uWebCam") || WinApi.CMD.ExecExist("LabCam"))
            {
                Rotation_Enable = false;
                if (WinApi.CMD.ExecExist("PopUpApp_Acc"))
                {
                    Rotation_Status = true;
                    WinApi.CMD.closeProc("PopUpApp_Acc");
                    _bBar.TargetItem[(int)Bar.TStatus.Rotation] = true;
                }
                Check_Rotation();
                _bBar.Refresh();
                _bBar.RefreshItem();
            }
            else if (!_bBar.AcceleroMeterExist)
            {
                Rotation_Enable = false;
                if (WinApi.CMD.ExecExist("PopUpApp_Acc"))
                {
                    Rotation_Status = true;
                    WinApi.CMD.closeProc("PopUpApp_Acc");
                    _bBar.TargetItem[(int)Bar.TStatus.Rotation] = true;
                }
                _bBar.Refresh();
                _bBar.RefreshItem();
            }
            else if (!WinApi.CMD.ExecExist("uWebCam") || !WinApi.CMD.ExecExist("LabCam"))
            {
                // Reached when neither camera program runs and an accelerometer exists; the helper
                // is restarted only if an earlier branch closed it (Rotation_Status) and it isn't
                // running now.
                Rotation_Enable = true;
                if (Rotation_Status && (!WinApi.CMD.ExecExist("PopUpApp_Acc")) && _bBar.AcceleroMeterExist)
                {
                    Process.Start(@"C:\Program Files\ST Microelectronics\ST_ACCEL\PopUpApp_Acc.exe");
                    _bBar.TargetItem[(int)Bar.TStatus.Rotation] = false;
                }
                _bBar.Refresh();
                _bBar.RefreshItem();
            }

            // While not ready, a zero count is loaded with 6 and then decremented each tick, so
            // readiness arrives on the 7th tick, about 3.5 s; ItemCount below works the same way
            // with 4 (5th tick, about 2.5 s).
            if (!SelectorReady && SelectorCount == 0)
            {
                SelectorCount = 6;
            }
            else if (!SelectorReady && SelectorCount != 0)
            {
                SelectorCount--;
            }
            if (SelectorCount == 0)
            {
                SelectorReady = true;
            }


            if (!ItemReady && ItemCount == 0)
            {
                ItemCount = 4;
            }
            else if (!ItemReady && ItemCount != 0)
            {
                ItemCount--;
            }
            if (ItemCount == 0)
            {
                ItemReady = true;
            }

            // After a resume sets CheckTime to 200 it counts down to 1, checks once and reloads
            // 200, so SAR is retried every 199 ticks, about 99.5 s.
            if (CheckTime > 1)
            {
                CheckTime--;
                if (CheckTime == 1)
                {
                    if (IsOnline() && !WinApi.CMD.ExecExist("SAR"))
                    {
                        WinApi.CMD.executeapp(Application.StartupPath + "\\SAR.exe", Application.StartupPath + "\\", "", false);
                    }
                    CheckTime = 200;
                }
            }

            FinishTargetBarItem();
            // The Rotation flag is raised whenever that item is masked and enabled but the
            // rotation helper isn't running.
            if (_bBar.MaskTargetItem[(int)Bar.TStatus.Rotation] &&
                _bBar.EnableItem[(int)Bar.TStatus.Rotation] &&
                (!WinApi.CMD.ExecExist("PopUpApp_Acc")))
            {
                _bBar.TargetItem[(int)Bar.TStatus.Rotation] = true;
                _bBar.Refresh();
                _bBar.RefreshItem();
            }

            // The Keyboard flag is cleared once the osk process has exited.
            if (_bBar.TargetItem[(int)Bar.TStatus.Keyboard] && !WinApi.CMD.ExecExist("osk"))
            {
                _bBar.TargetItem[(int)Bar.TStatus.Keyboard] = false;
                _bBar.Refresh();
                _bBar.RefreshItem();
            }
        }

        public static void SetJoyRange()
        {
        }

        /// <summary>
        /// Returns true at the first device of the given class whose ID's first backslash-separated
        /// segment is exactly "USB"; IDs without a backslash are skipped.
        /// </summary>
        public static bool CheckWifiBtExist()
        {
            string[] arrBTDevice = WinApi.DeviceManager.GetDevices(new Guid("{4D36E972-E325-11CE-BFC1-08002bE10318}"), 1);
            foreach (String item in arrBTDevice)
            {
                if (item.Contains("\\"))
                {
                    String[] arrStr = item.Split('\\');
                    if (arrStr[0].CompareTo("USB") == 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// On each network availability change, starts SAR and sets SAR_Active when the adapter
        /// with this exact description is up, and closes SAR and clears the flag when it is down;
        /// other states leave both alone.
        /// </summary>
        private static void AvailabilityCallback(object sender, EventArgs e)
        {
            NetworkInterface[] adapters =
            NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.Description == "GlobeTrotter MO66xx - Network Interface")
                {
                    if (adapter.OperationalStatus ==
                    OperationalStatus.Up)
                    {
                        if (!WinApi.CMD.ExecExist("SAR"))
                        {
                            WinApi.CMD.executeapp(Application.StartupPath + "\\SAR.exe", Application.StartupPath + "\\", "", false);
                        }
                        SAR_Active = true;
                    }
                    else if (adapter.OperationalStatus ==
                    OperationalStatus.Down)
                    {
                        if (WinApi.CMD.ExecExist("SAR"))
                        {
                            WinApi.CMD.closeProc("SAR");
                        }
                        SAR_Active = false;
                    }
                }
            }
        }

        /// <summary>
        /// True only if an adapter with that exact description is up and isn't loopback; with no
        /// such adapter the result is false.
        /// </summary>
        public static bool IsOnline()
        {
            bool isOnline = false;
            NetworkInterface[] adapters =
            NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {
                if (adapter.Description == "GlobeTrotter MO66xx - Network Interface")
                {
                    if (adapter.OperationalStatus == OperationalStatus.Up &&
                    adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        isOnline = true;
                        break;
                    }
                }
            }
            return isOnline;
        }
        /// <summary>
        /// On first run, when the per-user Tablet key is missing, creates it and its subkeys,
        /// seeded from the edition ID and current EC port values. Each call then copies the stored
        /// LightSensor setting back to EC port 0x1085.
        /// </summary>
        public void ReadReg()
        {
            int check_brightness_link;

            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(@"Software\DORDANOR\Tablet", true);
            if (regKey == null)
            {
                regKey = Registry.CurrentUser.CreateSubKey(@"Software\DORDANOR\Tablet");

                string so = Convert.ToString(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "EditionID", ""));
                regKey.SetValue("Windows7", so, RegistryValueKind.String);

                regKey.Close();
                regKey = Registry.CurrentUser.CreateSubKey(@"Software\DORDANOR\Tablet\Brightness");
                byte bRead = EcApi.bRead_Port(0x1083);
                regKey.SetValue("Value", (int)bRead, RegistryValueKind.DWord);
                byte bRead_LightSensor = EcApi.bRead_Port(0x1085);
                // Only bit 0x02 of the port is kept: a read of 0x03 stores LightSensor 1, a read
                // of 0x01 stores 0.
                bool light_Value = ((bRead_LightSensor & 0x02) > 0);
                regKey.SetValue("LightSensor", light_Value ? 1 : 0, RegistryValueKind.DWord);
                regKey.Close();
                regKey = Registry.CurrentUser.CreateSubKey(@"Software\DORDANOR\Tablet\G-Sensor");
                regKey.SetValue("Enable", 0, RegistryValueKind.DWord);
                regKey.Close();
                regKey = Registry.CurrentUser.CreateSubKey(@"Software\DORDANOR\Tablet\RF");
                byte bRead_RF = EcApi.bRead_Port(0x1081);
                regKey.SetValue("ACT", (int)bRead_RF, RegistryValueKind.DWord);
                regKey.Close();
                // This SAR subkey stays open and is closed at the end of the method, like the
                // writable key opened above when it already exists.
                regKey = Registry.CurrentUser.CreateSubKey(@"Software\DORDANOR\Tablet\SAR");
            }

            // Any non-zero stored value writes 0x02 to the port, and 0 writes 0x00.
            check_brightness_link = Convert.ToInt16(Registry.GetValue(@"HKEY_CURRENT_USER\Software\DORDANOR\Tablet\Brightness", "LightSensor", ""));
            if (check_brightness_link == 0)
            {
                EcApi.bWrite_Port(0x1085, 0x00);
            }
            else
            {
                EcApi.bWrite_Port(0x1085, 0x02);
            }
            regKey.Close();
        }

        private void TabletNotify_Click(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Display changes close both pop-ups, reset the pending display-change state, re-lay out
        /// bar items and hide the bar if it was showing.
        /// </summary>
        private void displaySettingsChanged(object sender, EventArgs e)
        {
            if (_bBar._bMeasureBar.Visible)
            {
                _bBar._bMeasureBar.Hide();
            }
            if (_bBar._bSelector.Visible)
            {
                _bBar._bSelector.Hide();
            }
            ChangeDisplayCount = 0;
            RequestChnageDisplay = false;
            _bBar.fixItemLocation();
            if (_bBar.Visible)
            {
                HideProgram();
            }
        }


        /// <summary>
        /// Exceptions, including those from the base handler, are shown in a message box instead of
        /// propagating out of the message loop.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            try
            {
                switch (m.Msg)
                {
                    case WM_POWERBROADCAST:
                        {
                            // SAR is closed on every power broadcast, not only on suspend.
                            if (WinApi.CMD.ExecExist("SAR"))
                            {
                                WinApi.CMD.closeProc("SAR");
                                SAR_Active = false;
                            }
                            if (m.WParam == (IntPtr)PBT_APMRESUMEAUTOMATIC
                            || m.WParam == (IntPtr)PBT_APMRESUMESUSPEND)
                            {
                                // After resume, CheckTime arranges a SAR retry in about 99.5 s,
                                // and ReadReg reapplies the light-sensor setting to the EC.
                                CheckTime = 200;
                                ResumeCnt = 50;
                                ReadReg();
                            }
                        }
                        break;
                }
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void MainTimer_Tick(object sender, EventArgs e)
        {

        }



        /// <summary>
        /// Left clicks toggle the bar based on AllowMake rather than Keystate; other buttons do
        /// nothing here.
        /// </summary>
        private void TabletNotify_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (!_bBar.AllowMake)
                {
                    CallProgram();
                }
                else
                {
                    HideProgram();
                }
            }
        }

        /// <summary>
        /// Counts VolumeCount down and hides the volume pop-up when it reaches zero; at 0 the timer
        /// does nothing.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (VolumeCount > 0) {
                VolumeCount--;
                if (VolumeCount == 0)
                {
                    _bBar._bMeasureBar.Hide();
                }
            }
        }

        private void timer2_Tick(object sender, EventArgs e)
        {
          
        }



    }
}
