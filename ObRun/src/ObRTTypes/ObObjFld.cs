/*
 * Holds an arbitrary object in ObField's Data, exposed through Value. Arithmetic leaves values
 * unchanged and ordering comparisons are always false. Every constructor calls initFld before
 * setting any attributes. The design-attribute constructors end in setEmpty, which sets the state
 * to NORMAL with a null value, so isEmpty is true. Equality uses object ==, which compares
 * references.
 */
using System;
using ObRun.ObMain;
using ObRun.ObEnvironment;
namespace ObRun.ObRTTypes
{
    [Serializable()] public sealed class ObObjFld : ObField
	{
		public Object Value
		{
			get
			{
				return Data;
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
				// Copies the first DesignLength entries of the numeric default, e.g. 5 sbytes when
				// DesignLength is 5; the source array must be at least that long.
				int length = DesignLength;
				sbyte[] msgArray = getAS400ContentNumberDefault(length, FldState);
				sbyte[] ret = new sbyte[length];
				for (int i = 0; i < ret.Length; i++)
					ret[i] = msgArray[i];
				return ret;
			}
			
		}
		
		public ObObjFld()
		{
			initFld();
			setEmpty();
		}
		public ObObjFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, String correlName):this(fldUsage, length, decimals, as400Type, implName, correlName, null)
		{
		}
		public ObObjFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, String correlName, ObApplication obapp)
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
		public ObObjFld(String strValue)
		{
			initFld();
			// fromString(null) gives a NORMAL field with a null value, which isEmpty reports as
			// empty.
			fromString(strValue);
		}
		public ObObjFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, int existMask, String emptyVal, String nullVal, String loVal, String hiVal, int lpMask, String correlName):this(fldUsage, length, decimals, as400Type, implName, existMask, emptyVal, nullVal, loVal, hiVal, lpMask, correlName, null)
		{
		}
		public ObObjFld(sbyte fldUsage, int length, int decimals, char as400Type, String implName, int existMask, String emptyVal, String nullVal, String loVal, String hiVal, int lpMask, String correlName, ObApplication obapp)
		{
			M_ObApp = obapp;
			initFld();
			FldUsage = fldUsage;
			DesignLength = length;
			DesignDecimals = decimals;
			AS400DataType = as400Type;
			ImplName = implName;
			CorrelatedName = correlName;
			// The masks are cast to short, so an int above 32767 wraps, e.g. 0x10001 becomes 1.
			setSpecialVal((short) existMask, (short) lpMask, null, null, null, null);
			setEmpty();
		}
		
		protected override void  initFld()
		{
			// Fixes the type, sets group 4, uses a zero CLength and has no default empty value;
			// the constructors set their design attributes only after this call.
			FldType = ObField.ObObj;
			FldGroup = 4;
			CLength = 0;
			m_defaultemptyVal = null;
		}
		
		public  override void  fromString(String strValue)
		{
			FldState = ObField.NORMAL;
			Value = strValue;
		}
		
		public override void  set_Renamed(ObField value)
		{
			Value = value.Data;
			FldState = ObField.NORMAL;
		}
		public override ObField modulus(ObField value)
		{
			// Only this modulus overload returns its argument; every other arithmetic method
			// returns this field unchanged.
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
		public override bool isEqual(ObField value)
		{
			// This is reference equality, so a string built at run time differs from an equal
			// string held by another field, while two uses of the same interned literal compare
			// equal.
			return value.Data == Value;
		}
		
		public override bool isNotEqual(ObField value)
		{
			return !(value.Data == Value);
		}
		/// <summary>
		/// Ordering is undefined for objects, so all four ordering comparisons return false.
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
		
		public override System.String ToString()
		{
			return Value == null ? "" : Value.ToString();
		}
		
		public override void  assign(ObField field)
		{
			FldState = ObField.NORMAL;
			Value = field.Data;
		}
		
		public override void  castFrom(ObField field)
		{
			Value = field.Data;
			FldState = ObField.NORMAL;
		}
		
		protected internal override void  setReadState()
		{
		}
		
		public override bool isEmpty()
		{
			// State 4 counts as empty, any other non-NORMAL state does not, and a NORMAL field is
			// empty only when Value is null.
			if (FldState == 4)
				return true;
			if (FldState != ObField.NORMAL)
				return false;
			
			return Value == null;
		}
		
		public override void  setEmpty()
		{
			FldState = ObField.NORMAL;
			Value = null;
		}
		
		public override bool isAS400StateDefault(String text, int state)
		{
			return false;
		}
		
		/// <summary>
		/// Returns null for every state, application and environment.
		/// </summary>
		public override Object getSpecialFieldValue(int state, ObApplication app, System.String env)
		{
			
			// no corresponding extended property yet
			return null;
		}

        #region ISerializable Members

        /// <summary>
        /// There is no extra state to restore, since Value is stored in the base Data.
        /// </summary>
        private ObObjFld(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion


        public override object Clone()
        {
            return null;
        }
	} // class
} // namespace
