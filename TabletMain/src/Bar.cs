/*
 * Shows a borderless, topmost strip of 120-pixel picture-box buttons along the bottom of the
 * primary screen. The buttons cover volume, display switching, brightness, wireless radios, and
 * either screen rotation or the on-screen keyboard. A press either starts or stops an external
 * program, or opens the shared MeasureBar or Selector popup form above the strip. Button state is
 * kept in parallel arrays indexed by BAR_ITEM value minus one, and each button is repainted from
 * those arrays. Bar_Load must run before any other method touches Item, because the picture boxes
 * are created there.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CoreAudioApi ;
using System.Resources;
using System.Runtime.InteropServices;
using Windows7.Sensors;
using System.Windows.Forms.VisualStyles;
using Microsoft.Win32;


namespace TabletMain
{
    /// <summary>
    /// Most handlers call CheckWindowsVersion first, so the Starter-edition swap of rotation for
    /// keyboard is applied before EnableItem or MaskTargetItem is read.
    /// </summary>
    public class Bar : System.Windows.Forms.Form
    {
        /// <summary>
        /// Values run from 1 (VOLUME) to 6 (KEYBOARD), and BARITEM_MAX equals KEYBOARD. Arrays
        /// sized by BARITEM_MAX therefore hold exactly six slots, and a button for item n uses slot
        /// n-1; for example, BRIGHTNESS (3) maps to slot 2.
        /// </summary>
        public enum BAR_ITEM
        {
            BARITEM_UNKNOW    ,
            BARITEM_VOLUME    ,
            BARITEM_HDMI      ,
            BARITEM_BRIGHTNESS,
            BARITEM_WIRELESS  ,
            BARITEM_ROTATION  ,
            BARITEM_KEYBOARD  ,
            BARITEM_MAX = BARITEM_KEYBOARD
        };
        public enum TStatus
        {
            MeasureBar = 1,
            Projector,
            TouchScreen,
            Rotation,
            Keyboard,
            Bluetooth,
            InternalWeb
        };
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Normal-state artwork per slot, loaded from resources "ITEM1" to "ITEM6". It is drawn
        /// when a button is not highlighted.
        /// </summary>
        public Image[] ItemImage =new Image[6];
        /// <summary>
        /// Highlighted or pressed artwork per slot, loaded from resources "MAKE1" to "MAKE6".
        /// </summary>
        public Image[] MakeImage =new Image[6];
        /// <summary>
        /// One picture box per slot. A slot stays null when its EnableItem entry was false at load,
        /// so every loop over Item checks EnableItem before touching it.
        /// </summary>
        public PictureBox[] Item= new PictureBox[(int)BAR_ITEM.BARITEM_MAX];
        public int DWidth,DWidth2;
        public int totalwidth;
        public int DxSt=8;
        public int DySt=8;
        public int startpos;
        public int WaveCount;
        public int Indexing;
        public Icon P1;
        public bool IsMakeItem;
        public bool AllowMake;
        public static int BaseItem=(int) BAR_ITEM.BARITEM_VOLUME;
        private System.Windows.Forms.Timer WaveTime;
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Per-slot highlight flag for toggle-style buttons. When true, ItemPaint draws the MAKE
        /// image instead of the ITEM image.
        /// </summary>
        public bool[] TargetItem= new bool[(int)BAR_ITEM .BARITEM_MAX ];
        /// <summary>
        /// Marks which slots act as toggles: only masked slots react in Item_MouseDown and are
        /// painted from TargetItem. The last slot (keyboard) starts unmasked.
        /// </summary>
        public bool[] MaskTargetItem = new bool[] { true, true, true, true, true, false };
        /// <summary>
        /// Marks which slots get a picture box and a place in the row. By default the five slots up
        /// to rotation are on, giving 5 × 120 = 600 pixels, which matches the fixed strip width.
        /// </summary>
        public bool [] EnableItem=new bool [] { true, true, true,true,true,false};
        public bool CrtSwitch;
        public MeasureBar _bMeasureBar ;
        public Selector _bSelector;
        public bool startmakeSwitchGS;
        public bool bBarReady;
        /// <summary>
        /// Insets passed to DwmExtendFrameIntoClientArea. A value of -1 on every side extends the
        /// glass frame over the whole client area.
        /// </summary>
        public struct MARGINS
        {
            public int Left;
            public int Right;
            public int Top;
            public int Bottom;
        }
        /// <summary>
        /// With PreserveSig false, a failing HRESULT is raised as an exception rather than
        /// returned.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        public static extern void DwmExtendFrameIntoClientArea(IntPtr hwnd, ref MARGINS margins);
        /// <summary>
        /// With PreserveSig false, the native out parameter becomes the bool return value.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        public static extern bool DwmIsCompositionEnabled();

        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.WaveTime = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // WaveTime
            // 
            this.WaveTime.Interval = 10;
            this.WaveTime.Tick += new System.EventHandler(this.WaveTime_Tick);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Bar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(105, 51);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(1366, 768);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Bar";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Function Key Utility";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.Bar_Load);
            this.Shown += new System.EventHandler(this.Bar_Shown);
            this.ResumeLayout(false);

        }

        #endregion

        public Bar()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        /// <summary>
        /// Hides the form as soon as it first appears, so the strip starts out invisible until
        /// another part of the program shows it.
        /// </summary>
        private void Bar_Shown(object sender, EventArgs e)
        {
            Opacity = 100;
            this.Hide();
        }
        /// <summary>
        /// The glass extension needs the window handle, so it is applied here before the base
        /// OnLoad raises Load and runs Bar_Load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            if (DwmIsCompositionEnabled())
            {

                MARGINS margins = new MARGINS();

                //Color extended to the whole form

                margins.Left = margins.Right = margins.Bottom = margins.Top = -1;

                DwmExtendFrameIntoClientArea(this.Handle, ref margins);

            }

            base.OnLoad(e);
        }
        /// <summary>
        /// Under desktop composition, clearing to black lets the extended glass show through any
        /// area that the buttons do not cover.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            if (DwmIsCompositionEnabled())
            {
                //Color the Back with Black
                e.Graphics.Clear(Color.Black);
            }
        }
        /// <summary>
        /// Returns true when a 3D accelerometer reports Ready. Any exception from the sensor API yields
        /// false.
        /// </summary>
        public bool ChkAcceleroMeterEXist()
        {
            try
            {
                 
                Sensor[] mySensors = SensorManager.GetAllSensors();
                Guid AccelerometerSensor = new Guid("{C2FB0F5F-E2D2-4C78-BCD0-352A9582819D}");
                foreach (Sensor sensor in mySensors)
                {
                    if (sensor.State == SensorState.Ready && sensor.TypeId == AccelerometerSensor)
                    {
                        return true;

                    }
                }  
            }
            catch (Exception) {
            }
             return false;
        }
       
        /// <summary>
        /// Centres a 600-pixel-wide, 120-pixel-high strip horizontally, with its top at the screen
        /// height, so it sits just below the visible area. Enabled buttons are then packed left to
        /// right at 120-pixel steps.
        /// </summary>
        public void fixItemLocation()
        {
            int i=0;
            int py=0;
            int px = 0;
            CheckWindowsVersion();

            DWidth = 600;
            Rectangle sr = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

            // For example, a 1366-pixel-wide screen gives px = (1366 - 600) / 2 = 383.
            px=((sr.Width - DWidth)  / 2) ;
            SetBounds(px, Screen.PrimaryScreen.Bounds.Height, DWidth, 120);
            // The width is always 600 here, so this branch always runs and lays out the enabled
            // buttons at x = 0, 120, 240, and so on.
            if (this.Width < 720)
            { 
                py = 0;
                px = 0;
                for (i = 0; i < (int)BAR_ITEM.BARITEM_MAX; i++)
                {
                    if (EnableItem[i])
                    {
                        Item[i].SetBounds(px, py, 120, 120);
                        px += 120;
                    }
                }
            }
            this.Refresh();
        }
        /// <summary>
        /// Builds a picture box for each enabled slot, lays out the strip, and then creates and
        /// shows the MeasureBar and Selector popups used by the volume, brightness and wireless
        /// buttons.
        /// </summary>
        private void Bar_Load(object sender, System.EventArgs e)
        {
            int i = 0;
            Main.CloseTime = 10;
            // Runs before the loop so that on a Starter edition the keyboard slot, not the
            // rotation slot, gets a picture box.
            CheckWindowsVersion();
            ResourceManager res = new ResourceManager("TabletMain.Properties.Resources", typeof(Main).Assembly);
            
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.LightGray;
            // Pixels painted light gray become see-through, because the transparency key equals
            // the back colour.
            TransparencyKey = BackColor;
            DoubleBuffered = true;

            // Accumulates 120 per created button, but fixItemLocation resets DWidth to 600 right
            // after.
            DWidth = 0;
            for (i = 0; i < (int)BAR_ITEM.BARITEM_MAX; i++)
            {
                if (EnableItem[i])
                {
                    TargetItem[i] = false;
                    // Resource names are 1-based, so slot 0 loads "ITEM1" and "MAKE1".
                    ItemImage[i] = (Image)res.GetObject("ITEM" + (i + 1).ToString());
                    MakeImage[i] = (Image)res.GetObject("MAKE" + (i + 1).ToString());
                    Item[i] = new PictureBox();
                    Item[i].Image = (Image)res.GetObject("BAR_FRAME");

                    Item[i].SizeMode = PictureBoxSizeMode.StretchImage;
                    Item[i].SetBounds(DWidth, 0, Item[i].Image.Width, Item[i].Image.Height);
                    Item[i].Paint += new System.Windows.Forms.PaintEventHandler(ItemPaint);
                    Item[i].MouseDown += new System.Windows.Forms.MouseEventHandler(Item_MouseDown);
                    Item[i].MouseUp += new System.Windows.Forms.MouseEventHandler(Item_MouseUp);
                    // The name encodes the 1-based item number, for example "I3". The mouse and
                    // paint handlers parse it back to find the slot.
                    Item[i].Name = "I" + (i + 1).ToString();
                    Item[i].Height = 120;
                    Item[i].Width = 120;
                    this.Controls.Add(Item[i]);
                    DWidth += 120;
                }
            }
            // This must come after the loop, because it positions the picture boxes just created.
            fixItemLocation();
            // Both popups are shown here and must exist before any button press, since the
            // handlers hide and show them without a null check.
            _bMeasureBar = new MeasureBar();
            _bMeasureBar.Icon = this.Icon;
            _bMeasureBar.Show();
            _bMeasureBar.SetBounds(0, 0, _bMeasureBar.UI.Width, _bMeasureBar.UI.Height);

            _bSelector = new Selector();
            _bSelector.Icon = this.Icon;
            _bSelector.Show();
            _bSelector.ItemName[0] ="Bluetooth";
            _bSelector.ItemName[1] ="Wifi";
            _bSelector.ItemName[2] ="3G UMTS";
            _bSelector.ItemName[3] ="Camera";            
        }
        /// <summary>
        /// Caches the sensor check in AcceleroMeterExist, which the rotation button reads.
        /// </summary>
        public void UpdateAcceleroMeterStatus()
        {
            AcceleroMeterExist = ChkAcceleroMeterEXist();
            if (!AcceleroMeterExist)
            {
                // With no accelerometer, the rotation button is left highlighted.
                TargetItem[(int)BAR_ITEM.BARITEM_ROTATION - 1] = true;
            }
        }
        /// <summary>
        /// Repaints only enabled slots, since disabled slots have no picture box.
        /// </summary>
        public void RefreshItem()
        {
            CheckWindowsVersion();
            for (int i = 0; i < (int)BAR_ITEM.BARITEM_MAX; i++)
            {
                if (EnableItem[i])
                {
                    Item[i].Refresh();
                }
            }
        }
        /// <summary>
        /// Reads the edition name from the registry. On "Starter" it unmasks and enables the
        /// keyboard slot and disables the rotation slot. Other editions leave the arrays unchanged,
        /// so this never switches back.
        /// </summary>
        public  void CheckWindowsVersion()
        {

            // The third argument is returned when the value is absent, which fails the "Starter"
            // comparison.
            string version = Convert.ToString(Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "EditionID", "false")); 
                if (version == "Starter")
                {
                    MaskTargetItem[(int)BAR_ITEM.BARITEM_ROTATION - 1] = false;
                    MaskTargetItem[(int)BAR_ITEM.BARITEM_KEYBOARD - 1] = true;
                    EnableItem[(int)BAR_ITEM.BARITEM_ROTATION - 1] = false;
                    EnableItem[(int)BAR_ITEM.BARITEM_KEYBOARD - 1] = true;
                }
        }
        /// <summary>
        /// Main measure brightness and volume function
        /// </summary>
        /// <param name="index"></param>
        public void callmeasureBar(int index)
        {
            if (_bSelector.Visible)
            {
                _bSelector.Hide();
            }
            _bMeasureBar.index = index;
            // Centres the popup horizontally and places its bottom 5 pixels above this strip's top
            // edge. For example, on a 1366-pixel screen with a 400-pixel-wide popup, x = (1366 -
            // 400) / 2 = 483.
            _bMeasureBar.SetBounds((System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width - _bMeasureBar.Width) / 2  , this.Location.Y - _bMeasureBar.Height - 5, _bMeasureBar.Width, _bMeasureBar.Height);
            _bMeasureBar.Show();
            _bMeasureBar.UpdateInfo();
            _bMeasureBar.Refresh();
        }
        /// <summary>
        /// Main funtion for Onclicked Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Item_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CheckWindowsVersion();
            if (!AllowMake)
            {
                return;
            }
            Main.CloseTime = 10;
            string pname = ((PictureBox)sender).Name;
           
            // Trimming 'I' from a name such as "I4" leaves "4", which parses to 4.
            byte pos= Convert.ToByte(pname.Trim(new Char[] { 'I' }), 10);
            byte bdata;
            byte bdata2;
            int i;
            // Converts the 1-based item number to its array slot, for example 4 to 3.
            pos--;
            // Unmasked slots skip all action and only get the pressed-state repaint below.
            if (MaskTargetItem[pos])
            {
                // This first flip is provisional. Each case below overwrites TargetItem[pos] from
                // the real state it finds, such as whether a process is running or a popup is
                // visible.
                TargetItem[pos] = (TargetItem[pos]==true)?false:true;

                Main.CloseTime = 10;
                switch (pos + 1)
                {
                    // Starts or stops the on-screen keyboard only while Main.ItemReady is set, and
                    // clears that flag after acting. The highlight is set afterwards from whether
                    // an "osk" process exists.
                    case (int)BAR_ITEM.BARITEM_KEYBOARD:

                        // After acting, both popups are hidden and the volume, display, brightness
                        // and wireless highlights are cleared, so only this button stays lit.
                        if (Main.ItemReady)
                        {
                          if (WinApi.CMD.ExecExist("osk"))
                          {
                              WinApi.CMD.closeProc("osk");
           
                          }
                          else
                          {
                              System.Diagnostics.Process.Start(@"C:\Windows\System32\osk.exe");
                          }
                          Main.ItemReady = false;

                            _bSelector.Hide();
                            _bMeasureBar.Hide();
                            TargetItem[(int)BAR_ITEM.BARITEM_VOLUME - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_HDMI - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_BRIGHTNESS - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_WIRELESS - 1] = false;

                        }
                        if (WinApi.CMD.ExecExist("osk"))
                        {
                            TargetItem[pos] = true;
                        }
                        else
                        {
                            TargetItem[pos] = false;
                        }

                        this.Refresh();
                        RefreshItem();
                        break;
                    // The external rotation helper is started or stopped only when an
                    // accelerometer was found and Main.Rotation_Enable is set. Otherwise the
                    // button is just forced to highlighted.
                    case (int)BAR_ITEM.BARITEM_ROTATION:

                        if (Main.ItemReady)
                        {
                            if ((AcceleroMeterExist) && (Main.Rotation_Enable))
                            {
                                // Stops the helper only if the button was lit after the
                                // provisional flip and the process exists. Otherwise it starts the
                                // helper if none is running, and mirrors the result in
                                // Main.Rotation_Status.
                                if ((TargetItem[pos]) && (WinApi.CMD.ExecExist("PopUpApp_Acc")))
                                {
                                    WinApi.CMD.closeProc("PopUpApp_Acc");
                                    Main.Rotation_Status = false;

                                }
                                else
                                    if (!WinApi.CMD.ExecExist("PopUpApp_Acc"))
                                    {
                                        System.Diagnostics.Process.Start(@"C:\Program Files\ST Microelectronics\ST_ACCEL\PopUpApp_Acc.exe");
                                        Main.Rotation_Status = true;

                                    }
                            }
                            else
                            {
                                TargetItem[pos] = true;
                            }
                            Main.ItemReady = false;
                            _bSelector.Hide();
                            _bMeasureBar.Hide();
                            TargetItem[(int)BAR_ITEM.BARITEM_VOLUME - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_HDMI - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_BRIGHTNESS - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_WIRELESS - 1] = false;


                        }
                        // Without an accelerometer the button stays lit. Otherwise the highlight
                        // becomes the inverse of whether the helper is running.
                        if ((!WinApi.CMD.ExecExist("PopUpApp_Acc")) || !(AcceleroMeterExist))
                        {
                            TargetItem[pos] = true;

                        }
                        else
                        {
                            TargetItem[pos] = false;

                        }

                        this.Refresh();
                        RefreshItem();

                        break;
                    // Toggles the display-switch program like the keyboard case. This case leaves
                    // the rotation and keyboard highlights alone and clears the other three.
                    case (int)BAR_ITEM.BARITEM_HDMI:
                        if (Main.ItemReady)
                        {
                            if (WinApi.CMD.ExecExist("DisplaySwitch"))
                            {
                                WinApi.CMD.closeProc("DisplaySwitch");
                            }
                            else
                            {
                                System.Diagnostics.Process.Start(@"C:\Windows\System32\DisplaySwitch.exe");
                            }
                            Main.ItemReady = false;
                            _bSelector.Hide();
                            _bMeasureBar.Hide();
                            TargetItem[(int)BAR_ITEM.BARITEM_VOLUME - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_BRIGHTNESS - 1] = false;
                            TargetItem[(int)BAR_ITEM.BARITEM_WIRELESS - 1] = false;
                        }
                        if ((WinApi.CMD.ExecExist("DisplaySwitch")))
                        {
                            TargetItem[pos] = true;
                        }
                        else
                        {
                            TargetItem[pos] = false;
                        }
                        this.Refresh();
                        RefreshItem();
                        break;
                    // Volume and brightness share one MeasureBar, told apart by its index.
                    // Pressing volume while brightness is shown switches the popup to volume;
                    // pressing it while volume is shown hides it; pressing it while hidden shows
                    // it.
                    case (int)BAR_ITEM.BARITEM_VOLUME:
                        if (_bMeasureBar.Visible)
                        {
                            if (_bMeasureBar.index == (int)BAR_ITEM.BARITEM_BRIGHTNESS)
                            {
                                callmeasureBar(pos+1);
                            }
                            else
                            {
                                _bMeasureBar.Hide();

                            }
                        }
                        else
                        {
                            callmeasureBar(pos+1);

                        }
                        // The highlight simply mirrors whether the popup ended up visible.
                        if (_bMeasureBar.Visible)
                        {
                            TargetItem[pos] = true;
                        }
                        else
                        {
                            TargetItem[pos] = false;
 

                        }
                        TargetItem[(int)BAR_ITEM.BARITEM_HDMI - 1] = false;
                        TargetItem[(int)BAR_ITEM.BARITEM_BRIGHTNESS - 1] = false;
                        TargetItem[(int)BAR_ITEM.BARITEM_WIRELESS - 1] = false;

                        this.Refresh();
                        RefreshItem();
                        break;
                    // Mirrors the volume case with the roles swapped: a press switches the popup
                    // from volume to brightness, or else toggles it.
                    case (int)BAR_ITEM.BARITEM_BRIGHTNESS:
                        if (_bMeasureBar.Visible)
                        {
                            if (_bMeasureBar.index == (int)BAR_ITEM.BARITEM_VOLUME)
                            {
                                callmeasureBar(pos + 1);
                            }
                            else
                            {
                                _bMeasureBar.Hide();

                            }
                        }
                        else
                        {
                            callmeasureBar(pos + 1);

                        }
                        if (_bMeasureBar.Visible)
                        {
                            TargetItem[pos] = true;
                        }
                        else
                        {
                            TargetItem[pos] = false;


                        }
                        TargetItem[(int)BAR_ITEM.BARITEM_VOLUME - 1] = false;
                        TargetItem[(int)BAR_ITEM.BARITEM_HDMI - 1] = false;
                        TargetItem[(int)BAR_ITEM.BARITEM_WIRELESS - 1] = false;
                        this.Refresh();
                        RefreshItem();
                        break;
                    // Opens the radio selector when it is hidden, after loading presence and state
                    // from two EC port reads, and closes it when it is visible.
                    case (int)BAR_ITEM.BARITEM_WIRELESS:
                        if (!_bSelector.Visible)
                        {
                            //Check WIFI Value from EC
                            bdata = EcApi.bRead_Port(0x1080);
                            bdata2 = EcApi.bRead_Port(0x1081);
                            // The loop body does not use i, so every pass repeats the same
                            // assignments.
                            for (i = 0; i < _bSelector.Exist.Length; i++)
                            {
                                // Each masked value is either 0 or the bit itself (at least 0x10),
                                // so "> 1" tests that the bit is set. Presence bits map as 0x80 to
                                // slot 1 (Wifi), 0x40 to slot 2 (3G), 0x20 to slot 0 (Bluetooth)
                                // and 0x10 to slot 3 (Camera). For example, 0xA0 marks Wifi and
                                // Bluetooth.
                                if ((bdata &  0x80) > 1)
                                {
                                    _bSelector.Exist[1] = true;
                                    _bSelector.Act[1] = true;
                                }
                                if ((bdata &  0x40) > 1)
                                {
                                    _bSelector.Exist[2] = true;
                                    _bSelector.Act[2] = true;
                                }
                                if ((bdata & 0x20) > 1)
                                {
                                    _bSelector.Exist[0] = true;
                                    _bSelector.Act[0] = true;
                                }
                                if ((bdata &  0x10) > 1)
                                {
                                    _bSelector.Exist[3] = true;
                                    _bSelector.Act[3] = true;
                                }
                                 //set Pressbutton
                                if ((bdata2 & 0x10) <= 1)
                                {
                                    _bSelector.Act[3] = false;
                                }
                                if ((bdata2 & 0x20) <= 1)
                                {
                                    _bSelector.Act[0] = false;
                                }
                                if ((bdata2 & 0x40) <= 1)
                                {
                                        _bSelector.Act[2] = false;
                                }
                                if ((bdata2 & 0x80) <= 1)
                                {
                                        _bSelector.Act[1] = false;
                                }                                
                                    

                            }
                            // The selector's MaxHeidgt is set to this strip's top edge, the
                            // y-coordinate above which the selector is opened.
                            _bSelector.MaxHeidgt = this.Location.Y;
                            _bSelector.Updateinformation();
                            _bSelector.Show();
                        }else
                            _bSelector.Hide();
                        if (_bSelector.Visible)
                        {
                            TargetItem[pos] = true;
                        }
                        else
                        {
                            TargetItem[pos] = false;


                        }
                        _bMeasureBar.Hide();
                        TargetItem[(int)BAR_ITEM.BARITEM_VOLUME - 1] = false;
                        TargetItem[(int)BAR_ITEM.BARITEM_HDMI - 1] = false;
                        TargetItem[(int)BAR_ITEM.BARITEM_BRIGHTNESS - 1] = false;
                        this.Refresh();
                        RefreshItem();
                        break;
                }
            }

            // Records the pressed slot so that Item_MouseUp and WaveTime_Tick repaint the same
            // button. Unmasked buttons draw their MAKE image while IsMakeItem is true.
            IsMakeItem = true;
            Item[pos].Refresh();
            Indexing = pos;
        }
        /// <summary>
        /// Ends the pressed state that Item_MouseDown began. It repaints the slot saved in Indexing
        /// rather than re-deriving it from the sender.
        /// </summary>
        private void Item_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            CheckWindowsVersion();
            if (!AllowMake)
            {
                return;
            }

            string pname = ((PictureBox)sender).Name;
            byte pos = Convert.ToByte(pname.Trim(new Char[] { 'I' }), 10);
            // This pos is the 1-based item number, without the decrement used elsewhere, so it is
            // compared directly with the enum values.
            switch (pos)
            {
                case (int)BAR_ITEM.BARITEM_HDMI:
                    CrtSwitch = false;
                    break;
            }
            IsMakeItem = false;
            Item[Indexing].Refresh();
        }
        /// <summary>
        /// Draws each button at 120×120 from the ITEM or MAKE image, chosen from the button's slot
        /// state.
        /// </summary>
        private void ItemPaint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            string pname = ((PictureBox)sender).Name;
            byte pos = Convert.ToByte(pname.Trim(new Char[] { 'I' }), 10);
            pos--;
            CheckWindowsVersion();
            if (!EnableItem[pos])
                return;
                {
                    Graphics g=e.Graphics;

                  // Toggle buttons show MAKE while TargetItem is set. Other buttons show MAKE only
                  // while IsMakeItem is set, that is, between mouse down and mouse up.
                  if (MaskTargetItem[pos])
                  {
                      if (!TargetItem[pos])
                      {
                          g.DrawImage(ItemImage[pos], 0, 0, 120, 120);
                          
                      }
                      else
                      {
                          g.DrawImage(MakeImage[pos], 0, 0, 120, 120);
                          
                      }
                  }
                  else
                  {
                      if (!IsMakeItem)
                      {
                          g.DrawImage(ItemImage[pos], 0, 0, 120, 120);
                      }
                      else
                      {
                          g.DrawImage(MakeImage[pos], 0, 0, 120, 120);
                      }
                  }
                }
        }
        /// <summary>
        /// On each tick it counts WaveCount up to 15, then disables its own timer. It repaints the
        /// last pressed button every time, including the tick that stops the timer.
        /// </summary>
        private void WaveTime_Tick(object sender, EventArgs e)
        {
            if (WaveCount < 15)
                WaveCount = WaveCount + 1;
            else
                WaveTime.Enabled = false;
            Item[Indexing].Refresh();
        }

        /// <summary>
        /// Repeats the fixItemLocation layout: a centred 600×120 strip placed at the screen height,
        /// with enabled buttons packed at 120-pixel steps.
        /// </summary>
        public void UpHeight(int offset)
        {
            CheckWindowsVersion();
            int i = 0;
            int py = 0;
            int px = 0;

            DWidth = 600;
            Rectangle sr = System.Windows.Forms.Screen.PrimaryScreen.Bounds;

            px = ((sr.Width - DWidth) / 2);
            this.SetBounds(px, Screen.PrimaryScreen.Bounds.Height, 600, 120);

            if (this.Width < 720)
            {
                py = 0;
                px = 0;
                for (i = 0; i < (int)BAR_ITEM.BARITEM_MAX; i++)
                {
                    if (EnableItem[i])
                    {
                        Item[i].SetBounds(px, py, 120, 120);
                        px += 120;
                    }
                }
            }

            this.Refresh();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Set by UpdateAcceleroMeterStatus and read by the rotation button. It stays false until
        /// that method runs.
        /// </summary>
        public bool AcceleroMeterExist;
    }
}
