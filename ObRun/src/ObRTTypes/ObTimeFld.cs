using System;
using System.Data.SqlTypes;
using Plex.Common.Configuration;
using ObRun.ObMain;

namespace ObRun.ObRTTypes
{
	/// <summary> ObTimeFld -- runtime representation of a time field
	/// 
	/// The value is held as a TimeSpan and accepts strings in HH:MM:SS or HHMMSS format.
	/// 
	/// *IMPORTANT*: Note: this uses three internal fields: hour, minute, and second
	/// </summary>
	[Serializable]
	public sealed class ObTimeFld:ObField
	{
		public TimeSpan  Value
		{
			get
			{
				return (TimeSpan) Data;
			}

			set
			{
				Data = value;
			}
		}
		/// <summary>
		/// OLEDB does not accept TimeSpan,
		/// so the value is converted to a DateTime on 1970-01-01
		/// </summary>
		public override System.Object DataForOLEDB
		{
			get
			{
				// Only the hour, minute and second survive; days and milliseconds are dropped,
				// e.g. 1.02:03:04.500 is sent as 1970-01-01 02:03:04. TimeSpan.MinValue, the empty
				// value when no empty time is set, is sent as midnight.
				TimeSpan time = Value == TimeSpan.MinValue ? TimeSpan.Zero : Value;
				return new DateTime(1970, 1, 1, time.Hours, time.Minutes, time.Seconds, 0);
			}
		}
		///<summary> This field gets the representative null, low, or high string for
		/// SQL insertion on Insert and Updates for the AS400
		/// </summary>
		public override sbyte[] AS400ContentDefault
		{
			get
			{
				// The buffer has DesignLength entries, and every one stays zero unless FldState is
				// 1, 2 or 4. Case 8 writes indexes 0 to 5, so it needs DesignLength of at least 6.
				sbyte[] val = new sbyte[DesignLength];
				switch (FldState)
				{
					case 1: 
					case 2: 
					case 4: 
						// States 1, 2 and 4 fill every position with the same Identity(240) value.
						for (int i = 0; i < val.Length; i++)
						{
							val[i] = (sbyte) ObField.Identity(240);
						}
						break;
					
					case 8: 
						val[0] = (sbyte) ObField.Identity(242);
						val[1] = (sbyte) ObField.Identity(243);
						val[2] = (sbyte) ObField.Identity(245);
						val[3] = (sbyte) ObField.Identity(249);
						val[4] = (sbyte) ObField.Identity(245);
						val[5] = (sbyte) ObField.Identity(249);
						break;
					
					case 3: 
						//FldState = 3 for Normal AS400 character as field content. Treated as normal time format
						break;
					}
				return val;
			}
		}

		/// <summary> some special user calls/conversions/comparison methods</summary>
		public int TimeHour
		{
			get
			{
				return this.Value.Hours;
			}
		}
		public int TimeMinute
		{
			get
			{
				return this.Value.Minutes;
			}
		}
		public int TimeSecond
		{
			get
			{
				return this.Value.Seconds;
			}
		}
		
		/// <summary>
		/// constructor
		/// </summary>
		public ObTimeFld():base()
		{
			initFld();
			setEmpty();
		}

		public ObTimeFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName):this(fldUsage, length, decimals, as400Type, implName, correlName, null)
		{
		}

		public ObTimeFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, System.String correlName, ObApplication obapp):base()
		{
			M_ObApp = obapp;
			// M_ObApp must be set before initFld, because initFld reads the environment's
			// TimeEmptyValue only when an application is present.
			initFld();
			base.FldUsage = fldUsage;
			this.DesignLength = length;
			this.DesignDecimals = decimals;
			this.AS400DataType = as400Type;
			this.ImplName = implName;
			this.CorrelatedName = correlName;
			// setEmpty runs last so that it sees the default empty value chosen by initFld.
			setEmpty();
		}
		public ObTimeFld(TimeSpan dValue):base()
		{
			initFld();
			// Unlike the other constructors, this stores the TimeSpan exactly as given, with no
			// special-value check and no read state.
			this.Value = dValue;
		}

		/// <summary> A given time in this format is converted to internal time
		/// 
		/// </summary>
		/// <param name="strValue">a time as String in HH:MM:SS format
		/// </param>
		public ObTimeFld(System.String strValue):base()
		{
			initFld();
			fromString(strValue);
		}

		public ObTimeFld(System.String strValue, int state):base()
		{
			initFld();
			// An empty string takes its value from the state instead of being parsed. With no
			// application at this point, Value stays as initFld left it and only FldState is set.
			if (strValue.Length != 0)
			{
				this.fromString(strValue);
			}
			else
				if (M_ObApp != null)
					Value = (TimeSpan) getSpecialFieldValue(state, M_ObApp, M_ObApp.Environment2);
			this.FldState = state;
		}

		public ObTimeFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName):this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, null)
		{
		}

		public ObTimeFld(sbyte fldUsage, int length, int decimals, char as400Type, System.String implName, int existMask, System.String emptyVal, System.String nullVal, System.String loVal, System.String hiVal, int lpMask, System.String correlName, ObApplication obapp):base()
		{
			M_ObApp = obapp;
			initFld();
			base.FldUsage = fldUsage;
			this.DesignLength = length;
			this.DesignDecimals = decimals;
			this.AS400DataType = as400Type;
			this.ImplName = implName;
			this.CorrelatedName = correlName;

			//get the value for all special values and store it.
			TimeSpan emptyVal_t = TimeSpan.MinValue;
			TimeSpan nullVal_t = TimeSpan.MinValue;
			TimeSpan hiVal_t = TimeSpan.MinValue;
			TimeSpan loVal_t = TimeSpan.MinValue;
			// One array is used for all four parses; each successful parse fills all of it.
			int[] cal = new int[3];

			// lpMask decides which of the four strings are parsed. existMask is passed on to
			// setSpecialVal unchanged.
			if ((lpMask & ObField.EMPTY) > 0)
			{
				if (StringtoIntArray(emptyVal, ref cal))
				{
					try
					{
						// Hours past 23 are not rejected here; TimeSpan carries them into days.
						emptyVal_t = new TimeSpan(cal[0], cal[1], cal[2]);
					}
					catch (System.ArgumentOutOfRangeException ex)
					{
						//Invalid values
					}
				}
			}
			if ((lpMask & ObField.NULL) > 0)
			{
				if (StringtoIntArray(nullVal, ref cal))
				{
					try
					{
						nullVal_t = new TimeSpan(cal[0], cal[1], cal[2]);
					}
					catch (System.ArgumentOutOfRangeException ex)
					{
						//Invalid values
					}
				}
			}
			if ((lpMask & ObField.HIVAL) > 0)
			{
				if (StringtoIntArray(hiVal, ref cal))
				{
					try
					{
						hiVal_t = new TimeSpan(cal[0], cal[1], cal[2]);
					}
					catch (System.ArgumentOutOfRangeException ex)
					{
						//Invalid values
					}
				}
			}
			if ((lpMask & ObField.LOVAL) > 0)
			{
				if (StringtoIntArray(loVal, ref cal))
				{
					try
					{
						loVal_t = new TimeSpan(cal[0], cal[1], cal[2]);
					}
					catch (System.ArgumentOutOfRangeException ex)
					{
						//Invalid values
					}
				}
			}

			//set the values
			setSpecialVal((short) existMask, (short) lpMask, emptyVal_t, nullVal_t, hiVal_t, loVal_t);
			// setEmpty must come after setSpecialVal so that a configured empty value takes
			// precedence over the environment default.
			setEmpty();
		}

		public ObTimeFld(int intHour, int intMinutes, int intSeconds):base()
		{
			initFld();
			int[] cal = new int[3];
			cal[0] = intHour;
			cal[1] = intMinutes;
			cal[2] = intSeconds;
			fromInt(cal);
		}

		protected override void  initFld()
		{
			FldType = ObField.ObTime;
			FldGroup = 3;
			// CLength 9 is one more than the eight characters of HH:MM:SS.
			CLength = 9;

			if (M_ObApp != null)
			{
				EnvironmentSettings settings =
					M_ObApp.getEnvironmentSettings(M_ObApp.Environment2);
				String strEmpty = settings.TimeEmptyValue;
				if (strEmpty == null || strEmpty.Length == 0)
					m_defaultemptyVal = TimeSpan.MinValue;
				else
				{
					int[] cal = new int[3];
					// The environment's empty time uses the same HH:MM:SS or HHMMSS format as
					// field values. An unparsable setting falls back to TimeSpan.MinValue.
					if (StringtoIntArray(strEmpty, ref cal))
						m_defaultemptyVal = new TimeSpan(cal[0], cal[1], cal[2]);
					else
						m_defaultemptyVal = TimeSpan.MinValue;
				}
			}
			else m_defaultemptyVal = TimeSpan.MinValue;
			// DataType is taken from the default empty value, so it is always TimeSpan.
			DataType = m_defaultemptyVal.GetType();
		}

		/// <summary> This works for a string using the format
		/// 
		/// HH:MM:SS
		/// 
		/// </summary>
		/// <param name="strValue">
		/// </param>
		/// <seealso cref="ObField.fromString(String)">
		/// </seealso>
		public override void  fromString(System.String strValue)
		{
			/* This function takes 2 formats of string 
			* 1) HH:MM:SS
			* 2) HHMMSS
			*/
			FldState = ObField.NORMAL; //set normal state
			if (strValue == null || strValue.Length == 0)
			{
				setEmpty();
			}
			else
			{
				//Check for *NOW
				if (strValue.ToUpper().Equals(ObTimeFld__NOW))
				{
					// *NOW is matched case-insensitively and keeps only whole seconds. It skips
					// setReadState, so the current time is never mapped to a special state.
					Value = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
				}
				else
				{
					int[] cal = new int[3];
					if (StringtoIntArray(strValue, ref cal))
						fromInt(cal);
					else
						setEmpty();
					// Runs after both branches. A value that equals a configured empty, high, low
					// or null value gets that state.
					setReadState();
				}
			}
		}

		public void  PutText(System.String strValue)
		{
			fromString(strValue);
		}

		public override void  set_Renamed(ObField value)
		{
			// A source with a special state passes only its state, not its value.
			if (value.hasState())
			{
				FldState = value.FldState;
			}
			else
			{
				if (value.FldType == ObField.ObTime)
				{
					Value = ((ObTimeFld) value).Value;
				}
				else
				{
					Value = value.toObTimeFld().Value;
				}
				FldState = ObField.NORMAL;
			}
		}

		public override ObField modulus(ObField value)
		{
			return value;
		}

		public override ObField modulus(ObField value, int length, int declength)
		{
			return value;
		}

		public override ObField add(ObField value)
		{
			return value;
		}

		public override ObField subtract(ObField value)
		{
			return value;
		}
		public override ObField divide(ObField value)
		{
			return value;
		}
		public override ObField divide(ObField value, int length, int declength)
		{
			return value;
		}

		public override ObField multiply(ObField value)
		{
			return value;
		}

		public override bool isEqual(ObField value)
		{
			if (hasState() && value.hasState())
			{
				if (FldState == value.FldState)
					return true;
				// When both sides have states, the only differing pair that goes on to a value
				// comparison is this field EMPTY and the other LOVAL. Every other differing pair is
				// unequal.
				if (FldState != ObField.EMPTY || value.FldState != ObField.LOVAL)
					return false;
			}

			if (value.FldType == ObField.ObTime)
				return getTimeTicksfromTimeSpan(Value) == getTimeTicksfromTimeSpan(((ObTimeFld) value).Value);
			else
				return getTimeTicksfromTimeSpan(Value) == getTimeTicksfromTimeSpan(value.toObTimeFld().Value);
		}

		public override bool isNotEqual(ObField value)
		{
			// As in isEqual, the states are compared only when both sides have one, and EMPTY
			// against LOVAL goes on to compare the values.
			if (hasState() && value.hasState())
			{
				if (FldState == value.FldState)
					return false;
				if (FldState != ObField.EMPTY || value.FldState != ObField.LOVAL)
					return true;
			}
			if (value.FldType == ObField.ObTime)
				return !(getTimeTicksfromTimeSpan(Value) == getTimeTicksfromTimeSpan(((ObTimeFld) value).Value));
			else
				return !(getTimeTicksfromTimeSpan(Value) == getTimeTicksfromTimeSpan(value.toObTimeFld().Value));
		}

		public override bool isGreaterThan(ObField value)
		{
			// The ordering comparisons ignore states and compare only the time-of-day values.
			if (value.FldType == ObField.ObTime)
				return getTimeTicksfromTimeSpan(Value) > getTimeTicksfromTimeSpan(((ObTimeFld) value).Value);
			else
				return getTimeTicksfromTimeSpan(Value) > getTimeTicksfromTimeSpan(value.toObTimeFld().Value);
		}

		public override bool isLessThan(ObField value)
		{
			if (value.FldType == ObField.ObTime)
				return getTimeTicksfromTimeSpan(Value) < getTimeTicksfromTimeSpan(((ObTimeFld) value).Value);
			else
				return getTimeTicksfromTimeSpan(Value) < getTimeTicksfromTimeSpan(value.toObTimeFld().Value);
		}

		public override bool isGreaterThanOrEqual(ObField value)
		{
			if (value.FldType == ObField.ObTime)
				return getTimeTicksfromTimeSpan(Value) >= getTimeTicksfromTimeSpan(((ObTimeFld) value).Value);
			else
				return getTimeTicksfromTimeSpan(Value) >= getTimeTicksfromTimeSpan(value.toObTimeFld().Value);
		}

		public override bool isLessThanOrEqual(ObField value)
		{
			if (value.FldType == ObField.ObTime)
				return getTimeTicksfromTimeSpan(Value) <= getTimeTicksfromTimeSpan(((ObTimeFld) value).Value);
			else
				return getTimeTicksfromTimeSpan(Value) <= getTimeTicksfromTimeSpan(value.toObTimeFld().Value);
		}
		public override System.String ToString()
		{
			if (hasState() && hasSpecialValues())
				convertStateToContent();
			// For a positive time under one day, TimeSpan.ToString gives "hh:mm:ss", e.g.
			// "07:05:09".
			return Value.ToString();
		}
		public override System.String toStringWithoutSeparators()
		{
			if (hasState() && hasSpecialValues())
				convertStateToContent();
			//Shift to left for colons
			System.String str = Value.ToString();
			// This relies on that fixed layout: "07:05:09" becomes "070509". A value of a day or
			// more has a "d." prefix and would be cut at the wrong places.
			return str.Substring(0, 2) + str.Substring(3, 2) + str.Substring(6, 2);
		}

		public override void  assign(ObField field)
		{
			// Special states are copied only when m_existMask permits them. Otherwise the source's
			// value is copied and the state is cleared.
			if (field.hasState() && (m_existMask & field.FldState) > 0)
			{
				//if the state of the value is empty. state must be empty but value is a set of zeroes not equal to thi instance variable
				if (field.FldState == ObField.EMPTY)
				{
					setEmpty();
					// setEmpty clears FldState, so EMPTY has to be set again afterwards.
					FldState = ObField.EMPTY;
				}
				else
				{
					FldState = field.FldState;
					if (M_ObApp != null)
					{
						//Retrieve special value from Environment file.
						Data = getSpecialFieldValue(FldState, M_ObApp, M_ObApp.Environment2);
					}
				}
			}
			else
			{
				FldState = ObField.NORMAL;
				if (field.FldType == ObTime)
				{
					Value = ((ObTimeFld) field).Value;
				}
				else
				{
					castFrom(field);
				}
			}
		}

		public override void  castFrom(ObField field)
		{
			int[] cal;
			switch (field.FldType)
			{
				
				case ObField.ObTimeStamp: 
				{
					cal = new int[3];
					cal[0] = ((ObTimeStampFld) field).Value.Hour;
					cal[1] = ((ObTimeStampFld) field).Value.Minute;
					cal[2] = ((ObTimeStampFld) field).Value.Second;
					fromInt(cal);
					break;
				}
				
				case ObField.ObDate: 
				{
					cal = new int[3];
					// A date source has no time of day, so it gives all zeros, and therefore the
					// empty value.
					fromInt(cal);
					break;
				}
				
				case ObField.ObTime: 
				{
					assign(field);
					break;
				}
				
				default: 
				{
					fromString(field.ToString());
					break;
				}
				
			}
			// This clears the state after every cast, even when assign had just copied a special
			// state.
			FldState = ObField.NORMAL;
		}

		public override bool isEmpty()
		{
			if (FldState == ObField.EMPTY)
				return true;
			else if (FldState != ObField.NORMAL)
				return false;
            else if (hasSpecialValues() && hasSpecialValues(EMPTY))
                return (TimeSpan)getSpecialVal(EMPTY) == Value;
            else
                return (TimeSpan)m_defaultemptyVal == Value;
        }

        protected internal override void setReadState() {
            FldState = ObField.NORMAL;
            if (!hasSpecialValues())
                return;
            // The order decides which state wins when special values coincide: EMPTY, then HIVAL,
            // LOVAL and NULL.
            if (hasSpecialValues(EMPTY) && (TimeSpan) getSpecialVal(EMPTY) == Value) {
                setEmpty();
                // setEmpty resets FldState to 0, so EMPTY is set after it.
                FldState = ObField.EMPTY;
            } else if (hasSpecialValues(HIVAL) && (TimeSpan) getSpecialVal(HIVAL) == Value)
                setHiVal();
            else if (hasSpecialValues(LOVAL) && (TimeSpan) getSpecialVal(LOVAL) == Value)
                setLoVal();
            else if (hasSpecialValues(NULL) && (TimeSpan) getSpecialVal(NULL) == Value)
                setNull();
        }

		public override void  setEmpty()
		{
            FldState = ObField.NORMAL;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				Value = (TimeSpan) getSpecialVal(EMPTY);
			else 
				Value = (TimeSpan) m_defaultemptyVal;
		}

		/// <summary> check state with AS400 files default value for each state</summary>
		public override bool isAS400StateDefault(System.String text, int state)
		{
			System.String chk = System.String.Empty;
			switch (state)
			{
				
				case ObField.NULL: 
				case ObField.LOVAL: 
				case ObField.EMPTY: 
					//initialize the value with the contents for empty.
                    sbyte[] val = new sbyte[DesignLength];
                    // For NULL, LOVAL and EMPTY, the AS400 default is DesignLength copies of
                    // Identity(0).
                    for (int i = 0; i < val.Length; i++) {
						val[i] = (sbyte) ObField.Identity(0);
                    }
                    chk = ObUtils.ObSupportClass.ToString(val);
					break;
				
				
				case ObField.HIVAL: 
					chk = AS400StateDefaultHigh;
					break;
				
				// State 3 leaves chk empty, so only an empty input string matches it.
				case 3: 
					//Normal AS400 character as field content. Treated as normal time format
					break;
				}
			if (chk.Equals(text))
				return true;
			else
				return false;
		}
		/// <summary> this function returns the available special file value for the field.
		/// 
		/// </summary>
		/// <param name="state">
		/// this state is ONE of the Field_States(Not the default field state)
		/// ObField.NULL,ObField.LOVAL,ObField.HIVAL...
		/// </param>
		/// <param name="app">ObApplication
		/// </param>
		public override System.Object getSpecialFieldValue(int state, ObApplication app, System.String env)
		{
			EnvironmentSettings settings =
				app.getEnvironmentSettings(env);
            int[] val;
			switch (state)
			{
				case ObField.NULL: 
					// NULL falls back to the field's empty value, then to the environment's empty
					// setting. It has no null setting of its own.
					if (m_nullVal != null)
						return m_nullVal;
					else if (m_emptyVal != null)
						return m_emptyVal;
					else
					{
						val = new int[3];
						if (StringtoIntArray(settings.TimeEmptyValue, ref val))
							return new TimeSpan(val[0], val[1], val[2]);
						else
							return TimeSpan.MinValue;
					}
				
				case ObField.EMPTY: 
					if (m_emptyVal != null)
						return m_emptyVal;
					else
					{
						val = new int[3];
						if (StringtoIntArray(settings.TimeEmptyValue, ref val))
							return new TimeSpan(val[0], val[1], val[2]);
						else
							return TimeSpan.MinValue;
					}
				
				case ObField.LOVAL: 
					if (m_loVal != null)
						return m_loVal;
					else
					{
						val = new int[3];
						if (StringtoIntArray(settings.TimeLowValue, ref val))
							return new TimeSpan(val[0], val[1], val[2]);
						else
							return TimeSpan.MinValue;
					}
				
				case ObField.HIVAL: 
					if (m_hiVal != null)
						return m_hiVal;
					else
					{
						val = new int[3];
						if (StringtoIntArray(settings.TimeHighValue, ref val))
							return new TimeSpan(val[0], val[1], val[2]);
						else
							return new TimeSpan(23,59,59);
					}
				
				case 3: 
					break;
				}
			return null;
		}
		//-------------------------------------------
		// Field Serialization Methods
		//-------------------------------------------
		
		private ObTimeFld(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context)
		{
			
		}
		
		/// <summary> Method from the ISerializable to serialize the ObField.</summary>
		/// <param name="info">SerializationInfo class.
		/// </param>
		/// <param name="context">StreamingContext class.
		/// </param>
		public override void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			//Add Parent Class Variables into SerializationInfo object
			base.GetObjectData(info, context);
		}
		public override System.Object Clone()
		{
            return null;
		}
		
		
		/// <summary>
		/// This method is used to get the hours, minutes and seconds from the string provided
		/// Format used is hh:mm:ss or hhmmss
		/// </summary>
		/// <param name="strValue">String to be parsed</param>
		/// <param name="cal">array to store the hour, minutes, seconds</param>
		/// <returns></returns>
		public static bool StringtoIntArray(System.String strValue, ref int[] cal)
		{
			bool val = false;
			try
			{
				// The first pass reads HH:MM:SS by position and never checks the separators, so
				// any one-character separator is accepted.
				cal[0] = System.Int32.Parse(strValue.Substring(0, 2));
				cal[1] = System.Int32.Parse(strValue.Substring(3, 2));
				cal[2] = System.Int32.Parse(strValue.Substring(6, 2));
				val = true;
			}
			catch (System.Exception e1)
			{
				try
				{
					// The second pass reads HHMMSS, e.g. "143005" becomes 14, 30, 5. A string
					// shorter than six characters, or a null one, fails both passes.
					cal[0] = System.Int32.Parse(strValue.Substring(0, 2));
					cal[1] = System.Int32.Parse(strValue.Substring(2, 2));
					cal[2] = System.Int32.Parse(strValue.Substring(4, 2));
					val = true;
				}
				catch (System.Exception e2)
				{
					// The array may hold part of a parse. Callers have to check the return value
					// and must not read the array after a failure.
					val = false;
				}
			}
			return val;
		}

		public void fromInt(System.Int32[] cal)
		{
			FldState = ObField.NORMAL;
			// 00:00:00 always maps to the empty value, even when the configured empty value is
			// something else.
			if (cal[0] == 0 && cal[1] == 0 && cal[2] == 0)
			{
				setEmpty();
				return ;
			}
			try
			{
				// Seconds up to 59, minutes up to 59 and hours up to 23 stay within one day;
				// larger numbers carry over into the next unit.
				Value = new TimeSpan(0, cal[0], cal[1], cal[2], 0);
			}
			catch (System.Exception e2)
			{
				// Out-of-range input makes the field empty instead of throwing.
				setEmpty();
			}
            setReadState();
        }
		
		private static long getTimeTicksfromTimeSpan(System.TimeSpan dt)
		{
			// This drops days and milliseconds, so comparisons use only the time of day. For
			// example, 1.10:00:00 equals 10:00:00.
			TimeSpan ts = new TimeSpan(dt.Hours, dt.Minutes, dt.Seconds, 0);
			return ts.Ticks;
		}

		public override System.Object getSpecialValForOLEDB(int state)
		{
			switch (state)
			{
				case ObField.NULL:
					// The special value must have been set by setSpecialVal; no environment
					// fallback is used here.
					return new DateTime(1970, 1, 1, ((TimeSpan) m_nullVal).Hours, ((TimeSpan) m_nullVal).Minutes, ((TimeSpan) m_nullVal).Seconds, 0);
				case ObField.EMPTY:
					return new DateTime(1970, 1, 1, ((TimeSpan) m_emptyVal).Hours, ((TimeSpan) m_emptyVal).Minutes, ((TimeSpan) m_emptyVal).Seconds, 0);
				case ObField.HIVAL:
					return new DateTime(1970, 1, 1, ((TimeSpan) m_hiVal).Hours, ((TimeSpan) m_hiVal).Minutes, ((TimeSpan) m_hiVal).Seconds, 0);
				case ObField.LOVAL:
					return new DateTime(1970, 1, 1, ((TimeSpan) m_loVal).Hours, ((TimeSpan) m_loVal).Minutes, ((TimeSpan) m_loVal).Seconds, 0);
				case 3: 
					break;
			}
			return null;
		}
		[NonSerialized]
        public static readonly System.String ObTimeFld__NOW = System.String.Intern("*NOW");
		
		[NonSerialized]
        public static readonly System.String AS400StateDefaultHigh = System.String.Intern("235959");

		//***********************************************************************
		//******* ObTimeFld - Variables
		//***********************************************************************
		
		[NonSerialized]
		public static readonly System.String ObTimeFld_00_00_00 = "00:00:00";
	}
}
