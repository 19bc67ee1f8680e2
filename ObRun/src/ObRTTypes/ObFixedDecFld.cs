using System;
using System.Globalization;
using System.Runtime.Serialization;
using ObRun.ObMain;
using ObRun.ObUtils;
using ObRun.ObEnvironment;

namespace ObRun.ObRTTypes
{
    /// <summary>Fixed decimal numeric field.</summary>
    [Serializable]
    public sealed class ObFixedDecFld : ObField
    {
        /// <summary>
        /// "E" marks scientific notation in fromString, and "0" is the fallback text parsed when a
        /// value cannot be read.
        /// </summary>
        [NonSerialized]
        public static readonly String ObFixedDecFld_E = String.Intern("E");
        [NonSerialized]
        public static readonly String ObFixedDecFld_0 = String.Intern("0");

        /// <summary>
        /// Data must hold a boxed decimal, or the getter throws InvalidCastException.
        /// </summary>
        public decimal Value
        {
            get
            {
                return (decimal)this.Data;
            }
            set
            {
                this.Data = value;
            }
        }
        /// <summary>
        /// The conversion to double can lose precision. dividex uses it only to test for zero.
        /// </summary>
        public double Primitive
        {
            get
            {
                return Decimal.ToDouble(Value);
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
                for (int l2 = 0; l2 < mbfield2.Length; l2++)
                    mbfield2[l2] = mbfield[l2];
                return mbfield2;
            }
        }

        ////////////////
        //Constructors//
        ////////////////
        /// <summary>Construct an empty field.</summary>
        public ObFixedDecFld()
        {
            initFld();
            setEmpty();
        }

        /// <summary>Constructs a field from the given decimal value.</summary>
        /// <param name="decValue">Initial decimal value</param>
        public ObFixedDecFld(decimal decValue)
        {
            initFld();
            Value = decValue;
            // With 27 decimals, ToString does not round away digits of an arithmetic result.
            // DesignLength is not set here.
            DesignDecimals = 27;
        }

        /// <summary>Constructs a field from the given decimal value.</summary>
        /// <param name="decValue">Initial decimal value</param>
        /// <param name="length">Total length of the field as set by the designer.</param>
        /// <param name="declength">Number of faction digits a field that is the result of a divide should round to.</param>
        private ObFixedDecFld(decimal decValue, int length, int declength)
        {
            initFld();
            decimal intPart = Decimal.Truncate(decValue);
            decValue = MoveDecimalPointRight(decValue - intPart, declength + 1);
            decValue = Decimal.Truncate(decValue);
            Value = intPart + MoveDecimalPointLeft(decValue, declength + 1);
            DesignLength = length;
            DesignDecimals = declength;
            CLength = DesignLength + 2;
        }

        /// <summary>Constructs a field from the given decimal value.</summary>
        /// <param name="strValue">Initial decimal value</param>
        public ObFixedDecFld(String strValue)
        {
            initFld();
            fromString(strValue);
            setLengthFieldFromValue();
            Value = Decimal.Round(Value, DesignDecimals);
        }

        /// <summary>Constructs an empty field.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        public ObFixedDecFld(sbyte fldUsage, String implName)
        {
            initFld();
            FldUsage = fldUsage;
            ImplName = implName;
            setEmpty();
        }

        /// <summary>Constructs an empty field.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="length">Total length of the field as set by the designer.</param>
        /// <param name="declength">Number of digits after the decimal separator.</param>
        public ObFixedDecFld(sbyte fldUsage, int length, int declength)
        {
            initFld();
            DesignLength = length;
            DesignDecimals = declength;
            FldUsage = fldUsage;
            CLength = DesignLength + 2;
            setEmpty();
        }

        /// <summary>Constructs an empty field with the given data type attributes.</summary>
        /// <param name="length">Total length of the field as set by the designer.</param>
        /// <param name="declength">Number of digits after the decimal separator.</param>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="as400Type">AS400 Datatype given default length and number of decimals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        /// <param name="correlName">The title of this field.  Used in dropdowns, titles, etc.</param>
        public ObFixedDecFld(sbyte fldUsage, int length, int declength, char as400Type, String implName, String correlName)
            : this(fldUsage, length, declength, as400Type, implName, correlName, null)
        {
        }

        /// <summary>Constructs an empty field with the given data type attributes.</summary>
        /// <param name="length">Total length of the field as set by the designer.</param>
        /// <param name="declength">Number of digits after the decimal separator.</param>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="as400Type">AS400 Datatype given default length and number of decimals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        /// <param name="correlName">The title of this field.  Used in dropdowns, titles, etc.</param>
        /// <param name="obapp">The reference of application object.</param>
        public ObFixedDecFld(sbyte fldUsage, int length, int declength, char as400Type, String implName, String correlName, ObApplication obapp)
        {
            M_ObApp = obapp;

            initFld();
            DesignLength = length;
            DesignDecimals = declength;
            FldUsage = fldUsage;
            CLength = DesignLength + 2;
            AS400DataType = as400Type;
            ImplName = implName;
            CorrelatedName = correlName;
            setEmpty();
        }

        /// <summary>Constructs a field from the given decimal value.</summary>
        /// <param name="strValue">Initial decimal value</param>
        /// <param name="length">Total length of the field as set by the designer.</param>
        /// <param name="declength">Number of digits after the decimal separator.</param>
        public ObFixedDecFld(String strValue, int length, int declength)
        {
            initFld();
            DesignLength = length;
            DesignDecimals = declength;
            fromString(strValue);
            // Decimal.Round uses banker's rounding by default, so "1.005" with declength 2 becomes
            // 1.00.
            Value = Decimal.Round(Value, DesignDecimals);
            CLength = DesignLength + 2;
        }

        /// <summary>Constructs a field from the given decimal value.</summary>
        /// <param name="strValue">Initial decimal value</param>
        /// <param name="length">Total length of the field as set by the designer.</param>
        /// <param name="declength">Number of faction digits a field that is the result of a divide should round to.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        public ObFixedDecFld(String strValue, int length, int declength, String implName)
        {
            initFld();
            ImplName = implName;
            DesignLength = length;
            DesignDecimals = declength;
            fromString(strValue);
            Value = Decimal.Round(Value, DesignDecimals);
            CLength = DesignLength + 2;
        }

        /// <summary>Constructs a field from the given decimal value.</summary>
        /// <param name="strValue">Initial decimal value</param>
        public ObFixedDecFld(String strValue, int state)
        {
            initFld();
            fromString(strValue);
            setLengthFieldFromValue();
            // The given state overrides whatever setReadState derived from the text.
            FldState = state;
        }

        /// <summary>Constructs a field with the given data type attributes and empty value.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="length">Total length of the fixed decimal field.</param>
        /// <param name="declength">Number of digits after the decimal sep to report.</param>
        /// <param name="as400Type">AS400 Datatype given default length and number of decimals.</param>
        /// <param name="implName">The field name of this field in the generated C# language code.</param>
        /// <param name="existMask">The masked value of which state values exist.</param>
        /// <param name="emptyVal">The value 'empty' for this type.</param>
        /// <param name="nullVal">The value 'null' for this type.</param>
        /// <param name="loVal">The value 'lo' for this type.</param>
        /// <param name="hiVal">The value 'hi' for this type.</param>
        /// <param name="lpMask">The masked value of which state values are special.</param>
        /// <param name="correlName">The title of this field.  Used in dropdowns, titles, etc.</param>
        public ObFixedDecFld(sbyte fldUsage, int length, int declength, char as400Type, String implName,
                        int existMask, String emptyVal, String nullVal,
                        String loVal, String hiVal, int lpMask, String correlName)
            : this(fldUsage, length, declength, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, null)
        {
        }

        /// <summary>Constructs a field with the given data type attributes and empty value.</summary>
        /// <param name="fldUsage">Use this field as Inputs, Outputs, Both or Internals.</param>
        /// <param name="length">Total length of the fixed decimal field.</param>
        /// <param name="declength">Number of digits after the decimal sep to report.</param>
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
        public ObFixedDecFld(sbyte fldUsage, int length, int declength, char as400Type, String implName,
                        int existMask, String emptyVal, String nullVal,
                        String loVal, String hiVal, int lpMask, String correlName, ObApplication obapp)
        {
            M_ObApp = obapp;

            initFld();

            FldUsage = fldUsage;
            AS400DataType = as400Type;
            ImplName = implName;
            DesignLength = length;
            DesignDecimals = declength;
            CLength = DesignLength + 2;
            CorrelatedName = correlName;

            // Each special value stays 0 when its lpMask bit is clear or its text fails to parse.
            // The bits are 1 null, 2 low, 4 empty and 8 high. Failures are logged through M_ObApp,
            // so it must be set whenever a value can fail.
            decimal e = 0;
            decimal l = 0;
            decimal h = 0;
            decimal lo = 0;
            if ((lpMask & ObField.EMPTY) > 0)
            {
                try
                {
                    e = Decimal.Parse(emptyVal, NumberStyles.Any);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_EmptyValueFor"), "fixed decimal");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }

            if ((lpMask & ObField.NULL) > 0)
            {
                try
                {
                    l = Decimal.Parse(nullVal, NumberStyles.Any);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_NullValueFor"), "fixed decimal");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }

            if ((lpMask & ObField.HIVAL) > 0)
            {
                try
                {
                    h = Decimal.Parse(hiVal, NumberStyles.Any);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_HighValueFor"), "fixed decimal");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }

            if ((lpMask & ObField.LOVAL) > 0)
            {
                try
                {
                    lo = Decimal.Parse(loVal, NumberStyles.Any);
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                    {
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_LowValueFor"), "fixed decimal");
                        M_ObApp.WriteStackTracex(exc);
                    }
                }
            }
            setSpecialVal((short)existMask, (short)lpMask, e, l, h, lo);

            // This runs after setSpecialVal so the field starts at the configured empty value.
            setEmpty();
        }

        /////////////////////
        //Default Overrides//
        /////////////////////
        /// <summary>Provide default value to this class.</summary>
        protected override void initFld()
        {
            // FldType 3 is the value the (ObFixedDecFld) casts in this class test for.
            FldType = ObField.ObFixedDec;
            FldGroup = 1;
            m_defaultemptyVal = 0.0M;
            DataType = m_defaultemptyVal.GetType();
        }

        public override void fromString(String strValue)
        {
             // Null text throws NullReferenceException here, before any try. Parsing afterwards
             // uses the invariant culture.
             strValue = strValue.Replace(NumDecimalSeparator, ".");  // it should always be . not the culture decimal separator
       
            FldState = ObField.NORMAL;
            // Only an upper-case "E" takes this path. If the conversion fails, Value keeps its
            // previous content and setReadState is not run, so the state stays 0.
            int a = strValue.IndexOf(ObFixedDecFld_E);
            if (a > -1)
            {
                try
                {
                    Value = decimal.Parse(ObSupportClass.convertScientificNotationToString(strValue), NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch (Exception ee) { this.M_ObApp.WriteStackTracex(ee); }
            }
            else
            {
                try
                {
                    Value = Decimal.Parse(strValue, System.Globalization.NumberStyles.Any, CultureInfo.InvariantCulture);
                }
                catch
                {
                    // Text that cannot be parsed gives 0.
                    Value = decimal.Parse(ObFixedDecFld_0, System.Globalization.NumberStyles.Any);
                }
                setReadState();
            }
        }

        public override void set_Renamed(ObField value)
        {
            if (value.hasState())
            {
                FldState = value.FldState;
            }
            else
            {
                ObFixedDecFld mbFld1 = null;
                if (value.FldType == ObField.ObFixedDec)
                    mbFld1 = (ObFixedDecFld)value;
                else
                    mbFld1 = value.toObFixedDecFld();
                Value = mbFld1.Value;
                FldState = ObField.NORMAL;
            }
        }

        /// <summary>
        /// The result keeps the full decimal sum and gets DesignDecimals 27 from the decimal
        /// constructor, not the sizes of either operand. A sum outside decimal range throws
        /// OverflowException.
        /// </summary>
        public override ObField add(ObField value)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            decimal sum = Decimal.Add(Value, mbFld1.Value);
            return new ObFixedDecFld(sum);
        }

        public override ObField subtract(ObField value)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            decimal difference = Decimal.Subtract(Value, mbFld1.Value);
            return new ObFixedDecFld(difference);
        }

        /// <summary>
        /// A zero divisor returns 0 with the requested sizes instead of throwing. Otherwise the
        /// private constructor truncates the quotient, so 10 / 3 with declength 2 keeps 3.333.
        /// </summary>
        public ObField dividex(ObField value, int length, int declength)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            if (mbFld1.Primitive == 0) return new ObFixedDecFld("0", length, declength);

            decimal quotient = Decimal.Divide(Value, mbFld1.Value);
            return new ObFixedDecFld(quotient, length, declength);  
        }

        public override ObField divide(ObField value)
        {
            return divide(value, 28, 27);
        }

        public override ObField divide(ObField value, int length, int declength)
        {
            // create a new ObFixedDecFld with its design length and decimals not to have problem in dividex method
            ObFixedDecFld bfld = new ObFixedDecFld(this.Value.ToString(), this.DesignLength, this.DesignDecimals);  
            return bfld.dividex(value, length, declength);
        }

        public override ObField modulus(ObField value)
        {
            return modulus(value, 28, 27);
        }

        public override ObField modulus(ObField value, int length, int declength)
        {
            ObFixedDecFld bfld = new ObFixedDecFld(this.Value.ToString(), this.DesignLength, this.DesignDecimals);
            return bfld.modulusx(value, length, declength);
        }

        /// <summary>
        /// Both operands are scaled to the larger of the two DesignDecimals and truncated to whole
        /// numbers, so finer digits are dropped before the remainder is taken. For 7.5 (1 decimal)
        /// mod 2 (0 decimals) the scale is 1, 75 mod 20 = 15, and the result is 1.5. The sign
        /// follows the dividend.
        /// </summary>
        public ObField modulusx(ObField value, int length, int declength)
        {
            ObFixedDecFld mbFld1 = null;
            decimal v1 = (decimal)0;
            decimal v2 = (decimal)0;
            decimal v3;
            decimal v4;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            int i = 0;
            if (DesignDecimals > mbFld1.DesignDecimals)
            {
                i = DesignDecimals;
            }
            else
            {
                i = mbFld1.DesignDecimals;
            }
            v1 = MoveDecimalPointRight(Value, i);
            v2 = MoveDecimalPointRight(mbFld1.Value, i);
            v3 = Decimal.Truncate(v1);
            v4 = Decimal.Truncate(v2);
            decimal[] decs = DivisionAndRemainder(v3, v4);
            decimal modresult = MoveDecimalPointLeft(Decimal.Parse(decs[1].ToString()), i);
            return new ObFixedDecFld(modresult, length, declength);
        }

        public override ObField multiply(ObField value)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            // The full decimal product is kept, with its scale capped at 28.
            decimal product = Decimal.Multiply(Value, mbFld1.Value);
            return new ObFixedDecFld(product);
        }

        /// <summary>
        /// When both sides carry a state, they are equal exactly when the states match, and values
        /// are ignored. If only one side has a state, the values are compared.
        /// </summary>
        public override bool isEqual(ObField value)
        {
            if (hasState() && value.hasState())
            {
                if (FldState == value.FldState)
                    return true;
                return false;
            }
            else
            {
                ObFixedDecFld mbFld1 = null;
                if (value.FldType == ObField.ObFixedDec)
                    mbFld1 = (ObFixedDecFld)value;
                else
                    mbFld1 = value.toObFixedDecFld();
                // CompareTo ignores scale, so 1.50 equals 1.5.
                return (mbFld1.Value.CompareTo(Value) == 0);
            }
        }

        public override bool isNotEqual(ObField value)
        {
            // When both sides carry a state, only the states are compared. If only one side has a
            // state, the values are compared.
            if (hasState() && value.hasState())
            {
                if (FldState != value.FldState)
                    return true;
                return false;
            }
            else
            {
                ObFixedDecFld mbFld1 = null;
                if (value.FldType == ObField.ObFixedDec)
                    mbFld1 = (ObFixedDecFld)value;
                else
                    mbFld1 = value.toObFixedDecFld();
                return (mbFld1.Value.CompareTo(Value) != 0);
            }
        }

        /// <summary>
        /// Ordering comparisons look only at Value and ignore any state.
        /// </summary>
        public override bool isGreaterThan(ObField value)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            return Value.CompareTo(mbFld1.Value) > 0;
        }

        public override bool isLessThan(ObField value)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            return Value.CompareTo(mbFld1.Value) < 0;
        }

        public override bool isGreaterThanOrEqual(ObField value)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            return Value.CompareTo(mbFld1.Value) >= 0;
        }

        public override bool isLessThanOrEqual(ObField value)
        {
            ObFixedDecFld mbFld1 = null;
            if (value.FldType == ObField.ObFixedDec)
                mbFld1 = (ObFixedDecFld)value;
            else
                mbFld1 = value.toObFixedDecFld();
            return Value.CompareTo(mbFld1.Value) <= 0;
        }

        /// <summary>
        /// Display rounds to DesignDecimals with banker's rounding and leaves Value as it is,
        /// except that a stated field with special values first has its content written into Value.
        /// "G" keeps the decimal's scale, so 1.50 prints as "1.50".
        /// </summary>
        public override String ToString()
        {
            if (hasState() && hasSpecialValues())
                convertStateToContent();
            return decimal.Round(Value, DesignDecimals).ToString("G");
        }


        public override void assign(ObField field)
        {
            // A special state is taken only when its bit is in m_existMask; otherwise the state is
            // cleared and the value is copied or cast.
            if (field.hasState() && ((m_existMask & field.FldState) > 0))
            {
                if (field.FldState == 4)
                {
                    // setEmpty resets FldState to 0, so state 4 has to be set after it.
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
                if (field.FldType == ObField.ObFixedDec)
                {
                    ObFixedDecFld bfld1 = (ObFixedDecFld)field;
                    // A value of the same type is truncated, not rounded, to this field's
                    // decimals, so 1.239 stored into 2 decimals gives 1.23.
                    Value = decimal.Parse(bfld1.Value.ToString(), System.Globalization.NumberStyles.Any);
                    Value = MoveDecimalPointRight(Value, DesignDecimals);
                    Value = Decimal.Truncate(Value);
                    Value = MoveDecimalPointLeft(Value, DesignDecimals);
                }
                else
                    castFrom(field);
            }
        }

        public override void castFrom(ObField field)
        {
            // The number is read from the text of Data, not from its typed value, and a null Data
            // throws before the try.
            string work = field.Data.ToString();

            // -----------------------------------------------------------------------------------------
            // fixes the issue to have a correct conversion between an ObField number containing decimals
            // where the decimal separator is not a dot (depending of the locale settings) 
            string numberSeparator = NumGroupSeparator;
            // When the decimal separator is ",", "." is treated as the group separator while the
            // decimal point is located.
            if (NumDecimalSeparator == ",")
                if (numberSeparator != ".") numberSeparator = ".";
            // The later of the last decimal separator and the last group separator is taken as the
            // decimal point. Every other '.' or ',' is dropped, and the first other character ends
            // the number. With "." as the decimal and "," as the group separator, "1,234.56"
            // becomes "1234.56".
            int dotPosition = work.LastIndexOf(NumDecimalSeparator);
            int groupSepPosition = work.LastIndexOf(numberSeparator);
            if (groupSepPosition > dotPosition) dotPosition = groupSepPosition;
            // Changes to help parsing when a string or field that has decimal separators are coming
            string tmp = "";
            for (int l = 0; l < work.Length; l++)
            {
                if (char.IsDigit(work[l]) || (l == dotPosition) || work[l] == '-' || work[l] == '+' || (work[l] == 'E'))
                    tmp += work[l];
                else if (work[l] != '.' && work[l] != ',')
                {
                    // skip all other characters that are not relevant
                    break;
                }
            }
            work = ObSupportClass.convertScientificNotationToString(tmp.Replace(NumDecimalSeparator, "."));
            // -----------------------------------------------------------------------------------------            

            // Need to cut work based 
            int posDot = work.IndexOf('.');
            // Extra fraction digits are cut, not rounded, so "1234.567" with DesignDecimals 2
            // becomes "1234.56".
            if (posDot > -1 && (work.Length - (posDot + 1)) > DesignDecimals)
                work = work.Substring(0, posDot + 1 + DesignDecimals);
            try
            {
                Value = decimal.Parse(work, System.Globalization.NumberStyles.Any | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                Value = decimal.Round(Value, DesignDecimals);
            }
            catch
            {
                // The fallback reads the field's text without separators, trimmed the same way,
                // and only if that also fails does the value become 0.
                string part2 = field.toStringWithoutSeparators();
                if (part2 == null) part2 = ""; else
                    part2 = part2.Replace(NumDecimalSeparator, ".");
                posDot = part2.IndexOf('.');
                if (posDot > -1 && (part2.Length - (posDot + 1)) > DesignDecimals)
                    part2 = part2.Substring(0, posDot + 1 + DesignDecimals);
                try
                {
                    Value = decimal.Parse(part2, System.Globalization.NumberStyles.Any | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
                    Value = decimal.Round(Value, DesignDecimals);
                }
                catch
                {
                    Value = decimal.Parse(ObFixedDecFld_0, System.Globalization.NumberStyles.Any);
                    Value = decimal.Round(Value, DesignDecimals);
                }
            }
            FldState = ObField.NORMAL;
        }

        /// <summary>
        /// Works like assign but rounds half away from zero, so 2.345 to 2 decimals gives 2.35
        /// where the default banker's rounding gives 2.34. Values from other field types pass
        /// through castFrom, which has already cut them to DesignDecimals.
        /// </summary>
        public override void round(ObField field)
        {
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
                ObFixedDecFld bfld1;
                if (field.FldType == ObField.ObFixedDec)
                {
                    bfld1 = (ObFixedDecFld)field;
                    Value = decimal.Parse(bfld1.Value.ToString(), System.Globalization.NumberStyles.Any);
                }
                else
                    castFrom(field);
                Value = decimal.Round(Value, DesignDecimals, System.MidpointRounding.AwayFromZero);
            }
        }

        public override bool isEmpty()
        {
            if (FldState == 4)
                return true;
            else if (FldState != ObField.NORMAL)
                return false;

            else if (hasSpecialValues() && hasSpecialValues(4))
                return Value == (decimal)getSpecialVal(4);

            return Value == (decimal)m_defaultemptyVal;
        }

        //
        // Sets the read state of this field based upon its value
        // 
        internal protected override void setReadState()
        {
            // When several special values are equal, the order decides: empty wins, then high,
            // then low, then null.
            FldState = ObField.NORMAL;
            if (!hasSpecialValues())
                return;
            if (hasSpecialValues(4) && (decimal)getSpecialVal(4) == Value)
            {
                setEmpty();
                FldState = 4;
            }
            else if (hasSpecialValues(8) && (decimal)getSpecialVal(0x8) == Value)
                setHiVal();
            else if (hasSpecialValues(2) && (decimal)getSpecialVal(0x2) == Value)
                setLoVal();
            else if (hasSpecialValues(1) && (decimal)getSpecialVal(1) == Value)
                setNull();

        }
        public override void setEmpty()
        {
            FldState = ObField.NORMAL;
            if (hasSpecialValues() && hasSpecialValues(4))
                Value = (decimal)getSpecialVal(4);
            else
                Value = (decimal)m_defaultemptyVal;
        }

        /// <summary>
        /// An unconfigured null or empty value is 0. Low and high come from createNumericString
        /// with DesignLength - DesignDecimals integer digits and DesignDecimals decimals, and the
        /// flag is true for low. An unknown state returns null.
        /// </summary>
        public override Object getSpecialFieldValue(int state, ObApplication app, String env)
        {
            switch (state)
            {
                case 1:
                    if (m_nullVal != null)
                        return m_nullVal;
                    return decimal.Parse(ObFixedDecFld_0, System.Globalization.NumberStyles.Any);
                case 4:
                    if (m_emptyVal != null)
                        return m_emptyVal;
                    return decimal.Parse(ObFixedDecFld_0, System.Globalization.NumberStyles.Any);
                case 0x2:
                    if (m_loVal != null)
                        return m_loVal;
                    return decimal.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, true), System.Globalization.NumberStyles.Any);
                case 0x8:
                    if (m_hiVal != null)
                        return m_hiVal;
                    return decimal.Parse(createNumericString(DesignLength - DesignDecimals, DesignDecimals, false), System.Globalization.NumberStyles.Any);
            }
            return null;
        }


        ////////////////////////////
        //Serialization Interfaces//
        ////////////////////////////

         #region"serialization constructors and methods"
        private ObFixedDecFld(SerializationInfo info, StreamingContext context)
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

        //////////////////////////
        //Fixed Dec Support Code//
        //////////////////////////

        /// <summary>Change length and declength fields based on value fields.</summary>
        private void setLengthFieldFromValue()
        {
            int a = Value.ToString().IndexOf(".");
            if (a > -1)
            {
                DesignLength = Value.ToString().Length - 1;
                DesignDecimals = DesignLength - a;
                CLength = DesignLength + 2;
                if (a == 0)
                {
                    DesignLength += 1;
                    DesignDecimals += 1;
                    CLength = 1;
                }
            }
            else
            {
                DesignLength = Value.ToString().Length;
                DesignDecimals = 0;
                CLength = DesignLength + 1;
            }
        }

        /// <summary>
        /// Multiplies by 10 n times, so an n of 0 or less returns source unchanged. Leaving decimal
        /// range throws OverflowException. For example, 1.234 with n = 2 gives 123.4.
        /// </summary>
        public static decimal MoveDecimalPointRight(decimal source, int n)
        {
            for (int i = 0; i < n; i++)
                source *= 10;
            return source;
        }

        /// <summary>
        /// Element 0 is floored, but element 1 keeps the dividend's sign, so -7 and 2 give -4 and
        /// -1. A zero divisor throws DivideByZeroException.
        /// </summary>
        public static decimal[] DivisionAndRemainder(decimal decimal1, decimal decimal2)
        {
            decimal[] results = new decimal[2];
            results[0] = decimal.Floor(decimal1 / decimal2);
            results[1] = decimal1 % decimal2;
            return results;
        }

        /// <summary>
        /// Divides by 10 n times, and past 28 decimal places decimal rounds off the lowest digits.
        /// For example, 1234 with n = 3 gives 1.234.
        /// </summary>
        public static decimal MoveDecimalPointLeft(decimal source, int n)
        {
            for (int i = 0; i < n; i++)
                source /= 10;
            return source;
        }
    }
}
