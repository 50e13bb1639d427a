/*
 * Settings screen contract that adds only home-button and end-process actions to the shared view
 * members.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Imaging;

using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface IJourneysSettingsView : IAppView
    {
        Action HomeButtonUp { get; set; }

        Action EndProcess { get; set; }

    }
}
