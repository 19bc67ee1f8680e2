/*
 * Holds a single-precision number in the ObField's Data, together with a state (NORMAL, EMPTY,
 * NULL, HIVAL or LOVAL) and optional special values that stand for those states. Constructors run
 * initFld for the type settings, then usually setEmpty. fromString, assign, round and castFrom
 * bring values in, and setReadState maps a value that matches a special value back to its state.
 * Comparisons convert the other field with toObSglFld unless it is already ObSgl. add, subtract,
 * multiply, divide and the sized modulus pass this field's ToString text into an ObFixedDecFld and
 * let it do the arithmetic.
 */
using System;
using ObRun.ObEnvironment;
using ObRun.ObMain;
namespace ObRun.ObRTTypes
{
	[Serializable]
	public sealed class ObSglFld:ObField
	{
        /// <summary>
        /// Typed view over Data. The setter stores the float and leaves FldState alone, so callers
        /// that need a state reset set it themselves, as fromString and assign do.
        /// </summary>
        public float Value
        {
            get
            {
                return (float) this.Data;
            }

            set
            {
                this.Data = value;
                return ;
            }
        }
        /// <summary>
        /// Builds the default AS/400 byte content for the current FldState at the field's design
        /// length.
        /// </summary>
        override public sbyte[] AS400ContentDefault
        {
            get
            {
                int displayLen = DesignLength;
                // Only the first DesignLength bytes of the default number content are copied.
                sbyte[] temp = getAS400ContentNumberDefault(displayLen, FldState);
                sbyte[] retstring = new sbyte[displayLen];
                for (int i = 0; i < retstring.Length; i++)
                    retstring[i] = (sbyte)temp[i];
                return retstring;
            }
        }
		
		/// <summary>
		/// No special values are registered here, so setEmpty falls back to m_defaultemptyVal,
		/// which initFld sets to 0.
		/// </summary>
		public ObSglFld():base()
		{
			initFld();
			setEmpty();
		}
		
		/// <summary>
		/// Chains to the full design constructor with no application.
		/// </summary>
		public ObSglFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName):this(fldUsage, length, decimals, as400Type, implName, correlName, (ObApplication)null)
		{
		}
		
		/// <summary>
		/// M_ObApp and initFld come first, then the design attributes, and setEmpty runs last so
		/// the starting value is the empty value.
		/// </summary>
		public ObSglFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName, ObApplication obapp):base()
		{
			M_ObApp = obapp;
			initFld();
			FldUsage = fldUsage;
			DesignLength = length;
			DesignDecimals = decimals;
			AS400DataType = as400Type;
			ImplName = implName;
			CorrelatedName = correlName;
			setEmpty();
		}
		
		/// <summary>
		/// The value constructors set no design length or decimals and do not call setEmpty; Value
		/// is written directly.
		/// </summary>
		public ObSglFld(float fltValue):base()
		{
			initFld();
			Value = fltValue;
		}
		
		public ObSglFld(double fltValue):base()
		{
			initFld();
			Value = (float) fltValue;
		}
		
		/// <summary>
		/// FldState is set after Value, so the given state wins even though Value holds a number.
		/// </summary>
		public ObSglFld(float fltValue, int state):base()
		{
			initFld();
			Value = fltValue;
			FldState = state;
		}
		
		/// <summary>
		/// Narrowing to float can change the number: the double 0.1 becomes the nearest float,
		/// about 0.100000001.
		/// </summary>
		public ObSglFld(double dblValue, int state):base()
		{
			initFld();
			Value = (float) dblValue;
			FldState = state;
		}
		
		/// <summary>
		/// Single.Parse uses the current thread culture and throws on null or unparsable text,
		/// because this constructor has no fallback, unlike fromString.
		/// </summary>
		public ObSglFld(System.String strValue):base()
		{
			initFld();
			Value = System.Single.Parse(strValue);
		}
		
		/// <summary>
		/// Chains to the full special-value constructor with no application.
		/// </summary>
		public ObSglFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName):this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, (ObApplication) null)
		{
		}
		
		public ObSglFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName, ObApplication obapp):base()
		{
			M_ObApp = obapp;
			initFld();
			FldUsage = fldUsage;
			DesignLength = length;
			DesignDecimals = decimals;
			AS400DataType = as400Type;
			ImplName = implName;
			CorrelatedName = correlName;
			
			// These stay 0 when their bit is absent from lpMask or when parsing fails.
			float emptyValf = 0;
			float nullValf = 0;
			float hiValf = 0;
			float loValf = 0;
			
			// Each special value is parsed only when its bit is set in lpMask. With only the EMPTY
			// bit set, nullVal, hiVal and loVal are never read. A parse failure is logged and the
			// value stays 0.
			if ((lpMask & EMPTY) > 0)
			{
				try
				{
					emptyValf = System.Single.Parse(emptyVal);
				}
				catch (System.Exception ex)
				{
					M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_EmptyValueFor"), new object[]{"single"});
					M_ObApp.WriteStackTracex(ex);
				}
			}
			
			if ((lpMask & NULL) > 0)
			{
				try
				{
					nullValf = System.Single.Parse(nullVal);
				}
				catch (System.Exception ex)
				{
					M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_NullValueFor"), new object[]{"single"});
					M_ObApp.WriteStackTracex(ex);
				}
			}
			
			if ((lpMask & HIVAL) > 0)
			{
				try
				{
					hiValf = System.Single.Parse(hiVal);
				}
				catch (System.Exception ex)
				{
					M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_HighValueFor"), new object[]{"single"});
					M_ObApp.WriteStackTracex(ex);
				}
			}
			
			if ((lpMask & LOVAL) > 0)
			{
				try
				{
					loValf = System.Single.Parse(loVal);
				}
				catch (System.Exception ex)
				{
					M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_LowValueFor"), new object[]{"single"});
					M_ObApp.WriteStackTracex(ex);
				}
			}
			
			// The special values are registered before setEmpty, so an empty field takes the
			// configured empty value.
			setSpecialVal((System.Int16) existMask, (System.Int16) lpMask, emptyValf, nullValf, hiValf, loValf);
			setEmpty();
		}
		
		/// <summary>
		/// FldGroup 1 sends this field down the direct Convert.ToSingle path in castFrom on other
		/// fields. DataType becomes System.Single, taken from the boxed default.
		/// </summary>
		override protected void  initFld()
		{
			FldType = ObSgl;
			FldGroup = 1;
			// CLength 8 limits ToString output to 7 characters.
			CLength = 8;
			m_defaultemptyVal = (System.Single) 0;
			DataType = m_defaultemptyVal.GetType();
		}
		
		/// <summary>
		/// The state is reset first, so a field that was NULL or HIVAL is read again from scratch
		/// before setReadState decides its new state.
		/// </summary>
		public override void  fromString(System.String strValue)
		{
			FldState = ObField.NORMAL;
			try
			{
				Value = System.Single.Parse(strValue);
			}
			catch
			{
				// Unparsable text reads as 0 and is then checked against the special values in
				// setReadState.
				Value = 0;
			}
			setReadState();
		}
		
		/// <summary>
		/// When the source has a state, only that state is copied and Value keeps its old number.
		/// Otherwise the number is copied and the state becomes NORMAL.
		/// </summary>
		override public void  set_Renamed(ObField value)
		{
			if (value.hasState())
			{
				FldState = value.FldState;
			}
			else
			{
				ObSglFld tempCast = null;
				if (value.FldType == ObSgl)
					tempCast = (ObSglFld)value;
				else
					tempCast = value.toObSglFld();
				Value = tempCast.Value;
				FldState = ObField.NORMAL;
			}
		}
		
		/// <summary>
		/// Unlike the other arithmetic, this uses float % directly, and the sign follows the
		/// dividend. For example, 7.5 % 2 gives 1.5 and -7.5 % 2 gives -1.5.
		/// </summary>
		public override ObField modulus(ObField value)
		{
			if (value.FldType == ObSgl)
				return new ObSglFld((float) (Value % ((ObSglFld) value).Value));
			else
				return new ObSglFld((float) (Value % value.toObSglFld().Value));
		}
		
		public override ObField modulus(ObField value, int length, int declength)
		{
			// The float is routed through its text form into a fixed decimal so arithmetic follows
			// decimal rules, not binary float rounding.
			return (new ObFixedDecFld(ToString(), DesignLength, DesignDecimals)).modulusx(value, length, declength);
		}
		
		/// <summary>
		/// The operand is the ToString text, so it carries ToString's cutting. With CLength 8, a
		/// value of 12345.678 enters the sum as 12345.6.
		/// </summary>
		public override ObField add(ObField value)
		{
			return (new ObFixedDecFld(ToString())).add(value);
		}
		
		public override ObField subtract(ObField value)
		{
			return (new ObFixedDecFld(ToString())).subtract(value);
		}
		
		public override ObField divide(ObField value)
		{
			// Division without a size uses 28 digits with 27 decimals.
			return divide(value, 28, 27);
		}
		
		/// <summary>
		/// The sized divide keeps this field's design length and decimals for the fixed decimal,
		/// which the unsized add, subtract and multiply do not pass.
		/// </summary>
		public override ObField divide(ObField value, int length, int declength)
		{
			return (new ObFixedDecFld(ToString(), DesignLength, DesignDecimals)).dividex(value, length, declength);
		}
		
		public override ObField multiply(ObField value)
		{
			return (new ObFixedDecFld(ToString())).multiply(value);
		}
		
		public override bool isEqual(ObField value)
		{
			// Two fields with states compare by state only; one state and one plain value fall
			// through to a numeric compare.
			if (this.hasState() && value.hasState())
			{
				if (FldState == value.FldState)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				if (value.FldType == ObSgl)
					return ((ObSglFld) value).Value == Value;
				else
					return value.toObSglFld().Value == Value;
			}
		}
		
		public override bool isNotEqual(ObField value)
		{
			// Here states on both sides make the result a state comparison.
			if (this.hasState() && value.hasState())
			{
				if (FldState != value.FldState)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				if (value.FldType == ObSgl)
					return !(((ObSglFld) value).Value == Value);
				else
					return !(value.toObSglFld().Value == Value);
			}
		}
		
		/// <summary>
		/// The ordering compares look only at Value and ignore FldState.
		/// </summary>
		public override bool isGreaterThan(ObField value)
		{
			if (value.FldType == ObSgl)
				return Value > ((ObSglFld) value).Value;
			else
				return Value > value.toObSglFld().Value;
		}
		
		public override bool isLessThan(ObField value)
		{
			if (value.FldType == ObSgl)
				return Value < ((ObSglFld) value).Value;
			else
				return Value < value.toObSglFld().Value;
		}
		
		public override bool isGreaterThanOrEqual(ObField value)
		{
			if (value.FldType == ObSgl)
				return Value >= ((ObSglFld) value).Value;
			else
				return Value >= value.toObSglFld().Value;
		}
		
		public override bool isLessThanOrEqual(ObField value)
		{
			if (value.FldType == ObSgl)
				return Value <= ((ObSglFld) value).Value;
			else
				return Value <= value.toObSglFld().Value;
		}
		
		/// <summary>
		/// When a state is set and special values exist, convertStateToContent runs first so the
		/// text shows the state's stored value.
		/// </summary>
		public override System.String ToString()
		{
			
			if (hasState() && hasSpecialValues())
				convertStateToContent();
			
			// Scientific notation is expanded first so the truncation below works on plain digits;
			// for example 1E+07 becomes 10000000.
			System.String displayValue = ObRun.ObUtils.ObSupportClass.convertScientificNotationToString(((float) Data).ToString("G"));
			
			// With no design decimals, the fraction is cut, not rounded, so 3.9 displays as 3.
			if (DesignDecimals == 0)
			{
				int index = displayValue.IndexOf(NumDecimalSeparator);
				if (index != - 1)
				{
					displayValue = displayValue.Substring(0, index);
				}
			}
			
			// Output longer than CLength - 1 is cut, not rounded: with CLength 8, 12345.678 shows
			// as 12345.6.
			if ((displayValue.Length > (System.Int32) (CLength - 1)) && CLength > 0)
				displayValue = displayValue.Substring(0, (System.Int32) (CLength - 1));
			
			return displayValue;
		}
		
		public override void  assign(ObField field)
		{
			// A special state is copied only if this field's exist mask allows it; otherwise the
			// value is assigned as a number.
			if (field.hasState() && (m_existMask & field.FldState) > 0)
			{
				if (field.FldState == EMPTY)
				{
					setEmpty();
					FldState = EMPTY;
				}
				else
				{
					FldState = field.FldState;
					Data = getSpecialFieldValue(FldState, null, null);
				}
			}
			else
			{
				FldState = ObField.NORMAL;
				if (field.FldType == ObSgl)
					Value = ((ObSglFld) field).Value;
				else
					castFrom(field);

                // Truncation works in decimal to avoid float error: with 2 decimals, 3.14159
                // becomes 314.159, then 314, then 3.14.
                decimal dTemp = decimal.Parse(Value.ToString(),
                                              System.Globalization.NumberStyles.Any);
                // decimalPlaces ends as 10 raised to DesignDecimals, for example 100 for two
                // decimals and 1 for none.
                int decimalPlaces = 1;
                for (int i = 1; i <= DesignDecimals; i++)
                    decimalPlaces = decimalPlaces * 10;
                dTemp = dTemp * decimalPlaces;
                dTemp = decimal.Truncate(dTemp);
                dTemp = dTemp / decimalPlaces;
                // The cast back to float stores the nearest float to the truncated decimal, so
                // 3.14 is held only approximately.
                Value = (float)dTemp;
			}
			return ;
		}
		
		/// <summary>
		/// States are handled exactly as in assign; only the NORMAL branch differs, rounding
		/// instead of truncating.
		/// </summary>
		public override void  round(ObField field)
		{
			if (field.hasState() && (m_existMask & field.FldState) > 0)
			{
				if (field.FldState == EMPTY)
				{
					setEmpty();
					FldState = EMPTY;
				}
				else
				{
					FldState = field.FldState;
					Data = getSpecialFieldValue(FldState, null, null);
				}
			}
			else
			{
				FldState = ObField.NORMAL;
				if (field.FldType == ObSgl)
					Value = ((ObSglFld) field).Value;
				else
					castFrom(field);

                decimal dTemp = decimal.Parse(Value.ToString(),
                                              System.Globalization.NumberStyles.Any);
                // Midpoint values round away from zero, so 2.5 with 0 decimals gives 3, not
                // banker's 2.
                Value = (float)decimal.Round(dTemp, DesignDecimals, MidpointRounding.AwayFromZero);
			}
			return ;
		}
		
		/// <summary>
		/// The state ends as NORMAL on every path, including when all conversions fail and setEmpty
		/// supplies the value.
		/// </summary>
		public override void  castFrom(ObField field)
		{
			try
			{
				// Group 1 fields hold numeric data that converts directly; others go through
				// toObSglFld, then text, then empty.
				if (field.FldGroup == 1)
					Value = System.Convert.ToSingle(field.Data);
				else
					Value = field.toObSglFld().Value;
			}
			catch
			{
				try
				{
					Value = System.Single.Parse(field.toStringWithoutSeparators());
				}
				catch
				{
					setEmpty();
				}
			}
			FldState = ObField.NORMAL;
			return ;
		}
		
		/// <summary>
		/// A field in any state other than NORMAL or EMPTY is never empty, while a NORMAL field
		/// whose number equals the empty value counts as empty.
		/// </summary>
		public override bool isEmpty()
		{
			if (FldState == EMPTY)
				return true;
			else if (FldState != ObField.NORMAL)
				return false;
			else if (hasSpecialValues() && hasSpecialValues(EMPTY))
				return Value == (float) getSpecialVal(EMPTY);
			else
				return Value == (float) m_defaultemptyVal;
		}
		
		override protected internal void  setReadState()
		{
			FldState = ObField.NORMAL;
			if (!hasSpecialValues())
				return ;
			
			// Empty is checked first, so a value matching several special values takes the first
			// match in this order.
			if (hasSpecialValues(EMPTY) && (float) getSpecialVal(EMPTY) == Value)
			{
				setEmpty();
				FldState = EMPTY;
			}
			else if (hasSpecialValues(HIVAL) && (float) getSpecialVal(HIVAL) == Value)
				setHiVal();
			else if (hasSpecialValues(LOVAL) && (float) getSpecialVal(LOVAL) == Value)
				setLoVal();
			else if (hasSpecialValues(NULL) && (float) getSpecialVal(NULL) == Value)
				setNull();
		}
		
		/// <summary>
		/// This writes only the empty number and leaves the state NORMAL. Callers that need the
		/// EMPTY state set it afterwards, as assign, round and setReadState do.
		/// </summary>
		public override void  setEmpty()
		{
			FldState = ObField.NORMAL;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				Value = (float) getSpecialVal(EMPTY);
			else
				Value = (float) m_defaultemptyVal;
		}
		
		/// <summary>
		/// Stored special values are returned as they are when not null. NULL and EMPTY fall back
		/// to 0. LOVAL and HIVAL are built from createNumericString with DesignLength -
		/// DesignDecimals integer digits, for example 3 integer and 2 decimal digits for length 5
		/// with 2 decimals; true is passed for the low value and false for the high value. NORMAL
		/// and unknown states return null.
		/// </summary>
		public override System.Object getSpecialFieldValue(int state, ObApplication app, System.String env)
		{
			switch (state)
			{
				
				case NULL: 
					if (m_nullVal != null)
						return m_nullVal;
					else
						return (float) 0;
				
				case EMPTY: 
					if (m_emptyVal != null)
						return m_emptyVal;
					else
						return (float) 0;
				
				case LOVAL: 
					if (m_loVal != null)
						return m_loVal;
					else
						return System.Single.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, true));
				
				case HIVAL: 
					if (m_hiVal != null)
						return m_hiVal;
					else
						return System.Single.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, false));
				
				case NORMAL: 
				default: 
					break;
				
			}
			return null;
		}

        /// <summary>
        /// Deserialisation constructor; all state is restored by the ObField base.
        /// </summary>
        private ObSglFld(System.Runtime.Serialization.SerializationInfo info,
                            System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }

        /// <summary>
        /// Adds nothing beyond the base data, so this type serialises exactly the ObField fields.
        /// </summary>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info,
                                        System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

		public override System.Object Clone()
		{
			return null;
		}
	}
}
