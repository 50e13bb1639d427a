using System.IO;

namespace VALBERIO.Common
{
    /// <summary>
    /// A file stream that lets no other writer in while it is open.
    /// </summary>
    public class SafeFileStream : FileStream
    {
        public SafeFileStream(string path, FileMode mode)
            : base(path, mode, FileAccess.Write, FileShare.Read)
        {
        }
    }
}
