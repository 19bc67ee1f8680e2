/*
 * Resolves and runs calls from one application. ObCall.getCallType picks a handler, and ObPreRun
 * gates ObRun and ObPostRun. Adapters accept a calling function with variable groups, a string
 * array from ASP script, or a DataSet from a client, and route them through the same path. It also
 * holds the remote conversations open for this application, keyed by machine, and a list of child
 * functions. Both are emptied by cleanUp, and the conversations feed the status rows.
 */
using System;
using System.Collections;
using System.Data;
using ObRun.ObComms;
using ObRun.ObEnvironment;

namespace ObRun.ObMain
{
	public sealed class ObCallMgr
	{
		//-----------------------------------------------------------------------------

		public static readonly string CALLOK = " ";
		/// <summary>
		/// "*Failed" marker string exposed to other classes.
		/// </summary>
		public static readonly string CALLERROR = "*Failed";
		/// <summary>
		/// Suffix appended to a function name to form the name looked up for string-array calls,
		/// and removed again for logging DataSet calls.
		/// </summary>
		public static readonly string _ObFnc = "_ObFnc";
		public static readonly string type_DATABASE = "DATABASE";

		/// <summary>
		/// Remote machine name mapped to its open ObConversation. The synchronized wrapper
		/// serializes single operations.
		/// </summary>
		internal Hashtable m_remoteConvs;		//-----------------------------------------------------------------------------



		private ObApplication m_app;

		/// <summary>
		/// Child functions added and removed by callers. Both clearReferences and cleanUp empty it.
		/// </summary>
		private ArrayList m_childrenVector;

		public ArrayList ChildrenVector
		{
			get
			{
				return m_childrenVector;
			}
		}

		public ObApplication M_ObApp
		{
			get
			{
				return m_app;
			}

		}

		public ObCallMgr()
		{
			m_remoteConvs = Hashtable.Synchronized(new Hashtable(10));
			m_childrenVector = ArrayList.Synchronized(new ArrayList(5));
		}

		public ObCallMgr(ObApplication app)
			: this()
		{
			m_app = app;
		}

		// clear all the references, so that gc can be ON for these objects.
		public void clearReferences()
		{
			// Clears only the children. Open conversations stay until cleanUp deallocates them.
			m_childrenVector.Clear();
		}

		public void obCallFunction(   
			ObFunction fncData,				// Function containing this call
			ObVariableGroupX inParam,		// Variable group containing Data for original call
			ObVariableGroupX outParam,		// Variable group for return data
			string strFunction,  			// Name of Function, stored procedure, or reportname
			string strType,      			// Is this Database or Reporting
			string strLanguage,
			string strRemoteMachine  //-----------------------------------------------------------------------------
			)
		{

			// The environment is replaced by the calling function's only when the new parameter
			// already has one.
			ObFncParameter fnc_parm = new ObFncParameter(fncData, inParam, outParam);
			if (fnc_parm.m_environment != null)
				fnc_parm.m_environment = fncData.m_parameter.m_environment;

			obCallFunction(fnc_parm, strFunction, strType, strLanguage, strRemoteMachine);

		}

		public void obCallFunction(ObFncParameter fncParam,
			string strFunction, string strType, string strLanguage, string strLocation)
		{
			// A null result means no handler matches this type and language.
			ObCall call = ObCall.getCallType(fncParam, strFunction, strType, strLanguage, strLocation, this);

			if (call != null)
			{
				// A false result from ObPreRun skips both ObRun and ObPostRun and leaves
				// CallStatus as it is.
				if (call.ObPreRun())
				{
					call.ObRun();
					call.ObPostRun();
				}
			}
			else
			{

				// The call is marked failed and logged with the function name and language.
				fncParam.CallStatus = false;
				m_app.logx(ObLog.TRACE, m_app.getResourceString2("MSG_UnsupportedCallType"),
					new object[] { strFunction, strLanguage });
			}
		}

		public void cleanUp()
		{
			// Each conversation is deallocated before the map is cleared, so none stays open.
			foreach (ObConversation conversation in m_remoteConvs.Values)
			{
				conversation.deAllocate();
			}
			m_remoteConvs.Clear();
			m_childrenVector.Clear();
		}

		public ObConversation getRemoteConversation(string remoteMachine)
		{
			// Returns null for a machine with no conversation.
			return (ObConversation)m_remoteConvs[remoteMachine];
		}

		public void addRemoteConversation(string remoteMachine, ObConversation conversation)
		{
			// Replaces any earlier conversation stored for the same machine.
			m_remoteConvs[remoteMachine] = conversation;
		}

		public void removeRemoteConversation(string remoteMachine)
		{
			m_remoteConvs.Remove(remoteMachine);
		}

		public void addChild(ObFunction child)
		{
			m_childrenVector.Add(child);
		}

		public void removeChild(ObFunction child)
		{
			m_childrenVector.Remove(child);
		}

		public ObFunction getFunction(string className)
		{
			ObFunction function = null;
			// Tries a load with the third flag false, then retries with it true only if the first
			// load returns null.
			function = ObFunction.loadFunction(className, true, false, this);
			if (function == null)
				function = ObFunction.loadFunction(className, true, true, this);
			return function;
		}

		public void obCallFunctionx(ObFunction fncData, ObVariableGroupX inParam, ObVariableGroupX outParam,
			string strFunction, string strType, string strLanguage, string strRemoteMachine)
		{
			// "DATABASE" in any case goes straight to a stored procedure. Every other type takes
			// the general call path.
			if (strType.ToUpper().Equals(type_DATABASE))
				M_ObApp.M_ObDatabaseMgr.callStoredProcedurex(fncData, inParam, outParam, strFunction);
			else
				obCallFunction(fncData, inParam, outParam, strFunction, strType, strLanguage, strRemoteMachine);
		}

		//Function to call from ASP script
		public string[] obCallFunction(string[] strArray, string strFunction, string strEnv, ObApplication app)
		{
			ObFncParameter fncParam = ObFncParameter.createFromStringArray(strArray, strFunction, strEnv, app);
			// The name gets the _ObFnc suffix and is run as a C# call with empty type and
			// location. The output is converted back to strings.
			obCallFunction(fncParam, strFunction + _ObFnc, "", ObCall.ObCall_CSHARP, "");

			return fncParam.writeToStringArray();
		}

		public DataSet obCallFunction(DataSet ds)
		{
			ObFncParameter fncParam = ObFncParameter.CreateObFncParameterForInputParm(ds, M_ObApp);

			string functionName, returnedMsg;
			bool success;
			DataSet retDs;
			DataRow dr;

			// The first row of the first table supplies the function name, type, language and
			// location.
			DataRow drx = ds.Tables[0].Rows[0];

			M_ObApp.CurrentFunction = null;
			functionName = (string)(drx[ObVariableGroupX.STR_FunctionName]);
			// Removes the last _ObFnc and what follows it, for the log only. For example,
			// "Order_ObFnc" logs as "Order". A name without the suffix makes Remove throw.
			functionName = functionName.Remove(functionName.LastIndexOf(_ObFnc));

			m_app.logx(ObLog.TRACE, m_app.getResourceString2("MSG_ClientCall"), new object[] { functionName });

			this.obCallFunction(fncParam,
				(string)(drx[ObVariableGroupX.STR_FunctionName]),
				(string)(drx[ObVariableGroupX.STR_Type]),
				(string)(drx[ObVariableGroupX.STR_Language]),
				(string)(drx[ObVariableGroupX.STR_Location]));

			// The output DataSet is built from the output parameter's full type name.
			retDs = fncParam.ToDataSetForOutputParm(fncParam.m_out.GetType().FullName);

			// Only an application of exactly ObApplicationService type checks the result.
			// Subclasses and other types return the DataSet unchecked.
			if (M_ObApp.GetType().Equals(typeof(ObApplicationService)))
			{
				dr = retDs.Tables[0].Rows[0];
				returnedMsg = dr["Returned"].ToString();
				success = bool.Parse(dr["FunctionCall"].ToString());
				if (!success)
				{
					// A false FunctionCall throws with the formatted message and the returned
					// text, instead of returning.
					throw new ObRuntimeException(string.Format(m_app.getResourceString2("MSG_FunctionCallAbnormal"), functionName),	returnedMsg, success);
				}
			}

			return retDs;
		}

		internal void getConnectionStatus(DataRow dr, ref DataSet ds)
		{
			DataRow drx;

			// Each conversation row copies the thread row's ConnectionType, PortNumber and
			// ThreadName, the key of the ThreadsRemoteConversations relation, and then the
			// conversation fills the rest.
			foreach (string conversationName in m_remoteConvs.Keys)
			{
				drx = ds.Tables[ObConversation.STR_RemoteConversations].NewRow();
				drx[ObService.STR_ConnectionType] = dr[ObService.STR_ConnectionType];
				drx[ObService.STR_PortNumber] = dr[ObService.STR_PortNumber];
				drx[ObClientConnect.STR_ThreadName] = dr[ObClientConnect.STR_ThreadName];
				drx[ObConversation.STR_RemoteConversationName] = conversationName;

				((ObConversation)m_remoteConvs[conversationName]).getConnectionStatus(ref drx, ref ds);
			}
		}

		public ObRunnable getObRunnable(   
			ObFunction fncData,				// Function containing this call
			ObVariableGroupX inParam,		// Variable group containing Data for original call
			ObVariableGroupX outParam,		// Variable group for return data
			string strFunction,  			// Name of Function, stored procedure, or reportname
			string strType,      			// Is this Database or Reporting
			string strLanguage,
			string strRemoteMachine  //-----------------------------------------------------------------------------
			)
		{
			// Builds and prepares the call as obCallFunction does but does not run it. The caller
			// runs the returned object.
			ObFncParameter fnc_parm = new ObFncParameter(fncData, inParam, outParam);

			if (fnc_parm.m_environment != null)
				fnc_parm.m_environment = fncData.m_parameter.m_environment;

			ObCall call = ObCall.getCallType(fnc_parm, strFunction, strType, strLanguage, strRemoteMachine, this);

			// getCallType can return null here; the call is then marked failed and logged.
			if (call == null)
			{
				fnc_parm.CallStatus = false;
				m_app.logx(ObLog.TRACE, m_app.getResourceString2("MSG_UnsupportedCallType"),
					new object[] { strFunction, strLanguage });
				return null;
			}
			if (call.ObPreRun())
			{
				// For a local C# call, it links the call to the called function and returns that
				// function. Other handlers are returned themselves.
				if (call is ObCallLocalCSharp)
				{
					((ObCallLocalCSharp)call).m_calledFunction.M_OBCall = call;
					return ((ObCallLocalCSharp)call).m_calledFunction;
				}
				else
					return call;
			}
			else
				return null;
		}
	}
}
