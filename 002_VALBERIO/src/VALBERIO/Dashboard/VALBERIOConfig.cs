using System;
using System.Collections.Generic;
using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
    public static class VALBERIOConfig
    {
        /// <summary>
        /// Sends the device's configuration (its settings file and device info) to the sync server
        /// of the suite file: an uplink session with no data or lookup file, so it needs the uplink
        /// licence. report gets the session's texts; wait runs the session on the calling thread
        /// until it ends, else it runs in the background.
        /// </summary>
        public static void Sync(bool wait, Action<string> report)
        {
            bool licensed;
            try
            {
                licensed = ServerFileSyncHandler.IsDcUplinkLicensed();
            }
            catch (Exception)
            {
                licensed = false;
            }
            if (!licensed)
            {
                report(Lang.Get("NoUplinkLicense"));
                return;
            }
            SuiteInfo info = Dashboard.LoadDCXML().SuiteInfo;
            ServerFileSyncHandler session = new ServerFileSyncHandler(info.ServerIP, info.ServerPort);
            session.OnStatus = report;
            session.OnStep = report;
            if (wait)
                session.Run(new List<object>());
            else
                session.Start(new List<object>());
        }
    }
}
