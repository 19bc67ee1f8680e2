using System;
using System.Globalization;
using ObRun.ObMain;
using ObRun.ObEnvironment;

namespace ObRun.ObRTTypes
{
	/// <summary>
	/// Numeric field holding a long value.
	/// </summary>
	[Serializable()]
	public class ObLongFld : ObField
	{
		/// <summary>
		/// Sets or gets the value.
		/// </summary>
		public virtual long Value
		{
			get 
			{
				// Data holds a boxed long, so the unboxing cast throws if anything of another type
				// was stored in Data.
				return (long)Data;
			}
			set
			{
				Data = value;
			}
		}

		#region System.Runtime.Serialization.ISerializable Members

		/// <summary>
		/// Deserialization only hands off to the base class; this type has no state of its own to
		/// restore.
		/// </summary>
		protected ObLongFld(System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context): base(info,  context)
		{
		}

		public override void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
		#endregion

		#region ICloneable Members

		/// <summary>
		/// Returns null rather than a copy, so callers of Clone get nothing to work with from this
		/// type.
		/// </summary>
		public override object Clone()
		{

			return null;
		}

		#endregion

		#region Default content methods

		/// <summary>
		/// Returns a default content array.
		/// </summary>
		/// <seealso cref="ObField.AS400ContentDefault"/>
		public override sbyte[] AS400ContentDefault
		{
			get
			{
				// The result is sized to the design length, so a length of 0 gives an empty array.
				int l = DesignLength;
				// Only the first l entries of the shared default are copied, so t must hold at
				// least DesignLength entries.
				sbyte[] t = getAS400ContentNumberDefault(l, FldState);
				sbyte[] r = new sbyte[l];
				for (int x = 0; x < r.Length; x++)
					r[x] = t[x];
				return r;
			}
		}

		#endregion
		/// <summary>
		/// Create a ObLongFld object with an empty value.
		/// </summary>
		public ObLongFld()
		{
			// initFld must come before setEmpty because setEmpty reads m_defaultemptyVal, which
			// initFld sets.
			initFld();
			setEmpty();
		}
		/// <summary>
		/// Create a ObLongFld object with an empty value and implementation name and correlated name.
		/// </summary>
		/// <param name="fldUsage">the field's designts usage</param>
		/// <param name="length">the field's design time length</param>
		/// <param name="decimals">the field's design time decimals</param>
		/// <param name="as400Type">the field's data type</param>
		/// <param name="implName"></param>
		/// <param name="correlName"></param>
		public ObLongFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName):this(fldUsage, length, decimals, as400Type, implName, correlName, null)
		{
		}

		/// <summary>
		/// Create a ObLongFld object with an empty value and implementation name and correlated name.
		/// </summary>
		/// <param name="fldUsage">the field's designts usage</param>
		/// <param name="length">the field's design time length</param>
		/// <param name="decimals">the field's design time decimals</param>
		/// <param name="as400Type">the field's data type</param>
		/// <param name="implName"></param>
		/// <param name="correlName"></param>
		/// <param name="obapp">ObApplication instance.</param>
		public ObLongFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName, ObRun.ObMain.ObApplication obapp)
		{
			// M_ObApp is set first because the parse-error logging in the richer constructor goes
			// through it.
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
		/// Create a ObLongFld object with the given int value.
		/// </summary>
		/// <param name="lValue">the number.</param>
		public ObLongFld(int lValue)
		{
			initFld();
			// Assigning Value leaves FldState as it is, so no read state is worked out from
			// special values here.
			Value = (long)lValue;
		}
		/// <summary>
		/// Create a ObLongFld object with the given long value.
		/// </summary>
		/// <param name="lValue">the numeric value.</param>
		public ObLongFld(long lValue)
		{
			initFld();
			Value = lValue;
		}
		/// <summary>
		/// Create a ObLongFld object with the given long value.
		/// </summary>
		/// <param name="lValue">the numeric value.</param>
		/// <param name="state">the null, empty, low, or high state.</param>
		public ObLongFld(long lValue, int state)
		{
			initFld();
			Value = lValue;
			// The state is set after the value, so an explicit state wins over whatever the value
			// would imply.
			FldState = state;
		}
		/// <summary>
		/// Create a ObLongFld object with the given string value.
		/// </summary>
		/// <param name="strValue">the string value.</param>
		public ObLongFld(System.String strValue)
		{
			initFld();
			// A string that does not parse becomes 0 instead of throwing.
			fromString(strValue);
		}

		/// <summary>
		/// Create a ObLongFld object with an empty value and implementation name and correlated name.
		/// </summary>
		/// <param name="fldUsage">the field's designts usage</param>
		/// <param name="length">the field's design time length</param>
		/// <param name="decimals">the field's design time decimals</param>
		/// <param name="as400Type">the field's data type</param>
		/// <param name="implName"></param>
		/// <param name="existMask"></param>
		/// <param name="emptyVal"></param>
		/// <param name="nullVal"></param>
		/// <param name="loVal"></param>
		/// <param name="hiVal"></param>
		/// <param name="lpMask"></param>
		/// <param name="correlName"></param>
		public ObLongFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName):this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, null)
		{
		}

		/// <summary>
		/// Create a ObLongFld object with an empty value and implementation name and correlated name.
		/// </summary>
		/// <param name="fldUsage">the field's designts usage</param>
		/// <param name="length">the field's design time length</param>
		/// <param name="decimals">the field's design time decimals</param>
		/// <param name="as400Type">the field's data type</param>
		/// <param name="implName"></param>
		/// <param name="existMask"></param>
		/// <param name="emptyVal"></param>
		/// <param name="nullVal"></param>
		/// <param name="loVal"></param>
		/// <param name="hiVal"></param>
		/// <param name="lpMask"></param>
		/// <param name="correlName"></param>
		/// <param name="obapp">ObApplication instance.</param>
		public ObLongFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName, ObRun.ObMain.ObApplication obapp)
		{
			M_ObApp = obapp;
			initFld();
			FldUsage = fldUsage;
			DesignLength = length;
			DesignDecimals = decimals;
			AS400DataType = as400Type;
			ImplName = implName;
			CorrelatedName = correlName;
            // Any special value that is not flagged in lpMask, or fails to parse, stays 0.
            long emptyV = 0;
            long nullV = 0;
            long hiV = 0;
            long loV = 0;
            // Each special value is parsed only when its bit is set in lpMask, so unflagged
            // strings may be null.
            if ((lpMask & ObField.EMPTY) > 0)
            {
                try
                {
                    emptyV = long.Parse(emptyVal);
                }
                catch (System.Exception e)
                {
                    // A parse failure is logged when an application is present and the value
                    // falls back to 0, so construction carries on.
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_EmptyValueFor"), new object[] { "long" });
                        M_ObApp.WriteStackTracex(e);
                    }
                }
            }
            if ((lpMask & ObField.NULL) > 0)
            {
                try
                {
                    nullV = long.Parse(nullVal);
                }
                catch (System.Exception e)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_NullValueFor"), new object[] { "long" });
                        M_ObApp.WriteStackTracex(e);
                    }
                }
            }
            if ((lpMask & ObField.HIVAL) > 0)
            {
                try
                {
                    hiV = long.Parse(hiVal);
                }
                catch (System.Exception e)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_HighValueFor"), new object[] { "long" });
                        M_ObApp.WriteStackTracex(e);
                    }
                }
            }
            if ((lpMask & ObField.LOVAL) > 0)
            {
                try
                {
                    loV = long.Parse(loVal);
                }
                catch (System.Exception e)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_LowValueFor"), new object[] { "long" });
                        M_ObApp.WriteStackTracex(e);
                    }
                }
            }
			// The masks are cast to short, so any bits above 16 in existMask or lpMask are
			// dropped.
			setSpecialVal((short)existMask, (short)lpMask, emptyV, nullV, hiV, loV);
			// setEmpty runs after setSpecialVal so that a configured empty value, when present, is
			// the one loaded.
			setEmpty();
		}
		
		/// <summary>
		/// Initialize the internal field references.
		/// </summary>
		protected override void  initFld()
		{
			// The design-time type code of this class is ObLong even though it stores
			// a long; ObLLongFld overrides this with ObLLong.
			FldType = ObLong;
			FldGroup = NumericGroup;
			// CLength is the character width used for this type; the long subclass uses 21.
			CLength = 12;
			m_defaultemptyVal = 0L;
            // DataType comes from the boxed default, so it is always System.Int64.
            DataType = m_defaultemptyVal.GetType();
		}
		
		/// <summary>
		/// Set the value of the ObLongFld from a string.
		/// </summary>
		/// <param name="strValue">the string value.</param>
		public override void  fromString(System.String strValue)
		{
			// Clearing the state first lets setReadState work out the state from the freshly
			// parsed value.
			FldState = NORMAL;
			try
            {
                // NumberStyles.Any accepts signs, thousands separators, currency symbols and so
                // on, but the value must still be whole: "1,234" gives 1234, while "12.5" fails
                // and becomes 0.
                Value = Int64.Parse(strValue, System.Globalization.NumberStyles.Any);
            }
			catch
            {
				Value = 0L;
			}
			// A parsed value that equals a configured special value puts the field into that
			// special state.
			setReadState();
		}

        /// <summary>
        /// Set the value of this field by assigning the value of another field.
        /// </summary>
        /// <param name="value">The field whose state and value are to be assigned.</param>
        public override void set_Renamed(ObField value)
        {
            // A source in a special state passes on only its state, and this field's stored value
            // is left unchanged.
            if (value.hasState())
            {
                FldState = value.FldState;
            }
            else
            {
                // The direct cast relies on every ObLong field being an ObLongFld.
                if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                    Value = ((ObLongFld)value).Value;
                else
                    Value = value.toObLongFld().Value;
                FldState = ObRun.ObRTTypes.ObField.NORMAL;
            }
        }

        /// <summary>
        /// Compute the modulus of this ObField and another ObField value.
        /// </summary>
        /// <param name="value">The value of the incoming method parameter.</param>
        /// <returns>An ObField containing the value.</returns>
        public override ObField modulus(ObField value)
        {
            if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                return new ObLongFld(Value % ((ObLongFld)value).Value);
            else
                return new ObLongFld(Value % value.toObLongFld().Value);
        }

        /// <summary>
        /// Compute the modulus of this ObField and another ObField value.
        /// </summary>
        /// <param name="value">The value of the incoming method parameter.</param>
        /// <returns>An ObField containing the value.</returns>
        public override ObField modulus(ObField value, int length, int declength)
        {
            // With explicit result precision the work is done in fixed-decimal arithmetic, built
            // from the text form of this value.
            return new ObFixedDecFld(this.ToString(), this.DesignLength, this.DesignDecimals).modulusx(value, length, declength);
        }

        /// <summary>
        /// Add a value to the value of this ObField.
        /// </summary>
        /// <param name="value">The value to add.</param>
        /// <returns>An ObField containing the value.</returns>
        public override ObField add(ObField value)
        {
            // The result is a fixed-decimal field, not a long, so sums are not limited by long
            // overflow at this point.
            return new ObFixedDecFld(this.ToString()).add(value);
        }

        /// <summary>
        /// Subtract the value from the value of this ObField.
        /// </summary>
        /// <param name="value">The value to subtract.</param>
        /// <returns>An ObField containing the value.</returns>
        public override ObField subtract(ObField value)
        {
            return new ObFixedDecFld(this.ToString()).subtract(value);
        }

        /// <summary>
        /// Divide the value of this ObField by another ObField value.
        /// </summary>
        /// <param name="value">A value to divide by.</param>
        /// <returns>An ObField containing the value.</returns>
        public override ObField divide(ObField value)
        {
            // The default result precision is 28 digits, 27 of them decimal.
            return divide(value, 28, 27);
        }

        /// <summary>
        /// Divide the value of this ObField by another ObField value.
        /// </summary>
        /// <param name="value">A value to divide by.</param>
        /// <returns>An ObField containing the value.</returns>
        public override ObField divide(ObField value, int length, int declength)
        {
            return new ObFixedDecFld(this.ToString(), this.DesignLength, this.DesignDecimals).dividex(value, length, declength);
        }

        /// <summary>
        /// Multiply the value of this ObField by another value.
        /// </summary>
        /// <param name="value">A value to multiply by.</param>
        /// <returns>An ObField containing the value.</returns>
        public override ObField multiply(ObField value)
        {
            return new ObFixedDecFld(this.ToString()).multiply(value);
        }

        /// <summary>
        /// Is this ObField equal to an ObRunFld value
        /// </summary>
        /// <param name="value">A value to compare with.</param>
        /// <returns>A boolean representing the result of the comparison.</returns>
        public override bool isEqual(ObField value)
        {
            // Both sides must be in a special state for a state comparison; if only one is, the
            // plain values are compared.
            if (hasState() && value.hasState())
            {
                if (FldState == value.FldState)
                    return true;
                else
                    return false;
            }
            else
                if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                    return (((ObLongFld)value).Value == this.Value);
                else
                    return (value.toObLongFld().Value == this.Value);
        }

        /// <summary>
        /// Is this ObField not equal to an ObRunFld value
        /// </summary>
        /// <param name="value">A value to compare with.</param>
        /// <returns>A boolean representing the result of the comparison.</returns>
        public override bool isNotEqual(ObField value)
        {
            // As in isEqual, the states alone are compared only when both sides have one.
            if (hasState() && value.hasState())
            {
                if (FldState != value.FldState)
                    return true;
                else
                    return false;
            }
            else
                if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                    return !(((ObLongFld)value).Value == Value);
                else
                    return !(value.toObLongFld().Value == Value);
        }

        /// <summary>
        /// Is this ObField greater than an ObRunFld value
        /// </summary>
        /// <param name="value">A value to compare with.</param>
        /// <returns>A boolean representing the result of the comparison.</returns>
        public override bool isGreaterThan(ObField value)
        {
            // Special states are ignored here; only the stored long values are compared.
            if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                return Value > ((ObLongFld)value).Value;
            else
                return Value > value.toObLongFld().Value;
        }

        /// <summary>
        /// Is this ObField less than an ObRunFld value
        /// </summary>
        /// <param name="value">A value to compare with.</param>
        /// <returns>A boolean representing the result of the comparison.</returns>
        public override bool isLessThan(ObField value)
        {
            if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                return Value < ((ObLongFld)value).Value;
            else
                return Value < value.toObLongFld().Value;
        }

        /// <summary>
        /// Is this ObField greater than or equal to an ObRunFld value
        /// </summary>
        /// <param name="value">A value to compare with.</param>
        /// <returns>A boolean representing the result of the comparison.</returns>
        public override bool isGreaterThanOrEqual(ObField value)
        {
            if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                return Value >= ((ObLongFld)value).Value;
            else
                return Value >= value.toObLongFld().Value;
        }

        /// <summary>
        /// Is this ObField less than or equal to an ObRunFld value
        /// </summary>
        /// <param name="value">A value to compare with.</param>
        /// <returns>A boolean representing the result of the comparison.</returns>
        public override bool isLessThanOrEqual(ObField value)
        {
            if (value.FldType == ObRun.ObRTTypes.ObField.ObLong)
                return Value <= ((ObLongFld)value).Value;
            else
                return Value <= value.toObLongFld().Value;
        }

		/// <summary>
		/// Return a string representing the value of the ObLongFld/
		/// </summary>
		/// <returns>the string representing the value.</returns>
		public override System.String ToString()
		{
			// When a special state is set, its content is written into the value first so that the
			// text shows that value.
			if (hasState() && hasSpecialValues())
				convertStateToContent();
			// The "G" format gives plain digits with a minus sign and no group separators, e.g.
			// -1234.
			return Value.ToString("G");
		}
		
		/// <summary>
		/// Assigns a field to the value of this ObLongFld.
		/// </summary>
		/// <param name="field">The field whose value is to be assigned to this one.</param>
		public override void  assign(ObField field)
		{
			// The incoming state is taken over only if this field allows it through m_existMask;
			// otherwise the plain value is copied.
			if (field.hasState() && (m_existMask & field.FldState) > 0)
			{
				if (field.FldState == EMPTY)
                {
					// setEmpty clears the state to NORMAL, so EMPTY has to be set
					// again afterwards.
					setEmpty();
                    FldState = EMPTY;
                }
				else
				{
					FldState = field.FldState;
					// Data is given this field's own value for the state, not the source field's
					// value.
					Data = getSpecialFieldValue(FldState, null, null);
				}
			}
            else
            {
                FldState = NORMAL;
                if (field.FldType == ObRun.ObRTTypes.ObField.ObLong)
                    Value = ((ObLongFld)field).Value;
                else
				    castFrom(field);
            }
		}

        public override void castFrom(ObField field)
        {
			try
			{
                if (field.FldGroup == ObRun.ObRTTypes.ObField.NumericGroup)
                    Value = System.Convert.ToInt64(decimal.Truncate(System.Convert.ToDecimal((System.ValueType)field.Data)));
				else if(field is ObDateFld || field is ObTimeFld || field is ObTimeStampFld)
				{
					// Date and time values become the number formed by their digits with the
					// separators removed.
					Value = System.Int64.Parse(field.toStringWithoutSeparators(), System.Globalization.NumberStyles.Any);
				}
                else
                    Value = field.toObLongFld().Value;
			}
			catch
			{
				try
				{
					// As a last resort the separator-free text is parsed; if that fails too, the
					// field is set empty.
					Value = System.Int64.Parse(field.toStringWithoutSeparators(),System.Globalization.NumberStyles.Any);
				}
				catch
				{
					setEmpty();
				}
			}
            // The state is always cleared at the end, including after the setEmpty fallback.
            FldState = NORMAL;
		}
		
		/// <summary>
		/// Determine if the ObLongFld is empty.
		/// </summary>
		/// <returns>true if the ObLongFld is empty, false otherwise.</returns>
		public override bool isEmpty()
		{
			// An explicit special state takes priority over the stored value.
			if (FldState == EMPTY)
				return true;
			else if (FldState != NORMAL)
				return false;
			else if (hasSpecialValues() && hasSpecialValues(ObField.EMPTY))
				return Value == (long)getSpecialVal(ObField.EMPTY);
			return Value == (long)m_defaultemptyVal;
		}
		
		/// <summary>
		/// Set the ObLongFld value to its current value, while determining the read state.
		/// </summary>
		protected internal override void  setReadState()
		{
			FldState = NORMAL;
			if (!hasSpecialValues())
				return ;
			// Checks run in the order empty, high, low, null, so if two special values are equal
			// the earlier one wins.
			if (hasSpecialValues(EMPTY) && (long)getSpecialVal(EMPTY) == Value)
			{
				// setEmpty clears the state, so EMPTY is set again afterwards.
				setEmpty();
				FldState = EMPTY;
			}
			else if (hasSpecialValues(HIVAL) && (long)getSpecialVal(HIVAL) == Value)
				setHiVal();
			else if (hasSpecialValues(LOVAL) && (long)getSpecialVal(LOVAL) == Value)
				setLoVal();
			else if (hasSpecialValues(NULL) && (long)getSpecialVal(NULL) == Value)
				setNull();
			return ;
		}
		
		/// <summary>
		/// Set the ObLongFld value to its designated empty value.
		/// </summary>
		public override void  setEmpty()
		{
			// The state is cleared so that emptiness shows in the value; isEmpty then finds it by
			// comparing values.
			FldState = NORMAL;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				Value = (long)getSpecialVal(EMPTY);
			else
				Value = (long)m_defaultemptyVal;
		}
		
		/// <summary>
		/// Gets the special field value.
		/// </summary>
		/// <param name="state">The state.</param>
		/// <param name="app">The app.</param>
		/// <param name="env">The env.</param>
		/// <returns></returns>
        public override System.Object getSpecialFieldValue(int state, ObApplication app, System.String env)
		{
			switch (state)
			{
				case NULL: 
                    // With nothing configured, NULL and EMPTY both map to 0.
                    if (m_nullVal != null)
                        return m_nullVal;
                    else
                        return (long)0;
				case EMPTY: 
                    if (m_emptyVal != null)
                        return m_emptyVal;
                    else
					    return (long)0;
				case LOVAL: 
                    if (m_loVal != null)
                        return m_loVal;
                    else
                        if (DesignLength < 19 && DesignLength != 0)
                            return long.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, true));
                        else
                            return long.MinValue;
                case HIVAL: 
                    if (m_hiVal != null) 
                        return m_hiVal;
                    else
                        if (DesignLength < 19 && DesignLength != 0)
                            return long.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, false));
                        else
                            return long.MaxValue;
			}
			// Any state that is not special gives null, and callers that unbox the result would
			// then throw.
			return null;
		}
	}

    /// <summary>
    /// The long-width variant; it differs only in type code and character length.
    /// </summary>
    [Serializable()]
    public sealed class ObLLongFld : ObLongFld
    {
        #region System.Runtime.Serialization.ISerializable Members

        private ObLLongFld(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion

        public ObLLongFld()
        {
            // Unlike ObLongFld(), this constructor does not call setEmpty, so the value is never
            // set through Value.
            initFld();
        }
        public ObLLongFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName)
            : this(fldUsage, length, decimals, as400Type, implName, correlName, null)
        {
        }
        public ObLLongFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName, ObRun.ObMain.ObApplication obapp)
            : base(fldUsage, length, decimals, as400Type, implName, correlName, obapp)
        {
            // Runs after the base constructor has already run ObLongFld's initFld via virtual
            // dispatch, so the long settings are simply applied again.
            initFld();
        }
        public ObLLongFld(long lValue)
            : base(lValue)
        {
            initFld();
        }
        public ObLLongFld(long lValue, int state)
            : base(lValue, state)
        {
            initFld();
        }
        public ObLLongFld(System.String strValue)
            : base(strValue) 
        {
            initFld();
        }
        protected override void initFld()
        {
            FldType = ObLLong;
            FldGroup = NumericGroup;
            // A width of 21 leaves room for a sign and all 19 digits of long.MinValue.
            CLength = 21;
            m_defaultemptyVal = 0L;
            DataType = m_defaultemptyVal.GetType();
        }

        public ObLLongFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, int existMask, String emptyVal, String nullVal, String loVal, String hiVal, int lpMask, String correlName)
            : this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, null)
        {
        }

        public ObLLongFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, int existMask, String emptyVal, String nullVal, String loVal, String hiVal, int lpMask, String correlName, ObRun.ObMain.ObApplication obapp)
            : base(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, obapp)
        {
            initFld();
        }
    }
}
