namespace VALBERIO.QuickBooks
{
   using VALBERIO.Dashboard;
   using VALBERIO.DashUI;
   using VALBERIO.Model;
   using System;
   using System.Collections.Generic;
   
   
   /// <summary>
   /// Defines the contructs necessary for dashboard interoperation
   /// 
   /// </summary>
   public class QBControl : AppControlAbs
   {
      private QBTable m_qbTable;
      public QBControl(AppInfo info)
      :
        base(info, true)
      {
      }

      /// <summary>
      /// This method should return instances of the custom ui view.
      /// 
      /// </summary>
      protected override IAppView GetNewViewInstance()
      {
         return new QuickBooks();
      }

      protected override void OnViewCreated()
      {
      }

      /// <summary>
      /// This is called when the app view is docked.  This method happens before OnStart().
      /// 
      /// </summary>
      public override void DBOpen(string dataSource, AppInfo app, bool append)
      {
      }

      /// <summary>
      /// Called right after objects are initialized.
      /// </summary>
      public override bool OnStart()
      {
         // When auto-start is off, no lookups are registered, the scanner is not started and false
         // is returned.
         if (base.Logic.AutoStart(base.App))
         {
            QBAppType appType = QBAppType.ItemInventory;
            QBCompany qbCompany = new QBCompany(base.AppInfo);
            if (appType == QBAppType.ItemInventory)
            {
               // Lookups are registered before the scanner starts, so scanned input passed to
               // Logic.Scanned is matched against the item table.
               List<IDbSearchFile> lookups = new List<IDbSearchFile>();
               lookups.Add(new ItemInventoryTable(qbCompany.ID, qbCompany.Flags));
               base.Logic.AddLookup(lookups);
            }
            else
            {
               // Any other app type aborts startup with an exception instead of returning false.
               throw new ApplicationException("Unsupported app type");
            }

            // Every scanned string goes to Logic.Scanned; this happens only after a successful
            // auto-start.
            Scanner.Start(new Action<string>(base.Logic.Scanned));
            return true;
         }
         return false;
      }

      /// <summary>
      /// Called right before exiting.  This allow any cleanup that is necessary.  The default implementation of this method
      /// just exits the form.
      /// </summary>
      protected override void OnCleanup()
      {
         base.OnCleanup();
      }

      /// <summary>
      /// This method is not supported.
      /// 
      /// </summary>
      public override void OnModifyFieldInfo()
      {
      }

      /// <summary>
      /// This method allows you to modify keypresses before they get to the csv file.
      /// 
      /// </summary>
      /// <param name="key">The character as converted by the windows api.</param>
      public override void OnKeyPressPreview(char key)
      {
         // Nothing is modified: the key goes on to the capture.
         base.Logic.KeyPressPreview(key);
      }

      /// <summary>
      /// This method allows you to modify keypresses before they get to the csv file.
      /// 
      /// </summary>
      /// <param name="keyCode">Winforms keycode.</param>
      public override void OnKeyUpPreview(int keyCode)
      {
      }

      public override void OnMouseMove()
      {
      }
   }
}
