/*
 * Wraps a NonSerialScanEngine behind the IBarcodeScanner interface, forwarding events and start,
 * stop and notify calls to it. Init runs once: it writes zeros to five device values, clears an
 * audio registry entry, loads the good-scan sound bytes and then prepares the engine. Dispose
 * writes 1 back to the first four of those device values. The good-scan and bad-scan actions run
 * on the thread pool; each plays a sound and then writes a short byte command to the engine's com
 * handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace VALBERIO.WinCE.M7225
{
    public class M7225BarcodeScanner : IDisposable, IBarcodeScanner
    {
        private NonSerialScanEngine _impl;
        private byte[] _goodScanWave;

        private bool _initCalled = false;
        private bool _disposed = false;

        public M7225BarcodeScanner()
        {
            // The default engine is asynchronous and is given a read buffer size of 0.
            _impl = new NonSerialScanEngine(false, 0);
        }

        public M7225BarcodeScanner(Boolean synchronous)
        {
            _impl = new NonSerialScanEngine(synchronous, 0);
        }

        public M7225BarcodeScanner(Boolean synchronous, int readBufferSize)
        {
            _impl = new NonSerialScanEngine(synchronous, readBufferSize);
        }

        #region IBarcodeScanner Members

        /// <summary>
        /// Handlers are passed straight to the engine, so this class keeps no list of its own.
        /// </summary>
        public event ScannedEventHandler Scanned
        {
            add { _impl.AddScanned(value); }
            remove { _impl.RemoveScanned(value); }
        }

        public void ClearScannedEvents()
        {
            _impl.ClearScannedEvents();
        }

        public bool IsRunning()
        {
            return _impl.IsRunning();
        }

        /// <summary>
        /// The finalizer skips disposing the engine but still writes the device values back.
        /// </summary>
        ~M7225BarcodeScanner()
        {
            Dispose(false);
        }

        public void Init()
        {
            // The flag is set only at the end of Init, so once Init succeeds every later call does
            // nothing.
            if (_initCalled)
                return;

            string[] entries = new[]
            {
                StringTable.LookupString(-217966356), 
                StringTable.LookupString(-217965586), 
                StringTable.LookupString(-217965670), 
                StringTable.LookupString(-217965648), 
                StringTable.LookupString(-217966453)
            };

            // Each of the five entries gets the mode 0.
            int[] modes = new int[5];
            if (!VALBERIODevice.SetDeviceValues(entries, modes))
            {
                // Disposing before the throw disposes the engine and sets the four restored
                // entries back to 1.
                Dispose();
                throw new ApplicationException(StringTable.LookupString(-217965650));
            }

            CESound.ClearAudioRegistryEntry();

            List<byte> goodWaveBytes = new List<byte>();

            using (MemoryStream goodScanWaveStream = new MemoryStream(LocalizedResources.GetResourceBytes()))
            using (BinaryReader reader = new BinaryReader(goodScanWaveStream))
            {
                // The resource is copied only when shorter than 4000 bytes; a longer one leaves
                // _goodScanWave as an empty array, never null.
                if (goodScanWaveStream.Length < 4000)
                {
                    for (int i = 0; i < goodScanWaveStream.Length; i++)
                    {
                        goodWaveBytes.Add(reader.ReadByte());
                    }
                }
            }

            _goodScanWave = goodWaveBytes.ToArray();

            // The engine is prepared only after the device values are set and the sound is loaded.
            _impl.PrepareEngine();
            _initCalled = true;
        }

        public void Dispose()
        {
            // This guard makes the engine get disposed at most once through this method.
            if (_disposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);

            _disposed = true;
        }

        /// <summary>
        /// Dispose(false) skips the engine, but in both cases the device values are written back.
        /// </summary>
        public void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                _impl.Dispose();
            }

            // Only the first four of the five entries that Init set are written back here, each
            // with the value 1.
            VALBERIODevice.SetDeviceValues(new[] { StringTable.LookupString(-217966356), StringTable.LookupString(-217965586), StringTable.LookupString(-217965670), StringTable.LookupString(-217965648) },
                                    new[] { 1, 1, 1, 1 });
        }

        public void Start()
        {
            _impl.StartListening();
        }

        public void Stop()
        {
            _impl.StopListening();
        }

        public void ResetScanned()
        {
            _impl.EnableNotify();
        }

        public void DefaultGoodScanAction()
        {
            // Queuing the work keeps the caller from waiting on the sound and the port write.
            ThreadPool.QueueUserWorkItem(DefaultGoodScanActionMethod);
        }

        public void DefaultBadScanAction()
        {
            ThreadPool.QueueUserWorkItem(DefaultBadScanActionMethod);
        }

        #endregion

        private void DefaultGoodScanActionMethod(object obj)
        {
            #region *** Winform.h::DefaultGoodScanAction()
            // This plays the bytes that Init loaded, so Init must have run first.
            CESound.PlaySound(_goodScanWave);

            Int32 dwBytesWritten = 0;
            byte[] data = new byte[1];

            data[0] = (byte)'G';
            // One byte, 'G', is written to the engine's com handle without an overlapped
            // structure.
            CoreDLL.WriteFile(_impl.m_comHandle, data, 1, ref dwBytesWritten, 0 /*Overlapped::NULL*/);

            #endregion
        }

        private void DefaultBadScanActionMethod(object obj)
        {
            #region *** Winform.h::DefaultBadScanAction()
            CESound.PlaySound(StringTable.LookupString(-217966425));

            Int32 dwBytesWritten = 0;
            // Three bytes are written: 'R', 'V' and a line feed (0x0A).
            CoreDLL.WriteFile(_impl.m_comHandle, new[] { (byte)'R', (byte)'V', (byte)0x0A }, 3, ref dwBytesWritten, 0 /*Overlapped::NULL*/);

            #endregion
        }
    }
}
