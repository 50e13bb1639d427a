/*
 * Builds and runs the dashboard's settings screen. NewSettingBtns turns each configured name into
 * a button through CreateButton, drops names it does not know and moves ExitApp to the end.
 * Buttons start TaskMgr with a page argument, run touch calibration, exit to the OS behind an
 * optional password, confirm a shutdown, or launch the configured Configure program. The launched
 * program is held in LaunchedProcess until StopProcess closes it. A Configure launch is polled
 * every two seconds so the dashboard hides while the program runs and comes back after it exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using VALBERIO.Common;
using VALBERIO.DashUI;
using VALBERIO.Dashboard;
using Model = VALBERIO.Model;
using Properties = VALBERIO.Dashboard.Properties;

internal sealed class SettingsApp : AppControlAbs {
	/// <summary>
	/// Loaded in OnStart from the suite settings. When it is null or empty, ExitToOs skips the
	/// password prompt.
	/// </summary>
	private string setpw;
	/// <summary>
	/// Collects the characters typed between Enter presses. It is cleared on Enter and whenever it
	/// grows past 50 characters.
	/// </summary>
	private System.Text.StringBuilder resetBuffer = new System.Text.StringBuilder();
	/// <summary>
	/// 记录可由设置按钮调用的外部控制程序路径。
	/// </summary>
	public string TargetLink = string.Empty;
	/// <summary>
	/// Set by StartTaskMgr and LaunchTarget, and released and cleared by StopProcess.
	/// </summary>
	public Process LaunchedProcess;

	public SettingsApp()
		: base( null, false ) {
	}

	private ISettingsView GetSettingsView() {
		return this.App as ISettingsView;
	}
	protected override IAppView GetNewViewInstance() {
		return CntlHelp.CreateView( typeof( ISettingsView ) ) as ISettingsView;
	}
	protected override void OnViewCreated() {
		ISettingsView v = this.GetSettingsView();
		string ver = "VALBERIO" + Dashboard.GetVersion( true );
		List<ISettingsBtn> btns = this.NewSettingBtns( v );
		v.Init( ver, Lang.Get( "Settings" ), btns );
		v.HomeButtonUp = new Action( Dashboard.ExitApp );
		// Lets the view close a launched program through StopProcess.
		v.EndProcess = new Action( this.StopProcess );
	}

	#region 启动/禁用
	public override void DBOpen( string dataSource, Model.AppInfo app, bool append ) {
	}
	protected override void OnCleanup() {
		// checkProcTimer is only created by LaunchTarget, so it may still be null here.
		if ( checkProcTimer != null ) {
			checkProcTimer.Dispose();
		}
	}
	public override bool OnStart() {
		this.setpw = Dashboard.LoadDCXML().SuiteInfo.SettingsPW;
		return true;
	}
	#endregion 启动/禁用

	public override void OnModifyFieldInfo() {
	}

	public override void OnKeyPressPreview( char key ) {
		if ( key == '\r' ) {
			string resetKeys = resetBuffer.ToString();
			// Only the end of the buffer is compared, so keys typed before the sequence don't
			// matter. If the Wi-Fi MAC lookup fails, the message shows "null" in its place.
			if ( resetKeys.EndsWith( "@1@2@3" ) ) {
				string wmacStr = null;
				try {
					wmacStr = ServerContext.GetInstance().GetWifiMac();
				} catch {
				}
				System.Text.StringBuilder sb = new System.Text.StringBuilder( "SN[" );
				sb.Append( SerialNumber.Get() ).Append( ']' );
				sb.Append( "  WIFI-MAC[" ).Append( wmacStr != null ? wmacStr : "null" );
				Dashboard.ShowMessage( sb.ToString() );
			}
			resetBuffer.Length = 0;
		} else {
			resetBuffer.Append( key );
			// The 50-character cap keeps the buffer small when Enter never comes, but a sequence
			// cut by the reset is lost.
			if ( resetBuffer.Length > 50 ) {
				resetBuffer.Length = 0;
			}
		}
	}
	public override void OnKeyUpPreview( int key ) {
	}
	public override void OnMouseMove() {
	}

	private List<ISettingsBtn> NewSettingBtns( ISettingsView v ) {
		var views = LoadButtonDefinitions();
		System.Drawing.Size sz = new System.Drawing.Size( 164, 26 );
		List<ISettingsBtn> btns = new List<ISettingsBtn>();
		for ( uint i = 0; i < views.Count; i++ ) {
			Model.SettingsBtn view = views[( int )i];
			string name = view.Name;
			// Skipped here, ExitApp is appended after the loop with index 99.
			if ( name == "ExitApp" ) {         //退出按钮排列到末尾
				continue;
			}
			// Any name starting with Configure stores its link as TargetLink if that file exists,
			// and later matches overwrite earlier ones. CreateButton only knows the exact name
			// "Configure", so a name like "Configure2" sets the link but gets no button.
			if ( name.IndexOf( "Configure" ) == 0 ) {
				try {
					if ( File.Exists( view.Link ) ) {
						this.TargetLink = view.Link;
					}
				} catch {
				}
			}
			// Indices are 1-based positions in the definition list, so skipped names leave gaps.
			ISettingsBtn btn = CreateButton( v, sz, name, i + 1 );
			if ( btn != null ) {
				btns.Add( btn );
			}
		}
		btns.Add( CreateButton( v, sz, "ExitApp" , 99) );
		return btns;
	}

	public static List<Model.SettingsBtn> LoadButtonDefinitions() {
            List<Model.SettingsBtn> views = null;
		try {
                Dashboard.TestNextLine();
                views = Dashboard.LoadDCXML().SuiteInfo.Btns;
		} catch {
		}
		// A failed load and an empty list both fall back to five default buttons. ShutDown and
		// Configure are not among them, and ExitApp is still appended by NewSettingBtns.
		if ( views == null ) {
			views = new List<Model.SettingsBtn>();
		}
		if ( views.Count <= 0 ) {
                views.Add( new Model.SettingsBtn( "Calibrate" ) );
                views.Add( new Model.SettingsBtn( "TaskMgr" ) );
                views.Add( new Model.SettingsBtn( "DateTime" ) );
                views.Add( new Model.SettingsBtn( "PowerMgr" ) );
                views.Add( new Model.SettingsBtn( "About" ) );
		}
		return views;
	}
	
	public void LaunchTarget() {
		// The view is disabled and Delay.SuperYes set to 1 while the program runs. Both are
		// restored either in the catch below or by CheckWimConfigProcs. If TargetLink is still
		// empty, Process.Start throws and the catch reports the missing handler.
		this.GetSettingsView().Enabled = false;
		Delay.SuperYes = 1;
		try {
			LaunchedProcess = Process.Start( TargetLink, Lang.GetCulture() );
			// Any timer left from an earlier launch is disposed before a new one starts polling
			// every 2000 ms.
			if ( checkProcTimer != null ) {
				checkProcTimer.Dispose();
			}
			checkProcTimer = new TimerEx();
			checkProcTimer.Interval = 2000;
			checkProcTimer.Tick = new Action( this.CheckWimConfigProcs );
			checkProcTimer.Start();
		} catch {
			this.StopProcess();
			Dashboard.ShowMessage( "Warning" + Lang.Get( "NoSettingHandler" ) );
			this.GetSettingsView().Enabled = true;
			Delay.SuperYes = 0;
		}
	}

	private TimerEx checkProcTimer;
	private void CheckWimConfigProcs() {
		// The timer ticks on a pool thread; the check runs on the view's thread.
		ISettingsView v = this.GetSettingsView();
		if ( v.InvokeRequired ) {
			v.BeginInvoke( new Action( this.CheckWimConfigProcs ) );
			return;
		}
		try {
			// While the process runs the dashboard hides behind it; once it has ended, polling
			// stops and the dashboard comes back.
			if ( LaunchedProcess.HasExited ) {
				checkProcTimer.Stop();
				this.StopProcess();
				Dashboard.SetVisible( true );
				v.Enabled = true;
				Delay.SuperYes = 0;
			} else if ( LaunchedProcess.Id != 0 ) {
				Dashboard.SetVisible( false );
			}
		} catch {
			// Errors while checking the process are ignored and retried on the next tick until the
			// timer's Elapsed value passes the limit. The attempt is then given up and the view is
			// restored.
			if ( checkProcTimer.Elapsed > 20 * 1000 ) { // 20 seconds.
				checkProcTimer.Stop();
				this.StopProcess();
				Dashboard.ShowMessage( "Warning" + Lang.Get( "NoSettingHandler" ) );
				this.GetSettingsView().Enabled = true;
				Delay.SuperYes = 0;
			}
		}
	}

	public void StopProcess() {
		// Asks a running program to close its main window and then releases the handle, without
		// waiting for it or killing it. The cached culture data is cleared so later culture
		// lookups read the current settings again.
		if ( this.LaunchedProcess != null ) {
			if ( !this.LaunchedProcess.HasExited ) {
				this.LaunchedProcess.CloseMainWindow();
			}
			this.LaunchedProcess.Close();
			this.LaunchedProcess.Dispose();
			this.LaunchedProcess = null;
			System.Globalization.CultureInfo.CurrentCulture.ClearCachedData();
		}
	}

	public ISettingsBtn CreateButton( ISettingsView v, System.Drawing.Size sz, string viewName, uint index ) {
		// The caption comes from Lang using the lowercased name. For a name with no case below,
		// the button is disposed and null is returned, which NewSettingBtns drops.
		ISettingsBtn ret = v.GetNewBtn( index, Lang.Get( viewName.ToLower() ), sz );
		switch ( viewName ) {
			case "TaskMgr": {
				ret.SetImage( Properties.Resources.audio_16x16 );
				ret.Pressed = TaskMgr;
				break;
			}
			case "PowerMgr": {
				ret.SetImage( Properties.Resources.power_bat_16x16 );
				ret.Pressed = PowerMgr;
				break;
			}
			case "About": {
				ret.SetImage( Properties.Resources.system_16x16 );
				ret.Pressed = About;
				break;
			}
			case "Calibrate": {
				ret.SetImage( Properties.Resources.stylus_16x16 );
				ret.Pressed = Calibrate;
				break;
			}
			case "DateTime": {
				ret.SetImage( Properties.Resources.date_16x16 );
				ret.Pressed = Date_Time;
				break;
			}
			case "ExitApp": {
				ret.SetImage( Properties.Resources.desktop_new_16x16 );
				ret.Pressed = ExitToOs;
				break;
			}
			case "Configure": {
				ret.SetImage( Properties.Resources.update );
				ret.Pressed = Configure;
				break;
			}
			case "ShutDown": {
				ret.SetImage( Properties.Resources.earth4 );
				ret.Pressed = ShutDown;
				break;
			}
			default: {
				ret.Dispose();
				ret = null;
				break;
			}
		}
		return ret;
	}

	private void TaskMgr( ISettingsBtn btn ) {
		this.StartTaskMgr( "" );
	}
	private void PowerMgr( ISettingsBtn btn ) {
		this.StartTaskMgr( "power" );
	}
	private void About( ISettingsBtn btn ) {
		this.StartTaskMgr( "about" );
	}
	/// <summary>
	/// A program already started from here is closed first; a missing program is reported.
	/// </summary>
	private void StartTaskMgr( string page ) {
		this.StopProcess();
		try {
			this.LaunchedProcess = Process.Start( "TaskMgr", page );
		} catch {
			Dashboard.ShowMessage( "Warning" + Lang.Get( "NoSettingHandler" ) );
		}
	}
	private static void Calibrate( ISettingsBtn btn ) {
		CEWin.TouchCalibrate();
	}
	private void Date_Time( ISettingsBtn btn ) {
		this.StartTaskMgr( "DateTime" );
	}
	private void ExitToOs( ISettingsBtn btn ) {
		// The typed text must match the configured password exactly. A mismatch only shows a
		// warning.
		if ( !String.IsNullOrEmpty( this.setpw ) ) {
			string msg = "Warning" + Lang.Get( "TypePassword" );
			Dashboard.AskForTextInput( msg, delegate( PopupResult ret ) {
				string str = ret.Text;
				if ( str == this.setpw ) {
					ExitToOsNow( btn );
				} else {
					Dashboard.ShowMessage( "Warning" + Lang.Get( "WrongPassord" ) );
				}
			} );
		} else {
			ExitToOsNow( btn );
		}
	}
	/// <summary>
	/// Shows the task bar, hides the dashboard and marks the button as closing.
	/// </summary>
	private static void ExitToOsNow( ISettingsBtn btn ) {
		CEWin.TaskBar( true );
		Dashboard.SetVisible( false );
		btn.Closing = true;
	}
	private void Configure( ISettingsBtn btn ) {
		this.LaunchTarget();
	}
	private static void ShutDown( ISettingsBtn btn ) {
		// The first button confirms.
		Dashboard.ShowMessage( "Warning" + Lang.Get( "SDCancelWarn" ), Lang.Get( "Text0001" ), Lang.Get( "Cancel" ), delegate( PopupResult ret ) {
			// Cancel is set for any choice other than the first button, and Dashboard.ShutDown
			// receives the result either way.
			ret.Cancel = ret.SelectedIndex != 0;
			Dashboard.ShutDown( btn, ret );
		} );
	}
}
