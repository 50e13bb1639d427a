/*
 * Handles a dashboard app by passing start, key, mouse and database-open events to the shared
 * Logic object. When auto-start is accepted, it adds the lookup and sends scanner input to
 * Logic.Scanned.
 */
using VALBERIO.DashUI;
using VALBERIO.Common;
using VALBERIO.Model;
using System.Windows.Forms;

namespace VALBERIO.Dashboard
{
    public class AppLogic : AppControlAbs
    {
        public AppLogic(AppInfo info) : base(info, true) { }
        protected override IAppView GetNewViewInstance() { return CntlHelp.CreateView(typeof(IAppView)) as IAppView; }
        public override bool OnStart()
        {
            // The lookup and the scanner start only when Logic.AutoStart accepts the app.
            // Otherwise OnStart returns false and nothing is wired.
            if (Logic.AutoStart(App))
            {
                Logic.AddLookup();
                Scanner.Start(Logic.Scanned);
                return true;
            }

            return false;
        }

        protected override void OnViewCreated() { }

        public override void OnKeyUpPreview(int k)
        {
            switch (k)
            {
                case (int)Keys.Up: Logic.UpPressed(); break; //UP
                case (int)Keys.Down: Logic.DownPressed(); break; //down
            }
        }

        // Drivers that open the file on the control itself (Demo) open it on the logic here.
        public override void DBOpen(string dataSource, AppInfo app, bool append) { Logic.DBOpen(dataSource, app, append); }

        public override void OnKeyPressPreview(char c) { Logic.KeyPressPreview(c); }

        /// <summary>
        /// Mouse movement clears Delay.Btn, but only when it is nonzero.
        /// </summary>
        public override void OnMouseMove() { if (Delay.Btn == 0) return; Delay.Btn = 0; }
    }
}
