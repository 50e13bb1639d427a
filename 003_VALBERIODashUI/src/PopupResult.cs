/*
 * Holds a popup's outcome: chosen index, typed text, cancel flag.
 */
namespace VALBERIO.DashUI
{
	public class PopupResult
	{
		public int    SelectedIndex;
		public string UserInput;
		public bool   Cancel;

		public string Text
		{
			get { return UserInput; }
			set { UserInput = value; }
		}
	}
}
