using System;
using System.Drawing;
using System.Windows.Forms;

namespace TabletMain
{
    public class Selector : Form
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the top and bottom frame pieces; Selector_Load stacks the item rows between them.
        /// </summary>
        public PictureBox[] frame = new PictureBox[2];
        /// <summary>
        /// One row per entry, named "I0", "I1", and so on, so that the click and paint handlers can
        /// recover the index from the name.
        /// </summary>
        public PictureBox[] Item = new PictureBox[3];
        /// <summary>
        /// Exist[i] decides whether row i is shown and adds to the form's height. Act[i] holds its
        /// on/off state, and ItemName[i] holds its label.
        /// </summary>
        public bool[] Exist = new bool[4];
        public bool[] Act = new bool[4];
        public string[] ItemName = new string[4];
        /// <summary>
        /// Running total of the height of the stacked pieces. After layout it equals the form's
        /// height.
        /// </summary>
        public int Dheight; ////current Height 
        /// <summary>
        /// The form's bottom edge is placed 5 px above this value, so it must be set before Load or
        /// Updateinformation runs.
        /// </summary>
        public int MaxHeidgt; ////max Height

        public Selector() { InitializeComponent(); }

        private void Selector_Shown(object sender, EventArgs e)
        {
            // The designer sets Opacity to 0, so the first show is invisible. The form then hides
            // itself and raises Opacity so that later Show calls are visible.
            this.Hide();
            this.Opacity = 100;

        }

        private void Selector_Load(object sender, EventArgs e)
        {
            this.BackColor = Color.FromArgb(255, 192, 192);
            // Using the same colour for the background and the transparency key makes the bare
            // form area see-through, so only the frame images appear.
            this.TransparencyKey = Color.FromArgb(255, 192, 192);
            
            System.Resources.ResourceManager resManager = new System.Resources.ResourceManager("TabletMain.Properties.Resources", typeof(TabletMain.Main).Assembly);
       
            Dheight=0;
            frame[0] = new PictureBox();
            frame[0].Image = (Image)resManager.GetObject("frame_top");
            frame[0].SizeMode = PictureBoxSizeMode.Zoom;
            frame[0].SetBounds(0, Dheight, frame[0].Image.Width, frame[0].Image.Height);
            // Each piece is placed at the current Dheight, which then grows by that piece's
            // height, so the pieces stack top to bottom with no gaps.
            Dheight += frame[0].Image.Height;
            this.Controls.Add(frame[0]);

            for (int i = 0; i < Item.Length; i++)
            {

                Item[i] = new PictureBox();
                Item[i].Image = (Image)resManager.GetObject("frame_mid");
                Item[i].SizeMode = PictureBoxSizeMode.Zoom;
                Item[i].Paint += new PaintEventHandler(Item_Paint);
                Item[i].SetBounds(0, Dheight, Item[i].Image.Width, Item[i].Image.Height);
                Item[i].Name = "I" + i.ToString();
                Item[i].Click += new EventHandler(Item_Click);
                this.Controls.Add(Item[i]);

                // Hidden rows add no height, so the rows that follow move up into their place.
                if (Exist[i])
                {
                    Dheight += Item[i].Height;
                }
                else
                {
                    Item[i].Hide();
                }
            
            }
      

            frame[1] = new PictureBox();
            frame[1].Image = (Image)resManager.GetObject("frame_botton");
            frame[1].SizeMode = PictureBoxSizeMode.Zoom;
            frame[1].SetBounds(0, Dheight, frame[1].Image.Width, frame[1].Image.Height);
            Dheight += frame[1].Image.Height;
            this.Controls.Add(frame[1]);


            // Centres the form horizontally on the primary screen and places its bottom 5 px above
            // MaxHeidgt. For example, MaxHeidgt 800 and Dheight 200 give a top of 595.
            this.SetBounds(
            (Screen.PrimaryScreen.Bounds.Width - frame[0].Width) / 2,
                           MaxHeidgt - Dheight - 5,
                           frame[0].Width,
                           Dheight);

        }

        private void Frame_Top_Pain(object sender, PaintEventArgs e)
        {

            Graphics g = e.Graphics;
            string txt = "Wireless Selector";

            Brush b = new SolidBrush(Color.White);
            SizeF sz;
            Font font;
            int i = 1;
            // Grows the point size from 1 until the measured height exceeds 30. Because i is
            // incremented before the test, i - 1 is the first size taller than 30.
            do
            {
                font = new Font("Calibri", i, FontStyle.Bold);
                sz = g.MeasureString(txt, font);
                font.Dispose();
                i++;
            } while (sz.Height <= 30);

            font = new Font("Calibri", i - 1, FontStyle.Bold);
            sz = g.MeasureString(txt, font);
            g.DrawString(txt, font, b, 10, (((PictureBox)sender).Height - sz.Height) / 2);
            font.Dispose();
            b.Dispose();

        }
        private void SetToEC()
        {
            byte tempart = 0;

            if (Main.SAR_Active )
            {
                tempart = 1;           
            }
            else
            {
                tempart = 2;
            }
        }
        private void SaveReg()
        {
            Microsoft.Win32.RegistryKey mykey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("Software"+@"\"+"DORDANOR"+@"\"+"Tablet"+@"\"+"RF",true);

            // Bit 3 is always set. Act[0], Act[1], Act[2] and Act[3] add bits 5, 7, 6 and 4. For
            // example, only Act[0] on gives 0x28, and all on gives 0xF8.
            byte actMask = (byte)(((Act[0]==true)?((1 << 5) | (1 << 3)):(1 << 3)) |
                                  ((Act[1]==true)?((1 << 7) | (1 << 3)):(1 << 3)) |
                                  ((Act[2]==true)?((1 << 6) | (1 << 3)):(1 << 3)) |
                                  ((Act[3]==true)?((1 << 4) | (1 << 3)):(1 << 3)));

             EcApi.bWrite_Port(0x1082, actMask);
             // The port is written even when the registry key cannot be opened. The stored value
             // is skipped only in that case.
             if (mykey != null)
             {
                 mykey.SetValue("ACT", actMask, Microsoft.Win32.RegistryValueKind.DWord);
                 mykey.Close();
             }

        }

        private void Item_Click(object sender, EventArgs e)
        {
            // Only one toggle is handled while SelectorReady is true. It is cleared at the end, so
            // further clicks are ignored until something else sets it again.
            if (Main.SelectorReady)
            {
                Main.CloseTime = 10;
                string name=((PictureBox)sender).Name;
                // Trimming 'I' from a name such as "I2" leaves "2", which is parsed as decimal
                // index 2.
                byte index = Convert.ToByte(name.Trim("I".ToCharArray()), 10);
                // Flips the state, then repaints, writes to the port and saves to the registry
                // with the new value.
                Act[index] = (Act[index] == true) ? false : true;
                UpdateItem(index);
                Item[index].Refresh();
                SetToEC(); SaveReg();
                Main.SelectorReady = false;
            }
        }

        private void Item_Paint(object sender, PaintEventArgs e)
        {
            string name = ((PictureBox)sender).Name;
            byte index = Convert.ToByte(name.Trim("I".ToCharArray()), 10);
            Graphics g = e.Graphics;
            SizeF sz;
            Font font;
            Brush b;
            string txt_onoff = "";

            // An active row gets a dark gray bar inset 16 px from each side and 2 px from top and
            // bottom, with white text. An inactive row keeps the plain image with gray text.
            if (Act[index] == true)
            {
                txt_onoff = "On";
                b = new SolidBrush(Color.White);
                g.FillRectangle(Brushes.DarkGray,
                                 16,//x,
                                 2,//y,
                                 ((PictureBox)sender).Width - 16-16,//width,
                                 ((PictureBox)sender).Height - 4);//height);
            }
            else
            {
                txt_onoff = "Off";
                b = new SolidBrush(Color.Gray);
            }

            int i = 1;
            do
            {
                font = new Font("Calibri", i, FontStyle.Bold);
                sz = g.MeasureString(ItemName[index], font);
                font.Dispose();
                i++;
            } while (sz.Height <= ((PictureBox)sender).Height - 1);

            font = new Font("Calibri", i - 1, FontStyle.Bold);
            sz = g.MeasureString(ItemName[index], font);
            // The label is drawn 20 px from the left. The On/Off text reuses the same font and is
            // right-aligned 17 px from the right edge.
            g.DrawString(ItemName[index], font, b, 20, (Item[index].Height - sz.Height) / 2);


            sz = g.MeasureString(txt_onoff, font);
            g.DrawString(txt_onoff, font, b, Item[index].Width - 17 - (sz.Width), (Item[index].Height  - sz.Height) / 2);
            font.Dispose();
            b.Dispose();
        }
        /// <summary>
        /// The index is not used; the whole form is repainted.
        /// </summary>
        public void UpdateItem(int index) { this.Refresh(); }
        /// <summary>
        /// Re-runs the stacking layout after Exist changes. It relies on Selector_Load having
        /// created the frame and item boxes, and shows rows that Load had hidden.
        /// </summary>
        public void Updateinformation()
        {
            Dheight = 0;
            Dheight +=frame[0].Height;
            for (int i = 0; i < Item.Length; i++)
            {
                if (Exist[i])
                {
                    Item[i].SetBounds(0, Dheight, Item[i].Image.Width, Item[i].Image.Height);
                    Item[i].Show();
                    Dheight += Item[i].Height;
                }
                else
                {
                    Item[i].Hide();
                }
            }
            frame[1].SetBounds(0, Dheight, frame[1].Image.Width, frame[1].Image.Height);
            Dheight += frame[1].Height;
            this.SetBounds(
            (Screen.PrimaryScreen.Bounds.Width - frame[0].Width) / 2,
                           MaxHeidgt - Dheight - 5,
                           frame[0].Width,
                           Dheight);
            this.Refresh();
        }

        private void Selector_Paint(object sender, PaintEventArgs e)
        {
        }

        #region Windows 窗體設計工具產生的程式碼

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer's container is disposed here. The PictureBoxes are in Controls,
            // which the base Form disposes.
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
            this.SuspendLayout();
            // 
            // Selector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(247, 125);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Selector";
            this.Opacity = 0D;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Selector";
            this.TopMost = true;

            this.Load += new System.EventHandler(this.Selector_Load);
            this.Shown += new System.EventHandler(this.Selector_Shown);
            this.Paint += new PaintEventHandler(this.Selector_Paint);

            this.ResumeLayout(false);

        }

        #endregion
        #endregion

    }
}
