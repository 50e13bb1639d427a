namespace VALBERIO.WinCE.LDX10
{
    /// <summary>
    /// Screen tint, sent as the argument of a command packet.
    /// </summary>
    public enum TintColor : byte
    {
        None,
        Red,
        Green
    }

    /// <summary>
    /// Built-in sound, sent as a single flag byte.
    /// </summary>
    public enum Sound : byte
    {
        Good = 1,
        Bad,
        Beep
    }
}

namespace VALBERIO.WinCE.TDX20
{
    /// <summary>
    /// The TDX20 is driven as the LDX10.
    /// </summary>
    public class Device : LDX10.Device
    {
    }
}

namespace VALBERIO.WinCE.Phoenix
{
    public enum TintColor : byte
    {
        None,
        Red,
        Green
    }

    public enum Sound : byte
    {
        Good = 1,
        Bad
    }

    /// <summary>
    /// A digital I/O pin: the index of its flag byte.
    /// </summary>
    public enum DIOPin
    {
    }

    public enum DIOState
    {
    }
}

namespace VALBERIO.WinCE.M7225
{
    public enum BlinkColor : byte
    {
    }
}
