/*
 * Contract for a header screen that takes keys and barcodes, with home and OK actions.
 */
using System;

using VALBERIO.Common;

namespace VALBERIO.DashUI
{
    public interface IHeaderScreen : IAppView
    {
        string Header { get; set; }

        Action HomePressed { get; set; }

        Action OkPressed { get; set; }

        void HandleKey(char key);

        void SetBarcode(string b);

        bool Start();
    }
}
