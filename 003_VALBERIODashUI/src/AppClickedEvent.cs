/*
 * Declares a callback signature that receives an app's index as an int.
 */
namespace VALBERIO.DashUI
{

    #region Using Directives

    #endregion

    public delegate void AppClickedEventHandler(int appIndex);

}
