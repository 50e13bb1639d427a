/*
 * Sends one framed command to a serial port. The port is opened if needed and its output buffer is
 * cleared. After a 100 ms wait the frame is written, and after another 100 ms both buffers are
 * discarded. The result is true only when the port is non-null and nothing throws; any exception
 * gives false.
 */
using System.IO.Ports;
using System.Threading;

using ThreadPool = System.Threading.ThreadPool;

namespace VALBERIO.WinCE
{
    internal sealed class SerialCommandSender
    {
        public SerialCommandSender() {}

        public static bool SendInitSequence (SerialPort port) {

            try {
                if (port != null) {
                   

                    if (!port.IsOpen)
                        port.Open();

                    port.DiscardOutBuffer();

                    Thread.Sleep(100);

                    byte[] buff = ScanCommand(StringTable.LookupString (-217966015));

                    port.Write(buff, 0, buff.Length);

                    Thread.Sleep(100);

                    port.DiscardOutBuffer();
                    port.DiscardInBuffer();

                   return true;
                }
            }
            catch { }

            return false;
        }

        private static byte[] ScanCommand(string text)
        {
            // The frame is SYN, 'M', CR, the text bytes and '.', so it is text length + 4 bytes
            // long. Example: "AB" gives 16 4D 0D 41 42 2E. Each char is cast to byte, which keeps
            // only its low 8 bits.
            byte[] returnBytes = new byte[text.Length + 4];
            returnBytes[0] = 0x16; // SYN
            returnBytes[1] = 0x4D; // M
            returnBytes[2] = 0x0D; // CR 
            for (int nIndex = 0; nIndex < text.Length; nIndex++)
            {
                returnBytes[nIndex + 3] = (byte) text[nIndex];
            }
            returnBytes[returnBytes.Length - 1] = 0x2e; // .
            return returnBytes;
        }
    }
}
