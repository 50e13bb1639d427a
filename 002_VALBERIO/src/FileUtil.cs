/*
 * Static file helpers in three groups: text reading and writing through StreamReader and
 * StreamWriter, Win32 attribute and timestamp calls through FileNativeMethods, and raw handle I/O.
 * Each path-taking method runs ValidatePath first. The timestamp setters open a write handle with
 * OpenFileHandle, call SetFileTime for one of the three times, then close it with CloseFileHandle.
 * Callers of ReadHandle or WriteHandle follow the same open, use, close order and own the handle
 * until they close it. Win32 codes 2 and 3 become FileNotFoundException.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using VALBERIO.Common;
using System.Runtime.InteropServices;
using FILE_TIME = System.Runtime.InteropServices.ComTypes.FILETIME;

sealed class FileUtil
{

    /// <summary>
    /// The private constructor keeps the class from being instantiated; all members are static.
    /// </summary>
    private FileUtil()
    {
        new System.Diagnostics.Process();
    }

    #region Read And Write Text

    /// <summary>
    /// 按照缺省编码方式读取文本文件内容
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <returns>文件内容</returns>
    public static string ReadAllText(string path)
    {
        ValidatePath(path);
        // File.OpenText reads the file as UTF-8, but a byte order mark at the start still switches
        // the encoding.
        StreamReader sr = File.OpenText(path);
        string content = sr.ReadToEnd();
        sr.Close();

        return content;
    }

    /// <summary>
    /// 按照指定编码方式读取文本文件内容
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <param name="encoding">编码方式</param>
    /// <returns>文件内容</returns>
    public static string ReadAllTextEncoded(string path, Encoding encoding)
    {
        ValidatePath(path);
        StreamReader sr = new StreamReader(path, encoding);
        string content = sr.ReadToEnd();
        sr.Close();

        return content;
    }

    /// <summary>
    /// 按照缺省编码方式读取文本文件每一行的内容
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <returns>文件内容</returns>
    public static string[] ReadLines(string path)
    {
        // Splits on line breaks. A file that ends with a line break gives no trailing empty entry,
        // and an empty file gives an empty array.
        ValidatePath(path);
        ArrayList ar = new ArrayList();//定义动态数组

        StreamReader sr = new StreamReader(path);//创建文件读取流     

        string line = sr.ReadLine();//从流的当前位置到行的末尾 (\r\n) 
        while (line != null)
        {
            ar.Add(line);
            line = sr.ReadLine();
        }
        sr.Close();

        return (string[])(ar.ToArray(typeof(string)));
    }

    /// <summary>
    /// 按照指定编码方式读取文本文件每一行的内容
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <param name="encoding">编码方式</param>
    /// <returns>文件内容</returns>
    public static string[] ReadLinesEncoded(string path, Encoding encoding)
    {
        // If the file begins with a byte order mark, that mark still overrides the given encoding,
        // because this StreamReader constructor detects marks.
        ValidatePath(path);
        ArrayList ar = new ArrayList();//定义动态数组

        StreamReader sr = new StreamReader(path, encoding);//创建文件读取流     

        string line = sr.ReadLine();//从流的当前位置到行的末尾 (\r\n) 
        while (line != null)
        {
            ar.Add(line);
            line = sr.ReadLine();
        }
        sr.Close();

        return (string[])(ar.ToArray(typeof(string)));
    }



    #region 写文件
    /// <summary>
    /// 按照缺省编码方式写入文本文件
    /// </summary>
    /// <param name="path">文件路径</param>
    public static void WriteAllText(string path, string content)
    {
        ValidatePath(path);
        // Creates the file or overwrites it, and writes UTF-8 without a byte order mark.
        StreamWriter sw = new StreamWriter(path, false);//第二个参数说明是否附加数据，flase表示不附加数据
        sw.Write(content);
        sw.Close();
    }

    /// <summary>
    /// 按照指定编码方式写入文本文件
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <param name="encoding">编码方式</param>
    public static void WriteAllTextEncoded(string path, string content, Encoding encoding)
    {
        ValidatePath(path);
        StreamWriter sw = new StreamWriter(path, false, encoding);//第二个参数说明是否附加数据，flase表示不附加数据,第三个参数指定编码方式
        sw.Write(content);
        sw.Close();
    }

    /// <summary>
    /// 按照缺省编码方式写入文本文件每一行
    /// </summary>
    /// <param name="path">文件路径</param>
    public static void WriteAllLines(string path, string[] content)
    {
        ValidatePath(path);
        StreamWriter sw = new StreamWriter(path, false);//第二个参数说明是否附加数据，flase表示不附加数据
        // WriteLine appends Environment.NewLine after every entry, including the last, so
        // ReadLines gives back the same array.
        foreach (string s in content)
        {
            sw.WriteLine(s);
        }
        sw.Close();
    }

    /// <summary>
    /// 按照指定编码方式写入文本文件
    /// </summary>
    /// <param name="path">文件路径</param>
    /// <param name="encoding">编码方式</param>
    public static void WriteAllLinesEncoded(string path, string[] content, Encoding encoding)
    {
        ValidatePath(path);
        StreamWriter sw = new StreamWriter(path, false, encoding);//第二个参数说明是否附加数据，flase表示不附加数据,第三个参数指定编码方式
        foreach (string s in content)
        {
            sw.WriteLine(s);
        }
        sw.Close();
    }
    #endregion

    #endregion

    #region File Attributes

    /// <summary>
    /// 获取文件属性
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <returns>文件的System.IO.FileAttributes(枚举)属性值</returns>
    public static FileAttributes GetFileAttributes(string fileName)
    {
        // Calls the native function directly; uint.MaxValue is the Win32 INVALID_FILE_ATTRIBUTES
        // result.
        ValidatePath(fileName);
        uint attr = FileNativeMethods.GetFileAttributes(fileName);
        if (attr == uint.MaxValue)
        {
            int err = Marshal.GetLastWin32Error();
            // Win32 codes 2 and 3 mean file-not-found and path-not-found. Both become
            // FileNotFoundException, so a missing directory and a missing file look the same to
            // callers.
            if ((err == 2) || (err == 3))
                throw new FileNotFoundException();
            else
                throw new System.ComponentModel.Win32Exception(err, LocalizedText.Get(-650009875) + err);
        }
        return (FileAttributes)attr;
    }

    /// <summary>
    /// 设置文件属性
    /// </summary>
    /// <param name="fileName">文件名</param>
    /// <param name="attr">要设置的属性值</param>
    public static void SetFileAttributes(string fileName, FileAttributes attr)
    {
        ValidatePath(fileName);
        // On failure this throws a plain Exception with the error code in its message, not the
        // Win32Exception that GetFileAttributes throws.
        bool ok = FileNativeMethods.SetFileAttributes(fileName, (uint)attr);
        if (!ok)
        {
            int err = Marshal.GetLastWin32Error();
            if ((err == 2) || (err == 3))
                throw new FileNotFoundException();
            else
                throw new Exception(LocalizedText.Get(-650009875) + err);
        }
    }
    #endregion

    #region Operations

    /// <summary>
    /// The checks run in order: null or empty gives ArgumentNullException, more than 260 characters
    /// gives PathTooLongException, and whitespace only gives ArgumentException. Example: "   "
    /// passes the first two checks and fails the third.
    /// </summary>
    internal static void ValidatePath(string fileName)
    {
        if ( String.IsNullOrEmpty(fileName) )
            throw new ArgumentNullException();
        if (fileName.Length > 260)
            throw new PathTooLongException();
        if (fileName.Trim().Length == 0)
            throw new ArgumentException();
    }

    public static void SetCreationTime(string fullFileName, System.DateTime t)
    {
        // Converts to UTC first, so a time of Kind Utc passes through unchanged and a time of Kind
        // Unspecified is treated as local.
        SetCreationTimeUtc(fullFileName, t.ToUniversalTime());
    }
    public static void SetCreationTimeUtc(string fullFileName, System.DateTime t)
    {
        // ToFileTimeUtc gives 100-nanosecond ticks in Windows FILETIME form. GetBytes lays out the
        // 64-bit value in machine byte order, which matches the FILETIME low and high halves on
        // little-endian hardware.
        byte[] ft = BitConverter.GetBytes(t.ToFileTimeUtc());
        IntPtr fileHandle = IntPtr.Zero;
        ValidatePath(fullFileName);
            
        // Write access is enough for SetFileTime, and OpenExisting makes a missing file fail
        // instead of being created.
        fileHandle = OpenFileHandle(fullFileName, FileAccess.Write, FileShare.Write, CreationDisposition.OpenExisting, 0);
        if (fileHandle == (IntPtr)(-1))
        {
            int err = Marshal.GetLastWin32Error();
            if ((err == 2) || (err == 3))
                throw new FileNotFoundException();
            else
                throw new System.ComponentModel.Win32Exception(err, LocalizedText.Get(-650009875) + err);
        }
        // Only the creation slot is filled; the null slots leave the access and write times
        // unchanged.
        FileNativeMethods.SetFileTime(fileHandle, ft, null, null);
        CloseFileHandle(fileHandle);
    }

    public static void SetLastAccessTime(string fullFileName, System.DateTime t)
    {
        SetLastAccessTimeUtc(fullFileName, t.ToUniversalTime());
    }
    public static void SetLastAccessTimeUtc(string fullFileName, System.DateTime t)
    {
        byte[] ft = BitConverter.GetBytes(t.ToFileTimeUtc());
        IntPtr fileHandle = IntPtr.Zero;
        ValidatePath(fullFileName);
        
        fileHandle = OpenFileHandle(fullFileName, FileAccess.Write, FileShare.Write, CreationDisposition.OpenExisting, 0);
        if (fileHandle == (IntPtr)(-1))
        {
            int err = Marshal.GetLastWin32Error();
            if ((err == 2) || (err == 3))
                throw new FileNotFoundException();
            else
                throw new System.ComponentModel.Win32Exception(err, LocalizedText.Get(-650009875) + err);
        }
        // The middle slot of SetFileTime is the last access time; the creation and write times
        // stay as they are.
        FileNativeMethods.SetFileTime(fileHandle, null, ft, null);
        CloseFileHandle(fileHandle);
    }

    public static void SetLastWriteTime(string fullFileName, System.DateTime t)
    {
        SetLastWriteTimeUtc(fullFileName, t.ToUniversalTime());
    }

    public static void SetLastWriteTimeUtc(string fullFileName, System.DateTime t)
    {
        byte[] ft = BitConverter.GetBytes(t.ToFileTimeUtc());
        IntPtr fileHandle = IntPtr.Zero;
        ValidatePath(fullFileName);
            
        fileHandle = OpenFileHandle(fullFileName, FileAccess.Write, FileShare.Write, CreationDisposition.OpenExisting, 0);
        if (fileHandle == (IntPtr)(-1))
        {
            int err = Marshal.GetLastWin32Error();
            if ((err == 2) || (err == 3))
                throw new FileNotFoundException();
            else
                throw new System.ComponentModel.Win32Exception(err, LocalizedText.Get(-650009875) + err);
        }
        // The third slot is the last write time.
        FileNativeMethods.SetFileTime(fileHandle, null, null, ft);
        CloseFileHandle(fileHandle);
    }
    #endregion

    [CLSCompliant(false)]
    public static IntPtr OpenFileHandle(string fileName, FileAccess access, FileShare share, CreationDisposition dwCreationDisposition, int flagsAndAttributes)
    {
        // Maps the managed FileAccess value onto Win32 generic rights; any value outside the three
        // enum members falls through to GENERIC_EXECUTE.
        GenericAccessRights desiredAccess;
        switch (access)
        {
            case FileAccess.Read:
                desiredAccess = GenericAccessRights.GENERIC_READ;
                break;
            case FileAccess.ReadWrite:
                desiredAccess = GenericAccessRights.GENERIC_READ |
                    GenericAccessRights.GENERIC_WRITE;
                break;
            case FileAccess.Write:
                desiredAccess = GenericAccessRights.GENERIC_WRITE;
                break;
            default:
                desiredAccess = GenericAccessRights.GENERIC_EXECUTE;
                break;
        }

        IntPtr result = IntPtr.Zero;

        // share is passed through unchanged because the Read, Write and Delete bits of FileShare
        // have the same values as the Win32 share flags. Security attributes and template file are
        // both zero.
        result = FileNativeMethods.CreateFile(fileName,
                (uint)desiredAccess,
                (uint)share,
                0,
                (uint)dwCreationDisposition,
                (uint)flagsAndAttributes,
                0);
        // -1 is INVALID_HANDLE_VALUE. On success the caller owns the handle and must release it
        // with CloseFileHandle.
        if (result == (IntPtr)(-1))
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), LocalizedText.Get(-650009323));
        }

        return result;
    }

    public static void ReadHandle(IntPtr fileHandle, byte[] buffer, int bytesToRead, ref int bytesRead)
    {
        ValidateFileHandle(fileHandle);
        // Synchronous read with no OVERLAPPED structure. bytesRead reports how many bytes actually
        // arrived, which can be fewer than bytesToRead, and at end of file the call returns true
        // with zero.
        bool ret = FileNativeMethods.ReadFile(fileHandle,
            buffer,
            bytesToRead,
            ref bytesRead,
            IntPtr.Zero);
        if (!ret)
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), LocalizedText.Get(-650009287));
        }
    }

    public static void WriteHandle(IntPtr fileHandle, byte[] buffer, int bytesToWrite, ref int bytesWritten)
    {
        ValidateFileHandle(fileHandle);
        bool ret = FileNativeMethods.WriteFile(fileHandle,
            buffer,
            bytesToWrite,
            ref bytesWritten,
            IntPtr.Zero);
        if (!ret)
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), LocalizedText.Get(-650009308));
        }
    }

    private static void ValidateFileHandle(IntPtr fileHandle)
    {
        // Rejects both a null handle and INVALID_HANDLE_VALUE before any native call is made.
        if ((fileHandle == IntPtr.Zero) || (fileHandle.ToInt32() == -1))
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), LocalizedText.Get(-650009262));
        }
    }

    public static void CloseFileHandle(IntPtr fileHandle)
    {
        ValidateFileHandle(fileHandle);
        bool ret = FileNativeMethods.CloseHandle(fileHandle);

        if (!ret)
        {
            throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error(), LocalizedText.Get(-650009242));
        }
    }
}
