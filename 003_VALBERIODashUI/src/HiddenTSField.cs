/*
 * Hidden field whose Text read returns the current local time formatted with TSFormat instead of
 * the stored text; it keeps the base reset.
 */
namespace VALBERIO.DashUI
{

    #region Using Directives
    using System;
    using VALBERIO.Common;

    #endregion

    public class HiddenTSField : HiddenFieldBase
    {

        #region Fields

        string m_TSFormat;


        #endregion

        #region constructors

        public HiddenTSField() : base(){}

        #endregion

        #region Properties

        public string TSFormat
        {
            get { return m_TSFormat; }
            set { m_TSFormat = value; }
        }

        public override string Text
        {
            // Each read yields a fresh value; a null TSFormat gives the general date-time pattern.
            get { return DateTime.Now.ToString(m_TSFormat); }
            set { base.Text = value; }
        }

        #endregion
    }

}
