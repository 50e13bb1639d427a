/*
 * Wraps one scanned wireless network as a read-only ScannedNetwork, built from either a BssEntry
 * or a BssidListEntry. Each constructor copies the SSID, MAC, privacy, capabilities, rates and
 * mode. It then turns the reported frequency into a channel number and unpacks the RSSI, so
 * entries from both sources come out in the same shape. Equals needs the BSSID and SSID to match
 * and the hash uses the BSSID only, which is what List.Contains in ScanResultList relies on.
 */
using System;
using System.Collections.Generic;

internal sealed class NetworkEntry : ScannedNetwork {
	internal byte[] Bssid;
	internal byte[] RateCodes;
	private int channel;
	private string ssid;
	private NetworkPrivacy privacy;
	private InfrastructureMode infrastructureMode;
	private int rssi;
	private PhyType phyType;
	private NetworkCapabilities capabilities;
	private int linkQuality;
	private byte[] infoElements;
	private CipherType cipher;

	/// <summary>
	/// Unlike the BssidListEntry form, this one also copies link quality, information elements and
	/// cipher, and it maps a raw RSSI of zero to -99.
	/// </summary>
	internal NetworkEntry( BssEntry entry ) {
		if ( entry == null ) {
			throw new ArgumentNullException( "entry" );
		}
		Assign( entry.GetSsid() );
		Bssid = entry.GetMacAddress();
		Assign( entry.GetPrivacy() );
		Assign( entry.GetNetworkType() );
		SetLinkQuality( entry.GetLinkQuality() );
		Assign( entry.GetInfoElements() );
		Assign( entry.GetCipher() );
		SetChannel( entry.GetConfiguration().GetFrequency() );
		// The frequency is first stored as the channel as it is, so values from 0 to 14 pass
		// through unchanged. Larger values are treated as kHz, so 2437000 gives
		// (2437000-2407000)/5000 = 6. If that gives a negative number, the value is retried as
		// MHz: 2437 first gives -480, then (2437-2407)/5 = 6.
		if ( GetChannel() > 14 ) {
			SetChannel( ( entry.GetConfiguration().GetFrequency() - 2407000 ) / 5000 );
		}
		if ( GetChannel() < 0 ) {
			SetChannel( ( entry.GetConfiguration().GetFrequency() - 2407 ) / 5 );
		}
		uint rawRssi = (uint)entry.GetRssi();
		// When only the upper 16 bits are set, the reading sits in the high half and is shifted
		// down with its sign kept. For example, 0xFFC40000 becomes -60.
		if ( ( rawRssi & 0xFFFF0000u ) > 0u && ( rawRssi & 0xFFFFu ) == 0u ) {
			SetRssi( entry.GetRssi() >> 16 );
		} else if ( rawRssi == 0u ) {
			SetRssi( -99 );
		} else {
			SetRssi( entry.GetRssi() );
		}
		RateCodes = entry.GetSupportedRates();
		Assign( entry.GetInfrastructureMode() );
		Assign( entry.GetCapabilities() );
	}

	internal NetworkEntry( BssidListEntry entry ) {
		if ( entry == null ) {
			throw new ArgumentNullException( "entry" );
		}
		Assign( entry.GetSsid() );
		Bssid = entry.GetMacAddress();
		Assign( (NetworkPrivacy)entry.GetPrivacy() );
		Assign( entry.GetCapabilities() );
		SetChannel( entry.GetConfiguration().GetFrequency() );
		if ( GetChannel() > 14 ) {
			SetChannel( ( entry.GetConfiguration().GetFrequency() - 2407000 ) / 5000 );
		}
		if ( GetChannel() < 0 ) {
			SetChannel( ( entry.GetConfiguration().GetFrequency() - 2407 ) / 5 );
		}
		uint rawRssi = (uint)entry.GetRssi();
		if ( ( rawRssi & 0xFFFF0000u ) > 0u && ( rawRssi & 0xFFFFu ) == 0u ) {
			SetRssi( entry.GetRssi() >> 16 );
		} else {
			SetRssi( entry.GetRssi() );
		}
		RateCodes = entry.GetSupportedRates();
		// Link quality, information elements and cipher are not set by this constructor, so they
		// keep their default values.
		Assign( entry.GetNetworkType() );
		Assign( entry.GetInfrastructureMode() );
	}

	public int GetChannel() {
		return channel;
	}
	private void SetChannel( int value ) {
		channel = value;
	}

	public string Ssid {
		get { return ssid; }
	}
	private void Assign( string value ) {
		ssid = value;
	}

	public NetworkPrivacy Privacy {
		get { return privacy; }
	}
	private void Assign( NetworkPrivacy value ) {
		privacy = value;
	}

	public InfrastructureMode Infrastructure {
		get { return infrastructureMode; }
	}
	private void Assign( InfrastructureMode value ) {
		infrastructureMode = value;
	}

	internal int GetRssi() {
		return rssi;
	}
	private void SetRssi( int value ) {
		rssi = value;
	}

	public PhyType GetPhyInfo() {
		return phyType;
	}
	private void Assign( PhyType value ) {
		phyType = value;
	}

	public NetworkCapabilities Capabilities {
		get { return capabilities; }
	}
	private void Assign( NetworkCapabilities value ) {
		capabilities = value;
	}

	public int GetLinkQuality() {
		return linkQuality;
	}
	private void SetLinkQuality( int value ) {
		linkQuality = value;
	}

	public byte[] GetInfoElements() {
		return infoElements;
	}
	private void Assign( byte[] value ) {
		infoElements = value;
	}

	public CipherType GetCipher() {
		return cipher;
	}
	private void Assign( CipherType value ) {
		cipher = value;
	}

	/// <summary>
	/// Each call builds a new MacAddress from the Bssid bytes.
	/// </summary>
	public MacAddress GetBssid() {
		return new MacAddress( Bssid );
	}

	public SignalStrength Signal {
		get { return new SignalStrength( GetRssi() ); }
	}

	public int[] GetRateValues() {
		// Each nonzero rate code is multiplied by 500 and zero codes are skipped. For example,
		// codes {2, 0, 22} give {1000, 11000}.
		List<int> rates = new List<int>( RateCodes.Length );
		foreach ( byte code in RateCodes ) {
			if ( code > 0 ) {
				rates.Add( code * 500 );
			}
		}
		return rates.ToArray();
	}

	public override string ToString() {
		return Ssid;
	}

	/// <summary>
	/// Two entries are equal only when both BSSID and SSID match. Equal entries therefore always
	/// share the BSSID that GetHashCode uses.
	/// </summary>
	public override bool Equals( object obj ) {
		NetworkEntry other = obj as NetworkEntry;
		if ( other == null ) {
			return false;
		}
		if ( !other.GetBssid().Equals( GetBssid() ) ) {
			return false;
		}
		return other.Ssid == Ssid;
	}

	public override int GetHashCode() {
		return GetBssid().GetHashCode();
	}
}
