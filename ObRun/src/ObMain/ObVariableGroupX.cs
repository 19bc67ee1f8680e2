/*
 * Holds an ordered, named set of variables for one parameter group and moves their field values
 * between in-memory objects and several wire and data formats. Variables are registered with
 * addVariable or addVariableArray. Each call appends to a name list and a parallel type-tag list,
 * and maps the name to its object in a Hashtable. Every reader and writer walks the name list in
 * that order and flattens each entry into ObField objects through getObFieldsFromVar, so
 * registration order fixes the layout. That flattened sequence is exchanged as zero-padded text
 * records (WINC), length-prefixed binary (Java), fixed-length character and zoned or packed
 * records with a size/offset header (AS400), string lists and DataSet tables. The sending and
 * receiving sides of one format must register the same variables in the same order.
 */
namespace ObRun.ObMain
{
	
	using ObCharFld = ObRun.ObRTTypes.ObCharFld;
	using ObDateFld = ObRun.ObRTTypes.ObDateFld;
	using ObTimeFld = ObRun.ObRTTypes.ObTimeFld;
	using ObTimeStampFld = ObRun.ObRTTypes.ObTimeStampFld;
	using ObIntFld = ObRun.ObRTTypes.ObIntFld;
	using ObFixedDecFld = ObRun.ObRTTypes.ObFixedDecFld;
	using ObLongFld = ObRun.ObRTTypes.ObLongFld;
	using ObDblFld = ObRun.ObRTTypes.ObDblFld;
	using ObLLongFld = ObRun.ObRTTypes.ObLLongFld;
	using ObLongDblFld = ObRun.ObRTTypes.ObLongDblFld;
	using ObSglFld = ObRun.ObRTTypes.ObSglFld;
	using ObByteFld = ObRun.ObRTTypes.ObByteFld;
	using ObBlobFld = ObRun.ObRTTypes.ObBlobFld;
	using ObField = ObRun.ObRTTypes.ObField;
	using ObEBCDICEncoding = ObRun.ObComms.ObEBCDICEncoding;
	using ObSupportClass = ObRun.ObUtils.ObSupportClass;
	using System;
	using System.Collections;
	using System.Data;
	using System.Globalization;
	using System.IO;
	using System.Reflection;
	using System.Runtime.Serialization;
	using System.Text;
	
	/// <summary>
	/// The group stores no values of its own. It holds ObVariableX objects (single or arrays), and
	/// their ObField lists carry the data. Serialization and cloning are implemented further down
	/// through ObSupportClass and reflection.
	/// </summary>
	[Serializable]
	public class ObVariableGroupX:System.ICloneable, System.Runtime.Serialization.ISerializable
	{
		virtual public ObRun.ObRTTypes.ObCharFld ReturnedStatus
		{
			set
			{
			}
			
		}
		/// <summary>
		/// The setter registers this group with the new owner through addChild. Assigning null only
		/// clears the link; it does not call removeChild on the previous owner.
		/// </summary>
		virtual public ObFunction OwnerFncData
		{
			get
			{
				return m_parent;
			}
			
			set
			{
				m_parent = value;
				if (m_parent != null)
					m_parent.addChild(this);
			}
			
		}
		/// <summary>
		/// Assigned only by the constructors. It stays null when the owner's getCallMgr() returns
		/// null, or when the parameterless constructor is used. The exception handlers in
		/// specialValueFromStream, fieldValueFromStream and copy log through this value.
		/// </summary>
		virtual public ObApplication M_ObApp
		{
			get
			{
				return m_app;
			}
			
		}
		// State variables
		[NonSerialized]
		public static string VT_INPUT = string.Intern("VT_INPUT");
		/// <summary>
		/// Interned, so group types assigned from these constants can be compared by reference as
		/// well as by value.
		/// </summary>
		[NonSerialized]
		public static string VT_OUTPUT = string.Intern("VT_OUTPUT");
		[NonSerialized]
		public static string VT_LOCAL = string.Intern("VT_LOCAL");
		[NonSerialized]
		public static string VT_CALLS = string.Intern("VT_CALLS");
		[NonSerialized]
		public static string VT_ENVIRONMENT = string.Intern("VT_ENVIRONMENT");


		/// <summary>
		/// Owning function. clearReferences calls removeChild on it, so it must be non-null when
		/// that method runs.
		/// </summary>
		[NonSerialized]
		protected internal ObFunction m_parent;
		[NonSerialized]
		private ObApplication m_app;


		[NonSerialized]
		public string m_groupType;
		/// <summary>
		/// Synchronized wrapper, so concurrent addChild and removeChild calls take a lock.
		/// clearReferences casts every entry to ObVariableX.
		/// </summary>
		[NonSerialized]
		public ArrayList m_children;
		/// <summary>
		/// These three collections move together: the Hashtable maps a name to an ObVariableX or an
		/// ObVariableX[]; the type list holds the boxed sbyte tag at the same index as the name in
		/// the name list; the name list gives the walk order used by every reader and writer.
		/// </summary>
		public Hashtable m_variablegroup_valiables;
		public ArrayList m_variablegroup_valiables_type;
		public ArrayList m_variablegroup_valiables_var;
	
	
		/// <summary>
		/// Static template shared by every instance. It is built once on first access of
		/// FunctionCallDataSet.
		/// </summary>
		[NonSerialized]
		public static DataSet m_functionCallDataSet;
		


		public static readonly string STR_Environment = "Environment";
		public static readonly string STR_FunctionName = "FunctionName";
		public static readonly string STR_Type = "Type";
		public static readonly string STR_Language = "Language";
		public static readonly string STR_Location = "Location";
		public static readonly string STR_Empty = "";
		public static readonly string STR_CSharp = "C#";
		public static readonly string STR_ObIn = "_ObIn";
		public static readonly string STR_ObFnc = "_ObFnc";
		public static readonly string STR_In = "In";
		public static readonly string STR_Out = "Out";


		/// <summary>
		/// The const copies carry the same values as the static readonly tags below, because the
		/// switch statements in countVariables and addToHeader need compile-time constants as case
		/// labels.
		/// </summary>
		public const sbyte type_var = 0;
		public const sbyte type_var_array = 1;
		public static readonly sbyte variable = 0;
		public static readonly sbyte variable_array = 1;

		/// <summary>
		/// Lazily builds a one-table template named CallInfo with five nullable, non-unique string
		/// columns: Environment, FunctionName, Type, Language and Location.
		/// </summary>
		public DataSet FunctionCallDataSet
		{
			get
			{
				if (m_functionCallDataSet == null)
				{
					DataTable t = new DataTable("CallInfo");
					
					DataColumn col = new DataColumn();
					
					col.DataType = System.Type.GetType("System.String");
					
					col.ColumnName = STR_Environment;
					
					col.AutoIncrement = false;
					
					col.Caption = "Environment";
					
					col.ReadOnly = false;
					
					col.Unique = false;
					t.Columns.Add(col);

					col = new DataColumn();
					
					col.DataType = System.Type.GetType("System.String");
					
					col.ColumnName = STR_FunctionName;
					
					col.AutoIncrement = false;
					
					col.Caption = "Function Name";
					
					col.ReadOnly = false;
					
					col.Unique = false;
					t.Columns.Add(col);
					
					col = new DataColumn();
					
					col.DataType = System.Type.GetType("System.String");
					
					col.ColumnName = STR_Type;
					
					col.AutoIncrement = false;
					
					col.Caption = "Type";
					
					col.ReadOnly = false;
					
					col.Unique = false;
					t.Columns.Add(col);
					
					col = new DataColumn();
					
					col.DataType = System.Type.GetType("System.String");
					
					col.ColumnName = STR_Language;
					
					col.AutoIncrement = false;
					
					col.Caption = "Language";
					
					col.ReadOnly = false;
					
					col.Unique = false;
					t.Columns.Add(col);
					
					col = new DataColumn();
					
					col.DataType = System.Type.GetType("System.String");
					
					col.ColumnName = STR_Location;
					
					col.AutoIncrement = false;
					
					col.Caption = "Location";
					
					col.ReadOnly = false;
					
					col.Unique = false;
					t.Columns.Add(col);
					DataSet ds = new DataSet();
					ds.Tables.Add(t);
					m_functionCallDataSet = ds;
				}
				// DataSet.Clone copies the schema but no rows. Each caller therefore gets its own
				// empty CallInfo table and can add a row without touching the shared template.
				return (DataSet) (m_functionCallDataSet.Clone());
			}
			
		}


		/// <summary>
		/// Leaves all three variable collections and m_children null. They stay null until
		/// something assigns them, for example deserialization or copy.
		/// </summary>
		public ObVariableGroupX()
		{
		}
		/// <summary>
		/// m_parent is cleared before the OwnerFncData setter runs, and that setter then registers
		/// this group with the owner. The application reference is taken from the owner only when
		/// it has a call manager.
		/// </summary>
		public ObVariableGroupX(System.String groupType, ObFunction owner)
		{
			m_parent = null;
			m_groupType = groupType;
			OwnerFncData = owner;
			if (owner != null && owner.getCallMgr() != null)
			{
				m_app = owner.M_ObApp;
			}
			// Starts with capacity 10; the list grows as needed.
			m_children = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));
			
			// Creates the variable collections, so addVariable can be called right after
			// construction.
			initHashMaps();
		}
		
		public ObVariableGroupX(ObApplication obapp, System.String groupType)
		{
			m_parent = null;
			m_groupType = groupType;
			m_app = obapp;
			m_children = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));

			initHashMaps();
		}
		
		/// <summary>
		/// Creates only the collections that are still null, so running it again keeps any
		/// variables already registered.
		/// </summary>
		private void  initHashMaps()
		{
			if (m_variablegroup_valiables_type == null)
				m_variablegroup_valiables_type = new System.Collections.ArrayList();
			if (m_variablegroup_valiables == null)
				m_variablegroup_valiables = new System.Collections.Hashtable();
			if (m_variablegroup_valiables_var == null)
				m_variablegroup_valiables_var = new System.Collections.ArrayList();
		}
		/// <summary>
		/// Detaches this group from its owner and recursively releases every child before emptying
		/// and dropping the child list. The group type is nulled as well, so the group is not
		/// usable afterwards.
		/// </summary>
		virtual public void  clearReferences()
		{
			m_parent.removeChild(this);
			m_parent = null;
			m_groupType = null;
			if (m_children != null)
			{
				for (int i=0 ; i < m_children.Count ; i++)
					((ObVariableX) m_children[i]).clearReferences();
				m_children.Clear();
				m_children = null;
			}
		}
		virtual public void  addVariable(System.String fldname, ObVariableX var)
		{
			addVariables(fldname, var, variable);
		}
		virtual public void  addVariableArray(System.String fldname, ObVariableX[] var)
		{
			addVariables(fldname, var, variable_array);
		}
		/// <summary>
		/// The tag is boxed as sbyte, and countVariables and addToHeader unbox it with the same
		/// type. A duplicate name makes Hashtable.Add throw ArgumentException.
		/// </summary>
		private void  addVariables(System.String fldname, System.Object var, sbyte type)
		{
			m_variablegroup_valiables_type.Add((System.Object) (type));
			m_variablegroup_valiables_var.Add((System.Object) fldname);
			m_variablegroup_valiables.Add((System.Object) fldname, var);
		}
		/// <summary>
		/// Returns null for an unknown name. Calling it for a name registered as an array throws
		/// InvalidCastException, and getVariableArray behaves the same way for single variables.
		/// </summary>
		virtual public ObVariableX getVariable(System.String fldname)
		{
			return (ObVariableX) m_variablegroup_valiables[fldname];
		}
		virtual public ObVariableX[] getVariableArray(System.String fldname)
		{
			return (ObVariableX[]) m_variablegroup_valiables[fldname];
		}
		/// <summary>
		/// Each flattened field is read from a record of 2 + CLength bytes starting at start: a
		/// state byte, one more byte, then a zero-terminated value. For example, with CLength 10 a
		/// record "s 0 A B C" plus seven zeros yields "ABC", and start then moves 12 bytes on. This
		/// mirrors writeVariablesToWINC.
		/// </summary>
		virtual public void  readVariablesFromWINC(sbyte[] c, int start, Encoding encoding)
		{
			String fldname;
			ObField[] flds;
			ObField fld;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					fld = flds[j];
					sbyte state = specialValueFromStream(c, start);
					start += 2;
					// The value text is decoded even when the state byte is non-zero; in that case
					// it is not used.
					String str = fieldValueFromStream(c, start, encoding);
					// A non-zero state byte marks a special value and is stored as the field
					// state. Only state 0 parses the text into the field.
					if (state != 0)
					{
						fld.FldState = state;
					}
					else
					{
						fld.fromString(str);
					}
					start += fld.CLength;
				}
			}
		}
		/// <summary>
		/// Reads, for each flattened field, one signed state byte. Only when that byte is 0 does a
		/// type-specific payload follow, in the layout writeVariablesToJava produces.
		/// Variable-length types (char, fixed decimal, date, time, timestamp, blob) carry an Int32
		/// byte count followed by UTF-8 text or raw bytes.
		/// </summary>
		virtual public void  readVariablesFromJava(System.IO.BinaryReader reader)
		{
			String fldname;
			ObField[] flds;
			ObField fld;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					fld = flds[j];
					sbyte state = reader.ReadSByte();
					if (state != 0)
					{
						fld.FldState = state;
					}
					else
					{
						switch (fld.FldType)
						{
							
							case ObField.ObChar: 
								int strlen = reader.ReadInt32();
								// A zero length leaves the field's previous value in place instead
								// of setting an empty string.
								if (strlen > 0)
									((ObCharFld) fld).Value = Encoding.UTF8.GetString(readBytesInChunks(reader, strlen));
								break;
							
							case ObField.ObInt: 
								((ObIntFld) fld).Value = reader.ReadInt32();
								break;
							
							case ObField.ObFixedDec: 
								System.String decStr = System.Text.Encoding.UTF8.GetString(readBytesInChunks(reader, reader.ReadInt32()));
								// NumberStyles.Any with the invariant culture accepts the
								// '.'-separated text written with the en-US culture on the writing
								// side.
								System.Decimal dec = System.Decimal.Parse(decStr, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
								((ObFixedDecFld) fld).Value = dec;
								break;
							
							case ObField.ObLong: 
								((ObLongFld) fld).Value = reader.ReadInt64();
								break;
							
							case ObField.ObDbl: 
								((ObDblFld) fld).Value = reader.ReadDouble();
								break;
							
							case ObField.ObLLong: 
								((ObLLongFld) fld).Value = reader.ReadInt64();
								break;
							
							case ObField.ObLongDbl: 
								((ObLongDblFld) fld).Value = reader.ReadDouble();
								break;
							
							case ObField.ObDate: 
								System.String dateStr = System.Text.Encoding.UTF8.GetString(readBytesInChunks(reader, reader.ReadInt32()));
								// DateTime.Parse uses the current culture. The writer produces a
								// yyyy-MM-dd text, and the timestamp case below receives
								// yyyy-MM-dd HH:mm:ss.
								System.DateTime date = System.DateTime.Parse(dateStr);
								((ObDateFld) fld).Value = date;
								break;
							
							case ObField.ObTime: 
								System.String timeStr = System.Text.Encoding.UTF8.GetString(readBytesInChunks(reader, reader.ReadInt32()));
								System.TimeSpan time = System.TimeSpan.Parse(timeStr);
								((ObTimeFld) fld).Value = time;
								break;
							
							case ObField.ObTimeStamp: 
								System.String timestampStr = System.Text.Encoding.UTF8.GetString(readBytesInChunks(reader, reader.ReadInt32()));
								System.DateTime timestamp = System.DateTime.Parse(timestampStr);
								((ObTimeStampFld) fld).Value = timestamp;
								break;
							
							case ObField.ObSgl: 
								((ObSglFld) fld).Value = reader.ReadSingle();
								break;
							
							case ObField.ObByte: 
								((ObByteFld) fld).Value = reader.ReadSByte();
								break;
							
							case ObField.ObBlob: 
								int blobLen = reader.ReadInt32();
								((ObBlobFld) fld).Value = readBytesInChunks(reader, blobLen);
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Counts up to 81920 bytes are read in one call; larger counts are read in 81920-byte
		/// pieces into a MemoryStream. For example, 200000 bytes are read as 81920 + 81920 + 36160.
		/// </summary>
		private static byte[] readBytesInChunks(System.IO.BinaryReader reader, int count)
		{
			const int chunkSize = 81920;
			if (count <= chunkSize)
				return reader.ReadBytes(count);
			using (MemoryStream ms = new MemoryStream())
			{
				int remaining = count;
				while (remaining > 0)
				{
					byte[] chunk = reader.ReadBytes(Math.Min(remaining, chunkSize));
					// An empty read means the stream has ended. The result is then shorter than
					// count instead of the loop spinning.
					if (chunk.Length == 0)
						break;
					ms.Write(chunk, 0, chunk.Length);
					remaining -= chunk.Length;
				}
				return ms.ToArray();
			}
		}
		/// <summary>
		/// Consumes one string per flattened field, in group order, from index 0 upward. strArray
		/// must therefore hold at least countFields() entries.
		/// </summary>
		virtual public void  readVariables(String[] strArray)
		{
			int pos = 0;
			String fldname;
			ObField[] flds;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					flds[j].fromString(strArray[pos]);
					pos++;
				}
			}
		}
		/// <summary>
		/// Writes each flattened field as a state byte, a zero byte, and the encoded value,
		/// zero-padded to CLength bytes. The result is exactly what readVariablesFromWINC expects.
		/// </summary>
		virtual public void  writeVariablesToWINC(MemoryStream buffer, Encoding encoding)
		{
			String fldname;
			ObField[] flds;
			ObField fld;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					fld = flds[j];
					// WinC compatibility: parameters of date, time
					//and timestamp types are initialized as "period".
					if (((fld.FldType == ObField.ObDate) ||
						(fld.FldType == ObField.ObTime) ||
						(fld.FldType == ObField.ObTimeStamp))
						&& fld.isEmpty())
						buffer.WriteByte((byte) 4);
					else
						buffer.WriteByte((byte) fld.FldState);
					// This second header byte keeps the record at 2 + CLength bytes; the reader
					// skips it with start += 2.
					buffer.WriteByte(0);
					String str = fld.ToString();
					// Empty date, time and timestamp fields without a length-prefixed special
					// value of 4 are sent as the type's zero constant instead of their ToString
					// text.
					if (!fld.hasSpecialValuesWithLP(4) && (fld.isEmpty()))
					{
						if (fld.FldType == ObField.ObDate)
							str = ObDateFld.ObDateFld_0000_00_00_hyphen;
						if (fld.FldType == ObField.ObTime)
							str = ObTimeFld.ObTimeFld_00_00_00;
						if (fld.FldType == ObField.ObTimeStamp)
							str = ObTimeStampFld.ObTimeStampFld_0000_00_00_00_00_00;
					}
					byte[] stream = encoding.GetBytes(str);
					// Truncating to CLength - 1 bytes guarantees at least one trailing zero, which
					// fieldValueFromStream needs as a terminator. For example, a 12-byte value
					// with CLength 10 keeps 9 bytes plus 1 zero.
					if (stream.Length > fld.CLength - 1)
					{
						int len = fld.CLength - 1;
						byte[] newStream = new byte[len];
						for (int k = 0; k < len; k++)
						{
							newStream[k] = stream[k];
						}
						stream = newStream;
					}
					buffer.Write(stream, 0, stream.Length);
					int numTrailingZeros = fld.CLength - stream.Length;
					for (int n = 0; n < numTrailingZeros; n++)
						buffer.WriteByte((byte) 0);
				}
			}
		}
		/// <summary>
		/// Mirror of readVariablesFromJava: one state byte for each field, then a payload only for
		/// fields whose hasState() is false.
		/// </summary>
		virtual public void  writeVariablesToJava(System.IO.BinaryWriter buffer)
		{
			String fldname;
			ObField[] flds;
			ObField fld;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					fld = flds[j];
					
					buffer.Write((byte) fld.FldState);
					
					if (!fld.hasState())
					{
						switch (fld.FldType)
						{
							
							case ObField.ObChar:
								// For strings we need some extra space for writing the length
								buffer.Write(System.Text.Encoding.UTF8.GetByteCount(((ObCharFld) fld).Value));
								// The Int32 count written before the bytes is the UTF-8 byte
								// count, not the character count, so multi-byte characters
								// round-trip.
								buffer.Write(System.Text.Encoding.UTF8.GetBytes(((ObCharFld) fld).Value));
								break;
							
							case ObField.ObInt:
								buffer.Write(((ObIntFld) fld).Value);
								break;
							
							case ObField.ObFixedDec:
								// The en-US culture fixes '.' as the decimal separator, whatever
								// the culture of the current thread.
								System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
								System.String decStr = ((ObFixedDecFld) fld).Value.ToString(culture);
								buffer.Write(System.Text.Encoding.UTF8.GetByteCount(decStr));
								buffer.Write(System.Text.Encoding.UTF8.GetBytes(decStr));
								break;
							
							case ObField.ObLong:
								buffer.Write(((ObLongFld) fld).Value);
								break;
							
							case ObField.ObDbl:
								buffer.Write(((ObDblFld) fld).Value);
								break;
							
							case ObField.ObLLong:
								buffer.Write(((ObLLongFld) fld).Value);
								break;
							
							case ObField.ObLongDbl:
								buffer.Write(((ObLongDblFld) fld).Value);
								break;
							
							case ObField.ObDate:
								// The "u" pattern gives yyyy-MM-dd HH:mm:ssZ; keeping the first 10
								// characters leaves only yyyy-MM-dd.
								System.String date = ((ObDateFld) fld).Value.ToString("u");
								date = date.Remove(10, date.Length - 10); // remove time part from u format
								buffer.Write(System.Text.Encoding.UTF8.GetByteCount(date));
								buffer.Write(System.Text.Encoding.UTF8.GetBytes(date));
								break;
							
							case ObField.ObTime:
								System.String time = ((ObTimeFld) fld).Value.ToString();
								buffer.Write(System.Text.Encoding.UTF8.GetByteCount(time));
								buffer.Write(System.Text.Encoding.UTF8.GetBytes(time));
								break;
							
							case ObField.ObTimeStamp:
								// Keeping the first 19 characters of the "u" text leaves
								// yyyy-MM-dd HH:mm:ss, dropping the trailing Z designator.
								System.String timestamp = ((ObTimeStampFld) fld).Value.ToString("u");
								timestamp = timestamp.Remove(19, timestamp.Length - 19); // remove fraction of second from u format
								buffer.Write(System.Text.Encoding.UTF8.GetByteCount(timestamp));
								buffer.Write(System.Text.Encoding.UTF8.GetBytes(timestamp));
								break;
							
							case ObField.ObSgl:
								buffer.Write(((ObSglFld) fld).Value);
								break;
							
							case ObField.ObByte:
								buffer.Write(((ObByteFld) fld).Value);
								break;
							
							case ObField.ObBlob:
								// The blob length is written as Int32, matching the count the
								// reader passes to readBytesInChunks.
								buffer.Write(((ObBlobFld) fld).Value.Length);
								buffer.Write(((ObBlobFld) fld).Value);
								break;
						}
					}
				}
			}
		}
		/// <summary>
		/// Appends one string per flattened field, in the order readVariables consumes them.
		/// </summary>
		virtual public void  writeVariables(ArrayList ctrString)
		{
			String fldname;
			ObField[] flds;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					ctrString.Add(flds[j].ToString());
				}
			}
		}
		/// <summary>
		/// Fills array from startPos with each flattened field in its AS400 form. A field that has
		/// a state copies its AS400Content bytes as they are. Otherwise character fields become
		/// fixed-length encoded text, and other fields become zoned digits, packed when
		/// AS400DataType is 'p'. Positions advance by the same widths getLength adds up.
		/// </summary>
		virtual public void  writeVariablesToAS400(sbyte[] array, int startPos, ObEBCDICEncoding encoding, bool apiFunction)
		{
			sbyte[] array1 = null;
			String fldname;
			ObField[] flds;
			ObField fld;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					fld = flds[j];
					String str = null;
					if (fld.hasState())
						array1 = fld.AS400Content;
					if (fld is ObCharFld)
					{
						if (array1 == null)
						{
							// Pads or cuts the text to DesignLength through the EBCDIC encoding,
							// so each character field occupies exactly DesignLength bytes.
							str = ObSupportClass.createFixLengthString(fld.ToString(),fld.DesignLength,encoding);
							array1 = ObSupportClass.ToSByteArray(encoding.GetBytes(str));
						}
						for (int k = 0, l = startPos; k < array1.Length; k++, l++)
						{
							array[l] = array1[k];
						}
						startPos += fld.DesignLength;
						// Reset so the next field's hasState check starts from null and does not
						// reuse this field's bytes.
						array1 = null;
					}
					else if (fld is ObDateFld || fld is ObTimeFld || fld is ObTimeStampFld)
					{
						int len = fld.DesignLength;
						if (apiFunction)
						{
							if ( array1 == null)
							{
								// API calls send dates and times as separated text, which is 2
								// characters wider than DesignLength, and timestamps 4 more. For
								// example, a timestamp with DesignLength 20 takes 26 bytes.
								len += 2;
								if (fld is ObTimeStampFld)
									len += 4;
								str = ObSupportClass.createFixLengthString(fld.ToString(),len);						
								array1 = ObSupportClass.ToSByteArray(encoding.GetBytes(str));
							}
							for (int k = 0, l = startPos; k < array1.Length; k++, l++)
							{
								array[l] = array1[k];
							}
							startPos += len;
							array1 = null;
						}
						else
						{
							char[] array2 = null;
							if (array1 == null)
							{
								str = fld.toStringWithoutSeparators();
								// Without the API flag the date or time is sent as digits only:
								// zoned, then packed for 'p' fields.
								array2 = ObSupportClass.convertAsciiToZoned(str, len, fld.DesignDecimals);
								if (fld.AS400DataType == 'p')
									array2 = ObSupportClass.convertZonedToPacked(array2, len, fld.DesignDecimals);
							}
							else
							{
								array2 = new char[array1.Length];
								for (int k = 0; k < array1.Length; k++)
									array2[k] =(char)array1[k];
							}
							for (int k = 0, l = startPos; k < array2.Length; k++, l++)
							{
								array[l] = (sbyte) array2[k];
							}
							if (fld.AS400DataType == 'p')
								startPos += fld.DesignLength / 2 + 1;
							else
								startPos += fld.DesignLength;
							array1 = null;
						}
					}
					else
					{
						char[] array2 = null;
						if (array1 == null)
						{
							str = fld.ToString();
							int len = fld.DesignLength;
							array2 = ObSupportClass.convertAsciiToZoned(str, len, fld.DesignDecimals);
							if (fld.AS400DataType == 'p')
								array2 = ObSupportClass.convertZonedToPacked(array2, len, fld.DesignDecimals);
						}
						else
						{
							array2 = new char[array1.Length];
							for (int k = 0; k < array1.Length; k++)
								array2[k] =(char)array1[k];
						}
						for (int k = 0, l = startPos; k < array2.Length; k++, l++)
						{
							array[l] = (sbyte) array2[k];
						}
						if (fld.AS400DataType == 'p')
							startPos += fld.DesignLength / 2 + 1;
						else
							startPos += fld.DesignLength;
						array1 = null;
					}
				}
			}
		}
		/// <summary>
		/// Reverse of writeVariablesToAS400 using the same widths. It returns the position just
		/// past the last field, so the caller can continue with the next group in the same buffer.
		/// </summary>
		virtual public int readVariablesFromAS400(sbyte[] array, int startPos, ObEBCDICEncoding encoding, bool apiFunction)
		{
			sbyte[] array1 = null;
			String fldname;
			ObField[] flds;
			ObField fld;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					fld = flds[j];
					String str = null;
					array1 = new sbyte[fld.DesignLength];
					if (fld is ObCharFld)
					{
						for (int k = 0, l = startPos; k < array1.Length; k++, l++)
						{
							array1[k] = array[l];
						}
						startPos += fld.DesignLength;

						// getAS400State returns non-null when the raw bytes represent a special
						// state. In that case the field is not parsed from text.
						if (fld.hasSpecialValues())
							str = fld.getAS400State(ObSupportClass.ToString(array1));
						if (str == null)
						{
							str = encoding.GetString(ObSupportClass.ToByteArray(array1));
							int k = str.Length;
							// Only trailing blanks are removed, so leading spaces in character
							// data are kept.
							while ((k > 0) && (str[k - 1] == ' '))
							{
								k--;
							}
							str = str.Substring(0, k);
	
							fld.fromString(str);
						}
						str = null;
					}
					else if (fld is ObDateFld || fld is ObTimeFld || fld is ObTimeStampFld)
					{
						if (apiFunction)
						{
							int len = fld.DesignLength;
							len += 2;
							if (fld is ObTimeStampFld)
								len += 4;
							// Same widened date and time length as the writer uses for API calls.
							array1 = new sbyte[len];
							for (int k = 0, l = startPos; k < array1.Length; k++, l++)
							{
								array1[k] = array[l];
							}
							startPos += len;

							if (fld.hasSpecialValues())
								str = fld.getAS400State(ObSupportClass.ToString(array1));
							if (str == null)
							{
								str = encoding.GetString(ObSupportClass.ToByteArray(array1));
								fld.fromString(str.Trim());
							}
							str = null;
						}
						else
						{
							char[] array2;
							// A packed field is read as DesignLength/2 + 1 bytes and widened to
							// zoned digits before any comparison or parsing.
							if (fld.AS400DataType == 'p')
								array2 = new char[fld.DesignLength / 2 + 1];
							else
								array2 = new char[fld.DesignLength];
							for (int k = 0, l = startPos; k < array2.Length; k++, l++)
							{
								array2[k] = (char) array[l];
							}
							if (fld.AS400DataType == 'p')
								startPos += fld.DesignLength / 2 + 1;
							else
								startPos += fld.DesignLength;
							// Special states are checked on the zoned ASCII text, so a packed
							// field is converted into a separate array3 first. array2 stays
							// untouched for the normal path below.
							if (fld.hasSpecialValues())
							{
								char[] array3;
								if (fld.AS400DataType == 'p')
								{
									array3 = ObSupportClass.convertPackedToZoned(array2, fld.DesignLength, fld.DesignDecimals);
								}
								else
								{
									array3 = new char[array2.Length];
									for (int k = 0; k < array2.Length; k++)
										array3[k] = array2[k];									
								}
								str = fld.getAS400State(ObSupportClass.convertZonedToAscii(array3, fld.DesignLength, fld.DesignDecimals));
							}
							if (str == null)
							{
								if (fld.AS400DataType == 'p')
									array2 = ObSupportClass.convertPackedToZoned(array2, fld.DesignLength, fld.DesignDecimals);

								str = ObSupportClass.convertZonedToAscii(array2, fld.DesignLength, fld.DesignDecimals);
								fld.fromString(str.Trim());
							}
							str = null;
						}
					}
					else
					{
						char[] array2;
						if (fld.AS400DataType == 'p')
							array2 = new char[fld.DesignLength / 2 + 1];
						else
							array2 = new char[fld.DesignLength];
						for (int k = 0, l = startPos; k < array2.Length; k++, l++)
						{
							array2[k] = (char) array[l];
						}
						if (fld.AS400DataType == 'p')
							startPos += fld.DesignLength / 2 + 1;
						else
							startPos += fld.DesignLength;
						// The packed-to-zoned conversion happens here, before the special-value
						// check, so both that check and the parse see zoned digits.
						if (fld.AS400DataType == 'p')
							array2 = ObSupportClass.convertPackedToZoned(array2, fld.DesignLength, fld.DesignDecimals);
						if (fld.hasSpecialValues())
							str = fld.getAS400State(ObSupportClass.convertZonedToAscii(array2, fld.DesignLength, fld.DesignDecimals));
						if (str == null)
						{
							str = ObSupportClass.convertZonedToAscii(array2, fld.DesignLength, fld.DesignDecimals);
	
							fld.fromString(str.Trim());
						}
						str = null;
					}
				}
			}
			return startPos;
		}
		/// <summary>
		/// Total bytes the group occupies in the AS400 buffer, using the same per-field widths as
		/// the writer and reader. For example, a 10-character field plus a 7-digit packed field
		/// gives 10 + 4 = 14.
		/// </summary>
		virtual public int getLength(bool apiFunction)
		{
			int len = 0;
			String fldname;
			ObField[] flds;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					if (flds[j].AS400DataType == 'p')
						len += flds[j].DesignLength / 2 + 1;
					else
						len += flds[j].DesignLength;
					if (apiFunction)
					{
						if (flds[j] is ObDateFld || flds[j] is ObTimeFld || flds[j] is ObTimeStampFld)
						{
							len += 2;
							if (flds[j] is ObTimeStampFld)
								len += 4;
						}
					}
				}
			}
			return len;
		}
		/// <summary>
		/// Number of flattened fields; an array of 3 variables with 2 fields each counts 6.
		/// </summary>
		virtual public int countFields()
		{
			int sum = 0;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				sum += getObFieldsFromVar((String) m_variablegroup_valiables_var[i]).Length;
			}
			return sum;
		}
		/// <summary>
		/// Counts header entries. For API calls, a variable whose OBJECTS_Input_Or_Output is true
		/// counts one entry per field. Any other variable counts one entry if it has at least one
		/// field.
		/// </summary>
		virtual public int countVariables(bool apiFunction)
		{
			int sum = 0;
			String fldname;
			ObVariableX vg;
			ObField[] flds;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				sbyte type = (sbyte) m_variablegroup_valiables_type[i];
				vg = null;
				switch (type)
				{
					
					case type_var: 
						vg = (ObVariableX) m_variablegroup_valiables[fldname];
						break;
					
					case type_var_array: 
						// For arrays the flag is taken from the first element only.
						vg = ((ObVariableX[]) m_variablegroup_valiables[fldname])[0];
						break;
				}
				flds = getObFieldsFromVar(fldname);
				if (apiFunction && vg.OBJECTS_Input_Or_Output)
					sum += flds.Length;
				else
				{
					if (flds.Length > 0)
						sum++;
				}
			}
			return sum;
		}
		/// <summary>
		/// Writes (size, offset) pairs into head starting at pos, using the same entry rule as
		/// countVariables, and returns the offset after the last entry. For example, fields of 10
		/// and 4 bytes at offset 0 give one pair (14, 0), or in per-field mode (10, 0) and (4, 10);
		/// both return 14. The advanced head index is not returned.
		/// </summary>
		virtual public int addToHeader(int[] head, int pos, int offset, bool apiFunction)
		{
			pos = pos--;
			String fldname;
			ObVariableX vg = null;
			ObField[] flds;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				sbyte type = (sbyte) m_variablegroup_valiables_type[i];
				vg = null;
				switch (type)
				{
					
					case type_var: 
						vg = (ObVariableX) m_variablegroup_valiables[fldname];
						break;
					
					case type_var_array: 
						vg = ((ObVariableX[]) m_variablegroup_valiables[fldname])[0];
						break;
				}
				flds = getObFieldsFromVar(fldname);
				int size = 0;
				bool newPos = false;
				// Per-field mode: each field gets its own pair and size restarts at 0 after each
				// one.
				if (apiFunction && vg.OBJECTS_Input_Or_Output)
					newPos = true;
				if (flds.Length >= 1)
				{
					for (int j = 0; j < flds.Length; j++)
					{
						if (flds[j].AS400DataType == 'p')
							size += flds[j].DesignLength / 2 + 1;
						else
							size += flds[j].DesignLength;
						if (apiFunction)
						{
							if (flds[j] is ObDateFld || flds[j] is ObTimeFld || flds[j] is ObTimeStampFld)
							{
								size += 2;
								if (flds[j] is ObTimeStampFld)
									size += 4;
							}
						}
						if (newPos)
						{
							head[pos++] = size;
							head[pos++] = offset;
							offset+=size;
							size=0;
						}
					}
					// Per-variable mode: a single pair covering all of the variable's fields.
					if (!newPos)
					{
						head[pos++] = size;
						head[pos++] = offset;
						offset+=size;
					}
				}
			}
			return offset;
		}
		/// <summary>
		/// varNumber is an index into the name list, in registration order.
		/// </summary>
		virtual public ObField[] getObFieldsFromVar(int varNumber)
		{
			String fldname = (String) m_variablegroup_valiables_var[varNumber];
			return getObFieldsFromVar(fldname);
		}
		/// <summary>
		/// A single variable yields its own ObFields array. An array yields one new array with the
		/// elements' fields laid end to end, element by element. An unknown name yields null.
		/// </summary>
		virtual public ObField[] getObFieldsFromVar(System.String fldname)
		{
			System.Object obj = m_variablegroup_valiables[fldname];
			if (obj is ObVariableX)
			{
				ObVariableX var = (ObVariableX) m_variablegroup_valiables[fldname];
				return var.ObFields;
			}
			else if (obj is ObVariableX[])
			{
				ObVariableX[] var = (ObVariableX[]) m_variablegroup_valiables[fldname];
				// The result is sized from the first element's FieldCount, and each element's
				// fields are placed at i * flds.Length + j, so every element needs the same field
				// count.
				int len1 = var[0].FieldCount; //equal for all
				int len = len1 * var.Length;
				ObField[] fldArray = new ObField[len];
				int j;
				for (int i = 0; i < var.Length; i++)
				{
					ObField[] flds = var[i].ObFields;
					for (j = 0; j < flds.Length; j++)
					{
						fldArray[i * flds.Length + j] = flds[j];
					}
				}
				return fldArray;
			}
			return null;
		}
		/// <summary>
		/// Like writeVariables, but only fields whose isDual() is true are added.
		/// </summary>
		virtual public void  writeDualVariables(ArrayList ctrString)
		{
			String fldname;
			ObField[] flds;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					if (flds[j].isDual())
					{
						ctrString.Add(flds[j].ToString());
					}
				}
			}
		}
		/// <summary>
		/// Used through m_children by the variables of this group.
		/// </summary>
		virtual public void  removeChild(ObVariableX child)
		{
			m_children.Remove(child);
		}
		virtual public void  addChild(ObVariableX child)
		{
			m_children.Add(child);
		}
		/// <summary>
		/// Serialization in both directions is delegated to ObSupportClass, which reads and writes
		/// this object's state.
		/// </summary>
		virtual public void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			ObSupportClass.DefaultWriteObject(info, context, this);
		}
		protected ObVariableGroupX(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
			ObSupportClass.DefaultReadObject(info, context, this);
		}
		/// <summary>
		/// Returns the byte at pos, or 0 when pos is outside the array (the exception is logged),
		/// so a short buffer reads as state 0.
		/// </summary>
		virtual public sbyte specialValueFromStream(sbyte[] c, int pos)
		{
			sbyte state = 0;
			try
			{
				state = c[pos];
			}
			catch (System.Exception e)
			{
				M_ObApp.WriteStackTracex(e);
			}
			return state;
		}
		/// <summary>
		/// Collects bytes from pos up to the first zero byte or the end of the array, then decodes
		/// them with encoding. A zero at pos yields an empty string.
		/// </summary>
		virtual public System.String fieldValueFromStream(sbyte[] c, int pos, Encoding encoding)
		{
			MemoryStream str = new MemoryStream();
			int len = 0;
			try
			{
				sbyte b = c[pos];
				while (b != 0)
				{
					// Stops at the array end, so a value that fills the rest of the buffer without
					// a terminator is still returned.
					if (!(pos < c.Length))
					{
						break;
					}
					b = c[pos];
					if (b != 0)
					{
						str.WriteByte((byte) b);
						len++;
					}
					else
					{
						break;
					}
					pos++;
				}
			}
			catch (System.Exception e)
			{
				M_ObApp.WriteStackTracex(e);
			}
			try
			{
				byte[] ba = new byte[len];
				str.Position = 0;
				for (int i = 0; i < len; i++)
					ba[i] = (byte)str.ReadByte();
				
				// The char array is sized from the source encoding's character count, and the
				// Unicode bytes are then decoded into it.
				byte[] encArray = Encoding.Convert(encoding, Encoding.Unicode, ba);
				char[] chArray = new char[encoding.GetCharCount(ba, 0, ba.Length)];
				Encoding.Unicode.GetChars(encArray, 0, encArray.Length, chArray, 0);
				return new String(chArray);
			}
			catch
			{
				// Fallback when decoding fails: each collected byte becomes one char as it is,
				// with no code-page mapping.
				byte[] ba = str.GetBuffer();
				char[] chArray = new char[str.Length];
				System.Array.Copy(ba, 0, chArray, 0, chArray.Length);
				return new String(chArray);
			}
		}
		/// <summary>
		/// MemberwiseClone is shallow, so the clone shares the Hashtable, lists and variable
		/// objects with the source. copy then reassigns the public fields from the source by
		/// reflection.
		/// </summary>
		virtual public System.Object Clone()
		{
			ObVariableGroupX r = (ObVariableGroupX) this.MemberwiseClone();
			r.copy(this);
			return r;
		}
		/// <summary>
		/// Gives this group its own Hashtable and lists. Hashtable and ArrayList Clone are shallow,
		/// so the ObVariableX objects themselves are still shared with fromdata.
		/// </summary>
		public void  CloneData(ObVariableGroupX fromdata)
		{
			//Cloning Hashtable and ArrayList instances is sufficient
			this.m_variablegroup_valiables = (System.Collections.Hashtable) fromdata.m_variablegroup_valiables.Clone();
			this.m_variablegroup_valiables_type = (System.Collections.ArrayList) fromdata.m_variablegroup_valiables_type.Clone();
			this.m_variablegroup_valiables_var = (System.Collections.ArrayList) fromdata.m_variablegroup_valiables_var.Clone();
		}
		/// <summary>
		/// Works only when both objects have the same runtime type, and then pairs fields by index
		/// in the two GetFields results. Non-null public field values of group are copied onto this
		/// object; null values leave this object's field as it is.
		/// </summary>
		virtual public void  copy(ObVariableGroupX group)
		{
			if (group.GetType().FullName.Equals(this.GetType().FullName))
			{
				System.Type c1 = group.GetType();
				System.Reflection.FieldInfo[] fi1 = c1.GetFields();
				System.Reflection.FieldInfo[] fi2 = this.GetType().GetFields();
				for (int i = 0; i < fi1.Length; i++)
				{
					System.Object obj = null;
					try
					{
						obj = fi1[i].GetValue(group);
						if (obj != null)
						{
							fi2[i].SetValue(this, obj);
						}
					}
					catch (System.Exception e)
					{
						// The first failure is logged and ends the copy, so any remaining fields
						// keep their old values.
						M_ObApp.WriteStackTracex(e);
						return ;
					}
				}
			}
		}
		/// <summary>
		/// Adds one table per variable in registration order. A table without columns is not added.
		/// </summary>
		public void  SetDataToDataSet(System.Data.DataSet ds, bool read_only, bool dual_only_for_input)
		{
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				String fldname = (String) m_variablegroup_valiables_var[i];
				System.Data.DataTable dt = getDataTableFromVar(fldname, read_only, dual_only_for_input);
				if (dt.Columns.Count > 0)
					ds.Tables.Add(dt);
			}
		}
		virtual public System.Data.DataTable getDataTableFromVar(System.String fldname, bool read_only, bool dual_only_for_input)
		{
			System.Object o = m_variablegroup_valiables[fldname];
			System.Data.DataTable dt;
			// Table names are prefixed In for types whose full name ends in _ObIn, and Out
			// otherwise; for example variable Cust becomes InCust or OutCust.
			if (GetType().FullName.EndsWith(STR_ObIn))
			{
				dt = new System.Data.DataTable(STR_In + fldname);
			} else
			{
				dt = new System.Data.DataTable(STR_Out + fldname);
			}
			if (o is ObVariableX)
			{
				((ObVariableX) o).getDataTableFromVar(dt, read_only, true, dual_only_for_input);
				return dt;
			}
			else if (o is ObVariableX[])
			{
				// Only the first array element is called with true as the third argument; the rest
				// receive false.
				bool add_readonly = true;
				for (int i = 0; i < ((ObVariableX[]) o).Length; i++)
				{
					((ObVariableX[]) o)[i].getDataTableFromVar(dt, read_only, add_readonly, dual_only_for_input);
					add_readonly = false;
				}
				return dt;
			}
			return null;
		}
		/// <summary>
		/// Builds the CallInfo row first, so it is always table 0, and then appends the variable
		/// tables. fromDataSet can skip that first table when its flag is set.
		/// </summary>
		public System.Data.DataSet ToDataSetForFunctionCall(String name)
		{
			System.Data.DataSet ds = FunctionCallDataSet;
			ds.DataSetName = name;
			System.Data.DataRow r1 = ds.Tables[0].NewRow();
			r1[STR_Environment] = STR_Empty;
			// A name containing _ObIn is stored with that part replaced by _ObFnc; other names are
			// kept as given.
			r1[STR_FunctionName] = name.Replace(STR_ObIn, STR_ObFnc);
			r1[STR_Type] = STR_Empty;
			r1[STR_Language] = STR_CSharp;
			r1[STR_Location] = STR_Empty;  
			ds.Tables[0].Rows.Add(r1);
			SetDataToDataSet(ds, false, false);
			return ds;
		}
		/// <summary>
		/// Maps the n-th processed table to the n-th registered variable, and fills that variable's
		/// flattened fields row by row, column by column. When skipfirsttable is true the first
		/// table (such as CallInfo) is skipped and the flag is cleared for the rest.
		/// </summary>
		internal void  fromDataSet(System.Data.DataSet ds, bool skipfirsttable)
		{
			int idx = 0; //Used to get the groups
			foreach (System.Data.DataTable dt in ds.Tables)
			{
				if (!skipfirsttable)
				{
					int j = 0;
					ObField[] flds = getObFieldsFromVar((String) m_variablegroup_valiables_var[idx]);
					idx++;
					foreach (System.Data.DataRow r in dt.Rows)
					{
						foreach (System.Data.DataColumn c in dt.Columns)
						{
							ObField fld = flds[j];
							// DBNull empties the field instead of being cast.
							if (System.DBNull.Value.Equals(r[c]))
							{
								fld.setEmpty();
							}
							else
							{
								// Each cast unboxes the cell, so the column's CLR type must match
								// exactly; for example, an ObInt field needs an Int32 cell, and a
								// Int64 cell throws InvalidCastException.
								switch (fld.FldType)
								{
									case ObField.ObChar: 
										((ObCharFld) fld).Value = (System.String) r[c];
										break;
									case ObField.ObInt: 
										((ObIntFld) fld).Value = (int) r[c];
										break;
									case ObField.ObFixedDec: 
										((ObFixedDecFld) fld).Value = (decimal) r[c];
										break;
									case ObField.ObLong: 
										((ObLongFld) fld).Value = (long) r[c];
										break;
									case ObField.ObDbl: 
										((ObDblFld) fld).Value = (double) r[c];
										break;
									case ObField.ObLLong: 
										((ObLLongFld) fld).Value = (long) r[c];
										break;
									case ObField.ObLongDbl: 
										((ObLongDblFld) fld).Value = (double) r[c];
										break;
									case ObField.ObDate: 
										((ObDateFld) fld).Value = (System.DateTime) r[c];
										break;
									case ObField.ObTime: 
										((ObTimeFld) fld).Value = (System.TimeSpan) r[c];
										break;
									case ObField.ObTimeStamp: 
										((ObTimeStampFld) fld).Value = (System.DateTime) r[c];
										break;
									case ObField.ObSgl: 
										((ObSglFld) fld).Value = (float) r[c];
										break;
									case ObField.ObByte: 
										((ObByteFld) fld).Value = (sbyte) r[c];
										break;
									case ObField.ObBlob: 
										((ObBlobFld) fld).Value = (byte[]) r[c];
										break;
								}
							}
							// j runs across all rows of the table, so a second row continues with
							// the next fields, as produced for variable arrays.
							j++;
						}
					}
				}
				else
					skipfirsttable = false;
			}
		}
		/// <summary>
		/// Named after the runtime type's full name, which FromDataSet checks before reading.
		/// </summary>
		public System.Data.DataSet ToDataSet()
		{
			System.Data.DataSet ds = new System.Data.DataSet(this.GetType().FullName);
			SetDataToDataSet(ds, false, false);
			return ds;
		}
		/// <summary>
		/// Accepts only a DataSet whose name equals this type's full name. Otherwise it returns
		/// false and no field is touched.
		/// </summary>
		public bool FromDataSet(System.Data.DataSet ds)
		{
			if (ds.DataSetName == this.GetType().FullName)
			{
				fromDataSet(ds, false);
				return true;
			}
			else
			{
				return false;
			}
		}
		/// <summary>
		/// Attaches obapp to every field. Character, date, time and timestamp fields that have
		/// special values are also reset to their defaults, and their state is reassigned from
		/// m_fldState.
		/// </summary>
		internal void  setDefaultSP(ObApplication obapp)
		{
			String fldname;
			ObField[] flds;
			ObField fld;
			for (int i = 0; i < m_variablegroup_valiables_var.Count; i++)
			{
				fldname = (String) m_variablegroup_valiables_var[i];
				flds = getObFieldsFromVar(fldname);
				for (int j = 0; j < flds.Length; j++)
				{
					fld = flds[j];
					fld.M_ObApp = obapp;
					if (fld.hasSpecialValues() && (fld.FldType == ObField.ObChar || fld.FldType == ObField.ObDate || fld.FldType == ObField.ObTimeStamp || fld.FldType == ObField.ObTime))
					{
						fld.setDefaults();
						fld.FldState = fld.m_fldState;
					}
				}
			}
		}
	}
}
