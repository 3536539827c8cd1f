/*
 * Runs a sound-level meter on a form. Start enables timer2, starts waveFile with Start2 and then
 * runs RunSound on the UI thread. RunSound polls TooLoud.TestProc, rounds each reading to 3
 * significant digits, shows it in label3, stores it in level, repaints panel1 as a colour bar and
 * tracks the maximum. timer2 reads level once a second to advance the elapsed time and the running
 * average. The loop keeps the UI alive through Application.DoEvents and ends when Stop or Exit
 * sets m_closeRequested; Exit also stops and saves the recording.
 */
using PInvokeLibrary;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime;
using System.Windows.Forms;

namespace SmartDeviceProject1
{
	public class Form1 : Form
	{
        /// <summary>
        /// Equals 20 / ln 10, so the natural log times this constant is 20·log10, the amplitude
        /// decibel scale; for example lin = 10 gives ln 10 × 8.6859 = 20.
        /// </summary>
        private const double LOG_2_DB = 8.685889638065037;
		private IContainer components = null;
        private MainMenu mainMenu1;
        private Timer timer1;
        private MenuItem menuItem2;
        private MenuItem menuItem1;
        private PictureBox pictureBox2;
        private Panel panel2;
        private Panel panel1;
        private PictureBox pictureBox1;
        private MenuItem menuItem3;
        private MenuItem menuItem4;
        private Label lblTime;
        private Timer timer2;
        private Label lblMax;
        private MenuItem menuItem6;
        private MenuItem menuItem7;
        private MenuItem menuItem5;
        private Button button1;
        private Label lbl_avag;
        private Label label3;
        /// <summary>
        /// Started by Start through Start2; only Exit stops it and saves it to disk.
        /// </summary>
        private TooLoud.WaveFile waveFile;
        /// <summary>
        /// Thin gray pen that outlines rct in the fixed-colour paint handlers below.
        /// </summary>
        private Pen p = new Pen(Color.Gray,.1F);
        private MenuItem menuItem8;
        private LinkLabel linkLabel1;
        /// <summary>
        /// Highest level seen since the form was created; Start does not reset it, so it spans all
        /// sessions.
        /// </summary>
        private double maxSound = 0;
        /// <summary>
        /// Set in the constructor; x = -1 puts the left edge just outside the control it is painted
        /// on.
        /// </summary>
        private Rectangle rct;
        /// <summary>
        /// p14_Paint fills its rectangle only when this exceeds 5.
        /// </summary>
        private int  value = 0;
        /// <summary>
        /// m, s and h are elapsed minutes, seconds and hours, advanced only by timer2_Tick and
        /// formatted into _time.
        /// </summary>
        private int m = 0;
        private int s = 0;
        private int h = 0;
        string _time = string.Empty;
        /// <summary>
        /// Latest reading, never negative or NaN. RunSound writes it; panel1_Paint_1 and
        /// timer2_Tick read it, all on the UI thread.
        /// </summary>
        private float level = 0;
        private float reading = 0;
        int cellWidth = 0;
        /// <summary>
        /// Wraps RunSound so Runthread can marshal it onto the form's thread.
        /// </summary>
        public SoundMesurinDelegate sounddelegate;
        bool contuie = false;
        int Counter = 5;
        /// <summary>
        /// avg, total and ticks hold the running mean kept by timer2_Tick. None of them is reset,
        /// so the mean covers every session since the form opened.
        /// </summary>
        double avg =0;
        double total = 0;
        int ticks = 0;
        int x2 = 0;
        /// <summary>
        /// waveFile is built before InitializeComponent. cellWidth can only be computed after
        /// InitializeComponent, because panel1 is null until then.
        /// </summary>
        public Form1()
		{
            waveFile = new TooLoud.WaveFile();
			this.InitializeComponent();
            // cellWidth sets the grid cell width of panel1 and the label spacing of panel2.
            cellWidth = panel1.Width / 20;
            // The rectangle is one fourteenth of the form's width and 20 pixels tall; a
            // 240-pixel-wide form gives 17 × 20.
            rct = new Rectangle(-1, 0, this.Width / 14, 20);
            // The delegate is bound here so Runthread can invoke it at any time after
            // construction.
            sounddelegate = new SoundMesurinDelegate(RunSound);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menus, timers and controls and wires their events. Email, SMS and Stop start
        /// disabled and are enabled by Start. The designer positions of the panels and labels are
        /// overwritten by Form1_Load and again by Form1_Paint.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.menuItem7 = new System.Windows.Forms.MenuItem();
            this.timer1 = new System.Windows.Forms.Timer();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.lblTime = new System.Windows.Forms.Label();
            this.timer2 = new System.Windows.Forms.Timer();
            this.lblMax = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.lbl_avag = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem2);
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem2
            // 
            this.menuItem2.MenuItems.Add(this.menuItem3);
            this.menuItem2.MenuItems.Add(this.menuItem4);
            this.menuItem2.MenuItems.Add(this.menuItem8);
            this.menuItem2.MenuItems.Add(this.menuItem5);
            this.menuItem2.Text = "Options";
            this.menuItem2.Click += new System.EventHandler(this.menuItem2_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Text = "Exit";
            this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Enabled = false;
            this.menuItem4.Text = "Send Email";
            this.menuItem4.Click += new System.EventHandler(this.menuItem4_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Enabled = false;
            this.menuItem8.Text = "Send SMS";
            this.menuItem8.Click += new System.EventHandler(this.menuItem8_Click);
            // 
            // menuItem5
            // 
            this.menuItem5.Text = "About";
            this.menuItem5.Click += new System.EventHandler(this.menuItem5_Click_6);
            // 
            // menuItem1
            // 
            this.menuItem1.MenuItems.Add(this.menuItem6);
            this.menuItem1.MenuItems.Add(this.menuItem7);
            this.menuItem1.Text = "Menu";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click_2);
            // 
            // menuItem6
            // 
            this.menuItem6.Text = "Start";
            this.menuItem6.Click += new System.EventHandler(this.menuItem6_Click);
            // 
            // menuItem7
            // 
            this.menuItem7.Enabled = false;
            this.menuItem7.Text = "Stop";
            this.menuItem7.Click += new System.EventHandler(this.menuItem7_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox2.Location = new System.Drawing.Point(0, 0);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(237, 11);
            this.pictureBox2.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox2_Paint);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this.panel2.Location = new System.Drawing.Point(16, 176);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(221, 26);
            this.panel2.Paint += new System.Windows.Forms.PaintEventHandler(this.panel2_Paint_1);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this.panel1.Location = new System.Drawing.Point(16, 149);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(221, 26);
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint_1);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.pictureBox1.Location = new System.Drawing.Point(0, 125);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(237, 18);
            this.pictureBox1.Paint += new System.Windows.Forms.PaintEventHandler(this.pictureBox1_Paint_2);
            // 
            // lblTime
            // 
            this.lblTime.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblTime.ForeColor = System.Drawing.Color.LightGray;
            this.lblTime.Location = new System.Drawing.Point(0, 242);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(215, 26);
            this.lblTime.ParentChanged += new System.EventHandler(this.lblTime_ParentChanged);
            // 
            // timer2
            // 
            this.timer2.Interval = 1000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            // 
            // lblMax
            // 
            this.lblMax.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lblMax.ForeColor = System.Drawing.Color.LightGray;
            this.lblMax.Location = new System.Drawing.Point(0, 216);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(215, 26);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.Location = new System.Drawing.Point(6, 256);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(10, 10);
            this.button1.TabIndex = 0;
            // 
            // lbl_avag
            // 
            this.lbl_avag.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Bold);
            this.lbl_avag.ForeColor = System.Drawing.Color.LightGray;
            this.lbl_avag.Location = new System.Drawing.Point(3, 216);
            this.lbl_avag.Name = "lbl_avag";
            this.lbl_avag.Size = new System.Drawing.Size(194, 26);
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Black;
            this.label3.Dock = System.Windows.Forms.DockStyle.Top;
            this.label3.Font = new System.Drawing.Font("Tahoma", 72F, System.Drawing.FontStyle.Regular);
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(0, 11);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(237, 114);
            this.label3.Text = "0.00";
            this.label3.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.label3.ParentChanged += new System.EventHandler(this.label3_ParentChanged);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.linkLabel1.Location = new System.Drawing.Point(0, 268);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(237, 19);
            this.linkLabel1.TabIndex = 108;
            this.linkLabel1.Text = "Portable Sound Monitor";
            this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click_1);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.linkLabel1);
            this.Controls.Add(this.lbl_avag);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.pictureBox2);
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "Form1";
            this.Text = "Sound Measuring";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
            this.Activated += new System.EventHandler(this.Form1_Activated);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.Validated += new System.EventHandler(this.Form1_Validated);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Form1_KeyDown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Rounds d to the given number of significant digits by scaling it into [0.1, 1),
        /// rounding, and scaling back. For example, d = 123.456 with 3 digits gives scale 1000,
        /// 0.123456 rounds to 0.123, and the result is 123. For d = 0, Log10 is negative infinity
        /// and the scale would be 0, so 0 is returned as it is.
        /// </summary>
        public static double SetSigFigs(double d, int digits)
        {
            if (d == 0)
                return 0;
            // Negative values take the log of -d, because Log10 of a negative number is NaN; d =
            // -0.5 gives Log10 0.5 ≈ -0.301, floor -1, plus 1 is 0, so the scale is 1 and the
            // result is -0.5.
            double scale = d >= 0
            ? Math.Pow(10, Math.Floor(Math.Log10(d)) + 1)
            : Math.Pow(10, Math.Floor(Math.Log10(-d)) + 1);

            // Math.Round here rounds midpoints to even. A -Infinity input gives scale Infinity,
            // -Infinity / Infinity is NaN, and NaN comes out, the case RunSound turns into 0.
            return scale * Math.Round(d / scale, digits);
        }
        /// <summary>
        /// Polled by RunSound after each reading. Stop and Exit set it, and Start clears it before
        /// entering the loop.
        /// </summary>
        bool m_closeRequested = false;
        private void menuItem1_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Input 1 gives 0 dB, 0 gives negative infinity, and a negative input gives NaN.
        /// </summary>
        public static double LinearToDecibels(double lin)
        {
            return Math.Log(lin) * LOG_2_DB;
        }
        private void menuItem1_Click_1(object sender, EventArgs e)
        {
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
        }
        private void menuItem2_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Each of these handlers fills rct with one fixed shade, running from dark green here
        /// through yellow to pure red in p14_Paint, and then outlines it with p.
        /// </summary>
        private void pictureBox1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(0, 102, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p2_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(0, 153, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p3_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(0, 204, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p4_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(0, 255, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p5_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(51, 255, 51)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p6_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(153, 255, 102)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p7_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(153, 255, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p8_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 255, 102)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p9_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 204, 102)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p10_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 204, 51)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p11_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 153, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p12_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 102, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p13_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 51, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void p14_Paint(object sender, PaintEventArgs e)
        {
            // The red fill depends on value, but the outline is drawn either way.
            if(value>5)
            e.Graphics.FillRectangle(new SolidBrush(Color.FromArgb(255, 0, 0)), rct);
            e.Graphics.DrawRectangle(p, rct);
        }
        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Up)
            {
            }
            if (e.KeyCode == Keys.Down)
            {
            }
            if (e.KeyCode == Keys.Left)
            {
            }
            if (e.KeyCode == Keys.Right)
            {
            }
            if (e.KeyCode == Keys.Enter)
            {
            }
        }

        private void pictureBox1_Paint_1(object sender, PaintEventArgs e)
        {

        }
        /// <summary>
        /// Stacks the meter controls below pictureBox1 with 11-pixel gaps and centres the panels
        /// with a 5-pixel left shift; a 240-wide form and 221-wide panel give x = 19 / 2 - 5 = 4 in
        /// integer math. It also sets the zeroed label texts shown before the first Start.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            panel1.Location = new Point((this.Width - panel1.Width) / 2-5, pictureBox1.Location.Y + pictureBox1.Height + 11);
            // Uses panel1.Width for panel2's x as well; both panels are 221 wide, so they line up.
            panel2.Location = new Point((this.Width - panel1.Width) / 2-5, panel1.Location.Y + panel1.Height + 11);
            lblMax.Location = new Point(0, panel2.Location.Y + panel2.Height+10);
            lblTime.Location = new Point(0, lblMax.Location.Y+lblMax.Height);
            lbl_avag.Location = new Point(0, lblTime.Location.Y + lblTime.Height);
            linkLabel1.Location = new Point(0, pictureBox2.Location.X + pictureBox2.Height);
            // Same format timer2_Tick uses, so the label does not change shape on the first tick.
            _time = "Elapsed Time: " + h.ToString() + "h " + m.ToString() + "m " + s.ToString() + "s";
            lblTime.Text = _time;
            lblMax.Text = "Max: 0.00";
            lbl_avag.Text = "Avarage: 0.00";
        }
        /// <summary>
        /// Busy loop that runs on whatever thread calls it; from Start that is the UI thread. It
        /// returns only after m_closeRequested is seen, so the caller blocks until Stop or Exit.
        /// </summary>
        void RunSound()
        {

            while (true)
            {
                // Pumps pending messages on each pass. Menu clicks, timer2 ticks and the paint
                // queued by the previous pass's Invalidate all run inside this call; without it
                // the form would freeze and the flag could never be set.
                Application.DoEvents();
                // A reading of 54.3217 becomes 54.3 here.
                reading = (float)SetSigFigs(TooLoud.TestProc(),3);
                // Negative or NaN readings, such as SetSigFigs on the -Infinity dB of silence, are
                // shown as 0.
                if (reading < 0 || float.IsNaN(reading))
                {
                    reading = 0;
                }
                label3.Text = reading.ToString();
                // level is the value panel1_Paint_1 and timer2_Tick read, so it must be set
                // before panel1 is invalidated.
                level = reading;
                // Only marks panel1 dirty; the repaint happens during the next DoEvents.
                panel1.Invalidate();
                if (maxSound < level)
                {
                    maxSound = level;
                }
                // maxSound already comes from rounded readings, so the extra rounding only fixes
                // how it is written.
                lblMax.Text = "Max: " + Convert.ToString( (float)SetSigFigs(maxSound,3));
                // The flag is tested after a full pass, so one more reading is taken and shown
                // after Stop is clicked.
                if (m_closeRequested == true)
                    break;
                
            }
            // Under Mono, DoEvents above takes the quit message that Exit posts, and the form it
            // was posted to is gone, so the program is ended here once Exit has closed the form.
            if (this.IsDisposed)
                Environment.Exit(0);
        }
        /// <summary>
        /// Invoke runs RunSound on the thread that owns the form and blocks the caller until the
        /// loop ends.
        /// </summary>
        public void Runthread()
        {
          
            this.Invoke(sounddelegate);
        }
        private void menuItem1_Click_2(object sender, EventArgs e)
        {
        }
        private void Form1_Validated(object sender, EventArgs e)
        {
        }
        private void Form1_Activated(object sender, EventArgs e)
        {
            contuie = true;
        }
        private void panel2_Paint(object sender, PaintEventArgs e)
        {
        }
        private void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// Draws a gradient one pixel column at a time whose length grows with level: blue to cyan,
        /// cyan to green, green to yellow, yellow to red, then red toward black. Each 20-unit band
        /// of level completes the earlier segments and partly fills one more. Level 0 or above 100
        /// draws only the grid.
        /// </summary>
        private void panel1_Paint_1(object sender, PaintEventArgs e)
        {
            int red = 255, green = 0, blue = 0;
            // Each full segment is about panel1.Width / 5 columns. A width of 221 gives 255 / 44 =
            // 5, so one full segment covers the values 0 to 255 in 52 columns.
            int step = 255 / (panel1.Width / 5),column = 0;
            blue = 255;
            if (level > 0 && level <= 20)
            {
                red = 0;
                green = 0;
                // Level 10 gives a limit of 128, so green runs 0, 5 … 125, which is 26 columns.
                while (green < level * 256 / 20)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    green += step;
                    column++;
                }
            }
            if (level > 20 && level <= 40)
            {
                red = 0;
                green = 0;
                while (green < 256)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    green += step;
                    column++;
                }
                // The rising loop leaves green at 260. It is reset to 255 because Color.FromArgb
                // throws for components above 255; the same holds for the other resets after full
                // loops.
                green = 255;
                blue = 255;
                // The limit is |12·(level-20) - 240|. Level 30 gives 120, so blue runs from 255
                // down to 125 in 27 columns; level 40 gives 0 and finishes the segment.
                while (blue > Math.Abs(12 * (level - 20) + 15 - 255))
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    blue -= step;
                    column++;
                }
            }
            if (level > 40 && level <= 60)
            {
                red = 0;
                green = 0;
                while (green < 256)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    green += step;
                    column++;
                }
                green = 255;
                blue = 255;
                while (blue > 0)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    blue -= step;
                    column++;
                }
                // The falling loop leaves blue at -5; it is reset to 0 before the red segment for
                // the same FromArgb range rule.
                blue = 0;
                red = 0;
                // Level 50 gives a limit of 136, so red runs 0 to 135 in 28 columns; level 60
                // reaches 256 and completes the segment.
                while (red < 12 * (level - 40) + 16)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    red += step;
                    column++;
                }
            }
            if (level > 60 && level <= 80)
            {
                red = 0;
                green = 0;
                while (green < 256)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    green += step;
                    column++;
                }
                green = 255;
                blue = 255;
                while (blue > 0)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    blue -= step;
                    column++;
                }
                blue = 0;
                red = 0;
                while (red < 256)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    red += step;
                    column++;
                }
                red = 255;
                blue = 0;
                green = 255;
                // Same limit form as the blue segment: level 70 stops green above 120, so the
                // colour ends near orange.
                while (green > Math.Abs(12 * (level - 60) + 15 - 255))
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    green -= step;
                    column++;
                }
            }
            if (level > 80 && level <= 100)
            {
                red = 0;
                green = 0;
                while (green < 256)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    green += step;
                    column++;
                }
                green = 255;
                blue = 255;
                while (blue > 0)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    blue -= step;
                    column++;
                }
                blue = 0;
                red = 0;
                while (red < 256)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    red += step;
                    column++;
                }
                red = 255;
                blue = 0;
                green = 255;
                while (green > 0)
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    green -= step;
                    column++;
                }
                green = 0;
                red = 255;
                // Level 100 gives a limit of 0, so red falls all the way toward black and the bar
                // ends dark.
                while (red > Math.Abs(12 * (level - 80) + 15 - 255))
                {
                    using (Pen pen = new Pen(Color.FromArgb(red, green, blue), 1)) e.Graphics.DrawLine(pen, column, 0, column, this.Height);
                    red -= step;
                    column++;
                }
            }
            // Grid cells are cellWidth wide, which is panel1.Width / 20, 11 pixels at the designer
            // width. 22 cells are drawn so the grid reaches past the right edge.
            using (Pen grid = new Pen(Color.DarkGray))
            for (int i = 0; i < 22; i++)
                e.Graphics.DrawRectangle(grid, i * cellWidth, 0, cellWidth, panel1.Height-1);
        }

        private void panel2_Paint_1(object sender, PaintEventArgs e)
        {
            // Scale labels 10 to 80, spaced cellWidth * 2.7 apart, which is 29.7 pixels at the
            // designer width.
            using (Font font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold))
            using (SolidBrush brush = new SolidBrush(Color.LightGray))
            for(int i=1;i<9;i++)
            e.Graphics.DrawString((i*10).ToString(), font, brush, (i-1) * cellWidth * 2.7f,0);
        }

        /// <summary>
        /// Draws a 1-pixel gray rule at y = 1 across the box as a separator; pictureBox2_Paint does
        /// the same for the top box.
        /// </summary>
        private void pictureBox1_Paint_2(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(new Pen(Color.Gray,1), 0, 1, pictureBox1.Width,1);
        }

        private void pictureBox2_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(new Pen(Color.Gray, 1), 0, 1, pictureBox2.Width, 1);
        }

        /// <summary>
        /// The flag is set first so RunSound leaves its loop on its next pass. The recording is
        /// stopped before it is saved. After Application.Exit closes the form, control returns to
        /// RunSound, which checks IsDisposed.
        /// </summary>
        private void menuItem3_Click(object sender, EventArgs e)
        {
            m_closeRequested = true;
            waveFile.Stop();
            waveFile.Save("RecordedFile.wav");
            Application.Exit();
        }

        /// <summary>
        /// Ends any tmail.exe processes first, then opens a compose form. lblMax.Text already
        /// starts with "Max: ", so the body reads "Max: 54.3 db".
        /// </summary>
        private void menuItem4_Click(object sender, EventArgs e)
        {
            KillProcess();
            Microsoft.WindowsMobile.PocketOutlook.EmailMessage email = new Microsoft.WindowsMobile.PocketOutlook.EmailMessage();
            email.BodyText = "Sound Measuring\r\n" + lblMax.Text +" db\r\n" + _time;
            Microsoft.WindowsMobile.PocketOutlook.MessagingApplication.DisplayComposeForm(email);
          

        }
        /// <summary>
        /// Lists all processes and kills each one whose ExeName equals "tmail.exe" by exact,
        /// case-sensitive comparison, so every match is ended, not just the first.
        /// </summary>
        public void KillProcess()
        {
            ToolHelpApi.ProcEntry thisApp;
            List<ToolHelpApi.ProcEntry> processes = new List<ToolHelpApi.ProcEntry>();
            ToolHelpApi.ProcessEnumerator.Enumerate(ref processes);

            for (int i = 0; i < processes.Count; i++)
            {
                thisApp = processes[i];

                if (thisApp.ExeName == "tmail.exe")
                {
                    ToolHelpApi.ProcessEnumerator.KillProcess(thisApp.ID);
                }

            }
        }
        /// <summary>
        /// Sends the current reading from label3 and the wall-clock time, not the maximum.
        /// </summary>
        private void menuItem5_Click(object sender, EventArgs e)
        {
            KillProcess();
            Microsoft.WindowsMobile.PocketOutlook.SmsMessage SMS = new Microsoft.WindowsMobile.PocketOutlook.SmsMessage();
            SMS.Body = "Sound Measuring"+"\r\nDecibel Value: " + label3.Text +"\r\n Time: "+DateTime.Now.ToLongTimeString();
            Microsoft.WindowsMobile.PocketOutlook.MessagingApplication.DisplayComposeForm(SMS);
          
           

        }

        /// <summary>
        /// Runs once per second while measuring. ticks counts them all and is never reset, so it
        /// keeps counting across Start and Stop.
        /// </summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            ticks++;
            // s, m and h are never reset, so the elapsed time keeps growing across Stop and Start.
            s++;
            // Tested after the increment: s = 59 becomes 60, which wraps to 0 and adds a minute.
            if (s % 60 == 0)
            {
                s = 0;
                m++;
            }
            // The m != 0 test is needed because m starts at 0, and 0 % 60 == 0 would otherwise add
            // an hour on every tick of the first minute.
            if (m % 60 == 0 && m != 0)
            {
                m = 0;
                h++;
            }
            _time = "Elapsed Time: " + h.ToString() + "h " + m.ToString() + "m " + s.ToString() + "s";
            // Adds the latest displayed reading to the total; avg is the total over the tick
            // count, the mean of the readings at the ticks so far, to 3 significant digits.
            total += level;
            // ticks was incremented above, so it is at least 1 here. Readings of 50 and 60 at two
            // ticks give a total of 110 and avg 55.
            avg = SetSigFigs(total / ticks, 3);
            lbl_avag.Text = "Avarage: " + avg.ToString();
            lblTime.Text = _time;
        }

        private void lblTime_ParentChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stops the loop and the clock without changing which menu items are enabled.
        /// </summary>
        private void menuItem5_Click_1(object sender, EventArgs e)
        {
            m_closeRequested = true;
            timer2.Enabled = false;
            
        }
        
        /// <summary>
        /// Menus and timer2 are set up before RunSound, because RunSound does not return until
        /// stop; anything placed after it would run only then. Disabling Start also keeps DoEvents
        /// from re-entering RunSound through a second click.
        /// </summary>
        private void menuItem6_Click(object sender, EventArgs e)
        {
            m_closeRequested = false;    
            menuItem6.Enabled = false;
            menuItem7.Enabled = true;
            menuItem8.Enabled = true;
            menuItem4.Enabled = true;
             menuItem5.Enabled = true;
             // Index 0 is the Options menu, menuItem2.
             mainMenu1.MenuItems[0].Enabled = true;
             timer2.Enabled = true;
            waveFile.Start2();
            // Blocks here; this handler returns only after Stop or Exit sets m_closeRequested.
            RunSound();
                     
        }

        /// <summary>
        /// Ends the loop and the clock but not the recording; only Exit calls waveFile.Stop. Email
        /// and SMS stay enabled.
        /// </summary>
        private void menuItem7_Click(object sender, EventArgs e)
        {
            menuItem6.Enabled = true;

            m_closeRequested = true;
            timer2.Enabled = false;
            menuItem7.Enabled = false;

        }

        private void menuItem5_Click_2(object sender, EventArgs e)
        {
        }

        private void lbl_avag_ParentChanged(object sender, EventArgs e)
        {

        }

        private void menuItem5_Click_3(object sender, EventArgs e)
        {
            waveFile.Start2();
            
        }

        private void menuItem5_Click_4(object sender, EventArgs e)
        {
           
        }

        private void menuItem5_Click_5(object sender, EventArgs e)
        {
            KillProcess();
            Microsoft.WindowsMobile.PocketOutlook.EmailMessage email = new Microsoft.WindowsMobile.PocketOutlook.EmailMessage();
            email.BodyText = "";
            Microsoft.WindowsMobile.PocketOutlook.MessagingApplication.DisplayComposeForm(email);
        }

        /// <summary>
        /// ShowDialog blocks until the dialog closes; opened during measuring, it holds RunSound
        /// inside DoEvents, so readings pause while timer2 keeps ticking.
        /// </summary>
        private void menuItem5_Click_6(object sender, EventArgs e)
        {
            About FrmAbout = new About();
            FrmAbout.ShowDialog();

        }

        private void label3_ParentChanged(object sender, EventArgs e)
        {

        }

        private void Form1_Resize(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Repeats the Form1_Load layout on every paint but without the 11-pixel gaps around the
        /// panels, so after the first paint they sit flush with pictureBox1 and each other.
        /// </summary>
        private void Form1_Paint(object sender, PaintEventArgs e)
        {
            panel1.Location = new Point((this.Width - panel1.Width) / 2 - 5, pictureBox1.Location.Y + pictureBox1.Height);
            panel2.Location = new Point((this.Width - panel1.Width) / 2 - 5, panel1.Location.Y + panel1.Height);
            lblMax.Location = new Point(0, panel2.Location.Y + panel2.Height + 10);
            lblTime.Location = new Point(0, lblMax.Location.Y + lblMax.Height);
            lbl_avag.Location = new Point(0, lblTime.Location.Y + lblTime.Height);
            linkLabel1.Location = new Point(0, pictureBox2.Location.X + pictureBox2.Height);
        }

        private void linkLabel1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("http://vendor.example/", null);
        }

        /// <summary>
        /// Sends the maximum and the elapsed time, in the same text the email uses.
        /// </summary>
        private void menuItem8_Click(object sender, EventArgs e)
        {
            KillProcess();
            Microsoft.WindowsMobile.PocketOutlook.SmsMessage SMS = new Microsoft.WindowsMobile.PocketOutlook.SmsMessage();
            SMS.Body = "Sound Measuring" + "\r\n" + lblMax.Text +" db\r\n"+_time;
            Microsoft.WindowsMobile.PocketOutlook.MessagingApplication.DisplayComposeForm(SMS);
          
        }

        private void linkLabel1_Click_1(object sender, EventArgs e)
        {
            // Mono on Unix can't shell-open a URL, so it is handed to xdg-open there.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start("xdg-open", "http://vendor.example/");
            else
              System.Diagnostics.Process.Start("http://vendor.example/", null);
        }

        /// <summary>
        /// Parameterless signature matching RunSound, used for the Invoke in Runthread.
        /// </summary>
        public delegate void SoundMesurinDelegate();
	}
}
