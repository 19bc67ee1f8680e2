/*
 * Holds the state shared by every remote conversation kind: the remote system name, location,
 * port, secure-connection flag, allocation flag, current call-info message and socket stream, plus
 * counters for status reporting. Subclasses supply allocate and deAllocate and use m_socket and
 * CallInfo to exchange messages; ObConversationDotNet raises m_callmade and sets
 * Lastcalledfunction after each completed call. ListenerStatusDataTable builds a status schema
 * once per process and hands each caller an empty copy of it. getConnectionStatus then writes this
 * conversation's values into a row for that schema and adds the row to the RemoteConversations
 * table of the given data set.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Net.Sockets;
using System.Data;
using ObRun.ObMain;
using ObRun.ObUtils;
using ObRun.ObEnvironment;
namespace ObRun.ObComms
{
    /// <summary>  Used for doing calls to other systems
    /// 
    /// </summary>
    public abstract class ObConversation
    {
        // CSharp ,  Java and Systemi
        protected enum ObConvTypes
        {
            /// <summary>
            /// Numeric codes stored in ObConvType; ObConvTypeName maps them to display names.
            /// </summary>
            CS = 0,
            JAVA = 1,
            Systemi = 2
        }

        /// <summary>
        /// Holds an ObConvTypes value as a plain int, so any integer can be stored; the
        /// two-argument constructor leaves it at 0, which reads back as CS.
        /// </summary>
        private int m_obconvtype;

        private ObApplication m_app;
        public int ObConvType
        {
            get { return this.m_obconvtype; }
            set { this.m_obconvtype = value; }
        }
        public string ObConvTypeName
        {
            get
            {
                // Example: ObConvType 2 gives "System i"; a value outside 0 to 2, such as 5, falls
                // to "unknown".
                switch (ObConvType)
                {
                    case (int)ObConvTypes.CS:
                        return "C#";
                    case (int)ObConvTypes.JAVA:
                        return "JAVA";
                    case (int)ObConvTypes.Systemi:
                        return "System i";
                    default:
                        return "unknown";

                }

            }
        }
        public ObApplication M_ObApp
        {
            get { return m_app; }
        }
        
        // Socket implementation for current java or dotnet runtime.
        protected ObSocketStream m_socket;
        private string m_location;
        private string m_system;
        private int m_port;
        /// <summary>
        /// Set by the subclass after connecting; allocate in ObConversationDotNet returns early
        /// when it is already true.
        /// </summary>
        private bool m_allocated = false;

        private bool m_secureConnection = false;

        private ObCallInfo m_callInfo;
        public int Port
        {
            get
            {
                return m_port;
            }
            set
            {
                m_port = value;
            }
        }
        public string SystemName
        {
            get { return this.m_system; }
        }
        public bool Allocated
        {
            get { return this.m_allocated; }
            set { this.m_allocated = value; }
        }
        public string Location
        {
            get { return this.m_location; }
        }
        public bool SecureConnection
        {
            get { return this.m_secureConnection; }
            set { this.m_secureConnection = value; }
        }
        public ObCallInfo CallInfo
        {
            get { return m_callInfo; }
            set { m_callInfo = value; }
        }

        // for status of listener
        private string m_lastcalledfunction;
        public string Lastcalledfunction
        {
            get { return this.m_lastcalledfunction; }
            set { this.m_lastcalledfunction = value; }
        }
        /// <summary>
        /// Count of completed calls, reported in the FunctionCallMade status column.
        /// </summary>
        protected int m_callmade = 0;

        /// <summary>
        /// Table and column names shared with the status DataSet; getConnectionStatus writes to
        /// columns by these names, so renaming one changes the schema that readers of the status
        /// see.
        /// </summary>
        public static readonly string STR_RemoteConversations = "RemoteConversations";

        public static readonly string STR_RemoteConversationType = "RemoteConversationType";

        public static readonly string STR_RemoteConversationName = "RemoteConversationName";

        public static readonly string STR_Protocol = "Protocol";

        public static readonly string STR_RemoteSystemName = "RemoteSystemName";

        public static readonly string STR_RemotePort = "RemotePort";

        public static readonly string STR_LastCalledFunctionName = "LastCalledFunctionName";

        public static readonly string STR_FunctionCallMade = "FunctionCallMade";

        public static readonly string ObConversation_YES = "YES";

        /// <summary>
        /// Built lazily by ListenerStatusDataTable and then reused as a template for every caller.
        /// </summary>
        private static DataTable m_ListenerStatusDataTable;

        public static DataTable ListenerStatusDataTable
        {
            get
            {
                // The first access builds the schema; later accesses go straight to the copy.
                if (m_ListenerStatusDataTable == null)
                {
                    DataColumn column;
                    // The first five columns (connection type, port number, thread name,
                    // conversation type and conversation name) together form the primary key, so
                    // rows added to a table with this schema must differ in at least one of them
                    // or the add fails with a constraint error.
                    DataColumn[] primarykeys = new DataColumn[5];

                    m_ListenerStatusDataTable = new DataTable(STR_RemoteConversations);

                    //ConnectionType 
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = ObService.STR_ConnectionType;
                    column.Caption = "Connection Type";
                    // Read-only columns can still be set on a new, detached row; they only refuse
                    // changes once the row is in a table.
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);
                    primarykeys[0] = column;

                    // PortNumber
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Int32");
                    column.ColumnName = ObService.STR_PortNumber;
                    column.Caption = "Port Number";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);
                    primarykeys[1] = column;

                    // ThreadName
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = ObClientConnect.STR_ThreadName;
                    column.Caption = "Thread Name";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);
                    primarykeys[2] = column;

                    // RemoteConversationType
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = STR_RemoteConversationType;
                    column.Caption = "Remote Conversation Type";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);
                    primarykeys[3] = column;

                    //  RemoteConversationName
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = STR_RemoteConversationName;
                    column.Caption = "Remote Conversation Name";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);
                    primarykeys[4] = column;

                    // Protocol
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = STR_Protocol;
                    column.Caption = "Protocol";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);

                    // RemoteSystemName
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = STR_RemoteSystemName;
                    column.Caption = "Remote System Name";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);

                    // RemotePort
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Int32");
                    column.ColumnName = STR_RemotePort;
                    column.Caption = "Remote Port";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);

                    // LastFunctionCalled
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.String");
                    column.ColumnName = STR_LastCalledFunctionName;
                    column.Caption = "Last Called Function Name";
                    column.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(column);

                    // number of calls made
                    column = new DataColumn();
                    column.DataType = System.Type.GetType("System.Int32");
                    column.ColumnName = STR_FunctionCallMade;
                    column.Caption = "Function Call Made";
                    column.ReadOnly = true;

                    m_ListenerStatusDataTable.Columns.Add(column);

                    m_ListenerStatusDataTable.PrimaryKey = primarykeys;
                }

                // return a copy, just the schema
                return m_ListenerStatusDataTable.Clone();
            }
        }

        // Main implementation used on client side for new
        // open code. servername, port and appname.
        public ObConversation(System.String location, System.String remoteSystem, ObApplication app, int obconvtype)
        {
            // The settings are stored before the check below, because the warning reads SystemName
            // back through the property.
            ObConvType = obconvtype;
            m_location = location;
            m_system = remoteSystem;
            m_app = app;
            // A missing remote system name only logs a warning with the location; construction
            // still completes.
            if (SystemName == null || SystemName.Length == 0)
            {
                M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_NoSystem"), location);
            }
        }

        /// <summary>
        /// Leaves location and type unset; ObConversationDotNet uses this form for admin requests
        /// and sets the port and call info itself.
        /// </summary>
        public ObConversation(System.String remoteSystem, ObApplication app)
        {
            m_system = remoteSystem;
            m_app = app;
        }

        /// <summary>
        /// Fills the conversation-specific columns of a caller-supplied row, then adds that row to
        /// the RemoteConversations table of ds; Protocol is always written as TCPIP.
        /// </summary>
        internal void getConnectionStatus(ref DataRow mydatarow, ref DataSet ds)
        {
            mydatarow[STR_RemoteConversationType] = ObConvTypeName;
            mydatarow[STR_Protocol] = "TCPIP";
            mydatarow[STR_RemoteSystemName] = SystemName;
            mydatarow[STR_RemotePort] = Port;
            mydatarow[STR_LastCalledFunctionName] = Lastcalledfunction;
            mydatarow[STR_FunctionCallMade] = m_callmade;

            // Rows.Add throws if the row was made by a different table or if its key columns
            // repeat those of a row already present.
            ds.Tables[STR_RemoteConversations].Rows.Add(mydatarow);
        }

        /// <summary>
        /// Subclasses open the remote session here and return whether it succeeded; deAllocate
        /// closes it.
        /// </summary>
        public abstract bool allocate();
        public abstract bool deAllocate();
    }// end ObConversation
}
