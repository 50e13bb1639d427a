namespace VALBERIO.QuickBooks
{
   using VALBERIO.Model;

   /// <summary>
   /// The kinds of QuickBooks app; each searches its own tables of the company.
   /// </summary>
   public enum QBAppType
   {
      ItemInventory
   }

   /// <summary>
   /// The QuickBooks company whose exported tables are on the device (.QbDBs.ID.Table.fpDB beside
   /// the exe). A QuickBooks app names its company by the ID in its Params.
   /// </summary>
   public class QBCompany
   {
      private int m_id;
      private LookupFlags m_flags;

      public QBCompany(AppInfo info)
      {
         this.m_id = AppInfo.StrToIntElseZero(info.Params == null ? null : info.Params.ToString().Trim());
      }

      public int ID
      {
         get
         {
            return this.m_id;
         }
      }

      public LookupFlags Flags
      {
         get
         {
            return this.m_flags;
         }
      }
   }
}
