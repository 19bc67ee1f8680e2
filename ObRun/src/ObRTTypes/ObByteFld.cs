/*
 * Holds a signed byte boxed in the inherited Data slot and reads it back through Value. Every
 * constructor calls initFld first to set the type, group, C length and default empty value. The
 * constructors that register special values then call setEmpty, so a configured empty value
 * becomes the starting content. Arithmetic and comparisons use another byte field's Value directly
 * and convert any other operand with toObByteFld. FldState records the special states:
 * setReadState maps a value to a state, and assign and getSpecialFieldValue map a state back to a
 * value.
 */
using System;
using ObRun.ObMain;
using System.Runtime.Serialization;
using ObRun.ObEnvironment;

namespace ObRun.ObRTTypes
{
	/// <summary>
	/// Numeric field holding a signed byte. Arithmetic results are narrowed back to sbyte by the
	/// int constructor, so out-of-range results wrap. For example, 100 + 100 gives -56.
	/// </summary>
	[Serializable()]
	public sealed class ObByteFld : ObField, ISerializable
	{
		public sbyte Value
		{
			get
			{
				// Unboxing with this cast needs the exact type, so Data must hold a boxed sbyte or
				// the getter throws InvalidCastException.
				return (sbyte) Data;
			}

			set
			{
				Data = value;
			}

		}
		public override sbyte[] AS400ContentDefault
		{
			get
			{
				//Now get the display length.
				int toLen = DesignLength;
        
				// The loop indexes content up to toLen, so the default number content must be at
				// least DesignLength bytes long.
				sbyte[] content = getAS400ContentNumberDefault(toLen,FldState);
				sbyte[] returnField = new sbyte[toLen];
				for(int i=0;i<returnField.Length;i++)
					returnField[i] = content[i];
				return returnField;
			}
		}


		/// <summary>
		/// initFld has to run before setEmpty, because setEmpty falls back to m_defaultemptyVal,
		/// which initFld sets.
		/// </summary>
		public ObByteFld():base()
		{
			initFld();
			setEmpty();
		}

		public ObByteFld(int iValue):base()
		{
			initFld();
			// This is an unchecked cast, so values outside -128..127 wrap.
			Value = (sbyte) iValue;
		}

		/// <summary>
		/// Delegates with a null application, so M_ObApp stays null for this field.
		/// </summary>
		public ObByteFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName)
            : this(fldUsage, length, decimals, as400Type, implName, correlName, null)
		{
		}

        public ObByteFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName, ObApplication obapp)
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
		/// The state is set after Value, so the given state is the one that remains.
		/// </summary>
		public ObByteFld(int iValue, int state):base()
		{
			initFld();
			Value = (sbyte) iValue;
			FldState = state;
		}

		/// <summary>
		/// Text that SByte cannot parse becomes 0 inside fromString.
		/// </summary>
		public ObByteFld(System.String strValue):base()
		{
			initFld();
			fromString(strValue);
		}

        public ObByteFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName)
            : this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, (ObApplication)null)
		{
		}

        public ObByteFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName, ObApplication obapp)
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
			// These start at 0, so a clear lpMask bit or a failed parse passes 0 to setSpecialVal
			// for that value.
			sbyte empVal = 0;
			sbyte nulVal = 0;
			sbyte highVal = 0;
			sbyte lowVal = 0;
			if ((lpMask & ObField.EMPTY) > 0)
			{
				try
				{
					// The default integer style allows a sign and surrounding spaces. Text outside
					// -128..127, such as "200", throws OverflowException and is caught below.
					empVal = System.SByte.Parse(emptyVal);
				}
				catch (System.Exception e)
				{
                    // Warnings are logged only when an application was given. The overload without
                    // one fails silently and keeps 0.
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_EmptyValueFor"), new object[] { "byte" });
                        M_ObApp.WriteStackTracex(e);
                    }
				}
			}
			if ((lpMask & ObField.NULL) > 0)
			{
				try
				{
					nulVal = System.SByte.Parse(nullVal);
				}
				catch (System.Exception e)
				{
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_NullValueFor"), new object[] { "byte" });
                        M_ObApp.WriteStackTracex(e);
                    }
				}
			}
			if ((lpMask & ObField.HIVAL) > 0)
			{
				try
				{
					highVal = System.SByte.Parse(hiVal);
				}
				catch (System.Exception e)
				{
					if (M_ObApp != null)
					{
						M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_HighValueFor"), new object[] { "byte" });
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			if ((lpMask & ObField.LOVAL) > 0)
			{
				try
				{
					lowVal = System.SByte.Parse(loVal);
				}
				catch (System.Exception e)
				{
					if (M_ObApp != null)
					{
						M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_LowValueFor"), new object[] { "byte" });
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			// All four values are passed whatever lpMask says. Both masks are narrowed to short,
			// so any bits above 15 are dropped.
			setSpecialVal((short) existMask, (short) lpMask, (System.Object) empVal, (System.Object) nulVal, (System.Object) highVal, (System.Object) lowVal);
			setEmpty();
		}

		protected override void  initFld()
		{
			// DataType is taken from the boxed sbyte default, so it is typeof(sbyte).
			FldType = ObField.ObByte;
			FldGroup = ObField.NumericGroup;
			// The C length is 5, which fits a sign and 3 digits, as in "-128".
			CLength = 5;
			m_defaultemptyVal = (sbyte) 0;
			DataType = m_defaultemptyVal.GetType();
		}

		public override void  fromString(System.String strValue)
		{
			FldState = ObField.NORMAL;
			try
			{
				// NumberStyles.Any accepts signs, separators and spaces. Failure or overflow gives
				// 0.
				Value = System.SByte.Parse(strValue, System.Globalization.NumberStyles.Any);
			}
			catch
			{
				Value = 0;
			}
			// setReadState maps the parsed value to a special state. If the empty special value is
			// 0, for example, "abc" parses to 0 and the field ends up EMPTY.
			setReadState();
		}

		/// <summary>
		/// A source that has a state passes on only that state and leaves Value unchanged.
		/// Otherwise the value is copied and the state becomes NORMAL.
		/// </summary>
		public override void  set_Renamed(ObField value)
		{
			if (value.hasState())
			{
				FldState = value.FldState;
			}
			else
			{
				if (value.FldType == ObField.ObByte)
					Value = ((ObByteFld) (value)).Value;
				else
					Value = value.toObByteFld().Value;
				FldState = ObField.NORMAL;
			}
		}

		/// <summary>
		/// The % is computed in int and its sign follows the dividend, so -7 % 3 gives -1. A zero
		/// divisor throws DivideByZeroException.
		/// </summary>
		public override ObField modulus(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return new ObByteFld(Value % ((ObByteFld) value).Value);
			else 
				return new ObByteFld(Value % value.toObByteFld().Value);
		}
    
		/// <summary>
		/// length and declength are ignored, so this behaves exactly like the one-argument
		/// overload.
		/// </summary>
		public override ObField modulus(ObField value, int length, int declength)
		{
			if (value.FldType == ObField.ObByte) 
				return new ObByteFld(Value % ((ObByteFld) value).Value);
			else 
				return new ObByteFld(Value % value.toObByteFld().Value);
		}
    
		public override ObField add(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return new ObByteFld(Value + ((ObByteFld) value).Value);
			else 
				return new ObByteFld(Value + value.toObByteFld().Value);
		}
    
		/// <summary>
		/// The difference is computed in int and then wrapped by the constructor. For example, -128
		/// - 1 = -129 becomes 127.
		/// </summary>
		public override ObField subtract(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return new ObByteFld(Value - ((ObByteFld) value).Value);
			else 
				return new ObByteFld(Value - value.toObByteFld().Value);
		}
    
		public override ObField divide(ObField value)
		{
			// The length and decimal arguments are ignored by the byte overload, which does
			// integer division. A zero divisor throws DivideByZeroException.
			return divide(value, 28, 27);
		}
    
		/// <summary>
		/// Integer division truncates toward zero, so -7 / 2 gives -3. -128 / -1 gives 128 in int,
		/// which wraps to -128.
		/// </summary>
		public override ObField divide(ObField value, int length, int declength)
		{
			if (value.FldType == ObField.ObByte) 
				return new ObByteFld(Value / ((ObByteFld) value).Value);
			else 
				return new ObByteFld(Value / value.toObByteFld().Value);
		}
    
		/// <summary>
		/// The product is computed in int before wrapping. For example, 16 * 16 = 256 becomes 0.
		/// </summary>
		public override ObField multiply(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return new ObByteFld(Value * ((ObByteFld) value).Value);
			else 
				return new ObByteFld(Value * value.toObByteFld().Value);
		}
    
		/// <summary>
		/// When both sides carry a state, only the states are compared and the values are ignored.
		/// When only one side has a state, the raw values decide.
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
			else if (value.FldType == ObField.ObByte) 
				return (((ObByteFld) value).Value == Value);
			else 
				return (value.toObByteFld().Value == Value);
		}
    
		public override bool isNotEqual(ObField value)
		{
			if ((hasState()) && (value.hasState()))
			{
				if (FldState != value.FldState)
					return true;
				else 
					return false;
			}
			else if (value.FldType == ObField.ObByte) 
				return (((ObByteFld) value).Value != Value);
			else 
				return (value.toObByteFld().Value != Value);
		}
		
		/// <summary>
		/// The ordering comparisons ignore FldState and compare only the stored values.
		/// </summary>
		public override bool isGreaterThan(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return (Value > ((ObByteFld) value).Value);
			else 
				return (Value > value.toObByteFld().Value);
		}
    
		public override bool isLessThan(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return (Value < ((ObByteFld) value).Value);
			else 
				return (Value < value.toObByteFld().Value);
		}
    
		public override bool isGreaterThanOrEqual(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return (Value >= ((ObByteFld) value).Value);
			else 
				return (Value >= value.toObByteFld().Value);
		}
    
		public override bool isLessThanOrEqual(ObField value)
		{
			if (value.FldType == ObField.ObByte) 
				return (Value <= ((ObByteFld) value).Value);
			else 
				return (Value <= value.toObByteFld().Value);
		}
    
		/// <summary>
		/// convertStateToContent runs first, so its effect on Data is seen by the formatting below.
		/// The value is formatted in the current culture, for example "-5".
		/// </summary>
		public override System.String ToString()
		{
			if (hasState() && hasSpecialValues())
				convertStateToContent();
			return Value.ToString();
		}
    
        /// <summary>
        /// A special state is copied only if this field's m_existMask includes that bit. EMPTY goes
        /// through setEmpty. Any other state takes its value from getSpecialFieldValue, which
        /// ignores the null application and environment.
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
                // The NORMAL state is set before conversion. castFrom sets it again, even when it
                // falls back to setEmpty.
                FldState = ObField.NORMAL;
                if (field.FldType == ObField.ObByte)
                    Value = (sbyte)((ObByteFld)field).Value;
                else
                    castFrom(field);
            }
        }
        
        public override void castFrom(ObField field)
        {
            try
            {
                if (field.FldGroup == NumericGroup)
                {
                    // Decimals are truncated toward zero before narrowing, so 7.9 becomes 7.
                    // Values out of range throw, and the text fallback is tried next.
                    Value = System.Convert.ToSByte(Decimal.Truncate(Convert.ToDecimal(field.Data)));
                }
                else
                    Value = field.toObByteFld().Value;
            }
            catch
            {
                try
                {
                    // This second attempt parses the text without separators using
                    // NumberStyles.Any. A numeric 300 overflows in both attempts, so the field
                    // ends up empty.
                    Value = SByte.Parse(field.toStringWithoutSeparators(), System.Globalization.NumberStyles.Any);
                }
                catch
                {
                    setEmpty();
                }
            }
            FldState = ObField.NORMAL;
        }
        
		/// <summary>
		/// The checks run in the order empty, high, low, null, so when two special values are equal
		/// the earlier state wins.
		/// </summary>
		protected internal override void setReadState()
		{
			FldState = ObField.NORMAL;
			if (!hasSpecialValues())
				return;
			if (hasSpecialValues(EMPTY) && (sbyte) getSpecialVal(EMPTY) == Value)
			{
				setEmpty();
				FldState = ObField.EMPTY;
			}
			else if (hasSpecialValues(HIVAL) && (sbyte) getSpecialVal(HIVAL) == Value)
				setHiVal();
			else if (hasSpecialValues(LOVAL) && (sbyte) getSpecialVal(LOVAL) == Value)
				setLoVal();
			else if (hasSpecialValues(NULL) && (sbyte) getSpecialVal(NULL) == Value)
				setNull();
		}
    
		/// <summary>
		/// Any state other than EMPTY or NORMAL counts as not empty. A NORMAL field is empty when
		/// its value equals the empty special value, or the default 0 if none is set.
		/// </summary>
		public override bool isEmpty()
		{
			if (FldState == ObField.EMPTY)
				return true;
			else 
			{
				if (FldState != ObField.NORMAL)
					return false;
				else if (hasSpecialValues() && hasSpecialValues(EMPTY)) return (Value == (sbyte) getSpecialVal(EMPTY));
				else return Value == (sbyte) m_defaultemptyVal;
			}
		}
    
		/// <summary>
		/// setEmpty leaves the state NORMAL. Callers that need EMPTY, such as assign and
		/// setReadState, set it afterward.
		/// </summary>
		public override void setEmpty()
		{
			FldState = ObField.NORMAL;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				Value = (sbyte) getSpecialVal(EMPTY);
			else
				Value = (sbyte) m_defaultemptyVal;
		}
    
		public override System.Object getSpecialFieldValue( int state, ObApplication app, System.String env )
		{
			int indTerm_0;
			switch (state)
			{
				// The NULL and EMPTY defaults are 0 when no special value was configured.
				case NULL:  if (m_nullVal != null)
						return m_nullVal;
					else
						return (sbyte) 0;
                case EMPTY: if (m_emptyVal != null)
						return m_emptyVal;
					else
						return (sbyte) 0;
                case LOVAL: if (m_loVal != null)
						return m_loVal;
					else
					{
						// The default low value follows the design length: -9 for 1 digit, -99 for
						// 2, and SByte.MinValue for 3 or more. HIGH mirrors this.
						indTerm_0 = DesignLength;
						if (indTerm_0 == 1)
							return (sbyte) - 9;
						else if (indTerm_0 == 2)
							return (sbyte) - 99;
						else
							return SByte.MinValue;
					}
				case HIVAL: if (m_hiVal != null)
						return m_hiVal;
					else
					{
						indTerm_0 = DesignLength;
						if (indTerm_0 == 1)
							return (sbyte) 9;
						else if (indTerm_0 == 2)
							return (sbyte) 99;
						else
							return SByte.MaxValue;
					}
				// NORMAL, and any state not listed here, yields null.
				case NORMAL: 
					break;
			}
			return null;
		}


		#region Serializable
		
		/// <summary>
		/// Deserialization is handed to ObField, and GetObjectData adds nothing of its own.
		/// </summary>
		private ObByteFld(SerializationInfo info, StreamingContext context)
			: base(info, context) { }

		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);
		}


		public override object Clone()
		{
			// Clone returns null and makes no copy.
			return null;
		}
		#endregion
		
    }
}
