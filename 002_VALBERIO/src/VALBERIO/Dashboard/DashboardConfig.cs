using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
	/// <summary>
	/// What the program that runs the dashboard decides: its name, the apps and their controls.
	/// </summary>
	public abstract class DashboardConfig
	{
		public abstract void Init();
		public abstract string GetAcronym();
		public abstract string GetCompany();
		public abstract DCSuiteXML GetDefaultSuiteXml();
		public abstract string GetSplashPath();
		/// <summary>
		/// Apps given by the config; null or empty: the suite file's apps.
		/// </summary>
		public abstract List<AppInfo> GetAppInfo();
		public abstract string GetVersionString();
		public abstract bool IsJourneys();
		/// <summary>
		/// The control of an app whose driver is none of the dashboard's own; null when unknown.
		/// </summary>
		public abstract AppControlAbs GetCustomApp(AppInfo info);
		/// <summary>
		/// False: the app has no data file to choose. A control set through ctrl is used as it is.
		/// </summary>
		public abstract bool UseDataFileSelect(AppInfo info, ref AppControlAbs ctrl);

		/// <summary>
		/// Draws the config's own mark on an app's tile, under the tile's name.
		/// </summary>
		public virtual void PaintAppTileBackground(Graphics g, Size tileSize, AppInfo btnInfo)
		{
		}
	}

	/// <summary>
	/// The dashboard's own config.
	/// </summary>
	public class VALBERIOAppConfig : DashboardConfig
	{
		public override void Init()
		{
		}

		public override string GetAcronym()
		{
			return null;
		}

		public override string GetCompany()
		{
			return "VALBERIO";
		}

		/// <summary>
		/// The suite used when the exe folder has none: one capture app.
		/// </summary>
		public override DCSuiteXML GetDefaultSuiteXml()
		{
			DCSuiteXML suite = new DCSuiteXML();
			AppInfo app = new AppInfo();
			app.AppName = "Inventory";
			app.FriendlyName2 = "Inventory";
			app.AppType = AppType.Standard;
			FieldInfo item = new FieldInfo();
			item.CaptureName = "Item";
			item.DisplayName = "Item";
			item.CntrlType = ControlType.DateControl;
			item.CaptureOrder = 1;
			item.DisplayOrder = 1;
			item.MaxLength = 20;
			app.Fields.Add(item);
			suite.Apps.Add(app);
			return suite;
		}

		public override string GetSplashPath()
		{
			return Path.Combine(Dashboard.GetExePath(), "Splash.png");
		}

		public override List<AppInfo> GetAppInfo()
		{
			return null;
		}

		public override string GetVersionString()
		{
			return null;
		}

		public override bool IsJourneys()
		{
			return GetAcronym() == "Journeys";
		}

		/// <summary>
		/// The driver names the app's control class (e.g. VALBERIO.Dashboard.CompareLogic), which is
		/// created with the app's info; null when the program has no such class.
		/// </summary>
		public override AppControlAbs GetCustomApp(AppInfo info)
		{
			// The Demo driver's app is a capture app that opens its file on the control.
			if (info.Driver == VALBERIO.Dashboard.Properties.Resources.DemoApp_Driver)
				return new AppLogic(info);
			try
			{
				return new ReflectionInvoker(typeof(AppControlAbs).Assembly.FullName, info.Driver, new object[] { info }).Instance as AppControlAbs;
			}
			catch (TypeLoadException)
			{
				return null;
			}
			catch (MissingMethodException)
			{
				return null;
			}
		}

		public override bool UseDataFileSelect(AppInfo info, ref AppControlAbs ctrl)
		{
			return true;
		}
	}
}
