using System;
using System.Globalization;
using System.Runtime.Serialization;
using ObRun.ObMain;
using ObRun.ObUtils;
using ObRun.ObEnvironment;

namespace ObRun.ObRTTypes
{
    /// <summary>Integer numeric field.</summary>
    [Serializable]
    public sealed class ObIntFld : ObField
    {
        /// <summary>
        /// Data must hold a boxed int, or the getter throws InvalidCastException.
        /// </summary>
        public int Value
        {
            get
            {
                return (int)this.Data;
            }
            set
            {
                this.Data = value;
            }
        }
        /// <summary>
        /// Copies the first DesignLength bytes of the numeric default so the result is exactly
        /// DesignLength long. The source must hold at least that many bytes.
        /// </summary>
        public override sbyte[] AS400ContentDefault
        {
            get
            {
                int l = this.DesignLength;
                sbyte[] mbfield = getAS400ContentNumberDefault(l, this.FldState);
                sbyte[] mbfield2 = new sbyte[l];
                for (int i = 0; i < mbfield2.Length; i++)
                    mbfield2[i] = mbfield[i];
                return mbfield2;
            }
        }
        ////////////////
        //Constructors//
        ////////////////
        /// <summary>Construct an empty field.</summary>
        public ObIntFld()
        {
            initFld();
            setEmpty();
        }

        /// <summary>Constructs an empty field with the given data type attributes and empty value.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="length">length of field as sent to database or flat file.</param>
        /// <param name="decimals">Number of decimals.</param>
        /// <param name="as400Type">AS400 Datatype given default length and number of decimals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        /// <param name="correlName">The title of this field.  Used in dropdowns, titles, etc.</param>
        public ObIntFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, String correlName)
            : this(fldUsage, length, decimals, as400Type, implName, correlName, null)
        {
        }

        /// <summary>Constructs an empty field with the given data type attributes and empty value.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="length">length of field as sent to database or flat file.</param>
        /// <param name="decimals">Number of decimals.</param>
        /// <param name="as400Type">AS400 Datatype given default length and number of decimals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        /// <param name="correlName">The title of this field.  Used in dropdowns, titles, etc.</param>
        public ObIntFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, String correlName, ObApplication obapp)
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

        /// <summary>Constructs a field with the given integer value.</summary>
        /// <param name="nValue">Initial value to assign to this field.</param>
        public ObIntFld(int nValue)
        {
            initFld();
            Value = nValue;
        }

        /// <summary>Constructs a field with the given integer value and state.</summary>
        /// <param name="nValue">Initial value to assign to this field.</param>
        /// <param name="state">Initial state of this field.</param>
        public ObIntFld(int nValue, int state)
        {
            initFld();
            Value = nValue;
            FldState = state;
        }

        /// <summary>Constructs a field from the given string interpreting it as
        /// containing an integer value.</summary>
        /// <param name="strValue">Initial value to assign to this field.</param>
        public ObIntFld(String strValue)
        {
            initFld();
            fromString(strValue);
        }

        /// <summary>Constructs a field with the given data type attributes and empty value.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="length">length of field as sent to database or flat file.</param>
        /// <param name="decimals">Number of decimals.</param>
        /// <param name="as400Type">AS400 Datatype given default length and number of decimals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        /// <param name="existMask">The masked value of which state values exist.</param>
        /// <param name="emptyVal">The value 'empty' for this type.</param>
        /// <param name="nullVal">The value 'null' for this type.</param>
        /// <param name="loVal">The value 'lo' for this type.</param>
        /// <param name="hiVal">The value 'hi' for this type.</param>
        /// <param name="lpMask">The masked value of which state values are special.</param>
        /// <param name="correlName">The title of this field.  Used in dropdowns, titles, etc.</param>
        public ObIntFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName,
                        int existMask, String emptyVal, String nullVal,
                        String loVal, String hiVal, int lpMask, String correlName)
            : this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, null)
        {
        }

        /// <summary>Constructs a field with the given data type attributes and empty value.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="length">length of field as sent to database or flat file.</param>
        /// <param name="decimals">Number of decimals.</param>
        /// <param name="as400Type">AS400 Datatype given default length and number of decimals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        /// <param name="existMask">The masked value of which state values exist.</param>
        /// <param name="emptyVal">The value 'empty' for this type.</param>
        /// <param name="nullVal">The value 'null' for this type.</param>
        /// <param name="loVal">The value 'lo' for this type.</param>
        /// <param name="hiVal">The value 'hi' for this type.</param>
        /// <param name="lpMask">The masked value of which state values are special.</param>
        /// <param name="correlName">The title of this field.  Used in dropdowns, titles, etc.</param>
        /// <param name="obapp">The reference of application object.</param>
        public ObIntFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName,
                        int existMask, String emptyVal, String nullVal,
                        String loVal, String hiVal, int lpMask, String correlName, ObApplication obapp)
        {
            M_ObApp = obapp;

            initFld();

            FldUsage = fldUsage;
            DesignLength = length;
            DesignDecimals = decimals;
            AS400DataType = as400Type;
            ImplName = implName;
            CorrelatedName = correlName;

            // Each special value stays 0 when its lpMask bit is clear or its text fails to parse.
            // The bits are 1 null, 2 low, 4 empty and 8 high. Failures are logged through M_ObApp
            // and construction continues, so M_ObApp must be set whenever a value can fail.
            int e = 0;
            int l = 0;
            int h = 0;
            int lo = 0;
            if ((lpMask & ObField.EMPTY) > 0)
            {
                try
                {
                    e = Int32.Parse(emptyVal);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_EmptyValueFor"), "integer");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }

            if ((lpMask & ObField.NULL) > 0)
            {
                try
                {
                    l = Int32.Parse(nullVal);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_NullValueFor"), "integer");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }

            if ((lpMask & ObField.HIVAL) > 0)
            {
                try
                {
                    h = Int32.Parse(hiVal);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_HighValueFor"), "integer");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }

            if ((lpMask & ObField.LOVAL) > 0)
            {
                try
                {
                    lo = Int32.Parse(loVal);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_LowValueFor"), "integer");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }
            setSpecialVal((short)existMask, (short)lpMask, e, l, h, lo);

            // This runs after setSpecialVal so the field starts at the configured empty value
            // instead of 0.
            setEmpty();
        }

        /////////////////////
        //Default Overrides//
        /////////////////////

        /// <summary>Provide default value to this class.</summary>
        protected override void initFld()
        {
            // FldType 2 is the value the (ObIntFld) casts in this class test for. FldGroup 1,
            // shared with ObFixedDecFld, lets castFrom read Data as a number.
            FldType = ObField.ObInt;
            FldGroup = 1;
            CLength = 7;
            m_defaultemptyVal = 0;
            DataType = m_defaultemptyVal.GetType();
        }

        public override void fromString(String strValue)
        {
            // NumberStyles.Any uses the current culture and accepts separators, currency symbols
            // and parentheses. A nonzero fraction such as "12.5", a number out of range, or null
            // text all give 0. setReadState then maps a value that equals a special value onto
            // that state.
            FldState = ObField.NORMAL;
            try
            {
                Value = System.Int32.Parse(strValue, NumberStyles.Any);
            }
            catch
            {
                Value = 0;
            }
            setReadState();
        }

        public override void set_Renamed(ObField value)
        {
            // Copying a state leaves Value as it was. Only a plain source replaces Value,
            // converted through toObIntFld when needed.
            if (value.hasState())
            {
                FldState = value.FldState;
            }
            else
            {
                ObIntFld mbFld1 = null;

                if (value.FldType == ObField.ObInt)
                    mbFld1 = (ObIntFld)value;
                else
                    mbFld1 = value.toObIntFld();
                Value = mbFld1.Value;
                FldState = ObField.NORMAL;
            }
        }

        /// <summary>
        /// The arithmetic goes through an ObFixedDecFld built from ToString. The result is
        /// therefore a fixed decimal field, a large sum does not wrap around the way an int would,
        /// and a special state is first turned into its content.
        /// </summary>
        public override ObField add(ObField value)
        {
            ObFixedDecFld fdField = new ObFixedDecFld(this.ToString());
            return fdField.add(value);
        }

        /// <summary>
        /// The remainder takes the sign of the dividend, so -7 % 3 gives -1. A zero divisor throws
        /// DivideByZeroException.
        /// </summary>
        public override ObField modulus(ObField value)
        {
            if (value.FldType == ObField.ObInt)
                return new ObIntFld(Value % ((ObIntFld)value).Value);
            else
                return new ObIntFld(Value % value.toObIntFld().Value);
        }

        public override ObField modulus(ObField value, int length, int declength)
        {
            ObFixedDecFld fdField = new ObFixedDecFld(this.ToString(), this.DesignLength, this.DesignDecimals);
            return fdField.modulusx(value, length, declength);
        }

        public override ObField subtract(ObField value)
        {
            ObFixedDecFld fdField = new ObFixedDecFld(this.ToString());
            return fdField.subtract(value);
        }

        public override ObField divide(ObField value)
        {
            // Without explicit sizes the quotient gets 28 digits, 27 of them decimals.
            return divide(value, 28, 27);
        }

        public override ObField divide(ObField value, int length, int declength)
        {
            ObFixedDecFld fdField = new ObFixedDecFld(this.ToString(), this.DesignLength, this.DesignDecimals);
            return fdField.dividex(value, length, declength);
        }

        public override ObField multiply(ObField value)
        {
            ObFixedDecFld fdField = new ObFixedDecFld(this.ToString());
            return fdField.multiply(value);
        }

        /// <summary>
        /// When both sides carry a state, they are equal exactly when the states match, and values
        /// are ignored. If only one side has a state, the values are compared.
        /// </summary>
        public override bool isEqual(ObField value)
        {
            if (hasState() && value.hasState())
            {
                if (FldState == value.FldState) // Patch for SYS_HIGH_VALUES SYS_LOW_VALUES when copying table data, 12/19/2011
                    return true;
                return false;
            }

            else if (value.FldType == ObField.ObInt)
                return (((ObIntFld)value).Value == Value);
            else
                return (value.toObIntFld().Value == Value);
        }

        public override bool isNotEqual(ObField value)
        {
            // Only when both sides carry a state are the states compared; otherwise the values
            // are compared, matching isEqual.
            if (hasState() && value.hasState())
            {
                if (FldState != value.FldState) // Patch for SYS_HIGH_VALUES SYS_LOW_VALUES when copying table data, 12/19/2011
                    return true;
                return false;
            }
            else if (value.FldType == ObField.ObInt)
                return (((ObIntFld)value).Value != Value);
            else
                return (value.toObIntFld().Value != Value);
        }

        /// <summary>
        /// Ordering comparisons look only at Value and ignore any state.
        /// </summary>
        public override bool isGreaterThan(ObField value)
        {
            if (value.FldType == ObField.ObInt)
                return (Value > ((ObIntFld)value).Value);
            else
                return (Value > value.toObIntFld().Value);
        }

        public override bool isLessThan(ObField value)
        {
            if (value.FldType == ObField.ObInt)
                return (Value < ((ObIntFld)value).Value);
            else
                return (Value < value.toObIntFld().Value);
        }

        public override bool isGreaterThanOrEqual(ObField value)
        {
            if (value.FldType == ObField.ObInt)
                return (Value >= ((ObIntFld)value).Value);
            else
                return (Value >= value.toObIntFld().Value);
        }

        public override bool isLessThanOrEqual(ObField value)
        {
            if (value.FldType == ObField.ObInt)
                return (Value <= ((ObIntFld)value).Value);
            else
                return (Value <= value.toObIntFld().Value);
        }

        public override String ToString()
        {
            // Formatting a stated field that has special values first rewrites Value with the
            // state's content, so ToString can change Value.
            if (hasState() && hasSpecialValues())
                convertStateToContent();
            return Value.ToString("G");
        }

        public override void assign(ObField field)
        {
            // A special state is taken only when its bit is in m_existMask; otherwise the state is
            // cleared and the value is copied or cast.
            if (field.hasState() && ((m_existMask & field.FldState) > 0))
            {
                if (field.FldState == 4)
                {
                    setEmpty();
                    FldState = 4;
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
                if (field.FldType != ObField.ObInt)
                    castFrom(field);
                else
                    Value = ((ObIntFld)field).Value;
            }
        }

        /// <summary>
        /// Numbers in FldGroup 1 are truncated toward zero, so 12.9 gives 12 and -12.9 gives -12. A
        /// value outside Int32 range makes Convert.ToInt32 throw, which falls back to parsing the
        /// field's text, and if that also fails the field is set empty. FldState is cleared on
        /// every path, so even the empty fallback leaves state 0.
        /// </summary>
        public override void castFrom(ObField field)
        {
            try
            {
                if (field.FldGroup == 1)
                {
                    Value = System.Convert.ToInt32(Decimal.Truncate(System.Convert.ToDecimal((ValueType)field.Data)));
                }
                else
                    Value = field.toObIntFld().Value;
            }
            catch
            {
                try
                {
                    Value = int.Parse(field.toStringWithoutSeparators(), NumberStyles.Any);
                }
                catch
                {
                    setEmpty();
                }
            }
            FldState = ObField.NORMAL;
        }

        /// <summary>
        /// State 4 is always empty and any other state never is. With state 0 the value is compared
        /// with the configured empty value, or with 0.
        /// </summary>
        public override bool isEmpty()
        {
            if (FldState == 4)
                return true;
            else if (FldState != ObField.NORMAL)
                return false;

            else if (hasSpecialValues() && hasSpecialValues(4))
                return Value == (int)getSpecialVal(4);

            return Value == (int)m_defaultemptyVal;
        }

        //
        // Sets the read state of this field based upon its value
        // 
        internal protected override void setReadState()
        {
            FldState = ObField.NORMAL;
            if (!hasSpecialValues())
                return;
            if (hasSpecialValues(4) && (int)getSpecialVal(4) == Value)
            {
                // setEmpty resets FldState to 0, so state 4 has to be set after it.
                setEmpty();
                FldState = 4;
            }
            else if (hasSpecialValues(8) && (int)getSpecialVal(8) == Value)
                setHiVal();
            else if (hasSpecialValues(2) && (int)getSpecialVal(2) == Value)
                setLoVal();
            else if (hasSpecialValues(1) && (int)getSpecialVal(1) == Value)
                setNull();
        }

        public override void setEmpty()
        {
            FldState = ObField.NORMAL;
            if (hasSpecialValues() && hasSpecialValues(4))
                Value = (int)getSpecialVal(4);
            else
                Value = (int)m_defaultemptyVal;
        }

        /// <summary>
        /// The default low and high values are DesignLength nines, so DesignLength 3 gives -999 and
        /// 999. A length of 0 or above 9 gives int.MinValue or int.MaxValue. An unknown state
        /// returns null.
        /// </summary>
        public override Object getSpecialFieldValue(int state, ObApplication app, String env)
        {
            switch (state)
            {
                case 1:
                    if (m_nullVal != null)
                        return m_nullVal;
                    return 0;
                case 4:
                    if (m_emptyVal != null)
                        return m_emptyVal;
                    return 0;
                case 0x2:
                    if (m_loVal != null)
                        return m_loVal;
                    switch (DesignLength)
                    {
                        case 1: return -9;
                        case 2: return -99;
                        case 3: return -999;
                        case 4: return -9999;
                        case 5: return -99999;
                        case 6: return -999999;
                        case 7: return -9999999;
                        case 8: return -99999999;
                        case 9: return -999999999;
                        default: return int.MinValue;
                    }
                case 0x8:
                    if (m_hiVal != null)
                        return m_hiVal;
                    switch (DesignLength)
                    {
                        case 1: return 9;
                        case 2: return 99;
                        case 3: return 999;
                        case 4: return 9999;
                        case 5: return 99999;
                        case 6: return 999999;
                        case 7: return 9999999;
                        case 8: return 99999999;
                        case 9: return 999999999;
                        default: return int.MaxValue;
                    }
            }
            return null;
        }


        ////////////////////////////
        //Serialization Interfaces//
        ////////////////////////////

        #region"serialization constructors and methods"
        private ObIntFld(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        /// <summary>
        /// Nothing of its own is stored; all field data goes through the base class.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion

        public override Object Clone()
        {
            return null;
        }
    }
}
