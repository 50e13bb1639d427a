using System;
using System.Collections.Generic;
using System.Diagnostics;
using VALBERIO.Common;

namespace VALBERIO.Common
{
	/// <summary>
	/// A running program and the full path of its file.
	/// </summary>
	public class ProcessInfo
	{
		public int Id;
		public string FullPath = string.Empty;
	}
}

namespace VALBERIO.DashUI.Device
{
	/// <summary>
	/// The device's process list, over the framework's.
	/// </summary>
	public static class ProcessCE
	{
		public static ProcessInfo[] GetProcesses()
		{
			List<ProcessInfo> list = new List<ProcessInfo>();
			foreach (Process p in Process.GetProcesses())
			{
				ProcessInfo info = new ProcessInfo();
				try
				{
					info.Id = p.Id;
					info.FullPath = p.MainModule.FileName;
				}
				catch (Exception)
				{
					// a process that ended meanwhile, or one this user may not read
					continue;
				}
				list.Add(info);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Ends every process run from that file.
		/// </summary>
		public static void FindAndKill(string fullPath)
		{
			foreach (ProcessInfo info in GetProcesses())
			{
				if (string.Equals(info.FullPath, fullPath, StringComparison.OrdinalIgnoreCase))
				{
					try
					{
						Process.GetProcessById(info.Id).Kill();
					}
					catch (Exception)
					{
					}
				}
			}
		}
	}
}
