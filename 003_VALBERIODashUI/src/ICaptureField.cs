namespace VALBERIO.DashUI
{

    #region Using Directives
    using VALBERIO.Common;

    #endregion

    public interface ICaptureField
    {
        #region methods

        string Text {get;set;}

        /// <summary>
        /// Returns whether the field was reset; the shown implementations always return true.
        /// </summary>
        bool Reset();

        #endregion
    }

}
