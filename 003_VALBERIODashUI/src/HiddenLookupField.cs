/*
 * Hidden field variant whose reset empties the stored text, unlike the base reset, which keeps it.
 */
namespace VALBERIO.DashUI
{

    #region Using Directives

    #endregion

    public class HiddenLookupField : HiddenFieldBase
    {
        #region constructors

        public HiddenLookupField() : base(){}

        #endregion

        #region Methods

        public override bool Reset()
        {
            m_text = string.Empty;
            return true;
        }		
        #endregion

    }

}
