namespace VALBERIO.Dashboard.Properties
{
    /// <summary>
    /// The dashboard's string resources: names, paths and messages.
    /// </summary>
    public partial class Resources
    {
        // start
        internal const string valberioSoftwareDashboardAlreadyRunning = "VALBERIODashboardAlreadyRunning";
        /// <summary>
        /// The leading space is part of the text.
        /// </summary>
        internal const string main_view_text = " Dashboard";
        internal const string comma = ",";

        // data files that have a prepricing file, named like "x.<AppName>.prepricing"
        internal const string is08182 = "is08182";
        internal const string prepricing_ext = ".prepricing";
        /// <summary>
        /// The same extension as a file-search pattern, for listing the prepricing files of a
        /// folder.
        /// </summary>
        internal const string prepricing_ext_filter = "*.prepricing";

        // opening apps
        internal const string unable_to__loc_app = "Unable to locate the applications.";
        internal const string s_driver_ext = ".dll";
        /// <summary>
        /// Joined as driver + name + driver_unavailable, e.g. "Driver DemoApp is unavailable."; the
        /// trailing and leading spaces do the spacing.
        /// </summary>
        internal const string driver = "Driver ";
        internal const string driver_unavailable = " is unavailable.";
        internal const string DemoApp_Driver = "DemoApp";
        internal const string Description_Driver = "Description";
        internal const string InvalidApp = "Invalid application.";

        // scanner delay set-up: device programs and registry keys
        internal const string delayExeFullPath = @"\Windows\ScanDelay.exe";
        internal const string activeSyncExeFullPath = @"\Windows\repllog.exe";
        internal const string ads_lock_exe_path = @"\windows\adslock.exe";
        /// <summary>
        /// Registry key paths below a hive; they name no hive root.
        /// </summary>
        internal const string ads_hklm_path = @"Software\VALBERIO\ScanDelay";
        internal const string ads_hklm_path_value = "Installed";
        internal const string ads_hklm_path_value_value = "1";
        internal const string ads_delay_reghive_path = @"Drivers\BuiltIn\ScanDelay";
        internal const string ads_delay_reghive_path_value_1 = "Dll";
        internal const string ads_delay_reghive_path_value_1_value = "ScanDelay.dll";
        internal const string ads_regload1_path = "Scanner.dll";
        internal const string ads_delay_reghive_path_value_2 = "Delay";
        internal const string ads_ce_scanner_reghive_path = @"Drivers\BuiltIn\Scanner";
        internal const string scanner_params_plugin_reghive = @"Software\Scanner\Params\Plugin";
        internal const string ads_scanplugin_path_value_3 = "Timeout";
        internal const string ads_scanplugin_path_value_4 = "Flags";
        internal const string ads_scanplugin_path_value_5 = "Mode";

        // power
        internal const string ads_pwr_manuall_reset_reghive_path = @"System\State\Power";
        internal const string ads_pwr_manual_reset_key1 = "ManualReset";
        /// <summary>
        /// Written as the text "TRUE".
        /// </summary>
        internal const string ads_pwr_manual_reset_key1_value = "TRUE";
        internal const string ads_pwr_manual_reset_key2 = "ResetTime";

        // upgrade files
        internal const string VALBERIOCommunicationlib = "VALBERIOComm.dll";
        internal const string usbScanLoadFile = "UsbScan.dll";
        internal const string ImagingScanLoadFile = "ImagingScan.dll";
        internal const string commonBinaryFile = "Common.bin";
        internal const string newcroextFile = "NewCroExt.dll";
        internal const string scannercontrolFile = "ScannerControl.dll";
        internal const string scannercontrolFile_upgradFileMiss = "The upgrade misses ScannerControl.dll.";
        internal const string logDLL = "Log.dll";
        internal const string logDLL_not_found = "Log.dll was not found.";
        /// <summary>
        /// This is a folder fragment with a separator at each end. Path.Combine takes a second part
        /// that starts with a separator as rooted and drops the part before it.
        /// </summary>
        internal const string exe_ext = @"\BIN\";
        internal const string ExceptionUpgradFileError = "The upgrade files are not in the program folder.";
    }
}
