/*
 * Runs a header screen: Init opens the database handler and reads the header text, OnStart starts
 * the app logic and routes barcode scans, and OnViewCreated passes that header and button handlers
 * to the view. Init must succeed before the view is created, or the view gets a null header. Typed
 * characters and scanned barcodes both end up in the view. OnCleanup disposes the database
 * handler.
 */
using System;
using System.Windows.Forms;
using VALBERIO.DashUI;
using VALBERIO.Database2;
using VALBERIO.Model;

namespace VALBERIO.Dashboard
{
    public partial class HeaderScreenLogic : AppControlAbs
    {
        private string mHeaderText;
        private VALBERIOSqliteDatabase3 mDBHandler;

        public HeaderScreenLogic(AppInfo info)
            : base(info, true)
        {
        }

        public VALBERIOSqliteDatabase3 DB
        {
            get { return mDBHandler; }
            set { mDBHandler = value; }
        }

        private IHeaderScreen View()
        {
            return App as IHeaderScreen;
        }

        /// <summary>
        /// Returns false on any failure, after disposing the handler, stopping the scanner and
        /// showing the exception message; DB still refers to the disposed handler.
        /// </summary>
        public bool Init(string filename, bool append)
        {
            DB = new VALBERIOSqliteDatabase3();
            try
            {
                DB.LiteOpen(filename, append);
                mHeaderText = DB.GetHeader();
                return true;
            }
            catch (Exception ex)
            {
                DB.Dispose();
                Scanner.Stop();
                Dashboard.ShowMessage(ex.Message);
                return false;
            }
        }

        public override void DBOpen(string dataSource, AppInfo app, bool append)
        {

        }

        public override bool OnStart()
        {
            // If Logic.Start fails, neither the scanner nor the view is started.
            if (!Logic.Start(App))
                return false;
            Scanner.Start(BarcodeScanner);
            View().Start();
            return true;
        }

        public override void OnKeyUpPreview(int k)
        {
            // Typed keys reach HandleKey through OnKeyPressPreview; passing the key-up on as well
            // would type every key twice.
        }

        public override void OnKeyPressPreview(char c)
        {
            View().HandleKey(c);
        }

        protected override IAppView GetNewViewInstance()
        {
            return CntlHelp.CreateView(typeof(IHeaderScreen)) as IHeaderScreen;
        }

        protected override void OnViewCreated()
        {
            // The context is kept alive only through the delegate set as OkPressed, which points
            // at its HandleOkPressed.
            ScreenContext context = new ScreenContext();
            context.Owner = this;
            context.Screen = View();
            context.Screen.Header = mHeaderText;
            context.Screen.HomePressed = delegate { Dashboard.ExitApp(); };
            context.Screen.OkPressed = context.HandleOkPressed;
        }

        protected override void OnCleanup()
        {
            // Any exception from Dispose is swallowed so cleanup always completes.
            try
            {
                if (DB != null)
                    DB.Dispose();
            }
            catch { }
        }

        private void BarcodeScanner(string barcodeString)
        {
            // The scanned state is reset only after the view has received the barcode.
            Scanner.GoodScanAction();
            View().SetBarcode(barcodeString);
            Scanner.ResetScanned();
        }

        private sealed partial class ScreenContext
        {
            public IHeaderScreen Screen;
            public HeaderScreenLogic Owner;
        }
    }
}
