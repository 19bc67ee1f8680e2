/*
 * Provides the OLE DB form of a database connection. connect opens a connection from the settings
 * stored under m_key, then applies the auto-commit and isolation settings. Views are cached by
 * function implementation name. When m_cache_statement is set, commands are cached by function
 * name plus SQL text. Each new command is bound to the current connection and transaction, and its
 * timeout is taken from the settings. Opening a connection and creating commands catch exceptions,
 * pass them to handleSQLException and return null.
 */
using System;
using System.Data.Common;
using System.Data.OleDb;
using System.Collections;
using ObRun.ObDatabase;
using ObRun.ObUtils;
using ObRun.ObMain;
using Plex.Common.Configuration;
using ObRun.ObEnvironment;

namespace ObRun.ObDatabase
{
	public class ObDatabaseConnectionOLEDB:ObDatabaseConnection
	{
		override public bool Connected
		{
			get
			{
				// True whenever a connection object is held; whether that connection is still open
				// is not checked.
				return !(m_connection == null);
			}
		}
		internal ObDatabaseConnectionOLEDB():base()
		{
		}
		
		internal ObDatabaseConnectionOLEDB(System.String key, ObDatabaseMgr odm):base(key, odm)
		{
			m_views = System.Collections.Hashtable.Synchronized(new Hashtable());
			m_typeConverter = System.Collections.Hashtable.Synchronized(new Hashtable());
            m_preparestatement = System.Collections.Hashtable.Synchronized(new Hashtable());
        }
		
		override public bool connect()
		{
			m_connection = getNewDbConnection();
			if (m_connection != null)
			{
				// Options are applied only after a successful open, because they may start a
				// transaction on the connection.
				setConnectionOptions(m_key);
				return true;
			}
			
			return false;
		}

		override public System.Data.Common.DbConnection getNewDbConnection()
		{
			DatabaseSettings settings = M_DbMgr.M_ObApp.getDatabaseSettings(m_key);
			m_dataSource = settings.UDLFileName;
			String m_passWord = settings.Password;
			String m_userName = settings.User;
			// Establish the connection
			OleDbConnection conn = new OleDbConnection();
			try
			{
				OleDbConnectionStringBuilder sb = new OleDbConnectionStringBuilder();
				// FileName points the builder at the UDL file, which supplies the provider
				// settings. User Id and Password are added only when they are non-empty.
				sb.FileName = m_dataSource;
				if (m_userName != null && m_userName.Length > 0)
					sb["User Id"] = m_userName;
				if (m_passWord != null && m_passWord.Length > 0)
					sb["Password"] = m_passWord;
				conn.ConnectionString = sb.ConnectionString;
				conn.Open();
				return conn;
			}
			catch (OleDbException oe)
			{
				// The failed connection is disposed, and the caller gets null, so connect returns
				// false.
				if (conn != null)
					conn.Dispose();
				handleSQLException(oe);
				M_ObApp.logx(ObLog.ERROR, M_ObApp.getResourceString2("MSG_OLEConnectionFailed"), new System.Object[] { m_dataSource });
				M_ObApp.WriteStackTracex(oe);
				return null;
			}
			
		}
		
		override public ObView getView(ObFunction function, bool create)
		{
			// The Hashtable indexer gives null for a missing key, so a view is created on the
			// first request only when create is true.
			ObView view = (ObView) m_views[function.ImplName];
			if (view == null && create)
			{
                view = new ObViewOLEDB(this, function.ImplName);
				m_views[function.ImplName] = view;
			}
			return view;
		}

		override public System.Data.Common.DbCommand createStatement(System.String sql, ObView view)
		{
			if(m_cache_statement)
			{
				if(m_preparestatement.ContainsKey(view.m_Functionname + sql))
				{
						// A cached command is returned just as it was created, with its
						// transaction and timeout unchanged.
						return (OleDbCommand)m_preparestatement[view.m_Functionname + sql];
				}
			}
			OleDbCommand stmt;
			try
			{
				if (m_connection != null)
				{
					stmt = new OleDbCommand(sql, (OleDbConnection) m_connection, (OleDbTransaction) m_transaction);
					// A timeout of 0 means no limit; setStatementOptions then replaces it with
					// SqlQueryTimeout unless reading the settings fails.
					stmt.CommandTimeout = 0;
					setStatementOptions(stmt);
				}
				else
					stmt = null;
			}
            catch (Exception oe)
			{
				handleSQLException(oe);
				M_ObApp.WriteStackTracex(oe);
				return null;
			}
			if(m_cache_statement && stmt != null)
			{
				// Add throws on a duplicate key; a null command, from having no connection, is not
				// cached.
				m_preparestatement.Add(view.m_Functionname + sql , stmt);
			}
			return stmt;
		}
		
		override public System.Data.Common.DbCommand createCallableStatement(System.String sql)
		{
			OleDbCommand stmt;
			try
			{
                if (m_connection != null)
                {
                    stmt = ((OleDbConnection)m_connection).CreateCommand();
                    // Unlike createStatement, this command is never cached and is built through
                    // CreateCommand.
                    stmt.Transaction = (OleDbTransaction)m_transaction;
                    stmt.CommandText = sql;
                    stmt.CommandTimeout = 0;
                    setStatementOptions(stmt);
                }
                else
                    stmt = null;
			}
            catch (Exception oe)
			{
				handleSQLException(oe);
				M_ObApp.WriteStackTracex(oe);
				return null;
			}
			return stmt;
		}

		internal override void setConnectionOptions(System.String key)
		{
			DatabaseSettings settings = M_DbMgr.M_ObApp.getDatabaseSettings(key);
            AutoCommit = settings.AutoCommit;
            Isolationlevel = settings.TransactionIsolation;
            // With AutoCommit false, startCommit runs as soon as the connection opens, before any
            // command is created.
            if (AutoCommit == false)
                startCommit();
        }

		internal override void setStatementOptions(DbCommand stmt)
		{
			try
			{
				DatabaseSettings settings = M_DbMgr.M_ObApp.getDatabaseSettings(m_key);
				stmt.CommandTimeout = settings.SqlQueryTimeout;
            }
			catch (OleDbException oe)
			{
				handleSQLException(oe);
				M_ObApp.WriteStackTracex(oe);
            }
		}
	}
}
