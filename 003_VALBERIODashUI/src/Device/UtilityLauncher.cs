using System;
using System.Diagnostics;

namespace VALBERIO.DashUI.Device
{
	/// <summary>
	/// Starts a device utility, a program outside the dashboard named by the app's driver.
	/// </summary>
	public static class UtilityLauncher
	{
		public static void Run(string driver, string friendlyName)
		{
			try
			{
				ProcessStartInfo psi = new ProcessStartInfo(driver);
				psi.UseShellExecute = false;
				Process.Start(psi);
			}
			catch (Exception ex)
			{
				VALBERIO.Dashboard.Dashboard.ShowMessage(friendlyName + ": " + ex.Message);
			}
		}
	}
}
