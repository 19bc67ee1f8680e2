/*
 * Runs the TCP listener process and reports its state. Main reads an optional PATH= argument, a
 * port and a security flag, then starts the service and parks the main thread until it is
 * interrupted. Each accepted connection is handed to a pre-built ObClientConnect taken from a pool
 * of ClientLimit objects, and removeClient returns it to the pool. Connections over the limit get
 * a fresh object that is never pooled. getListenerStatus fills a cloned DataSet schema: one
 * listener row, then one row per other connected client, with their database, view and
 * conversation rows chained by relations.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Collections;
using System.Threading;
using System.Runtime.Remoting;
using System.Security.Permissions;
using System.Security.Policy;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Metadata;
using ObRun.ObEnvironment;
using ObRun.ObDatabase;
using ObRun.ObMain;
using System.Data;

/*
 *	Title:		ObService.cs
 *
 *	Description: Starts a service listerning for incoming connections on a specified port
 */

namespace ObRun.ObComms
{
	public sealed class ObService : ObSocketService
	{
		/// <summary>
		/// Passed as the file argument to the base constructor by Main.
		/// </summary>
		private static string m_defaultOptions = "";

		/// <summary>
		/// Idle ObClientConnect objects. It is created by initPool, drained by createNewClient and
		/// refilled by removeClient, and all its members are interrupted and dropped by cleanPool.
		/// </summary>
		private IList m_ObClientConnectPool;
		
		/// <summary>
		/// Table, column and relation names for the status DataSet. ObCallMgr also uses
		/// ConnectionType and PortNumber to key its conversation rows.
		/// </summary>
		public static readonly string STR_Listeners = "Listeners";
		public static readonly string STR_ConnectionType = "ConnectionType";
		public static readonly string STR_PortNumber = "PortNumber";
		public static readonly string STR_IPVersion = "IPVersion";
		public static readonly string STR_IPv4 = "IPv4";
		public static readonly string STR_IPv6 = "IPv6";
		public static readonly string STR_ConnectedClient = "ConnectedClient";
		public static readonly string STR_MaximumClient = "MaximumClient";
		public static readonly string STR_ServedClient = "ServedClient";
		public static readonly string STR_StartTime = "StartTime";
		public static readonly string STR_UseLog = "UseLog";
		public static readonly string STR_AcceptNewClient = "AcceptNewClient";
		public static readonly string STR_LoggingType = "LoggingType";
		public static readonly string STR_LoggingLevel = "LoggingLevel";
		public static readonly string STR_ListnersThreads = "ListnersThreads";
		public static readonly string STR_ThreadsDBConnections = "ThreadsDBConnections";
		public static readonly string STR_DBConnectionsViews = "DBConnectionsViews";
		public static readonly string STR_ThreadsRemoteConversations = "ThreadsRemoteConversations";

		public static readonly string STR_TCPIP = "TCPIP";
		private static DataSet m_ListenerStatusDataSet = null;
		/// <summary>
		/// Builds the status schema once and caches it, then hands out a clone, so every caller
		/// gets empty tables with the relations already in place. The relations key on column
		/// positions, so the leading columns of each added table must keep the order and types used
		/// here.
		/// </summary>
		private static DataSet ListenerStatusDataSet
		{
			get
			{
				if(m_ListenerStatusDataSet==null)
				{
					m_ListenerStatusDataSet = new DataSet("PlexListenerStatus");
					// Table order matters: the relations below use indexes 0 (listeners), 1
					// (client threads), 2 (database connections), 3 (views) and 4 (remote
					// conversations).
					m_ListenerStatusDataSet.Tables.Add(ListenerStatusDataTable);
					m_ListenerStatusDataSet.Tables.Add(ObClientConnect.ListenerStatusDataTable);
					m_ListenerStatusDataSet.Tables.Add(ObDatabaseConnection.ListenerStatusDataTable);
					m_ListenerStatusDataSet.Tables.Add(ObView.ListenerStatusDataTable);
					m_ListenerStatusDataSet.Tables.Add(ObConversation.ListenerStatusDataTable);

					// Listener (ConnectionType, PortNumber) is the parent of the first two columns
					// of each thread row.
					DataColumn[] cols1 = { m_ListenerStatusDataSet.Tables[0].Columns[0], m_ListenerStatusDataSet.Tables[0].Columns[1] };
					DataColumn[] cols2 = { m_ListenerStatusDataSet.Tables[1].Columns[0], m_ListenerStatusDataSet.Tables[1].Columns[1] };
					m_ListenerStatusDataSet.Relations.Add(STR_ListnersThreads, cols1, cols2);

					DataColumn[] cols3 = { m_ListenerStatusDataSet.Tables[1].Columns[0], m_ListenerStatusDataSet.Tables[1].Columns[1], m_ListenerStatusDataSet.Tables[1].Columns[2] };
					DataColumn[] cols4 = { m_ListenerStatusDataSet.Tables[2].Columns[0], m_ListenerStatusDataSet.Tables[2].Columns[1], m_ListenerStatusDataSet.Tables[2].Columns[2] };
					// A thread row's first three columns are the parent of a database connection
					// row's first three.
					m_ListenerStatusDataSet.Relations.Add(STR_ThreadsDBConnections, cols3, cols4);

					DataColumn[] cols5 = { m_ListenerStatusDataSet.Tables[2].Columns[0], m_ListenerStatusDataSet.Tables[2].Columns[1], m_ListenerStatusDataSet.Tables[2].Columns[2],m_ListenerStatusDataSet.Tables[2].Columns[3] };
					DataColumn[] cols6 = { m_ListenerStatusDataSet.Tables[3].Columns[0], m_ListenerStatusDataSet.Tables[3].Columns[1], m_ListenerStatusDataSet.Tables[3].Columns[2],m_ListenerStatusDataSet.Tables[3].Columns[3] };
					// Four-column key: each view row hangs under one database connection row.
					m_ListenerStatusDataSet.Relations.Add(STR_DBConnectionsViews, cols5, cols6);

					DataColumn[] cols7 = { m_ListenerStatusDataSet.Tables[1].Columns[0], m_ListenerStatusDataSet.Tables[1].Columns[1], m_ListenerStatusDataSet.Tables[1].Columns[2] };
					DataColumn[] cols8 = { m_ListenerStatusDataSet.Tables[4].Columns[0], m_ListenerStatusDataSet.Tables[4].Columns[1], m_ListenerStatusDataSet.Tables[4].Columns[2] };
					// Remote conversations hang off the same three thread columns as database
					// connections.
					m_ListenerStatusDataSet.Relations.Add(STR_ThreadsRemoteConversations, cols7, cols8);
				}

				// Clone copies the schema and relations but no rows, so the cached template itself
				// is never filled.
				return m_ListenerStatusDataSet.Clone();
			}
		}

		private static DataTable m_ListenerStatusDataTable = null;
		/// <summary>
		/// Schema of the single row that describes this listener, built once and returned as a
		/// clone.
		/// </summary>
		private static DataTable ListenerStatusDataTable
		{

			get
			{
				if(m_ListenerStatusDataTable==null)
				{
					DataColumn column;
					// ConnectionType plus PortNumber form the key that child tables refer to
					// through the relations.
					DataColumn[] PrimaryKeyColumns = new DataColumn[2];

					m_ListenerStatusDataTable = new DataTable(STR_Listeners);

					column = new DataColumn();
					column.DataType = System.Type.GetType("System.String");
					column.ColumnName = STR_ConnectionType;
					column.Caption = "Connection Type";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);
					PrimaryKeyColumns[0] = column;

					column = new DataColumn();
					column.DataType = System.Type.GetType("System.Int32");
					column.ColumnName = STR_PortNumber;
					column.Caption = "Port Number";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);
					PrimaryKeyColumns[1] = column;

					column = new DataColumn();
					column.DataType = System.Type.GetType("System.String");
					column.ColumnName = STR_IPVersion;
					column.Caption = "IP Version";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);
					
					column = new DataColumn();
					column.DataType = System.Type.GetType("System.Boolean");
					column.ColumnName = STR_AcceptNewClient;
					column.Caption = "Accept New Client";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);
					
					column = new DataColumn();
					column.DataType = System.Type.GetType("System.Int32");
					column.ColumnName = STR_ConnectedClient;
					column.Caption = "Connected Client";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);

					column = new DataColumn();
					column.DataType = System.Type.GetType("System.Int32");
					column.ColumnName = STR_MaximumClient;
					column.Caption = "Maximum Client";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);

					column = new DataColumn();
					column.DataType = System.Type.GetType("System.Int32");
					column.ColumnName = STR_ServedClient;
					column.Caption = "Served Client";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);

					column = new DataColumn();
					column.DataType = System.Type.GetType("System.DateTime");
					column.ColumnName = STR_StartTime;
					column.Caption = "Start Time";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);
	
					column = new DataColumn();
					column.DataType = System.Type.GetType("System.Boolean");
					column.ColumnName = STR_UseLog;
					column.Caption = "Use Log";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);
					
					column = new DataColumn();
					column.DataType = System.Type.GetType("System.String");
					column.ColumnName = STR_LoggingType;
					column.Caption = "Logging Type";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);

					column = new DataColumn();
					column.DataType = System.Type.GetType("System.Int32");
					column.ColumnName = STR_LoggingLevel;
					column.Caption = "Logging Level";
					column.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(column);

					// The two-column key gives the listener table the unique parent key that the
					// ListnersThreads relation needs.
					m_ListenerStatusDataTable.PrimaryKey = PrimaryKeyColumns;
				}
				return m_ListenerStatusDataTable.Clone();
			}
		}

		//------------------------------------------------------------------------------------------

		/****************************************** ObService *****************************************************/
		public ObService(int port, string path, string file, bool secure) : base(port, path, file, secure)
		{
		}



		/****************************************** main **********************************************************/
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// Index of the next argument to read. It moves past PATH= and the port as each is
			// consumed.
			int startArg = 0;
			string path = null;
			string firstArg = args.Length > 0 ? args[0].ToUpper() : "";
			// The prefix check is case-insensitive because firstArg is upper-cased, but the path
			// is cut from the original args[0], so its case is kept. "PATH=" alone leaves path
			// null.
			if(firstArg.Length >= 5 && string.CompareOrdinal(firstArg.Substring(0,5), "PATH=") == 0)
			{
				if(args[0].Length > 5)
					path = args[0].Substring(5,args[0].Length-5); 	
				startArg =1;
			}
			int port = 0;
			if (args.Length > 0)
			{
				try
				{
					// The port is read at startArg, so it follows PATH= when that is given. For
					// example, "PATH=c:\run 5000 yes" gives port 5000, then startArg moves to 2.
					port = int.Parse(args[startArg]);
					startArg++; //Step past the port number to the security flag
				}
				catch
				{
					// Any parse failure ends the process with exit code 1.
					Console.Out.WriteLine("Not a valid port number");
					Console.Out.WriteLine("Enter an integer value greater than 1024");
					System.Environment.Exit(1);
				}
			}

			// No arguments, or a parsed 0, selects the listener's default port.
			if(port == 0)
				port = ObSocketListen.DEFAULTPORT;

			bool secure = false;
			// Without a security flag the dispatcher starts unsecured.
			string arg = args.Length > startArg ? args[startArg].ToUpper() : "";

			// Only the text YES, in any case, turns security on. Anything else or a missing flag
			// leaves it off.
			if(arg.Equals("YES"))
			{
				secure = true;
				Console.Out.WriteLine("Starting Secure Dispatcher");
			}

			// startService runs the base start first, then builds the client pool.
			ObService obService = new ObService(port, path, m_defaultOptions, secure);
			obService.startService();

			// Park the main thread
			try
			{
				while(obService.KeepWaiting)
				{
					// 1,000,000 ticks is 100 milliseconds between polls of KeepWaiting.
					System.Threading.Thread.Sleep(new TimeSpan(1000000));
				}
			}
			catch{}

			// Check if service is running fine
			if(obService.isListnerStarted()==false)
			{
				// If the listener failed to start, it logs the error and shuts down, and Main
				// returns.
				obService.log(ObLog.ERROR, obService.getResourceString("MSG_ServiceNotRunning"));
				obService.stopListening();
			}
			else
			{
				obService.log(ObLog.INFO, obService.getResourceString("MSG_DispatcherStarted"));
				Console.Out.WriteLine(obService.getResourceString("MSG_DispatcherStarted"));

				// Listener is OK, so keep it running in Thread.Sleep
				lock(Thread.CurrentThread)
				{
					// Parking Thread
					try
					{
						// Waits on the monitor of the current Thread object, which the lock above
						// holds. Only a pulse on that object or an interrupt ends the wait.
						Monitor.Wait(Thread.CurrentThread);
					}
					catch(System.Threading.ThreadInterruptedException)
					{
						// An interrupt is the normal way out: it marks the service interrupted and
						// stops listening, which also drains the pool.
						obService.Interrupted = true;
						obService.stopListening();
					}
					catch(System.Exception exception)
					{
						obService.WriteStackTrace(exception);
						// Any other failure writes the stack trace and closes the process handle.
						System.Diagnostics.Process.GetCurrentProcess().Close();
					}
				}
			}
		}// End main

		/// <summary>
		/// Within the limit, reuses the first pooled object and pulses its monitor so that a thread
		/// waiting on it wakes with the new client. Over the limit, a new object is built and never
		/// enters the pool. Both kinds are registered with addClient.
		/// </summary>
		public override void createNewClient(TcpClient client, bool toomanyClients, int maxClients, IPEndPoint ipendpoint, bool secure)
		{
			ObClientConnect currectObject;
			if(!toomanyClients)
			{
				object tmpObject = m_ObClientConnectPool[0];
				m_ObClientConnectPool.RemoveAt(0);
				currectObject = (ObClientConnect)tmpObject;
				currectObject.init(this, client, toomanyClients, maxClients, ipendpoint, secure);
				// Pulse needs the object's lock, so it is taken only around the wake-up, after
				// init has stored the client.
				lock(currectObject)
				{
					Monitor.Pulse(currectObject);	
				}
			}
			else
			{
				currectObject = new ObClientConnect(this, client, toomanyClients, maxClients, ipendpoint, secure);
			}
			addClient(currectObject);
		}

		/// <summary>
		/// Fills the pool with exactly ClientLimit idle objects and passes the whole list to
		/// ObApplication.initAppTablewithThreads.
		/// </summary>
		public void initPool()
		{
			// The synchronized wrapper serializes calls that take from and return to the pool.
			m_ObClientConnectPool = ArrayList.Synchronized(new ArrayList(new ArrayList()));
			for(int count = 0; count < ClientLimit; count++)
			{
				m_ObClientConnectPool.Add(new ObClientConnect());
			}
			ObRun.ObMain.ObApplication.initAppTablewithThreads(m_ObClientConnectPool);
		}

		/// <summary>
		/// Tells the application to drop the active clients, then flags each idle pooled object to
		/// terminate and interrupts its thread before emptying the list.
		/// </summary>
		public void cleanPool()
		{
			ObRun.ObMain.ObApplication.cleanAppTableForThreads(clients());
			for(int count=0; count<m_ObClientConnectPool.Count; count++)
			{
				((ObClientConnect)m_ObClientConnectPool[count]).M_TerminateRequested = true;
				((ObClientConnect)m_ObClientConnectPool[count]).Instance.Interrupt();
			}
			m_ObClientConnectPool.Clear();
		}	
	
		/// <summary>
		/// Returns pooled objects after the base removal. Over-limit objects are left out, so the
		/// pool never grows past ClientLimit.
		/// </summary>
		public override void removeClient(Object client)
		{
			base.removeClient(client);
			if(!((ObClientConnect)client).TooManyClients)
				m_ObClientConnectPool.Add(client);
		}

		public override void startService()
		{
			base.startService();
			initPool();
		}
	
		/**********************************************************************/
		public override void stopListening()
		{
			// The pool is emptied before the base stops, so no idle object remains to be handed
			// out.
			cleanPool();
			base.stopListening();
			DateTime previousTime = DateTime.Now;
			// Spins until all current clients have gone or more than 20 whole seconds have passed,
			// whichever comes first.
			while(m_currentClients.Count !=0)
			{
				TimeSpan diffTime = new TimeSpan(DateTime.Now.Ticks - previousTime.Ticks);
				if(diffTime.Seconds>20)
				{
					break;
				}
			};
			if(m_logFile!=null)
				m_logFile.clearReferences();
		}
	
		/// <summary>
		/// Fills one listener row and the connection rows, leaving out the asking admin client.
		/// </summary>
		public DataSet getListenerStatus(ObClientConnect adminClient)
		{
			DataSet ds = ListenerStatusDataSet;  
			// Only the FlatText log type adds the log file's status table.
			if(this.LogType=="FlatText")
			{
				ds.Tables.Add(ObRun.ObEnvironment.ObLogToFile.ListenerStatusDataTable);
			}
			DataRow dr = ds.Tables[STR_Listeners].NewRow();
			dr[STR_ConnectionType] = STR_TCPIP;
			dr[STR_PortNumber] = this.Port;
			// IPAddress does not overload ==, so this compares references. Only the IPv6Any
			// instance itself is reported as IPv6, and every other value as IPv4.
			if(this.IPaddressversion == IPAddress.IPv6Any)
				dr[STR_IPVersion] = STR_IPv6;
			else
				dr[STR_IPVersion] = STR_IPv4;
			dr[STR_AcceptNewClient] = this.AcceptNewClient;
			// Minus one leaves out the admin client asking, matching the skip in
			// getConnectionsStatus. For example, 4 connected are reported as 3.
			dr[STR_ConnectedClient] = CurrentConnectedClients - 1;
			dr[STR_MaximumClient] = ClientLimit;
			dr[STR_ServedClient] = ClientsServiced;
			dr[STR_StartTime] = StartTime;
			dr[STR_UseLog] = UseLog;
			dr[STR_LoggingType] = this.LogType;
			dr[STR_LoggingLevel] = this.LoggingLevel;
			
			ds.Tables[STR_Listeners].Rows.Add(dr);
			
			// The listener row is added first, so the thread rows below have their parent key
			// present.
			getConnectionsStatus(adminClient, ref ds);

			return ds;
		}

		/// <summary>
		/// Matches clients by thread name, so the caller's own connection is skipped.
		/// </summary>
		protected void getConnectionsStatus(ObClientConnect adminClient, ref DataSet ds)
		{
			DataRow dr;
			foreach(ObClientConnect client in m_currentClients.Values)
			{
				if(client.Instance.Name != adminClient.Instance.Name)
				{
					dr = ds.Tables[ObClientConnect.STR_Threads].NewRow();
					// Copies the listener key into the thread row so that it satisfies the
					// ListnersThreads relation.
					dr[STR_ConnectionType] = STR_TCPIP;
					dr[STR_PortNumber] = this.Port;
					
					client.getConnectionStatus(ref dr);
					
					// The thread row is added before the application adds database and
					// conversation rows that refer to it.
					ds.Tables[ObClientConnect.STR_Threads].Rows.Add(dr);
					client.M_ObApp.getConnectionStatus(dr, ref ds);
					
				}
			}
			// When a log file is set, its status rows are added last.
			if(m_logFile!=null)
				m_logFile.getConnectionStatus(ref ds);
		}
	}
}
