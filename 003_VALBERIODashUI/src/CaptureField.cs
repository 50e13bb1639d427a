/*
 * Contracts for input fields that can reset themselves and take part in focus ordering.
 */
using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface ICaptureField : IBase
    {
        bool Reset();
    }

    public interface IFocusField : IControl, ICaptureField
    {
        bool Unlocked();

        int FocusIndex { get; set; }

        void FieldFocus();
    }
}
