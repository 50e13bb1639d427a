using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using VALBERIO.Common;
using VALBERIO.DashUI;
using VALBERIO.DashUI.Device;
using VALBERIO.Model;
using VALBERIO.WinCE;
using Microsoft.Win32;
using ProcessInfo = VALBERIO.Common.ProcessInfo;

using XVH = VALBERIO.Model.XVH;
using Resources = VALBERIO.Dashboard.Properties.Resources;

namespace VALBERIO.Dashboard {
	public static partial class Dashboard {
		static AppControlAbs _activeAppControl;
		internal static IMainView _mainView;
		internal static DashboardConfig dashboard_config;

		static DeviceFlags device_flags = DeviceFlags.Animation;

		private static Action<char> _handle_key_down;
		private static Action<int> _key_up_action;

		internal static AppControlAbs GetActiveAppControl() { return _activeAppControl; }

		internal static void SetActiveAppControl(AppControlAbs value) { _activeAppControl = value; }

		public static Action<char> HandleKeyDown { get; set; }
		public static Action<int> KeyUpAction { get; set; }

		public static void TestNextLine() {

		}

		#region Utility
		internal static string GetAcronym() { return dashboard_config.GetAcronym(); }
		internal static string GetCompany() { return dashboard_config.GetCompany(); }

		public static DCSuiteXML LoadDCXML() {
			string exePath = GetExePath();
			return LoadFromPath(exePath);
		}

		// all apps will be sorted
		public static DCSuiteXML LoadFromPathSorted(out string msg) {
			string exePath = GetExePath();
			return LoadFromPathSorted(exePath, out msg);
		}
		public static DCSuiteXML LoadFromPathSorted(string pathOnly, out string msg) {
			DCSuiteXML dcsuitexml = LoadFromPath(pathOnly);
			// SortApps reports problems through msg. Callers treat a non-null msg as a failure.
			msg = dcsuitexml.SortApps();
			return dcsuitexml;
		}
		/// <summary>
		/// If no suite file can be read, the default suite from the config is used and saved at
		/// that path, so the next load finds it. If neither exists, this throws.
		/// </summary>
		public static DCSuiteXML LoadFromPath(string pathOnly) {
			DCSuiteXML result = DCSuiteXML.LoadFromPath(pathOnly);
			if (result == null) {
				result = dashboard_config.GetDefaultSuiteXml();
				if (result == null)
					throw new Exception("unable to locate application file");
				result.SaveToPath(pathOnly);
			}
			return result;
		}

		/// <summary>
		/// Runs the whole start-up. Scanner registry setup is best-effort. The mutex allows only
		/// one running dashboard, and a second copy exits without showing a view.
		/// Scanner.GlobalInit(false) always runs on the way out.
		/// </summary>
		public static void Run(DashboardConfig config) {
			try {
				try {
					SetupScannerDelay();
				} catch (Exception) { }

				using (CEMutex cem = new CEMutex()) {
					// Create returns false when another instance already owns the named mutex.
					if (cem.Create(Resources.valberioSoftwareDashboardAlreadyRunning)) {
						{
							_mainView =
								CntlHelp.CreateView(typeof(IMainView)) as IMainView;
							Init(config);
							CntlHelp.AppRun(_mainView);
						}
					}
				}
			} catch (Exception ex) {
				ShowMessage(ex.Message);
				// Init hides the taskbar, so an error must bring it back. Otherwise the device is
				// left without one.
				CEWin.TaskBar(true);  // show taskbar if exception is caught
			} finally {
				Scanner.GlobalInit(false);
			}
		}

		public static void SwitchToActiveSync() {
			if (File.Exists(Resources.activeSyncExeFullPath)) {
				ProcessStartInfo psi = new ProcessStartInfo();
				psi.FileName = Resources.activeSyncExeFullPath;
				psi.UseShellExecute = false;
				Process.Start(psi);
			}
		}

		private static void SetupScannerDelay() {
			// RemoveLock ends the lock program and deletes its executable; the delay executable
			// stays for the branch below.
			RemoveLock();
			if (File.Exists(Resources.delayExeFullPath)) {
				RegistryKey rk = Registry.LocalMachine.OpenSubKey(Resources.ads_hklm_path, true);
				if (rk != null) {
					string iton = (string)rk.GetValue(Resources.ads_hklm_path_value, string.Empty);
					// The registry marker holds the expected value. Stop the delay process, delete
					// its executable and clear the marker before switching to the advanced scanner
					// settings.
					if (iton.Equals(Resources.ads_hklm_path_value_value)) {
						try {
							KillProcesses();
							File.Delete(Resources.delayExeFullPath);
							rk.SetValue(Resources.ads_hklm_path_value, string.Empty, RegistryValueKind.String);
							rk.Flush();
							rk.Close();
							EnableAdvancedScanner();
						} catch (Exception) { }
					} else {
						rk.Flush();
						rk.Close();
						EnableDelay();
						// The delay mode keeps the key open only until its values are flushed,
						// then returns early. EnableAdvancedScanner is not reached on this path.
						KillACEng();
						return;
					}
				} else {
					EnableDelay();
					KillACEng();
					return;
				}
			} else {
				EnableAdvancedScanner();
			}
		}

		private static void KillProcesses() {
			bool process_found = false;
			String process_path = null;
			ProcessInfo[] proc_list = ProcessCE.GetProcesses();

			foreach (ProcessInfo p in proc_list) {
				// The match ignores case and uses substring containment, so any process whose full
				// path contains the delay path is taken. Only the first match is killed.
				if (p.FullPath.ToLower().Contains(Resources.delayExeFullPath.ToLower())) {
					process_path = p.FullPath;
					process_found = true;
					break;
				}
			}
			if (process_found) {
				ProcessCE.FindAndKill(process_path);
			}
		}

		private static void RemoveLock() {
			bool process_found = false;
			String process_path = null;
			ProcessInfo[] proc_list = ProcessCE.GetProcesses();

			foreach (ProcessInfo p in proc_list) {
				if (p.FullPath.ToLower().Contains(Resources.ads_lock_exe_path.ToLower())) {
					process_path = p.FullPath;
					process_found = true;
					break;
				}
			}
			if (process_found) {
				ProcessCE.FindAndKill(process_path);
			}
			if (File.Exists(Resources.ads_lock_exe_path)) {
				File.Delete(Resources.ads_lock_exe_path);
			}
		}

		/// <summary>
		/// Puts the scanner values into delay mode. Each value is written only when it differs, so
		/// repeated start-ups do not rewrite the registry.
		/// </summary>
		private static void EnableDelay() {
			//Registry Set
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Resources.ads_delay_reghive_path, true);

			if (regKey != null) {
				//Key 1
				string iton = (string)regKey.GetValue(Resources.ads_delay_reghive_path_value_1, string.Empty);
				if (iton != Resources.ads_delay_reghive_path_value_1_value) {
					regKey.SetValue(Resources.ads_delay_reghive_path_value_1, Resources.ads_delay_reghive_path_value_1_value, RegistryValueKind.String);
				}
				regKey.Flush();
				regKey.Close();
			}
			regKey = Registry.LocalMachine.OpenSubKey(Resources.ads_ce_scanner_reghive_path, true);
			if (regKey != null) {
				//Key1
				int iton = (int)regKey.GetValue(Resources.ads_delay_reghive_path_value_2, 0);
				if (iton != 4000000) {
					regKey.SetValue(Resources.ads_delay_reghive_path_value_2, 4000000, RegistryValueKind.DWord);
				}

				regKey.Flush();
				regKey.Close();
			}

			//////////////// SCANPLUGIN //////////////////
			regKey = Registry.LocalMachine.OpenSubKey(Resources.scanner_params_plugin_reghive, true);
			if (regKey != null) {
				//Key1
				int iton = (int)regKey.GetValue(Resources.ads_delay_reghive_path_value_2, 0);
				if (iton != 4000000) {
					regKey.SetValue(Resources.ads_delay_reghive_path_value_2, 4000000, RegistryValueKind.DWord);
				}

				//Key2
				int ton = (int)regKey.GetValue(Resources.ads_scanplugin_path_value_3, 100);
				if (ton != 5) {
					regKey.SetValue(Resources.ads_scanplugin_path_value_3, 5, RegistryValueKind.DWord);
				}

				//Key3
				int con = (int)regKey.GetValue(Resources.ads_scanplugin_path_value_4, 0);
				if (con != 29440) {
					regKey.SetValue(Resources.ads_scanplugin_path_value_4, 29440, RegistryValueKind.DWord);
				}

				//Key4
				int gor = (int)regKey.GetValue(Resources.ads_scanplugin_path_value_5, 0);
				if (gor != 2955) {
					regKey.SetValue(Resources.ads_scanplugin_path_value_5, 2955, RegistryValueKind.DWord);
				}

				regKey.Flush();
				regKey.Close();
			}
		}

		/// <summary>
		/// Reverts the values that EnableDelay sets. A value is overwritten only when it is still
		/// the default read here or the delay-mode value. Any other value is left untouched.
		/// </summary>
		private static void EnableAdvancedScanner() {
			//Registry Set
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey(Resources.ads_delay_reghive_path, true);
			if (regKey != null) {
				//Key1
				string iton = (string)regKey.GetValue(Resources.ads_delay_reghive_path_value_1, string.Empty);
				// An empty value or the delay value first triggers SwitchToActiveSync and then
				// writes the regular load path.
				if (iton == string.Empty || iton == Resources.ads_delay_reghive_path_value_1_value) {
					SwitchToActiveSync();
					regKey.SetValue(Resources.ads_delay_reghive_path_value_1, Resources.ads_regload1_path, RegistryValueKind.String);
				}

				regKey.Flush();
				regKey.Close();
			}

			regKey = Registry.LocalMachine.OpenSubKey(Resources.ads_ce_scanner_reghive_path, true);
			if (regKey != null) {
				//Key1
				int iton = (int)regKey.GetValue(Resources.ads_delay_reghive_path_value_2, 0);
				if (iton == 0 || iton == 4000000) {
					regKey.SetValue(Resources.ads_delay_reghive_path_value_2, 16278, RegistryValueKind.DWord);
				}

				regKey.Flush();
				regKey.Close();
			}


			//////////////// SCANPLUGIN //////////////////
			regKey = Registry.LocalMachine.OpenSubKey(Resources.scanner_params_plugin_reghive, true);
			if (regKey != null) {
				//Key1
				int iton = (int)regKey.GetValue(Resources.ads_delay_reghive_path_value_2, 0);
				if (iton == 0 || iton == 4000000) {
					regKey.SetValue(Resources.ads_delay_reghive_path_value_2, 16278, RegistryValueKind.DWord);
				}

				//Key2
				int ton = (int)regKey.GetValue(Resources.ads_scanplugin_path_value_3, 100);
				if (ton == 100 || ton == 5) {
					regKey.SetValue(Resources.ads_scanplugin_path_value_3, 0, RegistryValueKind.DWord);
				}

				//Key3
				int con = (int)regKey.GetValue(Resources.ads_scanplugin_path_value_4, 0);
				if (con == 0 || con == 29440) {
					regKey.SetValue(Resources.ads_scanplugin_path_value_4, 121, RegistryValueKind.DWord);
				}

				//Key4
				int gor = (int)regKey.GetValue(Resources.ads_scanplugin_path_value_5, 0);
				if (gor == 0 || gor == 2955) {
					regKey.SetValue(Resources.ads_scanplugin_path_value_5, 1118, RegistryValueKind.DWord);
				}


				regKey.Flush();
				regKey.Close();
			}
		}

		private static void KillACEng() {
			bool found = false;
			String file = Resources.activeSyncExeFullPath;
			ProcessInfo[] proc_list = ProcessCE.GetProcesses();

			foreach (ProcessInfo p in proc_list) {
				if (p.FullPath.ToLower().Contains(file.ToLower())) {
					found = true;
					break;
				}
			}
			// Starts the delay executable only when no process path contains the ActiveSync
			// executable path. The match ignores case.
			if (!found) {
				ProcessStartInfo psi = new ProcessStartInfo();
				psi.FileName = Resources.delayExeFullPath;
				Process.Start(psi);
			}
		}

		internal static void Init(DashboardConfig config) {
			if (config == null) {
				throw new Exception("DashboardConfig must be passed for initialization");
			}
			string acronym = config.GetAcronym();
			// Any acronym other than the two listed (null is accepted) stops initialisation.
			// dashboard_config then stays unset.
			if (acronym != null && acronym != "Janus" && acronym != "Journeys")
				return;

      dashboard_config = config;
      dashboard_config.Init();
      // The main view's keys go to whichever handlers are set at the time.
      _mainView.KeyPressAct = c => { Action<char> h = HandleKeyDown; if (h != null) h(c); };
      _mainView.KeyUpAct = k => { Action<int> h = KeyUpAction; if (h != null) h(k); };

      string exePath = GetExePath();
      DCSuiteXML dcSuiteXml = LoadFromPath(exePath);
      DeviceInfoXML deviceInfo = Init(dcSuiteXml, exePath);
      deviceInfo.SaveIfModified();
      // The device info is saved before the data-file update runs, so the language and serial are
      // stored even if that update fails.
      Init(dcSuiteXml);

      _mainView.Text = GetAcronym() + Resources.main_view_text;

      Status.Init(dashboard_config.GetAcronym());
      CEWin.TaskBar(false);

      string splashPath = dcSuiteXml.SuiteInfo.Splash;
      // A suite splash path that does not exist falls back to the config's splash path.
      if (!File.Exists(splashPath))
          splashPath = dashboard_config.GetSplashPath();
      _mainView.SetSplash(splashPath);
      // ShowMainMenu runs on the UI thread about 1000 ms later, after the splash has been shown.
      GHelper.DoUIActionLater(_mainView, ShowMainMenu, 1000);
		}

		internal static DeviceInfoXML Init(DCSuiteXML dcSuiteXml, string exePath) {
			DeviceInfoXML deviceInfo = DeviceInfoXML.LoadFromPath(exePath);
      deviceInfo.SerialNum = SerialNumber.Get();
      deviceInfo.DCVersion = GetVersion(false);

      // Languages stored only in the suite file are carried over into the device info when it has
      // none.
      if (string.IsNullOrEmpty(deviceInfo.Lang))
        deviceInfo.Lang = dcSuiteXml.SuiteInfo.Lang_Obsolete;
      Lang.Init(deviceInfo);

      return deviceInfo;
		}

    internal static void Init(DCSuiteXML dcSuiteXml) {
      try {
        string exePath = GetExePath();
        string dataPath = GetDataPath();
        // If the marker file exists beside the exe, the data-file update is skipped completely.
        if (!File.Exists(exePath + Resources.is08182)) {
          if (Directory.Exists(GetDataPath())) {
            DirectoryInfo dataFolder = new DirectoryInfo(dataPath);
            FileInfo[] files = dataFolder.GetFiles(Resources.prepricing_ext_filter);
            if (files.Length > 0) {
              UpdateDataFiles(exePath, dataPath, dcSuiteXml, files);
            }
          }
        }
      }
      catch (Exception) { }
    }
    private static void UpdateDataFiles(string exePath, string dataPath, DCSuiteXML dcSuiteXml, FileInfo[] files) {
      List<string> appsToUpdate = new List<string>();
      foreach (FileInfo file in files) {
        string fileInfo = file.Name;
        if (fileInfo.EndsWith(Resources.prepricing_ext)) {
          // Takes the app name between the first and last dot. For example, "x.Inventory.ext"
          // gives start 2 and end 11, which yields "Inventory". A name with only one dot gives a
          // length of -1, so Substring throws and the catch in Init swallows it.
          int start = fileInfo.IndexOf('.') + 1;
          int end = fileInfo.LastIndexOf('.');
          string appName = fileInfo.Substring(start, end - start);
          foreach (AppInfo info in dcSuiteXml.Apps) {
            if (info.AppName.Equals(appName)) {
              appsToUpdate.Add(file.FullName);
              break;
            }
          }
        }
      }
      if (appsToUpdate.Count == 0) return;
      DataFileXML dataFile = DataFileXML.LoadFromPath(exePath);
      foreach (string fileName in appsToUpdate) {
        // Each matching data file has its row count set to 1. The file is saved once, after all
        // matches are set.
        dataFile.SetRowCount(fileName, 1);
      }
      dataFile.Save();
    }

    private static void DeleteUpgradeFiles(string exePath) {
      exePath = GetExePath();

      //移除多余升级档案
      string[] _upgradeFiles = new string[] {
          Resources.VALBERIOCommunicationlib,
          Resources.usbScanLoadFile,
          Resources.ImagingScanLoadFile,
          Resources.commonBinaryFile,
          Resources.newcroextFile
      };
      foreach (string item in _upgradeFiles) {
        string upgradeFile = exePath + item;
        IOHelp.FileDelete(upgradeFile);
      }

      if (!File.Exists(exePath + Resources.scannercontrolFile)) {
        throw new Exception(Resources.scannercontrolFile_upgradFileMiss);
      }
      if (!File.Exists(exePath + Resources.logDLL)) {
        throw new Exception(Resources.logDLL_not_found);
      }

      // Compares the last five characters of the exe folder path with Resources.exe_ext. The path
      // must be at least five characters long, or Substring throws.
      if (exePath.Substring(exePath.Length - 5, 5) != Resources.exe_ext) {
        throw new Exception(Resources.ExceptionUpgradFileError);
      }
    }

    #endregion

    #region Message Functions

    public static void ShowMessage(string message, string button1Text, string button2Text, Action<PopupResult> ret)
    {
      ShowMessage(message, false, false, ret, button1Text, button2Text);
    }
    public static void ShowMessage(string message, string button1Text)
    {
			ShowMessage(message, false, false, null, button1Text);
		}
    public static void ShowJourneysMessage(string message)
    {
      ShowJourneysMessage(message, false, false, null, Lang.Get("Text0001"));
    }
    public static void ShowJourneysMessage(string message, string button1Text, string button2Text, Action<PopupResult> ret)
    {
      ShowJourneysMessage(message, false, false, ret, button1Text, button2Text);
    }
		public static void ShowMessage(string message) {
			ShowMessage(message, false, false, null, Lang.Get("Text0001"));
		}
    public static void AlertMessage(string message)
    {
			ShowMessage(message, false, true, null, Lang.Get("Text0001"));
    }

    public static void AskForTextInput(string message, Action<PopupResult> ret)
    {
			ShowMessage(message, true, false, ret, Lang.Get("Text0001"));
		}
    public static void JourneysAskForTextInput(string password, string message, Action<PopupResult> ret)
    {
      ShowMessage(password, message, false, true, ret);
    }

		private static void ShowMessage(string message, bool inputable, bool beep, Action<PopupResult> ret, params string[] buttons) {
			if (beep)
				Scanner.DefaultAlertAction();
			CntlHelp.Popup(message, inputable, ret, buttons);
		}
    private static void ShowJourneysMessage(string message, bool inputable, bool beep, Action<PopupResult> ret, params string[] buttons)
    {
      if (beep)
        Scanner.DefaultAlertAction();
      CntlHelp.Popup(message, inputable, ret, buttons);
    }
    // Asks for a text (such as the password); the answer reaches ret.
    private static void ShowMessage(string password, string message, bool inputable, bool beep, Action<PopupResult> ret)
    {
      if (beep)
        Scanner.DefaultAlertAction();
      CntlHelp.Popup(message, true, ret, Lang.Get("Text0001"), Lang.Get("Cancel"));
    }

    #endregion

    /// <summary>
    /// The exe's folder, always ending with a separator, so callers can append a file name
    /// directly, as in exePath + Resources.logDLL.
    /// </summary>
    public static string GetExePath() {
			return Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + Path.DirectorySeparatorChar;
		}

		public static string GetDataPath() {
			string path = GetExePath();
			// Drops the last five characters of the exe folder and appends "Data/". For example,
			// "/APP/bin/" (9 characters) becomes "/APP" + "Data/" = "/APPData/". The result
			// depends on the exe folder path being longer than five characters.
			return path.Remove(path.Length - 5, 5) + "Data" + Path.DirectorySeparatorChar;
		}

		public static string GetLicPath() {
			string path = GetExePath();
			// Uses the same five-character trim as GetDataPath, so the licence folder sits beside
			// the data folder.
			return path.Remove(path.Length - 5, 5) + "Lic" + Path.DirectorySeparatorChar;
		}

		public static bool IsJourneys() { return dashboard_config.IsJourneys(); }

		public static string GetVersion(bool includeSubVersion) {
			// This uses the calling assembly, not this one, so the version belongs to whoever
			// calls it.
			Version v = Assembly.GetCallingAssembly().GetName().Version;
			// ToString(2) keeps major and minor only. For example, 3.75.9354.0 gives "3.75".
			string _version = v.ToString(2);
			if (includeSubVersion) {
				string subVersion = dashboard_config.GetVersionString();
				if (subVersion != null) {
					// A sub-version containing "_R" only changes the prefix, giving "Branch_3.75",
					// and the sub-version text itself is dropped.
					if (subVersion.Contains("_R")) {  // branch version
						_version = "Branch_" + _version;
					} else {
						subVersion = subVersion.Trim();
						if (subVersion != string.Empty) {
							// Replace: "v3.75.9354.0, Feb  7 2013 11:55:25" 
							// To: "v3.75.9354.0 Feb  7 2013 11:55:25"
							subVersion = subVersion.Replace(Resources.comma, string.Empty).Replace('\n', ' ');
							_version = _version + " " + subVersion;
						}
					}
				}
			}
			return _version;
		}

		public static string GetVersionValue() {
			Version v = Assembly.GetCallingAssembly().GetName().Version;
			return v.ToString(2);
		}

		public static bool HasFlags(DeviceFlags flags) {
			// True only when every bit in flags is set. Zero always returns true.
			return (device_flags & flags) == flags;
		}

		internal static void SetFlags(DeviceFlags flags) {
			device_flags |= flags;
		}

		/// <summary>
		/// Replaces the header-screen control with a full app built from the same AppInfo. The
		/// header's open DB is handed to the new control.
		/// </summary>
		public static void DocLoadedFromHeader() {
			HeaderScreenLogic c = GetActiveAppControl() as HeaderScreenLogic;
			AppControlAbs t = AppControlAbs.CreateApp(dashboard_config, GetActiveAppControl().AppInfo);
			if (t != null) {
				t.OnModifyFieldInfo();
				try {
					t.Logic.DBOpen(c.DB, t.AppInfo);
				} catch (Exception ex1) {
					Scanner.Stop();
					if (ex1 != null && !XVH.IsNullOrWhiteSpace(ex1.Message))
						ShowMessage(ex1.Message);
					t.Dispose();
					// After a failed open, the dashboard returns to the main menu instead of
					// keeping a half-opened app.
					ExitApp();
					return;
				}
			}
			if (t != null) {
				// The DB reference is cleared so that c no longer holds it when it is disposed
				// below.
				c.DB = null;
				SetActiveAppControl(t);
				SetupAppBasic();
			} else {
				Scanner.Stop();
				ShowMessage(Resources.InvalidApp);
				HandleKeyDown = null;
				KeyUpAction = null;
				ExitApp();          //Reloading Dashboard
				return;
			}
			if (c != null)
				c.Dispose();
			Status.StopLoading();
			Delay.End();
		}

		public static bool DocLoaded(string filename, bool append) {
			return DocLoaded(filename, append, GetActiveAppControl().AppInfo);
		}

    public static bool LoadJourneysViewApp(string filename, bool append, AppInfo info)
    {
      AppControlAbs temp = GetActiveAppControl();
      AppControlAbs ctrl = AppControlAbs.CreateViewApp(dashboard_config, info);

      if (ctrl == null)
      {
        ShowMessage(Resources.InvalidApp);
        return false;
      }
      {
        ctrl.OnModifyFieldInfo();
        try
        {
          if (ctrl.AppInfo.Driver != null)
          {
            // Demo and description drivers open the file on the control itself. All other drivers
            // open it through the control's Logic.
            if( ctrl.AppInfo.Driver == Resources.DemoApp_Driver || ctrl.AppInfo.Driver == Resources.Description_Driver)
            {
              ctrl.DBOpen(filename, ctrl.AppInfo, append);
            }
            else
            {
              ctrl.Logic.DBOpen(filename, ctrl.AppInfo, append);
            }
          }
          else
          {
            ctrl.Logic.DBOpen(filename, ctrl.AppInfo, append);
          }
        }
        catch (Exception ex)
        {
          Scanner.Stop();
          if (ex != null && !XVH.IsNullOrWhiteSpace(ex.Message))
            ShowMessage(ex.Message);
          ctrl.Dispose();
          return false;
        }
      }
      SetActiveAppControl(ctrl);
      // The previous control is disposed only once its replacement is open and active. If that
      // fails, the old one stays active.
      if (temp != null) temp.Dispose();    // 需要及时释放以前的APP控件
      if (GetActiveAppControl().App != null)
      {
        SetupAppBasic();
      }
      else
      {
        Scanner.Stop();
        ShowMessage(Resources.InvalidApp);
        HandleKeyDown = null;
        KeyUpAction = null;
      }
      Status.StopLoading();
      Delay.End();

      return true;
    }

    public static bool LoadJourneysEditApp(string filename, bool append, AppInfo info, string binNo)
    {
      AppControlAbs temp = GetActiveAppControl();
      AppControlAbs ctrl = AppControlAbs.CreateApp(dashboard_config, info, binNo);

      if (ctrl == null)
      {
        ShowMessage(Resources.InvalidApp);
        return false;
      }
      {
        ctrl.OnModifyFieldInfo();
        try
        {
          if (ctrl.AppInfo.Driver != null)
          {
            if (ctrl.AppInfo.Driver == Resources.DemoApp_Driver || ctrl.AppInfo.Driver == Resources.Description_Driver)
            {
              ctrl.DBOpen(filename, ctrl.AppInfo, append);
            }
            else
            {
              ctrl.Logic.DBOpen(filename, ctrl.AppInfo, append);
            }
          }
          else
          {
            ctrl.Logic.DBOpen(filename, ctrl.AppInfo, append);
          }
        }
        catch (Exception ex)
        {
          Scanner.Stop();
          if (ex != null && !XVH.IsNullOrWhiteSpace(ex.Message))
            ShowMessage(ex.Message);
          ctrl.Dispose();
          return false;
        }
      }
      SetActiveAppControl(ctrl);
      // The previous control is disposed only once its replacement is open and active. If that
      // fails, the old one stays active.
      if (temp != null) temp.Dispose();    // 需要及时释放以前的APP控件
      if (GetActiveAppControl().App != null)
      {
        SetupAppBasic();
      }
      else
      {
        Scanner.Stop();
        ShowMessage(Resources.InvalidApp);
        HandleKeyDown = null;
        KeyUpAction = null;
      }
      Status.StopLoading();
      Delay.End();
      
      return true;
    }

    /// <summary>
    /// Header-screen apps run their own Init first and become active only if it succeeds. Other
    /// apps are created and their file opened.
    /// </summary>
    public static bool DocLoaded(string filename, bool append, AppInfo info) {
      AppControlAbs temp = GetActiveAppControl();
			if (info.Has(AppFlags.HeaderScreen)) {
        HeaderScreenLogic h = new HeaderScreenLogic(info);
				if (!h.Init(filename, append)) {
					h.Dispose();
					return false;
				}
				SetActiveAppControl(h);
			}else {
				AppControlAbs ctrl = AppControlAbs.CreateApp(dashboard_config, info);
				if (ctrl != null) {
					ctrl.OnModifyFieldInfo();
					try {
						if (ctrl.AppInfo.Driver != null) {
							if (ctrl.AppInfo.Driver == Resources.DemoApp_Driver || ctrl.AppInfo.Driver == Resources.Description_Driver) {
								ctrl.DBOpen(filename, ctrl.AppInfo, append);
							} else {
								ctrl.Logic.DBOpen(filename, ctrl.AppInfo, append);
							}
						}else {
							ctrl.Logic.DBOpen(filename, ctrl.AppInfo, append);
						}
						
					} catch (Exception ex) {
						Scanner.Stop();
						if (ex != null && !XVH.IsNullOrWhiteSpace(ex.Message))
							ShowMessage(ex.Message);
						ctrl.Dispose();
						return false;
					}
				} else
					return false;
				SetActiveAppControl(ctrl);
			}
			if (GetActiveAppControl().App != null) {
				SetupAppBasic();
			} else {
				Scanner.Stop();
				ShowMessage(Resources.InvalidApp);
				HandleKeyDown = null;
				KeyUpAction = null;
			}
      
      // The previous control is disposed only after the new one is active, so key handlers never
      // point at a disposed control during the switch.
      if(temp != null)
          temp.Dispose();
			Status.StopLoading();
			Delay.End();
			return true;
		}

		#region Internal

		/// <summary>
		/// If the main view cannot be destroyed cleanly, the process is ended through
		/// CntlHelp.Exit.
		/// </summary>
		internal static void OnClose(bool sawShutdownUserMessage) {
			EventHandler closing = CloseFormEvent;
			if (closing != null)
				closing(null, EventArgs.Empty);
			Status.Destroy();
			try {
				_mainView.Destroy();
			} catch {
				CntlHelp.Exit();
			}
		}

		private static void SendSleepMessageToMainAppFormIfRequired(DashPowerOnMessageType powerOnMessageType) {
			if (powerOnMessageType == DashPowerOnMessageType.PwrOffManualReset) {
				RegistryKey regKey = null;

				try {
					regKey = Registry.LocalMachine.OpenSubKey(Resources.ads_pwr_manuall_reset_reghive_path, true);
					// Both values are deleted only when the first one matches, ignoring case. A
					// missing value makes ToUpper throw, and the empty catch ignores it.
					if (regKey != null && ((String)regKey.GetValue(Resources.ads_pwr_manual_reset_key1)).ToUpper() == Resources.ads_pwr_manual_reset_key1_value.ToUpper()) {
						regKey.DeleteValue(Resources.ads_pwr_manual_reset_key1);
						regKey.DeleteValue(Resources.ads_pwr_manual_reset_key2);
					}
				} catch {
				}

				if (regKey != null)
					regKey.Close();
			}
		}

		#endregion

		internal static void SetMainView(AppControlAbs ctrl) {
			Action a = null;
			// This can be called off the UI thread. It re-posts itself there and returns.
			if (_mainView.InvokeRequired) {
				_mainView.BeginInvoke(
					a = () => { SetMainView(ctrl); });
				return;
			}
			// The new control becomes the active one; the one it replaces is done with. A control
			// that could not be created (null) leaves the current one active.
			if (ctrl == null)
				return;
			AppControlAbs old = GetActiveAppControl();
			SetActiveAppControl(ctrl);
			if (old != null && old != ctrl)
				old.Dispose();
			Delay.Start();
			Status.Loading(() => {
				_mainView.SetView(ctrl.App);
			});
		}

		public static void AppClicked(int appIndex) {
			// Delay.Yes blocks repeated taps while an app is still loading.
			if (Delay.Yes)
				return;
			Delay.Start();
			// Resolving network status is paused while the app loads. ExitApp switches it back on
			// resume.
			StatusBar.NetworkStatus.Mode = StatusBar.NetStatMode.NoResolve;
			// For performance, set network status to 'NoResolve',
			// then switch it back to 'ResolveAlways' in method 'Dashboard.ExitApp'
			// 解析相关信息
			// 将鼠标箭头给隐藏掉
			CntlHelp.HideCursor();
			Status.Loading(() => {
			  try {
				string exePath = GetExePath();

				// Config-supplied apps take priority. The sorted suite file is used only when the
				// config gives none. appIndex must be within the list, or indexing throws.
				List<AppInfo> apps = dashboard_config.GetAppInfo();
				if (apps == null || apps.Count == 0) {
					string msg;
					DCSuiteXML dcsuitexml = LoadFromPathSorted(exePath, out msg);
					if (msg != null)
						throw new Exception(msg);
					apps = dcsuitexml.Apps;
					if (apps == null || apps.Count == 0)
						throw new ApplicationException(Resources.unable_to__loc_app);
				}

				AppInfo appInfo = apps[appIndex];
				// Exception if driver is not found!
				if (appInfo.AppType != AppType.DeviceUtility) {
					// Framework should verify the availability of drivers. If not, an error message should be given and return
					if (appInfo.AppType == AppType.Capture && appInfo.Driver != "NoReadOperator" && appInfo.Driver != "DummyReadOperator") {
						string driverPath = Path.Combine(exePath, appInfo.Driver + Resources.s_driver_ext);
						if (!File.Exists(driverPath))
							throw new Exception(Resources.driver + Path.GetFileNameWithoutExtension(appInfo.Driver) + Resources.driver_unavailable);
					}

					// A capture control is preferred. A Demo app falls back to a plain app when no
					// capture control is created. Other apps with no valid capture fields get a
					// plain app.
					if (appInfo.AppType == AppType.Demo || appInfo.HasValidCaptureFields) {
						AppControlAbs aac = AppControlAbs.CreateCaptureApp(dashboard_config, appInfo);
						if (aac != null) {
							SetMainView(aac);
							SetupAppBasic();
							return;
						} else {
							// Null also comes back when CreateCaptureApp has opened the app on its
							// data file itself; the app is not opened a second time then.
							AppControlAbs opened = GetActiveAppControl();
							if (appInfo.AppType == AppType.Demo && (opened == null || opened.AppInfo != appInfo)) {
								SetMainView(AppControlAbs.CreateApp(dashboard_config, appInfo));
								GetActiveAppControl().OnModifyFieldInfo();
								SetupAppBasic();
								return;
							}
						}
					} else {
						SetMainView(AppControlAbs.CreateApp(dashboard_config, appInfo));
						GetActiveAppControl().OnModifyFieldInfo();
						SetupAppBasic();
						return;
					}
				} else {
					// Device utilities are launched outside the dashboard and never become the
					// active control.
					UtilityLauncher.Run(appInfo.Driver, appInfo.FriendlyName);
				}
			  } catch (Exception ex) {
				ShowMessage(ex.Message);
			  } finally {
				Delay.End();
				Status.StopLoading();
			  }
			});
		}
		public static void AppClickedJourneys(int appIndex)
		{
			if (Delay.Yes)
				return;
			Delay.Start();
			Status.Loading(() => {
			  try {
				string exePath = GetExePath();
				List<AppInfo> apps = dashboard_config.GetAppInfo();
				if (apps == null || apps.Count == 0) {
					string msg;
					DCSuiteXML dcsuitexml = LoadFromPathSorted(exePath, out msg);
					if (msg != null)
						throw new Exception(msg);
					apps = dcsuitexml.Apps;
					if (apps == null || apps.Count == 0)
						throw new ApplicationException(Resources.unable_to__loc_app);
				}
				AppInfo appInfo = apps[appIndex];
				// Only Capture (view mode) and Conversion apps open here. Other app types do
				// nothing.
				switch (appInfo.AppType)
				{
					case AppType.Capture:
                        SetMainView(AppControlAbs.CreateViewApp(dashboard_config, appInfo));
                        GetActiveAppControl().OnModifyFieldInfo();
                        SetupAppBasic();
						break;
					case AppType.Conversion:
                        SetMainView(AppControlAbs.CreateApp(dashboard_config, appInfo));
                        GetActiveAppControl().OnModifyFieldInfo();
                        SetupAppBasic();
						break;
				}
			  } catch (Exception ex) {
				ShowMessage(ex.Message);
			  } finally {
				Delay.End();
				Status.StopLoading();
			  }
			});
		}

		private static bool SetupMainView(int appIndex) {
			string exePath = GetExePath();

			List<AppInfo> apps = dashboard_config.GetAppInfo();
			if (apps == null || apps.Count == 0) {
				string msg;
				DCSuiteXML dcsuitexml = LoadFromPathSorted(exePath, out msg);
				if (msg != null)
					throw new Exception(msg);
				apps = dcsuitexml.Apps;
				if (apps == null || apps.Count == 0)
					throw new ApplicationException(Resources.unable_to__loc_app);
			}

			AppInfo appInfo = apps[appIndex];
			if (appInfo.AppType != AppType.DeviceUtility) {
				// Framework should verify the availability of drivers. If not, an error message should be given and return
				if (appInfo.AppType == AppType.Capture && appInfo.Driver != "NoReadOperator" && appInfo.Driver != "DummyReadOperator") {
					string driverPath = Path.Combine(exePath, appInfo.Driver + Resources.s_driver_ext);
					if (!File.Exists(driverPath))
						throw new Exception(Resources.driver + Path.GetFileNameWithoutExtension(appInfo.Driver) + Resources.driver_unavailable);
				}

				if (appInfo.AppType == AppType.Demo || appInfo.HasValidCaptureFields) {
					AppControlAbs aac = AppControlAbs.CreateCaptureApp(dashboard_config, appInfo);
					if (aac != null) {
						SetActiveAppControl(aac);
						return SetupAppBasic();
					} else {
						if (appInfo.AppType == AppType.Demo) {
							SetActiveAppControl(AppControlAbs.CreateApp(dashboard_config, appInfo));
							GetActiveAppControl().OnModifyFieldInfo();
							return SetupAppBasic();
						}
					}
				} else {
					SetActiveAppControl(AppControlAbs.CreateApp(dashboard_config, appInfo));
					GetActiveAppControl().OnModifyFieldInfo();
					return SetupAppBasic();
				}
			} else {
				UtilityLauncher.Run(appInfo.Driver, appInfo.FriendlyName);
			}

			return false;
		}

		/// <summary>
		/// Starts the active control and shows its view. On a false OnStart or an exception, the
		/// scanner is stopped and the control disposed. Returns true only when the view is shown.
		/// </summary>
		internal static bool SetupAppBasic() {

			if (GetActiveAppControl() != null) {
				try {
					if (GetActiveAppControl().OnStart()) {
						IAppView app = GetActiveAppControl().App;
						if (app == null)
							return false;

						// The view is sized to 240 x 305, which fits the usable screen area.
						app.Size = new System.Drawing.Size(240, 305);    //240, 305

						// mimic actual screen size that loses last 6 pixel at the bottom.
						_mainView.SetView(app);
						app.Visible = true;
						app.BringToFront();
						// The input starts in the app's focus field.
						Focus();

						// The key handlers are cached so that the same delegate instances are
						// reused on every app switch.
						if (_handle_key_down == null)
							_handle_key_down = GlobalSetKeyDownAction;
						HandleKeyDown = _handle_key_down;
						if (_key_up_action == null)
							_key_up_action = GlobalSetKeyUpAction;
						KeyUpAction = _key_up_action;
						return true;
					}
				} catch (Exception ex1) {
					ShowMessage(ex1.Message);
				}
				Scanner.Stop();
				GetActiveAppControl().Dispose();
			}
			return false;
		}

		public static void ExitApp() {
			// The exit task is cached so that Status.Loading always receives the same delegate.
			if (_exit_app == null)
				_exit_app = ExitAppTask;

			Status.Loading(_exit_app);
		}

		public static void Focus() {
			AppControlAbs current = GetActiveAppControl();
			if (current == null)
				return;
			ControlLogic logic = current.Logic;
			if (logic == null) return;
			logic.SetFocusField();
		}

		private static void GlobalSetKeyDownAction(char key) {
			GetActiveAppControl().OnKeyPressPreview(key);
		}
		private static void GlobalSetKeyUpAction(int key) {
			GetActiveAppControl().OnKeyUpPreview(key);
		}
    private static Action _exit_app;

		private static void ExitAppTask() {
			// The scanner is stopped and the key handlers are detached before dispose, so no scan
			// or key event reaches a disposed control.
			Scanner.Stop();
			HandleKeyDown = null;
			KeyUpAction = null;

			if (GetActiveAppControl() != null) {
				GetActiveAppControl().Dispose();
			}

      if(dashboard_config.IsJourneys())
      {
         SetActiveAppControl(new MainMenuLogic());
      }
      else
      {
          SetActiveAppControl(new MainMenuLogic());
      }
                
			// The main menu always becomes the active control after an app exits.
			SetupAppBasic();

			// Let's resume resolving
			if (PowerNotify.GetMessageType() == DashPowerOnMessageType.PwrOnResume) {
				StatusBar.NetworkStatus.Mode = StatusBar.NetStatMode.ResolveAlways;
			}
			Delay.End();
			Status.StopLoading();
		}
	}
}
