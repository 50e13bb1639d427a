/*
 * Gives the M7225 wedge access through VALBERIODevice and builds device events as a byte sequence
 * written to the CKM1: device. A DeviceEvent collects blink colour bytes with AddBlink and an
 * optional vibration length with SetVibrateDuration. Run turns these into one buffer, blinks first
 * and then the 0x56 marker with the duration byte, and writes it in a single call. Blinks
 * accumulate until ClearBlinks, and the duration stays until it is set again.
 */
using System.Collections.Generic;
using Microsoft.Win32;

namespace VALBERIO.WinCE.M7225 {
    /// <summary>
    /// Unitech 設備 側掃枪 和 內置掃描 接口庫
    /// </summary>
    public static class Device {
        /// <summary>
        /// 獲取鍵盤模式是否啟用
        /// </summary>
        internal static bool GetKeyboardWedgeEnabled() {
            return (1 == (int)VALBERIODevice.GetDeviceValue(RegistryValues.Postamble));
        }
        /// <summary>
        /// 啟用或禁用鍵盤模式
        /// </summary>
        internal static void SetKeyboardWedgeEnabled(bool value) {
            // Setting goes through SetWedgeFlag, which writes only when the stored flag differs.
            VALBERIODevice.SetWedgeFlag(value);
        }
    }


    /// <summary>
    /// 設備事件管理類，用於管理迅響和閃爍等事件。
    /// </summary>
    public class DeviceEvent {
        List<byte> eventValues;
        byte duration;
        public DeviceEvent() { }
        /// <summary>
        /// 設置設備迅響時間。
        /// </summary>
        /// <param name="msDuration">迅響時間，單位毫秒</param>
        public void SetVibrateDuration(int msDuration) {
            // Stores the length in 10 ms units within 0 to 127. Zero or less gives 0 and no
            // vibration, 1-10 ms gives 1, 255 ms gives 25, and 1270 ms or more gives 127.
            if(msDuration <= 0) {
                duration = 0;
                return;
            }
            if(msDuration <= 10) {
                duration = 1;
                return;
            }
            if(msDuration >= 1270) {
                duration = 127;
                return;
            } else {
                duration = (byte)(msDuration / 10);
            }
        }
        /// <summary>
        /// 設置 側掃枪 的閃爍序列，用於指示不同的事件。
        /// </summary>
        /// <param name="colors">閃爍事件顏色數組</param>
        public void AddBlink(params BlinkColor[] colors) {
            // Null or empty input adds nothing; each colour is appended as its byte value after
            // any earlier ones.
            if(colors == null || colors.Length == 0) {
                return;
            }
            if(eventValues == null) {
                eventValues = new List<byte>();
            }
            foreach(BlinkColor item in colors) {
                eventValues.Add((byte)item);
            }
        }
        /// <summary>
        /// 清除當前設備事件。
        /// </summary>
        public void ClearBlinks() {
            if(eventValues != null) {
                eventValues.Clear();
            }
        }

        /// <summary>
        /// 產生閃爍或振動事件。
        /// </summary>
        public void Run() {
            byte[] buffer = this.getEventBuffer();
            if(buffer == null)
                return;
            DeviceEvent.WriteDeviceEvent(buffer);
        }

        #region Sandbox Methods
        internal static void WriteDeviceEvent(byte[] buffer) {
            // Opens CKM1: for reading and writing with no sharing and requires it to exist. If it
            // cannot be opened, nothing is written and no error is raised. The written byte count
            // is not checked.
            int fileHandle = CoreDLL.INVALID_HANDLE_VALUE;
            try {
                fileHandle = CoreDLL.CreateFile(@"CKM1:", CoreDLL.GENERIC_READ | CoreDLL.GENERIC_WRITE, 0, 0, CoreDLL.OPEN_EXISTING, 0, 0);
                if(fileHandle != CoreDLL.INVALID_HANDLE_VALUE) {
                    int byteswritten = 0;
                    CoreDLL.WriteFile(fileHandle, buffer, buffer.Length, ref byteswritten, 0);
                }
            } finally {
                if(fileHandle != CoreDLL.INVALID_HANDLE_VALUE)
                    CoreDLL.CloseHandle(fileHandle);
            }
        }

        private byte[] getEventBuffer() {
            // With no blinks ever added and no vibration, the null result makes Run skip the
            // write. After ClearBlinks the list is empty but not null, so an empty buffer is
            // returned instead.
            if(eventValues != null) {
                // A copy, so the stored blinks do not grow by the vibration on each Run.
                List<byte> buffer = new List<byte>(eventValues);
                if(duration > 0) {
                    buffer.Add(0x56);
                    buffer.Add(duration);
                }
                return buffer.ToArray();
            } else if(duration > 0) {
                return new byte[] { 0x56, duration };
            }
            return null;
        }
        #endregion
    }
}
