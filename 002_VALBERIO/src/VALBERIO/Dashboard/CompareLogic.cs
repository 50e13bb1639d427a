/*
 * Runs a compare app. Scanned barcodes or typed keys fill the capture fields one at a time through
 * Logic. Once no next field is left, ICompare.Verify2 gives a pass or fail result. With capture
 * on, that result is written into the third field and a row is added; otherwise the fields just
 * reset. OnStart must run first: it initializes the compare app, sets CaptureData, and connects
 * the scanner only after Logic.Start succeeds. DBOpen is left empty here.
 */
using VALBERIO.DashUI;
using VALBERIO.Common;
using VALBERIO.Model;
using System;
using System.Windows.Forms;

namespace VALBERIO.Dashboard
{
    public class CompareLogic : AppControlAbs
    {
        public CompareLogic(AppInfo info) : base(info, true) { }
        ICompare CompareApp() { return App as ICompare; }
        public override void DBOpen(string dataSource, AppInfo app, bool append) { }
        public override bool OnStart()
        {
            CompareApp().Init();
            AppInfo ai = Logic.AppInfo;
            // Capturing needs a save target (path, file name or locked file) and more than two
            // capture fields, since the third one takes the result.
            CompareApp().CaptureData = (!string.IsNullOrEmpty(ai.SavePath) || !string.IsNullOrEmpty(ai.DataFileName) || ai.LockDataFile) && ai.GetSortedCaptureFields().Length > 2;

            // On failure OnStart returns false, and the scanner's good and bad actions are never
            // handed over.
            if (Logic.Start(CompareApp(), true)) 
            {
                CompareApp().GoodScanAction = Scanner.GoodScanAction;
                CompareApp().BadScanAction = Scanner.BadScanAction;
                Scanner.Start(new Action<string>(Scanned));
                return true;
            }

            return false;
        }

        public void Scanned(string barcode)
        {
            // A barcode the focused field rejects gets the bad-scan action. An accepted one moves
            // focus on, and verification runs only when no field is left.
            if (Logic.SetBarcodeToFocusField(barcode, true))
            {
                if (!Logic.FocusOnNextField())
                {
                    bool ver = CompareApp().Verify2();
                    if (CompareApp().CaptureData)
                    {
                        // Index 2 exists because OnStart turns capture on only with more than two
                        // fields. The fields are reset only when the row is added, so on failure
                        // the entered values stay.
                        Logic.CaptureFields[2].Text = ver ? LocalizedText.Get(-650017952) : LocalizedText.Get(-650017944);
                        if (Logic.DBAddRow()) { Logic.ResetFields(); }                  
                    }
                    else Logic.ResetFields();
                }
                else 
                { 
                    // An intermediate field was filled, so good-scan feedback plays and the
                    // affirmation is reset.
                    Scanner.GoodScanAction(); 
                    CompareApp().ResetAffirmation(); 
                }
            }
            else  { Scanner.BadScanAction(); }
            // Runs after every barcode, whether it was accepted or not.
            Scanner.ResetScanned();
        }

        public override void OnKeyPressPreview(char c)
        {
            // Works like Scanned for typed input, but calls ResetFields(true) and skips the
            // scanner reset. A key that does not complete a field resets the affirmation unless it
            // is Escape (27).
            if (Logic.KeyPressed_ReturnTrueIfReady(c)) 
            {
                if (!Logic.FocusOnNextField()) 
                {
                    bool ver = CompareApp().Verify2();
                    if (CompareApp().CaptureData)
                    {
                        Logic.CaptureFields[2].Text = ver ? LocalizedText.Get(-650017952) : LocalizedText.Get(-650017944);
                        if (Logic.DBAddRow()) { Logic.ResetFields(true); return; }                   
                    }
                    else { Logic.ResetFields(true); return; }
                }
                else { Scanner.GoodScanAction(); CompareApp().ResetAffirmation(); return; }
            }
            else if (c != (char)27) CompareApp().ResetAffirmation();
        }

        protected override IAppView GetNewViewInstance() { return CntlHelp.CreateView(typeof(ICompare)) as ICompare; }
        protected override void OnViewCreated() { }
        protected override void OnCleanup() { base.OnCleanup(); }
        public override void OnModifyFieldInfo() { }
        public override void OnKeyUpPreview(int k) { }

        public override void OnMouseMove() { }
    }
}
