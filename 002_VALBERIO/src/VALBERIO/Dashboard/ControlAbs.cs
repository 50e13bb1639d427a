/*
 * Defines the abstract base for dashboard app controls, which holds an app's info, an optional
 * ControlLogic and a view that is created on first use. Dispose runs once, calling OnCleanup
 * before disposing the view. Static factories choose the concrete control from the app's driver
 * string or from the config. Capture apps first check the data folder for the app's file. View and
 * edit variants then set the view's state from an AppMode.
 */
using System;
using VALBERIO.Model;
namespace VALBERIO.Dashboard
{
	public abstract class AppControlAbs : IDisposable
	{
		private VALBERIO.DashUI.IAppView app;
		private AppInfo mappInfo;
		/// <summary>
		/// Set on the first Dispose so that later calls return at once.
		/// </summary>
		private bool lappDisposed;
		private ControlLogic logic;
		public virtual void OnModifyFieldInfo() { }
		public abstract bool OnStart();
		public abstract void OnKeyUpPreview(int k);
		public abstract void OnKeyPressPreview(char c);
		public virtual void OnMouseMove() { }
		protected abstract VALBERIO.DashUI.IAppView GetNewViewInstance();
		protected abstract void OnViewCreated();
		// The default releases the logic (its data file and lookups).
		protected virtual void OnCleanup()
		{
			if (this.logic != null)
			{
				this.logic.Dispose();
			}
		}
		public abstract void DBOpen(string dataSource, AppInfo app, bool append);
		// withLogic gives the control a ControlLogic (capture apps); the menu and settings pass false.
		public  AppControlAbs(AppInfo info, bool withLogic)
		{
			this.mappInfo = info;
			if (withLogic)
			{
				this.logic = new ControlLogic(this);
			}
		}
		public ControlLogic Logic
		{
			get
			{
				return this.logic;
			}
		}
		public VALBERIO.DashUI.IAppView App
		{
			get
			{
				// The field is assigned before OnViewCreated runs, so a subclass can read App
				// inside that hook without creating a second view.
				if (this.app == null)
				{
					this.app = this.GetNewViewInstance();
					this.OnViewCreated();
				}
				return this.app;
			}
		}
		public AppInfo AppInfo
		{
			get
			{
				return this.mappInfo;
			}
		}
		public void Dispose()
		{
			if (this.lappDisposed)
			{
				return;
			}
			this.lappDisposed = true;
			// OnCleanup runs before the view is disposed, and any exception from the view's
			// Dispose is swallowed.
			this.OnCleanup();
			try
			{
				if (this.app != null)
				{
					this.app.Dispose();
				}
			}
			catch
			{
			}
			GC.SuppressFinalize(this);
		}
		internal static AppControlAbs CreateApp(DashboardConfig cfg, AppInfo info)
		{
			AppControlAbs result = null;
			string lappdriver = info.Driver;
			// A null or empty driver gives an AppLogic; one reserved driver name gives a
			// PreReqLogic. Any other driver is resolved by the config, and the result is null,
			// with a message, if the config has none.
			if (!string.IsNullOrEmpty(lappdriver))
			{
				if (lappdriver == StringResources.Decode(1752689395))
				{
					result = new PreReqLogic(info);
				}
				else
				{
					result = cfg.GetCustomApp(info);
					if (result == null)
					{
						Dashboard.ShowMessage(StringResources.Decode(1752689382) + lappdriver + StringResources.Decode(1752689294));
					}
				}
			}
			else
			{
				result = new AppLogic(info);
			}
			return result;
		}
		internal static AppControlAbs CreateCaptureApp(DashboardConfig cfg, AppInfo info)
		{
			AppControlAbs tmpApp = null;
			// A false result vetoes the capture app, and a filled tmpApp replaces the default
			// choice.
			if (!cfg.UseDataFileSelect(info, ref tmpApp))
			{
				return null;
			}
			if (tmpApp != null)
			{
				return tmpApp;
			}
			string ldataPath = Dashboard.GetDataPath();
			System.IO.Directory.CreateDirectory(ldataPath);
			bool lfileFound = false;
			System.IO.DirectoryInfo ldir = new System.IO.DirectoryInfo(ldataPath);
			// The name from make is used as a search pattern, so any match counts as found.
			System.IO.FileInfo[] lfi = ldir.GetFiles(DataLogic.make(info.AppName));
			if (lfi.Length > 0)
			{
				lfileFound = true;
			}
			// With an unlocked file, a DataLogic is returned when the app needs no file name or
			// its file already exists.
			if (!info.LockDataFile)
			{
				if (info.NoDataFileName || lfileFound)
				{
					return new DataLogic(info);
				}
			}
			// The path is built by plain concatenation, with no separator added.
			string ldocName = ldataPath + DataLogic.make(info.AppName);
			// Every route past this point returns null, whether or not DocLoaded succeeds.
			if (!Dashboard.DocLoaded(ldocName, lfileFound, info))
			{
				Dashboard.ShowMessage(StringResources.Decode(1752689287) + (lfileFound ? StringResources.Decode(1752689313) : StringResources.Decode(1752689332)) + StringResources.Decode(1752688988));
			}
			return null;
		}
		// Journeys: the app opened read-only.
		internal static AppControlAbs CreateViewApp(DashboardConfig cfg, AppInfo info)
		{
			return CreateApp(cfg, info, AppMode.View);
		}
		// Journeys: the app opened to edit the records of one bin.
		internal static AppControlAbs CreateApp(DashboardConfig cfg, AppInfo info, string binNo)
		{
			return CreateApp(cfg, info, AppMode.Edit);
		}
		private static AppControlAbs CreateApp(DashboardConfig cfg, AppInfo info, AppMode mode)
		{
			AppControlAbs result = CreateApp(cfg, info);
			// Reading App here creates the view if it does not exist yet.
			if (result != null && result.App != null)
			{
				result.App.SetState((int)mode);
			}
			return result;
		}
	}
}
