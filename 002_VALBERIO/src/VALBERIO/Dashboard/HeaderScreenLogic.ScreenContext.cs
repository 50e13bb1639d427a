using System;

namespace VALBERIO.Dashboard
{
    public partial class HeaderScreenLogic
    {
        private sealed partial class ScreenContext
        {
            /// <summary>
            /// Keeps the entered header in the app's database, then opens the full app on it.
            /// </summary>
            public void HandleOkPressed()
            {
                try
                {
                    Owner.DB.SetHeader(Screen.Header);
                }
                catch (Exception ex)
                {
                    Dashboard.ShowMessage(ex.Message);
                    return;
                }
                Dashboard.DocLoadedFromHeader();
            }
        }
    }
}
