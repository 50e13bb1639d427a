/*
 * A SerialScanEngine on the given port at 9600 baud with its own looked-up string argument;
 * m_sleepTime is set to 500, and Open only defers to the base.
 */
using OpenNETCF.Threading;
using System.IO.Ports;
using System.Threading;
using ThreadPool = System.Threading.ThreadPool;
using System.Windows.Forms;


namespace VALBERIO.WinCE {
	internal sealed class ExtendedSerialPort : SerialScanEngine {

        public ExtendedSerialPort (bool hasForm, int port)
            : base (hasForm, port, StringTable.LookupString (-217965574), 9600) {
			
			 m_sleepTime = 500;

        }

        public override void Open() {
            base.Open();
        }
    }
}
