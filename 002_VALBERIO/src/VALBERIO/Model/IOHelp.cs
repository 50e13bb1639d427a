using System.IO;

namespace VALBERIO.Model
{
    public static class XVH
    {
        public static bool IsNullOrWhiteSpace(string s)
        {
            return string.IsNullOrWhiteSpace(s);
        }
    }

    public static class IOHelp
    {
        /// <summary>
        /// A missing file is no error.
        /// </summary>
        public static void FileDelete(string file)
        {
            if (File.Exists(file))
                File.Delete(file);
        }

        /// <summary>
        /// The target is replaced when it exists.
        /// </summary>
        public static void FileMove(string from, string to)
        {
            FileDelete(to);
            File.Move(from, to);
        }
    }
}
