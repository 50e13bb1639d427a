/*
 * Tracks the chosen network connection and reports it to the status bar as one int. Get runs a
 * discovery pass when Mode calls for one, then encodes the result: 0 for no connection or any
 * error, the WLAN signal percent for a phone (Wcmc) connection, 1 for a phone whose WLAN interface
 * can't be read, -2 for a connected non-phone and -1 for a non-phone that isn't connected.
 * UpdateEnabled enumerates the connections, picks one by a fixed order of rules, updates m_enabled
 * on transitions and then calls OneTimeNetDiscovery.
 */
using System;
using VALBERIO.WinCE;
using System.Net;
using VALBERIO.DashUI;

namespace VALBERIO.Dashboard.StatusBar
{
    public static class NetworkStatus
    {
        /// <summary>
        /// Becomes 1 when a connection appears after none, and 0 when the stored connection goes
        /// away. CanNetwork reads it.
        /// </summary>
        private static byte m_enabled = 0;
        private static ConnInfo m_connInfo = null;
        /// <summary>
        /// Set and cleared from outside, such as by Status. UpdateEnabled copies it to a local
        /// before calling it, so a clear between the check and the call can't cause a null call.
        /// </summary>
        public static Action OneTimeNetDiscovery = null;
        private static NetStatMode m_mode;

        public static NetStatMode Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
            }
        }
        public static bool CanNetwork
        {
            get
            {
                return (m_enabled == 1);
            }
        }

        public static int Get()
        {
            try
            {
                switch (Mode)
                {
                    case NetStatMode.Active:
                    case NetStatMode.OnDemand:
                        {
                            //update state
                            UpdateEnabled();
                        }
                        break;

                    case NetStatMode.ResolveOnDisconnect:
                        // In this mode a new scan happens only when there is no connection or the
                        // current one dropped; NoResolve and Disabled never scan here.
                        if (m_connInfo == null || !_isConnected(m_connInfo))
                        {
                            //update state
                            UpdateEnabled();
                        }
                        break;

                    default:
                        break;
                }

                // In modes that skip discovery, the connection left by the last pass is used; with
                // none, 0 is returned.
                if (m_connInfo == null)
                {
                    return 0; //disabled
                }

                Wcmc wcm = m_connInfo as Wcmc;
                if (wcm != null)
                {
                    try
                    {
                        WlanInterface wi = wcm.GetWlanInterface();
                        if (wi != null)
                        {
                            //get the rssi percent
                            return (int)wi.SignalQualityPercent;
                        }
                    }
                    catch { }

                    // A phone connection whose WLAN interface is null or throws reports 1.
                    return 1;
                }

                if (_isConnected(m_connInfo))
                {
                    return -2;
                }

                return -1;
            }
            catch (Exception)
            {
            }

            return 0;
        }
        
        private static void UpdateEnabled()
        {
            ConnInfo connInfo = null;
            bool connInfoIsConnected = false;
            byte phoneConnected = 0;

            //find a good netcard that is "connected"
            foreach (ConnInfo ci in WinNetDiscovery.GetConnInfo())
            {
                // When Mode is Disabled the loop ends at once, connInfo stays null, and the stored
                // connection is cleared below.
                if (m_mode == NetStatMode.Disabled)
                {
                    break;
                }

                bool isConnected = _isConnected(ci);
                bool isPhone = ci as Wcmc != null;

                bool allowResolve;

                //empty objects are not the same
                if (isConnected && !isPhone && new IPAddress(new byte[] { 192, 168, 55, 101 }).Equals(ci.GetIPAddress()))
                {
                    //ignored

                }
                else
                {
                    if (isPhone && !Dashboard.HasFlags(DeviceFlags.HasWireless))
                    {
                        Dashboard.AddFlags(DeviceFlags.HasWireless);
                    }

                    // Rules in order: the first candidate is taken. If the connected state differs
                    // from the current pick, switch only to a connected one. If the state is the
                    // same, a non-phone replaces a phone pick. Otherwise a higher operational
                    // status wins. Example: a connected phone is picked first, then a connected
                    // LAN card replaces it through the third rule.
                    allowResolve = false;

                    if (connInfo == null)
                    {
                        allowResolve = true;
                    }
                    else if( (connInfoIsConnected != isConnected) )
                    {
                        allowResolve = isConnected;
                    }
                    else if( (connInfoIsConnected == isConnected) && (!isPhone) && (phoneConnected == 1) )
                    {
                        allowResolve = true;
                    }
                    else if( ci.GetOperationalStatus() > connInfo.GetOperationalStatus() )
                    {
                        allowResolve = true;
                    }

                    if (allowResolve)
                    {
                        connInfo = ci;
                        connInfoIsConnected = isConnected;
                        phoneConnected = (byte)(isPhone ? 1 : 0);
                    }
                }
            }

            // m_enabled changes only on a transition between having no connection and having one.
            if (m_connInfo == null && connInfo != null)
            {
                m_enabled = 1;
            }
            else if (m_connInfo != null && connInfo == null)
            {
                m_enabled = 0;
            }

            m_connInfo = connInfo;

            // The one-time callback runs after every discovery pass.
            Action oneTime = OneTimeNetDiscovery;
            if (oneTime != null)
                oneTime();
        }

        private static bool _isConnected(ConnInfo ci)
        {
            // A connection counts as connected when it is either Operational or Connecting.
            return (ci != null && (ci.GetOperationalStatus() == OperationalStatus.Operational || ci.GetOperationalStatus() == OperationalStatus.Connecting));
        }
    }
}
