using System;
using ObRun.ObMain;
using ObRun.ObComms;
using ObRun.ObUtils;
using Plex.Common.Configuration;
using System.Runtime.Serialization;

namespace ObRun.ObRTTypes
{
	/// <summary>
	/// ObTimeStampFld stores a value that is a combination of date and time. A Datetime structure,
	/// represents dates and times within the range of 12:00:00 midnight, January 1, 0001 to 11:59:59 PM, December 31, 9999.
	/// </summary>
    [Serializable]
    public sealed class ObTimeStampFld : ObField
    {
	    #region Public Methods and Variables	    
	    /// <summary>
	    /// Retrieves or sets the value of ObTimeStampFld
	    /// </summary>
	    public System.DateTime Value
	    {			
		    // Returns whatever Data holds, cast to DateTime. The cast throws if Data holds
		    // anything else.
		    get
		    {
			    return (System.DateTime) Data;

		    }
		    set
		    {
			    Data = value;
		    }					
	    }

        #endregion

        #region Added AS400 Port - Override Default content 
        /// <summary>
        /// Builds the host-side byte image of the field for its current state. The array always has
        /// DesignLength bytes.
        /// </summary>
        public override sbyte[] AS400ContentDefault
        {
            get
            {
                sbyte[] aux = new sbyte[DesignLength];

                // Empty, null and low share one fill pattern. High writes a fixed 20-byte pattern,
                // so it needs DesignLength of at least 20. Special, or any other state, leaves the
                // array all zero.
                switch (FldState)
                {
                    case EMPTY:
                    case NULL:
                    case LOVAL:
                        for (int i=0; i<aux.Length; i++)
                        {
                            // Each byte passes through ObField.Identity before the sbyte cast.
                            aux[i] = (sbyte) ObField.Identity(240);
                        }
                        break;

                    case HIVAL:
                        // Only the first 20 positions are written; any bytes past index 19 stay
                        // zero.
                        aux[0] = (sbyte) ObField.Identity(249);
                        aux[1] = (sbyte) ObField.Identity(249);
                        aux[2] = (sbyte) ObField.Identity(249);
                        aux[3] = (sbyte) ObField.Identity(249);
                        aux[4] = (sbyte) ObField.Identity(241);
                        aux[5] = (sbyte) ObField.Identity(242);
                        aux[6] = (sbyte) ObField.Identity(243);
                        aux[7] = (sbyte) ObField.Identity(241);
                        aux[8] = (sbyte) ObField.Identity(242);
                        aux[9] = (sbyte) ObField.Identity(243);
                        aux[10] = (sbyte) ObField.Identity(245);
                        aux[11] = (sbyte) ObField.Identity(249);
                        aux[12] = (sbyte) ObField.Identity(245);
                        aux[13] = (sbyte) ObField.Identity(249);
                        aux[14] = (sbyte) ObField.Identity(249);
                        aux[15] = (sbyte) ObField.Identity(249);
                        aux[16] = (sbyte) ObField.Identity(249);
                        aux[17] = (sbyte) ObField.Identity(249);
                        aux[18] = (sbyte) ObField.Identity(249);
                        aux[19] = (sbyte) ObField.Identity(249);
                        break;

                    case 3:
                        break;
                }
                return aux;
            }
        }
        #endregion
        #region Added NET Port - Day functions

        /// <summary>
		/// Gets the year component of the date represented by this instance.
		/// </summary>
		/// <returns>The year </returns>
		public int TimeStampYear
		{
			get
			{
                return Value.Year;
			}
		}

		/// <summary>
		/// Gets the month component of the date represented by this instance.
		/// </summary>
		/// <returns>The month, between 1 and 12.</returns>
		public int TimeStampMonth
		{
			get
			{
                return Value.Month;
			}
		}

		/// <summary>
		/// Gets the day of the month represented by this instance.
		/// </summary>
		/// <returns>The day, between 1 and 31.</returns>
		public int TimeStampDay
		{
			get
			{
                return Value.Day;
			}
		}

		/// <summary>
		/// Gets the hours component of the date represented by this instance.
		/// </summary>
		/// <returns>The hour, between 0 and 23. </returns>
		public int TimeStampHour
		{
			get
			{
                return Value.Hour;
			}
		}

		/// <summary>
		/// Gets the minute component of the date represented by this instance.
		/// </summary>
		/// <value>The minute, between 0 and 59. </value>
		public int TimeStampMinute
		{
			get
			{
                return Value.Minute;
			}
		}

		/// <summary>
		/// Gets the seconds component of the date represented by this instance.
		/// </summary>
		/// <value>The second, between 0 and 59.</value>
		public int TimeStampSecond
		{
			get
			{
                return Value.Second;
			}
		}
        #endregion

		public ObTimeStampFld()
		{
			// initFld must run before setEmpty, because setEmpty falls back to m_defaultemptyVal,
			// which initFld fills in.
			initFld();
			setEmpty();
		}

        public ObTimeStampFld(sbyte fldUsage, int length, int decimals, 
            char as400Type, string implName, string correlName)
            : this(fldUsage, length, decimals, as400Type, implName, correlName, null) {}

        public ObTimeStampFld(sbyte fldUsage, int length, int decimals, 
            char as400Type, string implName, string correlName, ObApplication obapp)
        {
            // M_ObApp must be set before initFld, because initFld reads the environment's
            // timestamp empty value from it. Without an application the default empty value is
            // DateTime.MinValue.
            M_ObApp = obapp;
            initFld();

            FldUsage = fldUsage;
            DesignLength = length;
            DesignDecimals = decimals;
            AS400DataType = as400Type;
            ImplName = implName;
            CorrelatedName = correlName;   

            // Design attributes are set before setEmpty so that the field starts out empty.
            setEmpty();
        }

        public ObTimeStampFld(System.DateTime dValue)
		{
			initFld();
			Value = dValue;
		}

        public ObTimeStampFld(string strValue)
		{
			initFld();
			// Goes through fromString, so an empty string or one that cannot be parsed leaves the
			// field empty, and "*NOW" takes the current time.
			fromString(strValue);
		}

 
		/// <summary>
		/// Create a date object using a string and flags to specify an indication that
		/// the date is empty, null, or has a low or high value
		/// </summary>
		/// <param name="strValue">string raw data</param>
		/// <param name="state">state of the field</param>
		public ObTimeStampFld(string strValue, int state)
		{
			initFld();
            // A non-empty string is parsed. Otherwise the value comes from the special value for
            // state, but only when an application is attached. Without one, the value stays
            // whatever initFld left.
            if ((strValue != null) && (strValue.Length > 0))
            {
                fromString(strValue);
            }
            else
            {
				ObApplication app = M_ObApp;
				if (app != null)
				{
					Value = (System.DateTime) getSpecialFieldValue(state, app, app.Environment2);
				}
            }
       
			// Set last, so the given state replaces whatever state fromString or setReadState
			// worked out from the value.
			FldState = state;
		}

        public ObTimeStampFld(sbyte fldUsage, int length, int decimals, char as400Type,
            string implName, int existMask, string emptyVal, string nullVal,
            string loVal, string hiVal, int lpMask, string correlName)
            : this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal,
            nullVal, loVal, hiVal, lpMask, correlName, null) { }

        public ObTimeStampFld(sbyte fldUsage, int length, int decimals, char as400Type,
            string implName, int existMask, string emptyVal, string nullVal,
            string loVal, string hiVal, int lpMask, string correlName, ObApplication obapp)
		{
            M_ObApp = obapp;
			initFld();			

			FldUsage = fldUsage;
			DesignLength = length;
			DesignDecimals = decimals;
			AS400DataType = as400Type;
			ImplName = implName;
            CorrelatedName = correlName;

			// Each special value defaults to DateTime.MinValue. It keeps that default when its
			// lpMask bit is clear, its string cannot be parsed, or the parsed parts are out of
			// range for DateTime.
			System.DateTime emptyDT = System.DateTime.MinValue;
			System.DateTime nullDT = System.DateTime.MinValue;
			System.DateTime hiValDT = System.DateTime.MinValue;
			System.DateTime loValDT = System.DateTime.MinValue;
			
			// One calendar buffer is shared by all four parses; each successful parse fills all of
			// it.
			int[] calendar = new int[7];

			// constructor is for assigning special values as specified by the XDF value block 
			if (((int)lpMask & (int)EMPTY) > 0)
			{
				// if function returns true (with re-assigned calendar obj) attempt to
				// create it, otherwise continue with no special value
				if (ObTimeStampFld.StringtoIntArray(emptyVal, ref calendar))
				{
					try
					{
						emptyDT = new System.DateTime(calendar[0], calendar[1], calendar[2], calendar[3], 
							calendar[4], calendar[5], calendar[6]);
					}
					catch (System.ArgumentOutOfRangeException)
					{
					}
				}
			}

			if (((int)lpMask & (int)NULL) > 0)
			{
				if (ObTimeStampFld.StringtoIntArray(nullVal, ref calendar))
				{
					try
					{						
						nullDT = new System.DateTime(calendar[0], calendar[1], calendar[2], 
							calendar[3], calendar[4], calendar[5], calendar[6]);
					}
					catch (System.ArgumentOutOfRangeException)
					{
					}
				}
			}
			
			if (((int)lpMask & (int)HIVAL) > 0)
			{
				// if function returns true (with re-assigned calendar obj) attempt to
				// create it, otherwise continue with no special value
				if (ObTimeStampFld.StringtoIntArray(hiVal, ref calendar))
				{
					try 
					{						
						hiValDT = new System.DateTime(calendar[0], calendar[1], calendar[2], 
							calendar[3], calendar[4], calendar[5], calendar[6]);
					}
					catch (System.ArgumentOutOfRangeException)
					{
					}
				}
			}

			if (((int)lpMask & (int)LOVAL) > 0)
			{
				// if function returns true (with re-assigned calendar obj) attempt to
				// create it, otherwise continue with no special value
				if (ObTimeStampFld.StringtoIntArray(loVal, ref calendar))
				{
					try
					{						
						loValDT = new System.DateTime(calendar[0], calendar[1], calendar[2], 
							calendar[3], calendar[4], calendar[5], calendar[6]);
					}
					catch (System.ArgumentOutOfRangeException)
					{
					}
				}
			}

            // existMask and lpMask are narrowed to short here.
            setSpecialVal((short)existMask, (short)lpMask, emptyDT, nullDT, hiValDT, loValDT);
			// Runs after setSpecialVal, so an empty special value, when present, becomes the
			// starting value.
			setEmpty();
		}


        public ObTimeStampFld(int intYear, int intMonth, int intDay, int intHour, int intMinutes, int intSeconds)
		{
			initFld();
			// Milliseconds (index 6) stay 0. All-zero parts make the field empty, and parts out of
			// range for DateTime also leave it empty.
			int[] buildTS = new int[7];
			buildTS[0] = intYear;
			buildTS[1] = intMonth;
			buildTS[2] = intDay;
			buildTS[3] = intHour;
			buildTS[4] = intMinutes;
			buildTS[5] = intSeconds;
			
			fromInt(buildTS);
		}

    	
		/// <summary>
		/// Used for subclasses to implement their own constructor. 
		/// </summary>
		protected override void initFld()
		{			
			// Called by every constructor; the class relies on FldType being ObTimeStamp for its
			// comparisons and casts.
			FldType = ObTimeStamp;
			FldGroup = DateGroup;
			// Character length of the field.
			CLength = 22;			
			
            ObApplication app = M_ObApp;
            if (app != null)
            {
                EnvironmentSettings envs = app.getEnvironmentSettings(app.Environment2);
                String defaultemptyStr = envs.TimestampEmptyValue;

                if ((defaultemptyStr != null) && (defaultemptyStr.Length > 0))
				{
					int[] calendar = new int[7];
					// The environment's TimestampEmptyValue becomes the default empty value only
					// if it parses to a valid date. Otherwise MinValue is used.
					if (StringtoIntArray(defaultemptyStr, ref calendar))
					{
						try
						{
							m_defaultemptyVal = new System.DateTime(calendar[0], calendar[1], calendar[2], 
								calendar[3], calendar[4], calendar[5], calendar[6]);
						}
						catch (System.ArgumentOutOfRangeException)
						{
							m_defaultemptyVal = System.DateTime.MinValue;
						}
					}
					else
					{
						m_defaultemptyVal = System.DateTime.MinValue;
					}
				}
				else
				{
					m_defaultemptyVal = System.DateTime.MinValue;
				}
            }
			else
			{
				m_defaultemptyVal = System.DateTime.MinValue;
			}

			// DataType is always System.DateTime.
			DataType = m_defaultemptyVal.GetType();
		}


		/// <summary>
		/// Converts a string to a time stamp.
		/// value string converted to time stamp or current timestamp if string equals
		/// *NOW.
		/// the string to be converted to a time stamp.
		/// A string will be the next compatible type for value.  Therefore, it is up to
		/// the callee to resolve and convert the string into a time stamp.
		/// </summary>        
		/// <param name="strValue">a reference to the string type.</param>
		public override void fromString(string strValue)
		{
			// Clears the state first, so a parsed value is never mixed with an earlier special
			// state.
			FldState = ObField.NORMAL;
			if (strValue == null || strValue.Length == 0)
			{
				setEmpty();
			}
			else if (strValue.ToUpper().Equals(ObTimeStampFld__NOW))
			{
				// We are ignoring the msecs, because we want the value to be the same throughout the FFD process.
				Value = System.DateTime.Now;
				// Drops the current millisecond part, so values taken within the same second
				// compare equal. State is not re-read on this path.
				Value = resetMillisecond(Value);	
			}
			else
			{
				int[] calendar = new int[7];
				if (StringtoIntArray(strValue, ref calendar))
				{
					// fromInt handles all-zero parts (empty) and invalid dates (empty), and then
					// re-reads the special state.
					fromInt(calendar);
				}
				else
				{
					// A string that cannot be parsed empties the field without raising an error.
					setEmpty();
				}
				// Re-reads the state after both outcomes, so a value that matches a special value
				// picks up that state.
				setReadState();
			}
		}
        public void fromTimeString(string strValue)
        {
            FldState = ObField.NORMAL;
			if (strValue == null || strValue.Length == 0)
			{
				setEmpty();
			}
			else
			{
            
                try
                {
                    // Only the time part is read, from "HH:mm:ss" positions 0, 3 and 6. The date
                    // is fixed at 1970-01-01, so "13:45:30" becomes 1970-01-01 13:45:30.
                    int year = 1970;
                    int month = 1;
                    int day = 1;
                    int hour = Int32.Parse(strValue.Substring(0, 2));
                    int minute = Int32.Parse(strValue.Substring(3, 2));
                    int second = Int32.Parse(strValue.Substring(6, 2));
                    if (year==0 && month==0 && day==0 && hour==0 && minute==0 && second==0)
                        setEmpty();
                    else
                    {
                        Value = new System.DateTime(year, month, day, hour, minute, second, 0);
                    }

                }
                catch (Exception)
                {
                }

				// A parse failure is swallowed and the previous value is kept, but the state is
				// still re-read.
				setReadState();
			}
        }

        public void PutText(string strValue)
        {
            fromString(strValue);
        }

        public void fromInt(int[] cal)
        {
            // An all-zero array, including milliseconds, counts as empty rather than as an invalid
            // date.
            FldState = ObField.NORMAL;

            if (cal[0] == 0 && cal[1] == 0 && cal[2] == 0 &&
                cal[3] == 0 && cal[4] == 0 && cal[5] == 0 && cal[6] == 0)
            {
                setEmpty();
            }
            else
            {
                try
                {
                    // cal needs at least 7 elements; a shorter array throws
                    // IndexOutOfRangeException before this try is reached.
                    Value = new System.DateTime(cal[0], cal[1], cal[2], cal[3], cal[4], cal[5], cal[6], DateTimeKind.Unspecified);
                }
                catch
                {
                    setEmpty();
                }
                setReadState();
            }
        }
 
		/// <summary>
		/// Sets the state or the value of this field from another field.
		/// </summary>
		/// <param name="value">Value.</param>
		public override void set_Renamed(ObField value)
		{
			// Preserve state in result of special val assignment to empty string

			if (value.hasState())
			{
				// When the source has a special state, only the state is copied and Value is left
				// unchanged.
				FldState = value.FldState;
			}
			else if (value.FldType == ObTimeStamp)
			{
                Value = ((ObTimeStampFld)value).Value;
			}
			else
			{
                // For any other field type, the conversion goes through toObTimeStampFld, and its
                // result must be an ObTimeStampFld.
                Value = ((ObTimeStampFld) (value.toObTimeStampFld())).Value;
			}
		}

		// ObField functions
		/// <summary>
		/// Returns the argument unchanged, since a time stamp field cannot be computed.
		/// </summary>
		/// <param name="value">value to modulus a time stamp field.</param>
		/// <returns>value</returns>
		public override ObField modulus(ObField value)
		{
			// Arithmetic on timestamps is not supported; each operator returns its argument.
			return value;
		}

		public override ObField modulus(ObField value, int length, int declength)
		{
			return modulus(value);
		}

		/// <summary>
		/// Returns the argument unchanged, since a time stamp field cannot be computed.
		/// </summary>
		/// <param name="value">value to add to a time stamp field.</param>
		/// <returns>value</returns>
		public override ObField add(ObField value)
		{
			return value;
		}

		/// <summary>
		/// Returns the argument unchanged, since a time stamp field cannot be computed.
		/// </summary>
		/// <param name="value">value to subtract from a date field.</param>
		/// <returns>value</returns>
		public override ObField subtract(ObField value)
		{
			return value;
		}

		/// <summary>
		/// Returns the argument unchanged, since a time stamp field cannot be computed.
		/// </summary>
		/// <param name="value">value to divide by a date field.</param>
		/// <returns>value</returns>
		public override ObField divide(ObField value)
		{
			return value;
		}

		public override ObField divide(ObField value, int length, int declength)
		{
			return divide(value);
		}
        public override ObField multiply(ObField value)
		{
			return value;
		}

		
		/// <summary>
		/// Checks if a date value is equal to another date value.
		/// </summary>
		/// <param name="value">a another instance of a time stamp field.</param>
		/// <returns>true if this object is equal to value.</returns>
		public override bool isEqual(ObField value)
		{
			// Both sides have a state: equal states match. Empty compared with low falls through
			// to a value comparison; any other pair of different states does not match. If only
			// one side has a state, values are compared.
			if (hasState() && value.hasState())
			{
				if (FldState == value.FldState)
				{
					return true;
				}
				else if (FldState != EMPTY || value.FldState != LOVAL)
				{
					return false;
				}
			}
			if (value.FldType == ObTimeStamp)
			{
                // Compared to the whole second, so values that differ only in milliseconds are
                // equal.
                return getDateTimeTicksfromDateTime(Value) == getDateTimeTicksfromDateTime(((ObTimeStampFld) value).Value);
			}
			else
			{
                return getDateTimeTicksfromDateTime(Value) == getDateTimeTicksfromDateTime(value.toObTimeStampFld().Value);
			}
		}
		
		/// <summary>
		/// Checks if a date value is not equal to another date value.
		/// </summary>
		/// <param name="value">a another instance of a time stamp field.</param>
		/// <returns>true if this object is not equal to value.</returns>
		public override bool isNotEqual(ObField value)
		{
			// As in isEqual, the states are compared only when both sides have one and they are
			// not EMPTY against LOVAL; the result is then true only when the states differ.
			if (hasState() && value.hasState() && (FldState == value.FldState || FldState != EMPTY || value.FldState != LOVAL))
			{
				if (FldState != value.FldState)
				{
					return true;
				}
			}
			else
			{
				if (value.FldType == ObTimeStamp)
				{
                    return !(getDateTimeTicksfromDateTime(Value) == getDateTimeTicksfromDateTime(((ObTimeStampFld) value).Value));
				}
				else
				{
                    return !(getDateTimeTicksfromDateTime(Value) == getDateTimeTicksfromDateTime(value.toObTimeStampFld().Value));
				}
			}
			return false;
		}
		
		/// <summary>
		/// Checks if a date value is greater than another date value.
		/// </summary>
		/// <param name="value">a another instance of a time stamp field.</param>
		/// <returns>true if this object is greater than value.</returns>
		public override bool isGreaterThan(ObField value)
		{
			// Ordering comparisons ignore special states and compare the stored values to the
			// whole second.
			if (value.FldType == ObTimeStamp)
			{
                return getDateTimeTicksfromDateTime(Value) > getDateTimeTicksfromDateTime(((ObTimeStampFld) value).Value);
			}
			else
			{
                return getDateTimeTicksfromDateTime(Value) > getDateTimeTicksfromDateTime(value.toObTimeStampFld().Value);
			}
		}
		
		/// <summary>
		/// Checks if a date value is less than another date value
		/// </summary>
		/// <param name="value">a another instance of a time stamp field.</param>
		/// <returns>true if this object is less than value.</returns>
		public override bool isLessThan(ObField value)
		{
			if (value.FldType == ObTimeStamp)
			{
                return getDateTimeTicksfromDateTime(Value) < getDateTimeTicksfromDateTime(((ObTimeStampFld) value).Value);
			}
			else
			{
                return getDateTimeTicksfromDateTime(Value) < getDateTimeTicksfromDateTime(value.toObTimeStampFld().Value);
			}
		}
		
		/// <summary>
		/// Checks if a date value is greater than or equal to another date value
		/// </summary>
		/// <param name="value">a another instance of a time stamp field.</param>
		/// <returns>true if this object is greater than or equl to value.</returns>
		public override bool isGreaterThanOrEqual(ObField value)
		{
			if (value.FldType == ObTimeStamp)
			{
                return getDateTimeTicksfromDateTime(Value) >= getDateTimeTicksfromDateTime(((ObTimeStampFld) value).Value);
			}
			else
			{
                return getDateTimeTicksfromDateTime(Value) >= getDateTimeTicksfromDateTime(value.toObTimeStampFld().Value);
			}
		}
		
		/// <summary>
		/// Checks if a date value is less than or equal to another date value.
		/// </summary>
		/// <param name="value">a another instance of a time stamp field.</param>
		/// <returns>true if this object is less than or equal to than value.</returns>
		public override bool isLessThanOrEqual(ObField value)
		{
			if (value.FldType == ObTimeStamp)
			{
                return getDateTimeTicksfromDateTime(Value) <= getDateTimeTicksfromDateTime(((ObTimeStampFld) value).Value);
			}
			else
			{
                return getDateTimeTicksfromDateTime(Value) <= getDateTimeTicksfromDateTime(value.toObTimeStampFld().Value);
			}
		}
		
		
		/// <summary>
		/// Converts a date to a string.
		/// value the object is equal or null when the value is empty.
		/// a string containing the date. For example if the date is
		/// January 10, 1994, toString returns "1994-01-10 00:00:00".
		/// </summary>        
		/// <returns>string value of ObDateField Date</returns>
		public override string ToString()
		{
            // With a special state and special values defined, convertStateToContent is called
            // before formatting so the state's content is shown.
            if (hasState() && hasSpecialValues())
            {
                convertStateToContent();
            }

			// The "u" format gives "yyyy-MM-dd HH:mm:ssZ". Cutting at 19 drops the trailing "Z",
			// so 1994-01-10 becomes "1994-01-10 00:00:00".
			string temp = Value.ToString("u");
			return temp.Remove(19, temp.Length-19);
		}

        public override string toStringWithoutSeparators()
        {
            if (hasState() && hasSpecialValues())
            {
                convertStateToContent();
            }

            // Always 20 digits, the same length as AS400StateDefaultHigh. The six fraction digits
            // run down to tenths of a microsecond.
            string temp = Value.ToString("yyyyMMddHHmmssffffff");
            return temp;
        }

		/// <summary>
		/// Sets a instance of a time stamp equal to field if field is a date stamp value
		/// </summary>
		/// <param name="field">field is a instance assigned to value of this time stamp
		/// instance.</param>
		public override void assign(ObField field)
		{
			// A source state is taken only if it is allowed by this field's existMask. Otherwise
			// only the value is copied and the state is cleared.
			if (field.hasState() && (m_existMask & field.FldState) > 0)
			{
				if (field.FldState == EMPTY)
				{
					// setEmpty clears FldState, so EMPTY is set again afterwards.
					setEmpty();
					FldState = EMPTY;
				}
				else
				{
					FldState = field.FldState;
					ObApplication app = M_ObApp;
					if (app != null)
					{
						// Without an application the state changes but Data keeps its old value.
						Data = getSpecialFieldValue(FldState, app, app.Environment2);
					}
				}
			}
			else
			{
				FldState = ObField.NORMAL;
				
				if (field.FldType == ObTimeStamp)
				{
                    Value = ((ObTimeStampFld) field).Value;				
				}
				else
				{
					castFrom(field);
				}
			}
		}
		
		/// <summary>
		/// Converts other object instances to an instance of ObTimeStampFld. We attempt to
		/// first check if the object is a ObTimeStampFld, if not then convert the ToString()
		/// to the instance <see cref="ObTimeStampFld.fromString(string)">fromString(string)</see>.
		/// </summary>
		/// <param name="field">object to convert from.</param>
		public override void castFrom(ObField field)
		{
			switch (field.FldType)
			{
				case ObField.ObTimeStamp:
				{
						// A timestamp source goes through assign, which honours its special state;
						// the line after the switch then clears FldState.
						assign(field);
						break;
				}
				case ObField.ObDate:
				{
                    Value = ((ObDateFld) field).Value;
					break;
				}
				case ObField.ObTime:
				{
                    // Keeps the time field's full ticks, including its date part.
                    Value = new System.DateTime(((ObTimeFld) field).Value.Ticks);
					break;
				}
				// Any other type is converted through its ToString text, so text that cannot be
				// parsed leaves the field empty.
				default:
				{
					// Convert default to empty string conversion
                    fromString(field.ToString());
					break;
				}
			}
			FldState = ObField.NORMAL;
		}
		
		/// <summary>
		/// Checks if the date is empty.
		/// A boolean -> true if the date is empty or the special value empty
		/// false if the date is not empty or the special value requested is not
		/// empty.
		/// </summary>		
		/// <returns>true if field is empty.</returns>
		public override bool isEmpty()
		{
			// An explicit empty state wins; any other explicit state means not empty. With no
			// state, the value is compared with the empty special value if one is defined,
			// otherwise with the default empty value.
			if (FldState == EMPTY)
				return true;
			else if (FldState != ObField.NORMAL)
				return false;
            else if (hasSpecialValues() && hasSpecialValues(EMPTY))
                return (System.DateTime)getSpecialVal(EMPTY) == Value;
            else
                return (System.DateTime)m_defaultemptyVal == Value;
		}		

        /// <summary>
        /// Reads the value of the field and checks if it matches the special values.
        /// </summary>
        protected internal override void setReadState()
        {
            // The checks run in the order empty, high, low, null. When two special values share a
            // date, the earlier one sets the state.
            FldState = ObField.NORMAL;

            if (!hasSpecialValues())
                return;

            if (hasSpecialValues(EMPTY) && (System.DateTime)getSpecialVal(EMPTY) == Value)
            {
                // setEmpty resets FldState to 0, so EMPTY has to be set after it.
                setEmpty();
                FldState = EMPTY;
            }
            else if (hasSpecialValues(HIVAL) && (System.DateTime)getSpecialVal(HIVAL) == Value)
                setHiVal();
            else if (hasSpecialValues(LOVAL) && (System.DateTime)getSpecialVal(LOVAL) == Value)
                setLoVal();
            else if (hasSpecialValues(NULL) && (System.DateTime)getSpecialVal(NULL) == Value)
                setNull();
        }


		/// <summary>
		/// Sets a date to empty if not empty.
		/// </summary>
		public override void setEmpty()
		{
            // Leaves FldState at 0; callers that need the EMPTY state set it after this call.
            FldState = ObField.NORMAL;
            if (hasSpecialValues() && hasSpecialValues(EMPTY))
                Value = (System.DateTime)getSpecialVal(EMPTY);
            else
                Value = (System.DateTime)m_defaultemptyVal;
		}
		
        public override bool isAS400StateDefault(string text, int state)
        {
            // Special, and any unknown state, compares against an empty string.
            string aux = string.Empty;
            switch (state)
            {
                case EMPTY:
                case NULL:
                case LOVAL:
                    // Empty, null and low are matched against DesignLength bytes of Identity(0),
                    // turned into a string.
                    sbyte[] temp = new sbyte[DesignLength];
                    for (int i = 0; i < temp.Length; i++)
                        temp[i] = (sbyte)ObField.Identity(0);
                    aux = ObSupportClass.ToString(temp);
                    break;

                case HIVAL:
                    aux = AS400StateDefaultHigh;
                    break;

                case 3:
                    break;
            }

            // Ordinal string comparison. A null text gives false.
            if (aux.Equals(text))
                return true;
            else return false;
        }

        /// <summary>
        /// Returns the field's own special value when one is set; otherwise the environment setting
        /// with " 00" added for the fraction part. For example "2000-01-01 00:00:00" becomes
        /// "2000-01-01 00:00:00 00".
        /// </summary>
        public override Object getSpecialFieldValue(int state, ObApplication app, String env)
        {
            EnvironmentSettings envs = app.getEnvironmentSettings(env);
            int[] calendar;
            switch (state)
            {
                case NULL:
                    // Null falls back to the empty special value, and then to the environment's
                    // empty value.
                    if (m_nullVal != null)
                        return m_nullVal;
                    else if (m_emptyVal != null)
                        return m_emptyVal;
                    else
                    {
                        calendar = new int[7];
                        // If the environment value cannot be parsed, null, empty and low fall back
                        // to DateTime.MinValue.
                        if (ObTimeStampFld.StringtoIntArray(envs.TimestampEmptyValue + ObTimeStampFld__00, ref calendar))
                        {
                            return new System.DateTime(calendar[0], calendar[1], calendar[2], calendar[3],
                                calendar[4], calendar[5], calendar[6]);
                        }
                        else
                            return System.DateTime.MinValue;
                    }

                case EMPTY:
                    if (m_emptyVal != null)
                        return m_emptyVal;
                    else
                    {
                        calendar = new int[7];
                        if (ObTimeStampFld.StringtoIntArray(envs.TimestampEmptyValue + ObTimeStampFld__00, ref calendar))
                        {
                            return new System.DateTime(calendar[0], calendar[1], calendar[2], calendar[3],
                                calendar[4], calendar[5], calendar[6]);
                        }
                        else
                            return System.DateTime.MinValue;
                    }

                case LOVAL:
                    if (m_loVal != null)
                        return m_loVal;
                    else
                    {
                        calendar = new int[7];
                        if (ObTimeStampFld.StringtoIntArray(envs.TimestampLowValue + ObTimeStampFld__00, ref calendar))
                        {
                            return new System.DateTime(calendar[0], calendar[1], calendar[2], calendar[3],
                                calendar[4], calendar[5], calendar[6]);
                        }
                        else
                            return System.DateTime.MinValue;
                    }

                case HIVAL:
                    if (m_hiVal != null)
                        return m_hiVal;
                    else
                    {
                        calendar = new int[7];
                        // High alone falls back to DateTime.MaxValue when its setting cannot be
                        // parsed.
                        if (ObTimeStampFld.StringtoIntArray(envs.TimestampHighValue + ObTimeStampFld__00, ref calendar))
                        {
                            return new System.DateTime(calendar[0], calendar[1], calendar[2], calendar[3],
                                calendar[4], calendar[5], calendar[6]);
                        }
                        else
                            return System.DateTime.MaxValue;
                    }

                case 3:

                    // return null if the state is Special.
                    break;
            }
            // Special, or any unknown state, returns null. Callers that cast this result to
            // DateTime throw on it.
            return null;
        }

        #region IExternalizable
        private ObTimeStampFld(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion

        [NonSerialized]
        public static readonly string ObTimeStampFld__NOW = string.Intern("*NOW");
        [NonSerialized]
		public static readonly string ObTimeStampFld__00 = string.Intern(" 00");

        #region ICloneable
        public override object Clone()
        {
            return null;
        }
        #endregion


        #region Support functions
        #region StringtoIntArray
        /// <summary>
        /// This functions converts the given Timestamp string as an integer array.
        /// The timestamp string may be in two forms:
        /// visual form: "2007-11-16 00:00:00/000000000"
        /// non-visual form: "20071116000000000"
        /// </summary>
        public static bool StringtoIntArray(string strValue, ref int[] cal)
        {
            try
            {
                // Tries the separated layout first: digits at 0, 5, 8, 11, 14 and 17, with the
                // fraction after position 19. "2007-11-16 12:34:56/123456" gives [2007, 11, 16,
                // 12, 34, 56, 123].
                cal[0] = Int32.Parse(strValue.Substring(0, 4));
                cal[1] = Int32.Parse(strValue.Substring(5, 2));
                cal[2] = Int32.Parse(strValue.Substring(8, 2));
                cal[3] = Int32.Parse(strValue.Substring(11, 2));
                cal[4] = Int32.Parse(strValue.Substring(14, 2));
                cal[5] = Int32.Parse(strValue.Substring(17, 2));
                cal[6] = 0;
                if (strValue.Length > 19)
                {
                    cal[6] = Int32.Parse(strValue.Substring(20));
                    // A fraction above 999 is divided by 1000 until it fits, turning microseconds
                    // or nanoseconds into milliseconds: 123456 becomes 123, and a nine-digit
                    // fraction is divided twice.
                    while (cal[6] > 999)
                    {
                        cal[6] = cal[6] / 1000;
                    }
                }
                return true;
            }
            catch
            {
                try
                {
                    // If the first layout fails, the compact layout is tried: "20071116123456"
                    // gives [2007, 11, 16, 12, 34, 56, 0].
                    cal[0] = Int32.Parse(strValue.Substring(0, 4));
                    cal[1] = Int32.Parse(strValue.Substring(4, 2));
                    cal[2] = Int32.Parse(strValue.Substring(6, 2));
                    cal[3] = Int32.Parse(strValue.Substring(8, 2));
                    cal[4] = Int32.Parse(strValue.Substring(10, 2));
                    cal[5] = Int32.Parse(strValue.Substring(12, 2));
                    cal[6] = 0;
                    if (strValue.Length > 14)
                    {
                        cal[6] = Int32.Parse(strValue.Substring(14));
                        while (cal[6] > 999)
                        {
                            cal[6] = cal[6] / 1000;
                        }
                    }
                    return true;

                }
                catch
                {
                    // When both layouts fail, false is returned and cal may hold part of a parse.
                    // Callers must not read cal after a false result.
                    return false;
                }
            }
        }
        #endregion

        #region resetMillisecond
        private static System.DateTime resetMillisecond(System.DateTime val)
        {
            // Only whole milliseconds are removed; ticks below one millisecond remain.
            return val.AddMilliseconds(-1 * val.Millisecond);
        }
        #endregion

        #region getDateTimeTicksfromDateTime
        private static long getDateTimeTicksfromDateTime(DateTime dt)
        {
            // Rebuilds the value with milliseconds set to 0, so every comparison works to the
            // second.
            return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0).Ticks;
        }
        #endregion
        #endregion

        [NonSerialized]
        public static readonly string AS400StateDefaultHigh = string.Intern("99991231235959999999");
        [NonSerialized]
        public static readonly string ObTimeStampFld_0000_00_00_00_00_00 = "0000-00-00 00:00:00";
    }
}
