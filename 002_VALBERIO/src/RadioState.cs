/*
 * Works out the device's radio kind from registry keys and caches it in a static field. GetState
 * returns the cached value unless it is None. In that case DetectState checks that Drivers\Radio
 * exists, maps the About value under Software\Radio to a RadioKind, and for Primary picks a
 * variant from Mode and from whether an Extended subkey exists. Any failure leaves the cache at
 * None, so the next GetState tries again.
 */
using System;
using Microsoft.Win32;

internal static class RadioState {
	private static RadioKind state;

	internal static RadioKind GetState() {
		// None also means "not yet detected", so a failed detection is retried on every call.
		if ( state != RadioKind.None ) {
			return state;
		}
		return DetectState( false );
	}

	internal static bool HasCustomRadioKey() {
		try {
			// Only a Secondary radio can give true. Any exception while reading, including a
			// missing key, gives false, and a missing CustomKey value counts as custom.
			if ( GetState() == RadioKind.Secondary ) {
				using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( @"Software\RadioSettings" ) ) {
					object value = key.GetValue( "CustomKey", null );
					return value == null || (string)value != "Default";
				}
			}
		} catch {
		}
		return false;
	}

	internal static RadioKind DetectState( bool throwOnError ) {
		RegistryKey key = null;
		try {
			try {
				// Drivers\Radio only has to exist, so it is closed again right away.
				key = Registry.LocalMachine.OpenSubKey( @"Drivers\Radio", false );
				if ( key == null ) {
					throw new InvalidOperationException();
				}
				key.Close();
				key = null;
				key = Registry.LocalMachine.OpenSubKey( @"Software\Radio" );
				if ( key == null ) {
					throw new InvalidOperationException();
				}
				switch ( (string)key.GetValue( "About", null ) ) {
					case "Primary": {
						object mode = key.GetValue( "Mode", null );
						if ( mode == null ) {
							throw new InvalidOperationException();
						}
						// Mode 1 gives PrimaryLegacy, and mode 2 gives Primary or PrimaryExtended
						// depending on whether Software\Radio\Extended exists. Any other number,
						// or a value that is not an int, fails detection.
						if ( (int)mode == 1 ) {
							state = RadioKind.PrimaryLegacy;
						} else if ( (int)mode == 2 ) {
							key.Close();
							key = null;
							key = Registry.LocalMachine.OpenSubKey( @"Software\Radio\Extended" );
							state = key == null ? RadioKind.Primary : RadioKind.PrimaryExtended;
						} else {
							throw new InvalidOperationException();
						}
						break;
					}
					case "Secondary": {
						state = RadioKind.Secondary;
						break;
					}
					case "Tertiary": {
						state = RadioKind.Tertiary;
						break;
					}
					case "Quaternary": {
						state = RadioKind.Quaternary;
						break;
					}
					default: {
						throw new InvalidOperationException();
					}
				}
			} catch {
				// Every exception in the inner block lands here, including the
				// InvalidOperationExceptions thrown above and failed casts, and resets the cache
				// to None.
				state = RadioKind.None;
				if ( throwOnError ) {
					throw new NotSupportedException( "The radio state could not be determined." );
				}
			}
		} finally {
			// Closes whichever key is still open, on success and on every error path.
			if ( key != null ) {
				key.Close();
			}
		}
		return state;
	}
}
