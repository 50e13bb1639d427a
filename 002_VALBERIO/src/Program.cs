using System;
using VALBERIO.Dashboard;

static class Program
{
	[STAThread]
	static void Main()
	{
		Dashboard.Run(new VALBERIOAppConfig());
	}
}
