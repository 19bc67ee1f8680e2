/*
 * Keeps a double value inside the ObField framework, with the number boxed in Data and FldState
 * saying whether the field is NORMAL or in a special state (EMPTY, NULL, HIVAL or LOVAL). Every
 * constructor calls initFld first, because setEmpty and the parse helpers rely on the default
 * empty value and CLength it sets. Comparisons and plain modulus work on the raw doubles. add,
 * subtract, multiply, divide and modulus with a length go through an ObFixedDecFld built from
 * ToString, so they see the text form, which ToString cuts to the design decimals and CLength.
 * assign truncates to DesignDecimals and round rounds away from zero.
 */
using System;
using ObRun.ObMain;
using ObRun.ObUtils;
using System.Runtime.Serialization;
using ObRun.ObEnvironment;
namespace ObRun.ObRTTypes 
{
	[Serializable()]
	public sealed class ObDblFld : ObField, ISerializable
	{
		/// <summary>
		/// The getter unboxes Data as a double, so whatever is stored in Data has to be a boxed
		/// double for this cast to succeed.
		/// </summary>
		public double Value
		{
			get
			{
				return (double) Data;
			}

			set
			{
				Data = value;
			}

		}
		/// <summary>
		/// Asks for the numeric default content for the current FldState and copies exactly
		/// DesignLength bytes of it, so the result always has the design length.
		/// </summary>
		public override sbyte[] AS400ContentDefault
		{
			get
			{
				//Now get the display length.
				int toLen = DesignLength;
        
				sbyte[] content = getAS400ContentNumberDefault(toLen,FldState);
				sbyte[] returnField = new sbyte[toLen];
				for(int i=0;i<returnField.Length;i++)
					returnField[i] = content[i];
				return returnField;
			}
		}


		/// <summary>
		/// initFld runs before setEmpty because setEmpty falls back to m_defaultemptyVal, which
		/// initFld sets.
		/// </summary>
		public ObDblFld():base()
		{
			initFld();
			setEmpty();
		}

		/// <summary>
		/// The value is stored as given: unlike fromString, no setReadState follows, so a value
		/// equal to a special value does not change the state.
		/// </summary>
		public ObDblFld(double dblValue):base()
		{
			initFld();
			Value = dblValue;
		}

		/// <summary>
		/// Chains with a null application, which is why the longer constructors only log when
		/// M_ObApp is set.
		/// </summary>
		public ObDblFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName)
            : this(fldUsage, length, decimals, as400Type, implName, correlName, null)
		{
		}

        /// <summary>
        /// Sets the design attributes and ends with setEmpty, so the field starts at its empty
        /// value rather than an unset Data.
        /// </summary>
        public ObDblFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName, ObApplication obapp)
            : base()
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
		/// FldState is set after Value, so the given state wins over whatever the value alone would
		/// mean.
		/// </summary>
		public ObDblFld(double dblValue, int state):base()
		{
			initFld();
			Value = dblValue;
			FldState = state;
		}

		public ObDblFld(System.String strValue):base()
		{
			initFld();
			fromString(strValue);
		}

        public ObDblFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName)
            : this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, (ObApplication)null)
		{
		}

        /// <summary>
        /// M_ObApp is assigned first so that the parse failures below can be logged.
        /// </summary>
        public ObDblFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName, ObApplication obapp)
            : base()
		{
            M_ObApp = obapp;
            initFld();
			FldUsage = fldUsage;
			DesignLength = length;
			DesignDecimals = decimals;
			AS400DataType = as400Type;
			ImplName = implName;
			CorrelatedName = correlName;
			double dblEmp = 0;
			double dblNull = 0;
			double dblHiVal = 0;
			double dblLoVal = 0;
			// Each of the four blocks parses its text only when its bit is in lpMask. On a parse
			// failure the value stays 0, and a warning with stack trace is logged only if an
			// application was supplied. Example: lpMask with only EMPTY and emptyVal "abc" leaves
			// dblEmp at 0.
			if ((lpMask & ObField.EMPTY) > 0)
			{
				try
				{
					dblEmp = System.Double.Parse(emptyVal);
				}
				catch (System.Exception e)
				{
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_EmptyValueFor"), new object[] { "double" });
                        M_ObApp.WriteStackTracex(e);
                    }
				}
			}
			if ((lpMask & ObField.NULL) > 0)
			{
				try
				{
					dblNull = System.Double.Parse(nullVal);
				}
				catch (System.Exception e)
				{
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_NullValueFor"), new object[] { "double" });
                        M_ObApp.WriteStackTracex(e);
                    }
				}
			}
			if ((lpMask & ObField.HIVAL) > 0)
			{
				try
				{
                    dblHiVal = System.Double.Parse(hiVal);
				}
				catch (System.Exception e)
				{
					if (M_ObApp != null)
					{
						M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_HighValueFor"), new object[] { "double" });
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			if ((lpMask & ObField.LOVAL) > 0)
			{
				try
				{
					dblLoVal = System.Double.Parse(loVal);
				}
				catch (System.Exception e)
				{
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_LowValueFor"), new object[] { "double" });
                        M_ObApp.WriteStackTracex(e);
                    }
				}
			}
			// Registers the special values before setEmpty, so setEmpty can pick up the parsed
			// empty value instead of the default 0.
			setSpecialVal((short) existMask, (short) lpMask, (System.Object) dblEmp, (System.Object) dblNull, (System.Object) dblHiVal, (System.Object) dblLoVal);
			setEmpty();
		}

		protected override void  initFld()
		{
			FldType = ObField.ObDbl;
			FldGroup = ObField.NumericGroup;
			// CLength 18 caps ToString output at 17 characters.
			CLength = 18;
			m_defaultemptyVal = (double) 0;
			DataType = m_defaultemptyVal.GetType();
		}

		/// <summary>
		/// Text that does not parse becomes 0. setReadState then maps a value equal to a registered
		/// special value to that state, so with an empty value of 0, "x" ends up EMPTY.
		/// </summary>
		public override void  fromString(System.String strValue)
		{
			FldState = ObField.NORMAL;
			try
			{
				Value = System.Double.Parse(strValue);
			}
			catch
			{
				Value = 0;
			}
			setReadState();
		}

		/// <summary>
		/// A source with a state passes only its state, and this field keeps its old Value.
		/// Otherwise the value is copied, converting non-double fields through toObDblFld.
		/// </summary>
		public override void  set_Renamed(ObField value)
		{
			if (value.hasState()) 
			{
				FldState = value.FldState;
			}
			else 
			{
				if (value.FldType == ObField.ObDbl) 
					Value = ((ObDblFld) (value)).Value;
				else 
					Value = value.toObDblFld().Value;
				FldState = ObField.NORMAL;
			}
		}

		/// <summary>
		/// Uses the C# double remainder, whose sign follows the dividend: -7 % 3 gives -1.
		/// </summary>
		public override ObField modulus(ObField value)
		{
			if (value.FldType == ObField.ObDbl) 
				return new ObDblFld((double) (Value % ((ObDblFld) value).Value));
			else 
				return new ObDblFld((double) (Value % value.toObDblFld().Value));
		}
    
		/// <summary>
		/// Builds an ObFixedDecFld from the ToString text and this field's design length and
		/// decimals, so any truncation done by ToString reaches the result.
		/// </summary>
		public override ObField modulus(ObField value, int length, int declength)
		{
			return new ObFixedDecFld(this.ToString(), DesignLength, DesignDecimals).modulusx(value, length, declength);
		}
    
		/// <summary>
		/// Like subtract and multiply, this starts from the ToString text. With DesignDecimals 0,
		/// 12.9 enters the sum as 12.
		/// </summary>
		public override ObField add(ObField value)
		{
			return new ObFixedDecFld(ToString()).add(value);
		}
    
		public override ObField subtract(ObField value)
		{
			return new ObFixedDecFld(ToString()).subtract(value);
		}
    
		public override ObField divide(ObField value)
		{
			// The default precision is 28 digits with 27 decimals.
			return divide(value, 28, 27);
		}
    
		public override ObField divide(ObField value, int length, int declength)
		{
			return new ObFixedDecFld(this.ToString(), DesignLength, DesignDecimals).dividex(value, length, declength);
		}
    
		public override ObField multiply(ObField value)
		{
			return new ObFixedDecFld(this.ToString()).multiply(value);
		}
    
		/// <summary>
		/// States are compared only when both sides have one. If just one side has a state, the raw
		/// values are compared instead.
		/// </summary>
		public override bool isEqual(ObField value)
		{
			if ((hasState()) && (value.hasState()))
			{
				if (FldState == value.FldState)
					return true;
				else 
					return false;
			}
			else if (value.FldType == ObField.ObDbl) 
				return (((ObDblFld) value).Value == Value);
			else 
				return (value.toObDblFld().Value == Value);
		}
    
		public override bool isNotEqual(ObField value)
		{
			// As in isEqual, the states alone are compared only when both sides have one.
			if ((hasState()) && (value.hasState()))
			{
				if (FldState != value.FldState)
					return true;
				else 
					return false;
			}
			else if (value.FldType == ObField.ObDbl) 
				return (((ObDblFld) value).Value != Value);
			else 
				return (value.toObDblFld().Value != Value);
		}
    
		/// <summary>
		/// The ordering comparisons ignore FldState and compare the raw values only.
		/// </summary>
		public override bool isGreaterThan(ObField value)
		{
			if (value.FldType == ObField.ObDbl) 
				return (Value > ((ObDblFld) value).Value);
			else 
				return (Value > value.toObDblFld().Value);
		}
    
		public override bool isLessThan(ObField value)
		{
			if (value.FldType == ObField.ObDbl) 
				return (Value < ((ObDblFld) value).Value);
			else 
				return (Value < value.toObDblFld().Value);
		}
    
		public override bool isGreaterThanOrEqual(ObField value)
		{
			if (value.FldType == ObField.ObDbl) 
				return (Value >= ((ObDblFld) value).Value);
			else 
				return (Value >= value.toObDblFld().Value);
		}
    
		public override bool isLessThanOrEqual(ObField value)
		{
			if (value.FldType == ObField.ObDbl) 
				return (Value <= ((ObDblFld) value).Value);
			else 
				return (Value <= value.toObDblFld().Value);
		}
    
		/// <summary>
		/// Converts a special state to its content first, then formats with G17 so the text
		/// round-trips the double. With DesignDecimals 0 everything after the decimal separator is
		/// dropped (truncated, not rounded: 12.9 gives "12"). The text is then cut to CLength - 1
		/// characters.
		/// </summary>
		public override System.String ToString()
		{
			if (hasState() && hasSpecialValues())
				convertStateToContent();
      string strValue = ObSupportClass.convertScientificNotationToString(((double)Data).ToString("G17"));
			//Double values can contain fractional parts and exponents.
			int index;
			if (DesignDecimals == 0)
			{
				index = strValue.IndexOf(NumDecimalSeparator);
				if (index != -1)
				{
					strValue = strValue.Substring(0, index);
				}
			}
			if (strValue.Length > CLength - 1 && CLength > 0)
				strValue = strValue.Substring(0, CLength - 1);
			return strValue;
		}
    
        /// <summary>
        /// A state is taken over only if its bit is in m_existMask, and EMPTY goes through
        /// setEmpty. Otherwise the value is copied and truncated toward zero through decimal: with
        /// 2 decimals, 3.14159 becomes 314.159, then 314, then 3.14, and -2.567 becomes -2.56.
        /// NumberStyles.Any lets the parse accept exponent text from Value.ToString().
        /// </summary>
        public override void assign(ObField field)
        {
            if (field.hasState() && (m_existMask & field.FldState) > 0)
            {
                if (field.FldState == ObField.EMPTY)
                {
                    setEmpty();
                    FldState = ObField.EMPTY;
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
                if (field.FldType == ObField.ObDbl)
                    Value = ((ObDblFld)field).Value;
                else
                    castFrom(field);
                decimal tmp = Decimal.Parse(Value.ToString(), System.Globalization.NumberStyles.Any);
                int prec = 1;
                for(int i =1;i<=DesignDecimals;i++)
                    prec *= 10;
                tmp *= prec;
                tmp = Decimal.Truncate(tmp);
                tmp = tmp / prec;
                Value = (double)tmp;
            }
        }
        
        /// <summary>
        /// State handling matches assign, but the value is rounded away from zero: with 2 decimals,
        /// 2.345 gives 2.35 and -2.345 gives -2.35.
        /// </summary>
        public override void round(ObField field)
        {
            if (field.hasState() && (m_existMask & field.FldState) > 0)
            {
                if (field.FldState == ObField.EMPTY)
                {
                    setEmpty();
                    FldState = ObField.EMPTY;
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
                if (field.FldType == ObField.ObDbl)
                    Value = ((ObDblFld)field).Value;
                else
                    castFrom(field);
                decimal tmp = Decimal.Parse(Value.ToString(), System.Globalization.NumberStyles.Any);
                Value = (double)Decimal.Round(tmp, DesignDecimals, MidpointRounding.AwayFromZero);
            }
        }
        
        /// <summary>
        /// Numeric fields are converted straight from Data. Others go through toObDblFld, then
        /// through their text without separators. If both fail the field is set empty, and the
        /// state ends NORMAL in every case.
        /// </summary>
        public override void castFrom(ObField field)
        {
            try
            {
                if (field.FldGroup == NumericGroup)
                    Value = System.Convert.ToDouble(field.Data);
                else
                    Value = field.toObDblFld().Value;
            }
            catch
            {
                try
                {
                    Value = Double.Parse(field.toStringWithoutSeparators());
                }
                catch
                {
                    setEmpty();
                }
            }
            FldState = ObField.NORMAL;
        }
        
		/// <summary>
		/// Only a NORMAL field is compared by value, against the registered empty value or the
		/// default 0. Any other state besides EMPTY reports not empty.
		/// </summary>
		public override bool isEmpty()
		{
			if (FldState == ObField.EMPTY)
				return true;
			else 
			{
				if (FldState != ObField.NORMAL)
					return false;
				else if (hasSpecialValues() && hasSpecialValues(EMPTY)) return (Value == (double) getSpecialVal(EMPTY));
				else return Value == (double) m_defaultemptyVal;
			}
		}

		/// <summary>
		/// The checks run in the order EMPTY, HIVAL, LOVAL, NULL, and the first match wins. If the
		/// empty and null values are both 0, a value of 0 reads as EMPTY.
		/// </summary>
		protected internal override void setReadState()
		{
			FldState = ObField.NORMAL;
			if (!hasSpecialValues())
				return;
			if (hasSpecialValues(EMPTY) && (double) getSpecialVal(EMPTY) == Value)
			{
				setEmpty();
				FldState = ObField.EMPTY;
			}
			else if (hasSpecialValues(HIVAL) && (double) getSpecialVal(HIVAL) == Value)
				setHiVal();
			else if (hasSpecialValues(LOVAL) && (double) getSpecialVal(LOVAL) == Value)
				setLoVal();
			else if (hasSpecialValues(NULL) && (double) getSpecialVal(NULL) == Value)
				setNull();
		}
    
		/// <summary>
		/// Only the value changes here and the state is left NORMAL. Callers that need the EMPTY
		/// state set it afterwards, as assign and round do.
		/// </summary>
		public override void setEmpty()
		{
			FldState = ObField.NORMAL;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				Value = (double) getSpecialVal(EMPTY);
			else
				Value = (double) m_defaultemptyVal;
		}
    
		/// <summary>
		/// NULL and EMPTY fall back to 0 when no value is registered. LOVAL and HIVAL are built
		/// from createNumericString using DesignLength - DesignDecimals integer digits and
		/// DesignDecimals decimals. NORMAL and unknown states return null.
		/// </summary>
		public override System.Object getSpecialFieldValue(int state, ObApplication app, System.String env)
		{
			switch (state)
			{
				case NULL:  if (m_nullVal != null)
						return m_nullVal;
					else
						return (double) 0;
                case EMPTY: if (m_emptyVal != null)
						return m_emptyVal;
					else
						return (double) 0;
                case LOVAL: if (m_loVal != null)
						return m_loVal;
					else
						return Double.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, true));
                case HIVAL: if (m_hiVal != null)
						return m_hiVal;
					else
						return Double.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, false));
                case NORMAL: 
                    break;
			}
			return null;
		}

		#region Serializable
		/// <summary>
		/// Deserialization is left entirely to the base class.
		/// </summary>
		private ObDblFld(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}

		public override object Clone()
		{
			return null;
		}
		#endregion
		
    }
}
