/*
 * Returns a path's file name without its extension, cutting at the last dot once the directories
 * are removed.
 */
using System;
using io = System.IO;
namespace VALBERIO.WinCE {
    /// <summary>
    /// 覆蓋 System.IO.Path 類的部分功能以兼容 .net cf 1.0
    /// </summary>
    public static class CEIO {
        static CEIO() {
            DevicePlatform.EnsureSupported(true);
        }

        /// <summary>
        /// 返回指定路徑字符串的文件名稱，但是不具有擴展名。
        /// </summary>
        public static String GetFileNameWithoutExtension(String str) {
            if(string.IsNullOrEmpty(str))
                return str;
            str = io.Path.GetFileName(str);
            int endIndex = str.LastIndexOf('.');
            // Index 0 means a leading dot, as in ".cfg"; that case and names with no dot go to the
            // framework method instead.
            if(endIndex > 0) {
                return str.Substring(0, endIndex);
            } else {
                return io.Path.GetFileNameWithoutExtension(str);
            }
        }
    }
}
