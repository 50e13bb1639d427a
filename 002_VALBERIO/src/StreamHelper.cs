/*
 * Moves data over a Stream as length-prefixed blocks, with an optional echo check. The sender
 * writes a 4-byte length from BitConverter, then the payload in chunks. The receiver reads exactly
 * that many bytes and writes the same 4-byte header back, which the sender compares with its own
 * length when verification is on. Objects, XML documents and files are turned into byte arrays and
 * sent through WriteBytesVerified, and received through ReadMemoryBlock or
 * SaveFileFromStreamWithProgress. Most read helpers report failure by returning null or the caught
 * exception instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using VALBERIO.Model;

internal static class StreamHelper {
	public static bool WriteObject<T>( Stream stream, T value, int chunkSize, bool verify ) {
		byte[] data = SerializeHelp.Serialize<T>( value );
		return WriteBytesVerified( stream, data, chunkSize, null, 0, verify );
	}

	public static bool WriteXmlDocument( Stream stream, XmlDocument document, int chunkSize, bool verify ) {
		return WriteXmlDocumentWithProgress( stream, document, chunkSize, verify, null, 0 );
	}

	public static bool WriteXmlDocumentWithProgress( Stream stream, XmlDocument document, int chunkSize, bool verify, Action<int> progress, int reportFrom ) {
		byte[] data = Encoding.UTF8.GetBytes( document.OuterXml );
		return WriteBytesVerified( stream, data, chunkSize, progress, reportFrom, verify );
	}

	/// <summary>
	/// The whole file is read into memory, and this path always waits for the echo check.
	/// </summary>
	public static bool WriteText( Stream stream, string filePath, int chunkSize ) {
		return WriteTextWithProgress( stream, filePath, chunkSize, null, 0 );
	}

	public static bool WriteTextWithProgress( Stream stream, string filePath, int chunkSize, Action<int> progress, int reportFrom ) {
		byte[] data = ReadFileBytes( filePath );
		return WriteBytesVerified( stream, data, chunkSize, progress, reportFrom, true );
	}

	/// <summary>
	/// For a 10-byte payload this writes a 4-byte header plus 10 bytes. With verify on, it returns
	/// false if fewer than 4 reply bytes arrive or if the echoed length differs; without verify it
	/// returns true once writing is done.
	/// </summary>
	public static bool WriteBytesVerified( Stream stream, byte[] data, int chunkSize, Action<int> progress, int reportFrom, bool verify ) {
		int length = data.Length;
		WriteBytes( stream, IntToBytes( length ) );
		WriteChunked( stream, data, chunkSize, progress, reportFrom );
		if ( verify ) {
			int read = 0;
			byte[] reply = ReadBlock( stream, 4, ref read );
			// ReadBlock can return fewer bytes when the stream ends early, so the count is checked
			// before decoding.
			if ( read != 4 ) {
				return false;
			}
			return length == BytesToInt( reply );
		}
		return true;
	}

	public static T ReadObject<T>( Stream stream, int chunkSize ) where T : class {
		using ( MemoryStream block = ReadMemoryBlock( stream, chunkSize, null, 0 ) ) {
			if ( block != null ) {
				return SerializeHelp.Deserialize<T>( block );
			}
			return default( T );
		}
	}

	public static XmlDocument ReadXmlDocument( Stream stream, int chunkSize ) {
		return ReadXmlDocumentWithProgress( stream, chunkSize, null, 0 );
	}

	public static XmlDocument ReadXmlDocumentWithProgress( Stream stream, int chunkSize, Action<int> progress, int reportFrom ) {
		try {
			XmlDocument document = new XmlDocument();
			// With no resolver, the document does not fetch external resources while it loads.
			document.XmlResolver = null;
			using ( MemoryStream block = ReadMemoryBlock( stream, chunkSize, progress, reportFrom ) ) {
				// A null block from a failed read makes Load throw, and the catch turns that into
				// null.
				document.Load( block );
			}
			return document;
		} catch {
			return null;
		}
	}

	public static MemoryStream ReadMemoryBlock( Stream stream, int chunkSize, Action<int> progress, int reportFrom ) {
		try {
			int read = 0;
			byte[] header = ReadBlock( stream, 4, ref read );
			if ( read != 4 ) {
				throw new Exception( "Length header incomplete." );
			}
			int length = BytesToInt( header );
			byte[] data = ReadBlock( stream, length, ref read, chunkSize, progress, reportFrom );
			if ( length != read ) {
				throw new Exception( "Data incomplete." );
			}
			// The header is echoed only after the full payload has arrived, and that echo is what
			// WriteBytesVerified waits for.
			WriteBytes( stream, header );
			return new MemoryStream( data );
		} catch {
			return null;
		}
	}

	public static Exception SaveFileFromStream( Stream stream, string filePath, int chunkSize ) {
		return SaveFileFromStreamWithProgress( stream, filePath, chunkSize, null, 0 );
	}

	public static Exception SaveFileFromStreamWithProgress( Stream stream, string filePath, int chunkSize, Action<int> progress, int reportFrom ) {
		// The data is written to filePath.tmp and moved into place only once it is complete. The
		// finally block calls IOHelp.FileDelete on the temp path whether or not the move happened.
		string tempPath = filePath + ".tmp";
		try {
			int read = 0;
			byte[] header = ReadBlock( stream, 4, ref read );
			if ( read != 4 ) {
				throw new Exception( "Length header incomplete." );
			}
			int length = BytesToInt( header );
			byte[] data = ReadBlock( stream, length, ref read, chunkSize, progress, reportFrom );
			if ( length != read ) {
				throw new Exception( "Data incomplete." );
			}
			WriteFileBytes( tempPath, data );
			IOHelp.FileMove( tempPath, filePath );
			// The echo is sent only after the file is in place, so a sender that verifies knows
			// the save finished.
			WriteBytes( stream, header );
			return null;
		} catch ( Exception ex ) {
			return ex;
		} finally {
			IOHelp.FileDelete( tempPath );
		}
	}

	public static byte[] ReadBytes( Stream stream, int length ) {
		try {
			int read = 0;
			byte[] data = ReadBlock( stream, length, ref read );
			if ( read == length ) {
				return data;
			}
		} catch {
		}
		return null;
	}

	private static byte[] ReadBlock( Stream stream, int length, ref int read ) {
		return ReadBlock( stream, length, ref read, length, null, 0 );
	}

	/// <summary>
	/// Reads up to length bytes, asking for at most chunkSize and never more than 81920 bytes per
	/// Read call. It stops early when Read returns 0, so read can end up below length. A negative
	/// length throws, while a zero length or a chunkSize of zero or less returns an empty array.
	/// </summary>
	private static byte[] ReadBlock( Stream stream, int length, ref int read, int chunkSize, Action<int> progress, int reportFrom ) {
		read = 0;
		if ( length < 0 ) {
			throw new ArgumentOutOfRangeException( "length" );
		}
		int remaining = length;
		int toRead = Math.Min( chunkSize, remaining );
		byte[] chunk = new byte[Math.Max( 0, Math.Min( toRead, 81920 ) )];
		using ( MemoryStream buffer = new MemoryStream() ) {
			while ( toRead > 0 ) {
				int got = stream.Read( chunk, 0, Math.Min( toRead, chunk.Length ) );
				if ( got == 0 ) {
					break;
				}
				buffer.Write( chunk, 0, got );
				read += got;
				remaining -= got;
				toRead = Math.Min( chunkSize, remaining );
				if ( progress != null ) {
					int percent = (int)( (long)read * 100 / length );
					// The threshold doubles after each report. With length 1000 and reportFrom 10,
					// reads reaching 250, 500 and 1000 bytes report 25, 50 and 100 as the
					// threshold goes 10, 20, 40, 80. A reportFrom of 0 stays 0, so every chunk is
					// reported. The long cast stops read*100 from overflowing.
					if ( reportFrom <= percent ) {
						progress( percent );
						reportFrom *= 2;
					}
				}
			}
			return buffer.ToArray();
		}
	}

	public static void WriteBytes( Stream stream, byte[] data ) {
		// The chunk size equals the data length, so this is a single Write, and an empty array
		// writes nothing.
		WriteChunked( stream, data, data.Length, null, 0 );
	}

	private static void WriteChunked( Stream stream, byte[] data, int chunkSize, Action<int> progress, int reportFrom ) {
		int offset = 0;
		int remaining = data.Length;
		int total = remaining;
		while ( remaining > 0 ) {
			int count = Math.Min( chunkSize, remaining );
			// A chunkSize of zero ends the loop before anything is written.
			if ( count == 0 ) {
				return;
			}
			stream.Write( data, offset, count );
			offset += count;
			remaining -= count;
			if ( progress != null ) {
				// Uses the same doubling threshold as ReadBlock, based on bytes written.
				int percent = (int)( (long)offset * 100 / total );
				if ( reportFrom <= percent ) {
					progress( percent );
					reportFrom *= 2;
				}
			}
		}
	}

	/// <summary>
	/// BitConverter uses the machine's byte order, so both ends must share it for the length header
	/// to match.
	/// </summary>
	private static int BytesToInt( byte[] data ) {
		return BitConverter.ToInt32( data, 0 );
	}

	private static byte[] IntToBytes( int value ) {
		return BitConverter.GetBytes( value );
	}

	public static long BytesToLong( byte[] data ) {
		return BitConverter.ToInt64( data, 0 );
	}

	public static byte[] LongToBytes( long value ) {
		return BitConverter.GetBytes( value );
	}

	private static byte[] ReadFileBytes( string filePath ) {
		using ( FileStream file = new FileStream( filePath, FileMode.Open, FileAccess.Read, FileShare.Read ) ) {
			return ReadToEnd( file );
		}
	}

	private static void WriteFileBytes( string filePath, byte[] data ) {
		using ( FileStream file = new FileStream( filePath, FileMode.Create, FileAccess.Write, FileShare.None ) ) {
			file.Write( data, 0, data.Length );
			file.Flush();
		}
	}

	private static byte[] ReadToEnd( Stream stream ) {
		// Allocates the whole file at once from Length and keeps reading until that many bytes
		// have arrived.
		int offset = 0;
		int remaining = (int)stream.Length;
		byte[] buffer = new byte[remaining];
		while ( remaining > 0 ) {
			int got = stream.Read( buffer, offset, remaining );
			offset += got;
			remaining -= got;
		}
		return buffer;
	}
}
