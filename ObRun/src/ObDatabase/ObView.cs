/*******************************************************************************
constructs and methods for Oracle Basetable, View, and Execsql

Oracle Basetable or View construct

(1) positioned update

(2) set-based:
	view	fetch
	bTab	execSql: delete / insert / update

*******************************************************************************/
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using ObRun.ObMain;
using ObRun.ObComms;
using ObRun.ObRTTypes;

namespace ObRun.ObDatabase
{
	/// <summary>
	/// Holds the state that the database-specific subclasses share: a query command and its reader,
	/// a separate update command, the DbExceptions collected so far and the execSQL output target.
	/// Subclasses implement the SQL-driven abstract members, and the concrete helpers here bind
	/// parameters and result columns through the abstract bindStatement and fromDataReader.
	/// </summary>
	public abstract class ObView
	{
		/// <summary>
		/// Set only by the two-argument constructor; M_ObApp reads through it.
		/// </summary>
		protected ObDatabaseConnection m_ObDatabaseConnection;

		public string m_Functionname;

		/// <summary>
		/// Reader over the current query's result rows. closeDataReader, closeQueryDbConnection and
		/// close all release it.
		/// </summary>
		protected DbDataReader m_DataReader = null;

		protected DbCommand m_DbCommand = null;
		
		/// <summary>
		/// Command used for writes, kept apart from the query command. bindNonKeys and bindKeys
		/// bind into it, and getConnectionStatus reports its text.
		/// </summary>
		protected DbCommand m_DbCommand_upd = null;

		/// <summary>  remote status, etc (not set - unknown) </summary> 
		public string m_status = null;

		protected bool m_CursorAtFirstRowInDataReader = false;			//	positional fetch

		/*	VIEW related

			The view may have the first row already in it when it is opened.	it is fetched in to
			check for a no result condition (OB PCA A2007 (62)).
		*/
		protected bool m_DataReaderINF = false;								//	fetchNext - view may have the first row already in it

		/// <summary>
		/// DbExceptions added by handleSQLException in arrival order; getStatementDiagnostics
		/// returns the last one. The 3 is only the initial capacity, and the list grows past it.
		/// </summary>
		protected System.Collections.ArrayList m_sqlexeptions = new System.Collections.ArrayList (3);

		/// <summary>
		/// Schema template built on the first read of ListenerStatusDataTable and then shared by
		/// every instance.
		/// </summary>
		private static DataTable m_ListenerStatusDataTable;

		public static readonly string STR_Views = "Views";
		public static readonly string STR_ViewFunctionName = "ViewFunctionName";
		public static readonly string STR_LastQueryCommand = "LastQueryCommand";
		public static readonly string STR_LastUpdateCommand = "LastUpdateCommand";


		/** FOR FETCHES WITH UPDATE  **/
		protected bool m_hasDataReaderData = true;
		internal abstract void fetch(string sqlString,ArrayList keyFields,
			ObVariableX view, int keys, int maxrows);

		protected bool m_execSQL = false;
		internal abstract void execSQL (string sqlString, ArrayList fields, int maxrows);

		protected bool m_ForUpdateQueryX = false;
		/// <summary>
		/// bindColumns counts bound rows in m_RowRead and closes the query once the count equals
		/// m_MaxRow.
		/// </summary>
		protected int m_MaxRow = 0;
		protected int m_RowRead = 0;
		internal abstract void fetchNext_NOTUSED(ObVariableX view, ObFunction function);

		internal abstract void fetchNext(ObVariableX view, ArrayList keyFields,
			ObFunction function);
		
		/**	Processing hint specifying the table output from execSQL

			-1 - the function's view variable
			 0 - dat
			 1 - in
			 2 - out
			 3 - group

			names are a doublet # for group, variable
		*/
		protected sbyte m_execSQL_output_VarType = -1;
		/// <summary>
		/// Set from name[0] and name[1] by the three-argument registerOutputVariable, and read by
		/// getoutputVariable.
		/// </summary>
		protected string m_execSQL_output_VarName = null;
		protected string m_execSQL_output_VarGroupName = null;

		/// <summary>
		/// bindParameters reads these two. When m_fieldWithNulls is true, m_originalParms replaces
		/// the count from getParmCount in choosing the binding layout, and null-valued fields get
		/// no parameter.
		/// </summary>
		protected int m_originalParms = 0;
		protected bool m_fieldWithNulls = false;

		internal abstract void insertOrDelete(string sqlString, ArrayList keyFields);

		internal abstract void update(string sqlString, ArrayList keyFields);

		/** FOR BASE TABLE POSITIONAL FETCHES **/

		internal abstract void position(string sqlString, ArrayList keyFields, int keys, int maxrows);

		/** FOR STORED PROCEDURE CALLS **/

		internal abstract void callStoredProcedure(string spname, 
			ObVariableGroupX input, ObVariableGroupX output, 
			int inputCount, int outputCount, ObFunction function);

		/** COMMOM ODBC CODE **/

		internal abstract int getParmCount (string sqlString);

		internal abstract bool createQueryCommand (string sql);

		internal abstract bool createUpdateCommand (string sql);

		internal abstract string createSPCallsql (string spname, int total);

		internal abstract string modifySQLStringforNullSupport (string sqlString, ArrayList keyFields, int keys);
		
		/// <summary>
		/// Per-field hooks that the binding helpers below call. Column and parameter positions
		/// start at 1.
		/// </summary>
		internal abstract void fromDataReader (DbDataReader datareader, int col, ObField fld);
		internal abstract void bindStatement (DbCommand stmt, int col, ObField fld);
		internal abstract void registerOutParameterToDbCommand (DbCommand cs,	int count, ObField fld);
		internal abstract void fromDbCommand (DbCommand cs, int param, ObField fld);
		
		/// <summary>
		/// Needs a connection from the two-argument constructor. With the parameterless constructor
		/// the field is null, and reading this property throws NullReferenceException.
		/// </summary>
		protected ObApplication M_ObApp
		{
			get
			{
				return m_ObDatabaseConnection.M_ObApp;
			}

		}
		
		public static DataTable ListenerStatusDataTable
		{
			get
			{
				// Built only once. Later reads skip straight to the Clone.
				if (m_ListenerStatusDataTable == null)
				{
					DataColumn myDataColumn;
					DataColumn[] PrimaryKeyColumns = new DataColumn[5];

					m_ListenerStatusDataTable = new DataTable(STR_Views);
					myDataColumn = new DataColumn();
					myDataColumn.DataType = System.Type.GetType("System.String");
					myDataColumn.ColumnName = ObService.STR_ConnectionType;
					myDataColumn.Caption = "Connection Type";
					myDataColumn.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(myDataColumn);
					PrimaryKeyColumns[0] = myDataColumn;

					myDataColumn = new DataColumn();
					myDataColumn.DataType = System.Type.GetType("System.Int32");
					myDataColumn.ColumnName = ObService.STR_PortNumber;
					myDataColumn.Caption = "Port Number";
					myDataColumn.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(myDataColumn);
					PrimaryKeyColumns[1] = myDataColumn;

					myDataColumn = new DataColumn();
					myDataColumn.DataType = System.Type.GetType("System.String");
					myDataColumn.ColumnName = ObClientConnect.STR_ThreadName;
					myDataColumn.Caption = "Thread Name";
					myDataColumn.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(myDataColumn);
					PrimaryKeyColumns[2] = myDataColumn;

					myDataColumn = new DataColumn();
					myDataColumn.DataType = System.Type.GetType("System.String");
					myDataColumn.ColumnName = ObDatabaseConnection.STR_DBConnectionName;
					myDataColumn.Caption = "DB Connection Name";
					myDataColumn.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(myDataColumn);
					PrimaryKeyColumns[3] = myDataColumn;

					myDataColumn = new DataColumn();
					myDataColumn.DataType = System.Type.GetType("System.String");
					myDataColumn.ColumnName = STR_ViewFunctionName;
					myDataColumn.Caption = "Function Name";
					myDataColumn.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(myDataColumn);
					// The primary key spans connection type, port, thread, DB connection and
					// function name. The two command-text columns are outside the key, so a table
					// holds one row for each such combination.
					PrimaryKeyColumns[4] = myDataColumn;

					myDataColumn = new DataColumn();
					myDataColumn.DataType = System.Type.GetType("System.String");
					myDataColumn.ColumnName = STR_LastQueryCommand;
					myDataColumn.Caption = "Last Query Command";
					myDataColumn.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(myDataColumn);

					myDataColumn = new DataColumn();
					myDataColumn.DataType = System.Type.GetType("System.String");
					myDataColumn.ColumnName = STR_LastUpdateCommand;
					myDataColumn.Caption = "Last Update Command";
					myDataColumn.ReadOnly = true;
					m_ListenerStatusDataTable.Columns.Add(myDataColumn);

					m_ListenerStatusDataTable.PrimaryKey = PrimaryKeyColumns;
				}
				// Clone copies the columns and the primary key but no rows. Each caller therefore
				// gets its own empty table, and the static template stays unchanged.
				return m_ListenerStatusDataTable.Clone();
			}
		}

		public static readonly string ObView_DELETE = "DELETE";
		public static readonly string ObView_UPDATE = "UPDATE";
		public static readonly string ObView_INSERT = "INSERT";
		public static readonly string ObView_SET = "SET";
		public static readonly string ObView_SELECT = "SELECT";
		public static readonly string ObView_CREATE = "CREATE";
		public static readonly string ObView_COMMENT = "COMMENT";
		public static readonly string ObView_LABEL = "LABEL";

		public ObView()
		{
		}

		public ObView(ObDatabaseConnection connect, string functionname)
		{
			m_ObDatabaseConnection = connect;
			m_Functionname = functionname;
		}

		/// <summary>
		/// Subclasses that override this can release their own resources. The base version only
		/// empties the diagnostics list.
		/// </summary>
		public virtual void clearReferences()
		{
			clearStatementDiagnostics();
		}

		/// <summary>
		/// Binds keyFields into stmt in one of several layouts, chosen by comparing the parameter
		/// count with the key count. It returns false after logging if any bind throws, and true
		/// otherwise.
		/// </summary>
		internal bool bindParameters(string sqlString, ArrayList keyFields,
			int keys, bool position, DbCommand stmt)
		{
			int parms = getParmCount (sqlString);
			ObField fld;
			int col;

			// A keys value of 0 means the caller did not count, so the count is taken from the
			// non-derived fields. For example, four fields with one derived gives keys = 3.
			if (keys == 0)
			{
				foreach (ObField each_fld in keyFields)
				{
					if (! each_fld.isDerived())
						keys ++;
				}
			}

			try
			{
				if (! m_fieldWithNulls)
				{
					// One parameter per key: non-derived fields are bound in list order to
					// positions 1..keys.
					if (parms == keys)
					{
						col = 1;
						foreach (ObField each_fld in keyFields)
						{
							if (! each_fld.isDerived())
							{
								bindStatement (stmt, col, each_fld);
								col++;
							}
						}
					}
					else /** parms > keys **/
					{
						// The statement repeats a growing prefix of the keys. With keys = 3 the
						// code binds fields[0], then fields[0..1], then fields[0..2], which fills
						// positions 1 to 6.
						col = 1;
						ObField[] fields = new ObField[keys];
						int i = 0;
						foreach (ObField each_fld in keyFields)
						{
							fields[i] = each_fld;
							i++;
						}
						for (int j=1; j <= keys; j++)
						{
							for (int k=0; k < j; k++)
							{
								fld = fields[k];
								bindStatement (stmt, col, fld);
								col++;
							}
						}
					}
				}
				else  /** fieldWithNull == true **/
				{
					// Same two layouts as above. Null fields are skipped without advancing col, so
					// the next bound value takes their position.
					if (m_originalParms == keys)
					{
						col = 1;
						foreach (ObField each_fld in keyFields)
						{
							if (! each_fld.isDerived())
							{
								if (!(each_fld.isNull()))
								{
									bindStatement (stmt, col, each_fld);
									col++;
								}
							}
						}
					}
					else /** m_originalParms > keys **/
					{
						col = 1;
						ObField[] fields = new ObField[keys];
						int i = 0;
						foreach (ObField each_fld in keyFields)
						{
							fields[i] = each_fld;
							i++;
						}
						for (int j=1; j <= keys; j++)
						{
							for (int k=0; k < j; k++)
							{
								fld = fields[k];
								if (!(fld.isNull()))
								{
									bindStatement (stmt, col, fld);
									col++;
								}
							}
						}
					}
				}
			}
			catch (Exception Exp)
			{
				// Any failure is logged and reported only through the false return, with no
				// exception passing to the caller.
				M_ObApp.WriteStackTracex (Exp);
				return false;
			}

			return true;
		}

		internal bool bindNonKeys(ArrayList keyFields,
			int keys)
		{
			// Non-key, non-derived fields take positions 1..n on m_DbCommand_upd. bindKeys
			// continues from n+1, so the update SQL must place its non-key parameters before its
			// key parameters.
			int col=1;

			try
			{
				foreach (ObField each_fld in keyFields)
				{
					if (!(each_fld.isKey()) && !each_fld.isDerived())
					{
						bindStatement (m_DbCommand_upd, col, each_fld);
						col++;
					}
				}
			}
			catch (Exception Exp)
			{
				M_ObApp.WriteStackTracex (Exp);
				return false;
			}
			return true;
		}

		internal bool bindKeys(ArrayList keyFields,
			int keys)
		{
			// Start key binding just after the non-key parameters. For example, with 2 non-key
			// fields and 1 key, the key binds at position 3.
			int col = 1;
			foreach (ObField each_fld in keyFields)
			{
				// As in bindNonKeys, derived non-key fields are not counted.
				if (!(each_fld.isKey()) && !each_fld.isDerived())
					col++;
			}
			try
			{
				foreach (ObField each_fld in keyFields)
				{
					if (each_fld.isKey())
					{
						bindStatement (m_DbCommand_upd, col, each_fld);
						col++;
					}
				}
			}
			catch (Exception Exp)
			{
				M_ObApp.WriteStackTracex (Exp);
				return false;
			}

			return true;
		}

		internal bool bindColumns(ObVariableX view)
			/**	bind columns to fields, checking out those with changed column number,
				type, since the cursor was planned **/
		{
			// Reads the current reader row into the view's fields. The reader column advances only
			// for non-derived fields, so derived fields do not use up a column.
			ObField[] resultfields = view.ObFields;
			int col = 1;
			for (int i=0; i<resultfields.Length; i++)
			{
				ObField fld = null;
				try
				{
					fld = resultfields[i];
					// A null entry in ObFields is skipped.
					if (fld == null)
						continue;
					// Cleared first, so a field whose read fails midway does not keep the previous
					// row's value.
					fld.setEmpty();
					//[4.28.05] ignore derived fields
					if (!fld.isDerived())
					{
						fromDataReader (m_DataReader, col, fld);
						col ++;
					}
				}
				catch (Exception Exp)
				{
					M_ObApp.WriteStackTracex (Exp);
					return false;
				}
			}
			// With m_MaxRow 0, the count starts at 1 after the first row and never equals 0, so
			// the reader stays open.
			m_RowRead ++;
			if (m_RowRead == m_MaxRow)
			{
				closeQueryDbConnection();
			}
			return true;
		}

		/// <summary> Frees a <code>execsql or view</code> resource:
		/// closes the data reader and disposes its commands
		/// </summary>
		internal void close()
		{
			m_execSQL = false;
			m_DataReaderINF = false;
			// The flags are cleared before the try, so they are reset even if a Dispose throws.
			try
			{
				closeDataReader();
				if (m_DbCommand != null)
				{
					m_DbCommand.Dispose();
					m_DbCommand = null;
				}
				if (m_DbCommand_upd != null)
				{
					m_DbCommand_upd.Dispose();
					m_DbCommand_upd = null;
				}
			}
			catch (Exception Exp)
			{
				M_ObApp.WriteStackTracex (Exp);
			}
			// Repeated after the catch so that all three references end up null even when disposal
			// failed partway.
			m_DataReader = null;
			m_DbCommand = null;
			m_DbCommand_upd = null;
		}

		/// <summary>	re-order the order of the fields to
		/// 			put the entries in order of positions
		/// </summary>
		internal ObField[] orderFields(ObField[] fields, ArrayList keyFields)
		{
			// The result has the same length as fields, and matches fill it from index 0 in
			// keyFields order. A field with no match leaves a trailing null. For example,
			// keyFields B,A and fields A,B,C give B,A,null.
			ObField[] tempFields = new ObField[fields.Length];
			int k = 0;
			foreach (ObField each_fld in keyFields)
			{
				// Entries with no ImplName are skipped, and the first field whose ImplName matches
				// ordinally is taken.
				string name = each_fld.ImplName;
				//the ImplName may be null for FUNCTION fields... 
				if (name != null){
					for (int i=0; i<fields.Length;i++)
					{
						ObField fld = fields[i];
						if (fld != null)
							if (name != null)
								if (fld.ImplName != null)
									if (string.CompareOrdinal(fld.ImplName, name) == 0)
									{
										tempFields[k] = fld;
										k++;
										break;
									}
					}
				}
			}
			return tempFields;
		}

		/// <summary>	Close data reader </summary>
		internal void closeDataReader()
		{
			if (m_DataReader != null)
			{
				// Setting the field to null makes repeated calls harmless.
				m_DataReader.Dispose();
				m_DataReader = null;
			}
		}
	
		/// <summary> closeQueryDbConnection</summary>	
		internal void closeQueryDbConnection()
		{
			// Releases only the query side; m_DbCommand_upd stays open for later updates.
			closeDataReader();
			if (m_DbCommand != null)
			{
				m_DbCommand.Dispose();
				m_DbCommand = null;
			}
		}
		
		/// <summary>
		/// The row must come from a table with the LastQueryCommand and LastUpdateCommand columns,
		/// such as a clone of ListenerStatusDataTable. A column stays unchanged when its command is
		/// null.
		/// </summary>
		internal void getConnectionStatus(ref DataRow mydatarowview)
		{
			if (m_DbCommand != null)
				mydatarowview[STR_LastQueryCommand] = m_DbCommand.CommandText;
			if (m_DbCommand_upd != null)
				mydatarowview[STR_LastUpdateCommand] = m_DbCommand_upd.CommandText;
		}

		/// <summary> Get all statement diagnostics for a statement
		///
		/// </summary>
		/// <returns> ArrayList.
		/// </returns>
		internal System.Collections.ArrayList getStatementDiagnosticsList()
		{
			return m_sqlexeptions;
		}

		/// <summary> Get last statement diagnostics for a statement
		///
		/// </summary>
		/// <returns> DbException.
		/// </returns>
		internal System.Data.Common.DbException getStatementDiagnostics()
		{
			// Returns the most recently recorded exception, or null when none was recorded.
			if (m_sqlexeptions.Count > 0)
				return (System.Data.Common.DbException) m_sqlexeptions[m_sqlexeptions.Count - 1 ];
			else
				return null;
		}

		/// <summary> Clear any statement diagnostics for a statement
		///
		/// </summary>
		internal void clearStatementDiagnostics()
		{
			m_sqlexeptions.Clear();
		}

		/// <summary> Handle SQLException. Add exception to the exception list
		/// </summary>
		/// <param name="e">.
		/// </param>
		internal void handleSQLException(System.Exception e)
		{
			// Only DbException instances are recorded; any other exception is ignored.
			if (e is System.Data.Common.DbException)
				m_sqlexeptions.Add(e);
		}

		/** set execSQL output variable, type, name and groupname 

			allows table output to be assigned to other than the Function output view variable
		**/
 		/** NOT TO BE CONFUSED WITH STANDARD FETCH ... **/
		internal void registerOutputVariable (ObVariableX resultfields, ObFunction function)
		{
			// Sends execSQL output to the given variable: type -1 makes getoutputVariable return
			// function.ViewVariable.
			m_execSQL_output_VarType = -1;
			m_execSQL_output_VarName = null;
			m_execSQL_output_VarGroupName = null;

			function.ViewVariable = resultfields;
		}

		/// <summary>
		/// name[0] is the variable name and name[1] the group name, which getoutputVariable uses
		/// only for type 3. ViewVariable is cleared so that type -1 does not find a stale view.
		/// </summary>
		internal void registerOutputVariable (sbyte vartype, string[] name, ObFunction function)
		{
			m_execSQL_output_VarType = vartype;
			m_execSQL_output_VarName = name[0];
			m_execSQL_output_VarGroupName = name[1];
			function.ViewVariable = null;
		}

		/// <summary>
		/// Returns the output target to the -1 default, as the first registerOutputVariable
		/// overload does.
		/// </summary>
		protected void resetExecSQL()
		{
			m_execSQL = false;
			m_execSQL_output_VarType = -1;
			m_execSQL_output_VarName = null;
			m_execSQL_output_VarGroupName = null;
		}


		protected ObVariableX getoutputVariable (ObVariableX view, ObFunction function)
		{
			ObVariableX fields;

			switch (m_execSQL_output_VarType)
			{
				case 0:
					fields = function.DatVariable.getVariable(m_execSQL_output_VarName);
					break;
				// Prefers the function's registered view variable and falls back to the view that
				// was passed in.
				case -1:
					if (function.ViewVariable != null)
						fields = function.ViewVariable;
					else
						fields = view;
					break;
				case 1:
					fields = function.InVariable.getVariable(m_execSQL_output_VarName);
					break;
				case 2:
					fields = function.OutVariable.getVariable(m_execSQL_output_VarName);
					break;
				case 3:
					fields = function.getObVariableGroupX(m_execSQL_output_VarGroupName).getVariable(m_execSQL_output_VarName);
					break;
				// Any type outside -1..3 also falls back to the passed view.
				default:
					fields = view;
					break;
			}
			return fields;
		}
	}
}
