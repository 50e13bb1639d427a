/*
 * Uploads workstation data to a server over a TCP session, then offers static checks for the
 * licence that permits such uploads. HandleClient first streams the settings XML, the device info
 * XML and an 8-byte packet count, then walks the argument list and hands each item to the matching
 * Send overload. Each Send writes a task frame and the file, then reads the server's ServerTask
 * reply. A false return from Send ends the whole session. The licence checks cache a positive
 * outcome in the HasDCUplinkLicense dashboard flag, so later calls return at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using VALBERIO.Dashboard;
using VALBERIO.Model;
using VALBERIO.Network;

internal sealed class ServerFileSyncHandler : TcpSessionBase
{
    public ServerFileSyncHandler(string serverAddress, string strPort)
        : base(serverAddress, strPort)
    {
    }
    /// <summary>
    /// The stream is disposed in the finally block on every exit path, including early returns and
    /// exceptions thrown inside the loop.
    /// </summary>
    protected override void HandleClient(TcpClient client, object arg)
    {
        // arg is expected to be a List<object>; anything else makes list null, and the foreach
        // below then throws after the three header uploads have been sent.
        List<object> list = arg as List<object>;
        NetworkStream stream = client.GetStream();
        // SzBuffer is used only for the two XML uploads; the Send methods pass 1024 directly.
        const int SzBuffer = 1 * 1024; //1k send buffer
        try
        {
            TellStatus("Uplinking WS data...");
            string exeDir, settingFile, deviceInfoFile;
            long devPktCnt;

            exeDir = Dashboard.GetExePath();
            settingFile = Path.Combine(exeDir, "WS8800Setting.xml");
            // The order of settings file, device info file and packet count is fixed, since the
            // server reads them before any task frames arrive.
            if (!StreamHelper.WriteText(stream, settingFile, SzBuffer))
            {
                TellStatus("Upload WSSetting.xml failed");
                return;
            }
            exeDir = Dashboard.GetExePath();
            deviceInfoFile = Path.Combine(exeDir, VALBERIO.Model.DeviceInfoXML.GetFilenameForNonSaveDeletePurpose());
            if (!StreamHelper.WriteText(stream, deviceInfoFile, SzBuffer))
            {
                TellStatus("Upload WSAutoDeviceInfo.xml failed");
                return; // --->>
            }

            try
            {
                devPktCnt = ServerContext.GetInstance().GetPacketCnt();
                StreamHelper.WriteBytes(stream, StreamHelper.LongToBytes(devPktCnt));
            }
            catch (Exception ex)
            {
                TellStatus("Upload WS Recordset failed");
                Step(ex.Message);
                return;
            }
            // Progress numbers from WriteTextWithProgress are forwarded to Step through
            // WatchSendingFileProgress.
            Action<int> watch = WatchSendingFileProgress;

            // Items that are neither DCDataFileDevice nor LookupFileEx are skipped without any
            // message.
            foreach (object item in list)
            {
                DCDataFileDevice dataFile = item as DCDataFileDevice;
                if (dataFile != null)
                {
                    // Only a false result stops the loop; a server refusal still returns true, so
                    // the next item is sent.
                    if (!Send(stream, dataFile, watch))
                        return;
                }
                else
                {
                    LookupFileEx file = item as LookupFileEx;
                    if (file != null)
                    {
                        if (!Send(stream, file, watch, settingFile))
                            return;
                    }
                }
            }

            Step("File upload finished!");
        }
        finally
        {
            if (stream != null)
                stream.Dispose();
        }
    }

    /// <returns>false when a frame failed, so the stream is no longer in step with the server</returns>
    bool Send(NetworkStream stream, LookupFileEx file, Action<int> watch, string cfgFile)
    {
        Step(file.OrigFileName);
        Step("Uploading...");

        string filename = Path.Combine(Dashboard.GetExePath(), file.RealFileName);

        // The task message carries only the file name, not the local directory.
        ServerTask task = new ServerTask { Type = SvrTaskType.PutLookupFile, Message = Path.GetFileName(filename) };
        if (!StreamHelper.WriteObject<ServerTaskList>(stream, task.ToList(), 1024, true))
        {
            TellStatus("Send LookupFile failed");
            return false; //--->>
        }

        TellStatus("Waiting result...");
        // A ServerTaskList is written but a single ServerTask is read back as the reply.
        task = StreamHelper.ReadObject<ServerTask>(stream, 1024);
        if (null == task)
        {
            TellStatus("Server no response");
            return false; //--->>
        }
        if (!task.HasResult(SvrTaskResult.Success))
        {
            TaskResultPrompt(task);
            // A refusal is a complete exchange that leaves the stream in step, so true lets the
            // caller go on with the next item.
            return true; //--->>
        }

        TellStatus("Sending lookup...");
        // Unlike the data-file path, the lookup file is sent only after the server has accepted
        // the PutLookupFile task.
        if (!StreamHelper.WriteTextWithProgress(stream, filename, 1024, watch, 10))
        {
            TellStatus("Lookup file error:");
            return false; //--->>
        }

        TellStatus("Waiting server...");
        task = StreamHelper.ReadObject<ServerTask>(stream, 1024);
        if (null == task)
        {
            TellStatus("Server handle WS error");
            Step("Lookup done but no response");
            return false; //--->>
        }
        if (!task.HasResult(SvrTaskResult.Success))
        {
            TellStatus("Server handle WS error");
            if (!string.IsNullOrEmpty(task.Message))
                Step(task.Message);
            return true; //--->>
        }
        // After a successful lookup upload the server sends a file back, and it overwrites
        // cfgFile, which HandleClient passes as the settings file uploaded at the start.
        Exception ex = StreamHelper.SaveFileFromStream(stream, cfgFile, 1024);
        if (null != ex)
        {
            TellStatus("Server handle WS error");
            Step("Config file error:");
            return false; //--->>
        }
        TellStatus("File uploaded!");
        return true;
    }
    bool Send(NetworkStream stream, DCDataFileDevice dataFile, Action<int> watch)
    {
        Step(dataFile.FriendlyName);
        Step("Uploading...");
        //发送命令
        ServerTask task = new ServerTask { Type = SvrTaskType.PutPacketFile, Message = dataFile.FileName };
        if (!StreamHelper.WriteObject<ServerTaskList>(stream, task.ToList(), 1024, true))
        {
            TellStatus("Send LookupFile failed");
            return false; //--->>
        }
        // The data file follows the command frame straight away, with no acceptance reply in
        // between; the single reply comes after the whole file.
        if (!StreamHelper.WriteTextWithProgress(stream, dataFile.FullPathAndFileName, 1024, watch, 10))
        {
            TellStatus("Send LookupFile failed");
            return false; //--->>
        }
        TellStatus("Waiting result...");
        task = StreamHelper.ReadObject<ServerTask>(stream, 1024);
        if (null == task)
        {
            TellStatus("Server no response");
            return false; //--->>
        }

        if (!task.HasResult(SvrTaskResult.Success))
        {
            TaskResultPrompt(task);
            return true; //--->>
        }
        // A reply can hold several result flags, so Success and DeleteLocalDataFile are tested
        // separately.
        if (task.HasResult(SvrTaskResult.DeleteLocalDataFile))
        {
            try
            {
                IOHelp.FileDelete(dataFile.FullPathAndFileName);
            }
            catch
            {
                TellStatus("Server handle WS error");
                Step("Can not delete local file");
                // A failed local delete still returns true, because the exchange with the server
                // has already completed.
                return true; //--->>   
            }
        }
        TellStatus("File uploaded!");
        return true;
    }
    /// <summary>
    /// The main result picks the status text; for SvrCannnotDelete, StorageStoraged and
    /// StorageFailure the server's message is not shown.
    /// </summary>
    void TaskResultPrompt(ServerTask task)
    {
        switch (task.GetMainResult())
        {
            case SvrTaskResult.Failed:
            case SvrTaskResult.StorageIFSizeFaulty:
            case SvrTaskResult.StorageConnected:
                TellStatus("Put failed");
                if (!string.IsNullOrEmpty(task.Message))
                    Step(task.Message);
                break;
            case SvrTaskResult.DbCorrupt:
                TellStatus("Put Data Error:DB Corrupt");
                if (!string.IsNullOrEmpty(task.Message))
                    Step(task.Message);
                break;
            case SvrTaskResult.SvrCannnotDelete:
                TellStatus("Put Data Error:Server Busy");
                return;
            case SvrTaskResult.AnotherWsDataPut:
                TellStatus("Put Data Error:Server Busy");
                if (!string.IsNullOrEmpty(task.Message))
                    Step(task.Message);
                break;
            case SvrTaskResult.StorageStoraged:
                TellStatus("Put Data Error:No enough storage");
                return;
            case SvrTaskResult.StorageFailure:
                TellStatus("Put Data Error:Storage failure");
                return;
            default:
                TellStatus("Put Data Error:");
                if (!string.IsNullOrEmpty(task.Message))
                    Step(task.Message);
                break;
        }
    }


    /// <returns>
    /// true - Upload allowed
    /// false - No license now, upload denied
    /// </returns>
    public static bool IsDcUplinkLicensed()
    {
        // The cached flag skips any file access once a licence has been found.
        if (Dashboard.HasFlags(DeviceFlags.HasDCUplinkLicense))
            return true;
        // Any error on the way (no licence file, no key) counts as no licence.
        try
        {
            // Exceptions from the wireless check, such as a missing licence file, are swallowed,
            // so the licence folder is tried next.
            if (HasValidWirelessLic())
                return true;
        }
        catch
        {
        }
        try
        {
            DefaultFileCrypto dev = new DefaultFileCrypto();
            string licPath = Dashboard.GetLicPath();
            return VerifyLicFolder(licPath, ServerContext.GetInstance().GetDeviceID(), dev);
        }
        catch
        {
            return false;
        }
    }
    /// <summary>
    /// Replaces the licence file with one holding the encrypted device ID and checks the folder
    /// again; unlike IsDcUplinkLicensed, exceptions here reach the caller.
    /// </summary>
    public static bool RenewLicense()
    {
        DefaultFileCrypto dev = new DefaultFileCrypto();
        string licPath = Dashboard.GetLicPath();
        string devId = ServerContext.GetInstance().GetDeviceID();
        string filePathInUse = Path.Combine(licPath, "AreaArchives.RS8");
        if (Directory.Exists(licPath))
        {
            IOHelp.FileDelete(filePathInUse);
        }
        else
        {
            Directory.CreateDirectory(licPath);
        }
        dev.WriteEncryptedFile(filePathInUse, devId);
        return VerifyLicFolder(licPath, devId, dev);
    }
    /// <summary>
    /// Returns true and sets the flag on the first file whose path contains RS8 in any letter case
    /// and whose decrypted content equals devId. The match is made on the full path from GetFiles,
    /// not only the file name.
    /// </summary>
    private static bool VerifyLicFolder(string licpath, string devId, DefaultFileCrypto dev)
    {
        try
        {
            if (!Directory.Exists(licpath))
            {
                return false; // --->>
            }
            string[] files = Directory.GetFiles(licpath);
            if (null == files)
            {
                return false; // --->>
            }
            foreach (string filepath in files)
            {
                // A file that cannot be read or decrypted is skipped, and the search continues
                // with the remaining files.
                try
                {
                    if (filepath.ToUpper().IndexOf("RS8") >= 0)
                    {
                        string resdevid = dev.ReadEncryptedFile(filepath);
                        if (resdevid == devId)
                        {
                            Dashboard.SetFlag(DeviceFlags.HasDCUplinkLicense);
                            return true; //--->>
                        }
                    }
                }
                catch
                {
                }
            }
        }
        catch
        {
        }
        return false;
    }

    private static bool HasValidWirelessLic()
    {
        // The file is read only when the HasWireless flag is not set; otherwise the method returns
        // false.
        if (!Dashboard.HasFlags(DeviceFlags.HasWireless))
        {
            string filename = @"/root/wireless.lic";
            using (StreamReader sr = new StreamReader(filename))
            {
                while (!sr.EndOfStream)
                {
                    string line = sr.ReadLine();
                    // The first line containing the marker text sets the flag; a file without it
                    // yields false.
                    if (line.IndexOf("used count.") > -1)
                    {
                        Dashboard.SetFlag(DeviceFlags.HasDCUplinkLicense);
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Passes the progress count from the file-sending calls on to Step.
    /// </summary>
    void WatchSendingFileProgress(int n)
    {
        Step(n);
    }
}
