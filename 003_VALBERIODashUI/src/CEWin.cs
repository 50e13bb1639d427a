// The CE shell calls here (task bar, soft input panel, cursor, touch calibration, setting the
// system clock) are stand-ins: there is no CE shell on this host, they do nothing. The list and
// date input boxes are real dialogs.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    public static class CEWin
    {
        /// <summary>Shows or hides the CE task bar (stand-in: nothing to do).</summary>
        public static void TaskBar(bool show)
        {
        }

        /// <summary>Opens the soft input panel (stand-in: nothing to do).</summary>
        public static void StartSip()
        {
        }

        /// <summary>Closes the soft input panel (stand-in: nothing to do).</summary>
        public static void HideSip()
        {
        }

        /// <summary>Shows the cursor for a dialog (stand-in: nothing to do).</summary>
        public static void CursorUp()
        {
        }

        /// <summary>Hides the cursor again (stand-in: nothing to do).</summary>
        public static void CursorDown()
        {
        }

        /// <summary>Moves the soft input panel out of the bar's way (stand-in: nothing to do).</summary>
        public static void MoveSipWindow()
        {
        }

        /// <summary>SipShowIM: 1 shows, 0 hides the input panel (stand-in: nothing to do).</summary>
        public static void SipShowIM(byte show)
        {
        }

        /// <summary>Runs the touch screen calibration (stand-in: nothing to do).</summary>
        public static void TouchCalibrate()
        {
        }

        /// <summary>
        /// Modal list box: returns the chosen option, or null with canceled set when the user
        /// cancels. Callable from any thread: it runs on the UI thread of the open windows.
        /// </summary>
        public static string ShowInputBoxList(string title, string prompt, string[] opts, ref bool canceled)
        {
            Form owner = UIOwner();
            if (owner != null)
            {
                bool c = canceled;
                string ret = (string)owner.Invoke(new Func<string>(delegate() { return ShowInputBoxList(title, prompt, opts, ref c); }));
                canceled = c;
                return ret;
            }
            ListBox list = new ListBox();
            list.Items.AddRange(opts);
            if (opts.Length > 0)
                list.SelectedIndex = 0;
            using (Form box = CreateBox(title, prompt, list, 150))
            {
                list.DoubleClick += delegate { box.DialogResult = DialogResult.OK; };
                if (box.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
                {
                    canceled = true;
                    return null;
                }
                return opts[list.SelectedIndex];
            }
        }

        /// <summary>
        /// Modal date and time box, preset to now: returns the chosen time, or null when the user
        /// cancels. Setting the device clock to it is a CE call (stand-in: not done on this host).
        /// </summary>
        public static DateTime? ShowInputBoxDate(string title)
        {
            Form owner = UIOwner();
            if (owner != null)
            {
                return (DateTime?)owner.Invoke(new Func<DateTime?>(delegate() { return ShowInputBoxDate(title); }));
            }
            DateTimePicker picker = new DateTimePicker();
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = "yyyy-MM-dd HH:mm";
            picker.Value = DateTime.Now;
            using (Form box = CreateBox(title, title, picker, 24))
            {
                if (box.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }
                return picker.Value;
            }
        }

        private static Form CreateBox(string title, string prompt, Control input, int inputHeight)
        {
            Form box = new Form();
            box.Text = title;
            box.FormBorderStyle = FormBorderStyle.FixedDialog;
            box.StartPosition = FormStartPosition.CenterScreen;
            box.ControlBox = false;
            box.ShowInTaskbar = false;
            box.ClientSize = new Size(220, inputHeight + 70);

            Label label = new Label();
            label.Text = prompt;
            label.SetBounds(5, 5, 210, 18);
            input.SetBounds(5, 25, 210, inputHeight);

            Button ok = new Button();
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(35, inputHeight + 35, 70, 25);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(115, inputHeight + 35, 70, 25);

            box.Controls.AddRange(new Control[] { label, input, ok, cancel });
            box.AcceptButton = ok;
            box.CancelButton = cancel;
            return box;
        }

        /// <summary>
        /// The first open window when the caller is not on its thread (the UI thread), else null.
        /// </summary>
        private static Form UIOwner()
        {
            Form owner = Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null;
            return (owner != null && owner.InvokeRequired) ? owner : null;
        }
    }
}
