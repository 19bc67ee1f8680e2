/*
 * Represents a field whose data is a byte array and fits it into the generic ObField operations.
 * Each constructor calls initFld to fix the type codes and build a one-byte zero default. It then
 * applies any design settings, and most constructors then call setEmpty so the field starts in the
 * NORMAL state holding that default. Assignment-style members take another field's Data and mark
 * the field NORMAL. Equality compares array contents, all ordering comparisons return false,
 * arithmetic returns a field without computing anything, and ToString renders the bytes as Base64.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using ObRun;
using ObRun.ObMain;
using ObRun.ObDatabase;
using ObRun.ObRTTypes;
namespace ObRun.ObRTTypes
{
	[Serializable()]
    public sealed class ObBlobFld:ObField
    {
        #region public properties
        /// <summary>
        /// The getter casts Data to byte[], so a non-null Data of another type, such as one taken
        /// from a different field kind, throws InvalidCastException here.
        /// </summary>
        public byte[] Value
        {
            get
            {
                return (byte[]) Data;
            }
			
            set
            {
                Data = value;
            }
			
		}
		
        /// <summary>
        /// Copies the first DesignLength entries of the base default content, so that array must be
        /// at least DesignLength long or the loop throws; with DesignLength 4, entries 0 to 3 go
        /// into a new four-entry array.
        /// </summary>
        public override sbyte[] AS400ContentDefault
        {
            get
            {
                int ln = this.DesignLength;
                sbyte[] fldContent = getAS400ContentNumberDefault(ln, this.FldState);
                sbyte[] content = new sbyte[ln];
                for (int i = 0; i < content.Length; i++)
                {
                    content[i] = fldContent[i];
                }
                return content;
            }
        }
        #endregion public properties
        #region constructors
        public ObBlobFld(): base()
        {
            initFld();
            setEmpty();
        }
        /// <summary>
        /// Same as the next constructor, with no application.
        /// </summary>
        public ObBlobFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName) : this(fldUsage, length, decimals, as400Type, implName, correlName,null)
        {
        }
        /// <summary>
        /// M_ObApp is set before initFld, and setEmpty runs after the design settings so the new
        /// field is NORMAL and holds the default array.
        /// </summary>
        public ObBlobFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, string correlName, ObApplication obapp):base()
        {
            this.M_ObApp = obapp;
            initFld();
            this.FldUsage = fldUsage;
            this.DesignLength = length;
            this.DesignDecimals = decimals;
            this.AS400DataType = as400Type;
            this.ImplName = implName;
            this.CorrelatedName = correlName;
            setEmpty();
        }
        /// <summary>
        /// Unlike the other constructors, this one applies no design settings and does not call
        /// setEmpty.
        /// </summary>
        public ObBlobFld(string strValue)
        {
            initFld();
            fromString(strValue);
        }
        public ObBlobFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, int existMask, string emptyVal, string nullVal,
                     string loVal, string hiVal, int lpMask, string correlName)
            : this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal,
                     loVal, hiVal, lpMask, correlName,null)
        { }
        public ObBlobFld(sbyte fldUsage, int length, int decimals, char as400Type, string implName, int existMask, string emptyVal, string nullVal,
                     string loVal, string hiVal, int lpMask, string correlName, ObApplication obapp):base()
        {
            this.M_ObApp = obapp;
            initFld();
            this.FldUsage = fldUsage;
            this.DesignLength = length;
            this.DesignDecimals = decimals;
            this.AS400DataType = as400Type;
            this.ImplName = implName;
            this.CorrelatedName = correlName;

            // Both masks are cast to short, so they must fit in 16 bits; the four value slots are
            // passed as null.
            setSpecialVal((short)existMask, (short)lpMask, null, null, null, null);

            setEmpty();
        }
        #endregion constructors
        /// <summary>
        /// Runs first in every constructor; DataType comes from the one-byte zero default, which
        /// makes it byte[], and CLength is zero.
        /// </summary>
        protected override void initFld()
		{
            // Set the field type
            FldType = 14;
			FldGroup = 5;
			
            CLength = 0;
			// Set the default empty value
			m_defaultemptyVal = new byte[1];
			((byte[]) m_defaultemptyVal)[0] = 0;

            // Set the data type
            DataType = m_defaultemptyVal.GetType();
		}

		public override void  fromString(System.String strValue)
		{
			FldState = ObField.NORMAL;
		}
		
		/// <summary>
		/// Takes the other field's Data with no check that it holds a byte array.
		/// </summary>
		public override void  set_Renamed(ObField value)
		{
			Data = value.Data;
			FldState = ObField.NORMAL;
		}
		
		/// <summary>
		/// Arithmetic leaves this field unchanged: every overload returns this field, except the
		/// one-argument modulus, which returns its argument.
		/// </summary>
		public override ObField modulus(ObField value)
		{
			return value;
		}
        public override ObField modulus(ObField value, int length, int declength)
        {
            return this;
        }
        public override ObField add(ObField value)
		{
			return this;
		}
		
		public override ObField subtract(ObField value)
		{
			return this;
		}
		
		public override ObField divide(ObField value)
		{
			return this;
		}
        public override ObField divide(ObField value, int length, int declength)
        {
            return this;
        }
        public override ObField multiply(ObField value)
		{
			return this;
		}
		
		/// <summary>
		/// Compares the contents of the two byte arrays.
		/// </summary>
		public override bool isEqual(ObField value)
		{
			// Two distinct arrays {1,2} and {1,2} compare equal, as do two null values; a
			// non-array Data is compared with its own Equals.
			return System.Collections.StructuralComparisons.StructuralEqualityComparer.Equals(value.Data, Value);
		}
		
		public override bool isNotEqual(ObField value)
		{
			return !isEqual(value);
		}
		
		/// <summary>
		/// Blob data has no order: all four ordering tests return false, even when the contents are
		/// equal.
		/// </summary>
		public override bool isGreaterThan(ObField value)
		{
			return false;
		}
		
		public override bool isLessThan(ObField value)
		{
			return false;
		}
		
		public override bool isGreaterThanOrEqual(ObField value)
		{
			return false;
		}
		
		public override bool isLessThanOrEqual(ObField value)
		{
			return false;
		}
		
		/// <summary>
		/// The bytes as Base64 text; a field with no data gives an empty string.
		/// </summary>
		public override System.String ToString()
		{
            // The default empty array {0} gives "AA==", not an empty string.
            return Value == null ? "" : Convert.ToBase64String(Value);
		}
		
		/// <summary>
		/// Works like set_Renamed and castFrom, except that the state is set before the data.
		/// </summary>
		public override void  assign(ObField field)
		{
			FldState = ObField.NORMAL;
			Data = field.Data;
		}
		
		public override void  castFrom(ObField field)
		{
			Data = field.Data;
			FldState = ObField.NORMAL;
		}


        // This method must be called when an application reads a value from the database
        override internal protected void setReadState()
        {
            // Does nothing, isn't needed
        }
		
		public override bool isEmpty()
		{
            // State 4 counts as empty and every other non-NORMAL state as not empty; in the NORMAL
            // state only a null Value is empty.
            if (FldState == 4)
                return true;
            else if (FldState != ObField.NORMAL)
                return false;
            else
                return Value == null;
		}
		
		public override void  setEmpty()
		{
			// Puts back the one-byte zero array built by initFld as the field's data.
			FldState = ObField.NORMAL;
			Value = (byte[]) m_defaultemptyVal;
		}
        /// <summary>
        /// No text is recognised as a default state, and no special value exists for any state.
        /// </summary>
        public override bool isAS400StateDefault(string text, int state)
        {
            return false;
        }

        public override System.Object getSpecialFieldValue(int state, ObRun.ObMain.ObApplication app, System.String env)
        {
            return null;
        }

        #region Constructor for serialization
        /// <summary>
        /// Used by the serialization formatter; ObField restores all state, since GetObjectData
        /// adds nothing of its own.
        /// </summary>
        private ObBlobFld(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        #endregion
        #region Get data for serialization
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
        #endregion
        #region ICloneable Members

        public override object Clone()
        {
            return null;
        }
        #endregion
    }
}
