// Stand-in for the CE shell notification that asks for AC power when the battery is critical:
// Call shows a small window under the status bar, CalledByArg takes it away.
using System;
using System.Drawing;
using System.Windows.Forms;
using VALBERIO.Dashboard;

namespace VALBERIO.WinCE
{
    public class ACPowerNotification
    {
        private Form m_form;
        private volatile bool m_shown;

        public bool Shown
        {
            get { return m_shown; }
        }

        public void Call()
        {
            m_shown = true;
            OnUIThread(delegate()
            {
                m_form = new NotificationForm(Lang.Get("BatteryCritical"));
                m_form.Show();
            });
        }

        public void CalledByArg()
        {
            m_shown = false;
            OnUIThread(delegate()
            {
                if (m_form != null)
                {
                    m_form.Close();
                    m_form = null;
                }
            });
        }

        private static void OnUIThread(Action a)
        {
            Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            if (owner != null && owner.InvokeRequired)
                owner.BeginInvoke(a);
            else
                a();
        }

        private sealed class NotificationForm : Form
        {
            public NotificationForm(string text)
            {
                FormBorderStyle = FormBorderStyle.None;
                StartPosition = FormStartPosition.Manual;
                ShowInTaskbar = false;
                TopMost = true;
                BackColor = Color.DarkRed;
                Bounds = new Rectangle(0, 15, 240, 30);
                Label label = new Label();
                label.ForeColor = Color.White;
                label.Text = text;
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Dock = DockStyle.Fill;
                Controls.Add(label);
            }

            protected override bool ShowWithoutActivation
            {
                get { return true; }
            }
        }
    }
}
