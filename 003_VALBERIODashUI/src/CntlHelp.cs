using System;
using System.Collections.Generic;
using VALBERIO.Common;
using System.Windows.Forms;

namespace VALBERIO.DashUI
{
    public static class CntlHelp
    {
        /// <summary>
        /// Both arguments must be Controls. A parent that is not one causes a
        /// NullReferenceException.
        /// </summary>
        public static void Add(object parent, object child)
        {
            Control pControl = parent as Control;
            Control cntrl = child as Control;
            pControl.Controls.Add(cntrl);
        }

        /// <summary>
        /// At least one button label is required, and only the first two are used. The popup is
        /// shown even when ret is null, but then its result is discarded.
        /// </summary>
        public static void Popup(string msg, bool getInput, Action<PopupResult> ret, params string[] btns)
        {
            string userInput = string.Empty;
            int resultIndex = FormPopup.Popup(msg, getInput, btns[0],
                btns.Length > 1 ? btns[1] : null, ref userInput);
            if (ret != null)
            {
                PopupResult result = new PopupResult();
                result.SelectedIndex = resultIndex;
                result.UserInput = userInput;
                ret(result);
            }
        }

        /// <summary>
        /// Only direct children are searched, not nested ones. Children that are not IControl are
        /// skipped.
        /// </summary>
        public static List<IControl> GetIControls(IControl control)
        {
            List<IControl> ret = new List<IControl>();
            var cntrl = control as Control;
            foreach (Control item in cntrl.Controls)
            {
                IControl c = item as IControl;
                if (c != null)
                {
                    ret.Add(c);
                }
            }
            return ret;
        }

        public static IControl GetParent(IControl child)
        {
            Control cntrl = child as Control;
            // Returns null when there is no parent or the parent is not an IControl.
            return cntrl.Parent as IControl;
        }

        /// <summary>
        /// Anything that is not a Form is ignored. Application.Run blocks until the form closes.
        /// </summary>
        public static void AppRun(object form)
        {
            Form mainForm = form as Form;
            if (mainForm != null)
            {
                Application.Run(mainForm);
            }
        }

        public static void Exit()
        {
            Application.Exit();
        }

        public static void HideCursor()
        {
            // The device hides its pointer; a desktop keeps it.
        }

        /// <summary>
        /// Matches the exact interface type only, so subtypes or concrete types fall through to the
        /// exception.
        /// </summary>
        public static object CreateView(Type type)
        {
            if (type == typeof(IDashView))
                return new CntrlDashboard2();
            else if (type == typeof(IDataFileSelect))
                return new CntrlDataFileSelect();
            else if (type == typeof(IHeaderScreen))
                return new CntrlHeaderScreen();
            else if (type == typeof(ISettingsView))
                return new CntrlSettings();
            else if (type == typeof(INetSyncView))
                return new Network_Sync();
            else if (type == typeof(ICompare))
                return new Compare();
            else if (type == typeof(IDCUplinkTile))
                return new AppButtonDCUplink();
            else if (type == typeof(IAppView))
                return new VALBERIOApp();
            else if (type == typeof(IAppTile))
                return new CntrlAppButton();
            else if (type == typeof(IStatusBar))
                return new FormStatusBar();
            else if (type == typeof(IMainView))
                return new FormMain();
            throw new Exception(StaticState.bd(-2061150508) + type + StaticState.bd(-2061150529));
        }
    }
}
