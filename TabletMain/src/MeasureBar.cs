/*
 * Shows a borderless, topmost bar form: an icon on the left and a horizontal level track, serving
 * the volume, HDMI or brightness item chosen by index. Load builds the PictureBox and loads icons
 * from resources. UI_Paint draws the icon and track and stores the track geometry in x1..h2, which
 * the mouse handlers use to turn a pointer X into a level. Clicking the icon toggles mute or the
 * light-sensor bit, and clicking or dragging on the track sets the volume through CoreAudioApi or
 * writes brightness to port 0x1084. While the form is visible, timer3 calls UpdateInfo to reread
 * state and repaint only on change.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;
using System.Resources;
using System.Reflection;
using Microsoft.Win32;
using System.Windows.Forms.VisualStyles;
using System.Drawing.Drawing2D;

namespace TabletMain
{
    public class MeasureBar : System.Windows.Forms.Form
    {
        /// <summary>
        /// Virtual-key codes for keybd_event; of these, only VK_VOLUME_MUTE is ever sent.
        /// </summary>
        public const byte VK_VOLUME_MUTE = 0xAD;
        public const byte VK_VOLUME_DOWN = 0xAE;
        public const byte VK_VOLUME_UP = 0xAF;
        public int index;
        public PictureBox UI;
        public int IconLengh;
        /// <summary>
        /// Current level, drawn as a fraction of MAxVolume, which UpdateInfo sets to 100 for volume
        /// and 7 for brightness.
        /// </summary>
        private int Volume = 100;    //defalut 100;
        /// <summary>
        /// Last painted values; UpdateInfo compares against these OLD fields so UI.Refresh runs
        /// only when mute, sensor state or level changed.
        /// </summary>
        private int OLDVolume = 100;    //defalut 100;
        private int MAxVolume = 100;

        /// <summary>
        /// Slots: 0 brightness, 1 volume, 2 muted, 3 automatic brightness; UI_Paint picks one by
        /// index and state.
        /// </summary>
        public System.Drawing.Image[] IconImage = new System.Drawing.Image[4];

        public System.Drawing.Brush myBrush;
        CoreAudioApi.Audio AudioDevice;
        public bool mutestatus;
        public bool OLDmutestatus;

        private bool LightSensorExist;
        private bool LightSensorEn;
        private bool OLDLightSensorEn;

        /// <summary>
        /// Outer track rectangle, recomputed on every UI_Paint.
        /// </summary>
        public int x1;
        public int y1;
        public int w1;
        public int h1;

        /// <summary>
        /// Inner fill rectangle, inset 4 px from the outer one; the mouse handlers map X over
        /// x2..x2+w2, so they use the geometry of the last paint.
        /// </summary>
        public int x2;
        public int y2;
        public int w2;
        public int h2;

        public byte Event;
        public int CountToSendQuery;
        public static int VolumeCount = 0;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer3;

        public MeasureBar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The form is created with Opacity 0, so its first showing is invisible; it is hidden at
        /// once and opacity is raised so later Show calls display it.
        /// </summary>
        private void MeasureBar_Shown(object sender, EventArgs e)
        {
            this.Hide();
            this.Opacity = 100;
        }

        private void MeasureBar_Load(object sender, EventArgs e)
        {
            // Using the same colour for BackColor and TransparencyKey makes uncovered form pixels
            // see-through, leaving only the bar image visible.
            this.BackColor = System.Drawing.Color.FromArgb(255, 192, 192);
            this.TransparencyKey = System.Drawing.Color.FromArgb(255, 192, 192);
            AudioDevice = new CoreAudioApi.Audio();
            ResourceManager rm = new ResourceManager("TabletMain.Properties.Resources", typeof(Main).Assembly);

            IconImage[0] = (Image)rm.GetObject("luminance");
            IconImage[1] = (Image)rm.GetObject("volume");
            IconImage[2] = (Image)rm.GetObject("volume_mute");
            IconImage[3] = (Image)rm.GetObject("luminance_auto");

            UI = new PictureBox();
            UI.SizeMode = PictureBoxSizeMode.Zoom;
            UI.Image = (Image)rm.GetObject("Bar2");
            // The bounds come from the Bar2 image size, so UI.Height also sets the size of the
            // square icon area used for hit tests and drawing.
            UI.SetBounds(0, 0, UI.Image.Width, UI.Image.Height);
            UI.Paint += new PaintEventHandler(UI_Paint);
            UI.MouseClick += new MouseEventHandler(UI_MouseClick);
            UI.MouseMove += new MouseEventHandler(UI_MouseMove);
            UI.MouseUp += new MouseEventHandler(UI_MouseUp);
            this.Controls.Add(UI);
            myBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Gray);
            
        }

        private void UI_MouseUp(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Drag handler for the track; only X at or right of the icon square (X &gt;= UI.Height) is
        /// handled.
        /// </summary>
        private void UI_MouseMove(object sender, MouseEventArgs e)
        {
            int i = 0;
            if (e.X >= this.UI.Height)
            {
                Main.CloseTime = 10;
                // The pointer passing over the bar keeps it open; only a drag sets the level.
                if (e.Button == MouseButtons.None)
                {
                    return;
                }
                if (e.X < this.x2)
                {
                    i = 0;
                }
                else if (e.X >= this.x2 + this.w2)
                {
                    i = this.MAxVolume;
                }
                else
                {
                    // Example: with x2 = 65, w2 = 121 and MAxVolume 100, X = 125 gives 60 * 100 /
                    // 121 = 49; X left of the track clamps to 0, past its end to the maximum.
                    i = ((e.X - this.x2) * (this.MAxVolume) / (this.w2));
                }
                switch (index)
                {
                    case (int)Bar.BAR_ITEM.BARITEM_VOLUME:
                        this.AudioDevice.SetVolume((float)i);
                        VolumeCount = 26;
                        break;
                    case (int)Bar.BAR_ITEM.BARITEM_HDMI:
                        break;
                    case (int)Bar.BAR_ITEM.BARITEM_BRIGHTNESS:
                        // While the light sensor drives brightness, dragging changes nothing.
                        if (LightSensorEn == false)
                        {
                            CountToSendQuery = 3;
                            // The level is written offset by 128, so level 3 becomes 131.
                            EcApi.bWrite_Port(0x1084, (byte)(i + 128));
                            this.TargetBrightness = i;
                            VolumeCount = 26;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// A click on the icon square toggles mute or the light sensor; a click on the track sets
        /// the level once, as a drag does.
        /// </summary>
        private void UI_MouseClick(object sender, MouseEventArgs e)
        {
            int i = 0;
            Byte A = 0x00;
            RegistryKey brightnessKey;
            // Strict bounds make the square's top and left edge pixels miss this branch.
            if (e.X > 0 && e.X < UI.Height && e.Y > 0 && e.Y < UI.Height)
            {
                Main.CloseTime = 10;
                switch (index)
                {
                    case (int)Bar.BAR_ITEM.BARITEM_VOLUME:
                        // Sends only a key-down for the mute key; the new mute state is read back
                        // later by UpdateInfo.
                        keybd_event(VK_VOLUME_MUTE, 0, 0, 0);
                        VolumeCount = 26;
                        break;
                    case (int)Bar.BAR_ITEM.BARITEM_HDMI:
                        break;
                    case (int)Bar.BAR_ITEM.BARITEM_BRIGHTNESS:
                        A = EcApi.bRead_Port(0x1085);
                        // Reads the current sensor bit (0x02) and writes its inverse, e.g. 0x02
                        // set leads to writing 0.
                        LightSensorEn = ((A & 0x02) > 0) ? true : false;
                        if (LightSensorEn)
                            EcApi.bWrite_Port(0x1085, 0);
                        else
                            EcApi.bWrite_Port(0x1085, 0x02);

                        brightnessKey = Registry.CurrentUser.OpenSubKey(@"Software\DORDANOR\Tablet\Brightness", true);
                        // Stores the new state: 0 when the sensor was on and is now turned off, 1
                        // otherwise; LightSensorEn itself keeps the old value until UpdateInfo
                        // rereads the port.
                        brightnessKey.SetValue("LightSensor", (LightSensorEn ? 0 : 1), RegistryValueKind.DWord);
                        brightnessKey.Close();
                        VolumeCount = 26;
                        break;
                }
            }
            else if (e.X >= UI.Height)
            {
                Main.CloseTime = 10;
                if (e.X < this.x2)
                {
                    i = 0;
                }
                else if (e.X >= this.x2 + this.w2)
                {
                    i = this.MAxVolume;
                }
                else
                {
                    i = ((e.X - this.x2) * (this.MAxVolume) / (this.w2));
                }
                switch (index)
                {
                    case (int)Bar.BAR_ITEM.BARITEM_VOLUME:
                        this.AudioDevice.SetVolume((float)i);
                        break;
                    case (int)Bar.BAR_ITEM.BARITEM_HDMI:
                        break;
                    case (int)Bar.BAR_ITEM.BARITEM_BRIGHTNESS:
                        
                        if (LightSensorEn == false)
                        {
                            // Unlike a drag, a click also saves the chosen level under "Value" in
                            // the registry.
                            EcApi.bWrite_Port(0x1084, (byte)(i + 128));
                            this.TargetBrightness = i;
                            brightnessKey = Registry.CurrentUser.OpenSubKey(@"Software\DORDANOR\Tablet\Brightness", true);
                            brightnessKey.SetValue("Value", i, RegistryValueKind.DWord);
                            brightnessKey.Close();
                        }
                        break;
                }
            }
        }

        public int LSensorBrightness;
        public int LastBrightness;
        public int TargetBrightness;
        /// <summary>
        /// Called by timer3 while the bar is visible; rereads the state of the current item, then
        /// repaints only if a tracked value changed.
        /// </summary>
        public void UpdateInfo()
        {
            Byte A = 0x00;

            // Reset each call so the volume item gets 100 even after the bar showed brightness.
            MAxVolume = 100;

            switch (index)
            {
                case (int)Bar.BAR_ITEM.BARITEM_VOLUME:
                    Volume = AudioDevice.GetVolume();
                    mutestatus = AudioDevice.GetMuteStatus();

                    break;
                case (int)Bar.BAR_ITEM.BARITEM_HDMI:
                    break;
                case (int)Bar.BAR_ITEM.BARITEM_BRIGHTNESS:
                    A = EcApi.bRead_Port(0x1085);
                    // Both flags derive from bit 0x02, so the sensor counts as enabled whenever
                    // that bit is set.
                    LightSensorExist = ((A & 0x02) > 0) ? true : false;
                    if (LightSensorExist)
                        LightSensorEn = ((A & 0x02) > 0) ? true : false;
                    else
                        LightSensorEn = false;

                    if (LightSensorEn)
                    {
                        MAxVolume = 7;
                        Volume = EcApi.bRead_Port(0x1083);
                        this.LSensorBrightness = Volume;
                    }
                    else
                    {
                        MAxVolume = 7;
                        // With the sensor off, LSensorBrightness is brought level with the reading
                        // from the previous call before LastBrightness takes the new reading.
                        if (this.LastBrightness != this.LSensorBrightness)
                        {
                            this.LSensorBrightness = this.LastBrightness;
                        }
                        Volume = EcApi.bRead_Port(0x1083);
                        this.LastBrightness = Volume;
                    }

                    break;
            }
            // HDMI leaves all values untouched, so it never triggers a repaint here.
            if (mutestatus != OLDmutestatus || this.LightSensorEn != this.OLDLightSensorEn || Volume != OLDVolume)
            {
                OLDmutestatus = mutestatus;
                this.OLDLightSensorEn = this.LightSensorEn;
                OLDVolume = Volume;
                UI.Refresh();
            }
        }

        private void UI_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            // With IconLengh equal to UI.Height, the centring offsets are 0 and the icon fills the
            // left square.
            IconLengh = UI.Height;
            switch (index)
            {
                case (int)Bar.BAR_ITEM.BARITEM_VOLUME:
                    g.DrawImage(IconImage[(mutestatus == true) ? 2 : 1], (UI.Height - IconLengh) / 2, (UI.Height - IconLengh) / 2, IconLengh, IconLengh);
                    break;
                default:
                    g.DrawImage(IconImage[(LightSensorEn == true) ? 3 : 0], (UI.Height - IconLengh) / 2, (UI.Height - IconLengh) / 2, IconLengh, IconLengh);
                    break;
            }

            // Example for a 210 x 51 image: x1 = 61, w1 = 129, h1 = 11, then x2 = 65, w2 = 121, h2
            // = 3.
            x1 = UI.Height + 10;
            y1 = 20;
            w1 = UI.Width - x1 - 20;
            h1 = UI.Height - y1 * 2;

            x2 = x1 + 4;
            y2 = y1 + 4;
            w2 = w1 - 8;
            h2 = h1 - 8;

            g.FillRectangle(Brushes.LightGray, x1, y1, w1, h1);
            // Fill width scales with the level: w2 = 121, Volume = 3 and MAxVolume = 7 give 363 /
            // 7 = 51 px.
            g.FillRectangle(Brushes.DarkGray, x2, y2, w2 * Volume / MAxVolume, h2);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Polling runs at the timer's default 100 ms interval but reads hardware only while the
        /// bar is shown.
        /// </summary>
        private void timer3_Tick(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                UpdateInfo();
            }
        }

        /// <summary>
        /// Win32 call that injects a keyboard event; flags 0 means a key-down.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern void keybd_event(Byte bVk, Byte bScan, Int32 dwFlags, Int32 dwExtraInfo);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// timer3 is enabled here, so it ticks from construction on, and Load and Shown are wired
        /// to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer3 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // timer3
            // 
            this.timer3.Enabled = true;
            this.timer3.Tick += new System.EventHandler(this.timer3_Tick);
            // 
            // MeasureBar
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(210, 51);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeasureBar";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "MeasureBar";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.MeasureBar_Load);
            this.Shown += new System.EventHandler(this.MeasureBar_Shown);
            this.ResumeLayout(false);
        }
    }
}
