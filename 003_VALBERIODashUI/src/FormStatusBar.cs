/*
 * Implements a 240×15 borderless status bar holding a title label, a clock label and a small
 * progress graphic, with a colour-fading outline effect shown while something loads. Init must run
 * first: it sets the title, creates a Graphics for the form, and builds the ProgressPlayer and
 * Outline before starting the outline timer. LoadState and StartTimer toggle m_lastLoadingState,
 * which the 25 ms timer reads on each tick. While loading, each tick sets the effect; afterwards
 * it steps the outline until Over. Then it disposes the timer and calls LoadingDone. Calls from
 * other threads are marshalled onto the UI thread before touching controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using VALBERIO.Common;
using k = global::AMLD;

namespace VALBERIO.DashUI
{
    public partial class FormStatusBar : global::System.Windows.Forms.Form, IBase, IControl, IStatusBar
    {
        private ProgressPlayer m_progress;
        private Outline m_outline;
        /// <summary>
        /// Created in Init by CreateGraphics so timer ticks can draw directly onto the form outside
        /// OnPaint; released in Dispose.
        /// </summary>
        private Graphics m_graphicsPer10ms;
        private System.Drawing.Font smallBrickFontTable;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label m_labelTitle;
        private System.Windows.Forms.Label m_time;
        /// <summary>
        /// Read by every timer tick; true keeps re-setting the outline effect, false lets it start
        /// stepping toward Over.
        /// </summary>
        private bool m_lastLoadingState = true;
        
        public FormStatusBar()
        {
            this.InitializeComponent();
            // One Bold 8-point font is shared by both labels, so the form owns it and disposes it
            // once in Dispose.
            this.smallBrickFontTable = new global::System.Drawing.Font(k.bd(-2061150871), 8f, FontStyle.Bold);
            this.m_time.Font = smallBrickFontTable;
            this.m_labelTitle.Font = smallBrickFontTable;
        }

        public bool IsFocused { get { return this.Focused; } }

        private Action m_showSip = null;
        public Action ShowSip
        {
            get { return m_showSip; }
            set { m_showSip = value; }
        }

        private Action m_statusBarFocused = null;
        public Action StatusBarFocused
        {
            get { return m_statusBarFocused; }
            set { m_statusBarFocused = value; }
        }

        private Action m_loadingDone;
        public Action LoadingDone
        {
            get { return m_loadingDone; }
            set { m_loadingDone = value; }
        }

        /// <summary>
        /// The closed handler is attached to the form's Closed event; an empty or null acronym
        /// keeps the default title, otherwise a suffix is appended to it.
        /// </summary>
        public void Init(string acronym, EventHandler closed)
        {
            this.Closed += closed;
            if (string.IsNullOrEmpty(acronym))
            {
                m_labelTitle.Text = k.bd(-2061151055);
            }
            else
            {
                m_labelTitle.Text = acronym + k.bd(-2061150876);
            }

            // Calling Init twice adds another Closed handler.
            m_graphicsPer10ms = this.CreateGraphics();

            // init progress player
            m_progress = new ProgressPlayer(new global::System.Drawing.Point(224, 3));

            this.InitOutlineEffect();

            // Must come after InitOutlineEffect, because StartTimer writes m_outline.Seted
            // straight away.
            StartTimer(true);
        }


        /// <summary>
        /// Safe to call from any thread: the synchronous Invoke re-enters on the UI thread, and
        /// only that pass clears the loading flag and closes the form.
        /// </summary>
        public void Destroy()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(Destroy));
                return;
            }
            StartTimer(false);
            this.Close();
        }

        private void InitOutlineEffect()
        {
            int minVal = 0;
            int maxVal = 13;
            int sp = 20;
            int period = 2;
            int sleep = 20;
            int step = 1;
            int width = 18;
            Color startColor = Color.Red;
            Color endColor = Color.Black;

            // Fades from red to black across a width of 18, stepping 1 per call over the range 0
            // to 13.
            m_outline = new Outline(minVal, maxVal, sp, period, sleep, startColor, endColor, step, width);
        }

        /// <summary>
        /// One outline timer at a time; the tick that finds the outline finished disables and
        /// disposes it.
        /// </summary>
        private void StartTimer(bool start)
        {
            if (start)
            {
                m_lastLoadingState = true;
                // the effect is set again even if loading ends before the next tick
                m_outline.Seted = false;
                // A timer that is already running keeps running with the reset flags, so repeated
                // loading starts never stack ticks.
                if (m_outlineTimer != null)
                {
                    return;
                }
                // A Windows Forms timer raises Tick on the UI thread, so the tick handler can draw
                // and resize the form without Invoke.
                Timer timer = new Timer();
                timer.Tick += new global::System.EventHandler(this.timerForOutlineMv_Tick);
                timer.Interval = 25;
                timer.Enabled = true;
                m_outlineTimer = timer;
            }
            else
            {
                m_lastLoadingState = false;
            }
        }

        /// <summary>
        /// Left empty so the background is not erased separately; OnPaint clears to black itself,
        /// which avoids a double paint.
        /// </summary>
        protected override void OnPaintBackground(global::System.Windows.Forms.PaintEventArgs e)
        {
        }

        protected override void OnPaint(global::System.Windows.Forms.PaintEventArgs e)
        {
            e.Graphics.Clear(Color.Black);
            m_progress.Draw(e.Graphics);
        }

        /// <summary>
        /// Each tick is in one of three phases: while loading (or before the effect is set) it sets
        /// the effect; after loading it steps the outline and redraws the progress graphic; once
        /// the outline is Over it tears the timer down.
        /// </summary>
        private void timerForOutlineMv_Tick(object sender, global::System.EventArgs e)
        {
            // Holds the bar at 15 pixels on every tick, even if something else resizes it.
            if (this.Height != 15)
            {
                this.Height = 15;
            }

            if (m_lastLoadingState || !m_outline.Seted)
            {
                m_outline.SetEffect(m_graphicsPer10ms);
                return;
            }
            if (!m_outline.Over)
            {
                m_outline.Step(m_graphicsPer10ms);
                m_progress.Draw(m_graphicsPer10ms);
                return;
            }
            // The timer's sender is disposed and m_outlineTimer cleared, so the next
            // StartTimer(true) creates a fresh timer.
            var timer = sender as System.Windows.Forms.Timer;
            timer.Enabled = false;
            timer.Dispose();
            m_outlineTimer = null;
            this.LoadingDone.Invoke();
        }

        /// <summary>
        /// BeginInvoke queues the update without blocking the caller; Refresh then repaints the
        /// whole bar at once, not just the clock label.
        /// </summary>
        public void RefreshStatus(global::System.DateTime time)
        {
            if (this.InvokeRequired)
            {
                base.BeginInvoke(new Action<global::System.DateTime>(RefreshStatus), time);
                return;
            }
            m_time.Text = time.ToShortTimeString();
            this.Refresh();
        }

        /// <summary>
        /// Marshalled asynchronously like RefreshStatus. true restarts the outline effect; false
        /// only clears the flag and leaves the running timer to finish.
        /// </summary>
        public void LoadState(bool loading)
        {
            if (this.InvokeRequired)
            {
                base.BeginInvoke(new Action<bool>(LoadState), loading);
                return;
            }
            m_lastLoadingState = loading;
            StartTimer(loading);
        }

        private void FormStatusBar_MouseUp(object sender, MouseEventArgs e)
        {
            int mouseX = MousePosition.X;
            int range = 5;
            int imgWidth = 15;
            int smallBrickLeftPos = m_progress.X;
            int smallBrickRightPos = smallBrickLeftPos + imgWidth;
            // The hit zone is the 15-pixel brick plus 5 pixels each side, with exclusive bounds.
            // For X = 224, a release at 219 < x < 244 calls ShowSip; anything else calls
            // ForceNetworkRefresh.
            if (mouseX > smallBrickLeftPos - range && mouseX < smallBrickRightPos + range)
            {
                ShowSip.Invoke();
            }
            else
            {
                ForceNetworkRefresh();
            }
        }

        private void FormStatusBar_GotFocus(object sender, global::System.EventArgs e)
        {
            StatusBarFocused.Invoke();
        }

        public bool SetBatteryStatus(int status)
        {
            return m_progress.SetBatteryStatus(status);
        }

        public bool SetNetworkStatus(int status)
        {
            return m_progress.SetNetworkStatus(status);
        }

        public bool SetDebugNum(int n)
        {
            return m_progress.SetDebugNum(n);
        }

        /// <summary>
        /// The designer components and the base form are disposed first, then the bar's own timer,
        /// Graphics and font.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            if (disposing)
            {
                // a running outline stops with the bar; its graphics and font go with it
                if (m_outlineTimer != null)
                {
                    m_outlineTimer.Dispose();
                    m_outlineTimer = null;
                }
                if (m_graphicsPer10ms != null)
                {
                    m_graphicsPer10ms.Dispose();
                }
                smallBrickFontTable.Dispose();
            }
        }

        /// <summary>
        /// Designer-style layout: a 240×15 black borderless form with no control box. The title
        /// label sits at (3,0) and the right-aligned clock at (86,0). MouseUp and GotFocus are
        /// wired here.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_labelTitle = new System.Windows.Forms.Label();
            this.m_time = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // m_labelTitle
            // 
            this.m_labelTitle.ForeColor = System.Drawing.Color.White;
            this.m_labelTitle.Location = new System.Drawing.Point(3, 0);
            this.m_labelTitle.Name = k.bd(-2061150643);
            this.m_labelTitle.Size = new System.Drawing.Size(71, 13);
            this.m_labelTitle.Text = k.bd(-2061151055);
            // 
            // m_time
            // 
            this.m_time.ForeColor = System.Drawing.Color.White;
            this.m_time.Location = new System.Drawing.Point(86, 0);
            this.m_time.Name = k.bd(-2061150857);
            this.m_time.Size = new System.Drawing.Size(63, 13);
            this.m_time.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // FormStatusBar
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(240, 15);
            this.ControlBox = false;
            this.Controls.Add(this.m_labelTitle);
            this.Controls.Add(this.m_time);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = k.bd(-2061150911);
            this.Text = k.bd(-2061150911);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormStatusBar_MouseUp);
            this.GotFocus += new System.EventHandler(this.FormStatusBar_GotFocus);
            this.ResumeLayout(false);
        }

        sealed partial class ProgressPlayer
        {
            /// <summary>
            /// Keeps the drawing position of the progress graphic together with the last battery,
            /// network and debug values passed in through the bar's Set methods.
            /// </summary>
            private Point m_pos;
            private int m_batteryStatus;
            private int m_networkStatus;
            private int m_debugNum;
            
            public ProgressPlayer(Point pos)
            {
                m_pos = pos;
            }
        }

        sealed partial class Outline
        {
            private readonly Color m_startColor;
            private readonly Color m_endColor;

            private readonly int m_minVal;
            private readonly int m_maxVal;
            private readonly int m_sp;
            private readonly int m_period;
            private readonly int m_sleep;
            private readonly int m_step;
            private readonly int m_dynamicWidth;

            private readonly int m_stepR;
            private readonly int m_stepG;
            private readonly int m_stepB;

            /// <summary>
            /// Both start true, so ticks before StartTimer(true) clears Seted go to the set-effect
            /// branch.
            /// </summary>
            public bool Seted = true;
            public bool Over = true;

            private int m_curVal;
            private SolidBrush m_brush = new SolidBrush(Color.Black);
            private int m_clearBrickPosAppendWith = 1;

            public Outline(int minVal, int maxVal, int sp, int period, int sleep, Color startColor, Color endColor, int step, int width)
            {
                m_curVal = minVal;
                m_step = step;
                m_dynamicWidth = width;

                m_minVal = minVal;
                m_maxVal = maxVal;
                m_startColor = startColor;
                m_endColor = endColor;
                m_sp = sp;
                m_period = period;
                m_sleep = sleep;

                // Integer division truncates toward zero. From red (255,0,0) to black over width
                // 18, m_stepR = (0 − 255) / 18 = −14, and the G and B steps are 0.
                m_stepR = (m_endColor.R - m_startColor.R) / m_dynamicWidth;
                m_stepG = (m_endColor.G - m_startColor.G) / m_dynamicWidth;
                m_stepB = (m_endColor.B - m_startColor.B) / m_dynamicWidth;
            }
        }
    }
}
