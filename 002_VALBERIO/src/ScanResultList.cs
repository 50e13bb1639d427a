/*
 * Holds a snapshot of the networks seen by one WirelessAdapter and lets callers index it, search
 * it by SSID and enumerate it. One constructor asks the adapter's driver to scan and copies the
 * NetworkCache results. The other parses the driver's BSS list straight into NetworkEntry objects,
 * optionally keeping only SSIDs that also appear in the adapter's current scan results. Both cast
 * the adapter to NetworkAdapter to get the name passed to the driver queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Threading;

internal sealed class ScanResultList : IEnumerable<ScannedNetwork> {
	private WirelessAdapter source;
	private List<ScannedNetwork> items = new List<ScannedNetwork>();

	internal ScanResultList( WirelessAdapter source, bool keepKnownOnly ) {
		if ( source == null ) {
			throw new ArgumentNullException();
		}
		this.source = source;
		LoadFilteredResults( keepKnownOnly );
	}

	internal ScanResultList( WirelessAdapter source ) {
		if ( source == null ) {
			throw new ArgumentNullException();
		}
		this.source = source;
		// Refresh(true) starts a hardware scan before reading the cache, so this constructor can
		// throw Win32Exception.
		Refresh( true );
	}

	public WirelessAdapter GetSource() {
		return source;
	}

	internal void StartScan() {
		string adapterName = ( (NetworkAdapter)source ).AdapterName;
		if ( !NdisQuery.SetOid( NdisOid.BSSID_LIST_SCAN, adapterName ) ) {
			throw new Win32Exception( Marshal.GetLastWin32Error(), "Starting the network scan failed." );
		}
	}

	internal void Refresh( bool rescan ) {
		if ( rescan ) {
			StartScan();
			Thread.Sleep( 20 );
		}
		// The items are replaced, not merged, so a network missing from the cache drops out of the
		// list.
		items.Clear();
		items.AddRange( NetworkCache.GetNetworks( ( (NetworkAdapter)source ).AdapterName ) );
	}

	internal void LoadFilteredResults( bool keepKnownOnly ) {
		ScanResultList previous = null;
		if ( keepKnownOnly ) {
			// In known-only mode an entry is kept only if its SSID is found in the adapter's
			// current results. It takes the RSSI of that earlier entry before being wrapped.
			previous = source.GetScanResults();
		}
		BssListQuery query = BssListQuery.Open( ( (NetworkAdapter)source ).AdapterName );
		BssEntryList entries = new BssEntryList( query.Data );
		for ( int i = 0; i < entries.GetCount(); i++ ) {
			BssEntry entry = entries.GetEntry( i );
			if ( keepKnownOnly ) {
				// FindByName returns the first match, so with duplicate SSIDs the RSSI comes from
				// the first one listed.
				NetworkEntry known = previous.FindByName( entry.GetSsid() );
				if ( known != null ) {
					entry.SetRssi( known.GetRssi() );
					items.Add( new NetworkEntry( entry ) );
				}
			} else {
				items.Add( new NetworkEntry( entry ) );
			}
		}
		query.Dispose();
	}

	public NetworkEntry GetByIndex( int index ) {
		// The "as" cast gives null for an item that is a ScannedNetwork but not a NetworkEntry.
		return items[index] as NetworkEntry;
	}

	/// <summary>
	/// Re-reads the cache without starting a new hardware scan.
	/// </summary>
	public void Rescan() {
		Refresh( false );
	}

	public NetworkEntry FindByName( string name ) {
		for ( int i = 0; i < Count(); i++ ) {
			if ( items[i].Ssid == name ) {
				return items[i] as NetworkEntry;
			}
		}
		return null;
	}

	public IEnumerator<ScannedNetwork> GetEnumerator() {
		return items.GetEnumerator();
	}

	public bool Contains( NetworkEntry entry ) {
		if ( entry == null ) {
			throw new ArgumentNullException();
		}
		// List.Contains calls NetworkEntry.Equals, so a match needs an equal BSSID and SSID.
		return items.Contains( entry );
	}

	public int Count() {
		return items.Count;
	}

	IEnumerator IEnumerable.GetEnumerator() {
		return items.GetEnumerator();
	}
}
