namespace VALBERIO.QuickBooks
{
   using VALBERIO.Model;
   using System;
   using System.Text;
   
   
   /// <summary>
   /// Represents an external file.
   /// 
   /// </summary>
   public class QBTable : IDbSearchFile
   {
      /// <summary>
      /// Name of the column that contains the id of the row value that was
      /// matched. This is used to query extra fields as described below.
      /// 
      /// </summary>
      public const string LIST_ID = "ListID";
      /// <summary>
      /// Name of the column that contains the fullname of the given item.
      /// 
      /// </summary>
      public const string FULL_NAME = "FullName";
      /// <summary>
      /// Name of the column that contains the name of the given item.
      /// 
      /// </summary>
      public const string NAME = "Name";
      /// <summary>
      /// Name of the column that contains the description of the given item.
      /// 
      /// </summary>
      public const string PURCH_DESC = "Description";
      /// <summary>
      /// Name of the column that contains the barcode of the given item if
      /// present.
      /// 
      /// </summary>
      public const string BARCODEVALUE = "BarcodeValue";
      /// <summary>
      /// Name of the column that contains the OnHand of the given item.
      /// 
      /// </summary>
      public const string ON_HAND = "OnHand";
      private string m_realFileName;
      private LookupFlags m_flags;

      /// <summary>
      /// Represents an external file that is used to search for values.
      /// 
      /// </summary>
      /// <param name="id">The id of the company.</param>
      public QBTable(int id)
      {
         // GetTableName is virtual, so this call reaches the subclass override before the subclass
         // constructor body has run. Overrides must not depend on subclass fields, and
         // constructing QBTable itself throws.
         this.RealFileName = QBTable.GetDbFilename(id, this.GetTableName());
      }

      /// <summary>
      /// Unlike the single-argument constructor, this one also sets Flags; the other leaves them at
      /// their default value.
      /// </summary>
      public QBTable(int id, LookupFlags flags)
      {
         this.RealFileName = QBTable.GetDbFilename(id, this.GetTableName());
         this.Flags = flags;
      }

      /// <summary>
      /// Gets the filename of the database file.
      /// 
      /// </summary>
      public string RealFileName
      {
         get
         {
            return this.m_realFileName;
         }
         set
         {
            this.m_realFileName = value;
         }
      }

      /// <summary>
      /// Gets the lookup flags of the table.
      /// 
      /// </summary>
      public LookupFlags Flags
      {
         get
         {
            return this.m_flags;
         }
         set
         {
            this.m_flags = value;
         }
      }

      /// <summary>
      /// Gets the name of the table.
      /// 
      /// </summary>
      public virtual string GetTableName()
      {
         // Every subclass must override this, because the base constructors call it to build the
         // file name.
         throw new Exception("Should not call this method");
      }

      /// <summary>
      /// Returns the names of the database files given the id of the company.
      /// </summary>
      /// <param name="id">The id of the company.</param>
      /// <param name="type">The app type.</param>
      /// <returns>The names of the database files.</returns>
      public static string[] GetDbFilenames(int id, QBAppType type)
      {
         // Only ItemInventory has files. Any other type yields null rather than an empty array, so
         // callers must check for null.
         if (type == QBAppType.ItemInventory)
         {
            return new string[]
            {
               QBTable.GetDbFilename(id, ItemInventoryTable.TABLE_NAME)
            };
         }
         else
         {
            return null;
         }
      }

      public static string GetDbFilename(int id, string tableName)
      {
         // Example: id 3 with table ItemInventory gives ".QbDBs.3.ItemInventory.fpDB". Each
         // company id therefore gets its own file per table.
         return new StringBuilder(".QbDBs").Append('.').Append(id).Append('.').Append(tableName).Append(".fpDB").ToString();
      }
   }
}
