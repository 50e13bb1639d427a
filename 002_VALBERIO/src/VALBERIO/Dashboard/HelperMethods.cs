/*
 * Validates text typed into dashboard fields and normalizes network settings. IsLegalString picks
 * one of four character checks by AllowedCharType. On failure it shows a message through
 * Dashboard.ShowMessage and returns false. Those checks let Backspace and Enter characters through
 * alongside the allowed class. FormatIPAddress and FormatPort rewrite their ref argument into
 * canonical form and report validity instead of throwing, while IsLetters and IsDigits accept no
 * control characters.
 */
using System;
using System.Net;
using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// Values start at 1, so default(AppMode), which is 0, names no member.
    /// </summary>
    public enum AppMode : byte { Edit = 1, View = 2, Standard = 3 };

    public static partial class HelperMethods
    {
        public static bool IsLegalString(AllowedCharType type, string str)
        {
            string errorsStr = null;

            // A type outside these four cases leaves errorsStr null, so the string passes.
            switch (type)
            {
                case AllowedCharType.DIGITS:
                    if (!IsDigit(str))
                        errorsStr = PANEL + String.Format(VALUE_MUST_BE_NUMERIC, PANEL);
                    break;
                case AllowedCharType.FLOAT:
                    if (!IsFloat(str))
                        errorsStr = PANEL + String.Format(VALUE_MUST_BE_FLOAT, PANEL);
                    break;
                case AllowedCharType.LETTERS:
                    if (!IsLetter(str))
                        errorsStr = PANEL + String.Format(VALUE_MUST_BE_LETTERS, PANEL);
                    break;
                case AllowedCharType.ALPHA_NUM:
                    if (!IsAlphaNum(str))
                        errorsStr = PANEL + String.Format(VALUE_ALPHA_NUMERIC, PANEL, PANEL);
                    break;
            }

            if (errorsStr == null)
                return true;

            Dashboard.ShowMessage(errorsStr);
            return false;
        }
        internal static bool IsDigit(string c)
        {
            // An empty string passes because the loop never runs, and Backspace and Enter
            // characters count as allowed, as in the three checks below.
            for (int i = 0; i < c.Length; i++)
            {
                if ((!Char.IsDigit(c[i])) && (c[i] != (char)ConsoleKey.Backspace) && (c[i] != (char)ConsoleKey.Enter))
                    return false;
            }
            return true;
        }
        internal static bool IsFloat(string c)
        {
            for (int i = 0; i < c.Length; i++)
            {
                // Any number of '.' characters is accepted, so "1.2.3" passes this check.
                if ((!Char.IsDigit(c[i])) && (c[i] != '.') && (c[i] != (char)ConsoleKey.Backspace) && (c[i] != (char)ConsoleKey.Enter))
                    return false;
            }
            return true;
        }
        internal static bool IsLetter(string c)
        {
            for (int i = 0; i < c.Length; i++)
            {
                if ((!char.IsLetter(c[i])) && (c[i] != (char)ConsoleKey.Backspace) && (c[i] != (char)ConsoleKey.Enter))
                    return false;
            }
            return true;
        }
        internal static bool IsAlphaNum(string c)
        {
            for (int i = 0; i < c.Length; i++)
            {
                if ((!Char.IsLetterOrDigit(c[i])) && (c[i] != (char)ConsoleKey.Backspace) && (c[i] != (char)ConsoleKey.Enter))
                    return false;
            }
            return true;
        }

        public static bool FormatIPAddress(ref string ipAddress)
        {
            try
            {
                // The ref argument is trimmed before parsing, so it may come back trimmed even
                // when the result is false.
                ipAddress = ipAddress.Trim();
                string[] ipArr = ipAddress.Split('.');
                byte[] addy = new byte[4];
                for (int ictr = 0; ictr < 4; ictr++)
                    addy[ictr] = Byte.Parse(ipArr[ictr]);
                IPAddress ip = new IPAddress(addy);
                ipAddress = ip.ToString();
                return true;
            }
            catch { }
            return false;
        }
        public static bool FormatPort(ref string port)
        {
            try
            {
                // Non-numeric or null input makes Int32.Parse throw, which the catch turns into
                // false; valid input is rewritten canonically, so "0012345" becomes "12345".
                int portInt = Int32.Parse(port);
                port = portInt.ToString();
                // Only 10021 through 65535 count as valid, so "8080" is rewritten but returns
                // false.
                return portInt > 10020 && portInt < 0x10000;
            }
            catch { }
            return false;
        }

        public static bool IsLetters(string str)
        {
            // Unlike IsLetter, Backspace and Enter fail here; an empty string still returns true.
            int count = str.Length;
            for (int ictr = 0; ictr < count; ictr++)
            {
                if (!Char.IsLetter(str[ictr]))
                    return false;
            }
            return true;
        }

        public static bool IsDigits(string str)
        {
            int count = str.Length;
            for (int ictr = 0; ictr < count; ictr++)
            {
                if (!Char.IsDigit(str[ictr]))
                    return false;
            }
            return true;
        }
    }
}
