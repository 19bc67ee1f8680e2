using System;

using System.Reflection;
using System.Threading;
using System.Collections;
using ObRun.ObMain;
using ObRun.ObRTTypes;
using ObRun.ObEnvironment;
namespace ObRun.ObMain
{
	/// <summary>This is the ObFunction class.</summary>
	
	public class ObFunction:ObRunnable
	{
        #region SW Constants
        public const int SW_SHOW = 2;
        public const int SW_HIDE = 3;
        public const int SW_SHOWMINIMIZED = 4;
        public const int SW_SHOWMAXIMIZED = 5;
        public const int SW_RESTORE = 6;
        public const int SW_MINIMIZE = 7;
        #endregion
		/// <summary>The descriptor ObVarGrpUndefine.
		/// </summary>
		public const sbyte ObVG_Undefine = - 1;
		
		/// <summary>The descriptor ObVarGrpLocal.
		/// </summary>
		public const sbyte ObVG_Local = 0;
		
		/// <summary>The descriptor ObVarGrpInput.
		/// </summary>
		public const sbyte ObVG_Input = 1;
		
		/// <summary>The descriptor ObVarGrpOutput.
		/// </summary>
		public const sbyte ObVG_Output = 2;
		
		/// <summary>The descriptor ObVarGrpCalls.
		/// </summary>
		public const sbyte ObVG_Calls = 3;
		
        private string m_DBConnectionName = "";
		private System.String m_functionName = null;
		protected internal System.String m_implName = null;
		protected internal System.String m_assemblyName = null;
		
		/// <summary>This is an instance of ObFunction.
		/// </summary>
		public ObFunction m_parentFunctionData = null;
		
		/// <summary>This is an instance of ObVariableGroupX.
		/// </summary>
		public ObVariableGroupX m_in = null;
		
		/// <summary>This is an instance of ObVariableGroupX.
		/// </summary>
		public ObVariableGroupX m_out = null;
		
		/// <summary>This is an instance of Hashtable.
		/// </summary>
		public System.Collections.Hashtable m_call_variables = null;
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual System.Collections.Hashtable UserDefinedMap
		{
			get
			{
				return m_userDefinedMap;
			}
			
		}
		
		/// <summary>This is an instance of ObVariableGroupX.
		/// </summary>
		public ObVariableGroupX m_locVariable = null;
		
		/// <summary>This is an instance of ObFncParameter.
		/// </summary>
		public ObFncParameter m_parameter = null;
		
		/// <summary>This is an instance of ObCallMgr.
		/// </summary>
		private ObCallMgr m_callMgr = null;
		
		/// <summary>This is an instance of ArrayList.
		/// </summary>
		private System.Collections.ArrayList m_children = null;
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual ObVariableGroupX LocalVariable
		{
			set
			{
				m_locVariable = value;
			}
			
		}

		internal bool m_stopped = true;
		private bool m_hasReturned = false;
        ObResource m_localisationResource = null;

        private bool m_hasTerminated = false;
        private bool m_waitSignalled = false;

		/// <summary>This method is implemented.
		/// </summary>
		public ObFunctionHandler m_handler = null;
		
		/// <summary>This is an instance of boolean.
		/// </summary>
		public bool m_isInternal;

		/// <summary>This is an instance of boolean.
		/// </summary>
		public bool m_closeQueryOnExit = true;

		
		/// <summary>This property returns the root function.
		/// </summary>
		public virtual bool RootFunction
		{
			get
			{
				return m_parentFunctionData == null;
			}
			
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual ObVariableGroupX InVariable
		{
			get
			{
				if (m_in == null)
					m_in = new ObVariableGroupX(ObVariableGroupX.VT_INPUT, this);
				return m_in;
			}
			
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual ObVariableGroupX OutVariable
		{
			get
			{
				if (m_out == null)
					m_out = new ObVariableGroupX(ObVariableGroupX.VT_OUTPUT, this);
				return m_out;
			}
			
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual ObVariableX ViewVariable
		{
			get
			{
				return m_ViewVariable;
			}

			set
			{
				m_ViewVariable = value;
			}

		}
		
		/// <summary>Reconstituted method ObDatVariable.
		/// </summary>
		public virtual ObVariableGroupX DatVariable {
			get {
				if (m_locVariable == null)
					m_locVariable = new ObVariableGroupX(ObVariableGroupX.VT_LOCAL,this);
				return m_locVariable;
			}
			
		}
		
		/// <summary>This property returns the char fld.
		/// </summary>
		public virtual ObCharFld ReturningStatus
		{
			set
			{
			}
			
			get
			{
				return null;
			}
			
		}
		
		/// <summary>This property returns the char fld.
		/// </summary>
		public virtual ObCharFld ReturnedStatus
		{
			set
			{
			}
			
		}
		
		/// <summary>This property returns the char fld.
		/// </summary>
		public virtual ObCharFld CallStatus
		{
			set
			{
			}
			
		}

		
		/// <summary>The descriptor ObFncParameter.
		/// </summary>
		public virtual ObFncParameter FunctionParameters
		{
			set
			{
				m_parameter = value;
				// Order matters: caller and called links are set before entry(), so entry() sees
				// the caller's input and output groups and does not create fresh ones.
				m_parentFunctionData = value.CallerFncData;

				m_parameter.CalledFncData = this;
				m_in = m_parameter.m_in;
				m_out = m_parameter.m_out;
				
				if (m_children != null)
				{
					m_children.Clear();
					m_children = null;
				}

				// A new call gets a new, thread-safe child list; any groups registered under a
				// previous call are dropped.
				m_children = System.Collections.ArrayList.Synchronized(new ArrayList(10));

				m_hasReturned = false;

				entry();

				// The handler is created last, after entry() has completed.
				m_handler = new ObFunctionHandler(this);
			}
			
		}
		

		/// <summary>Reconstituted method ObInternal.
		/// </summary>
		public virtual bool Internal {
			get {
				return m_isInternal;
			}
			
		}
		
		/// <summary>The descriptor ObCaller.
		/// </summary>
		public virtual ObFunction Caller
		{
			get
			{
				return m_parentFunctionData;
			}
			
		}

		/// <summary>This method is implemented.
		/// </summary>
		public virtual System.String FunctionName
		{
			set
			{
				m_functionName = value;
			}
			
			get
			{
				return m_functionName;
			}
			
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual string ImplName
		{
			get
			{
				return m_implName;
			}
			
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual string ShortImplName
		{
			get
			{
				try
				{
					int start = m_implName.LastIndexOf(".");
					int end = m_implName.LastIndexOf("_ObFnc");
					// For an implementation name "a.b.Cust_ObFnc" this yields "Cust": the text
					// after the last dot and before the last "_ObFnc". A name lacking "_ObFnc"
					// makes Substring throw, which is logged and gives "".
					return m_implName.Substring(start + 1,(end) - (start + 1));
				}
				catch (System.Exception e)
				{
					M_ObApp.WriteStackTracex(e);
					return "";
				}
			}
			
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual System.String ExtendedImplName
		{
			get
			{
				try
				{
					// Strips everything from the last "_ObFnc" onward and prefixes the assembly
					// name last recorded by getLocalisationProperty, e.g. "App" + "." +
					// "a.b.Cust". A name without "_ObFnc" throws and yields "".
					System.String temp = m_implName.Remove(m_implName.LastIndexOf("_ObFnc"));
					if (m_assemblyName != null)
					{
						return m_assemblyName + "." + temp;
					}
					return temp;
				}
				catch (System.Exception e)
				{
					M_ObApp.WriteStackTracex(e);
					return "";
				}
			}
			
		}

		/// <summary>This method is implemented.
		/// </summary>
		public virtual ObFunction Function
		{
			get
			{
				return this;
			}
			
		}
		public ObApplication M_ObApp {get{ return M_ObCallMgr.M_ObApp; } }
        public ObCallMgr M_ObCallMgr { get { return m_callMgr; } }
	
		/// <summary>This property returns the database manager.
		/// </summary>
		public virtual ObDatabase.ObDatabaseMgr DBMgr
		{
			get
			{
				return M_ObCallMgr.M_ObApp.M_ObDatabaseMgr;
			}
			
		}

        /// <summary>This property returns the database manager.
        /// </summary>
        public virtual ObDatabase.ObDatabaseMgr M_ObDatabaseMgr {
          get {
            return M_ObCallMgr.M_ObApp.M_ObDatabaseMgr;
          }

        }

		/// <summary>This method is implemented.
		/// </summary>
		public virtual System.Collections.ArrayList KeySequencex
		{
			set
			{
				m_keySequence = value;
			}
		}
		
		internal ObCall M_OBCall
		{
			get
			{
				return m_obcall;
			}
			
			set
			{
				m_obcall = value;
			}
			
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public bool CloseQueryOnExit
		{
			set
			{
				m_closeQueryOnExit = value;
			}
			
			get
			{
				return m_closeQueryOnExit;
			}
		}
		
		/// <summary>This is an instance of ArrayList.
		/// </summary>
		public System.Collections.ArrayList m_keySequence = null;

		/// <summary>This is an instance of ObVariableX.
		/// </summary>
		private ObVariableX m_ViewVariable = null;
		
		/// <summary>This is an instance of ObCall.
		/// </summary>
		private ObCall m_obcall = null;
		
		/// <summary>This method is implemented.
		/// </summary>
		protected internal System.Collections.Hashtable m_userDefinedMap = null;
		
		/// <summary>The descriptor putUserDefinedMap.
		/// </summary>
		public virtual void  putUserDefinedMap(System.Collections.Hashtable map)
		{
			m_userDefinedMap = map;
		}

		public ObFunction()
		{
			m_parameter = null;
			m_parentFunctionData = null;
			m_in = null;
			m_out = null;
			m_callMgr = null;
			m_children = System.Collections.ArrayList.Synchronized(new ArrayList(10));
			m_hasReturned = false;
			m_handler = null;
		}
		

		/// <summary>This is the constructor of the function.
		/// </summary>
		/// <param name="obcallmgr">This is the call manager.
		/// </param>
		public ObFunction(ObCallMgr obcallmgr)
			: this()
		{
			setCallMgr(obcallmgr);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual void  clearReferences()
		{
			// Query connections are closed first, while the call manager and application links
			// needed to reach the database manager still exist.
			if (!M_ObApp.M_ObVersionInfo.isPre610() && CloseQueryOnExit && this.DBMgr != null)
			{
				this.DBMgr.closeQueryDbConnectionx(this);
			}
			// The handler is cleared here only for called functions; a root function's handler is
			// left to exit().
			if (m_handler != null)
				if (m_parentFunctionData != null) m_handler.clearReferences();
			
			m_locVariable = null;
			m_parentFunctionData = null;
			if (m_parameter != null) m_parameter.clearReferences();
			m_in = null;
			m_out = null;
			m_parameter = null;
			
			if (m_children != null)
			{
				m_children.Clear();
				m_children = null;
			}
			
			// Deregisters from the call manager before the reference is dropped; after this,
			// M_ObApp and the database accessors throw because m_callMgr is null.
			if (M_ObCallMgr != null) M_ObCallMgr.removeChild(this);
			
			m_callMgr = null;
			m_handler = null;
			m_functionName = null;
			
			if (m_localisationResource != null)
			{
				m_localisationResource.clearReferences();
				m_localisationResource = null;
			}
			
			if (m_call_variables != null)
			{
				m_call_variables.Clear();
				m_call_variables = null;
			}
			
			if (m_userDefinedMap != null)
			{
				m_userDefinedMap.Clear();
				m_userDefinedMap = null;
			}				

		}

		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual void  detachParameter()
		{
			m_parameter = null;
		}

		/// <summary>This method is implemented.
		/// </summary>
		public virtual void  ObRun()
		{
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public bool ObPreRun()
		{
			return true;
		}

		/// <summary>This method is implemented.
		/// </summary>
		public void  ObPostRun()
		{
			M_OBCall.ObPostRun();
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual bool entry()
		{
			if (m_in == null)
				m_in = InVariable;
			if (m_out == null)
				m_out = OutVariable;
			
			return true;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual bool exit()
		{
			if (m_handler != null)
			{
				m_handler.clearReferences();
			}
			
			return true;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual void  setCallMgr(ObCallMgr callMgr)
		{
			m_callMgr = callMgr;
			// Registers with the new manager immediately; a null manager makes this throw.
			M_ObCallMgr.addChild(this);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual void  addChild(ObVariableGroupX child)
		{
			if (m_children != null)
				m_children.Add(child);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public virtual void  removeChild(ObVariableGroupX child)
		{
			// Unlike addChild there is no null check, so this throws once clearReferences or setup
			// has set the list to null.
			m_children.Remove(child);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  startWait()
		{
			lock (this)
			{
				// Only a root function (no caller) blocks; called functions return at once, so a
				// call from a called function never waits.
				if (m_parentFunctionData != null)
					return ;
				
				try
				{
					while (!m_waitSignalled)
						System.Threading.Monitor.Wait(this);
					m_waitSignalled = false;
				}
				catch (System.Exception e)
				{
					M_ObApp.WriteStackTracex(e);
				}
			}
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  stopWait()
		{
			lock (this)
			{
				// Mirrors startWait: only a root function is pulsed, waking one thread waiting in
				// startWait.
				if (m_parentFunctionData != null)
					return ;
				try
				{
					m_waitSignalled = true;
					System.Threading.Monitor.Pulse(this);
				}
				catch (System.Exception e)
				{
					M_ObApp.WriteStackTracex(e);
				}
			}
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public static ObFunction loadFunction(System.String className, bool log, bool tryRemote, ObCallMgr obcallmgr)
		{
			System.Type thisClass = null;
			ObFunction obj = null;
			// Remote loading is not handled here; asking for it always returns null.
			if (tryRemote)
				return null;
			
			thisClass = ObApplication.getClassForName(className, log, obcallmgr.M_ObApp);
			
			if (thisClass == null)
				return null;
			
			try
			{
				if (obcallmgr.M_ObApp.M_ObVersionInfo.isPre610())
					obj = ((ObFunction) System.Activator.CreateInstance(thisClass));
				else
				{
					try
					{
						// From 6.1 on, functions are constructed with the call manager; a class
						// without that constructor falls back to the parameterless one, in which
						// case setCallMgr has not run.
						obj = ((ObFunction) System.Activator.CreateInstance(thisClass, BindingFlags.CreateInstance, null, new System.Object[]{obcallmgr}, null));
					}
					catch (System.MissingMethodException)
					{
						obj = ((ObFunction) System.Activator.CreateInstance(thisClass));
					}
				}
			}
			catch (System.MethodAccessException e)
			{
				if (log)
				{
					obcallmgr.M_ObApp.logx(ObLog.ERROR, obcallmgr.M_ObApp.getResourceString2("MSG_NoInstanceAccErr"), new System.Object[]{className});
					obcallmgr.M_ObApp.handleExceptionx(e);
				}
			}
			catch (System.MemberAccessException e)
			{
				if (log)
				{
					obcallmgr.M_ObApp.logx(ObLog.ERROR, obcallmgr.M_ObApp.getResourceString2("MSG_NoInstance"), new System.Object[]{className});
					obcallmgr.M_ObApp.handleExceptionx(e);
				}
			}
			catch (System.Exception e)
			{
				if (log)
					obcallmgr.M_ObApp.handleExceptionx(e);
			}
			
			// Only a successfully created instance gets its implementation name; any creation
			// failure returns null, logged only when log is true.
			if (obj != null)
				obj.m_implName = className;
			
			return obj;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  setReturn()
		{
			// Marks the call as finished and removes it from the call manager; setTerminate also
			// marks termination before doing the same.
			m_hasReturned = true;
			if (M_ObCallMgr != null)
				M_ObCallMgr.removeChild(this);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public bool hasReturned()
		{
			return m_hasReturned;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  setTerminate()
		{
			m_hasTerminated = true;
			setReturn();
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		private void  initLocalisationResources()
		{
			m_localisationResource = new ObResource(ShortImplName, this);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		private void  initLocalisationResourcesForCodeLibrary()
		{
			if (m_localisationResource != null)
			{
				m_localisationResource.clearReferences();
			}
			m_localisationResource = new ObResource(ExtendedImplName, this);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public System.String getLocalisationProperty(System.String key)
		{
			System.String returnString = "";
			
			// Records the assembly of the generated code that called in, so ExtendedImplName can
			// build a resource name qualified by that assembly if the short name fails.
			m_assemblyName = System.Reflection.Assembly.GetCallingAssembly().GetName().Name;
			
			if (m_localisationResource == null)
				initLocalisationResources();
			
			try
			{
				// ResourceManager only fails when a key is looked up, so a missing resource set
				// surfaces here as an exception rather than at construction.
				returnString = m_localisationResource.getValue(key);
			}
			catch (System.Exception)
			{
				try
				{
					// Second attempt under the assembly-qualified name; after this the resource
					// stays bound to that name for later calls. If both fail the result is "" and
					// a warning is logged.
					initLocalisationResourcesForCodeLibrary();
					returnString = m_localisationResource.getValue(key);
				}
				catch (System.Exception)
				{
					M_ObApp.logx(ObLog.WARNING, System.String.Format(M_ObApp.getResourceString2("MSG_ResourceKeyNotFound"), new System.Object[]{key, this.ShortImplName + ".resource"}));
				}
			}
			return returnString;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  setDBConnectionName(System.String dbname, bool setAsDefault)
		{
			m_DBConnectionName = dbname;
			if (setAsDefault)
			{
				M_ObDatabaseMgr.M_DefaultDBConnectionName = dbname;
			}
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public System.String getDBConnectionName()
		{
			// An empty name means "use the shared default", so a function never set falls back to
			// the database manager's current default.
			if (m_DBConnectionName.Length == 0)
			{
				return M_ObDatabaseMgr.M_DefaultDBConnectionName;
			}
			else
				return m_DBConnectionName;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public ObCallMgr getCallMgr()
		{
			return M_ObCallMgr;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  endCommitControl()
		{
			M_ObDatabaseMgr.endCommitControlx(this);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  startCommitControl()
		{
			M_ObDatabaseMgr.startCommitControlx(this);
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public System.String getDatabaseConnectionName()
		{
			return getDBConnectionName();
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  setDatabaseConnectionName(ObCharFld dbname, ObIntFld setAsDefault)
		{
			// Only the value 1 makes the name the shared default; any other value sets it for this
			// function alone.
			if (setAsDefault.Value == 1)
			{
				setDBConnectionName(dbname.Value, true);
			}
			else
			{
				setDBConnectionName(dbname.Value, false);
			}
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  commitAll()
		{
			M_ObDatabaseMgr.commitAllx();
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public void  rollbackAll()
		{
			M_ObDatabaseMgr.rollbackAllx();
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public ObVariableGroupX getObVariableGroupX(System.String name)
		{
			// Variable groups are cached per class name; an unknown name returns null and is
			// retried on each call because nothing is cached.
			if (m_call_variables == null)
				m_call_variables = new System.Collections.Hashtable(7);
			
			ObVariableGroupX thisvariable = (ObVariableGroupX) m_call_variables[name];
			if (thisvariable == null)
			{
				System.Type childClass;
				
				childClass = ObApplication.getClassForName(name, false, M_ObApp);
				if (childClass != null)
				{
					if (M_ObApp.M_ObVersionInfo.isPre610())
						thisvariable = ((ObVariableGroupX) System.Activator.CreateInstance(childClass));
					else
					{
						try
						{
							thisvariable = ((ObVariableGroupX) System.Activator.CreateInstance(childClass, BindingFlags.CreateInstance, null, new System.Object[]{M_ObApp}, null));
						}
						catch (System.MissingMethodException)
						{
							thisvariable = ((ObVariableGroupX) System.Activator.CreateInstance(childClass));
						}
					}
					// The owner is set before caching so every cached group points back to this
					// function.
					thisvariable.OwnerFncData = this;
					m_call_variables[name] = thisvariable;
				}
			}
			return thisvariable;
		}
		
		/// <summary>This method is implemented.
		/// </summary>
		public System.String getListenerClientStatus(System.String nameofstatus)
		{
			// Only a server application has listener clients; elsewhere the status is empty.
			if (m_callMgr.M_ObApp is ObApplicationServer)
				return ((ObApplicationServer) m_callMgr.M_ObApp).M_ObClientConnect.getListenerClientStatus(nameofstatus);
			else
				return System.String.Empty;
		}
	}
}
