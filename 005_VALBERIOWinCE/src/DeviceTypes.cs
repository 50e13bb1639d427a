using System;

namespace VALBERIO.WinCE
{
    /// <summary>
    /// Handheld models; any model not listed is Unknown and has no scanner.
    /// </summary>
    public enum DeviceModel
    {
        Unknown,
        Intermec_KDT3,
        Intermec_KDT900,
        Intermec_LDX10,
        Unitech_M7225,
        Symbol_Phoenix,
        Intermec_TDX20
    }

    public delegate void ScannedEventHandler(string barcode);

    public interface IBarcodeScanner : IDisposable
    {
        event ScannedEventHandler Scanned;
        void ClearScannedEvents();
        bool IsRunning();
        void Init();
        void Start();
        void Stop();
        void ResetScanned();
        void DefaultGoodScanAction();
        void DefaultBadScanAction();
    }

    /// <summary>
    /// A waveOutSetVolume level (CESound.SetVolume); nothing names a level.
    /// </summary>
    public enum VolumeLevel
    {
    }
}
