using System;

namespace VALBERIO.Model
{
    /// <summary>
    /// The kinds of app of a suite. Unknown (0) is what unreadable text parses to.
    /// </summary>
    public enum AppType : byte
    {
        Unknown = 0,
        Standard = 1,
        UserMade = 2,
        Custom_DLL = 3,
        Demo = 4,
        Capture = 5,
        Conversion = 6,
        DeviceUtility = 7
    }

    [Flags]
    public enum AppFlags : byte
    {
        None = 0,
        HeaderScreen = 1
    }

    public enum DataFileType : byte
    {
        Default = 0
    }

    /// <summary>
    /// The field controls. The DashUI names and the older field-editor names of one control share
    /// a value.
    /// </summary>
    public enum ControlType : byte
    {
        None = 0,
        TextBox = 1,
        TextControl = 1,
        LargeTextBox = 2,
        DateControl = 2,
        SmallTextBox = 3,
        DayControl = 3,
        XL_TextBox = 4,
        BoxLabelControl = 4,
        XXL_TextBox = 5,
        LabelControl = 5,
        RadioButtons = 6,
        CurrencyControl = 6,
        TextOnly = 7,
        AlphaNumControl = 7,
        HeadingControl = 8,
        ExtendedHeadingControl = 9,
        TextOnlyControl = 10
    }

    public enum DefaultValType : byte
    {
        None = 0,
        Default = 1,
        Constant = 2,
        TimeStamp = 3,
        LookupMatch = 4,
        LookupField = 5,
        QNT = 6,
        FIError = 7
    }

    public enum AllowedInputType : byte
    {
        Any = 0,
        KeyboardOnly = 1
    }

    /// <summary>
    /// The characters a field takes; a value of 0-9 is also a tag "[n]" of a custom format, and
    /// Format (255) means the field takes the custom format of its default value.
    /// </summary>
    public enum AllowedCharType : byte
    {
        Any = 0,
        Alpha = 1,
        LETTERS = 1,
        AlphaNumeric = 2,
        ALPHA_NUM = 2,
        Digit = 3,
        DIGITS = 3,
        Numeric = 4,
        FLOAT = 4,
        Format = 255
    }

    public enum CharCaseType : byte
    {
        Normal = 0,
        Upper = 1,
        Lower = 2
    }

    public enum LockType : byte
    {
        None = 0,
        NotLocked = 0,
        Unlocked = 1,
        Locked = 2
    }

    [Flags]
    public enum FieldFlags : byte
    {
        None = 0,
        SizeOnDispWindow = 1,
        SizeOnReception = 2
    }

    /// <summary>
    /// FieldInfo.CaptureOrder is a byte; Hidden (0) marks a field that is not captured.
    /// </summary>
    public static class CaptureOrder
    {
        public const byte Hidden = 0;
    }
}
