/*
 * Wraps one database connection and keeps a transaction open on it between calls. commit and
 * rollback end the current transaction, dispose the cached prepared commands and call startCommit
 * to begin the next one; endCommit ends the transaction without starting another. disconnect rolls
 * back, then clearReferences closes the views and empties the caches before the connection is
 * closed. Failures in the transaction methods are caught, kept in m_sqlexeptions when they are
 * DbExceptions, and logged through the application reached via the database manager. Subclasses
 * supply connecting, command creation and view lookup. Static members hold the isolation-level
 * name table and the status-report table schema that getConnectionStatus fills.
 */
using System;
using System.Collections;
using ObRun.ObMain;

namespace ObRun.ObDatabase
{
	/// <summary>
	/// Wraps one ADO.NET connection together with its current transaction, cached views and cached
	/// prepared commands.
	/// </summary>
	public abstract class ObDatabaseConnection
	{
		/// <summary>
		/// Stays null until a subclass sets it; every transaction method does nothing when it is
		/// null, and disconnect sets it back to null.
		/// </summary>
		protected internal System.Data.Common.DbConnection m_connection = null;
		/// <summary>
		/// Null whenever no transaction is open; startCommit sets it, and commit, rollback and
		/// endCommit dispose it and null it again.
		/// </summary>
		protected internal System.Data.Common.DbTransaction m_transaction = null;
		/// <summary>
		/// Only read in this class, where it fills the DataSource column of the status row.
		/// </summary>
		protected String m_dataSource = null;
        /// <summary>
        /// Source of M_ObApp, which every catch block uses for logging.
        /// </summary>
        private ObDatabaseMgr m_dbMgr;
        /// <summary>
        /// Keyed by the function's ImplName, as removeView shows; the status report uses the same
        /// keys as view function names.
        /// </summary>
        protected internal Hashtable m_views; // OBDatabase VIEWS
		protected internal Hashtable m_typeConverter; // OBDatabase TYPECONVERTERS
        protected internal String m_key = null;
        /// <summary>
        /// Shared by all instances; maps upper-case names to levels and is filled once by the
        /// static constructor.
        /// </summary>
        static public Hashtable m_isolationlevels;
        /// <summary>
        /// Holds DbCommand values that are disposed and cleared whenever a transaction ends, so no
        /// cached command outlives its transaction.
        /// </summary>
        protected internal Hashtable m_preparestatement; // OBDatabase PREPARSTATEMENTS
        /// <summary>
        /// Collects the DbExceptions seen on this connection until clearConnectionDiagnostics is
        /// called.
        /// </summary>
        protected System.Collections.ArrayList m_sqlexeptions = new System.Collections.ArrayList(3);
        /// <summary>
        /// In this class it is only reported in the status row, and no transaction method reads it.
        /// </summary>
        private bool m_AutoCommit = true;
        protected internal bool m_cache_statement = false;
        /// <summary>
        /// Unspecified makes startCommit call BeginTransaction with no argument.
        /// </summary>
        private System.Data.IsolationLevel m_isolationlevel = System.Data.IsolationLevel.Unspecified;

        /// <summary>
        /// Subclasses supply connection state, opening, command creation and per-function view
        /// lookup.
        /// </summary>
        abstract public bool Connected { get;}
		abstract public bool connect();
        abstract public System.Data.Common.DbConnection getNewDbConnection();
        abstract public System.Data.Common.DbCommand createStatement(String sql, ObView view);
        abstract public System.Data.Common.DbCommand createCallableStatement(String sql);
        abstract public ObView getView(ObFunction function, bool create);
        abstract internal void setConnectionOptions(String key);
        abstract internal void setStatementOptions(System.Data.Common.DbCommand stmt);

        internal ObDatabaseConnection() { }
        /// <summary>
        /// The hashtables are not created here, so they must be set up before clearReferences or
        /// any transaction method runs.
        /// </summary>
        internal ObDatabaseConnection(String key, ObDatabaseMgr odm)
        {
            m_key = key;
            M_DbMgr = odm;
        }

        protected ObDatabaseMgr M_DbMgr
        {
            get { return m_dbMgr; }
            set { m_dbMgr = value; }
        }
        public ObRun.ObMain.ObApplication M_ObApp
        {
            // Throws if no database manager was given, as with the parameterless constructor.
            get { return m_dbMgr.M_ObApp; }
        }
        public bool AutoCommit { get { return m_AutoCommit; } set { m_AutoCommit = value; } }
        /// <summary>
        /// A new level only takes effect at the next startCommit, not on the transaction already
        /// open.
        /// </summary>
        public System.Data.IsolationLevel Isolationlevel { get { return m_isolationlevel; } set { m_isolationlevel = value; } }
        public void clearReferences()
        {
            // Views are closed before the cached commands are disposed, and the collections must
            // exist or this throws.
            foreach (ObView v in m_views.Values)
            {
                v.close();
            }
            m_views.Clear();
            foreach (System.Data.Common.DbCommand s in m_preparestatement.Values)
            {
                try
                {
                    // Errors from disposing are ignored so that one bad command does not stop the
                    // rest of the cleanup.
                    s.Dispose();
                }
                catch { }
            }
            m_preparestatement.Clear();
            m_typeConverter.Clear();
            // Diagnostics are cleared too, so errors that rollback recorded during disconnect are
            // gone once disconnect returns.
            clearConnectionDiagnostics();
        }
        /// <summary>
        /// Returns null after disconnect or before a subclass has connected.
        /// </summary>
        internal System.Data.Common.DbConnection getDbConnection()
        {
            return m_connection;
        }

        public void disconnect()
        {
            try
            {
                if (m_connection != null)
                {
                    // An open transaction is rolled back, never committed, when disconnecting.
                    if (m_transaction != null)
                    {
                        // rollback also begins a fresh transaction through startCommit, and that
                        // transaction is abandoned when the connection closes below.
                        rollback();
                    }
                }
            }
            catch (System.Exception sqle)
            {
                M_ObApp.WriteStackTracex(sqle);
            }
            finally
            {
                // The finally block runs even if the rollback fails, so the cache is cleared and
                // the connection dropped either way.
                clearReferences();
                // Close is only called on an Open connection, so a broken or already closed one is
                // simply dropped.
                if (m_connection != null && m_connection.State == System.Data.ConnectionState.Open)
                    m_connection.Close();
                m_connection = null;
            }
        }

		public void removeView(ObFunction function)
        {
            // Hashtable yields null for a missing key, so an unknown function name leaves
            // everything unchanged.
            ObView view = (ObView)m_views[function.ImplName];
            if (view != null)
            {
                view.close();
                m_views.Remove(function.ImplName);
            }
        }

        public void rollback() 
        {
            try
            {
                if (m_connection != null)
                {
                    if (m_transaction != null)
                    {
                        // If Rollback throws, the catch below runs at once: m_transaction stays
                        // set, the cached commands stay, and no new transaction is begun.
                        m_transaction.Rollback();
                        m_transaction.Dispose();
                        m_transaction = null;
                    }
                    // Cached commands are tied to the old transaction, so they are thrown away
                    // once it ends.
                    foreach (System.Data.Common.DbCommand stmt in m_preparestatement.Values)
                    {
                        stmt.Dispose();
                    }
                    m_preparestatement.Clear();
                    // A new transaction is started straight away, so a connected instance always
                    // has one open after rollback or commit.
                    startCommit();
                }
            }
            catch (System.Exception sqle)
            {
                // Errors are recorded and logged but not thrown again, so callers learn of a
                // failure only through the diagnostics.
                handleSQLException(sqle);
                M_ObApp.WriteStackTracex(sqle);
            }
        }

        public void commit()
        {
            try
            {
                if (m_connection != null)
                {
                    if (m_transaction != null)
                    {
                        // As with rollback, a failing Commit leaves the old transaction referenced
                        // and skips both the cache cleanup and startCommit.
                        m_transaction.Commit();
                        m_transaction.Dispose();
                        m_transaction = null;
                    }
                    foreach (System.Data.Common.DbCommand stmt in m_preparestatement.Values)
                    {
                        stmt.Dispose();
                    }
                    m_preparestatement.Clear();
                    startCommit();
                }
            }
            catch (System.Exception sqle)
            {
                handleSQLException(sqle);
                M_ObApp.WriteStackTracex(sqle);
            }
        }

        public void startCommit()
        {
            try
            {
                // Expects m_transaction to be null already; commit and rollback clear it first,
                // and a transaction still referenced would be replaced without being ended.
                if (m_connection != null)
                {
                    // With Unspecified the provider's default isolation applies.
                    if(Isolationlevel == System.Data.IsolationLevel.Unspecified)
                        m_transaction = m_connection.BeginTransaction();
                    else
                        m_transaction = m_connection.BeginTransaction(Isolationlevel);
                }
            }
            catch (System.Exception sqle)
            {
                handleSQLException(sqle);
                M_ObApp.WriteStackTracex(sqle);
            }
        }
        public void endCommit()
        {
            try
            {
                if (m_connection != null)
                {
                    if (m_transaction != null)
                    {
                        // endCommit rolls back any open transaction and, unlike commit and
                        // rollback, does not start a new one.
                        m_transaction.Rollback();
                        m_transaction.Dispose();
                        // m_transaction stays null from here until startCommit is called again.
                        m_transaction = null;
                    }
                    foreach (System.Data.Common.DbCommand stmt in m_preparestatement.Values)
                    {
                        stmt.Dispose();
                    }
                    m_preparestatement.Clear();
                }
            }
            catch (System.Exception sqle)
            {
                handleSQLException(sqle);
                M_ObApp.WriteStackTracex(sqle);
            }
        }
        /// <summary>
        /// sti must not be null because ToUpper is called on it. The new level is used from the
        /// next startCommit, i.e. after the next commit or rollback. Example: "serializable"
        /// becomes "SERIALIZABLE" and selects Serializable.
        /// </summary>
        public void setTransactionIsolationLevel(String sti, ObFunction fnc)
        {
            // Matching ignores case; an unknown name, e.g. "SNAPSHOT", resets the level to
            // Unspecified.
            if (m_isolationlevels.ContainsKey(sti.ToUpper()))
                Isolationlevel = (System.Data.IsolationLevel)m_isolationlevels[sti.ToUpper()];
            else
                Isolationlevel = System.Data.IsolationLevel.Unspecified;
        }

        #region DatabaseManagerService SUPPORT
        /// <summary>
        /// mydatarow should come from a table shaped like ListenerStatusDataTable, with its four
        /// key columns already filled by the caller, and ds must contain the DBConnections and
        /// views tables. The connection row is added first, then one row per cached view.
        /// </summary>
        internal void getConnectionStatus(ref System.Data.DataRow mydatarow, ref System.Data.DataSet ds)
        {
            // The type is always reported as "OLE", whatever provider is actually behind the
            // connection.
            mydatarow[STR_DBConnectionType] = "OLE";
            mydatarow[STR_DataSource] = m_dataSource;
            // When there is no connection, the database columns keep whatever the caller left in
            // the row.
            if (m_connection != null)
            {
                mydatarow[STR_DBName] = m_connection.Database;
                mydatarow[STR_DBServerVersion] = m_connection.ServerVersion;
                mydatarow[STR_DBConnectionString] = m_connection.ConnectionString;
                mydatarow[STR_DBDataSource] = m_connection.DataSource;
            }
            mydatarow[STR_AutoCommit] = AutoCommit;
            // The table has a four-column primary key, so adding a second row with the same
            // connection type, port, thread and connection name throws.
            ds.Tables[STR_DBConnections].Rows.Add(mydatarow);
            System.Data.DataRow dr;
            foreach (String key in m_views.Keys)
            {
                dr = ds.Tables[ObView.STR_Views].NewRow();
                // The first four columns copy the key of the parent connection row, so that each
                // view row can be matched back to it.
                dr[ObComms.ObService.STR_ConnectionType] = mydatarow[ObComms.ObService.STR_ConnectionType];
                dr[ObComms.ObService.STR_PortNumber] = mydatarow[ObComms.ObService.STR_PortNumber];
                dr[ObComms.ObClientConnect.STR_ThreadName] = mydatarow[ObComms.ObClientConnect.STR_ThreadName];
                // This reads the connection name from mydatarow, which the caller must fill in
                // beforehand.
                dr[STR_DBConnectionName] = mydatarow[STR_DBConnectionName];
                dr[ObView.STR_ViewFunctionName] = key;
                ((ObView)m_views[key]).getConnectionStatus(ref dr);
                ds.Tables[ObView.STR_Views].Rows.Add(dr);
            }
        }
        /// <summary>
        /// Returns a schema of twelve read-only columns, the first four forming the composite
        /// primary key shared with the view rows.
        /// </summary>
        public static System.Data.DataTable ListenerStatusDataTable
        {
            get
            {
                // The schema is built once and cached in a static field; the first build is not
                // synchronized.
                if (m_ListenerStatusDataTable == null)
                {
                    System.Data.DataColumn tcol;
                    // Holds the four key columns in key order until PrimaryKey is set at the end.
                    System.Data.DataColumn[] tprimarykey = new System.Data.DataColumn[4];

                    m_ListenerStatusDataTable = new System.Data.DataTable(STR_DBConnections);
                    tcol = new System.Data.DataColumn();
                    // Resolving the type by name gives the same type as typeof(string).
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = ObComms.ObService.STR_ConnectionType;
                    tcol.Caption = "Connection Type";
                    // A ReadOnly column can still be written while its row is detached, which is
                    // why getConnectionStatus sets every value before Rows.Add.
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tprimarykey[0] = tcol;

                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.Int32");
                    tcol.ColumnName = ObComms.ObService.STR_PortNumber;
                    tcol.Caption = "Port Number";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tprimarykey[1] = tcol;

                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = ObComms.ObClientConnect.STR_ThreadName;
                    tcol.Caption = "Thread Name";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tprimarykey[2] = tcol;

                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = STR_DBConnectionName;
                    tcol.Caption = "DB Connection Name";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tprimarykey[3] = tcol;

                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.Boolean");
                    tcol.ColumnName = STR_DefaultConnection;
                    tcol.Caption = "Default Connection";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);

                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = STR_DBConnectionType;
                    tcol.Caption = "DB Connection Type";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = STR_DataSource;
                    tcol.Caption = "DataSource";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = STR_DBName;
                    tcol.Caption = "DB Name";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = STR_DBServerVersion;
                    tcol.Caption = "DB Server Version";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = STR_DBConnectionString;
                    tcol.Caption = "DB Connection String";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.String");
                    tcol.ColumnName = STR_DBDataSource;
                    tcol.Caption = "DB DataSource";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);
                    tcol = new System.Data.DataColumn();
                    tcol.DataType = System.Type.GetType("System.Boolean");
                    tcol.ColumnName = STR_AutoCommit;
                    tcol.Caption = "AutoCommit";
                    tcol.ReadOnly = true;
                    m_ListenerStatusDataTable.Columns.Add(tcol);

                    // The key is assigned only after all columns exist, making the combination of
                    // the four key columns unique in each copy.
                    m_ListenerStatusDataTable.PrimaryKey = tprimarykey;
                }
                // Each caller gets an empty copy of the schema, so rows added by one caller never
                // show up in the shared table.
                return m_ListenerStatusDataTable.Clone();
            }
        }

        /// <summary>
        /// These names serve both as column names in the schema and as indexers in
        /// getConnectionStatus, so a rename must hold for both.
        /// </summary>
        public static readonly String STR_DBConnections = "DBConnections";
        public static readonly String STR_DBConnectionName = "DBConnectionName";
        public static readonly String STR_DefaultConnection = "DefaultConnection";
        public static readonly String STR_DBConnectionType = "DBConnectionType";
        public static readonly String STR_DataSource = "DataSource";
        public static readonly String STR_DBName = "DBName";
        public static readonly String STR_DBServerVersion = "DBServerVersion";
        public static readonly String STR_DBConnectionString = "DBConnectionString";
        public static readonly String STR_DBDataSource = "DBDataSource";
        public static readonly String STR_AutoCommit = "AutoCommit";
        /// <summary>
        /// Built lazily by ListenerStatusDataTable and never handed out directly, only as clones.
        /// </summary>
        private static System.Data.DataTable m_ListenerStatusDataTable = null;


        /// <summary>
        /// Returns the list itself, so the holder sees later additions and the effect of
        /// clearConnectionDiagnostics.
        /// </summary>
        internal System.Collections.ArrayList getConnectionDiagnosticsList()
        {
            return m_sqlexeptions;
        }
        internal System.Data.Common.DbException getConnectionDiagnostics()
        {
            // The last exception recorded is the most recent one; null if none has been recorded.
            if (m_sqlexeptions.Count > 0)
                return (System.Data.Common.DbException)m_sqlexeptions[m_sqlexeptions.Count - 1];
            else
                return null;
        }
        /// <summary>
        /// Called from clearReferences, so disconnect also empties the list.
        /// </summary>
        internal void clearConnectionDiagnostics()
        {
            m_sqlexeptions.Clear();
        }
        #endregion

        /// <summary>
        /// The list grows by one entry per recorded failure until it is cleared; nothing here
        /// limits its size.
        /// </summary>
        internal void handleSQLException(System.Exception e)
		{
            // Only DbExceptions are kept; any other exception is only logged by the caller.
            if (e is System.Data.Common.DbException)
                m_sqlexeptions.Add(e);
		}

		/// <summary>
		/// Runs once before first use, so m_isolationlevels is ready before any
		/// setTransactionIsolationLevel call.
		/// </summary>
		static ObDatabaseConnection()
		{
            // The keys are upper case because lookups upper-case the name given.
            m_isolationlevels = new System.Collections.Hashtable(6);
            // Names carry no spaces or underscores, so "Read Committed" matches nothing and resets
            // the level to Unspecified.
            m_isolationlevels.Add("READCOMMITTED", System.Data.IsolationLevel.ReadCommitted);
            m_isolationlevels.Add("READUNCOMMITTED", System.Data.IsolationLevel.ReadUncommitted);
            m_isolationlevels.Add("REPEATABLEREAD", System.Data.IsolationLevel.RepeatableRead);
            m_isolationlevels.Add("SERIALIZABLE", System.Data.IsolationLevel.Serializable);
            m_isolationlevels.Add("CHAOS", System.Data.IsolationLevel.Chaos);
            m_isolationlevels.Add("UNSPECIFIED", System.Data.IsolationLevel.Unspecified);
 		}

        public static readonly String ObDatabaseConnection_YES = "YES";
        public static readonly String ObDatabaseConnection__ = "";

	}
}
