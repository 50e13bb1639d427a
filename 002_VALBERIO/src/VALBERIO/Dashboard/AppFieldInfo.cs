using	System;
using	System.Collections.Generic;
using	System.Text;
using VALBERIO.Database2;
using	VALBERIO.Xml;

namespace VALBERIO.Model
{
	//=================================================================================
	public class FieldInfo
	{
		/// <summary>
		/// New fields start with both sizing flags set, the names and the default value empty, and
		/// every other setting at its type's default.
		/// </summary>
		private FieldFlags		m_Flags			= FieldFlags.SizeOnDispWindow | FieldFlags.SizeOnReception;
		private AllowedCharType	m_AllowedChars;
		private AllowedInputType m_AllowedInput;
		private string			m_dbColName		= string.Empty;
		private byte			m_CaptureOrder;
		private CharCaseType	m_CharCase;
		private ControlType		m_CntrlType;
		private DefaultValType	m_DefaultValType;
		private string			m_DefaultValue	= string.Empty;
		private string			m_DispName		= string.Empty;
		private byte			m_DispOrder;
		private LockType		m_LockType;
		private byte			m_MaxLength;
		private byte			m_MinLength;
		
		//-------------------------------------------------------------------------------
		public		FieldInfo()
		{
		}

		//-------------------------------------------------------------------------------
		public		FieldInfo(object owner) : this()
		{
		}

		//-------------------------------------------------------------------------------
		public FieldFlags Flags
		{
			get { return m_Flags; }
			set
			{
				if (m_Flags != value)
				{
					m_Flags = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public bool FlagsAreSet(FieldFlags val)
		{
			// This is true only when every bit in val is set, so a val of zero always gives true.
			return (m_Flags & val) == val;
		}
		//---------------------------------------------------------------------------
		public AllowedCharType AllowedChars
		{
			get { return m_AllowedChars; }
			set
			{
				if (m_AllowedChars != value)
				{
					m_AllowedChars = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public AllowedInputType AllowedInput
		{
			get { return m_AllowedInput; }
			set
			{
				if (m_AllowedInput != value)
				{
					m_AllowedInput = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public string CaptureName
		{
			get { return m_dbColName; }
			set
			{
				if (m_dbColName != value)
				{
					m_dbColName = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public byte CaptureOrder
		{
			get { return m_CaptureOrder; }
			set
			{
				if (m_CaptureOrder != value)
				{
					m_CaptureOrder = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		
		//---------------------------------------------------------------------------
		public CharCaseType CharCase
		{
			get { return m_CharCase; }
			set
			{
				if (m_CharCase != value)
				{
					m_CharCase = value;
					OnModified(EventArgs.Empty);
				}
			}
		}

		//---------------------------------------------------------------------------
		public ControlType CntrlType
		{
			get { return m_CntrlType; }
			set
			{
				if (m_CntrlType != value)
				{
					m_CntrlType = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public DefaultValType DefaultValType
		{
			get { return m_DefaultValType; }
			set
			{
				if (m_DefaultValType != value)
				{
					m_DefaultValType = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public string DefaultValue
		{
			get { return m_DefaultValue; }
			set
			{
				if (m_DefaultValue != value)
				{
					m_DefaultValue = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public string DisplayName
		{
			get { return m_DispName; }
			set
			{
				if (m_DispName != value)
				{
					m_DispName = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public byte DisplayOrder
		{
			get { return m_DispOrder; }
			set
			{
				if (m_DispOrder != value)
				{
					m_DispOrder = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public LockType LockType
		{
			get { return m_LockType; }
			set
			{
				if (m_LockType != value)
				{
					m_LockType = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public byte MaxLength
		{
			get { return m_MaxLength; }
			set
			{
				if (m_MaxLength != value)
				{
					m_MaxLength = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		public byte MinLength
		{
			get { return m_MinLength; }
			set
			{
				if (m_MinLength != value)
				{
					m_MinLength = value;
					OnModified(EventArgs.Empty);
				}
			}
		}
		//---------------------------------------------------------------------------
		protected virtual void OnModified(EventArgs e)
		{
		}

		//---------------------------------------------------------------------------
		public byte[] GetCustomFormatArr()
		{
			// A three-character tag such as "[2]" becomes the byte of its digit, so "AB[2]" gives
			// 65, 66, 2. Any other character keeps the low byte of its char code. A null or empty
			// default gives null.
			string str = m_DefaultValue;
			if (str == null || str.Length == 0)
				return null;

			List<byte> strArr = new List<byte>();
			bool flag;
			for (int i = 0; i < str.Length; i++)
			{
				flag = true;
				// A tag needs three characters, so the test is skipped in the last two positions.
				if (i + 2 < str.Length)
				{
					if (TagExists(str.Substring(i, 3)))
					{
						strArr.Add(byte.Parse(str[i + 1].ToString()));
						i += 2;
						flag = false;
					}
				}
				if (flag)
					strArr.Add((byte)str[i]);
			}
			return strArr.ToArray();
		}
		//---------------------------------------------------------------------------
		public string GetCustomFormatString()
		{
			string str = m_DefaultValue;
			if (str == null || str.Length == 0)
				return null;
			// The tags are swapped for single letters, and any text outside a tag stays as it is.
			str = str.Replace(MakeTag(AllowedCharType.Alpha), "a");
			str = str.Replace(MakeTag(AllowedCharType.AlphaNumeric), "A");
			str = str.Replace(MakeTag(AllowedCharType.Any), "Z");
			str = str.Replace(MakeTag(AllowedCharType.Digit), "d");
			str = str.Replace(MakeTag(AllowedCharType.Numeric), "D");
			return str;
		}
		//---------------------------------------------------------------------------
		public string GetAllowedFormat()
		{
			return GetCustomFormatString();
		}
		//-----------------------------------------------------------------
		internal static string MakeTag(AllowedCharType ctype)
		{
			StringBuilder str = new StringBuilder(3);
			return str.Append('[').Append((byte)ctype).Append(']').ToString();
		}
		//-----------------------------------------------------------------
		public static bool  TagExists(string str)
		{
			if (str != null)
			{
				if (str.Length == 3)
				{
					if (str[0] == '[' && str[2] == ']')
					{
						byte tagValue;
						// Only a single digit inside the brackets can form a tag.
						if (!byte.TryParse(str[1].ToString(), out tagValue))
							return false;
						// The digit must also be a defined AllowedCharType value.
						return (Enum.IsDefined(typeof(AllowedCharType), tagValue));
					}
				}
			}
			return false;
		}
		//---------------------------------------------------------------------------
		public string ValidateField()
		{
			// The first rule that fails returns its message. An empty string means the field
			// passed every check.
			if (DisplayName == string.Empty)
				return "Display name cannot be left blank";

			// A capture name and a nonzero capture order must be given together.
			if (CaptureName == string.Empty)
			{
				if (CaptureOrder != 0)
					return "Capture order cannot be specified with a blank database name specification.";
			}
			else
			{
				if (CaptureOrder == 0)
					return "Capture order must be specified when a database name has been entered.";
				if (DbSafe.HasIllegalChar(CaptureName))
					return "Database name contains illegal character(s).";
			}

			// Controls other than the text-box types accept only keyboard input and cannot be
			// locked.
			if (CntrlType != ControlType.LargeTextBox &&
				CntrlType != ControlType.SmallTextBox &&
				CntrlType != ControlType.XL_TextBox &&
				CntrlType != ControlType.XXL_TextBox)
			{
				if (AllowedInput != AllowedInputType.KeyboardOnly)
					return "Allowed input settings is not applicable, only Keyboard-Only is permitted for non text-box controls";

				if (LockType != LockType.None)
					return "Lock settings are not applicable to non text-box controls";
			}

			if (CntrlType == ControlType.RadioButtons)
			{
				// For radio buttons MaxLength holds the button count, from 2 to 6. DefaultValue
				// must split on '|' into two parts per button, so 3 buttons need 6 parts.
				if (MaxLength > 6 || MaxLength < 2)
					return "Number of Radio buttons cannot be more than 6 and less than 2";

				if ((MaxLength * 2) != DefaultValue.Split('|').Length)
					return "Radio button display values count do not match the number of Radio buttons.";
			}
			else if (CntrlType == ControlType.TextOnly)
			{
				if (CaptureName != string.Empty || CaptureOrder != 0)
					return "Database values are not applicable for Text-Only controls";
			}
			else if (CntrlType == ControlType.TextBox)
			{
				if (CaptureName == string.Empty || CaptureOrder == 0)
					return "Database values specify cannot be left empty for a Capture Text-Box";
			}

			// Keyboard-only input needs some kind of default value.
			if (AllowedInput == AllowedInputType.KeyboardOnly &&
				DefaultValType == DefaultValType.None)
				return "Default value cannot be left blank for Keyboard-Only Input";

			if (DefaultValType == DefaultValType.TimeStamp)
			{
				try
				{
					// The format string is tested by formatting a fixed date. A format that cannot
					// be applied throws, and that is reported as an invalid format.
					DateTime dt = DateTime.MaxValue;
					dt.ToString(DefaultValue);
				}
				catch
				{
					return "Default value should be specified in a format string for Timestamp";
				}
			}

			if (DefaultValType == DefaultValType.LookupMatch 
				|| DefaultValType == DefaultValType.LookupField)
			{
				// The trim is written back through the setter, so validating can change the field
				// and raise OnModified.
				DefaultValue = DefaultValue.Trim();
                if (DefaultValue == string.Empty) { return "Z Dashboard lookup requires a Lookup file SQL file specifier file in the Default Value field."; }
            }
			
			return string.Empty;
		}
	}
}
