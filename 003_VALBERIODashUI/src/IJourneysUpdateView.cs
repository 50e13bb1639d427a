/*
 * Update screen contract with the same two actions as IJourneysSettingsView.
 */
using System;

using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface IJourneysUpdateView : IAppView
    {
        Action HomeButtonUp { get; set; }

        Action EndProcess { get; set; }

    }
}
