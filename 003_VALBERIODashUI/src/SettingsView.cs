/*
 * Contracts for the settings screen and its buttons. GetNewBtn makes a button from an index, text
 * and size, and Init takes a version, home text and a list of such buttons. Each button's Pressed
 * action receives a settings button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Imaging;
using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface ISettingsBtn : IControl
    {
        bool Closing { get; set; }

        Action<ISettingsBtn> Pressed { get; set; }

        void SetImage(object img);
    }

    public interface ISettingsView : IAppView
    {
        Action HomeButtonUp { get; set; }

        Action EndProcess { get; set; }

        void Init(string version, string homeText, List<ISettingsBtn> buttonList);

        ISettingsBtn GetNewBtn(UInt32 i, string txt, Size size);
    }
}
