namespace TabletMain
{
    partial class Main
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.UpTime = new System.Windows.Forms.Timer(this.components);
            this.DownTime = new System.Windows.Forms.Timer(this.components);
            this.CloseTimer = new System.Windows.Forms.Timer(this.components);
            this.TabletNotify = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.joystickConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MainTimer = new System.Windows.Forms.Timer(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.OTP = new System.Windows.Forms.Timer(this.components);
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // UpTime
            // 
            this.UpTime.Interval = 10;
            this.UpTime.Tick += new System.EventHandler(this.UpTime_Tick);
            // 
            // DownTime
            // 
            this.DownTime.Interval = 40;
            this.DownTime.Tick += new System.EventHandler(this.DownTime_Tick);
            // 
            // CloseTimer
            // 
            this.CloseTimer.Enabled = true;
            this.CloseTimer.Interval = 500;
            this.CloseTimer.Tick += new System.EventHandler(this.CloseTimer_Tick);
            // 
            // TabletNotify
            // 
            this.TabletNotify.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.TabletNotify.BalloonTipText = "Funaction Key";
            this.TabletNotify.BalloonTipTitle = "Tablet PC";
            this.TabletNotify.Text = "Tablet PC Function";
            this.TabletNotify.Visible = true;
            this.TabletNotify.Click += new System.EventHandler(this.TabletNotify_Click);
            this.TabletNotify.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TabletNotify_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.joystickConfigurationToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(221, 26);
            // 
            // joystickConfigurationToolStripMenuItem
            // 
            this.joystickConfigurationToolStripMenuItem.Name = "joystickConfigurationToolStripMenuItem";
            this.joystickConfigurationToolStripMenuItem.Size = new System.Drawing.Size(220, 22);
            this.joystickConfigurationToolStripMenuItem.Text = "GS & Joystick configuration";
            // 
            // MainTimer
            // 
            this.MainTimer.Tick += new System.EventHandler(this.MainTimer_Tick);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timer2
            // 
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // OTP
            // 
            this.OTP.Interval = 1000;
            // 
            // Main
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(18, 13);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Main";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "FnKeyTablet";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            this.Shown += new System.EventHandler(this.Main_Shown);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Main_KeyDown);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Main_KeyUp);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Timer UpTime;
        private System.Windows.Forms.Timer DownTime;
        private System.Windows.Forms.Timer CloseTimer;
        private System.Windows.Forms.NotifyIcon TabletNotify;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem joystickConfigurationToolStripMenuItem;
        private System.Windows.Forms.Timer MainTimer;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Timer timer2;
        private System.Windows.Forms.Timer OTP;
    }
}
