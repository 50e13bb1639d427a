using System;
using System.Windows.Forms;
using VALBERIO.DashUI;
using VALBERIO.WinCE;

namespace VALBERIO.DashUI {
	/// <summary>
	/// Keys of the views' own messages.
	/// </summary>
	public enum MsgKey {
		Panel_NullPageIndex
	}
}

namespace VALBERIO.Dashboard {
	/// <summary>
	/// The device's hardware type. A desktop is none of the listed devices.
	/// </summary>
	public enum DeviceType {
		Unknown = 0,
		DT50,
		P360,
		P380
	}

	[Flags]
	public enum DeviceFlags {
		Animation = 1,
		HasWireless = 2,
		HasDCUplinkLicense = 4
	}

	public static partial class Dashboard {
		/// <summary>
		/// The hardware type. Stand-in for the device's detection: the setting VALBERIO_DEVICE_TYPE
		/// (environment) names it; none or an unknown name is Unknown.
		/// </summary>
		public static DeviceType Device {
			get {
				string name = Environment.GetEnvironmentVariable("VALBERIO_DEVICE_TYPE");
				foreach (DeviceType t in Enum.GetValues(typeof(DeviceType)))
					if (string.Equals(t.ToString(), name, StringComparison.OrdinalIgnoreCase))
						return t;
				return DeviceType.Unknown;
			}
		}

		/// <summary>
		/// Raised when the dashboard closes.
		/// </summary>
		public static event EventHandler CloseFormEvent;

		/// <summary>
		/// The text of a message known by its key, in the device's language.
		/// </summary>
		public static string LocalizeID(MsgKey key) {
			return Lang.Get(key.ToString());
		}

		internal static void AddFlags(DeviceFlags flags) {
			SetFlags(flags);
		}

		internal static void SetFlag(DeviceFlags flags) {
			SetFlags(flags);
		}

		/// <summary>
		/// Runs on the UI thread once the splash has been shown: the splash goes and the main menu
		/// becomes the active control.
		/// </summary>
		static void ShowMainMenu() {
			_mainView.DisposeSplash();
			SetActiveAppControl(new MainMenuLogic());
			SetupAppBasic();
		}

		public static void SetVisible(bool visible) {
			Form f = _mainView as Form;
			if (f.InvokeRequired) {
				f.BeginInvoke(new Action<bool>(SetVisible), visible);
				return;
			}
			f.Visible = visible;
			if (visible)
				f.Activate();
		}

		/// <summary>
		/// After the user confirmed (the first button), the dashboard closes for the power-off.
		/// </summary>
		internal static void ShutDown(ISettingsBtn btn, PopupResult ret) {
			if (ret == null || ret.SelectedIndex != 0)
				return;
			OnClose(true);
		}
	}
}
