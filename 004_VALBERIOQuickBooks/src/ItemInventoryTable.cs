namespace VALBERIO.QuickBooks
{
   using VALBERIO.Model;
   
   
   /// <summary>
   /// Represents an external file.
   /// 
   /// </summary>
   public class ItemInventoryTable : QBTable
   {
      public const string TABLE_NAME = "ItemInventory";
      public ItemInventoryTable(int id, LookupFlags flags)
      :
        base(id, flags)
      {
      }

      /// <summary>
      /// Called from the base constructor before this constructor runs, so it returns a constant
      /// instead of reading fields.
      /// </summary>
      public override string GetTableName()
      {
         return TABLE_NAME;
      }
   }
}
