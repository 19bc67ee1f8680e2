/*
 * Date field for the runtime's field model. The date is a DateTime kept in the base Data, beside a
 * state (NORMAL, EMPTY, NULL, LOVAL, HIVAL) and optional per-field special values. Text in
 * yyyy-MM-dd or yyyyMMdd form goes through StringtoIntArray and fromInt, after which setReadState
 * maps a date equal to a special value back to its state. Comparisons use the date part only, and
 * the arithmetic overrides return their argument without changing the field. getSpecialFieldValue
 * resolves a state's date from per-field values, then environment settings, then fixed fallbacks.
 */
using System;
using System.Collections.Generic;
using ObRun.ObUtils;
using ObRun.ObMain;
using System.Runtime.Serialization;
using Plex.Common.Configuration;
namespace ObRun.ObRTTypes
{
	/// <summary>
	/// Date Field
	/// </summary>
	/// <remarks> 
	/// updated Value with .NET DateTime data
	/// </remarks>
	[Serializable()]
	sealed public class ObDateFld : ObField
	{
		[NonSerialized]
		public static readonly string ObDateFld__NOW = string.Intern("*NOW");
		public static readonly string AS400StateDefaultHigh = string.Intern("99991231");
        public static readonly string ObDateFld_0000_00_00_hyphen = "0000-00-00";
        /// <summary>
        /// The getter unboxes Data, so Data must hold a DateTime when it is read.
        /// </summary>
        public DateTime Value { get { return (System.DateTime)Data; } 
                                set { Data = value; } }
		/// <summary>
		/// The bytes depend on FldState: EMPTY, LOVAL and NULL fill every position with
		/// Identity(0xF0). HIVAL writes a fixed eight-byte sequence to the first eight positions,
		/// so DesignLength must be at least 8. Any other state returns the all-zero buffer.
		/// </summary>
		public override sbyte[] AS400ContentDefault {
			get {
				sbyte[] buffer = new sbyte[DesignLength];
				switch (FldState)
				{
					case ObField.EMPTY:
					case ObField.LOVAL:
					case ObField.NULL:
						for (int i = 0; i < buffer.Length; i++) {
							buffer[i] = (sbyte) ObField.Identity(0xF0);
						}
						break;
					case ObField.HIVAL:
						buffer[0] = (sbyte)ObField.Identity(0xF9);
						buffer[1] = (sbyte)ObField.Identity(0xF9);
						buffer[2] = (sbyte)ObField.Identity(0xF9);
						buffer[3] = (sbyte)ObField.Identity(0xF9);
                        buffer[4] = (sbyte)ObField.Identity(0xF1);
						buffer[5] = (sbyte)ObField.Identity(0xF2);
						buffer[6] = (sbyte)ObField.Identity(0xF3);
						buffer[7] = (sbyte)ObField.Identity(0xF1);
						break;
				}
				return buffer;
			}
		}
		public int DateYear { get { return Value.Year; } }
		public int DateMonth { get { return Value.Month; } }
		public int DateDay { get { return Value.Day; } }
		public ObDateFld() {
			initFld();
			setEmpty();
		}
		public ObDateFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName)
        :
            this(fldUsage, length, decimals, as400Type, implName, correlName, null)
        {
        }
		public ObDateFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName, ObApplication obapp) {
            // M_ObApp is assigned before initFld so that initFld can take the default empty date
            // from this application's environment settings.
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
		public ObDateFld(DateTime dValue) {
			initFld();
			// resetTime drops the time of day, and this constructor does not set FldState itself.
			Value = dValue;
			Value = resetTime(Value);
		}
		public ObDateFld(string strValue) {
			initFld();
			fromString(strValue);
		}
		public ObDateFld(string strValue, int state) {
			initFld();
			// A non-empty string is parsed; otherwise the state's special date is loaded only when
			// an application is attached. Either way FldState is then forced to state, replacing
			// any state fromString chose.
			if (strValue != null && strValue.Length != 0)
				fromString(strValue);
			else {
                if (M_ObApp != null)
                    Value = (DateTime)getSpecialFieldValue(state, M_ObApp, M_ObApp.Environment2);
			}
			FldState = state;
		}
		public ObDateFld(   sbyte fldUsage, 
                            int length, 
                            int decimals, 
                            char as400Type, 
                            string implName, 
                            int existMask, 
                            string emptyVal, 
                            string nullVal, 
                            string loVal, 
                            string hiVal, 
                            int lpMask, 
                            string correlName)
        :
            this(   fldUsage, 
                    length, 
                    decimals, 
                    as400Type, 
                    implName, 
                    existMask, 
                    emptyVal, 
                    nullVal, 
                    loVal, 
                    hiVal, 
                    lpMask, 
                    correlName,
                    null)
        {
		}
		public ObDateFld(   sbyte fldUsage, 
                            int length, 
                            int decimals, 
                            char as400Type, 
                            string implName, 
                            int existMask, 
                            string emptyVal, 
                            string nullVal, 
                            string loVal, 
                            string hiVal, 
                            int lpMask, 
                            string correlName, 
                            ObApplication obapp) {
            M_ObApp = obapp;
			initFld();
			FldUsage = fldUsage;
			DesignLength = length;
			DesignDecimals = decimals;
			AS400DataType = as400Type;
			ImplName = implName;
			CorrelatedName = correlName;
			// Each special value stays DateTime.MinValue unless its bit is set in lpMask and its
			// text parses to a valid date; unparseable text or an impossible part such as month 13
			// leaves MinValue.
			DateTime suspectEmptyVal= DateTime.MinValue; 
			DateTime suspectNullVal = DateTime.MinValue;
			DateTime suspectHiVal= DateTime.MinValue; 
			DateTime suspectLoVal = DateTime.MinValue;
			
			// cal is shared by the four parses; each DateTime is built only after a true return.
			int [] cal = new int[3] ;
			ArgumentOutOfRangeException excep;
			if ((lpMask & ObField.EMPTY) > 0) {
				if ( StringtoIntArray(emptyVal,ref cal)) {
					try {
						suspectEmptyVal = new DateTime(cal[0],cal[1],cal[2]);
				}	catch (ArgumentOutOfRangeException exp) {
					excep = exp;
					}
				}
			}
			if ((lpMask & ObField.NULL) > 0) {
				if (StringtoIntArray(nullVal,ref cal)){
					try {
						suspectNullVal = new DateTime(cal[0],cal[1],cal[2]);
				}	catch(ArgumentOutOfRangeException exp) {
						excep=exp;
					}
				}
			}
			if ((lpMask & ObField.HIVAL) >0) {
				if (StringtoIntArray(hiVal,ref cal)){
					try {
						suspectHiVal = new DateTime(cal[0],cal[1],cal[2]);
					}	catch(ArgumentOutOfRangeException exp) {
						excep=exp;
					}
				}
			}
			if ((lpMask & ObField.LOVAL) >0) {
				if (StringtoIntArray(loVal,ref cal)){
					try {
						suspectLoVal = new DateTime(cal[0],cal[1],cal[2]);
					}	catch(ArgumentOutOfRangeException exp) {
						excep=exp;
					}
				}
			}

            // The four dates go to setSpecialVal whether or not they parsed. setEmpty then starts
            // the field at the empty value, which is the special empty date when hasSpecialValues
            // reports one.
            setSpecialVal((short)existMask, (short)lpMask, suspectEmptyVal, suspectNullVal, suspectHiVal, suspectLoVal);
			
			setEmpty();
		}
      public ObDateFld(int intYear,int intMonth , int intDay)
    	{
    		initFld();
    		CLength=11;
    		int[] ar1 =new int[3];
    		ar1[0]=intYear ;
    		ar1[1] = intMonth ;
    		ar1[2] = intDay;
    		// fromInt turns all-zero parts or an invalid date into the empty value.
    		fromInt(ar1);
    	}
		protected override void initFld() {
			FldType = ObField.ObDate;
        	FldGroup = 3;
			CLength 		=11;
			// The default empty date is DateTime.MinValue unless an attached application's
			// environment has a DateEmptyValue that parses; without M_ObApp at this point,
			// MinValue is used.
			DateTime dt = DateTime.MinValue;
            if (M_ObApp != null)
            {
                EnvironmentSettings es = M_ObApp.getEnvironmentSettings(M_ObApp.Environment2);
                if (es != null) {
                    int[] val = new int[3];
                    if (StringtoIntArray(es.DateEmptyValue, ref val))
                    {
                        dt = new DateTime(val[0], val[1], val[2], 0, 0, 0, 0);
                    }
                }
            }
			m_defaultemptyVal = dt;
			// DataType becomes typeof(DateTime), taken from the type of the default empty value.
			DataType = m_defaultemptyVal.GetType();
		}
		public override void  fromString(string strValue){
			FldState = ObField.NORMAL;
			// Null or empty text gives the empty value in NORMAL state. "*NOW", matched
			// case-insensitively through ToUpper, gives today's date without a setReadState check.
			if (strValue == null || strValue.Length == 0){
				setEmpty();
			}else if (strValue.ToUpper().Equals(ObDateFld__NOW)) {
				Value = System.DateTime.Now;
				Value = resetTime(Value);
			}else
			{
				int[] val = new int[3];
				// For example, "0000-00-00" parses to 0, 0, 0, which fromInt turns into the empty
				// value; text that fits neither layout also gives the empty value.
				if (StringtoIntArray(strValue, ref val))
					fromInt(val);
				else
					setEmpty();
				// This runs after either branch, so a parsed or empty value equal to a special
				// date takes that state.
				setReadState();
			}
		}
		public void PutText(string strValue)
		{
			fromString(strValue);
		}

		public override void set_Renamed(ObField value)
		{
			// A source with a state passes only its state; this field's date is left as it was.
			if (value.hasState())
			{
				FldState = value.FldState;
			}
			else
			{
                if (value.FldType == ObField.ObDate)
                    Value = ((ObDateFld)value).Value;
                else
                    Value = value.toObDateFld().Value;
				FldState = ObField.NORMAL;
			}
		}
		
		//modulus not required for date field
		public override ObField modulus(ObField value)
		{
			// Date fields take no arithmetic: each of these overrides returns value itself and
			// leaves this field unchanged.
			return value;
		}
		public override ObField modulus(ObField value, int length, int declength)
		{
			return value;
		}
		//add not required for date field
		public override ObField add(ObField value)
		{
			return value;
		}
		//subtract not required for date field
		public override ObField subtract(ObField value)
		{
			return value;
		}
		//divide not required for date field
		public override ObField divide(ObField value)
		{
			return value;
		}
		public override ObField divide(ObField value, int length, int declength)
		{
			return value;
		}
		//multiply not required for date field
		public override ObField multiply(ObField value)
		{
			return value;
		}
		public override bool isEqual(ObField value)
		{
			// When both sides have a state, equal states match and differing states do not, except
			// EMPTY here against LOVAL there, which falls through to comparing dates. Otherwise
			// only the dates are compared, with time of day ignored.
			if (hasState() && value.hasState()){
				if (FldState == value.FldState)
					return true;
				else if (FldState != ObField.EMPTY || value.FldState != ObField.LOVAL)
					return false;
			}
            if (value.FldType == ObField.ObDate)
                return ObDateFld.getDateTicksfromDateTime(Value) == ObDateFld.getDateTicksfromDateTime(((ObDateFld)value).Value);
            else
			    return ObDateFld.getDateTicksfromDateTime(Value) == ObDateFld.getDateTicksfromDateTime(value.toObDateFld().Value);
		}
		public override bool isNotEqual(ObField value)
		{
			// As in isEqual, the states are compared only when both sides have one, and EMPTY
			// against LOVAL goes on to compare the dates.
			if (hasState() && value.hasState()){
				if (FldState == value.FldState)
					return false;
				else if (FldState != ObField.EMPTY || value.FldState != ObField.LOVAL)
					return true;
			}
            if (value.FldType == ObField.ObDate)
                return ObDateFld.getDateTicksfromDateTime(Value) != ObDateFld.getDateTicksfromDateTime(((ObDateFld)value).Value);
            else
                return ObDateFld.getDateTicksfromDateTime(Value) != ObDateFld.getDateTicksfromDateTime(value.toObDateFld().Value);
		}
		public override bool isGreaterThan(ObField value)
		{
            // Ordering ignores states and compares only the calendar dates of both sides,
            // converting a non-date operand with toObDateFld.
            if (value.FldType == ObField.ObDate)
                return ObDateFld.getDateTicksfromDateTime(this.Value) > ObDateFld.getDateTicksfromDateTime(((ObDateFld)value).Value);
            else
			    return ObDateFld.getDateTicksfromDateTime(this.Value) > ObDateFld.getDateTicksfromDateTime(value.toObDateFld().Value);
		}
		public override bool isLessThan(ObField value)
		{
            if (value.FldType == ObField.ObDate)
                return ObDateFld.getDateTicksfromDateTime(this.Value) < ObDateFld.getDateTicksfromDateTime(((ObDateFld)value).Value);
            else
			    return ObDateFld.getDateTicksfromDateTime(this.Value) < ObDateFld.getDateTicksfromDateTime (value.toObDateFld().Value);
		}

		public override bool isGreaterThanOrEqual(ObField value)
		{
            if (value.FldType == ObField.ObDate)
                return ObDateFld.getDateTicksfromDateTime(this.Value) >= ObDateFld.getDateTicksfromDateTime(((ObDateFld)value).Value);
            else
                return ObDateFld.getDateTicksfromDateTime(this.Value) >= ObDateFld.getDateTicksfromDateTime(value.toObDateFld().Value);
		}

		public override bool isLessThanOrEqual(ObField value)
		{
            if (value.FldType == ObField.ObDate)
                return ObDateFld.getDateTicksfromDateTime(this.Value) <= ObDateFld.getDateTicksfromDateTime(((ObDateFld)value).Value);
            else
                return ObDateFld.getDateTicksfromDateTime(this.Value) <= ObDateFld.getDateTicksfromDateTime(value.toObDateFld().Value);
		}
		
		public override string ToString()
		{
			if (hasState() && hasSpecialValues())
			    convertStateToContent();
			// Format "u" gives yyyy-MM-dd HH:mm:ssZ; removing everything from index 10 keeps
			// yyyy-MM-dd.
			string st=Value.ToString("u");
            return st.Remove(10, st.Length - 10);
		}
		public override string toStringWithoutSeparators() {
			if (hasState() && hasSpecialValues())
				convertStateToContent();
            // For example, 9999-12-31 becomes "99991231", the same text as AS400StateDefaultHigh.
            return Value.ToString("yyyyMMdd");
		}

        public override void assign(ObField field)
        {
            // A source state counts only when its bit is in this field's m_existMask; otherwise
            // the source's date is copied and the state becomes NORMAL.
            if (field.hasState() && (m_existMask & field.FldState) > 0)
            {
                // EMPTY is set after setEmpty because setEmpty itself leaves the state NORMAL.
                if (field.FldState == ObField.EMPTY)
                {
                    setEmpty();
                    FldState = ObField.EMPTY;
                }
                else
                {
                    FldState = field.FldState;
                    // Without an application only the state is copied, and Data keeps its previous
                    // date.
                    ObApplication app = M_ObApp;
                    if (app != null)
                        Data = getSpecialFieldValue(FldState, app, app.Environment2);
                }
            }
            else
            {
                FldState = ObField.NORMAL;
                if (field.FldType == ObField.ObDate)
                {
                    Value = ((ObDateFld)field).Value;
                }
                else
                    castFrom(field);
            }
        }

        public override void castFrom(ObField field)
        {
            // A timestamp's value is copied with its time of day, and an ObTime field's ticks
            // become a DateTime. A date goes through assign, which does not call back here for
            // dates, and anything else goes through its text.
            switch (field.FldType)
            {
                case ObField.ObTimeStamp:
                    Value = ((ObTimeStampFld)field).Value;
                    break;
                case ObField.ObDate:
                    this.assign(field);
                    break;
                case ObField.ObTime:
                    this.Value = new System.DateTime(((ObTimeFld)field).Value.Ticks);
                    break;
                default:
                    this.fromString(field.ToString());
                    break;
            }
            // The state is forced to NORMAL after every branch, including an EMPTY state set by
            // assign.
            FldState = ObField.NORMAL;
        }

		protected internal override void setReadState() {
			FldState = ObField.NORMAL;
			if (!hasSpecialValues()) return;
            // Checks run in the order EMPTY, HIVAL, LOVAL, NULL and stop at the first special date
            // equal to Value, so if two states share a date the earlier one wins. With no match
            // the state stays NORMAL.
            if (hasSpecialValues(ObField.EMPTY) && (DateTime)getSpecialVal(ObField.EMPTY) == Value)
            {
                    setEmpty();
					FldState = ObField.EMPTY;
            }
            else if (hasSpecialValues(ObField.HIVAL) && (DateTime)getSpecialVal(ObField.HIVAL) == Value) 
						setHiVal();
            else if (hasSpecialValues(ObField.LOVAL) && (DateTime)getSpecialVal(ObField.LOVAL) == Value)
            {
                setLoVal();
            }
            else if (hasSpecialValues(ObField.NULL) && (DateTime)getSpecialVal(ObField.NULL) == Value)
                setNull();
		}
		public override bool isEmpty() {
            // The date is compared only in NORMAL state, against the special empty date when one
            // exists, else against the default from initFld; every other state except EMPTY
            // reports false.
            if (FldState == ObField.EMPTY)
				return true;
			else if (FldState != ObField.NORMAL) return false;
            else if (hasSpecialValues() && hasSpecialValues(ObField.EMPTY))
                return ((DateTime)getSpecialVal(ObField.EMPTY)) == Value;
            else
                return ((DateTime)m_defaultemptyVal) == Value;
		}
        public override void setEmpty()
        {
            // The state is left NORMAL, not EMPTY, because emptiness is carried by the date, which
            // isEmpty recognises; callers that need the EMPTY state set it afterwards.
            FldState = ObField.NORMAL;
            if (hasSpecialValues() && hasSpecialValues(ObField.EMPTY))
                Value = (DateTime)getSpecialVal(ObField.EMPTY);
            else
                Value = (DateTime)m_defaultemptyVal;
        }
		public override bool isAS400StateDefault(string in_, int state)
		{
			string w = string.Empty;
			// States 1, 2 and 4 compare in_ with DesignLength copies of Identity(0x00) turned into
			// text, and state 8 compares it with "99991231".
			switch (state)
			{
				case 1:
				case 2:
				case 4:
					sbyte[] buffer = new sbyte[DesignLength];
					for (int i = 0; i < buffer.Length; i++)
					{
						buffer[i] = (sbyte) ObField.Identity(0x00) ;
					}
					w = ObRun.ObUtils.ObSupportClass.ToString(buffer);
					break;
				case 8:
					w = AS400StateDefaultHigh;
					break;
			}
			if (w.Equals(in_))
				return true;
			else
				return false;
		}
		private static DateTime resetTime(DateTime val) {
			// Precision of date field that is stored in .NET db is not accurate in SQL Server.
			// Make assumption of zero time.
			return val.Date;
		}

        public override object getSpecialFieldValue(int state, ObMain.ObApplication app, string env)
        {
            EnvironmentSettings es = app.getEnvironmentSettings(env);
            int [] val;
            // Each state first uses this field's own value, then the environment's setting for
            // that state, then a fixed date. NULL falls back to the empty value before the
            // environment's DateEmptyValue. HIVAL's last resort is 9999-12-31 and the others' is
            // DateTime.MinValue. Any other state returns null, which callers that unbox to
            // DateTime cannot accept.
            switch (state)
            {
                case NULL:
                    if (m_nullVal != null)
                        return m_nullVal;
                    if (m_emptyVal != null)
                        return m_emptyVal;
                    val = new int[3];
                    if (StringtoIntArray(es.DateEmptyValue, ref val))
                        return new DateTime(val[0], val[1], val[2]);
                    else
                        return DateTime.MinValue;
                case EMPTY:
                    if (m_emptyVal != null)
                        return m_emptyVal;
                    val = new int[3];
                    if (StringtoIntArray(es.DateEmptyValue, ref val))
                        return new DateTime(val[0], val[1], val[2]);
                    else
                        return DateTime.MinValue;
                case LOVAL:
                    if (m_loVal != null)
                        return m_loVal;
                    val = new int[3];
                    if (StringtoIntArray(es.DateLowValue, ref val))
                        return new DateTime(val[0], val[1], val[2]);
                    else
                        return DateTime.MinValue;
                case HIVAL:
                    if (m_hiVal != null)
                        return m_hiVal;
                    val = new int[3];
                    if (StringtoIntArray(es.DateHighValue, ref val))
                        return new DateTime(val[0], val[1], val[2]);
                    else
                        return new DateTime(9999, 12, 31);
            }
            return null;
        }

        /// <summary>
        /// Serialization in both directions is left to the base ObField.
        /// </summary>
        ObDateFld(SerializationInfo info, StreamingContext context) : base(info, context)
    	{
    	}
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #region ICloneable Members
        override public Object Clone() { return null; }
        #endregion
        /// <summary>
        /// The method tries yyyy-MM-dd first, reading characters 0-3, 5-6 and 8-9 without checking
        /// the separators, then yyyyMMdd. For example, "99991231" fails the first layout because
        /// Substring(8, 2) runs past its end, then parses as 9999, 12, 31. A null string also
        /// returns false, since the exception is caught.
        /// </summary>
        public static bool StringtoIntArray(string strValue, ref int[] cal)
        {
            try
            {
                cal[0] = int.Parse(strValue.Substring(0, 4));
                cal[1] = int.Parse(strValue.Substring(5, 2));
                cal[2] = int.Parse(strValue.Substring(8, 2));
                return true;
            }
            catch
            {
                try
                {
                    cal[0] = int.Parse(strValue.Substring(0, 4));
                    cal[1] = int.Parse(strValue.Substring(4, 2));
                    cal[2] = int.Parse(strValue.Substring(6, 2));
                    return true;
                }
                catch
                {
                    // On failure cal may hold part of a parse, so the caller must not read it after
                    // a false return.
                    return false;
                }
            }
        }
		public void fromInt(int[] cal) {
			FldState = ObField.NORMAL;
			// All-zero parts give the empty value without setReadState. Parts that DateTime
			// rejects, such as day 31 in a 30-day month, also give the empty value but still go
			// through setReadState.
			if (cal[0] == 0 && cal[1] == 0 && cal[2] == 0) {
				setEmpty();
			} else
			{
				try {
					Value = new DateTime(cal[0], cal[1], cal[2], 0, 0, 0, 0);
				}
				catch (Exception) {
					setEmpty();
				}
				setReadState();
			}
		}

		private static long getDateTicksfromDateTime(DateTime dt)
		{
            // Rebuilding at midnight keeps only the calendar date, so two values on the same day
            // compare equal whatever their time.
            return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, 0).Ticks;
		}
	}
}
