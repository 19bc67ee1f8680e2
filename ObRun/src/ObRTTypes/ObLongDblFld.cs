namespace ObRun.ObRTTypes
{
	using System;
	using ObRun.ObMain;
	using ObRun.ObEnvironment;

	/// <summary> Long Double Field Class.</summary>
	[Serializable]
	public sealed class ObLongDblFld:ObField
	{
        /// <summary>
        /// Gets or sets the value of the ObLongDblFld object
        /// </summary>
		public double Value
		{
			get
			{
				return (double) Data;
			}
			
			set
			{
                this.Data = value;
            }
		}


        /// <summary>
        /// Gets the AS400 content default with non-null data
        /// </summary>
        override public sbyte[] AS400ContentDefault
		{
			get
			{
				// The returned array is exactly DesignLength long; only the first DesignLength
				// bytes of the numeric default are copied, so the helper must return at least that
				// many.
				int localDesignLength = this.DesignLength;
				sbyte[] tempByteArray;
				tempByteArray = getAS400ContentNumberDefault(localDesignLength, this.FldState);
				sbyte[] as400DefaultForNullNotAllow = new sbyte[localDesignLength];
				for (int i = 0; i < as400DefaultForNullNotAllow.Length; i++)
					as400DefaultForNullNotAllow[i] = tempByteArray[i];
				return as400DefaultForNullNotAllow;
			}
			
		}
		
		/// <summary> Long Double Field Constructor.</summary>
		public ObLongDblFld():base()
		{
			this.initFld();
			this.setEmpty();
		}

        /// <summary> Long Double Field Constructor.
        /// This constructor is used by all compiler generated objects.</summary>
        /// <param name="fldUsage">the usage of the field within the application (ex. output,dual)
        /// <param name="length">the design length of the object
        /// <param name="decimals">the design decimals of the object
        /// <param name="as400Type">the as400 type of the object (ex. L - logical field)
        /// <param name="implName">the implementation name of the object (ex. MAIN_var1)
        /// <param name="correlName">the correlated name of the object (ex. correlated to mages(ord).id)
		public ObLongDblFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName)
            : this(fldUsage, length, decimals, as400Type, implName, correlName, null)
		{
		}
        /// <summary> Long Double Field Constructor.
        /// This constructor is used by all compiler generated objects.</summary>
        /// <param name="fldUsage">the usage of the field within the application (ex. output,dual)
        /// <param name="length">the design length of the object
        /// <param name="decimals">the design decimals of the object
        /// <param name="as400Type">the as400 type of the object (ex. L - logical field)
        /// <param name="implName">the implementation name of the object (ex. MAIN_var1)
        /// <param name="correlName">the correlated name of the object (ex. correlated to mages(ord).id)
        /// <param name="obapp">the application
		public ObLongDblFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName, ObRun.ObMain.ObApplication obapp)
            : base()
		{
            // The application is stored first because the special-value parsing below logs through
            // M_ObApp when a value fails to parse.
            this.M_ObApp = obapp;
			// initFld must run before the design attributes are set, since it fixes the type,
			// group, character length and default empty value.
			this.initFld();
            this.FldUsage = fldUsage;
            this.DesignLength = length;
            this.DesignDecimals = decimals;
            this.AS400DataType = as400Type;
            this.ImplName = implName;
            this.CorrelatedName = correlName;
            this.setEmpty();		
		}
		
		
		/// <summary> Long Double Field Constructor.</summary>
		/// <param name="dblValue">value to be set the long double field to</param>
		public ObLongDblFld(double dblValue):base()
		{
			this.initFld();
			this.Value = dblValue;
		}
		
		/// <summary> Long Double Field Constructor.</summary>
		/// <param name="dblValue">value to be set the long double field to</param>
		/// <param name="state">state of the object</param>
		public ObLongDblFld(double dblValue, int state):base()
		{
			this.initFld();
			this.Value = dblValue;
			this.FldState = state;
		}
		
		/// <summary> Long Double Field Constructor.</summary>
		/// <param name="strValue">value to be set the long double field to</param>
		public ObLongDblFld(string strValue):base()
		{
			this.initFld();
			this.Value = System.Double.Parse(strValue);
		}
		
		
		/// <summary> LongDouble Field Constructor.
		///  This constructor is used by all compiler generated objects.</summary>
		/// <param name="fldUsage">the usage of the field within the application (ex. output,dual)
		/// <param name="length">the design length of the object
		/// <param name="decimals">the design decimals of the object
		/// <param name="as400Type">the as400 type of the object (ex. L - logical field)
		/// <param name="implName">the implementation name of the object (ex. MAIN_var1)
		/// <param name="existMask">the special value existence mask of the object
		/// <param name="emptyVal">the empty special value of the object
		/// <param name="nullVal">the null special value of the object
		/// <param name="loVal">the low special value of the object
		/// <param name="hiVal">the high special value of the object
		/// <param name="lpMask">the value possiblity mask of the object
		public ObLongDblFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, int existMask, 
                string emptyVal, string nullVal, string loVal, string hiVal, int lpMask, string correlName)
            : this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, null)
		{
		}

        /// <summary> LongDouble Field Constructor.
        ///  This constructor is used by all compiler generated objects.</summary>
        /// <param name="fldUsage">the usage of the field within the application (ex. output,dual)
        /// <param name="length">the design length of the object
        /// <param name="decimals">the design decimals of the object
        /// <param name="as400Type">the as400 type of the object (ex. L - logical field)
        /// <param name="implName">the implementation name of the object (ex. MAIN_var1)
        /// <param name="existMask">the special value existence mask of the object
        /// <param name="emptyVal">the empty special value of the object
        /// <param name="nullVal">the null special value of the object
        /// <param name="loVal">the low special value of the object
        /// <param name="hiVal">the high special value of the object
        /// <param name="lpMask">the value possiblity mask of the object
        /// <param name="obapp">the application
        public ObLongDblFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, int existMask,
                string emptyVal, string nullVal, string loVal, string hiVal, int lpMask, string correlName, ObRun.ObMain.ObApplication obapp)
            : base()
		{
            this.M_ObApp = obapp;
			double emptyValD = 0;
			double nullValD = 0;
			double loValD = 0;
			double hiValD = 0;
			this.initFld();
            this.FldUsage = fldUsage;
            this.DesignLength = length;
            this.DesignDecimals = decimals;
            this.AS400DataType = as400Type;
            this.ImplName = implName;
            this.CorrelatedName = correlName;
            // Each bit of lpMask enables one special value: 1 null, 2 low, 4 empty, 8 high. A
            // value whose bit is clear stays 0.
            if ((lpMask & ObField.EMPTY) > 0)
			{
				try
				{
					// A string that fails to parse is logged and leaves the value at 0 instead of
					// failing construction.
					emptyValD = System.Double.Parse(emptyVal);
				}
				catch(System.Exception e)
				{
					if (M_ObApp != null)
					{
						M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_EmptyValueFor"), "long double");
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			if ((lpMask & ObField.NULL) > 0)
			{
				try
				{
					nullValD = System.Double.Parse(nullVal);
				}
				catch(System.Exception e)
				{
					if (M_ObApp != null)
					{
						M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_NullValueFor"), "long double");
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			if ((lpMask & ObField.HIVAL) > 0)
			{
				try
				{
					hiValD = System.Double.Parse(hiVal);
				}
				catch(System.Exception e)
				{
					if (M_ObApp != null)
					{
						M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_HighValueFor"), "long double");
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			if ((lpMask & ObField.LOVAL) > 0)
			{
				try
				{
					loValD = System.Double.Parse(loVal);
				}
				catch(System.Exception e)
				{
					if (M_ObApp != null)
					{
						M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_LowValueFor"), "long double");
						M_ObApp.WriteStackTracex(e);
					}
				}
			}
			
            // The parsed values are passed in the order empty, null, high, low, which differs from
            // the order they are parsed above.
            setSpecialVal((short)existMask, (short)lpMask, emptyValD, nullValD, hiValD, loValD);
			// setEmpty runs after setSpecialVal so that a configured empty special value is used
			// as the starting value.
			this.setEmpty();
		}
		
		/// <summary> Initializes the long double field object's
		/// control parameters. This method should be called
		/// before any other setup.</summary>
		protected override void  initFld()
		{
			this.FldType = ObField.ObLongDbl;
			this.FldGroup = ObField.NumericGroup;
			// Twenty characters is the limit ToString uses to truncate text, keeping at most
			// CLength - 1 characters.
			this.CLength = 20;
			this.m_defaultemptyVal = (System.Double) (double) 0;
			this.DataType = m_defaultemptyVal.GetType();
		}
		/// <summary>
		/// Parses text into the value and then maps it to a special state if it matches one; text
		/// that does not parse becomes 0.
		/// </summary>
		public override void  fromString(string strValue)
		{
			this.FldState = ObField.NORMAL;
			try
			{
				this.Value = System.Double.Parse(strValue);
			}
			catch
			{
				// After the fallback to 0, setReadState may still mark the field empty when the
				// empty special value is 0.
				this.Value = 0;
			}
			this.setReadState();
		}
		
		public override void set_Renamed(ObField value)
		{
			// A source that carries a state passes only the state; the numeric Data is left as it
			// was.
			if (value.hasState())
				this.FldState = value.FldState;
			else
			{
				if (value.FldType == ObLongDbl)
					this.Value = ((ObLongDblFld) value).Value;
				else
					this.Value = value.toObLongDblFld().Value;
				this.FldState = ObField.NORMAL;
			}
		}
		
		public override ObField modulus(ObField value)
		{
			if (value.FldType == ObLongDbl)
				return new ObLongDblFld(this.Value % ((ObLongDblFld) value).Value);
			else
				return new ObLongDblFld(this.Value % value.toObLongDblFld().Value);
		}
		
		/// <summary>
		/// Goes through fixed-decimal arithmetic so the result follows the requested length and
		/// decimals instead of double remainder.
		/// </summary>
		public override ObField modulus(ObField value, int length, int declength)
		{
            return new ObFixedDecFld(this.ToString(), DesignLength, DesignDecimals).modulusx(value
                , length, declength);
		}
		
		/// <summary>
		/// Add, subtract and multiply use the decimal text of this value, so the result type comes
		/// from ObFixedDecFld.
		/// </summary>
		public override ObField add(ObField value)
		{
            return new ObFixedDecFld(this.ToString()).add(value);
		}
		
		public override ObField subtract(ObField value)
		{
            return new ObFixedDecFld(this.ToString()).subtract(value);
		}
		
		public override ObField divide(ObField value)
		{
			// The default result precision is a length of 28 with 27 decimals.
			return divide(value, 28, 27);
		}
		
		public override ObField divide(ObField value, int length, int declength)
		{
            return new ObFixedDecFld(this.ToString(), DesignLength, DesignDecimals).dividex(value, length
                , declength);
		}
		
		public override ObField multiply(ObField value)
		{
            return new ObFixedDecFld(this.ToString()).multiply(value);
		}
		
		public override bool isEqual(ObField value)
		{
			// Two fields with states compare by state alone. When only one has a state, the raw
			// values are compared.
			if (this.hasState() && value.hasState())
			{
				if (this.FldState == value.FldState)
					return true;
				else
					return false;
			}
			else if (value.FldType == ObLongDbl)
				return ((ObLongDblFld) value).Value == this.Value;
			else
				return value.toObLongDblFld().Value == this.Value;
		}

		public override bool isNotEqual(ObField value)
		{
			// As in isEqual, the states alone are compared only when both sides have one.
			if (this.hasState() && value.hasState())
			{
				if (this.FldState != value.FldState)
					return true;
				else
					return false;
			}
			else if (value.FldType == ObLongDbl)
				return !(((ObLongDblFld) value).Value == this.Value);
			else
				return !(value.toObLongDblFld().Value == this.Value);
		}
		
		/// <summary>
		/// Ordering comparisons ignore special states and use only the raw double values.
		/// </summary>
		public override bool isGreaterThan(ObField value)
		{
			if (value.FldType == ObLongDbl)
				return this.Value > ((ObLongDblFld) value).Value;
			else
				return this.Value > value.toObLongDblFld().Value;
		}
		
		public override bool isLessThan(ObField value)
		{
			if (value.FldType == ObLongDbl)
				return this.Value < ((ObLongDblFld) value).Value;
			else
				return this.Value < value.toObLongDblFld().Value;
		}
		
		public override bool isGreaterThanOrEqual(ObField value)
		{
			if (value.FldType == ObLongDbl)
				return this.Value >= ((ObLongDblFld) value).Value;
			else
				return this.Value >= value.toObLongDblFld().Value;
		}
		
		public override bool isLessThanOrEqual(ObField value)
		{
			if (value.FldType == ObLongDbl)
				return this.Value <= ((ObLongDblFld) value).Value;
			else
				return this.Value <= value.toObLongDblFld().Value;
		}
		
		/// <summary> Converts the longdouble field value to a string</summary>
		/// <returns> The String representation of the longdouble field
		/// </returns>
		public override System.String ToString()
		{
			// A special state is written into the content first so the text shows the special
			// value and not stale data.
			if (this.hasState() && this.hasSpecialValues())
				convertStateToContent();

            // "G17" keeps enough digits to round-trip a double; scientific notation is then
            // expanded to plain digits.
            String strValue = ObRun.ObUtils.ObSupportClass.convertScientificNotationToString(((double)Data).ToString("G17"));
			
			// With no design decimals the fraction is cut off, not rounded; for example "12.9"
			// becomes "12".
			if(DesignDecimals == 0){
				int index = strValue.IndexOf(NumDecimalSeparator);
				if(index != -1){
					strValue = strValue.Substring(0, index);
				}
			}
			
			// For example, with CLength 20 a 25-character string keeps only its first 19
			// characters.
			if (strValue.Length > CLength - 1 && CLength > 0)
				strValue = strValue.Substring(0, CLength - 1);
			return strValue;
		}
		

        public override void assign(ObField field)
		{
			// A source state is copied only when this field's exist mask allows it; other states
			// fall through to a numeric copy.
			if ((field.hasState()) && ((m_existMask & field.FldState) > 0))
			{
				if (field.FldState == EMPTY)
				{
					setEmpty();
					this.FldState = EMPTY;
				}
				else
				{
					this.FldState = field.FldState;
					this.Data = getSpecialFieldValue(this.FldState, null, null);
				}
			}
			else
			{
				this.FldState = ObField.NORMAL;
				if (field.FldType == ObLongDbl)
					this.Value = ((ObLongDblFld) field).Value;
				else
					castFrom(field);
                //truncate decimals before assignment to ensure that a 
                //field does not end up with more than Design Decimals
                decimal temp = Decimal.Parse(this.Value.ToString(), System.Globalization.NumberStyles.Any);
                // rndBase is 10 to the power DesignDecimals; for example 2 decimals gives 100, so
                // 3.14159 becomes 314.159, then 314, then 3.14.
                decimal rndBase = 1;
                for (int d = 1; d <= DesignDecimals; d++)
                    rndBase *= 10;
                temp = temp * rndBase;
                // Truncate drops toward zero, so -3.149 with 2 decimals becomes -3.14.
                temp = Decimal.Truncate(temp);
                temp = temp / rndBase;
                this.Value = (System.Double)temp;
			}
		}

        /// <summary>
        /// Same as assign, but the value is rounded half away from zero instead of truncated; for
        /// example 2.345 with 2 decimals gives 2.35.
        /// </summary>
        public override void round(ObField field)
        {
            if ((field.hasState()) && ((m_existMask & field.FldState) > 0))
            {
                if (field.FldState == EMPTY)
                {
                    setEmpty();
                    this.FldState = EMPTY;
                }
                else
                {
                    this.FldState = field.FldState;
                    this.Data = getSpecialFieldValue(this.FldState, null, null);
                }
            }
            else
            {
                this.FldState = ObField.NORMAL;
                if (field.FldType == ObLongDbl)
                    this.Value = ((ObLongDblFld)field).Value;
                else
                    castFrom(field);
                // Decimal parsing of the double text avoids binary rounding errors at the
                // midpoint.
                decimal temp = Decimal.Parse(this.Value.ToString(), System.Globalization.NumberStyles.Any);
                this.Value = (System.Double)Decimal.Round(temp, DesignDecimals, MidpointRounding.AwayFromZero);
            }
        }
		
		/// <summary>
		/// Numeric sources are converted directly. Otherwise the field's own conversion is tried,
		/// then its text without separators. If all fail the field becomes empty.
		/// </summary>
		public override void castFrom(ObField field)
		{
			try{
				if(field.FldGroup == NumericGroup)
					this.Value = System.Convert.ToDouble(field.Data);
				else
					this.Value = field.toObLongDblFld().Value;
			}catch{
				try{
					this.Value = System.Double.Parse(field.toStringWithoutSeparators());
				}catch{
					setEmpty();
				}
			}
			this.FldState = ObField.NORMAL;
		}

		public override bool isEmpty()
		{
			// An explicit state takes precedence; with no state, emptiness means equal to the
			// special or default empty value.
			if (this.FldState == EMPTY)
				return true;
			else if (this.FldState != NORMAL)
				return false;
			else if (hasSpecialValues() && hasSpecialValues(ObField.EMPTY))
				return this.Value == (double) getSpecialVal(EMPTY);
			else
				return this.Value == (double) m_defaultemptyVal;
		}

        /// <summary>
        /// Maps a raw value back to a state, checking empty, high, low, then null, so the first
        /// match wins when values coincide.
        /// </summary>
        protected internal override void setReadState()
		{
			this.FldState = ObField.NORMAL;
			if (!hasSpecialValues())
				return ;
			if (hasSpecialValues(ObField.EMPTY) && (double) getSpecialVal(EMPTY) == this.Value)
			{
                setEmpty();
				this.FldState = EMPTY;
			}
			else if (hasSpecialValues(ObField.HIVAL) && (double) getSpecialVal(HIVAL) == this.Value)
				setHiVal();
			else if (hasSpecialValues(ObField.LOVAL) && (double) getSpecialVal(LOVAL) == this.Value)
				setLoVal();
			else if (hasSpecialValues(ObField.NULL) && (double) getSpecialVal(NULL) == this.Value)
				setNull();
		}

        /// <summary>
        /// Clears any state and loads the empty value; callers that need the empty state set it
        /// afterwards.
        /// </summary>
        public override void setEmpty()
		{
			this.FldState = ObField.NORMAL;
			if (hasSpecialValues() && hasSpecialValues(EMPTY))
				this.Value = (double)getSpecialVal(EMPTY);
			else
				this.Value = (double)m_defaultemptyVal;
		}
		
		/// <summary>
		/// Unset null and empty values default to 0. Unset low and high values are built as the
		/// smallest and largest number fitting the design length and decimals. Unknown states
		/// return null.
		/// </summary>
		public override object getSpecialFieldValue(int state, ObRun.ObMain.ObApplication app, String env)
		{
			switch (state)
			{
				case ObField.NULL: 
					if (m_nullVal != null)
						return m_nullVal;
					else
						return 0.0d;
				
				case ObField.EMPTY: 
					if (m_emptyVal != null)
						return m_emptyVal;
					else
						return 0.0d;
				
				case ObField.LOVAL: 
					if (m_loVal != null)
						return m_loVal;
					else
						return (System.Double.Parse(createNumericString((DesignLength - DesignDecimals), DesignDecimals, true)));
				
				case ObField.HIVAL: 
					if (m_hiVal != null)
						return m_hiVal;
					else
						return (System.Double.Parse(createNumericString((DesignLength - DesignDecimals), DesignDecimals, false)));
				
				default: 
					break;
				
			}
			return null;
		}
		
		private ObLongDblFld(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context)
		{
		}
		public override void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			base.GetObjectData(info, context);
		}
		public override object Clone()
		{
			return null;
		}
	}
}
