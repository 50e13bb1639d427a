using System.Text;

namespace VALBERIO.Database2
{
    /// <summary>
    /// Quoting of SQL names and literals, and the checks of file and column names.
    /// </summary>
    public static class DbSafe
    {
        private const string IllegalFileChars = "\\/:*?\"<>|";

        public static string GetSafeIdentifier(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        public static string GetSafeStringLiteral(string value)
        {
            return "'" + value.Replace("'", "''") + "'";
        }

        /// <summary>
        /// Returns the first character a file name cannot hold, or '\0' when there is none.
        /// </summary>
        public static char GetIllegalFileChar(string name)
        {
            foreach (char c in name)
            {
                if (c < ' ' || IllegalFileChars.IndexOf(c) >= 0)
                    return c;
            }
            return '\0';
        }

        public static string GetSafeFileString(string name)
        {
            StringBuilder sb = new StringBuilder(name.Length);
            foreach (char c in name)
                sb.Append((c < ' ' || IllegalFileChars.IndexOf(c) >= 0) ? '_' : c);
            return sb.ToString();
        }

        /// <summary>
        /// A column name takes letters, digits, '_' and spaces.
        /// </summary>
        public static bool HasIllegalChar(string columnName)
        {
            foreach (char c in columnName)
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != ' ')
                    return true;
            }
            return false;
        }
    }
}
