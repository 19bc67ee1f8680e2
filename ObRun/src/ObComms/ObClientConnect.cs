using System ;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Data;
using System.Runtime;

using ObRun;
using ObRun.ObMain;
using ObRun.ObEnvironment;
using ObRun.ObUtils;
namespace ObRun.ObComms
{
	/// <summary> This is a support class used to handle threads
	/// 
	/// </summary>
    public sealed class ObClientConnect
    {

        public enum ListenerClientStatus
        {
            ClientName,
            ClientAddress,
            UserID,
            ClientType
        }

        public System.Threading.Thread Instance
        {
            get
            {
                return m_ThreadField;
            }

            set
            {
                m_ThreadField = value;
            }
        }
        private System.Threading.Thread m_ThreadField;

        /// <summary>
        /// Returns the client name of the clien ocnnected
        /// to the listener
        /// </summary>
        public string ClientName
        {
            get
            {
                return m_clientName;
            }
        }

        /// <summary>
        /// This method returns the instance in the ObRunServer
        /// that created this object
        /// </summary>
        internal ObService M_ObService
        {
            get
            {
                return m_observice;
            }
        }
        /// <summary>
        /// This property returns the user id passed by the client 
        /// </summary>
        public string UserId
        {
            get
            {
                return m_userId;
            }
        }

        /// <summary>
        /// Returns the address of the client connected
        /// </summary>
        public string ClientAddress
        {
            get
            {
                return m_clientAddress;
            }
        }

        /// <summary>
        /// Returns the name of the function last called by the client
        /// </summary>
        public string CurrentFunction
        {
            get
            {
                return m_functionName;
            }
        }

        //API attribute
        static int m_clientId = 0;

        //Thread control attributes
        private ObService m_observice;

        internal ObSocketStream m_obsocketstream;
        //Socket management attributes
        private TcpClient m_tcpclient;
        private IPEndPoint m_ipendpoint;
        private string m_clientAddress;
        private string m_clientName;
        // start time of this client
        private DateTime m_startTime;

        // calls made to the service from this client
        private int m_callsMade;

        // current user while call is in progress
        private string m_userId;

        // rmi calll attribute
        private ObApplication m_app;
        private ObCallInfo m_callInfo;
        private string m_functionName;

        private sbyte m_clienttype;

        private bool m_toomanyClients;
        private int m_maxClients;
        private bool m_secure;
        private bool m_TerminateRequested;

        /// <summary>
        /// Returns the client type of the client connected
        /// </summary>
        public sbyte ClientType
        {
            get
            {
                return m_clienttype;
            }
        }

        /// <summary>
        /// Returns the name of the client type of the client connected
        /// </summary>
        public string ClientTypeName
        {
            get
            {
                switch (ClientType)
                {
                    case ObRun.ObComms.ObClientType.ObCS: // type 0
                        return ObClientType.CS;
                    case ObRun.ObComms.ObClientType.ObCPP: // type 1
                        return ObClientType.WINC;
                    case ObRun.ObComms.ObClientType.ObJAVA: // type 2
                        return ObClientType.JAVA;
                    default:
                        return ObClientType.unKnown;
                }
            }
        }

        /// <summary>
        /// Returns TRUE if the number of connected client exceeds
        /// the connected client limit
        /// </summary>
        public bool TooManyClients
        {
            get
            {
                return m_toomanyClients;
            }
        }

        /// <summary>
        /// This method returns the Application object associated to
        /// this object.
        /// </summary>
        public ObApplication M_ObApp
        {
            get
            {
                return m_app;
            }
        }




        public bool M_TerminateRequested
        {
            get
            {
                return m_TerminateRequested;
            }

            set
            {
                m_TerminateRequested = value;
            }
        }

        static DataTable m_ListenerStatusDataTable;

        public static readonly string STR_Threads = "Threads";
        public static readonly string STR_ThreadName = "ThreadName";
        public static readonly string STR_ClientName = "ClientName";
        public static readonly string STR_ClientAddress = "ClientAddress";
        public static readonly string STR_UserID = "UserID";
        public static readonly string STR_ClientType = "ClientType";
        public static readonly string STR_FunctionCallCount = "FunctionCallCount";
        public static readonly string STR_StartTime = "StartTime";


        /// <summary>
        /// Returns an empty copy of the table that describes the connected clients
        /// </summary>
        public static DataTable ListenerStatusDataTable
        {
            get
            {
                if (m_ListenerStatusDataTable == null)
                {
                    m_ListenerStatusDataTable = new DataTable(STR_Threads);

                    DataColumn pColumn = new DataColumn();
                    DataColumn[] primaryKey = new DataColumn[3];

                    // add connection type
                    pColumn.DataType = System.Type.GetType("System.String");
                    pColumn.ColumnName = ObService.STR_ConnectionType;
                    pColumn.Caption = "Connection Type";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    primaryKey[0] = pColumn;
                    //
                    // add port numberitem
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.Int32");
                    pColumn.ColumnName = ObService.STR_PortNumber;
                    pColumn.Caption = "Port Number";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    primaryKey[1] = pColumn;
                    //
                    //Create third column.
                    //
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.String");
                    pColumn.ColumnName = STR_ThreadName;
                    pColumn.Caption = "Thread Name";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    primaryKey[2] = pColumn;
                    //
                    // add client namee.
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.String");
                    pColumn.ColumnName = STR_ClientName;
                    pColumn.Caption = "Client Name";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    //
                    // add client address.
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.String");
                    pColumn.ColumnName = STR_ClientAddress;
                    pColumn.Caption = "Client Address";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    //
                    // add user id.
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.String");
                    pColumn.ColumnName = STR_UserID;
                    pColumn.Caption = "User ID";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    //
                    // add client type.
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.String");
                    pColumn.ColumnName = STR_ClientType;
                    pColumn.Caption = "Client Type";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    //
                    // add start time.
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.DateTime");
                    pColumn.ColumnName = STR_StartTime;
                    pColumn.Caption = "Start Time";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);
                    //
                    // add function call count.
                    pColumn = new DataColumn();
                    pColumn.DataType = System.Type.GetType("System.Int32");
                    pColumn.ColumnName = STR_FunctionCallCount;
                    pColumn.Caption = "Function Call Count";
                    pColumn.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(pColumn);

                    //This code sets the primary keys for the table.
                    m_ListenerStatusDataTable.PrimaryKey = primaryKey;
                }
                return m_ListenerStatusDataTable.Clone();
            }
        }

        #region Public Method

        public static readonly string ObClientConnect_Client = "Client #";
        public static readonly string ObClientConnect_CSHARP = "C#";

        /// <summary>
        /// Creates the client thread and starts it.
        /// </summary>
        public ObClientConnect()
        {
            m_ThreadField = new Thread(new ThreadStart(Run));
            m_ThreadField.Name = ObClientConnect_Client + (++m_clientId);
            m_ThreadField.Start();
        }

        /// <summary>
        /// Creates the client thread, initializes the connection and starts the thread.
        /// </summary>
        public ObClientConnect(ObService service, TcpClient socket, bool toomanyClients, int maxClients, IPEndPoint ipendpoint, bool secure)
        {
            m_ThreadField = new Thread(new ThreadStart(Run));
            m_ThreadField.Name = ObClientConnect_Client + (++m_clientId);
            init(service, socket, toomanyClients, maxClients, ipendpoint, secure);
            m_ThreadField.Start();
        }

	    /// <summary> This method is called by the thread that was created when the
	    /// object was instantiated.
	    /// </summary>
        public void Run()
        {
            while (true)
            {

                if (!TooManyClients)
                {
                    lock (this)
                    {
                        // wait until called from the listener object
                        try
                        {
                            System.Threading.Monitor.Wait(this);
                        }

                        catch (ThreadInterruptedException e)
                        {

                            if (M_TerminateRequested)
                                return;
                        }

                    }

                }
                ObClientType obcltype = new ObClientType();
                m_clienttype = obcltype.getClientType(m_tcpclient,m_observice);

                // Get the client language

                switch (ClientType)
                {
                    case ObRun.ObComms.ObClientType.ObCPP: // type 1
                        m_obsocketstream = new ObSocketStreamWINC();
                        break;
                    case ObRun.ObComms.ObClientType.ObCS: // type 0
                        m_obsocketstream = new ObSocketStreamDotNet();
                        break;
                    case ObRun.ObComms.ObClientType.ObJAVA: // type 2
                        m_obsocketstream = new ObSocketStreamJava();
                        break;

                }
                m_obsocketstream.connectListener(m_tcpclient, m_ipendpoint, m_secure, obcltype);
                try
                {
                    while (true)
                    {
                        try
                        {
                            Thread.Sleep(new TimeSpan(100000));		// 10 ms
                            // suspend the thread if pause is on
                            lock (this)
                            {
                                // check if the threads status has been set to suspend status.
                                // if it has been, call the thread wait, so when it is reset
                                // the thread is resumed.
                                while (m_observice.m_threadSuspended)
                                    Monitor.Wait(this);
                            }
                        }
                        catch (ThreadInterruptedException e)
                        {
                            if (M_TerminateRequested)
                                break;
                        }

                        // continue running client functions until session is closed
                        m_callInfo = (ObCallInfo)m_obsocketstream.read();
                        if (m_callInfo == null)
                            break;


                        if (m_userId == null)
                            m_userId = m_callInfo.m_userId;

                        if (m_callInfo.m_operation.Equals(ObCallInfo.OBCALL_OPEN))
                        {
                            if (!m_toomanyClients)
                                openClient();
                            else
                            {
                                // raise an error, too many clients
                                m_callInfo.m_rmtExcept = null;
                                try
                                {
                                    // handle the error message for too many client requests.
                                    m_app = new ObApplicationServer(this, m_clientName, m_callInfo.m_environment);
                                    m_obsocketstream.M_ObApp = m_app;

                                    m_observice.log(ObLog.INFO, string.Format(m_observice.getResourceString("MSG_ToomanyClients"), m_observice.ClientLimit));

                                    raiseError(string.Format(m_app.getResourceString2("MSG_ToomanyClients"), m_maxClients));
                                    m_obsocketstream.write(m_callInfo);

                                }
                                catch (Exception exc)
                                {
                                    throw exc;
                                }

                                break; 	// break from loop waiting for the call operations
                            }



                        }
                        else if (m_callInfo.m_operation.Equals(ObCallInfo.OBCALL_CLOSE))
                        {
                            closeClient();
                            break; 	// break from loop waiting for the call operations
                        }
                        else if (m_callInfo.m_operation.Equals(ObCallInfo.OBCALL_FUNCTION))
                        {
                            callFunction();
                        }
                        else if (m_callInfo.m_operation.Equals(ObCallInfo.OBCALL_ADMINOPEN))
                        {
                            openClient();
                        }
                        else if (m_callInfo.m_operation.Equals(ObCallInfo.OBCALL_STATUS))
                        {
                            getListenerStatus();
                        }
                        else if (m_callInfo.m_operation.Equals(ObCallInfo.OBCALL_PAUSE))
                        {
                            m_observice.AcceptNewClient = false;
                            m_obsocketstream.write(0);
                        }
                        else if (m_callInfo.m_operation.Equals(ObCallInfo.OBCALL_RESUME))
                        {
                            m_observice.AcceptNewClient = true;
                            m_obsocketstream.write(0);
                        }
                        else
                        {
                            raiseError(m_app.getResourceString2("MSG_InvalidOp"));
                        }

                    } // while (true)
                }
                catch (Exception exc)
                {
                    if (M_ObApp != null)
                        M_ObApp.WriteStackTracex(exc);
                }
                finally
                {
                    endClient();
                }
                if (m_toomanyClients)
                    return;
            }
        }

        #endregion

	    #region Non Public Methods


	    /// <summary>
	    /// open the client session and acknowledge it to the client.
	    /// </summary>
	    internal void openClient()
	    {
		    m_callInfo.m_rmtExcept = null;
		
		    // create the client-specific application
		    m_app = new ObApplicationServer(this, m_clientName, m_callInfo.m_environment);
		    m_obsocketstream.M_ObApp = m_app;
		
		
		    // send message indicating success
		    try
		    {
			    m_obsocketstream.write(m_callInfo);
		    }
            catch (Exception exc)
            {
			    throw exc;
		    }
            if (m_observice.LoggingLevel >= ObLog.TRACE)
                m_app.logx(ObLog.TRACE, m_app.getResourceString2("MSG_StartClient"), ClientAddress);

	    }

	    /// <summary>
	    /// run the function requested by the client and send back the results.
	    /// </summary> 
        internal void callFunction()
	    {
            m_obsocketstream.write(m_callInfo);
		    // check input validity
		    if (m_callInfo.m_rmtExcept != null)
			    return;	// handshaking error
		
		    ObFncParameter fncparam	= null;
		    m_callInfo.m_rmtExcept = null;
		    m_functionName = m_callInfo.m_functionName;
		
            if (m_observice.LoggingLevel >= ObLog.TRACE)
                m_app.logx(ObLog.TRACE, m_app.getResourceString2("MSG_ClientCall"), new object[] { m_callInfo.m_functionName }, ClientAddress);

		    // Get the fnc parameters
		    try
            {
                fncparam = (ObFncParameter)m_obsocketstream.read();
            }
            catch (Exception exc)
            {
                throw exc;
            }

		    m_callsMade++;

		    if (fncparam != null)
		    {
                fncparam.m_environment = m_callInfo.m_environment;
                m_app.M_ObCallMgr.obCallFunction(fncparam, m_callInfo.m_functionName, "", ObClientConnect_CSHARP, m_callInfo.m_location);

			    try
			    {
                    m_obsocketstream.write(m_callInfo);

                    m_obsocketstream.write(fncparam);
				    fncparam.clearReferences();

				    ObFunction fnc = m_app.CurrentFunction;
				    m_app.M_ObCallMgr.removeChild(fnc);
				    m_app.M_ObCallMgr.ChildrenVector.Clear();
				    m_app.CurrentFunction = null;
				    if (fnc != null)
				        fnc.clearReferences();
                }
			    catch (Exception exc)
			    {
                    throw exc;
			    }
			    fncparam.clearReferences();
		    }
		    else
		    {
			    // raise error, call impossible
			    string message = string.Format(m_app.getResourceString2("MSG_CheckCP"), m_functionName) ;
			    ObRemoteException re = new ObRemoteException(message) ;
			    m_callInfo.m_rmtExcept = re ;
			
			    // continue loop, but don't send heartbeat
			    throw re;
		    }


	    }
        /// <summary>
        /// send the listener status to the client.
        /// </summary>
        internal void getListenerStatus()
        {
            m_obsocketstream.write(m_observice.getListenerStatus(this));
        }

	    /// <summary>
	    /// close the current client connection.
	    /// </summary>
	    internal void closeClient()
	    {
		    // send return code
		    try
		    {
			    m_obsocketstream.write(m_callInfo);
		    }
            catch (Exception exc)
            {
			    throw exc;
		    }
	    }

	    /// <summary>
	    /// clear up resources after ending the connection.
	    /// </summary>
        internal void endClient()
        {
            try
            {
                if (m_app != null && m_observice.LoggingLevel >= ObLog.TRACE)
                {
                    m_app.logx(ObLog.TRACE, m_app.getResourceString2("MSG_EndClient"), ClientAddress);
                }
                reportStatistics();
                if (m_app != null)
                {
                    m_app.clearReferences();
                    m_app = null;
                }
                m_observice.removeClient(this);

                // Close all connection
                m_obsocketstream.Disconnect();
                m_tcpclient.Close();
                clearReference();

            }
            catch (Exception exc)
            {
                clearReference();
                if (m_app != null)
                {
                    m_app.WriteStackTracex(exc);
                }
            }

        }


        /// <summary>
        /// set a remote exception with the given message on the current call.
        /// </summary>
        /// <param name="message"></param>
        internal void raiseError(string message)
        {
            m_callInfo.m_rmtExcept = new ObRemoteException(message);
        }

        /// <summary>
        /// log the start time and the number of calls made by this client.
        /// </summary>
        internal void reportStatistics()
        {
            if (m_app != null && m_observice.LoggingLevel >= ObLog.INFO)
            {
                m_app.logx(ObLog.INFO,
                    m_app.getResourceString2("MSG_ClientStart"), new object[] { m_startTime.ToString("G") }, ClientName);
                m_app.logx(ObLog.INFO, m_app.getResourceString2("MSG_CallsMade"), new object[] { m_callsMade }, ClientName);
            }
        }

        /// <summary>
        /// terminate the client connection.
        /// </summary>
        public void terminate()
        {
            switch (ClientType)
            {
                case ObComms.ObClientType.ObCPP: // type 1
                    try
                    {
                        m_obsocketstream.Disconnect();
                    }
                    catch { }
                    break;
                case ObComms.ObClientType.ObCS: // type 0
                    break;
                case ObComms.ObClientType.ObJAVA: // type 2
                    break;

            }
            endClient();
        }

	    #region Non Public Methods

	    /// <summary>
	    /// initialize the object
	    /// </summary>
        internal void init(ObService service, TcpClient socket, bool toomanyClients, int maxClients, IPEndPoint ipendpoint, bool secure)
	    {
		    m_observice = service ;
		    m_tcpclient = socket;
            m_ipendpoint = ipendpoint;
		    m_clientAddress = ((System.Net.IPEndPoint)socket.Client.RemoteEndPoint).Address.ToString() ;
            try
            {
                m_clientName = Dns.GetHostEntry(((System.Net.IPEndPoint)socket.Client.RemoteEndPoint).Address.ToString()).HostName;
            }
            catch (SocketException)
            {
                m_clientName = m_clientAddress;
            }
		    m_startTime = DateTime.Now;
		    m_callsMade = 0;
		    m_callInfo = null;
		    m_toomanyClients = toomanyClients;
		    m_maxClients = maxClients;
		    m_secure = secure;
	    }


	    /// <summary>
	    /// release references at the end of the client connecttion.
	    /// </summary>
        public void clearReference()
	    {
		    m_callInfo = null;
		    m_obsocketstream = null;
		    m_observice = null;
		    m_tcpclient = null;
            m_ipendpoint = null;
		    m_startTime = DateTime.MinValue;
		    m_callsMade = 0;
		    m_callInfo = null;
		    m_maxClients = 0;
            
	    }

        /// <summary>
        /// fill the row with the status of this client connection.
        /// </summary>
        /// <param name="dr"></param>
        public void getConnectionStatus(ref DataRow dr)
        {
            dr[STR_ThreadName] = Instance.Name;
            dr[STR_ClientName] = ClientName;
            dr[STR_ClientAddress] = ClientAddress;
            dr[STR_UserID] = UserId;
            dr[STR_ClientType] = ClientTypeName;
            dr[STR_StartTime] = m_startTime;
            dr[STR_FunctionCallCount] = m_callsMade;
        }

	    #endregion

        /// <summary>
        /// returns the status value with the given name, or an empty string.
        /// </summary>
        public String getListenerClientStatus(String nameofstatus)
        {

            ObClientConnect.ListenerClientStatus status = ObClientConnect.ListenerClientStatus.ClientName;
            try
            {
                status = (ObClientConnect.ListenerClientStatus)Enum.Parse(typeof(ObClientConnect.ListenerClientStatus), nameofstatus, true);
            }
            catch (ArgumentException e)
            {
                return String.Empty;
            }
            return getListenerClientStatus(status);
        }

        /// <summary>
        /// returns the given status value of this client.
        /// </summary>
        public String getListenerClientStatus(ObClientConnect.ListenerClientStatus val)
        {
            String result = String.Empty;


            switch (val)
            {
                case ObClientConnect.ListenerClientStatus.ClientAddress: result = this.ClientAddress;
                    break;
                case ObClientConnect.ListenerClientStatus.ClientName: result = this.ClientName;
                    break;
                case ObClientConnect.ListenerClientStatus.ClientType: result = this.ClientTypeName;
                    break;
                case ObClientConnect.ListenerClientStatus.UserID: result = this.UserId;
                    break;
            }
            return result;
        }
    }
    #endregion

}
