/*
 * Declares the base contract for app screens: building controls from app info, enabling pages,
 * counting pages, moving and setting state. It also declares a compare view that adds scan
 * callbacks, a capture flag and a verification call.
 */
using System;

using VALBERIO.Common;
using VALBERIO.Model;

namespace VALBERIO.DashUI
{
    public interface IAppView : IControl
    {       
        void CreateNewControls(AppInfo info);

        void EnablePages(bool enable);

        void MoveTo(object o);

        int PageCount();

        void SetState(int state);

    }

    public interface ICompare : IAppView
    {
        Action GoodScanAction { set; }

        Action BadScanAction { set; }

        bool CaptureData { get; set; }

        void Init();

        void ResetAffirmation();

        bool Verify2();
    }
}
