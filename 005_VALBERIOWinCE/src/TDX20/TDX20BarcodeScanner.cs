/*
 * Defines a scanner that adds nothing to LDX10BarcodeScanner and only forwards constructor
 * arguments to it.
 */
using VALBERIO.WinCE.LDX10;

namespace VALBERIO.WinCE.TDX20
{
	public class TDX20BarcodeScanner : LDX10BarcodeScanner
	{
		#region Construction
		/// <summary>
		/// Passes false and 0 to the base when arguments are omitted.
		/// </summary>
		public TDX20BarcodeScanner() : base(false, 0) { }
		public TDX20BarcodeScanner(bool synchronous) : base(synchronous, 0) { }
		public TDX20BarcodeScanner(bool synchronous, int readBufferSize) : base(synchronous, readBufferSize) { }
		#endregion construction
	}
}
