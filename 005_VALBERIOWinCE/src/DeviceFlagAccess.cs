/*
 * Reads and writes single flag bytes in a device file that is opened for read and write with
 * OPEN_EXISTING. Both methods first read a 4-byte block. ReadFlagByte returns one byte of that
 * block, or -1 when the file cannot be opened, the read fails, no data arrives or an exception
 * occurs. WriteFlagByte writes a 2-byte record on the same handle and returns whether any byte was
 * written.
 */
namespace VALBERIO.WinCE
{
    internal static class DeviceFlagAccess
    {
        private const int GenericReadWrite = unchecked((int)0xC0000000);
        private const int OpenExisting = 3;

        internal static bool WriteFlagByte (int index, bool val) {
            
            int handle = CoreDLL.INVALID_HANDLE_VALUE;

            try {
                handle = CoreDLL.CreateFile (StringTable.LookupString (-217965987),
                                GenericReadWrite,
                                0,
                                0, OpenExisting, 
                                0, 0);

                if (handle != CoreDLL.INVALID_HANDLE_VALUE) {
                   
                    // Read file

                    byte[] buff = new byte[4];
                    int read = 0;
                    int written = 0;

                    if (CoreDLL.ReadFile(handle, buff, 4, ref read, 0)) {
                    
                        if (read > 0) {

                            written = 0;
                            // Only bytes 2 and 3 of the block are carried into the write, and
                            // index selects within these two. Example: reading {a,b,c,d} with
                            // index 1 and val true writes {c,1}.
                            buff = new byte[2] { buff[2], buff[3] };

                            buff[index] = val ? (byte) 1 : (byte) 0;

                            if (!CoreDLL.WriteFile(handle, buff, 2, ref written, 0)) {
                                written = 0;
                            }
                        }
                   }

                   CoreDLL.CloseHandle (handle);
                   // A failed or empty read leaves written at 0, so the result is false.
                   return written > 0;
                }
            }
            catch {
                if (handle != CoreDLL.INVALID_HANDLE_VALUE) {
                   CoreDLL.CloseHandle (handle);
                }
            }

            return false;
        }

        internal static int ReadFlagByte (int index) {
            int handle = CoreDLL.INVALID_HANDLE_VALUE;
            try {
                handle = CoreDLL.CreateFile (StringTable.LookupString (-217965987),
                                GenericReadWrite,
                                0,
                                0, OpenExisting, 
                                0, 0);

                if (handle != CoreDLL.INVALID_HANDLE_VALUE) {
                    
                    byte[] buff = new byte[4];
                    int read = 0;

                    if (!CoreDLL.ReadFile(handle, buff, 4, ref read, 0)) {
                        read = 0;
                    }

                    CoreDLL.CloseHandle (handle);
                    // Reset here so the catch block does not close the handle a second time.
                    handle = CoreDLL.INVALID_HANDLE_VALUE;

                    if (read > 0) {
                        // index points into the 4-byte block, whereas in WriteFlagByte it points
                        // into the 2-byte record; the byte is widened to 0–255, which keeps it
                        // apart from the -1 failure value.
                        return buff [index];
                    }
                }
            }
            catch {
                if (handle != CoreDLL.INVALID_HANDLE_VALUE) {
                   CoreDLL.CloseHandle (handle);
                }
            }
            
            return -1;
        }
    }
}
