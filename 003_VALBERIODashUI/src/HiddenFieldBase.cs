/*
 * Stores a capture field's text and a free-form tag object; subclasses override the virtual Text
 * and Reset to change how the text is read or cleared.
 */
namespace VALBERIO.DashUI
{

    #region Using Directives

    using VALBERIO.Common;

    #endregion

    public class HiddenFieldBase : IBase, ICaptureField
    {

        #region Fields

        object m_tag;

        protected string m_text = string.Empty;


        #endregion

        #region constructors

        public HiddenFieldBase(){}

        #endregion

        #region Properties

        public object Tag
        {
            get { return m_tag; }
            set { m_tag = value; }
        }

        #endregion

        #region Methods

        public virtual string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// The base reset leaves the text unchanged and still reports success.
        /// </summary>
        public virtual bool Reset()
        {
            return true;
        }		
        #endregion

    }

}
