/*
 * Supports the Phoenix device. Device turns enum values into single bytes for the screen tint and
 * built-in sounds, reads digital input states and switches two relays by flag index.
 * MagstripeReader wraps an ExtendedSerialPort and forwards its event, read timeout and lifecycle
 * calls. It is used as Init, Start, Stop and Dispose, and ResetRead re-enables notification.
 */
using System;
using Microsoft.Win32;
using io = System.IO;

namespace VALBERIO.WinCE.Phoenix {
    /// <summary>
    /// PSC 设备通用操作类
    /// </summary>
    public class Device {
        /// <summary>
        /// 使整个屏幕产生特定的颜色。
        /// </summary>
        /// <param name="color">颜色枚举</param>
        public static void TintScreen(TintColor color) {
            DeviceWriter.SendCommand((byte)color);
        }
        /// <summary>
        /// 产生内置音效
        /// </summary>
        /// <param name="sound">音效枚举</param>
        public static void PlaySound(Sound sound) {
            DeviceWriter.SendFlagByte((byte)sound);
        }
        /// <summary>
        /// 读取数字 I/O 状态
        /// </summary>
        /// <param name="pin">针脚号</param>
        public static DIOState ReadDeviceIO(DIOPin pin) {
            // The pin's enum value is the flag index, and the byte read back is cast straight to
            // DIOState.
            return (DIOState)DeviceFlagAccess.ReadFlagByte((int)pin);
        }
        /// <summary>
        /// 称重台激活磁性阀
        /// </summary>
        /// <param name="on">開關霰</param>
        public static Boolean Relay1On(Boolean on) {
            // Relay 1 is flag index 0 and relay 2 is index 1; the result is the write's success
            // flag.
            return DeviceFlagAccess.WriteFlagByte(0, on);
        }

        /// <summary>
        /// 称重台激活颜色显示器
        /// </summary>
        /// <param name="on">開關霰</param>
        public static Boolean Relay2On(Boolean on) {
            return DeviceFlagAccess.WriteFlagByte(1, on);
        }
    }

    /// <summary>
    /// 磁條阅读器实现类
    /// </summary>
    public class MagstripeReader : IDisposable {
        /// <summary>
        /// Owned by this reader and disposed once, guarded by the disposed flag.
        /// </summary>
        ExtendedSerialPort bs;
        bool disposed = false;

        public MagstripeReader() {
            this.bs = new ExtendedSerialPort(false, 0);
        }

        public MagstripeReader(bool synchronous) {
            this.bs = new ExtendedSerialPort(synchronous, 0);
        }

        public MagstripeReader(bool synchronous, int readBufferSize) {
            this.bs = new ExtendedSerialPort(synchronous, readBufferSize);
        }

        /// <summary>
        /// Passed straight to the port, so units and range are the port's own.
        /// </summary>
        public int ReadIntervalTimeout {
            get { return bs.ReadIntervalTimeout; }
            set { bs.ReadIntervalTimeout = value; }
        }

        /// <summary>
        /// Handlers are attached to the port's Scanned event, so they stay registered on the port,
        /// not on this object.
        /// </summary>
        public event ScannedEventHandler Scanned {
            add { bs.Scanned += value; }
            remove { bs.Scanned -= value; }
        }

        /// <summary>
        /// 初始化操作
        /// </summary>
        public void Init() {
            bs.Open();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose() {
            if (disposed)
                return;
            bs.Dispose();
            GC.SuppressFinalize(this);
            disposed = true;
        }

        /// <summary>
        /// 开始运行
        /// </summary>
        public void Start() {
            bs.StartListening();
        }

        /// <summary>
        /// 停止运行
        /// </summary>
        public void Stop() {
            bs.StopListening();
        }

        /// <summary>
        /// 重置掃描
        /// </summary>
        public void ResetRead() {
            bs.EnableNotify();
        }
    }
}
