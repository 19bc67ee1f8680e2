/*
 * Routes the database operations of generated functions to named connections and to the
 * per-function views on them. Connections live in a synchronized Hashtable keyed by connection
 * name. Each public method resolves the function's connection name and finds or opens the
 * connection through getDBConnection. It then either acts on the connection (commit, rollback,
 * commit control, disconnect, diagnostics) or asks it for the function's view and delegates a
 * fetch, position, SQL, insert, update, delete or stored procedure call. Data operations pass
 * create as true and open the connection and view on demand; closing, status and most transaction
 * calls pass false and do nothing when nothing is open. The class also edits SQL text and turns
 * OLE DB errors into ObDBDiagnostic values.
 */
using System;
using System.Collections;
using System.Data.Common;
using ObRun.ObRTTypes;
using ObRun.ObMain;
using ObRun.ObComms;
using ObRun.ObEnvironment;


namespace ObRun.ObDatabase
{
    /// <summary> Database interface.  There should be one instance created per runtime.
    /// 
    /// </summary>
    public sealed class ObDatabaseMgr
    {
        private ObApplication m_app;

        public static readonly string DefaultDBConnectionName = string.Intern("Default");

        /// <summary>
        /// Current default connection name; it starts as Default, and getView uses it for functions
        /// that name no connection.
        /// </summary>
        private string m_DefaultDBConnectionName = DefaultDBConnectionName;

        internal string M_DefaultDBConnectionName
        {
            set
            {
                // Null or empty resets the name to Default, so the stored name is never empty.
                if (value == null || value.Length == 0)
                {
                    m_DefaultDBConnectionName = DefaultDBConnectionName;
                }
                else
                {
                    m_DefaultDBConnectionName = value;
                }
            }

            get
            {
                return m_DefaultDBConnectionName;
            }
        }

        /// <summary>
        /// View I/O status codes; setViewIOStatusx reports VIO_ERR when the function has no view.
        /// </summary>
        public readonly static string VIO_OK = string.Intern(" ");
        public readonly static string VIO_EOV = string.Intern("EOV");
        public readonly static string VIO_ERR = string.Intern("ERR");
        public readonly static string VIO_INF = string.Intern("INF");

        /// <summary>
        /// Clause markers matched case-sensitively by mergeWhereString; WHERE and AND carry spaces
        /// on both sides, while GROUP BY and ORDER BY have one only after.
        /// </summary>
        public readonly static string ObDatabaseMgr_WHERE_ = string.Intern(" WHERE ");
        public readonly static string ObDatabaseMgr_GROUP_BY_ = string.Intern("GROUP BY ");
        public readonly static string ObDatabaseMgr_ORDER_BY_ = string.Intern("ORDER BY ");
        public readonly static string ObDatabaseMgr_AND_ = string.Intern(" AND ");

        /// <summary>
        /// Keyed by connection name; the synchronized wrapper serializes individual reads and
        /// writes.
        /// </summary>
        private readonly System.Collections.Hashtable m_DBConnections = System.Collections.Hashtable.Synchronized(new System.Collections.Hashtable(3));
        public readonly static ObIntFld MinusOne = new ObIntFld(-1);

        internal ObApplication M_ObApp
        {
            get
            {
                return m_app;
            }
        }

        internal int CurrentDBConnectionCount
        {
            get
            {
                return m_DBConnections.Count;
            }
        }

        public ObDatabaseMgr(ObApplication app)
        {
            m_app = app;
        }

        public void clearReferences()
        {
            // Releasing references means disconnecting and forgetting every connection.
            disconnectAll();
        }

        // Begin support of Language I/O
        public void closeViewIOx(ObFunction function)
        {
            // Uses create false, so closing a view never opens a connection.
            ObDatabaseConnection dbcon = getDBConnection(function.getDBConnectionName(), false);

            if (dbcon != null)
            {
                dbcon.removeView(function);
            }
        }

        // End support of Language I/O
        public System.String setViewIOStatusx(ObCharFld status, ObFunction function)
        {
            // Copies the view's status into the caller's field and returns its interned value;
            // with no view the status becomes ERR.
            ObView v = getView(function, false);

            if (v != null)
            {
                status.fromString(v.m_status);

                return string.Intern(status.Value);
            }
            else
            {
                status.fromString(VIO_ERR);

                return string.Intern(status.Value);
            }
        }

        public void fetchx(System.Collections.ArrayList sqlString, System.Collections.ArrayList keyFields, ObVariableX var, System.Int32 keys, ObFunction function, ObField maxrows)
        {
            // Only the first element of sqlString is used; the key fields are reordered to the
            // function's key sequence, and maxrows is converted from its field data.
            getView(function, true).fetch((System.String)sqlString[0], orderFields(keyFields, function), var, keys, System.Convert.ToInt32(maxrows.Data));
        }// fetchx

        public void positionx(System.Collections.ArrayList sqlString, System.Collections.ArrayList keyFields, ObVariableX var, System.Int32 keys, ObFunction function, ObField maxrows)
        {
            // Rewrites the caller's list entry in place with the null-supporting form of the SQL,
            // so sqlString[0] holds the modified text after the call.
            sqlString[0] = getView(function, true).modifySQLStringforNullSupport((System.String)sqlString[0], keyFields, keys);
            getView(function, true).position((System.String)sqlString[0], orderFields(keyFields, function), keys, System.Convert.ToInt32(maxrows.Data));
        }

        public void execSQLx(System.Collections.ArrayList sqlString, System.Collections.ArrayList sqlFields, ObVariableX resultvariable, ObFunction function, ObField maxrows)
        {
            // Field-parameter form: the result variable is registered on the view first, then
            // sqlFields is passed to execSQL as given.
            getView(function, true).registerOutputVariable(resultvariable, function);
            getView(function, true).execSQL((System.String)sqlString[0], sqlFields, System.Convert.ToInt32(maxrows.Data));
        }// execSQLx

        /// <summary>
        /// Same as above, but the output target is given by a type code and names.
        /// </summary>
        public void execSQLx(System.Collections.ArrayList sqlString, System.Collections.ArrayList sqlFields, sbyte vartype, System.String[] varname, ObFunction function, ObField maxrows)
        {
            getView(function, true).registerOutputVariable(vartype, varname, function);
            getView(function, true).execSQL((System.String)sqlString[0], sqlFields, System.Convert.ToInt32(maxrows.Data));
        }// execSQLx

        public void execSQLx(System.Collections.ArrayList sqlString, System.Object[] msgParms, ObVariableX resultvariable, ObFunction function, ObField maxrows)
        {
            getView(function, true).registerOutputVariable(resultvariable, function);
            // Message-parameter form: the parameters are put into the SQL text by
            // formatEXECSQLCommand, and no field list is passed.
            getView(function, true).execSQL(formatEXECSQLCommand((System.String)sqlString[0], msgParms), null, System.Convert.ToInt32(maxrows.Data));
        }// execSQLx

        public void execSQLx(System.Collections.ArrayList sqlString, System.Object[] msgParms, sbyte vartype, System.String[] varname, ObFunction function, ObField maxrows)
        {
            getView(function, true).registerOutputVariable(vartype, varname, function);
            getView(function, true).execSQL(formatEXECSQLCommand((System.String)sqlString[0], msgParms), null, System.Convert.ToInt32(maxrows.Data));
        }// execSQLx

        public void fetchNextx(ObVariableX var, ObFunction function)
        {
            // Without key fields the view gets null instead of an ordered list.
            getView(function, true).fetchNext(var, null, function);
        }// fetchNextx

        public void fetchNextx(ObVariableX var, ObFunction function, System.Collections.ArrayList keyFields)
        {
            getView(function, true).fetchNext(var, orderFields(keyFields, function), function);
        }// fetchNextx

        public void insertx(System.Collections.ArrayList sqlString, System.Collections.ArrayList keyFields, ObFunction function)
        {
            // Insert and delete share insertOrDelete; the SQL text decides which operation runs.
            getView(function, true).insertOrDelete((System.String)sqlString[0], keyFields);
        }// end insert

        public void selectWherex(System.Collections.ArrayList sqlString, System.String whereString, System.Collections.ArrayList keyFields, ObVariableX var, System.Int32 keys, ObFunction function, ObField maxrows)
        {
            // A where string made only of spaces counts as empty, and the SQL is used as given.
            if (whereString.Trim().Length == 0)
                getView(function, true).position((System.String)sqlString[0], orderFields(keyFields, function), keys, System.Convert.ToInt32(maxrows.Data));
            else
                getView(function, true).position(mergeWhereString((System.String)sqlString[0], whereString), orderFields(keyFields, function), keys, System.Convert.ToInt32(maxrows.Data));

        }

        public void deletex(System.Collections.ArrayList sqlString, System.Collections.ArrayList keyFields, ObFunction function)
        {
            getView(function, true).insertOrDelete((System.String)sqlString[0], keyFields);
        }// end delete

        public void deleteWherex(System.Collections.ArrayList sqlString, System.String whereString, System.Collections.ArrayList keyFields, ObFunction function)
        {
            // Same empty-where rule as selectWherex.
            if (whereString.Trim().Length == 0)
                getView(function, true).insertOrDelete((System.String)sqlString[0], keyFields);
            else
                getView(function, true).insertOrDelete(mergeWhereString((System.String)sqlString[0], whereString), keyFields);

        }// end delete

        public void updatex(System.Collections.ArrayList sqlString, System.Collections.ArrayList keyFields, ObFunction function)
        {
            getView(function, true).update((System.String)sqlString[0], keyFields);
        }// end update

        public void callStoredProcedurex(ObFunction function, ObVariableGroupX input, ObVariableGroupX output, System.String spname)
        {
            // The field counts of both groups are passed along with the groups.
            getView(function, true).callStoredProcedure(spname, input, output, input.countFields(), output.countFields(), function);
        }// callStoredProcedurex

        public void rollbackx(ObFunction fnc)
        {
            // With create false, rolling back a name that was never opened does nothing.
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            if (dbcon != null)
            {
                dbcon.rollback();
            }
        }

        public void rollbackAllx()
        {
            doRollbackAll();
        }
        /// <summary>
        /// Rolls back every open connection, in Hashtable order.
        /// </summary>
        private void doRollbackAll()
        {
            if (m_DBConnections != null)
            {
                foreach (ObDatabaseConnection dbcon in m_DBConnections.Values)
                {
                    dbcon.rollback();
                }
            }
        }

        public void commitx(ObFunction fnc)
        {
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            if (dbcon != null)
            {
                dbcon.commit();
            }
        }

        public void commitAllx()
        {
            doCommitAll();
        }
        private void doCommitAll()
        {
            if (m_DBConnections != null)
            {
                foreach (ObDatabaseConnection dbcon in m_DBConnections.Values)
                {
                    dbcon.commit();
                }
            }
        }

        public void startCommitControlx(ObFunction fnc)
        {
            // Commit control opens the connection if needed, unlike commit and rollback.
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), true);

            if (dbcon != null)
            {
                dbcon.startCommit();
            }
        }

        public void endCommitControlx(ObFunction fnc)
        {
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            if (dbcon != null)
            {
                dbcon.endCommit();
            }
        }

        public void disconnectx(ObFunction fnc)
        {
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            if (dbcon != null)
            {
                // The entry is removed before disconnecting, so a later call with create true
                // opens a fresh connection.
                removeDBConnection(fnc.getDBConnectionName());

                dbcon.disconnect();
            }
        }

        public void closeDataReaderx(ObFunction fnc)
        {
            ObView v = getView(fnc, false);

            if (v != null)
                v.closeDataReader();
        }

        public void closeQueryDbConnectionx(ObFunction fnc)
        {
            ObView v = getView(fnc, false);

            if (v != null)
                v.closeQueryDbConnection();
        }

        public void setTransactionIsolationLevelx(String sti, ObFunction fnc)
        {
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            if (dbcon != null)
            {
                dbcon.setTransactionIsolationLevel(sti, fnc);
            }
        }

        private ObView getView(ObFunction function, bool create)
        {
            ObView view = null;

            System.String name = function.getDBConnectionName();

            // Empty names resolve to the configurable default; for example, with
            // M_DefaultDBConnectionName set to Sales, a function naming no connection uses the
            // Sales connection.
            if (name == null || name.Length == 0)
            {
                if (m_DefaultDBConnectionName == null || m_DefaultDBConnectionName.Length == 0)
                {
                    name = "";
                }
                else
                {
                    name = M_DefaultDBConnectionName;
                }
            }

            ObDatabaseConnection dbcon = getDBConnection(name, create);

            if (dbcon != null)
            {
                view = dbcon.getView(function, create);
            }
            else
            {
                // The error is logged only when a view was required.
                if (create)
                {
                    M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_NoDBConnect"), getKey(function));
                }
            }

            return view;
        }// end getView

        public void disconnectAll()
        {
            if (m_DBConnections != null)
            {
                // Disconnects each connection, then empties the map so later calls start over.
                foreach (ObDatabaseConnection dbcon in m_DBConnections.Values)
                {
                    dbcon.disconnect();
                }

                m_DBConnections.Clear();
            }
        }

        private ObDatabaseConnection DBconnect(System.String key)
        {
            // Every connection made here is an OLE DB connection; it is built unconnected, and
            // getDBConnection connects it.
            return new ObDatabaseConnectionOLEDB(key, this);
        }

        private ObDatabaseConnection getDBConnection(System.String dbname, bool create)
        {
            System.String name = null;

            // Unlike getView, an empty name here maps to the fixed DefaultDBConnectionName, not to
            // M_DefaultDBConnectionName; callers such as commitx pass the function's name
            // unchanged.
            if (dbname != null && dbname.Length != 0)
            {
                name = dbname;
            }
            else
            {
                name = DefaultDBConnectionName;
            }

            ObDatabaseConnection dbcon = (ObDatabaseConnection)m_DBConnections[name];
            // Opens a new connection when none exists or the stored one is no longer connected,
            // but only when create is true; the new one replaces the map entry.
            if ((dbcon == null && create) || (dbcon != null && !dbcon.Connected && create))
            {
                dbcon = DBconnect(name);
                dbcon.connect();
                addDBConnection(name, dbcon);
            }

            return dbcon;
        }// end getDBConnection

        private void addDBConnection(System.String dbname, ObDatabaseConnection dbcon)
        {
            m_DBConnections[dbname] = dbcon;
        }// end addDBConnection

        private void removeDBConnection(System.String dbname)
        {
            m_DBConnections.Remove(dbname);
        }// end removeDBConnection

        /// <summary>
        /// Inserts whereString before GROUP BY, or before ORDER BY when there is no GROUP BY, or
        /// else appends it at the end, using WHERE if the SQL has none yet and AND otherwise.
        /// Example: "SELECT A FROM T ORDER BY A" with "B = 1" becomes "SELECT A FROM T  WHERE B = 1
        /// ORDER BY A", and "SELECT A FROM T WHERE C = 2" becomes "SELECT A FROM T WHERE C = 2 AND
        /// B = 1".
        /// </summary>
        private static System.String mergeWhereString(System.String sqlString, System.String whereString)
        {
            System.Int32 length = sqlString.Length;
            System.Int32 index2 = sqlString.IndexOf(ObDatabaseMgr_GROUP_BY_);
            if (index2 < 0)
                index2 = sqlString.IndexOf(ObDatabaseMgr_ORDER_BY_);

            System.Int32 index1 = sqlString.IndexOf(ObDatabaseMgr_WHERE_);

            System.String result = " ";

            if (index2 < 0)
            {
                if (index1 < 0)
                    result = sqlString + ObDatabaseMgr_WHERE_ + whereString;
                else
                    result = sqlString + ObDatabaseMgr_AND_ + whereString;
            }
            else
            {
                if (index1 < 0)
                    result = sqlString.Substring(0, index2) + ObDatabaseMgr_WHERE_ + whereString + " " + sqlString.Substring(index2, length - index2);
                else
                    result = sqlString.Substring(0, index2) + ObDatabaseMgr_AND_ + whereString + " " + sqlString.Substring(index2, length - index2);
            }

            return result;
        }// end mergeWhereString

        // The _KeyFields list has an entry for each reference to the given key field (type is ObField)
        // We need to order these to match the ordering specified by the function.
        internal static System.Collections.ArrayList orderFields(System.Collections.ArrayList keyFields, ObFunction function)
        {
            // The outer loop follows m_keySequence, so the output is in the function's key order;
            // every matching field is added, repeated references included, and fields whose names
            // are not in the sequence are dropped. Example: sequence [A, B] and fields [b1, a1,
            // b2] named B, A, B give [a1, b1, b2].
            System.Collections.ArrayList orderedFields = System.Collections.ArrayList.Synchronized(new System.Collections.ArrayList(10));

            foreach (System.String fieldName in function.m_keySequence)
            {

                foreach (ObField field in keyFields)
                {
                    // Names compare case-insensitively through ToUpper; null fields or names never
                    // match.
                    if (field != null && fieldName != null && field.ImplName != null && field.ImplName.ToUpper().Equals(fieldName.ToUpper()))
                        orderedFields.Add(field);
                }
            }

            return orderedFields;
        }

        public DbConnection getDbConnection(ObFunction fnc)
        {
            // Opens the connection if needed and returns its underlying DbConnection, or null.
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), true);

            if (dbcon != null)
            {
                return dbcon.getDbConnection();
            }
            return null;
        }

        public static System.String getKey(ObFunction function)
        {
            // Internal non-root functions defer to their parent, recursing until a root or
            // non-internal function is reached, whose full type name becomes the key.
            if (function.m_isInternal && !function.RootFunction)
            {
                ObFunction parent = function.m_parentFunctionData;
                return getKey(parent);
            }
            else
                return function.GetType().FullName;
        }// end getKey

        internal void getConnectionStatus(System.Data.DataRow dr, ref System.Data.DataSet ds)
        {
            System.Data.DataRow mydatarow;

            foreach (System.String key in m_DBConnections.Keys)
            {
                mydatarow = ds.Tables[ObDatabaseConnection.STR_DBConnections].NewRow();
                mydatarow[ObService.STR_ConnectionType] = dr[ObService.STR_ConnectionType];
                mydatarow[ObService.STR_PortNumber] = dr[ObService.STR_PortNumber];
                mydatarow[ObClientConnect.STR_ThreadName] = dr[ObClientConnect.STR_ThreadName];
                mydatarow[ObDatabaseConnection.STR_DBConnectionName] = key;

                // Keys are compared to the current default name by string value; the matching row
                // is flagged as the default connection.
                if (key == M_DefaultDBConnectionName)
                    mydatarow[ObDatabaseConnection.STR_DefaultConnection] = true;

                ((ObDatabaseConnection)m_DBConnections[key]).getConnectionStatus(ref mydatarow, ref ds);
            }
        }

        /// <summary>
        /// Returns an empty SQL state and message with NativeError 0 unless the connection holds an
        /// OleDbException, in which case the first error's values are used; other DbException kinds
        /// keep the defaults. The lookup uses create false, and the connection's diagnostics are
        /// cleared afterwards, so a second call returns the defaults.
        /// </summary>
        public ObDBDiagnostic getConnectionDiagnostics(ObFunction fnc)
        {
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            ObDBDiagnostic diagnostics = new ObDBDiagnostic();
            diagnostics.SQLState = "";
            diagnostics.Message = "";
            diagnostics.NativeError = "0";

            if (dbcon != null)
            {
                System.Data.Common.DbException exc = dbcon.getConnectionDiagnostics();

                if (exc != null)
                {
                    if (exc is System.Data.OleDb.OleDbException)
                    {
                        diagnostics.SQLState = ((System.Data.OleDb.OleDbException)exc).Errors[0].SQLState;
                        diagnostics.Message = ((System.Data.OleDb.OleDbException)exc).Errors[0].Message;
                        diagnostics.NativeError = ((System.Data.OleDb.OleDbException)exc).Errors[0].NativeError.ToString();
                    }
                }
            }

            clearConnectionDiagnostics(fnc);

            return diagnostics;
        }

        protected System.Collections.ArrayList getConnectionDiagnosticsList(ObFunction fnc)
        {
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            if (dbcon != null)
            {
                return dbcon.getConnectionDiagnosticsList();
            }

            return null;
        }

        private void clearConnectionDiagnostics(ObFunction fnc)
        {
            ObDatabaseConnection dbcon = getDBConnection(fnc.getDBConnectionName(), false);

            if (dbcon != null)
                dbcon.clearConnectionDiagnostics();
        }

        public ObDBDiagnostic getStatementDiagnostics(ObFunction function)
        {
            ObDBDiagnostic diagnostics = new ObDBDiagnostic();
            diagnostics.SQLState = "";
            diagnostics.Message = "";
            diagnostics.NativeError = "0";

            // Uses create true, so asking for statement diagnostics can open the connection and
            // view.
            System.Data.Common.DbException exc = getView(function, true).getStatementDiagnostics();

            if (exc != null)
            {
                if (exc is System.Data.OleDb.OleDbException)
                {
                    diagnostics.SQLState =
                        ((System.Data.OleDb.OleDbException)exc).Errors[0].SQLState;

                    diagnostics.Message =
                        ((System.Data.OleDb.OleDbException)exc).Errors[0].Message;

                    diagnostics.NativeError =
                        ((System.Data.OleDb.OleDbException)exc).Errors[0].NativeError.ToString();
                }
            }

            // Reading clears the view's statement diagnostics, as happens with connection
            // diagnostics.
            clearStatementDiagnostics(function);

            return diagnostics;
        }

        protected System.Collections.ArrayList getStatementDiagnosticsList(ObFunction function)
        {
            return getView(function, true).getStatementDiagnosticsList();
        }

        private void clearStatementDiagnostics(ObFunction function)
        {
            getView(function, true).clearStatementDiagnostics();
        }

        /// <summary>
        /// Reverses the parameters before String.Format: for {"x", "y"} the array becomes {"y",
        /// "x"}, so {0} receives the last parameter passed. With non-null parameters, literal
        /// braces in the SQL must be doubled or Format throws; with null the text is returned
        /// untouched.
        /// </summary>
        private System.String formatEXECSQLCommand(System.String sqlString, System.Object[] msgParms)
        {
            if (msgParms != null)
            {
                System.Object[] sortedParms = new System.Object[msgParms.Length];
                System.Int32 j = 0;

                for (System.Int32 i = (msgParms.Length - 1); i > -1; i--)
                {
                    sortedParms[i] = msgParms[j];
                    j++;
                }

                return System.String.Format(sqlString, sortedParms);
            }
            else
                return sqlString;
        }
    }
}
