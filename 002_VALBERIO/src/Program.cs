using System;
using VALBERIO.Dashboard;

[assembly: System.Reflection.AssemblyVersion("1.0.0.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("VALBERIO.Tests")]

static class Program
{
	/// <summary>
	/// Windows Forms needs its UI thread to run in a single-threaded apartment.
	/// </summary>
	[STAThread]
	static void Main()
	{
		Dashboard.Run(new VALBERIOAppConfig());
	}
}
