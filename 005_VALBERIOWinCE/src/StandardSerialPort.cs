/*
 * A SerialScanEngine on the given port at 9600 baud with its own looked-up string argument, adding
 * nothing else.
 */
using OpenNETCF.Threading;
using System.IO.Ports;
using System.Threading;
using ThreadPool = System.Threading.ThreadPool;

namespace VALBERIO.WinCE
{
    internal sealed class StandardSerialPort : SerialScanEngine
    {
        public StandardSerialPort (bool hasForm, int port)
            : base (hasForm, port, StringTable.LookupString (-217965969), 9600)
        {
        }
    }
}
