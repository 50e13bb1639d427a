/*
 * Runs a delayed low-battery check on Primary and PrimaryExtended radio kinds, and re-runs itself
 * every five minutes. RunBatteryCheck disposes both timers and shows a message. On those radio
 * kinds it also starts an 11-second one-shot timer for the check, and on every kind it starts a
 * 300-second one-shot timer that calls RunBatteryCheck again. When the delayed check finds the
 * device on battery at a critical level, it flushes the registry hives and writes a single byte to
 * an existing file.
 */
using System.Threading;
using System.Xml.Serialization;
using VALBERIO.Dashboard;
using VALBERIO.Model;
using VALBERIO.WinCE;
using Microsoft.Win32;


internal sealed class BatteryWatcher {
	private Timer TMR_EN_BT_FILE;
	private Timer TMR_REPEAT_CHECK;

	public BatteryWatcher() {
	}

	public void RunBatteryCheck() {
		// Disposing both timers first stops repeated calls, including the one from RepeatCheck,
		// from stacking extra timers.
		StopTimer();

		RadioKind radioKind = RadioState.GetState();
		if ( radioKind == RadioKind.Primary || radioKind == RadioKind.PrimaryExtended ) {
			TMR_EN_BT_FILE = new Timer( new TimerCallback( this.TMR_EN_BT_FILE_DONE ), null, 11 * 1000, Timeout.Infinite );
			Dashboard.ShowMessage( "Shuttingdown" );
		} else {
			Dashboard.ShowMessage( "CanNotShutdown" );
		}
		// Both timers fire once, because their period is Infinite, so the five-minute loop
		// continues only because RepeatCheck calls RunBatteryCheck again.
		TMR_REPEAT_CHECK = new Timer( new TimerCallback( this.RepeatCheck ), null, 300 * 1000, Timeout.Infinite );
	}

	public void StopTimer() {
		if ( TMR_EN_BT_FILE != null ) {
			TMR_EN_BT_FILE.Dispose();
			TMR_EN_BT_FILE = null;
		}
		if ( TMR_REPEAT_CHECK != null ) {
			TMR_REPEAT_CHECK.Dispose();
			TMR_REPEAT_CHECK = null;
		}
	}

	void TMR_EN_BT_FILE_DONE( object sender ) {
		CEPower.UpdateBatteryStatus();
		if ( CEPower.ACPowerOn == false && CEPower.CriticalBattery ) {
			Microsoft.Win32.Registry.LocalMachine.Flush();
			Microsoft.Win32.Registry.ClassesRoot.Flush();
			Microsoft.Win32.Registry.CurrentUser.Flush();
			Microsoft.Win32.Registry.Users.Flush();
			// OPEN_EXISTING means nothing is written if the file does not already exist.
			int handle = CoreDLL.CreateFile( @"\WmGprsService\GprsEnableBluetooth.txt", CoreDLL.GENERIC_WRITE, 0, 0, CoreDLL.OPEN_EXISTING, 0, 0 );
			if ( handle != CoreDLL.INVALID_HANDLE_VALUE ) {
				int bytesWritten = 0;
				byte[] buffer = new byte[1];
				buffer[0] = 0x42;
				CoreDLL.WriteFile( handle, buffer, buffer.Length, ref bytesWritten, 0 );
				CoreDLL.CloseHandle( handle );
			}
		}
	}

	void RepeatCheck( object sender ) {
		RunBatteryCheck();
	}
}
