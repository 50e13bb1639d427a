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
		// Disposes any pending timer first, so only one check is scheduled.
		StopTimer();

		RadioKind enableShutDown = RadioState.GetState();
		if ( enableShutDown == RadioKind.Primary || enableShutDown == RadioKind.PrimaryExtended ) {
			TMR_EN_BT_FILE = new Timer( new TimerCallback( this.TMR_EN_BT_FILE_DONE ), null, 11 * 1000, Timeout.Infinite );
			Dashboard.ShowMessage( "Shuttingdown" );
		} else {
			Dashboard.ShowMessage( "CanNotShutdown" );
		}
		// Re-arms itself: RepeatCheck runs this again 300 seconds (5 minutes) later.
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
		// Only on battery power with critical charge. Registry hives are flushed before the flag
		// file is written.
		if ( CEPower.ACPowerOn == false && CEPower.CriticalBattery ) {
			Microsoft.Win32.Registry.LocalMachine.Flush();
			Microsoft.Win32.Registry.ClassesRoot.Flush();
			Microsoft.Win32.Registry.CurrentUser.Flush();
			Microsoft.Win32.Registry.Users.Flush();
			// GENERIC_WRITE with OPEN_EXISTING (3): the flag file must already exist; one byte is
			// written at its start.
			int EN_BT_FILE = CoreDLL.CreateFile( @"\WmGprsService\GprsEnableBluetooth.txt", 0x40000000, 0, 0, 3, 0, 0 );
			if ( EN_BT_FILE != -1 ) {
				int bytesWritten = 0;
				byte[] buffer = new byte[1];
				buffer[0] = 0x42;
				CoreDLL.WriteFile( EN_BT_FILE, buffer, buffer.Length, ref bytesWritten, 0 );
				CoreDLL.CloseHandle( EN_BT_FILE );
			}
		}
	}

	void RepeatCheck( object sender ) {
		RunBatteryCheck();
	}
}
