/*
 * Base class for runtime field values. It holds a boxed value in Data together with its type code,
 * group, usage, names and lengths, and leaves arithmetic, comparison, parsing and text form to
 * concrete subclasses. A second layer tracks a special state (NULL, LOVAL, EMPTY, HIVAL) in
 * FldState. setSpecialVal records which states exist and which take caller-given values,
 * setDefaults fills the rest through getSpecialFieldValue, and FldState and the set methods swap
 * Data for the matching stored value. For AS400 data, getAS400ContentNumberDefault builds each
 * state's packed, zoned or binary byte pattern, isAS400StateDefault renders it as text, and
 * getAS400State matches incoming text against it. The toObXxxFld methods convert between concrete
 * field types.
 */
using System;

namespace ObRun.ObRTTypes
{
	using ObRun;
	using ObMain;
	using ObUtils;
	using System.Text;
	
	/// <summary>
	/// Serialization goes through ISerializable: GetObjectData and the protected constructor hand
	/// the whole object to ObSupportClass. m_obapp is marked NonSerialized, so a restored field
	/// looks its application up again through M_ObApp.
	/// </summary>
	[System.Serializable]
	abstract public class ObField : ICloneable , System.Runtime.Serialization.ISerializable
	{
        /// <summary>
        /// Interned, so this reference is the same instance as any "YES" literal in the program,
        /// and reference comparisons against it hold.
        /// </summary>
        public static readonly string YES = String.Intern("YES");
        public static readonly string ObField_SPACE = " ";
          
        /// <summary>
        /// Field group codes, read from FldGroup; the toObXxxFld conversions branch on NumericGroup
        /// and DateGroup.
        /// </summary>
        [NonSerializedAttribute()]
		public const byte NumericGroup = 1;
        [NonSerializedAttribute()]
        public const byte CharcterGroup = 2;
        [NonSerializedAttribute()]
        public const byte DateGroup = 3;
        [NonSerializedAttribute()]
        public const byte ObjctGroup = 4;
        [NonSerializedAttribute()]
        public const byte BlobGroup = 5;

        /// <summary>
        /// Field type codes held in FldType. Each toObXxxFld method returns this unchanged when
        /// FldType already equals its own code, and isNumericType tests for the numeric ones.
        /// </summary>
        [NonSerializedAttribute()]
        public const byte ObChar = 1;
        [NonSerializedAttribute()]
        public const byte ObInt = 2;
        [NonSerializedAttribute()]
        public const byte ObFixedDec = 3;
        [NonSerializedAttribute()]
        public const byte ObLong = 4;
        [NonSerializedAttribute()]
        public const byte ObDbl = 5;
        [NonSerializedAttribute()]
        public const byte ObLLong = 6;
        [NonSerializedAttribute()]
        public const byte ObLongDbl = 7;
        [NonSerializedAttribute()]
        public const byte ObDate = 8;
        [NonSerializedAttribute()]
        public const byte ObTime = 9;
        [NonSerializedAttribute()]
        public const byte ObTimeStamp = 10;
        [NonSerializedAttribute()]
        public const byte ObSgl = 11;
        [NonSerializedAttribute()]
        public const byte ObByte = 12;
        [NonSerializedAttribute()]
        public const byte ObObj = 13;
        [NonSerializedAttribute()]
        public const byte ObBlob = 14;

        /// <summary>
        /// Usage codes kept in FldUsage; setKey, setAttr, isKey, isDual and isDerived write and
        /// read VIEW_KEY, VIEW_COL, DUAL and VIEW_DERIVED.
        /// </summary>
        [NonSerializedAttribute()]
		public const sbyte LOCAL							= 0;
        [NonSerializedAttribute()]
		public const sbyte INPUT							= 1;
        [NonSerializedAttribute()]
		public const sbyte DUAL							    = 2;
        [NonSerializedAttribute()]
		public const sbyte OUTPUT							= 3;
        [NonSerializedAttribute()]
		public const sbyte ENVIRONMENT						= 4;
        [NonSerializedAttribute()]
        public const sbyte VIEW_KEY  						= 5;
        [NonSerializedAttribute()]
        public const sbyte VIEW_COL   						= 6;
        [NonSerializedAttribute()]
		public const sbyte UNDEFINED						= 7;
        [NonSerializedAttribute()]
		public const sbyte CALLS							= 8;
        [NonSerializedAttribute()]
		public const sbyte SYSTEM							= 9;
        [NonSerializedAttribute()]
		public const sbyte VIEW_DERIVED 					= 10;
        [NonSerializedAttribute()]
		public const sbyte PANEL 							= 11;

        /// <summary>
        /// State codes for FldState. Apart from NORMAL, each is a distinct power of two, so states
        /// can be OR-ed into m_existMask and m_lpMask and tested with a bitwise AND; for example, a
        /// mask of 5 covers NULL and EMPTY.
        /// </summary>
        [NonSerializedAttribute()]
		public const int NORMAL = 0;
        [NonSerializedAttribute()]
		public const int NULL = 1;
		[NonSerializedAttribute()]
		public const int LOVAL = 2;
		[NonSerializedAttribute()]
		public const int EMPTY = 4;
		[NonSerializedAttribute()]
		public const int HIVAL = 8;

	   //***** Constants used by TYPES and DATAMODELS classes in DMES
        [NonSerializedAttribute()]
		public const int BYTECLENGTH 						= 5;
        [NonSerializedAttribute()]
		public const int INTEGERCLENGTH 					= 7;
        [NonSerializedAttribute()]
		public const int LONGCLENGTH 						= 12;
        [NonSerializedAttribute()]
		public const int LONGLONGCLENGTH 					= 21;
        [NonSerializedAttribute()]
		public const int SINGLECLENGTH 						= 8;
        [NonSerializedAttribute()]
		public const int DOUBLECLENGTH 						= 18;
        [NonSerializedAttribute()]
		public const int LDOUBLECLENGTH 					= 20;
        /// <summary>
        /// CLength reports this value for ObFixedDec fields unless the application's version info
        /// has Pre550SP1 set.
        /// </summary>
        [NonSerializedAttribute()]
		public const int FIXEDDECCLENGTH 					= 30;
        [NonSerializedAttribute()]
		public const int TIMECLENGTH 						= 9;
        [NonSerializedAttribute()]
		public const int DATECLENGTH 						= 11;
        [NonSerializedAttribute()]
		public const int TIMESTAMPCLENGTH 					= 22;

	    //***** Constants used by EXPRESSION in DMES
        [NonSerializedAttribute()]
		public const char AS400CHAR    						= 'c';
        /// <summary>
        /// Letter codes kept in AS400DataType. getAS400ContentNumberDefault and isAS400StateDefault
        /// branch on AS400PACKED, AS400ZONED and AS400BINARY, and AS400CHAR is what a new field
        /// starts with.
        /// </summary>
        [NonSerializedAttribute()]
		public const char AS400PACKED 						= 'p';
        [NonSerializedAttribute()]
		public const char AS400ZONED 						= 'z';
        [NonSerializedAttribute()]
		public const char AS400BINARY 						= 'b';
        [NonSerializedAttribute()]
		public const char AS400HEX 							= 'h';
        [NonSerializedAttribute()]
		public const char AS400STRUCT 						= 'u';
        [NonSerializedAttribute()]
		public const char AS400TIME    						= 't';
        [NonSerializedAttribute()]
		public const char AS400DATE    						= 'd';
        [NonSerializedAttribute()]
		public const char AS400TIMESTAMP 					= 's';

        /// <summary>
        /// The value itself, boxed; Data reads and writes it, and the special-state methods
        /// overwrite it with the value stored for a state.
        /// </summary>
        private object m_data;
        private byte m_fldtype;
        private System.Type m_datatype;
        private byte m_fldgroup;
		
		/// <summary>
		/// Each concrete field type supplies these: initialisation, emptying, taking a value from
		/// another field, arithmetic returning an ObField, the comparisons and the string
		/// conversions.
		/// </summary>
		protected abstract void initFld();
		public abstract void setEmpty();
		public abstract void set_Renamed(ObField value);
		public abstract void assign(ObField field);
		public abstract void castFrom(ObField field);
		public abstract ObField add(ObField value);
		public abstract ObField subtract(ObField value);
		public abstract ObField divide(ObField value, int length, int declength);
		public abstract ObField divide(ObField value);

		public abstract ObField multiply(ObField value);

		public abstract ObField modulus(ObField value);

        public abstract ObField modulus(ObField value, int length, int declength);

        public abstract bool isEqual(ObField value);

        public abstract bool isNotEqual(ObField value);

        public abstract bool isGreaterThan(ObField value);

        public abstract bool isLessThan(ObField value);

        public abstract bool isGreaterThanOrEqual(ObField value);

        public abstract bool isLessThanOrEqual(ObField value);

        public abstract bool isEmpty();

        /// <summary>
        /// Abstract, so every subclass defines its own text form; toObCharFld, toObDateFld,
        /// toObTimeFld, toObTimeStampFld, convertToNumString and getAS400State all build on it.
        /// </summary>
        public abstract override string ToString();

        /// <summary>
        /// substring writes its result back into this field through this method.
        /// </summary>
        public abstract void fromString(System.String strValue);

        protected internal abstract void setReadState();

        /// <summary>
        /// Byte content that AS400Content returns when the field has special values and its current
        /// state has no caller-given value.
        /// </summary>
        public abstract sbyte[] AS400ContentDefault
        {
            get;

        }

        public ObField()
        {
        }

        /// <summary>
        /// Virtual, so a subclass can extend what is written; the base hands the whole object to
        /// ObSupportClass.DefaultWriteObject.
        /// </summary>
        public virtual void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            ObSupportClass.DefaultWriteObject(info, context, this);
        }

        /// <summary>
        /// Deserialization constructor paired with GetObjectData. The serializer calls the
        /// constructor of the concrete type, so each subclass needs one that chains to this.
        /// </summary>
        protected ObField(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            ObSupportClass.DefaultReadObject(info, context, this);
        }


        public byte FldType
        {
            get
            {
                return m_fldtype;
            }
            set
            {
                m_fldtype = value;
            }
        }
        public byte FldGroup
        {
            get
            {
                return m_fldgroup;
            }
            set
            {
                m_fldgroup = value;
            }
        }
        public System.Type DataType
        {
            get
            {
                return m_datatype;
            }
            set
            {
                m_datatype = value;
            }
        }
        private sbyte m_fldUsage = 0;
        public sbyte FldUsage
        {
            get
            {
                return m_fldUsage;
            }
            set
            {
                m_fldUsage = value;
            }
        }
        
        //maintains the field state
        internal int m_fldState = 0;
        /// <summary>
        /// Setting a state other than NORMAL also replaces Data with that state's stored value.
        /// This happens only when special values are enabled and hasSpecialValues(value) finds both
        /// the exist-mask bit and a non-null value. Setting NORMAL leaves Data as it is. setHiVal,
        /// setLoVal, setNull and formatMessage write m_fldState directly and bypass this setter.
        /// </summary>
        public int FldState
        {
            get
            {
                return m_fldState;
            }
            set
            {
                m_fldState = value;

                // the object should now contain the special value in question
                if (hasSpecialValues() && value != ObField.NORMAL
                    && hasSpecialValues(value))
                {
                    Data = getSpecialVal(value);
                }
            }
        }

        private int m_cLength = 0;
        /// <summary>
        /// For ObChar, an explicit length above zero wins; otherwise it is the byte count of Data's
        /// text plus one, e.g. text that ToByteArray turns into 3 bytes yields 4. ObFixedDec
        /// depends on the application's version info, and every other type returns the stored
        /// length.
        /// </summary>
        public int CLength
        {
            get
            {
                switch (FldType)
                {
                    case ObField.ObChar: 
                        if(m_cLength>0)
                            return m_cLength;
                        return ObSupportClass.ToByteArray(Data.ToString()).Length+1;
                    case ObField.ObFixedDec:
                        // M_ObApp falls back to ObApplication.findApp() when no application was
                        // set, so the result can follow whichever application that returns.
                        if (!M_ObApp.M_ObVersionInfo.Pre550SP1)                 
                            return FIXEDDECCLENGTH;
                        else
                            return m_cLength;
                    default: return m_cLength;
                }
            }
            set
            {
                m_cLength = value;
            }
        }
        private char m_AS400DataType = ObField.AS400CHAR;
        public char AS400DataType
        {
            get
            {
                return m_AS400DataType;
            }
            set
            {
                m_AS400DataType = value;
            }
        }
        /// <summary>
        /// DesignLength and DesignDecimals size the AS400 byte patterns in
        /// getAS400ContentNumberDefault and isAS400StateDefault and are passed on to the packed and
        /// zoned converters.
        /// </summary>
        private int m_designLength = 0;
        public int DesignLength
        {
            get
            {
                return m_designLength;
            }
            set
            {
                m_designLength = value;
            }
        }
        private int m_designDecimals = 0;
        public int DesignDecimals
        {
            get
            {
                return m_designDecimals;
            }
            set
            {
                m_designDecimals = value;
            }
        }

        //The field's implementation name and correlated name
        private System.String m_implName = null;
        public System.String ImplName
        {
            get
            {
                return m_implName;
            }
            set
            {
                m_implName = value;
            }
        }
        private System.String m_correlName = null;
        /// <summary>
        /// The getter joins the correlation prefix and ImplName, so "T1" and "CUST" give "T1.CUST",
        /// and with no prefix it gives ImplName alone. The setter stores only the prefix, so a
        /// value read back differs from the one written.
        /// </summary>
        public System.String CorrelatedName
        {
            get
            {
                if (m_correlName != null && m_correlName.Length > 0)
                    return m_correlName + "." + m_implName;
                else
                    return m_implName;
            }
            set
            {
                m_correlName = value;
            }
        }

        //The field's friendly name
        private System.String m_friendlyName = null;
        public System.String FriendlyName
        {
            get
            {
                if (m_friendlyName == null || m_friendlyName.Length == 0)
                {
                    //if friendly name not set return impl name
                    return m_implName;
                }
                else
                    return m_friendlyName;
            }
            set
            {
                m_friendlyName = value;
            }
        }

        public object Data
        {
            get
            {
                return m_data;
            }
            set
            {
                m_data = value;
            }
        }
        /// <summary>
        /// Virtual value handed to OLE DB; the base returns the raw Data, and subclasses may
        /// override it.
        /// </summary>
        public virtual object DataForOLEDB
        {
            get
            {
                return m_data;
            }
        }

        //----***** Used by Rational to AS400 conversions
        //Gets the 'Character Content Area' of the object as a character array, which is used by the AS400
        public sbyte[] AS400Content
        {
            // Returns AS400ContentDefault when special values are enabled and the current state's
            // bit is not in m_lpMask; otherwise it returns null. NORMAL is 0 and never matches the
            // mask, so a field in normal state that has special values also gets the default
            // content.
            get
            {
                if (hasSpecialValues() && !hasSpecialValuesWithLP(FldState))
                    return AS400ContentDefault;
                else
                    return null;
            }
        }

        /// <summary>
        /// DBCS starts true, while the varchar and unicode flags below start false.
        /// </summary>
        private bool m_DBCS = true;
        public bool DBCS
        {
            get
            {
                return m_DBCS;
            }
            set
            {
                m_DBCS = value;
            }
        }
        private bool m_SQLvarChar = false;
        public bool VarCharInDB
        {
            get
            {
                return m_SQLvarChar;
            }
            set
            {
                m_SQLvarChar = value;
            }
        }
        private bool m_varCharInRuntime = false;
        public bool VarCharInRuntime
        {
            get
            {
                return m_varCharInRuntime;
            }
            set
            {
                m_varCharInRuntime = value;
            }
        }
        private bool m_SQLUnicodeChar = false;
        public bool UnicodeInDB
        {
            get
            {
                return m_SQLUnicodeChar;
            }
            set
            {
                m_SQLUnicodeChar = value;
            }
        }

        //Special Values (N,L,H,E) support
        private bool m_specialVal = false;
        /// <summary>
        /// One stored value per special state. Each is either given by the caller through
        /// setSpecialVal (its bit set in m_lpMask) or filled by setDefaults from
        /// getSpecialFieldValue, and stays null if neither supplies one.
        /// </summary>
        protected object m_emptyVal = null;

        protected object m_nullVal = null;

        protected object m_hiVal = null;

        protected object m_loVal = null;

        /// <summary>
        /// m_lpMask marks states whose value came from the caller, and m_existMask marks states the
        /// field supports. hasSpecialValuesWithLP tests only the first; hasSpecialValues(state)
        /// needs the second plus a non-null value.
        /// </summary>
        protected short m_lpMask = 0;

        protected short m_existMask = 0;

        //hold the default empty val - used for state overlap tests
        public System.Object m_defaultemptyVal = null;

        /// <summary>
        /// Taken from the current thread's culture on every read, so both separators follow culture
        /// changes made at run time.
        /// </summary>
        public System.String NumDecimalSeparator
        {
            get
            {
                return System.Globalization.NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
            }
        }

        public System.String NumGroupSeparator
        {
            get
            {
                return System.Globalization.NumberFormatInfo.CurrentInfo.NumberGroupSeparator;
            }
        }

        [NonSerialized]
        protected ObApplication m_obapp = null;
        /// <summary>
        /// Returns the assigned application or, if none, calls ObApplication.findApp() on every
        /// read without storing the result.
        /// </summary>
        public ObApplication M_ObApp
        {
            get
            {
                if (m_obapp == null)
                    return ObApplication.findApp();
                else
                    return m_obapp;
            }
            set
            {
                m_obapp = value;
            }
        }

        /// <summary>
        /// setKey and setAttr overwrite the usage code, so a DUAL field made a key, for instance,
        /// stops reporting isDual.
        /// </summary>
        public virtual void  setKey()
        {
            m_fldUsage = ObField.VIEW_KEY;
        }

        public virtual void  setAttr()
        {
            m_fldUsage = ObField.VIEW_COL;
        }

        public bool isKey()
        {
            return m_fldUsage == ObField.VIEW_KEY;
        }

        public bool isDual()
        {
            return m_fldUsage == ObField.DUAL;
        }

        public bool isDerived()
        {
            return m_fldUsage == ObField.VIEW_DERIVED;
        }

        /// <summary>
        /// The base version just assigns the source; subclasses can override it with real rounding.
        /// </summary>
        public virtual void  round(ObField fld)
        {
            assign(fld);
        }

        /// <summary>
        /// Copies part of source's text into this field using a 1-based start. The call does
        /// nothing unless both start and length are numeric fields. For example, with "HELLO",
        /// start 2 and length 3 give "ELL"; start 5 and length 10 give "O"; start 7 gives "".
        /// </summary>
        public virtual void  substring(ObField source, ObField length, ObField start)
        {
            if (start.FldGroup != ObField.NumericGroup || length.FldGroup != ObField.NumericGroup)
                return ;
            System.String srcstr = source.Data.ToString();
            // A start below 1 is treated as 1 by assigning "1" into the caller's start field, so
            // that field is changed for the caller too.
            if (System.Convert.ToInt32(start.Data) < 1)
                start.assign(new ObCharFld("1"));
            // A start more than one past the end gives an empty string, and a range running past
            // the end is cut at the end of the text.
            if (System.Convert.ToInt32(start.Data) - 1 > srcstr.Length)
                srcstr = "";
            else if (System.Convert.ToInt32(start.Data) - 1 + System.Convert.ToInt32(length.Data) > srcstr.Length)
                srcstr = srcstr.Substring(System.Convert.ToInt32(start.Data) - 1);
            else
                srcstr = srcstr.Substring(System.Convert.ToInt32(start.Data) - 1, (System.Convert.ToInt32(start.Data) - 1 + System.Convert.ToInt32(length.Data)) - (System.Convert.ToInt32(start.Data) - 1));

            fromString(srcstr);
        }

        /// <summary>
        /// For ObInt this returns this very instance, so changes to the result change this field.
        /// Numeric fields go through Convert.ToInt32, which rounds fractions and throws
        /// OverflowException outside the int range; other groups are parsed from
        /// convertToNumString.
        /// </summary>
        public ObIntFld toObIntFld()
        {
            if (FldType == ObField.ObInt)
                return (ObIntFld) this;
            if (FldGroup == ObField.NumericGroup)
                return new ObIntFld(System.Convert.ToInt32(Data));
            else
                return new ObIntFld(convertToNumString());
        }

        /// <summary>
        /// Date-group fields convert from toStringWithoutSeparators. The base version returns null,
        /// so that path depends on the subclass overriding it.
        /// </summary>
        public ObLongFld toObLongFld()
        {
            if (FldType == ObField.ObLong)
                return (ObLongFld) this;
            switch (FldGroup)
            {
                case ObField.NumericGroup: 
                    return new ObLongFld(System.Convert.ToInt64(Data));
                case ObField.DateGroup: 
                    return new ObLongFld(this.toStringWithoutSeparators());
                default: 
                    return new ObLongFld(convertToNumString());
            }
        }

        public ObLLongFld toObLLongFld()
        {
            if (FldType == ObField.ObLLong)
                return (ObLLongFld) this;
            switch (FldGroup)
            {
                case ObField.NumericGroup: 
                    return new ObLLongFld(System.Convert.ToInt64(Data));
                case ObField.DateGroup: 
                    return new ObLLongFld(this.toStringWithoutSeparators());
                default: 
                    return new ObLLongFld(convertToNumString());
            }
        }

        /// <summary>
        /// Convert.ToSByte throws OverflowException for values outside -128..127; the result is
        /// widened to int for the constructor.
        /// </summary>
        public ObByteFld toObByteFld()
        {
            if (FldType == ObField.ObByte)
                return (ObByteFld) this;
            if (FldGroup == ObField.NumericGroup)
                return new ObByteFld((int) (System.Convert.ToSByte(Data)));
            else
                return new ObByteFld(convertToNumString());
        }

        public ObSglFld toObSglFld()
        {
            if (FldType == ObField.ObSgl)
                return (ObSglFld) this;
            if (FldGroup == ObField.NumericGroup)
                return new ObSglFld(System.Convert.ToSingle(Data));
            else
                return new ObSglFld(convertToNumString());
        }

        public ObDblFld toObDblFld()
        {
            if (FldType == ObField.ObDbl)
                return (ObDblFld) this;
            if (FldGroup == ObField.NumericGroup)
                return new ObDblFld(System.Convert.ToDouble(Data));
            else
                return new ObDblFld(convertToNumString());
        }

        public ObLongDblFld toObLongDblFld()
        {
            if (FldType == ObField.ObLongDbl)
                return (ObLongDblFld) this;
            if (FldGroup == ObField.NumericGroup)
                return new ObLongDblFld(System.Convert.ToDouble(Data));
            else
                return new ObLongDblFld(convertToNumString());
        }

        /// <summary>
        /// Any other type is copied through its ToString text, as are the date, time and timestamp
        /// conversions below, with parsing left to those constructors.
        /// </summary>
        public ObCharFld toObCharFld()
        {
            if (FldType == ObField.ObChar)
                return (ObCharFld) this;
            else
                return new ObCharFld(this.ToString());
        }

        /// <summary>
        /// Unlike the other numeric conversions, this always goes through convertToNumString, even
        /// for numeric fields, so the value passes as text.
        /// </summary>
        public ObFixedDecFld toObFixedDecFld()
        {
            if (FldType == ObField.ObFixedDec)
                return (ObFixedDecFld) this;
            else
                return new ObFixedDecFld(convertToNumString());
        }

        public ObDateFld toObDateFld()
        {
            if (FldType == ObField.ObDate)
                return (ObDateFld) this;
            else
                return new ObDateFld(this.ToString());
        }

        public ObTimeFld toObTimeFld()
        {
            if (FldType == ObField.ObTime)
                return (ObTimeFld) this;
            else
                return new ObTimeFld(this.ToString());
        }

        public ObTimeStampFld toObTimeStampFld()
        {
            if (FldType == ObField.ObTimeStamp)
                return (ObTimeStampFld) this;
            else
                return new ObTimeStampFld(this.ToString());
        }

        /// <summary>
        /// MemberwiseClone copies every field shallowly, and then the copy's set_Renamed is called
        /// with the original; what that copies beyond the shallow copy is up to the subclass.
        /// </summary>
        public virtual System.Object Clone()
        {
            ObField tmp = (ObField) MemberwiseClone();
            tmp.set_Renamed(this);
            return tmp;
        }

        /// <summary>
        /// Only char fields take the text; other types ignore the call. The state is reset to
        /// NORMAL directly, without special-value substitution.
        /// </summary>
        public virtual void  formatMessage(System.String message, System.Object[] parms)
        {
            if (FldType == ObField.ObChar)
            {
                Data = System.String.Format(message, parms);
                m_fldState = ObField.NORMAL;
            }
        }
        public virtual void  formatMessage(System.String message)
        {
            if (FldType == ObField.ObChar)
            {
                // Each doubled single quote collapses to one, e.g. "it''s" becomes "it's". Text
                // without "''" is stored unchanged.
                int pos = message.IndexOf("''");
                if(pos != -1)
                {
                    pos = 0;
                    while (true)
                    {
                        int length = message.Length;
                        pos = message.IndexOf("''", pos);
                        if ((pos == -1) || (pos > length))
                        {
                            break;
                        }
                        message = message.Remove(pos, 1);
                        // Stepping past the quote just kept stops it from pairing with the next
                        // one, so "''''" becomes "''" rather than "'".
                        pos++;
					}
                    // Both branches store the text as a string.
                    Data = message;
                }
                else
                {
                    Data = message;
                } 
                m_fldState = ObField.NORMAL;
            }
        }

        //***** AS400 field value converters
        public System.String getAS400State(System.String text)
        {
            // The state is reset first, and setting NORMAL never replaces Data. Then EMPTY, HIVAL,
            // LOVAL and NULL are tried in that order, each only if the field supports it and has
            // no caller-given value. The first state whose AS400 default text equals the input is
            // applied, and the field's new text is returned; if none matches, the result is null
            // and the state stays NORMAL.
            FldState = NORMAL;
            // getAS400ContentNumberDefault builds identical bytes for EMPTY and NULL, so text
            // matching both is taken as EMPTY because EMPTY is tried first.
            if (hasSpecialValues(ObField.EMPTY) && !hasSpecialValuesWithLP(ObField.EMPTY))
            {
                if (isAS400StateDefault(text, ObField.EMPTY))
                {
                    // setEmpty runs before the state is set through the FldState setter, which can
                    // then put m_emptyVal into Data.
                    this.setEmpty();
                    FldState = ObField.EMPTY;
                    return this.ToString();
                }
            }
            if (hasSpecialValues(ObField.HIVAL) && !hasSpecialValuesWithLP(ObField.HIVAL))
            {
                if (isAS400StateDefault(text, ObField.HIVAL))
                {
                    this.setHiVal();
                    return this.ToString();
                }
            }
            if (hasSpecialValues(ObField.LOVAL) && !hasSpecialValuesWithLP(ObField.LOVAL))
            {
                if (isAS400StateDefault(text, ObField.LOVAL))
                {
                    this.setLoVal();
                    return this.ToString();
                }
            }
            if (hasSpecialValues(ObField.NULL) && !hasSpecialValuesWithLP(ObField.NULL))
            {
                if (isAS400StateDefault(text, ObField.NULL))
                {
                    this.setNull();
                    return this.ToString();
                }
            }
            return null;
        }
        /// <summary>
        /// Renders the AS400 default pattern for a state as text and compares it ordinally with the
        /// given text. Packed data uses DesignLength/2+1 bytes (e.g. 7 gives 4) and is turned into
        /// zoned form first; other types use DesignLength bytes. The pattern array has
        /// DesignLength+2 entries, so either copy stays inside it.
        /// </summary>
        public virtual bool isAS400StateDefault(System.String text, int state)
        {
            sbyte[] x400 = getAS400ContentNumberDefault(DesignLength, state);
            char[] result;
            if (AS400DataType == AS400PACKED)
                result = new char[DesignLength / 2 + 1];
            else
                result = new char[DesignLength];
            
            for (int i = 0, j = 0; i < result.Length; i++, j++)
            {                
                result[i] = (char) x400[j];
            }
            if (AS400DataType == AS400PACKED)
            {
                result = ObSupportClass.convertPackedToZoned(result, DesignLength, DesignDecimals);
            }
            if (ObSupportClass.convertZonedToAscii(result, DesignLength, DesignDecimals).Equals(text))
                return true;
            return false;
        }

        /// <summary>
        /// Builds the byte pattern a special state has in AS400 form, in an array of length+2
        /// entries. Any state other than the four special ones, including NORMAL, gives all zeros.
        /// Packed patterns fill DesignLength/2+1 bytes, and their last byte differs by state; for
        /// example, DesignLength 5 gives 3 bytes. Zoned patterns fill DesignLength bytes. Binary
        /// patterns use 2 bytes when DesignLength is at most 4 and 4 bytes otherwise.
        /// </summary>
        public sbyte[] getAS400ContentNumberDefault(int length, int state)
        {
            sbyte[] result = new sbyte[length + 2];
            int i;
            for (i = 0; i < length + 1; i++)
                result[i] = 0x00;
            switch (state)
            {
                case ObField.EMPTY: 
                case ObField.NULL: 
                    switch (AS400DataType)
                    {
                        case ObField.AS400PACKED: 
                            length = DesignLength / 2 + 1;
                            if (length > 1)
                            {
                                for (i = 0; i < length - 1; i++)
                                    result[i] = 0x00;
                            }
                            result[length - 1] = (sbyte)0x0f; break;
                        case ObField.AS400ZONED: 
                            for (i = 0; i < DesignLength; i++)
                                result[i] = (sbyte)ObField.Identity(0xf0); break; //0xf0
                        case ObField.AS400BINARY: 
                            length = 2;
                            if (DesignLength > 4)

                                length = 4;
                            for (i = 0; i < length; i++)
                                result[i] = 0x00; break;
                    } 
                    break;
                case ObField.HIVAL: 
                    switch (AS400DataType)
                    {
                        case ObField.AS400PACKED: 
                            length = DesignLength / 2 + 1;
                            if (length > 1)
                            {
                                for (i = 0; i < length - 1; i++)
                                    result[i] = (sbyte)ObField.Identity(0x99);
                            }
                            result[length - 1] = (sbyte)ObField.Identity(0x9f); break;
                        case ObField.AS400ZONED: 
                            for (i = 0; i < DesignLength; i++)
                                result[i] = (sbyte)ObField.Identity(0xf9); break; //0xf9
                        case ObField.AS400BINARY: 
                            length = 2;
                            if (DesignLength > 4)
                            {
                                length = 4;
                                result[0] = 0x3b;
                                result[1] = (sbyte)ObField.Identity(0x9a);
                                result[2] = (sbyte)ObField.Identity(0xc9);
                                result[3] = (sbyte)ObField.Identity(0xff);
                                result[4] = 0x00;
                            }
                            else
                            {
                                result[0] = 0x27;
                                result[1] = 0x0f;
                                result[2] = 0x00;
                            }
                            break;
                    } 
                    break;
                case ObField.LOVAL: 
                    switch (AS400DataType)
                    {
                        case ObField.AS400PACKED: 
                            length = DesignLength / 2 + 1;
                            if (length > 1)
                            {
                                for (i = 0; i < length - 1; i++)
                                    result[i] = (sbyte)ObField.Identity(0x99);
                            }
                            result[length - 1] = (sbyte)ObField.Identity(0x9d); break;
                        // This zoned branch sizes itself from the length argument while the others
                        // use DesignLength; isAS400StateDefault passes DesignLength, so both agree
                        // there.
                        case ObField.AS400ZONED: 
                            if (length > 1)
                            {
                                for (i = 0; i < length - 1; i++)
                                    result[i] = (sbyte)ObField.Identity(0xf9);
                            }
                            result[length - 1] = (sbyte)ObField.Identity(0xd9); break; //0xd9
                        case ObField.AS400BINARY: 
                            length = 2;
                            if (DesignLength > 4)
                            {
                                length = 4;
                                result[0] = (sbyte)ObField.Identity(0xc4);
                                result[1] = 0x65;
                                result[2] = 0x36;
                                result[3] = 0x01;
                                result[4] = 0x00;
                            }
                            else
                            {
                                result[0] = (sbyte)ObField.Identity(0xd8);
                                result[1] = (sbyte)ObField.Identity(0xf1);
                                result[2] = 0x00;
                            }
                            break;
                    } break;
                default: 
                    break;

            }
            return result;
        }

        public bool isHiVal()
        {
            return FldState == HIVAL;
        }

        public bool isLoVal()
        {
            return FldState == LOVAL;
        }

        public bool isNull()
        {
            return FldState == NULL;
        }

        /// <summary>
        /// True for any state other than NORMAL, whether NULL, LOVAL, EMPTY or HIVAL.
        /// </summary>
        public bool hasState()
        {
            return !(FldState == NORMAL);
        }

        /// <summary>
        /// Turned on only by setSpecialVal; nothing in this class turns it off again.
        /// </summary>
        public bool hasSpecialValues()
        {
            return this.m_specialVal;
        }

        /// <summary>
        /// Needs both the exist-mask bit and a non-null stored value. A combined mask such as 3
        /// passes the AND test, but getSpecialVal(3) returns null, so the result is false.
        /// </summary>
        public bool hasSpecialValues(int state)
        {
            if ((m_existMask & state) == 0)
                return false;
            if (getSpecialVal(state) == null)
                return false;
            else
                return true;
        }

        public bool hasSpecialValuesWithLP(int state)
        {
            if ((m_lpMask & state) == 0)
                return false;
            else
                return true;
        }

        //Special Value Field methods  (NLEH Support)
        public void  setHiVal()
        {
            // Writes the state directly and, when special values are enabled, replaces Data with
            // the stored value, which is null if none was supplied. setLoVal and setNull work the
            // same way.
            m_fldState = ObField.HIVAL;
            if (hasSpecialValues())
                Data = m_hiVal;
        }

        public void  setLoVal()
        {
            m_fldState = ObField.LOVAL;
            if (hasSpecialValues())
                Data = m_loVal;
        }

        public void  setNull()
        {

            m_fldState = ObField.NULL;
            if (hasSpecialValues())
                Data = m_nullVal;
        }

        //Method to set the special values based on bit encoded values
        protected void setSpecialVal(short exist, short lp, System.Object emptyObj, System.Object nullObj, System.Object highObj, System.Object lowObj)
        {
            // The masks must be stored before the hasSpecialValuesWithLP checks, which read
            // m_lpMask, and setDefaults must run last so that it fills only the states lacking a
            // caller value. For example, with exist 15 and lp 1, only nullObj is kept, and the
            // other three values come from getSpecialFieldValue.
            m_specialVal = true;
            m_lpMask = lp;
            m_existMask = exist;
            if (hasSpecialValuesWithLP(ObField.NULL))
                m_nullVal = nullObj;
            if (hasSpecialValuesWithLP(ObField.EMPTY))
                m_emptyVal = emptyObj;
            if (hasSpecialValuesWithLP(ObField.HIVAL))
                m_hiVal = highObj;
            if (hasSpecialValuesWithLP(ObField.LOVAL))
                m_loVal = lowObj;

            setDefaults();
        }

        public System.Object getSpecialVal(int state)
        {
            switch (state)
            {
                case ObField.NULL: 
                    return m_nullVal;
                case ObField.EMPTY: 
                    return m_emptyVal;
                case ObField.HIVAL: 
                    return m_hiVal;
                case ObField.LOVAL: 
                    return m_loVal;
                default: 
                    return null;
            }
        }

        /// <summary>
        /// In the base class this returns the same values as getSpecialVal; because it is virtual,
        /// a subclass can return a different form for OLE DB.
        /// </summary>
        public virtual System.Object getSpecialValForOLEDB(int state)
        {
            switch (state)
            {
                case ObField.NULL:
                    return m_nullVal;
                case ObField.EMPTY:
                    return m_emptyVal;
                case ObField.HIVAL:
                    return m_hiVal;
                case ObField.LOVAL:
                    return m_loVal;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Supplies the value of a state for a given application and environment; in this class
        /// only setDefaults calls it.
        /// </summary>
        public abstract System.Object getSpecialFieldValue(int state, ObApplication app, System.String env);
        /// <summary>
        /// Fills each state whose stored value is still null and whose bit is not in m_lpMask.
        /// Nothing is filled when no application can be found, and a null returned by
        /// getSpecialFieldValue leaves that state without a value.
        /// </summary>
        internal void  setDefaults()
        {
            ObApplication appl = M_ObApp;

                //env, runtime system and panel types do not have special field values
                //this is important because only LEAF field objects need special field values (i.e. SQL null, AS400 empty, null)

            if (appl == null)
                return;
            System.String env = M_ObApp.Environment2;

            if (m_nullVal == null && !hasSpecialValuesWithLP(ObField.NULL))
                m_nullVal = getSpecialFieldValue(ObField.NULL, appl, env);

            if (m_emptyVal == null && !hasSpecialValuesWithLP(ObField.EMPTY))
                m_emptyVal = getSpecialFieldValue(ObField.EMPTY, appl, env);

            if (m_hiVal == null && !hasSpecialValuesWithLP(ObField.HIVAL))
                m_hiVal = getSpecialFieldValue(ObField.HIVAL, appl, env);

            if (m_loVal == null && !hasSpecialValuesWithLP(ObField.LOVAL))
                m_loVal = getSpecialFieldValue(ObField.LOVAL, appl, env);
        }


        public void convertStateToContent()
        {
            // Puts the current state's stored value into Data, but only for a non-NORMAL state
            // without a caller-given value that has an exist bit and a non-null value.
            if (hasState() && (m_lpMask & m_fldState) == 0 && hasSpecialValues(m_fldState))
                Data = getSpecialVal(m_fldState);
        }

        //***** Utilities

        protected System.String createNumericString(int length, int decLength, bool negative)
        {
            // Builds the largest magnitude text for a size: (3, 2, true) gives "-999.99" and (4,
            // 0, false) gives "9999".
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (negative)
                sb.Append('-');
            
            for (int j = 0; j < length; j++)
                sb.Append('9');
            
            if (decLength > 0)
            {
                sb.Append('.');
                for (int j = 0; j < decLength; j++)
                    sb.Append('9');
            }
            
            return sb.ToString();
        }

        /// <summary>
        /// Reduces the field's text to a number string for the numeric constructors. With en-US
        /// separators, "1,234.50" becomes "1234.50".
        /// </summary>
        private System.String convertToNumString()
        {
            System.String rStr = this.ToString();
            System.String tmpGroupSep = NumGroupSeparator;

            // When the culture's decimal separator is a comma, the group separator is taken as a
            // dot whatever the culture says.
            if (NumDecimalSeparator == ",")
                if (tmpGroupSep != ".")
                    tmpGroupSep = ".";

            int dPoint = rStr.LastIndexOf(NumDecimalSeparator);
            int gSep = rStr.LastIndexOf(tmpGroupSep);

            // The later of the last decimal separator and the last group separator is kept as the
            // decimal point.
            if (gSep > dPoint)
                dPoint = gSep;

            System.String numString = "";
            for (int j = 0; j < rStr.Length; j++)
            {
                // Digits, the chosen separator, signs and 'E' are kept, and other dots and commas
                // are dropped. Any other character ends the scan, so "12 kg" gives "12".
                if (Char.IsDigit(rStr[j]) || j == dPoint || rStr[j] == '-' || rStr[j] == '+' || rStr[j] == 'E')
                    numString = numString + rStr[j];
                else if (rStr[j] != '.' && rStr[j] != ',')
                    break;
            }

            // A dot kept at this point is turned into the culture's decimal separator.
            rStr = numString.Replace(".", NumDecimalSeparator);//cvt back to LConv

            return rStr;
        }

        /// <summary>
        /// The base version returns null; toObLongFld and toObLLongFld use it for date-group
        /// fields.
        /// </summary>
        public virtual System.String toStringWithoutSeparators()
        {
            return null;
        }

        /// <summary>
        /// Passing a literal through this method makes it a non-constant value, so a cast such as
        /// (sbyte)Identity(0xf0) wraps to a negative sbyte instead of being refused as an
        /// out-of-range constant conversion.
        /// </summary>
        public static byte Identity(byte literal)
        {
            return literal;
        }

        /// <summary>
        /// Tests FldType, not FldGroup, and accepts eight type codes; ObChar, the date and time
        /// types, ObObj and ObBlob give false.
        /// </summary>
        public bool isNumericType()
        {
            if (FldType == ObField.ObByte || FldType == ObField.ObDbl || FldType == ObField.ObInt || FldType == ObField.ObLongDbl || FldType == ObField.ObLong || FldType == ObField.ObLLong || FldType == ObField.ObSgl || FldType == ObField.ObFixedDec)
                return true;
            else
                return false;
        }

	}
}
