namespace VALBERIO.Dashboard.StatusBar
{
    /// <summary>
    /// How NetworkStatus.Get resolves the connection. Active (the start mode) scans on every call,
    /// ResolveOnDisconnect only while there is no connection, OnDemand only when asked (a forced
    /// refresh); NoResolve and Disabled keep the last result.
    /// </summary>
    public enum NetStatMode
    {
        Active = 0,
        ResolveAlways = Active,
        ResolveOnDisconnect = 1,
        OnDemand = 2,
        NoResolve = 3,
        Disabled = 4
    }
}
