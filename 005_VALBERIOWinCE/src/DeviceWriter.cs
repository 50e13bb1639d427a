/*
 * Sends commands to device files. One device takes a marshalled CommandPacket: type 3 carries an
 * index and an int value, and type 4 carries an argument only. A second device takes a single flag
 * byte. Each call opens the file with GENERIC_WRITE and OPEN_EXISTING, writes once and closes it.
 * When the file cannot be opened the command is dropped, and the WriteFile result is ignored.
 * QueueCommandAsync runs SendValueCommand on the thread pool so that the caller does not block.
 */
using System;
using System.Runtime.InteropServices;
using OpenNETCF.Threading;
using System.IO.Ports;

using System.Threading;
using ThreadPool = System.Threading.ThreadPool;

using System.Runtime.CompilerServices;

namespace VALBERIO.WinCE {
    /// <summary>
    /// Class for storing and deploying data
    /// to storage and continues scan device.
    /// </summary>
    internal static partial class DeviceWriter {
        private const int GenericWrite = 0x40000000;
        private const int OpenExisting = 3;

        /// <summary>
        /// Stores and deploys bit value to BL continues storage.
        /// </summary>
        internal static void SendValueCommand (byte index, int val) {
            int hdl = CoreDLL.CreateFile (
                StringTable.LookupString (-217965961),	 
				GenericWrite, 
				0,	
				0,		
				OpenExisting,	
				0,
				0);

            if (hdl != CoreDLL.INVALID_HANDLE_VALUE) {
                // Argument holds the index and Data holds the value.
                byte[] buffer = StructureToByteArray(new CommandPacket() {Type = 3, 
                                                        Argument = index, Data = val});
                int cb_write = 0;
                CoreDLL.WriteFile (hdl, buffer, buffer.Length, ref cb_write, 0);
                CoreDLL.CloseHandle (hdl);
            }
        }

        /// <summary>
        /// Stores and deploys bit value to BL continues storage via asynchronous method call.
        /// </summary>
        internal static void QueueCommandAsync (byte index, int val) {
            WriteRequest request = new WriteRequest ();
            request.Command = index;
            request.Value = val;
            // The arguments are copied into the request before queuing; no completion or error
            // reaches the caller.
            System.Threading.ThreadPool.QueueUserWorkItem (request.Send);
        }

        internal static void SendCommand (byte argument) {
            int hdl = CoreDLL.CreateFile (
                StringTable.LookupString (-217965961),	 
				GenericWrite,	
				0,	
				0,		
				OpenExisting,	
				0,
				0);

            if (hdl != CoreDLL.INVALID_HANDLE_VALUE) {
                // Data stays 0 in this packet.
                byte[] buffer = StructureToByteArray(new CommandPacket() {Type = 4, 
                                                        Argument = argument});
                int cb_write = 0;
                CoreDLL.WriteFile (hdl, buffer, buffer.Length, ref cb_write, 0);
                CoreDLL.CloseHandle (hdl);
            }
        }

        internal static void SendFlagByte (byte flag) {
            int hdl = CoreDLL.CreateFile (
                StringTable.LookupString (-217965957),	 
				GenericWrite,	
				0,	
				0,		
				OpenExisting,	
				0,
				0);

            if (hdl != CoreDLL.INVALID_HANDLE_VALUE) {
                int cb_write = 0;

                // Exactly one byte is sent, with no packet framing.
                CoreDLL.WriteFile (hdl, new byte[]{flag}, 1, ref cb_write, 0);

                CoreDLL.CloseHandle (hdl);
            }
        }

        private static byte[] StructureToByteArray(CommandPacket obj) {
            // The length and the field offsets follow the marshalled layout, including any
            // alignment padding between Argument and Data.
            int len = Marshal.SizeOf(obj);
            byte[] arr = new byte[len];
            IntPtr ptr = Marshal.AllocHGlobal(len);
            Marshal.StructureToPtr(obj, ptr, true);
            Marshal.Copy(ptr, arr, 0, len);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }

        private sealed partial class WriteRequest {
            public byte Command;
            public int Value;

            public WriteRequest () {
            }

            public void Send (object state) {
                SendValueCommand (Command, Value);
            }
        }

        /// <summary>
        /// The field order sets the byte order of the packet, so reordering the fields changes what
        /// the device receives.
        /// </summary>
        private struct CommandPacket {
            public byte Type;
            public byte Argument;
            public int Data;
        }
    }
}
