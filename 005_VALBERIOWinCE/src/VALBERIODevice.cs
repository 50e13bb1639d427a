/*
 * Routes device features to per-model code by switching on DevicePlatform.GetModel(). It creates
 * the matching barcode scanner, reads and writes keyboard wedge mode, switches the trigger and
 * plays the bad-scan alert. Registry helpers read and write DWORD values under HKEY_LOCAL_MACHINE,
 * mostly under the RegistryValues.ScannerBase key that the model Device classes also use. The
 * alert runs on a thread-pool thread so its sleep does not block the caller. Common is a thin
 * front end over the scanner factory.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using VALBERIO.WinCE;
using io = System.IO;
using VALBERIO.WinCE.KDT900;
using diags = System.Diagnostics;

namespace VALBERIO.WinCE
{
public static class VALBERIODevice {
    /// <summary>
    /// Defaults to asynchronous scanning and a readBufferSize of 0.
    /// </summary>
    public static IBarcodeScanner CreateBarcodeScannerInstance() {
        return CreateBarcodeScannerInstance(false, 0);
    }
    public static IBarcodeScanner CreateBarcodeScannerInstance(bool synchronous) {
        return CreateBarcodeScannerInstance(synchronous, 0);
    }
    public static IBarcodeScanner CreateBarcodeScannerInstance(
        bool synchronous, int readBufferSize) {
        // Each listed model gets its own scanner class. Any other model returns null, so callers
        // must check the result before calling Init.
        switch(DevicePlatform.GetModel()) {
            case DeviceModel.Intermec_KDT3:
                return new KDT3.KDT3BarcodeScanner(synchronous, readBufferSize);
            case DeviceModel.Intermec_KDT900:
                return new KDT900.KDT900BarcodeScanner(synchronous, readBufferSize);
            case DeviceModel.Intermec_LDX10:
                return new LDX10.LDX10BarcodeScanner(synchronous, readBufferSize);
            case DeviceModel.Unitech_M7225:
                return new M7225.M7225BarcodeScanner(synchronous, readBufferSize);
            case DeviceModel.Symbol_Phoenix:
                return new Phoenix.PhoenixBarcodeScanner(synchronous, readBufferSize);
            case DeviceModel.Intermec_TDX20:
                return new TDX20.TDX20BarcodeScanner(synchronous, readBufferSize);
        }
        //不支持指定型號
        return null;
    }

    #region 擴展功能

    /// <summary>
    /// 鍵盤楔入功能是否啟用，可寫
    /// </summary>
    public static bool KeyboardWedgeEnabled {
        get {
            // Phoenix is read from PhoenixBarcodeScanner but written through DeviceRecovery, and
            // M7225 uses a method pair instead of a property.
            switch(DevicePlatform.GetModel()) {
                case DeviceModel.Intermec_KDT3:
                    return KDT3.Device.KeyboardWedgeEnabled;
                case DeviceModel.Intermec_KDT900:
                    return KDT900.Device.KeyboardWedgeEnabled;
                case DeviceModel.Intermec_LDX10:
                    return LDX10.Device.KeyboardWedgeEnabled;
                case DeviceModel.Unitech_M7225:
                    return M7225.Device.GetKeyboardWedgeEnabled();
                case DeviceModel.Symbol_Phoenix:
                    return Phoenix.PhoenixBarcodeScanner.KeyboardWedgeEnabled;
                case DeviceModel.Intermec_TDX20:
                    return TDX20.Device.KeyboardWedgeEnabled;
            }
            // Reading on an unlisted model throws, while setting on one silently does nothing.
            throw new NotSupportedException("不支持的設備类型");
        }
        set {
            switch(DevicePlatform.GetModel()) {
                case DeviceModel.Intermec_KDT3:
                    KDT3.Device.KeyboardWedgeEnabled = value;
                    break;
                case DeviceModel.Intermec_KDT900:
                    KDT900.Device.KeyboardWedgeEnabled = value;
                    break;
                case DeviceModel.Intermec_LDX10:
                    LDX10.Device.KeyboardWedgeEnabled = value;
                    break;
                case DeviceModel.Unitech_M7225:
                    M7225.Device.SetKeyboardWedgeEnabled(value);
                    break;
                case DeviceModel.Symbol_Phoenix:
                    DeviceRecovery.SetKeyboardWedge(value);
                    break;
                case DeviceModel.Intermec_TDX20:
                   TDX20.Device.KeyboardWedgeEnabled = value;
                   break;
            }
        }
    }

    /// <summary>
    /// 觸發器開關，可寫
    /// </summary>
    public static bool TriggerEnabled {
        set {
            // LDX10 and TDX20 share the Enable entry, M7225 uses iTrig_Enable_Status, and other
            // models ignore the value. The write result is discarded, and there is no getter.
            switch(DevicePlatform.GetModel()) {
                case DeviceModel.Intermec_LDX10:
                case DeviceModel.Intermec_TDX20 :
                    string[] enableItems = { "Enable" };
                    int[] enableValues = { value ? 1 : 0 };
                    SetDeviceValues(enableItems, enableValues);
                    break;
                case DeviceModel.Unitech_M7225:
                    string[] items = { "iTrig_Enable_Status" };
                    int[] values = { value ? 1 : 0 };
                    SetDeviceValues(items, values);
                    break;
            }
        }
    }

    /// <summary>
    /// Created on the first DefaultAlertAction call and reused after that.
    /// </summary>
    private static WaitCallback defaultAlertActionCallback;
    /// <summary>
    /// 設置 LDX 和 M7225 在掃描結果錯誤的情況下顯示不同顏色或產生不同音效。
    /// 對於 LDX 是屏幕閃紅色一下並發出提示音；
    /// 對於 M7225 是產生語音提示。
    /// </summary>
    public static void DefaultAlertAction() {
        if(defaultAlertActionCallback == null)
            defaultAlertActionCallback = new WaitCallback(ShowAlert);
        // Runs on a pool thread, so the caller is not held by the tint delay in ShowAlert.
        ThreadPool.QueueUserWorkItem(defaultAlertActionCallback);
    }

    #endregion

    #region 內領沙盒

    internal static void SetDeviceValue(string entry, int value) {
        SetRegistryDword(RegistryValues.ScannerBase, entry, value);
    }

    internal static bool SetDeviceValues(string[] entries, int[] values) {
        return SetRegistryValues(RegistryValues.ScannerBase, entries, values);
    }

    internal static object GetDeviceValue(string entry) {
        return GetRegistryValue(RegistryValues.ScannerBase, entry);
    }

    /// <summary>
    /// The single-entry writers discard the bool from SetRegistryValues, so a missing key or a
    /// failed write goes unnoticed.
    /// </summary>
    internal static void SetRegistryDword(String keyPath, string entry, int value) {
        VALBERIODevice.SetRegistryValues(
            keyPath,
            new string[] { entry },
            new int[] { value });
    }

    /// <summary>
    /// entries and values are paired by index, and every value is written as a DWORD. A values
    /// array shorter than entries throws inside the try, so false comes back after the earlier
    /// pairs were already written. A missing key writes nothing and gives false.
    /// </summary>
    internal static bool SetRegistryValues(String keyPath, string[] entries, int[] values) {
        RegistryKey prk = null;
        try {
            // Opened writable; the finally closes it whether the writes succeed, throw or never
            // start.
            prk = Registry.LocalMachine.OpenSubKey(keyPath, true);
            if(prk != null) {
                for(int i = 0; i < entries.Length; ++i) {
                    prk.SetValue(entries[i], values[i], RegistryValueKind.DWord);
                }
            }
            return prk != null;
        } catch {
            return false;
        } finally {
            if(prk != null)
                prk.Close();
        }
    }

    /// <summary>
    /// Returns null when the key or entry is missing or any exception occurs. The key is opened
    /// read-only and closed afterwards.
    /// </summary>
    internal static object GetRegistryValue(string keyPath, string entry) {
        RegistryKey prk = null;
        object ret = null;
        try {
            prk = Registry.LocalMachine.OpenSubKey(keyPath);
            if(prk != null) {
                ret = prk.GetValue(entry);
            }
        } catch { }
        if(prk != null)
            prk.Close();
        return ret;
    }

    /// <summary>
    /// Writes only on a real change. Enabling turns a stored 0, or a missing value read as 0, into
    /// 1, and disabling turns only a stored 1 into 0, so a value like 2 stays as it is. The result
    /// is true even when the key is missing, and false only when an exception is caught, such as a
    /// non-int value failing the cast.
    /// </summary>
    internal static bool SetWedgeFlag(bool enable) {
        RegistryKey prk = null;
        try {
            prk = Registry.LocalMachine.OpenSubKey(RegistryValues.ScannerBase, true);
            if(prk != null) {
                if(enable) {
                    if(((int)prk.GetValue(RegistryValues.Postamble, 0)) == 0) {
                        prk.SetValue(RegistryValues.Postamble, 1, RegistryValueKind.DWord);
                    }
                } else {
                    if(((int)prk.GetValue(RegistryValues.Postamble, 0)) == 1) {
                        prk.SetValue(RegistryValues.Postamble, 0, RegistryValueKind.DWord);
                    }
                }
            }
            return true;
        } catch {
            return false;
        } finally {
            if(prk != null)
                prk.Close();
        }
    }

    /// <summary>
    /// LDX10 and TDX20 both use the LDX10 tint and sounds: red, the bad sound, five beeps, a 100 ms
    /// pause, then the tint cleared. M7225 plays the fail wav, writes an event and plays the wav
    /// again. Other models do nothing.
    /// </summary>
    private static void ShowAlert(object state) {
        switch(DevicePlatform.GetModel()) {
            case DeviceModel.Intermec_LDX10 :
            case DeviceModel.Intermec_TDX20:
                LDX10.Device.TintScreen(LDX10.TintColor.Red);
                LDX10.Device.PlaySound(LDX10.Sound.Bad);
                for(int i = 0; i < 5; ++i) {
                    LDX10.Device.PlaySound(LDX10.Sound.Beep);
                }
                // The pause keeps the red tint visible before it is cleared.
                Thread.Sleep(100);
                LDX10.Device.TintScreen(LDX10.TintColor.None);
                break;
            case DeviceModel.Unitech_M7225 :
                CESound.PlaySound(@"\Temp\MailVoicefail.wav");
                // Written straight to CKM1:. The 0x56 byte and 40 follow the vibration layout of
                // DeviceEvent, where 40 means 400 ms in its 10 ms units.
                M7225.DeviceEvent.WriteDeviceEvent(new byte[] { 0x52, 0x56, 40 });
                CESound.PlaySound(@"\Temp\MailVoicefail.wav");
                break;
        }
    }

    #endregion
}

/// <summary>
/// Forwards every overload to VALBERIODevice unchanged, including the null result for an
/// unsupported model.
/// </summary>
public static class Common {
    public static IBarcodeScanner CreateBarcodeScannerInstance() {
        return VALBERIODevice.CreateBarcodeScannerInstance();
    }
    public static IBarcodeScanner CreateBarcodeScannerInstance(bool synchronous) {
        return VALBERIODevice.CreateBarcodeScannerInstance(synchronous);
    }
    public static IBarcodeScanner CreateBarcodeScannerInstance(
        bool synchronous, int readBufferSize) {
        return VALBERIODevice.CreateBarcodeScannerInstance(synchronous, readBufferSize);
    }
}
}
