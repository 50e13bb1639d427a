namespace VALBERIO.DashUI.Device
{
	public enum DashPowerOnMessageType
	{
		PwrOnResume,
		PwrOffManualReset
	}

	/// <summary>
	/// Stand-in for the device's power notifications: a desktop never sleeps, so the last message is
	/// always a resume.
	/// </summary>
	public static class PowerNotify
	{
		public static DashPowerOnMessageType GetMessageType()
		{
			return DashPowerOnMessageType.PwrOnResume;
		}
	}
}
