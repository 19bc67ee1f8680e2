namespace ObRun.ObMain
{
	using System;
	using System.Runtime.Serialization;
	using System.Collections;
	using System.Text;
	using System.IO;
	using System.Reflection;
    using System.Data;

	
	/// <summary> Class containing the information exchanged during a FUNCTION
	/// or API call such as input parameters,output parameters,environment, type, 
	/// return status, environment..etc. This class also provides functionaries
	/// to send and receive this information from one host to another.</summary>
	[Serializable]
	public sealed class ObFncParameter:ISerializable
	{

		public static readonly System.String STR_ObFnc = String.Intern("_ObFnc");
		public static readonly System.String STR_ObIn = String.Intern("_ObIn");
		public static readonly System.String STR_ObOut = String.Intern("_ObOut");

        public static readonly String STR_Returned = "Returned";
        public static readonly String STR_Returning = "Returning";
        public static readonly String STR_FunctionCall = "FunctionCall";
        /// <summary>
        /// Static cache of the output-table schema shared by all instances; CallOutput hands out
        /// clones only.
        /// </summary>
        private static DataSet m_calloutput = null;

        public ObRun.ObRTTypes.ObCharFld m_returned = null;
		public ObRun.ObRTTypes.ObCharFld m_returning = null;
		public bool m_functionCall = false;
		[NonSerialized()]
		public ObFunction m_calledFncData;
		[NonSerialized()]
		public ObFunction m_callerFncData;
		public ObVariableGroupX m_in;
		public ObVariableGroupX m_out;
		public System.String m_environment;
		
        /// <summary> Set the status of the called function retrieved 
        /// from the ObCallerInfo class.</summary>
        public ObFunction CalledFncData
        {
            get
            {
                return m_calledFncData;
            }

            set
            {
                m_calledFncData = value;
            }
        }

        /// <summary> Get the status of the calling function.</summary>
        public ObFunction CallerFncData
        {
            get
            {
                return m_callerFncData;
            }
        }

        /// <summary>
        /// Sets the status of current function.
        /// </summary>
        public ObRun.ObRTTypes.ObCharFld ReturningStatus
        {
           set
            {
                m_returning = value;
            }
        }

        /// <summary>
        /// Sets whether the function was called successfully.
        /// </summary>
        public bool CallStatus
        {
            set
            {
                m_functionCall = value;
                // The caller's call status is updated only when a caller is attached; otherwise
                // only the flag is stored.
                if (value && m_callerFncData != null)
                    m_callerFncData.CallStatus = 
                        new ObRun.ObRTTypes.ObCharFld(ObCallMgr.CALLOK, 7);
                if (!value && m_callerFncData != null)
                    m_callerFncData.CallStatus = 
                        new ObRun.ObRTTypes.ObCharFld(ObCallMgr.CALLERROR, 7);
            }
        }



		/// <summary> Initialize all the parameters to the object.</summary>
		public ObFncParameter(ObFunction fncData, ObVariableGroupX input, ObVariableGroupX output)
		{
			m_in = input;
			m_out = output;
			m_calledFncData = null;
			m_callerFncData = fncData;
			m_returned = null;
			m_functionCall = false;
		}
		
		/// <summary> Initialize all the parameters to the object.</summary>
		public ObFncParameter(ObFunction fncData, ObVariableGroupX input, ObVariableGroupX output, System.String env)
            : this(fncData, input, output)
		{
			m_environment = env;
		}
		
		/// <summary> Initialize the parameters to default values.</summary>
		public ObFncParameter()
		{
			// Empty groups are created so write methods can run without null checks on m_in and
			// m_out.
			m_in = new ObVariableGroupX();
			m_out = new ObVariableGroupX();
			m_calledFncData = null;
			m_callerFncData = null;
			m_returned = null;
			m_functionCall = false;
		}
		
		/// <summary>
		/// Drops all references so the groups and functions can be collected; the object is
		/// unusable afterwards.
		/// </summary>
		public void  clearReferences()
		{
			m_in = null;
			m_out = null;
			m_calledFncData = null;
			m_callerFncData = null;
			m_returned = null;
			m_functionCall = false;
			m_environment = null;
		}
		
		/// <summary> Sets the status of current function.</summary>
		public void  SetCallerFncData(ObFunction fncData)
		{
			m_callerFncData = fncData;
		}
		
		/// <summary> Writes the object data to the specified SerializationInfo.</summary>
		/// <param name="context">Contains information about the source and destination 
		/// of the serialized stream.</param>
		/// <param name="info">Contains information that is needed to serialize or deserialize
		/// an object.</param>
		public void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
            ObRun.ObUtils.ObSupportClass.DefaultWriteObject(info, context, this);
        }
		
		/// <summary> Constructor for Deserialization.</summary>
		private ObFncParameter(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
		{
            ObRun.ObUtils.ObSupportClass.DefaultReadObject(info, context, this);
        }

        /// <summary> Create an object group for specified group name.
        /// The group class can be either an INPUT or OUTPUT class.</summary>
        /// <param name="function">Class name where it should be created from.
        /// <param name="in">Indicates whether it should be created for INPUT.
        /// If flase it will be created for OUPUT class.
        /// <param name="app">The calling Application context info.
        public static ObVariableGroupX getGroup(String function, bool input, ObApplication app)
        {
            System.Type cls = getGroupClassAsType(function, input, app);
            if (cls == null)
                return null;
            try
            {
                // Older versions build groups with a parameterless constructor; newer ones pass
                // the application, falling back when that constructor is absent.
                if (app.M_ObVersionInfo.isPre610())
                    return (ObVariableGroupX)System.Activator.CreateInstance(cls);
                else
                {
                    try
                    {
                        return (ObVariableGroupX)System.Activator.CreateInstance(cls,
                            BindingFlags.CreateInstance, null,
                            new Object[] { (ObApplication)app }, null);
                    }
                    catch (System.MissingMethodException)
                    {
                        return (ObVariableGroupX)System.Activator.CreateInstance(cls);
                    }

                } // try
            }
            catch (System.Exception e)
            {
                // Any creation failure is logged and yields null, which callers treat as an
                // unknown function.
                app.WriteStackTracex(e);
                return null;
            }
        }

        /// <summary> Create an object group for specified group name.
        /// The group class can be either an INPUT or OUTPUT class.</summary>
        /// <param name="function">Class name where it should be created from.
        /// <param name="in">Indicates whether it should be created for INPUT.
        /// If flase it will be created for OUPUT class.
        /// <param name="app">The calling Application context info.
        public static System.Type getGroupClassAsType(String function, bool input, ObApplication app)
        {
            System.String className;
            if (input)
            {
                // A name ending in "_ObFnc" has that text swapped for the suffix; Replace affects
                // every occurrence, not only the ending.
                if (function.EndsWith(STR_ObFnc))
                    className = function.Replace(STR_ObFnc, STR_ObIn);
                else
                    className = function + STR_ObIn;
            }
            else
            {
                if (function.EndsWith(STR_ObFnc))
                    className = function.Replace(STR_ObFnc, STR_ObOut);
                else
                    className = function + STR_ObOut;
            }
            return ObApplication.getClassForName(className, true, app);
        }
		
		/// <summary> Create an object containing the specified input,output strings 
		/// wrapped inside INPUT and OUTPUT objects.</summary>
		/// <param name="env">The environment information.
		/// <param name="function">Class name where it should be created from.
		/// <param name="strArray">Array of strings containing the input and output
		/// parameters in the lonf string format.
		/// <param name="app">The calling Application context info.
		/// </returns> An ObFncParameter object containing the input and output strings.
		/// 
		/// </returns>
		public static ObFncParameter createFromStringArray(String[] strArray, String function, String env, ObApplication app)
		{
            // Unlike getGroupClassAsType, the suffix is always appended here without removing
            // "_ObFnc".
            String obIn = function + STR_ObIn;
            Object inObj = null;
            System.Type cls = null;

            String obOut = function + STR_ObOut;
            Object outObj = null;
            System.Type clsOut = null;

			try
			{
				
                cls = ObApplication.getClassForName(obIn, false, app);
                // A missing input or output class returns null without logging.
                if (cls == null)
                    return null;
                if (app.M_ObVersionInfo.isPre610())
                    inObj = System.Activator.CreateInstance(cls);
                else
                {
                    try
                    {
                        inObj = System.Activator.CreateInstance(cls,
                            BindingFlags.CreateInstance, null,
                            new Object[] { (ObApplication)app }, null);
                    }
                    catch (System.MissingMethodException)
                    {
                        inObj = System.Activator.CreateInstance(cls);
                    }
                }

                ((ObVariableGroupX)inObj).readVariables(strArray);

                clsOut = ObApplication.getClassForName(obOut, false, app);
                if (clsOut == null)
                    return null;
                if (app.M_ObVersionInfo.isPre610())
                    outObj = System.Activator.CreateInstance(clsOut);
                else
                {
                    try
                    {
                        outObj = System.Activator.CreateInstance(clsOut,
                            BindingFlags.CreateInstance, null,
                            new Object[] { (ObApplication)app }, 
                                    null);
					}
					catch (System.MissingMethodException)
					{
                        outObj = System.Activator.CreateInstance(clsOut);
					}
				}
			}
			catch (System.Exception e)
			{
				app.handleExceptionx(e);
				return null;
			}
            // The input group is filled from strArray, while the output group keeps its default
            // values.
            ObFncParameter fncp = new ObFncParameter(null, (ObVariableGroupX)inObj,
                (ObVariableGroupX)outObj);
			fncp.m_environment = env;
			return fncp;
		}
		
		/// <summary> Write the formatted string read from WINC stream
		/// into the input and output objects.</summary>
		/// <param name="dataLength">the length to read in the input and ouput objects
		/// <param name="outStream">the formatted stream buffer
		/// <param name="encoding">the character encoding used to compose the formatted string
		/// <param name="app">application that called us
		public void  writeToWINCStream(BufferedStream stream, int dataLength, Encoding encoding, 
                ObApplication app)
		{
			try
			{
                MemoryStream tempBytes = new MemoryStream();

                // Layout is two zero bytes, then the return status padded to eight bytes, then the
                // input and output variables.
                if (m_returning != null)
                {
                    //2 bytes reserved
                    tempBytes.WriteByte(0);
                    tempBytes.WriteByte(0);
                    String strReturning = m_returning.ToString();
                    byte[] strReturnArray = ObRun.ObUtils.ObSupportClass.ToByteArray(strReturning);

                    tempBytes.Write(strReturnArray, 0, strReturnArray.Length);
                    //pad the return status to 8 bytes
                    int strNumPadding = 8 - strReturnArray.Length;
                    for (int i = 0; i < strNumPadding; i++)
                        tempBytes.WriteByte(0);
                }

                m_in.writeVariablesToWINC(tempBytes, encoding);
				m_out.writeVariablesToWINC(tempBytes, encoding);
				
                byte[] bytes = tempBytes.ToArray();
				// The record is always exactly dataLength bytes: shorter content is zero-filled,
				// and longer content makes the copy throw, which is passed to handleExceptionx.
				byte[] fill = new byte[dataLength];
				int index;
				for (index = 0; index < bytes.Length; index++)
					fill[index] = bytes[index];
				for (index = bytes.Length; index < dataLength; index++)
					fill[index] = (byte) (0);
				stream.Write(fill, 0, dataLength);
                stream.Flush();
				
				return ;
			}
			catch (System.Exception e)
			{
				app.handleExceptionx(e);
			}
		}
		
		/// <summary> Write the object group members as formatted bytes into the stream.
		/// This method can be used only during communication with Java
		/// platform.</summary>
		/// <param name="app">application that called us
		public void writeToJavaStream(System.IO.BinaryWriter stream, ObApplication app)
		{
			Encoding encoding = Encoding.UTF8;
			try
			{
                if (m_returning != null)
                {
                    String strReturning = m_returning.ToString();
                    
                    // Length-prefixed UTF-8: the byte count as a 4-byte integer, then the bytes.
                    stream.Write(encoding.GetByteCount(strReturning));
                    stream.Write(encoding.GetBytes(strReturning));
				}
                m_in.writeVariablesToJava(stream);
                m_out.writeVariablesToJava(stream);
                stream.Flush();
			}
			catch (Exception e)
			{
				app.handleExceptionx(e);
			}
		}
		
		/// <summary> Returns the function status, input and output parameters as a vector.</summary>
		/// <returns> an ArrayList containing the function status, input and output parameters as strings
		/// 
		/// </returns>
        public String[] writeToStringArray()
		{
            // Order is the return status if set, then input variables, then output variables;
            // readers depend on this order.
            ArrayList vec = ArrayList.Synchronized(new ArrayList(10));

            if (m_returning != null)
            {
                String strReturning = m_returning.ToString();
                vec.Add(strReturning);
            }
            
            if (m_in != null)
                m_in.writeVariables(vec);
            if (m_out != null)
                m_out.writeVariables(vec);
            string[] ret = new string[vec.Count];
            for (int i = 0; i < vec.Count; i++)
            {
                ret[i] = (string)vec[i];
            }
            return ret;
		}
		
		/// <summary> Writes the object group members as the formatted byte string into
		/// a sbyte array. This is used in transferring the parameter to 
		/// another application via AS/400 comm calls.</summary>
		/// <param name="startPos">start position of the array to begin with.
		/// <param name="array">array in which the formatted string is 
		/// to be written
		/// <param name="encoding">character encoding used in formatting
		/// <param name="apiFunction">indicates whether the object group
		/// is of an API or a FUNCTION.
        /// <param name="app">the application
		public void  writeToAS400Stream(sbyte[] array, int startPos, 
                ObRun.ObComms.ObEBCDICEncoding encoding, bool apiFunction, ObApplication app)
		{
			try
			{
				sbyte[] fld2 = null;
				String strReturning = null;
				if (!apiFunction)
				{
                    if (m_returning != null)
                    {
                        // Functions write a fixed-length status: the status field's design length,
                        // or seven blanks when none is set.
                        strReturning =
                            ObRun.ObUtils.ObSupportClass.
                                createFixLengthString(
                                    ((String)m_returning.ToString()),
                                    m_returning.DesignLength);
                        
                    }
                    else
                        strReturning = ObRun.ObUtils.ObSupportClass.createFixLengthString("", 7);

                    fld2 = ObRun.ObUtils.ObSupportClass.ToSByteArray(encoding.GetBytes(strReturning));

                    for (int i = 0, k = startPos; i < fld2.Length; i++, k++)
                    {
                        array[k] = fld2[i];
                        // startPos ends on the last byte written, so the increment below moves
                        // past the status to the next aligned slot.
                        startPos = k;
                    }
                    //to comply to IBM memory alignment of 2 bytes
                    startPos++;
                }
				// Only the input group is written; output values are not sent.
				m_in.writeVariablesToAS400(array, startPos, encoding, apiFunction);
			}
			catch (System.Exception e)
			{
                app.handleExceptionx(e);
			}
		}

        /// <summary> Reads the object group members from the formatted byte string in
        /// a sbyte array. This is used in transferring the parameter from 
        /// another application via AS/400 comm calls.</summary>
        /// <param name="startPos">start position of the array to begin with.
        /// <param name="array">array from which the formatted string is 
        /// to be read
        /// <param name="encoding">character encoding used in formatting
        /// <param name="apiFunction">indicates whether the object group
        /// is of an API or a FUNCTION.
        /// <param name="app">the application
        public void readAS400Bytes(sbyte[] array, int startPos,
                ObRun.ObComms.ObEBCDICEncoding encoding, bool apiFunction, ObApplication app)
        {
            try
            {
                sbyte[] fld2 = new sbyte[7];
                String strReturning = null;
                if (!apiFunction){
                    // The status is always read as seven bytes, which matches the write side only
                    // for a seven-character status.
                    for (int i = 0, k = startPos; i < 7; i++, k++)
                    {
                        fld2[i] = array[k];
                        startPos = k;
                    }
                    strReturning = encoding.GetString(ObRun.ObUtils.ObSupportClass.ToByteArray(fld2));
                    ReturningStatus = new ObRun.ObRTTypes.ObCharFld(strReturning.Trim());
                    //to comply to IBM memory alignment of 2 bytes
                    startPos++;
                }

                // Each group returns the position after its own data, so the output group reads
                // right after the input group.
                startPos = m_in.readVariablesFromAS400(array, startPos, encoding, apiFunction);
                startPos = m_out.readVariablesFromAS400(array, startPos, encoding, apiFunction);
               
            }
            catch (System.Exception e)
            {
                app.handleExceptionx(e);
            }
        }
		
		/// <summary> Sets the returned status of the parameter object.</summary>
		public  void  setReturnedStatus()
		{
            // Synchronized so the returned status and the caller's copy are updated together.
            lock (this)
            {
                m_returned = m_returning;
                if (m_callerFncData != null)
                {
                    // An empty status becomes one blank of length 7, so the caller sees a set but
                    // blank status.
                    if (m_returned != null && (0 == String.CompareOrdinal(m_returned.Value, ""))) m_returned = new ObRun.ObRTTypes.ObCharFld(" ", 7);
                    m_callerFncData.ReturnedStatus = m_returned;
                }
            }
		}

        /// <summary> Returns the function status, call status, dual and output parameters as a vector.
        /// </summary>
        /// <returns> an ArrayList containing the function status, dual and output parameters
        /// 
        /// </returns>
        public ArrayList writeDualAndOutToVector()
        {
            ArrayList vec = ArrayList.Synchronized(new ArrayList(10));
            // The vector always starts with the status, or a blank, followed by the call result
            // code.
            String status = " ";
            if (m_returning != null)
            {
                status = m_returning.ToString();
            }
            vec.Add(status);
            if (!m_functionCall)
                vec.Add(ObCallMgr.CALLERROR);
            else
                vec.Add(ObCallMgr.CALLOK);

            m_in.writeDualVariables(vec);
            m_out.writeVariables(vec);
            return vec;
        }

        /// <summary>
        /// Create a dataset containing the
        /// function response
        /// </summary>
        public DataSet ToDataSetForOutputParm(String name)
        {
            // A fresh clone of the shared schema, so rows added here never reach the cache.
            DataSet outputSet = CallOutput;
            outputSet.DataSetName = name;
            DataRow dr = outputSet.Tables[0].NewRow();

            if (m_returned == null)
                dr[STR_Returned] = "";
            else
                dr[STR_Returned] = m_returned.Value;

            if (m_returning == null)
                dr[STR_Returning] = "";
            else
                dr[STR_Returning] = m_returning.Value;

            dr[STR_FunctionCall] = m_functionCall;

            outputSet.Tables[0].Rows.Add(dr);

            m_in.SetDataToDataSet(outputSet, true, true);
            m_out.SetDataToDataSet(outputSet, true, false);

            return outputSet;
        }

        /// <summary>
        /// Create a ObFncParameter from in put DataSet 
        /// </summary>
        public static ObFncParameter CreateObFncParameterForInputParm(DataSet ds, ObApplication app)
        {
            // The function name and environment are read from the first row of the first table,
            // which must exist.
            String fncName = (String)ds.Tables[0].Rows[0][ObVariableGroupX.STR_FunctionName];

            ObVariableGroupX invar = getGroup(fncName, true, app);
            if (invar == null)
                return null;
            ObVariableGroupX outvar = getGroup(fncName, false, app);
            if (outvar == null)
                return null;

            // Only the input group is filled from the dataset; the output group keeps its
            // defaults.
            invar.fromDataSet(ds, true);
            return new ObFncParameter(null, invar, outvar, (String)ds.Tables[0].Rows[0][ObVariableGroupX.STR_Environment]);
        }
        /// <summary>
        /// Copies status and environment only; parameter groups and function data are not copied.
        /// </summary>
        public void copyData(ObFncParameter copyfrom)
        {
            m_returned = copyfrom.m_returned;
            m_returning = copyfrom.m_returning;
            m_functionCall = copyfrom.m_functionCall;
            m_environment = copyfrom.m_environment;
        }

        public DataSet CallOutput
        {
            get
            {
                if (m_calloutput == null)
                {
                    DataTable dt = new DataTable("PlexSystem");
                    DataColumn myDataColumn = new DataColumn();
                    myDataColumn.DataType = System.Type.GetType("System.String");
                    myDataColumn.ColumnName = STR_Returned;
                    myDataColumn.AutoIncrement = false;
                    myDataColumn.Caption = "Returned Status";
                    myDataColumn.ReadOnly = true;
                    myDataColumn.Unique = false;
                    // Add the Column to the DataColumnCollection.
                    dt.Columns.Add(myDataColumn);

                    myDataColumn = new DataColumn();
                    myDataColumn.DataType = System.Type.GetType("System.String");
                    myDataColumn.ColumnName = STR_Returning;
                    myDataColumn.AutoIncrement = false;
                    myDataColumn.Caption = "Returning Status";
                    myDataColumn.ReadOnly = true;
                    myDataColumn.Unique = false;
                    // Add the Column to the DataColumnCollection.
                    dt.Columns.Add(myDataColumn);

                    myDataColumn = new DataColumn();
                    myDataColumn.DataType = System.Type.GetType("System.Boolean");
                    myDataColumn.ColumnName = STR_FunctionCall;
                    myDataColumn.AutoIncrement = false;
                    myDataColumn.Caption = "Call Status";
                    myDataColumn.ReadOnly = true;
                    myDataColumn.Unique = false;
                    // Add the Column to the DataColumnCollection.
                    dt.Columns.Add(myDataColumn);

                    DataSet ds = new DataSet();
                    ds.Tables.Add(dt);
                    m_calloutput = ds;
                }
                // Clone copies only the schema, so each caller gets an empty table with the three
                // status columns.
                return m_calloutput.Clone();
            }
        }
	}
}
