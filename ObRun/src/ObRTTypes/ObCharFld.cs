/*
 * Implements a character field of the runtime, holding a string Value plus a field state (NORMAL,
 * EMPTY, NULL, HIVAL, LOVAL) that can stand in for content. Constructors record design length,
 * storage flags and optional per-state special values. Input paths (fromString, assign,
 * set_Renamed, castFrom) store text, cut it to the design length and, in fromString, map special
 * values back to states through setReadState. Comparisons and concatenation go through the lazily
 * cached CharacterTrimspaces setting; when it is on, trailing spaces and NUL characters are
 * ignored. Database and AS400 helpers produce the per-state content forms. Subtract, divide,
 * multiply and modulus do no arithmetic on the text.
 */
using System;
using System.Text;
namespace ObRun.ObRTTypes
{
	[Serializable()]
	public sealed class ObCharFld:ObField
	{
		[System.NonSerialized]
		public static readonly System.String ObCharFld_Yes = (System.String) "YES";
		new public System.String Value
		{
			get
			{
				return (System.String) Data;
			}
			
			set
			{
				Data = value;
			}
			
		}
        public char[] Primitive
        {
            get
            {
                return Value.ToCharArray();
            }
        }
		/// <summary>
		/// When the column is not varchar in the database, the value is fixed to DesignLength
		/// through createFixLengthString; otherwise the string is passed as is.
		/// </summary>
		override public System.Object DataForOLEDB
		{
			get
			{
				if (!VarCharInDB)
					return ObRun.ObUtils.ObSupportClass.createFixLengthString(Value, DesignLength);
				else
					return (System.Object) Value;
			}
			
		}
		/// <summary>
		/// This byte form is DesignLength bytes long. Bytes stay zero when the state is NORMAL
		/// or any state not listed here.
		/// </summary>
		override public sbyte[] AS400ContentDefault
		{
			get
			{
				// The array always has DesignLength entries. NULL and EMPTY fill every byte with
				// 64, HIVAL with Identity(255), LOVAL with 0.
				sbyte[] array = new sbyte[DesignLength];
				switch (FldState)
				{
					case NULL: 
					case EMPTY: 
						for (int index = 0; index < array.Length; index++)
							array[index] = 64;
						break;
					
					case HIVAL: 
						for (int index = 0; index < array.Length; index++)
							array[index] = (sbyte) ObField.Identity(255);
						break;
					
					case LOVAL: 
						for (int index = 0; index < array.Length; index++)
							array[index] = 0;
						break;
					
					case NORMAL: 
						break;
					}

					return array;
				}
        }
        [System.NonSerialized]
        private System.Boolean m_CharacterTrimspaces;
        [System.NonSerialized]
        private System.Boolean m_initCharacterTrimspaces;
        /// <summary>
        /// Read from the application's environment settings on first access and cached afterwards.
        /// When no application is attached, it defaults to true. Both fields are NonSerialized, so
        /// a deserialized field starts uninitialised and looks the setting up again on first use.
        /// </summary>
        public System.Boolean CharacterTrimspaces
        {
            get
            {
                if (!m_initCharacterTrimspaces)
                {
                    m_initCharacterTrimspaces = true;
                    System.Boolean value = true;
                    ObRun.ObMain.ObApplication app = M_ObApp;
                    if (app != null)
                    {
                        value = app.getEnvironmentSettings(app.Environment2).CharacterTrimSpaces;
                    }
                    m_CharacterTrimspaces = value;
                }
                return m_CharacterTrimspaces;
            }
        }
		/// <summary> Creates an instance of this class.</summary>
		public ObCharFld():base()
		{
			initFld();
			// setEmpty leaves FldState NORMAL and stores the empty value as content.
			setEmpty();
		}
		
		public ObCharFld(System.SByte fldUsage, int length, char as400Type, System.String implName, System.Boolean varCharInDB, System.Boolean varCharInRuntime, System.Boolean isDBCS, System.String correlName):this(fldUsage, length, as400Type, implName, varCharInDB, varCharInRuntime, isDBCS, correlName, null)
		{
		}
		
		public ObCharFld(System.SByte fldUsage, int length, char as400Type, System.String implName, bool varCharInDB, bool varCharInRuntime, bool isDBCS, System.String correlName, ObRun.ObMain.ObApplication obapp):this(fldUsage, length, as400Type, implName, varCharInDB, varCharInRuntime, isDBCS, correlName, obapp, false)
        {
		}

		/// <summary> Creates an instance of this class.</summary>
		public ObCharFld(System.SByte fldUsage, int length, char as400Type, System.String implName, bool varCharInDB, bool varCharInRuntime, bool isDBCS, System.String correlName, ObRun.ObMain.ObApplication obapp, bool unicodeInDB):base()
		{
			//obapp could be null on ctor call.
			M_ObApp = obapp;
			
			initFld();
			
			FldUsage = fldUsage;
			// CLength holds the design length plus one, and trim cuts Value to CLength - 1
			// characters. With length 5, CLength becomes 6 and "ABCDEFG" is stored as "ABCDE". A
			// length of 0 or less leaves CLength unchanged.
			if (length > 0)
				CLength = length + 1;
			DesignLength = length;
			AS400DataType = as400Type;
			ImplName = implName;
			VarCharInDB = varCharInDB;
			VarCharInRuntime = varCharInRuntime;
			DBCS = isDBCS;
			CorrelatedName = correlName;
            UnicodeInDB = unicodeInDB;
            // The two status field names compared here get an empty Value directly and do not go
            // through setEmpty. All other names start from the empty value.
            if (string.CompareOrdinal(implName, ObCharFld__RETURNING_STATUS) == 0)
                Value = "";
            else if (string.CompareOrdinal(implName, ObCharFld__RETURNED_STATUS) == 0)
                Value = "";
            else
            {
                setEmpty();
            }
        }
        [System.NonSerialized]
        public static readonly System.String ObCharFld__RETURNING_STATUS = string.Intern("_RETURNING_STATUS");
        [System.NonSerialized]
        public static readonly System.String ObCharFld__RETURNED_STATUS = string.Intern("_RETURNED_STATUS");

        public ObCharFld(System.String strValue)
			: base()
		{
			initFld();
			Value = strValue;
		}
		
		public ObCharFld(System.String strValue, int length):base()
		{
			initFld();
			Value = strValue;
			if (length > 0)
				CLength = length + 1;
		}
		
		public ObCharFld(System.String strValue, int state, int length):base()
		{
			initFld();
			Value = strValue;
			if (length > 0)
				CLength = length + 1;
			
			FldState = state;
		}
		
		public ObCharFld(System.SByte fldUsage, int length, char as400Type, System.String implName, int existMask, System.String empty, System.String nullval, System.String low, System.String high, int lpMask, System.Boolean varCharInDB, System.Boolean varCharInRuntime, System.Boolean isDBCS, System.String correlName):this(fldUsage, length, as400Type, implName, existMask, empty, nullval, low, high, lpMask, varCharInDB, varCharInRuntime, isDBCS, correlName, null)
		{
		}
		
		/// <summary> Creates an instance of this class.</summary>
		public ObCharFld(System.SByte fldUsage, int length, char as400Type, System.String implName, int existMask, System.String empty, System.String nullval, System.String low, System.String high, int lpMask, System.Boolean varCharInDB, System.Boolean varCharInRuntime, System.Boolean isDBCS, System.String correlName, ObRun.ObMain.ObApplication obapp):this(fldUsage, length, as400Type, implName, existMask, empty, nullval, low, high, lpMask, varCharInDB, varCharInRuntime, isDBCS, correlName, obapp, false)
		{
		}
		
		public ObCharFld(System.SByte fldUsage, int length, char as400Type, System.String implName, int existMask, System.String empty, System.String nullval, System.String low, System.String high, int lpMask, System.Boolean varCharInDB, System.Boolean varCharInRuntime, System.Boolean isDBCS, System.String correlName, ObRun.ObMain.ObApplication obapp, bool unicodeInDB):base()
		{
			//obapp could be null on ctor call.
			M_ObApp = obapp;
			
			initFld();
			
			FldUsage = fldUsage;
			if (length > 0)
				CLength = length + 1;
			DesignLength = length;
			AS400DataType = as400Type;
			ImplName = implName;
			VarCharInDB = varCharInDB;
			VarCharInRuntime = varCharInRuntime;
			DBCS = isDBCS;
			CorrelatedName = correlName;
			UnicodeInDB = unicodeInDB;
			setSpecialVal((short) existMask, (short) lpMask, empty, nullval, high, low);
			setEmpty();
		}
		
		override protected void  initFld()
		{
			// DataType is taken from the default empty value, so it is System.String for every
			// character field.
			FldType = ObField.ObChar;
			FldGroup = 2;
			m_defaultemptyVal = (System.String) "";
			DataType = m_defaultemptyVal.GetType();
		}
		
		public override void  fromString(System.String strValue)
		{
			// A null input is stored as an empty string. The value is cut to the design length
			// unless the field is varchar at runtime, and then setReadState may turn it into a
			// special state.
			if (strValue == null)
				strValue = "";
			FldState = NORMAL;
			Value = strValue;
			if (!VarCharInRuntime)
				trim();
			setReadState();
		}

        public void fromStringAsIs(System.String strValue)
        {
            if (strValue == null)
                strValue = "";
            FldState = NORMAL;
            Value = strValue;
            if (!VarCharInRuntime)
                trim();
            setReadState();
        }


		
		public override void  set_Renamed(ObField value)
		{
			// A source that has a state passes on only its state; this field's content is left as
			// it was. Otherwise the source's text is copied and the state becomes NORMAL. Input
			// fields are always cut to length, even when varchar at runtime.
			if (value.hasState())
			{
				FldState = value.FldState;
			}
			else
			{
				ObCharFld tmpCharFld = null;
				if (value.FldType == ObField.ObChar)
				{
					tmpCharFld = (ObCharFld) value;
				}
				else
					tmpCharFld = value.toObCharFld();
				Value = (System.String) tmpCharFld.Data;
				FldState = NORMAL;
				if (!VarCharInRuntime || FldUsage == ObField.INPUT)
					trim();
			}
		}
		
		public override ObField add(ObField value)
		{
			ObCharFld tmpCharFld;
			if (value.FldType == ObField.ObChar)
				tmpCharFld = (ObCharFld) value;
			else
				tmpCharFld = value.toObCharFld();
			// With trimming on, trailing spaces and NULs are dropped from both sides before
			// joining: "AB  " + "CD" gives "ABCD" rather than "AB  CD". The result is a new field
			// with no application, design length or special values.
			if (CharacterTrimspaces)
			{
				return new ObCharFld(getTrimSpacesValue() + tmpCharFld.getTrimSpacesValue());
			}
			else
			{
				return new ObCharFld(Value + tmpCharFld.Value);
			}
		}
		
		/// <summary>
		/// The test runs from the argument's side: it is true when the argument's value starts with
		/// this field's value. For example, this field "AB" and argument "ABC" give true.
		/// </summary>
		public bool startsWith(ObField value)
		{
			if (value.FldType == ObField.ObChar)
				return ((ObCharFld) value).Value.StartsWith(Value);
			else
				return value.toObCharFld().Value.StartsWith(Value);
		}
		
		/// <summary>
		/// Like startsWith, this looks for this field's value inside the argument's value, not the
		/// other way round.
		/// </summary>
		public bool contains(ObField value)
		{
			ObCharFld tmpCharFld = null;
			if (value.FldType == ObField.ObChar)
				tmpCharFld = (ObCharFld) value;
			else
				tmpCharFld = value.toObCharFld();
			if (tmpCharFld.Value.IndexOf(Value) == - 1)
				return false;
			else
				return true;
		}
		
		public override bool isEqual(ObField value)
		{
			// Equal states match. EMPTY compared with LOVAL falls through to a content
			// comparison. Every other pair of differing states is unequal.
			if (hasState() && value.hasState())
			{
				// When either side reports no state, the state test is skipped entirely and the
				// result comes from content alone.
				if (FldState.Equals(value.FldState))
					return true;
				if (!FldState.Equals(EMPTY) || !value.FldState.Equals(LOVAL))
					return false;
			}

			ObCharFld tmpCharFld = null;
			if (value.FldType == ObField.ObChar)
			{
				tmpCharFld = (ObCharFld) value;
			}
			else
				tmpCharFld = value.toObCharFld();
			if (CharacterTrimspaces)
			{
                return string.CompareOrdinal(tmpCharFld.getTrimSpacesValue(), getTrimSpacesValue()) == 0;
			}
			else
			{
                // Without trimming, an empty Value is treated as equal to ObField.ObField_SPACE
                // before the exact ordinal comparison.
                if (Value.Length == 0 && string.CompareOrdinal(tmpCharFld.Value, ObField.ObField_SPACE) == 0)
                    return true;
				return string.CompareOrdinal(tmpCharFld.Value, Value) == 0;
			}
		}

        public override bool isNotEqual(ObField value)
        {
            // As in isEqual, only when both sides have a state are the states compared. EMPTY
            // compared with LOVAL falls through to a content comparison.
            if (hasState() && value.hasState())
            {
                // The mirror of isEqual's state rules: equal states are not unequal, and EMPTY
                // against LOVAL is decided by content.
                if (FldState == value.FldState)
                    return false;
                if (!FldState.Equals(EMPTY) || !value.FldState.Equals(LOVAL))
                    return true;
            }

            ObCharFld tmpCharFld = null;
            if (value.FldType == ObField.ObChar)
            {
                tmpCharFld = (ObCharFld)value;
            }
            else
                tmpCharFld = value.toObCharFld();

            if (CharacterTrimspaces)
            {
                return !(string.CompareOrdinal(tmpCharFld.getTrimSpacesValue(), getTrimSpacesValue()) == 0);
            }
            else
            {
                if (Value.Length == 0 && string.CompareOrdinal(tmpCharFld.Value, ObField.ObField_SPACE) == 0)
                    return false;
                return !(string.CompareOrdinal(tmpCharFld.Value, Value) == 0);
            }
        }
		
		public override bool isGreaterThan(ObField value)
		{
			ObCharFld tmpCharFld = null;
			if (value.FldType == ObField.ObChar)
			{
				tmpCharFld = (ObCharFld) value;
			}
			else
				tmpCharFld = value.toObCharFld();
			// Ordering is ordinal, by UTF-16 code unit, not culture-aware; with trimming on, "AB "
			// and "AB" compare equal, so neither is greater.
			if (CharacterTrimspaces)
			{
				return string.CompareOrdinal(getTrimSpacesValue(), tmpCharFld.getTrimSpacesValue()) > 0;
			}
            return string.CompareOrdinal(Value, tmpCharFld.Value) > 0;
		}
		
		public override bool isLessThan(ObField value)
		{
			ObCharFld tmpCharFld = null;
			if (value.FldType == ObField.ObChar)
			{
				tmpCharFld = (ObCharFld) value;
			}
			else
				tmpCharFld = value.toObCharFld();
			if (CharacterTrimspaces)
			{
				return string.CompareOrdinal(getTrimSpacesValue(), tmpCharFld.getTrimSpacesValue()) < 0;
			}
			return string.CompareOrdinal(Value, tmpCharFld.Value) < 0;
		}
		
		public override bool isGreaterThanOrEqual(ObField value)
		{
			ObCharFld tmpCharFld = null;
			if (value.FldType == ObField.ObChar)
			{
				tmpCharFld = (ObCharFld) value;
			}
			else
				tmpCharFld = value.toObCharFld();
			if (CharacterTrimspaces)
			{
				return string.CompareOrdinal(getTrimSpacesValue(), tmpCharFld.getTrimSpacesValue()) >= 0;
			}
			return string.CompareOrdinal(Value, tmpCharFld.Value) >= 0;
		}
		
		public override bool isLessThanOrEqual(ObField value)
		{
			ObCharFld tmpCharFld = null;
			if (value.FldType == ObField.ObChar)
			{
				tmpCharFld = (ObCharFld) value;
			}
			else
				tmpCharFld = value.toObCharFld();
			if (CharacterTrimspaces)
			{
				return string.CompareOrdinal(getTrimSpacesValue(), tmpCharFld.getTrimSpacesValue()) <= 0;
			}
			return string.CompareOrdinal(Value, tmpCharFld.Value) <= 0;
		}
		
		/// <summary>
		/// When the field has a state and special values, the state is first written into content,
		/// so calling ToString can change Value.
		/// </summary>
		override public System.String ToString()
		{
			// convert first
			if (hasState() && hasSpecialValues())
				convertStateToContent();
			
			return Value.ToString();
		}
		
		override public void  assign(ObField field)
		{
			if (field == null)
				return ;
			
			// States are tested as bits against m_existMask. A source state whose bit is not set
			// is not copied, and the source's content is taken instead.
			if (field.hasState() && (m_existMask & field.FldState) > 0)
			{
				if (field.FldState.Equals(EMPTY))
				{
					// setEmpty resets the state to NORMAL, so EMPTY has to be set after it.
					setEmpty();
					FldState = EMPTY;
				}
				else
				{
					FldState = field.FldState;
					
					// set the data depending upon the field state
					ObRun.ObMain.ObApplication obapp = M_ObApp;
					// With no application attached, only the state changes and the data keeps its
					// previous content.
					if (obapp != null)
						Data = getSpecialFieldValue(FldState, obapp, obapp.Environment2);
				}
			}
			else
			{
				FldState = NORMAL;
				if (field.FldType == ObField.ObChar)
					Value = ((ObCharFld) field).Value;
				else
					castFrom(field);
				
				if (!VarCharInRuntime || FldUsage == ObField.INPUT)
					trim();
			}
		}
		
		override public void  castFrom(ObField field)
		{
			System.String tmpVal = field.ToString();
			
			// Applies when this field reports a numeric type. Every "." in the source text becomes
			// NumDecimalSeparator before the source's own type chooses the formatting.
			if (isNumericType())
			{
				// convert decimal points
				tmpVal = tmpVal.Replace(".", NumDecimalSeparator);
				
				// if value is set
				if (tmpVal != null)
				{
					// if this is integer
					if (field.FldType == ObField.ObInt)
					{
						// Integer sources are parsed and re-rendered, then passed through the
						// scientific notation conversion.
						tmpVal = System.Int32.Parse(tmpVal).ToString();
						
						// convert tmpVals in scientific notation
						tmpVal = ObRun.ObUtils.ObSupportClass.convertScientificNotationToString(tmpVal);
					}
					else if (field.FldType == ObField.ObFixedDec)
					{
						// assign tmpVal with correct no of chars after the separator.
						tmpVal = ObRun.ObUtils.ObSupportClass.adjustDesignDecimals(System.Decimal.Parse(tmpVal.Replace(NumDecimalSeparator, "."), System.Globalization.NumberStyles.Any).ToString(), field.DesignDecimals);
						tmpVal = tmpVal.Replace(".", NumDecimalSeparator);
					}
					else
					{
						// assign tmpVal with correct no of chars after the separator.
						tmpVal = ObRun.ObUtils.ObSupportClass.adjustDesignDecimals(System.Double.Parse(tmpVal).ToString(), field.DesignDecimals);
						tmpVal = tmpVal.Replace(".", NumDecimalSeparator);
					}
				}
			}
			
			Value = tmpVal;
			// Text cast from another field is cut to length when the field is an input or is not
			// varchar at runtime; the state is NORMAL afterwards.
			if ((FldUsage == ObField.INPUT) || (!VarCharInRuntime))
				trim();
			
			FldState = NORMAL;
		}
		
		public void  trim()
		{
			// Values no longer than CLength - 1 and fields whose CLength is not positive are left
			// untouched.
			if (Value.Length > CLength - 1 && CLength > 0)
				Value = Value.Substring(0, CLength - 1);
		}
		
		public System.String getTrimSpacesValue()
		{
			// Only trailing NUL and space characters are removed, so "AB  \0" becomes "AB" and
			// leading spaces stay.
			return Value.TrimEnd(System.Convert.ToChar(0), System.Convert.ToChar(' '));
		}
		
		public static System.String getTrimSpacesValue(System.String str)
		{
			return str.TrimEnd(System.Convert.ToChar(0), System.Convert.ToChar(' '));
		}
		
		public override bool isEmpty()
		{
			// EMPTY is empty and any other non-NORMAL state is not. A NORMAL field is empty when
			// its content matches the EMPTY special value, or "" if there is none. With trimming
			// on, "   " matches "".
			if (FldState.Equals(EMPTY))
				return true;
			if (!FldState.Equals(NORMAL))
				return false;
			
			System.String tEmpty = (System.String) m_defaultemptyVal;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				tEmpty = (System.String) getSpecialVal(EMPTY);
			if (CharacterTrimspaces)
				return string.CompareOrdinal(getTrimSpacesValue(tEmpty), getTrimSpacesValue()) == 0;
			return string.CompareOrdinal(tEmpty, Value) == 0;
		}
		
		protected internal override void  setReadState()
		{
			FldState = NORMAL;
			
			if (!hasSpecialValues())
				return ;
			
			// The getTrimSpacesValue() method may be costly, use it only if there are special values.
			if (CharacterTrimspaces)
			{
				// Checks run in the order EMPTY, NULL, HIVAL, LOVAL, and the first match wins. In
				// this branch the NULL special value is compared without trimming, while the other
				// special values and Value are trimmed.
				if (hasSpecialValues(EMPTY) && string.CompareOrdinal(getTrimSpacesValue((System.String) getSpecialVal(EMPTY)), getTrimSpacesValue()) == 0)
				{
					setEmpty();
					FldState = EMPTY;
				}
				else if (hasSpecialValues(NULL) && string.CompareOrdinal((System.String) getSpecialVal(NULL), getTrimSpacesValue()) == 0)
					setNull();
				else if (hasSpecialValues(HIVAL) && string.CompareOrdinal(getTrimSpacesValue((System.String) getSpecialVal(HIVAL)), getTrimSpacesValue()) == 0)
					setHiVal();
				else if (hasSpecialValues(LOVAL) && string.CompareOrdinal(getTrimSpacesValue((System.String) getSpecialVal(LOVAL)), getTrimSpacesValue()) == 0)
					setLoVal();
			}
			else
			{
				if (hasSpecialValues(EMPTY) && string.CompareOrdinal((System.String) getSpecialVal(EMPTY), Value) == 0)
				{
					// setEmpty resets FldState to NORMAL, so EMPTY has to be set again
					// afterwards.
					setEmpty();
					FldState = EMPTY;
				}
				else if (hasSpecialValues(NULL) && string.CompareOrdinal((System.String) getSpecialVal(NULL), Value) == 0)
					setNull();
				else if (hasSpecialValues(HIVAL) && string.CompareOrdinal((System.String) getSpecialVal(HIVAL), Value) == 0)
					setHiVal();
				else if (hasSpecialValues(LOVAL) && string.CompareOrdinal((System.String) getSpecialVal(LOVAL), Value) == 0)
					setLoVal();
			}
		}
		
		public override void  setEmpty()
		{
			// Always leaves the state NORMAL; callers that need EMPTY set it afterwards.
			FldState = NORMAL;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				Value = (System.String) getSpecialVal(EMPTY);
			else
				Value = (System.String) m_defaultemptyVal;
		}
		
		override public bool isAS400StateDefault(System.String text, int state)
		{
			sbyte[] b = new sbyte[DesignLength];
			switch (state)
			{
				
				case (int) NULL: 
				case (int) EMPTY: 
					for (int i = 0; i < b.Length; i++)
						b[i] = 64;
					break;
				
				
				case (int) HIVAL: 
					for (int i = 0; i < b.Length; i++)
						b[i] = (sbyte) ObField.Identity(255);
					break;
				
				
				case (int) LOVAL: 
					for (int i = 0; i < b.Length; i++)
						b[i] = 0;
					break;
				
				
				case (int) NORMAL: 
					break;
				}
				
				// The state's default byte pattern is turned into text and compared with the
				// input. A NORMAL state gives DesignLength zero bytes.
				if (ObRun.ObUtils.ObSupportClass.ToString(b).Equals(text))
					return true;
				else
					return false;
			}
			
			override public ObField modulus(ObField value)
			{
				return value;
			}
			
			override public ObField modulus(ObField value, int length, int declength)
			{
				return value;
			}
			
			override public System.Object getSpecialFieldValue(int state, ObRun.ObMain.ObApplication app, System.String env)
			{
				// Each state prefers the field's own special value and falls back to the
				// environment settings, except NULL, which falls back to an empty string.
				Plex.Common.Configuration.EnvironmentSettings es = app.getEnvironmentSettings(env);
				switch (state)
				{
					
					case NULL: 
						if (m_nullVal != null)
							return m_nullVal;
						return (System.String) "";
					
					case EMPTY: 
						if (m_emptyVal != null)
							return m_emptyVal;
						return es.CharacterEmptyValue;
					
					case LOVAL: 
						if (m_loVal != null)
							return m_loVal;
						return es.CharacterLowValue;
					
					case HIVAL: 
						if (m_hiVal != null)
							return m_hiVal;
						
						System.String hv = es.CharacterHighValue;
						System.Text.StringBuilder ret = new System.Text.StringBuilder("");
						// The environment's high value is repeated end + 1 times. DesignLength 10
						// gives 10 copies; DesignLength 1 gives end 0, which becomes 256 and so
						// 257 copies. DesignLength 0 gives end -1 and an empty string.
						int end = DesignLength - 1;
						if (end == 0)
							end = 256;
						for (int i = 0; i <= end; i++)
							ret.Append((System.String) hv);
						return ret.ToString();
					
					case NORMAL: 
						break;
					}

					return null;
				}
				
				override public System.Object getSpecialValForOLEDB(int state)
				{
					// Only the field's own special values are used here, with no environment
					// fallback. EMPTY, HIVAL and LOVAL are fixed to DesignLength for non-varchar
					// columns; NULL is returned as stored. NORMAL and unknown states give null.
					switch (state)
					{
						
						case NULL: 
							return m_nullVal;
						
						case EMPTY: 
							if (!VarCharInDB)
								return ObRun.ObUtils.ObSupportClass.createFixLengthString((System.String) m_emptyVal, DesignLength);
							else
								return m_emptyVal;
						
						case HIVAL: 
							if (!VarCharInDB)
								return ObRun.ObUtils.ObSupportClass.createFixLengthString((System.String) m_hiVal, DesignLength);
							else
								return m_hiVal;
						
						case LOVAL: 
							if (!VarCharInDB)
								return ObRun.ObUtils.ObSupportClass.createFixLengthString((System.String) m_loVal, DesignLength);
							else
								return m_loVal;
						
						case NORMAL: 
							break;
						}

						return null;
					}
					
					//*********************************
					// Start - Serialization
					//*********************************
					private ObCharFld(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context)
					{
					}
					/// <summary>
					/// Only the base class data is written. The NonSerialized trimming cache is
					/// rebuilt on first use after deserialization.
					/// </summary>
					public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
					{
						base.GetObjectData(info, context);
					}
					//*********************************
					// End - Serialization
					//*********************************
					
					override public System.Object Clone()
					{
						return null;
					}
					
					/// <summary>
					/// Subtract, divide, multiply and modulus return the argument unchanged and
					/// leave this field untouched.
					/// </summary>
					override public ObField subtract(ObField value)
					{
						return value;
					}
					
					override public ObField divide(ObField value, int length, int declength)
					{
						return value;
					}
					
					override public ObField divide(ObField value)
					{
						return value;
					}
					
					override public ObField multiply(ObField value)
					{
						return value;
					}
				}
			}
