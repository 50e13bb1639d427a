using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    public partial class FormStatusBar
    {
        private System.Windows.Forms.Timer m_outlineTimer;
        private Action m_forceRefresh;
        private volatile bool m_refreshing;
        private string m_title;
        private System.Windows.Forms.Timer m_hideSyncTimer;

        /// <summary>
        /// The bar never takes the focus from the main window when it is shown.
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public void Create()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(Create));
                return;
            }
            // a tap on the texts is a tap on the bar
            m_labelTitle.MouseUp += new MouseEventHandler(this.FormStatusBar_MouseUp);
            m_time.MouseUp += new MouseEventHandler(this.FormStatusBar_MouseUp);
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(0, 0);
            this.Show();
        }

        public void EnableNetworkForceRefresh(Action refresh)
        {
            m_forceRefresh = refresh;
        }

        /// <summary>
        /// Runs the refresh on its own thread (it waits for the network and shows dialogs); a tap
        /// while one runs is ignored.
        /// </summary>
        private void ForceNetworkRefresh()
        {
            Action refresh = m_forceRefresh;
            if (refresh == null || m_refreshing)
            {
                return;
            }
            m_refreshing = true;
            Thread thrd = new Thread(new ThreadStart(delegate()
            {
                try
                {
                    refresh();
                }
                catch (Exception)
                {
                    // an error ends this refresh only
                }
                finally
                {
                    m_refreshing = false;
                }
            }));
            thrd.IsBackground = true;
            thrd.Start();
        }

        /// <summary>
        /// The title label shows the sync texts instead of the title and the time.
        /// </summary>
        public void ShowSync()
        {
            if (this.InvokeRequired)
            {
                base.BeginInvoke(new Action(ShowSync));
                return;
            }
            if (m_hideSyncTimer != null)
            {
                m_hideSyncTimer.Dispose();
                m_hideSyncTimer = null;
            }
            if (m_title == null)
            {
                m_title = m_labelTitle.Text;
            }
            m_time.Visible = false;
            m_labelTitle.Width = m_progress.X - 22;
            m_labelTitle.Text = string.Empty;
        }

        /// <summary>
        /// The last sync text stays readable for 3 s, then the title and the time come back.
        /// </summary>
        public void HideSync()
        {
            if (this.InvokeRequired)
            {
                base.BeginInvoke(new Action(HideSync));
                return;
            }
            if (m_title == null)
            {
                return;
            }
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 3000;
            timer.Tick += delegate
            {
                timer.Dispose();
                m_hideSyncTimer = null;
                m_labelTitle.Text = m_title;
                m_labelTitle.Width = 71;
                m_time.Visible = true;
                m_title = null;
            };
            timer.Enabled = true;
            m_hideSyncTimer = timer;
        }

        /// <summary>
        /// The bar has one line: the latest text is the one shown.
        /// </summary>
        public void AppendStatusText(string text)
        {
            if (this.InvokeRequired)
            {
                base.BeginInvoke(new Action<string>(AppendStatusText), text);
                return;
            }
            m_labelTitle.Text = text;
            m_labelTitle.Refresh();
        }

        /// <summary>
        /// Draws the battery brick (15 x 9) at m_pos and the network bars left of it.
        /// Battery: -1 AC, -3 unknown, else percent. Network: 0 none, 1..100 Wi-Fi percent,
        /// -2 other link up, -1 not connected.
        /// </summary>
        sealed partial class ProgressPlayer
        {
            private const int LowBattery = 20;

            public int X
            {
                get { return m_pos.X; }
            }

            public bool SetBatteryStatus(int status)
            {
                if (m_batteryStatus == status)
                    return false;
                m_batteryStatus = status;
                return true;
            }

            public bool SetNetworkStatus(int status)
            {
                if (m_networkStatus == status)
                    return false;
                m_networkStatus = status;
                return true;
            }

            public bool SetDebugNum(int n)
            {
                if (m_debugNum == n)
                    return false;
                m_debugNum = n;
                return true;
            }

            public void Draw(Graphics g)
            {
                DrawBattery(g);
                DrawNetwork(g);
            }

            private void DrawBattery(Graphics g)
            {
                int x = m_pos.X;
                int y = m_pos.Y;
                using (SolidBrush black = new SolidBrush(Color.Black))
                {
                    g.FillRectangle(black, x, y, 15, 9);
                }
                using (Pen pen = new Pen(Color.White))
                {
                    g.DrawRectangle(pen, x, y, 12, 8);
                    g.DrawRectangle(pen, x + 12, y + 2, 2, 4);
                }
                int fill;
                Color color;
                if (m_batteryStatus == -1)
                {
                    fill = 11;
                    color = Color.Yellow;
                }
                else if (m_batteryStatus < 0)
                {
                    return;
                }
                else
                {
                    fill = (Math.Min(m_batteryStatus, 100) * 11 + 99) / 100;
                    color = (m_batteryStatus <= LowBattery) ? Color.Red : Color.Lime;
                }
                using (SolidBrush brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, x + 1, y + 1, fill, 7);
                }
            }

            private void DrawNetwork(Graphics g)
            {
                int x = m_pos.X - 19;
                using (SolidBrush black = new SolidBrush(Color.Black))
                {
                    g.FillRectangle(black, x, 1, 15, 13);
                }
                if (m_networkStatus == 0)
                {
                    return;
                }
                int bars = 4;
                Color color = Color.White;
                if (m_networkStatus > 0)
                {
                    bars = (Math.Min(m_networkStatus, 100) + 24) / 25;
                    color = Color.Lime;
                }
                using (Pen pen = new Pen(Color.Gray))
                using (SolidBrush brush = new SolidBrush(color))
                {
                    for (int i = 0; i < 4; i++)
                    {
                        int h = 3 + i * 3;
                        Rectangle bar = new Rectangle(x + i * 4, 13 - h, 3, h);
                        if (m_networkStatus != -1 && i < bars)
                            g.FillRectangle(brush, bar);
                        else
                            g.DrawRectangle(pen, bar.X, bar.Y, bar.Width - 1, bar.Height - 1);
                    }
                }
            }
        }

        /// <summary>
        /// The loading outline: a frame m_dynamicWidth wide around the battery brick, m_sp pixels
        /// from the right edge. SetEffect draws it in the start colour; Step fades it towards the
        /// end colour every m_period ticks and clears it after the last step.
        /// </summary>
        sealed partial class Outline
        {
            private int m_ticks;

            private Rectangle Frame
            {
                get { return new Rectangle(240 - m_sp + 1, 0, m_dynamicWidth, 14); }
            }

            public void SetEffect(Graphics g)
            {
                m_curVal = m_minVal;
                m_ticks = 0;
                Seted = true;
                Over = false;
                DrawFrame(g, m_startColor);
            }

            public void Step(Graphics g)
            {
                if (++m_ticks < m_period)
                {
                    return;
                }
                m_ticks = 0;
                m_curVal += m_step;
                if (m_curVal >= m_maxVal)
                {
                    Rectangle clear = Frame;
                    clear.Inflate(m_clearBrickPosAppendWith, m_clearBrickPosAppendWith);
                    m_brush.Color = m_endColor;
                    g.FillRectangle(m_brush, clear);
                    Over = true;
                    return;
                }
                int n = m_curVal - m_minVal;
                Color c = Color.FromArgb(Clamp(m_startColor.R + m_stepR * n),
                    Clamp(m_startColor.G + m_stepG * n), Clamp(m_startColor.B + m_stepB * n));
                DrawFrame(g, c);
            }

            private void DrawFrame(Graphics g, Color c)
            {
                using (Pen pen = new Pen(c))
                {
                    Rectangle r = Frame;
                    g.DrawRectangle(pen, r);
                }
            }

            private static int Clamp(int v)
            {
                return Math.Max(0, Math.Min(255, v));
            }
        }
    }
}
