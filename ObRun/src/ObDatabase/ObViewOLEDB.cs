/*
 * Runs a function's SQL through an OLE DB provider and reports each outcome in m_status as VIO_OK,
 * VIO_INF, VIO_EOV or VIO_ERR, so most failures do not reach the caller as exceptions. position
 * opens a reader on a query whose key parameters are bound and reads one row ahead. fetch and
 * fetchNext take that pending row first and only then call Read, passing the view to bindColumns.
 * m_CursorAtFirstRowInDataReader says whether a row has been read but not yet handed out, and
 * m_hasDataReaderData says whether the reader holds any rows. execSQL, insertOrDelete and update
 * use the separate m_DbCommand_upd for statements that return no rows. callStoredProcedure binds
 * the inputs and then the outputs by position, and copies dual and output values back after the
 * call.
 */
using System.Collections;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using ObRun.ObRTTypes;
using ObRun.ObMain;
using ObRun.ObEnvironment;
using System.Text;

namespace ObRun.ObDatabase
{
    /// <summary>
    /// Is the interface for accessing database.
    /// There can be multiple SQL statements used during the 
    /// life of a function.
    /// </summary>
    public sealed class ObViewOLEDB : ObView
    {
        /// <summary>
        /// Construct a new database accesss using specified connection.
        /// </summary>
        public ObViewOLEDB(ObDatabaseConnectionOLEDB connect, String functionname)
            : base(connect, functionname)
        {
        }
        /// <summary>
        /// Clear cursor close to release "hold locks".
        /// </summary>
        public override void clearReferences()
        {
            close();
            base.clearReferences();
        }
        /// <summary>
        /// Position and read the first row.
        /// </summary>
        internal override void fetch(String sqlString, ArrayList keyFields, ObVariableX view, Int32 keys, Int32 maxrows)
        {
            // position repeats these two resets itself. Calling them here clears any earlier
            // execSQL mode and open reader before the new cursor opens.
            resetExecSQL();
            closeDataReader();

            // When position returns, m_status is VIO_OK with the pending-row flag set if a row was
            // read, VIO_INF if the result was empty, and VIO_ERR if building, binding or executing
            // failed.
            position(sqlString, keyFields, keys, maxrows);

            if (m_status.Equals(ObDatabaseMgr.VIO_OK))
            {
                // fetch takes the pre-read row itself. It clears the flag first so that the next
                // fetchNext calls Read instead of returning this same row a second time.
                if (m_CursorAtFirstRowInDataReader)
                {
                    m_CursorAtFirstRowInDataReader = false;
                    if (!bindColumns(view))
                        m_status = ObDatabaseMgr.VIO_ERR;
                }
                else
                    m_status = ObDatabaseMgr.VIO_ERR;
            }
        }
        /// <summary>
        /// Execute any sql.
        /// </summary>
        internal override void execSQL(String sqlString, ArrayList fields, Int32 maxrows)
        {
            // The row-limit counters and the pending-row flag are reset for every statement, the
            // same way position resets them.
            m_CursorAtFirstRowInDataReader = false;
            m_MaxRow = maxrows;
            m_RowRead = 0;

            // Statements are classified by their upper-cased text with leading spaces removed.
            // Only spaces are trimmed, so text that starts with a tab or a newline matches no
            // update prefix and goes down the query path, just like a SELECT.
            String upStr = sqlString.ToUpper();
            String upStrTrim = upStr.TrimStart(' ');
            Boolean UpdateStatement = false;
            if (upStrTrim.StartsWith(ObView_SELECT))
            {
            }
            else if (upStrTrim.StartsWith(ObView_UPDATE) ||
                   upStrTrim.StartsWith(ObView_INSERT) ||
                   upStrTrim.StartsWith(ObView_DELETE) ||
                   upStrTrim.StartsWith(ObView_SET) ||
                   upStrTrim.StartsWith(ObView_CREATE) ||
                   upStrTrim.StartsWith(ObView_COMMENT) ||
                   upStrTrim.StartsWith(ObView_LABEL))
            {
                UpdateStatement = true;
            }

            // The status starts as OK. Each failing step below overwrites it and returns.
            m_status = ObDatabaseMgr.VIO_OK;
            if (UpdateStatement)
            {
                // Update-type statements build m_DbCommand_upd. Fields are then bound in list
                // order to 1-based positions, so the first field fills the first '?' marker, and
                // so on.
                if (!createUpdateCommand(sqlString))
                {
                    m_status = ObDatabaseMgr.VIO_ERR;
                    return;
                }
                if (fields != null)
                {
                    Int32 i = 1;
                    foreach (ObField f in fields)
                    {
                        // createUpdateCommand has no try block of its own. An exception from
                        // createStatement on this path is raised before the try below and passes
                        // to the caller of execSQL.
                        bindStatement(m_DbCommand_upd, i, f);
                        ++i;
                    }
                }
            }
            else
            {
                // m_execSQL marks the reader as coming from execSQL. fetchNext_NOTUSED checks it
                // to decide whether to bind into function.ViewVariable instead of the view it was
                // given.
                m_execSQL = true;
                if (!this.createQueryCommand(sqlString))
                {
                    m_status = ObDatabaseMgr.VIO_ERR;
                    return;
                }
                if (fields != null)
                {
                    Int32 i = 1;

                    foreach (ObField f in fields)
                    {
                        bindStatement(m_DbCommand, i, f);
                        ++i;
                    }
                }
            }

            try
            {
                if (UpdateStatement)
                {
                    m_DbCommand_upd.ExecuteNonQuery();
                }
                else
                {
                    // Any earlier reader is closed before it is replaced. m_hasDataReaderData is
                    // assumed true until a Read finds the result empty.
                    closeDataReader();
                    m_hasDataReaderData = true;

                    m_DataReader = m_DbCommand.ExecuteReader();
                    // Here SELECT may appear anywhere in the text, not only at the start. Readers
                    // for other statements are left unread with the flag false, so the first
                    // fetchNext calls Read itself.
                    if (upStrTrim.IndexOf(ObView_SELECT) != -1)
                    {
                        Boolean rd = true;
                        try
                        {
                            rd = m_DataReader.Read();
                        }
                        catch (Exception e)
                        {
                            handleSQLException(e);
                            M_ObApp.WriteStackTracex(e);
                            m_status = ObDatabaseMgr.VIO_ERR;
                            return;
                        }
                        if (rd)
                        {
                            // The row already read is held for the first fetchNext, which returns
                            // it without calling Read.
                            m_CursorAtFirstRowInDataReader = true;
                        }
                        else
                        {
                            // For an empty result, m_hasDataReaderData becomes false. Later
                            // fetchNext calls then return VIO_INF at once, without touching the
                            // reader.
                            m_hasDataReaderData = false;
                            m_status = ObDatabaseMgr.VIO_INF;
                        }
                    }
                }
               
            }
            catch (Exception e)
            {
                // This catch covers failures in ExecuteNonQuery and ExecuteReader. A failed first
                // Read has already returned through its own handler, without the warning about
                // properties files.
                handleSQLException(e);
                M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_CheckEmptyValueInPropertiesFiles"));
                M_ObApp.WriteStackTracex(e);
                m_status = ObDatabaseMgr.VIO_ERR;
            }
        }

        /// <summary>
        /// Returns the pending row if there is one, otherwise calls Read. With no data it gives
        /// VIO_INF, and with no reader it gives VIO_ERR, whereas fetchNext gives VIO_INF in both
        /// cases.
        /// </summary>
        internal override void fetchNext_NOTUSED(ObVariableX view, ObFunction function)
        {
            if (!m_hasDataReaderData)
            {
                m_status = ObDatabaseMgr.VIO_INF;
            }
            else
            {
                // The function's view replaces the given one only when the reader came from
                // execSQL and the function has a ViewVariable.
                if (m_execSQL && function.ViewVariable != null)
                    view = function.ViewVariable;
                if (m_DataReader != null)
                {
                    Boolean read = true;

                    // Read is skipped exactly once, for the row that position or execSQL already
                    // read. Clearing the flag makes every later call advance the reader.
                    if (!m_CursorAtFirstRowInDataReader)
                    {
                        try
                        {
                            read = m_DataReader.Read();
                        }
                        catch (Exception e)
                        {
                            handleSQLException(e);
                            M_ObApp.WriteStackTracex(e);
                            m_status = ObDatabaseMgr.VIO_ERR;
                            return;
                        }
                    }
                    else
                        m_CursorAtFirstRowInDataReader = false;
                    if (read)
                    {
                        m_status = ObDatabaseMgr.VIO_OK;
                        if (!bindColumns(view))
                            m_status = ObDatabaseMgr.VIO_ERR;
                    }
                    else
                        m_status = ObDatabaseMgr.VIO_INF;
                }
                else
                    m_status = ObDatabaseMgr.VIO_ERR;
            }
        }
        /// <summary>
        /// check the key values against the returned DB values
        /// and set the function control variable
        /// </summary>
        internal override void fetchNext(ObVariableX view, ArrayList keyFields, ObFunction function)
        {
            // Both guards end with VIO_INF without touching the reader. The first covers an empty
            // result found by the read-ahead, the second a reader that was never opened.
            if (!m_hasDataReaderData)
            {
                m_status = ObDatabaseMgr.VIO_INF;
                return;
            }

            if (m_DataReader == null)
            {
                m_status = ObDatabaseMgr.VIO_INF;
                return;
            }

            // Use the view from the function if there is one.
            ObVariableX viewVar;
            // Columns are bound into the variable that getoutputVariable chooses. The key
            // comparison below reads view.ObFields, the view passed in.
            viewVar = getoutputVariable(view, function);
            
            try
            {
                // Because of the short-circuit, Read is not called while a row is pending. The
                // pre-read row is therefore returned exactly once, and each later call advances
                // the reader.
                if (m_CursorAtFirstRowInDataReader || m_DataReader.Read())
                {
                    m_CursorAtFirstRowInDataReader = false;
                    m_status = ObDatabaseMgr.VIO_OK;
                    if (!bindColumns(viewVar))
                        m_status = ObDatabaseMgr.VIO_ERR;
                    // view's fields are walked in the order orderFields returns. Non-key fields
                    // are skipped, and each key field is compared with the next keyFields entry.
                    // For example, with keyFields A=5, B=2 and key fields A=5, B=3, A matches, B
                    // does not, and the status becomes VIO_INF.
                    if (keyFields != null && keyFields.Count > 0)
                    {
                        ObField[] fields = view.ObFields;
                        ObField[] ordFields = this.orderFields(fields, keyFields);
                        Int32 keyNum = 0;
                        for (Int32 fieldNum = 0; fieldNum < ordFields.Length; fieldNum++)
                        {
                            ObField f1 = null;
                            try
                            {
                                // Once every entry in keyFields has been compared, the method
                                // returns. Any remaining fields are ignored, and the status stays
                                // as bindColumns left it.
                                if (!(keyNum < keyFields.Count))
                                    return;

                                f1 = ordFields[fieldNum];
                                if (!f1.isKey())
                                    continue;
                                if (!f1.isEqual((ObField)keyFields[keyNum++]))
                                {
                                    m_status = ObDatabaseMgr.VIO_INF;
                                    return;
                                }
                            }
                            catch (Exception e)
                            {
                                handleSQLException(e);
                                M_ObApp.WriteStackTracex(e);
                                m_status = ObDatabaseMgr.VIO_ERR;
                                return;
                            }
                        }
                    }
                }
                else
                {
                    // With no key fields, running out of rows is VIO_EOV. With key fields it is
                    // VIO_INF, the same status a key mismatch gives.
                    if (keyFields == null || (keyFields != null && keyFields.Count == 0))
                    {
                        m_status = ObDatabaseMgr.VIO_EOV;
                    }
                    else
                    {
                        m_status = ObDatabaseMgr.VIO_INF;
                    }
                    try
                    {
                        // An extra Read after the end of the rows. If it throws, m_DataReaderINF
                        // is set, so later exceptions on this reader are reported as VIO_INF
                        // rather than VIO_ERR.
                        m_DataReader.Read();
                    }
                    catch
                    {
                        m_DataReaderINF = true;
                    }
                }
            }
            catch (Exception e)
            {
                // m_DataReaderINF is cleared only in createQueryCommand. Once a reader has failed
                // that extra Read, every later exception from it is reported as VIO_INF without
                // being logged.
                if (m_DataReaderINF == false)
                {
                    handleSQLException(e);
                    M_ObApp.WriteStackTracex(e);
                    m_status = ObDatabaseMgr.VIO_ERR;
                }
                else
                {
                    m_status = ObDatabaseMgr.VIO_INF;
                }
            }
        }
        /// <summary>
        /// OLEDB only supports INSERT where there are substitution parameters.
        /// </summary>

        internal override void insertOrDelete(String sqlString, ArrayList keyFields)
        {
            // Each step runs only if the previous one succeeded: create the command, bind
            // keyFields into m_DbCommand_upd, execute. The first failure sets VIO_ERR. An
            // exception from createStatement is not caught here.
            m_status = ObDatabaseMgr.VIO_OK;
            if (!createUpdateCommand(sqlString))
            {
                m_status = ObDatabaseMgr.VIO_ERR;
            }
            else
            {
                if (!bindParameters(sqlString, keyFields, 0, false, m_DbCommand_upd))
                {
                    m_status = ObDatabaseMgr.VIO_ERR;
                }
                else
                {
                    try
                    {
                        m_DbCommand_upd.ExecuteNonQuery();
                    }
                    catch (Exception e)
                    {
                        handleSQLException(e);
                        M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_CheckEmptyValueInPropertiesFiles"));
                        M_ObApp.WriteStackTracex(e);
                        m_status = ObDatabaseMgr.VIO_ERR;
                    }
                }
            }
        }
        /// <summary>
        /// OLEDB only supports UPDATE where there are substitution parameters.
        /// </summary>
        internal override void update(String sqlString, ArrayList keyFields)
        {
            // The status starts as OK. Creating the command, binding the non-key fields, binding
            // the key fields and executing are each attempted only after the previous step
            // succeeded.
            m_status = ObDatabaseMgr.VIO_OK;
            if (!createUpdateCommand(sqlString))
            {
                m_status = ObDatabaseMgr.VIO_ERR;
            }
            else
            {
                // SET part of statement must have set values in correct order.
                if (!bindNonKeys(keyFields, 0))
                {
                    m_status = ObDatabaseMgr.VIO_ERR;
                }
                else
                {
                    // Now bind keys
                    if (!bindKeys(keyFields, 0))
                    {
                        m_status = ObDatabaseMgr.VIO_ERR;
                    }
                    else
                    {
                        try
                        {
                            // Execution runs only after both binds have filled the parameters, so
                            // every '?' in the SET and WHERE parts holds a value.
                            m_DbCommand_upd.ExecuteNonQuery();
                        }
                        catch (Exception e)
                        {
                            handleSQLException(e);
                            M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_CheckEmptyValueInPropertiesFiles"));
                            M_ObApp.WriteStackTracex(e);
                            m_status = ObDatabaseMgr.VIO_ERR;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Position and open the cursor.
        /// </summary>
        internal override void position(String sqlString, ArrayList keyFields, Int32 keys, Int32 maxrows)
        {
            // The row-limit counters, the pending-row flag, the execSQL mode and any open reader
            // are all reset before a new query command is built, so no state from an earlier
            // statement carries over.
            m_CursorAtFirstRowInDataReader = false;
            m_MaxRow = maxrows;
            m_RowRead = 0;
            resetExecSQL();

            closeDataReader();
            m_status = ObDatabaseMgr.VIO_OK;
            if (!this.createQueryCommand(sqlString))
            {
                m_status = ObDatabaseMgr.VIO_ERR;
                return;
            }
            else
            {
                // Complete query command creation using key fields
                if (!this.bindParameters(sqlString, keyFields, keys, true, m_DbCommand))
                {
                    m_status = ObDatabaseMgr.VIO_ERR;
                    return;
                }
                // All fields bound, execute the statement.
                try
                {
                    // m_hasDataReaderData is set before ExecuteReader. The read-ahead below clears
                    // it when the result turns out to be empty.
                    m_hasDataReaderData = true;
                    m_DataReader = m_DbCommand.ExecuteReader();
                }
                catch (Exception e)
                {
                    handleSQLException(e);
                    M_ObApp.logx(ObLog.WARNING, M_ObApp.getResourceString2("MSG_CheckEmptyValueInPropertiesFiles"));
                    M_ObApp.WriteStackTracex(e);
                    m_status = ObDatabaseMgr.VIO_ERR;
                    return;
                }

                Boolean read = true;
                try
                {
                    // Reading one row ahead is how position tells an empty result (VIO_INF) from
                    // one with rows. The row read here is the one fetch or fetchNext hands out
                    // first.
                    read = m_DataReader.Read();
                }
                catch (Exception e)
                {
                    handleSQLException(e);
                    M_ObApp.WriteStackTracex(e);
                    m_status = ObDatabaseMgr.VIO_ERR;
                    return;
                }
                if (read)
                {
                    m_CursorAtFirstRowInDataReader = true;
                    m_status = ObDatabaseMgr.VIO_OK;
                }
                else
                {
                    m_hasDataReaderData = false;
                    m_status = ObDatabaseMgr.VIO_INF;
                }
            }
        }
        /// <summary>
        /// calls the stored procedure passed by the user.
        /// </summary>
        internal override void callStoredProcedure(String spname, ObVariableGroupX input, ObVariableGroupX output, Int32 inputCount, Int32 outputCount, ObFunction function)
        {
            // The status starts as VIO_OK. returnError gathers every failure, and the status is
            // replaced by VIO_ERR once, at the end.
            function.ReturnedStatus = new ObCharFld(ObDatabaseMgr.VIO_OK);
            OleDbCommand cs = null;
            Boolean returnError = false;

            if (m_ObDatabaseConnection != null)
            {
                try
                {
                    // The call text gets inputCount + outputCount markers. The parameters actually
                    // bound come from the fields below, without derived ones, so the two counts
                    // are worked out separately.
                    cs = (OleDbCommand)m_ObDatabaseConnection.createCallableStatement(this.createSPCallsql(spname,inputCount + outputCount));
                    if (cs != null)
                    {
                        //process input variables
                        ObField[] f = null;
                        Boolean dualvariablePresent = false;
                        Int32 in_Arr_Length = input.countVariables(false);
                        Int32 i = 0;
                        // The fields of every input variable, in order, bind one after another.
                        ArrayList fields = new ArrayList();
                        for (; i <= in_Arr_Length - 1; i++)
                        {
                            fields.AddRange(input.getObFieldsFromVar(i));
                        }
                        f = (ObField[])fields.ToArray(typeof(ObField));
                        //the binding starts from 1
                        Int32 count = 1;
                        Int32 len = 0;
                        //get the count of params passed
                        if (f != null)
                            len = f.Length;
                        //bind all the input params
                        for (Int32 j = 0; j < len; j++)
                        {

                            // count advances only for non-derived fields, so positions stay
                            // contiguous. For example, fields a, derived d and b bind to positions
                            // 1 and 2.
                            ObField fl = null;
                            fl = f[j];
                            //ignore any variable that has derived action
                            if (fl != null && !fl.isDerived())
                            {
                                bindStatement(cs, count, fl);
                                //input params which are dual need to be handled
                                if (fl.isDual())
                                {
                                    // A dual field's parameter is made input-output, so after
                                    // execution its value is read back from position count.
                                    cs.Parameters[count - 1].Direction = ParameterDirection.InputOutput;
                                    dualvariablePresent = true;
                                }
                                count++;
                            }
                        }
                        //process output params
                        ObField[] fd = null;
                        // As with the inputs, fd holds the fields of every output variable.
                        Int32 out_Arr_Length = output.countVariables(false);
                        i = 0;
                        // The list used for the inputs is cleared and reused to gather the fields
                        // of every output variable.
                        fields.Clear();
                        for (; i <= out_Arr_Length - 1; i++)
                        {
                            fields.AddRange(output.getObFieldsFromVar(i));
                        }
                        fd = (ObField[])fields.ToArray(typeof(ObField));
                        //set the counter to 1 again
                        Int32 in_Bound = count - 1;
                        count = 1;
                        Int32 len1 = 0;
                        //get the no. of output params passed
                        if (fd != null)
                            len1 = fd.Length;
                        //register all the output params
                        for (Int32 j = 0; j < len1; j++)
                        {
                            ObField fd1 = null;
                            fd1 = fd[j];
                            //ignore any variable that has derived action
                            if (fd1 != null && !fd1.isDerived())
                            {
                                // Output positions follow the bound inputs. For example, with two
                                // bound inputs, the first output field goes to position 3. count
                                // advances only for registered fields.
                                registerOutParameterToDbCommand(cs, (count + in_Bound), fd1);
                                count++;
                            }
                        }
                        //execute the cs 
                        cs.ExecuteNonQuery();
                        //reset the counter
                        count = 1;
                        //handle the input dual params
                        if (dualvariablePresent)
                        {
                            // The read-back walks the inputs with the same skip rule used for
                            // binding, so count reproduces each field's position. count advances
                            // for every bound field, but only dual fields are read back.
                            for (Int32 j = 0; j < len; j++)
                            {

                                ObField fl = null;
                                fl = f[j];
                                if (fl != null && !fl.isDerived())
                                {
                                    if (fl.isDual())
                                        fromDbCommand(cs, count, fl);
                                    count++;
                                }
                            }
                        }
                        //reset the counter
                        count = 1;
                        // Output values are read from positions offset by in_Bound, with derived
                        // fields skipped the same way as when they were registered.
                        for (Int32 j = 0; j < len1; j++)
                        {
                            ObField fd1 = null;
                            fd1 = fd[j];
                            if (fd1 != null && !fd1.isDerived())
                            {
                                fromDbCommand(cs, (count + in_Bound), fd1);
                                count++;
                            }
                        }

                    }
                    else
                        returnError = true;
                }
                catch (Exception e)
                {
                    // Any exception from binding, execution or read-back ends the call with
                    // VIO_ERR. Fields already filled from the command before the failure keep
                    // their new values.
                    handleSQLException(e);
                    M_ObApp.WriteStackTracex(e);
                    returnError = true;
                }
                finally {
                    cs = null;
                }
            }
            else
            {
                // With no connection, nothing is executed and the status becomes VIO_ERR.
                returnError = true;
            }
            //set the returned status in function object
            if (returnError)
                function.ReturnedStatus = new ObCharFld(ObDatabaseMgr.VIO_ERR);
        }
        /// <summary>
        /// Returns the number of parameters accepted by the sql statement
        /// </summary>
        internal override int getParmCount(String sqlString)
        {
            // Every '?' character is counted, including any inside quoted literals.
            Int32 count = 0;
            for (Int32 i = 0; i < sqlString.Length; i++)
            {
                Char c = sqlString[i];
                if (c == '?')
                    count++;
            }
            return count;
        }
        /// <summary>
        /// Creates a SQL String from the stored procedure name passed.
        /// For OleDb we just call the SP.
        /// </summary>
        internal override String createSPCallsql(String spname, Int32 total)
        {
            // The name is taken from between the last '.' and the last "_ObFnc", then written in
            // ODBC call-escape form. For example, "a.b.MyProc_ObFnc" with total 3 gives "{call
            // MyProc(?,?,?)}", and total 0 gives "{call MyProc}". A name without "_ObFnc" makes
            // Substring throw.
            StringBuilder s = new StringBuilder(100);
            //extract the SP name from the fully qualified SP name
            Int32 index = spname.LastIndexOf('.');
            Int32 index_ObFnc = spname.LastIndexOf("_ObFnc");
            spname = spname.Substring(index + 1, index_ObFnc-(index + 1));
            s.Append("{call " + spname);
            for (Int32 i = 0; i < total; i++)
            {
                if (i == 0)
                    s.Append('(');
                else
                    s.Append(',');
                s.Append('?');
            }
            if (total > 0)
                s.Append(')');
            s.Append('}');
            return s.ToString();
        }

        /// <summary>
        /// Modifies the sqlString passed to provides for nulls
        /// 
        /// The original sql string has ? inplace of correlated variables. For 
        /// example Select ... from Tab where c = ?.
        /// we use the (m_originalParms) original ? to do this.
        /// </summary>
        internal override String modifySQLStringforNullSupport(String sqlString, ArrayList keyFields, Int32 keys)
        {
            //Our logic for this purpose
            //1.When comparing to null we will change the "IS" to "IS NULL" - no bind var is
            //  needed.
            //  Where name is null...
            //2.When comparing for not null we will change the "IS" to "IS NOT NULL"
            //  Where name is not null..
            //3.When using >= we will change this to (<col> IS NULL OR <col> IS NOT NULL)
            //4.When using <= we will change the <= to IS NULL
            //5.When using <>, < or > we will change this to IS NOT NULL
            //6.We will support the expression types a ? = &Var or &Var = a ? as well as
            //  sqlstatements like a ? = ? or a ? = #index or any other combination.

            String equalString = " IS NULL ";
            String NotequalString = " IS NOT NULL ";

            String sqlStr = null;
            String Operator = null;

            ArrayList localkeyFields = keyFields;
            Int32 count = 0;

            //get the count of original parms.
            m_originalParms = getParmCount(sqlString);
            // Only key fields holding null cause a rewrite. For each one, m_fieldWithNulls is set
            // and every comparison on its CorrelatedName between "WHERE" and "ORDER BY" is
            // changed. These case-sensitive searches expect upper-case keywords. m_originalParms
            // records the marker count before any marker is removed.
            foreach (ObField f in localkeyFields)
            {
                if (f.isNull())
                {
                    
                    m_fieldWithNulls = true;
                    Int32 wherePos = sqlString.IndexOf("WHERE");
                    
                    
                    Int32 endPos = sqlString.Length;
                    while (wherePos < endPos)
                    {
                        // The end of the search region is recomputed on each pass, because each
                        // rewrite changes the string's length and shifts the position of ORDER BY.
                        endPos = sqlString.IndexOf("ORDER BY");
                        if (endPos == -1)
                            endPos = sqlString.Length;

                        wherePos = sqlString.IndexOf(f.CorrelatedName, wherePos);
                        if (wherePos == -1 || (wherePos > endPos))
                        {
                            break;
                        }

                        // The operator is read one character after the name, and wherePos then
                        // moves to the end of the name. For example, in "WHERE c = ? AND", c is at
                        // 6, so wherePos is 7 and the operator is "= ".
                        Operator = sqlString.Substring(wherePos + f.CorrelatedName.Length + 1, 2);
                        wherePos = wherePos + f.CorrelatedName.Length;

                        //add to handle spaces between ? and variable name
                        if (sqlString[wherePos + 4] == '?')
                            count = 5;
                        else
                            count = 4;
                        if (Operator.Equals("= ") || Operator.Equals("<="))
                        {
                            // Only the operator and marker at wherePos are replaced. The fixed
                            // offsets added afterwards skip past the inserted text.
                            sqlString = sqlString.Remove(wherePos + 1, count - 1).Insert(wherePos + 1, equalString);
                            wherePos = wherePos + f.CorrelatedName.Length + count + 9;
                        }
                        else if (Operator.Equals(">="))
                        {
                            // String.Replace rewrites every occurrence of the operator-and-marker
                            // text, not only the one at wherePos. For example, "WHERE c >= ?"
                            // becomes "WHERE ( c  IS NULL  OR c  IS NOT NULL )" once " (" is added
                            // before the name.
                            sqlString = sqlString.Replace(sqlString.Substring(wherePos + 1, (wherePos + count) - (wherePos + 1)), equalString + " OR " + f.CorrelatedName + " " + NotequalString + ")");
                            sqlString = sqlString.Insert(wherePos - f.CorrelatedName.Length - 1, " (");
                            wherePos = wherePos + f.CorrelatedName.Length + 27;
                        }
                        else if (Operator.Equals("<>") || Operator.Equals("< ") || Operator.Equals("> "))
                        {
                            // For example, "WHERE c <> ? AND" becomes "WHERE c  IS NOT NULL  AND".
                            // As in the branch above, Replace also rewrites any identical text
                            // elsewhere in the string.
                            sqlString = sqlString.Replace(sqlString.Substring(wherePos + 1, (wherePos + count) - (wherePos + 1)), NotequalString);
                            wherePos = wherePos + f.CorrelatedName.Length + count + 13;
                        }
                    }
                }
            }
            sqlStr = sqlString;
            return sqlStr;
        }
        /// <summary>
        /// Create OleDB query command for the SQL string.
        /// </summary>
        /// <returns>false if there is an error.
        /// </returns>
        internal override Boolean createQueryCommand(String sql)
        {
            // The fallback to VIO_INF in fetchNext is cleared for each new query, so it only ever
            // applies to the reader built from the latest one.
            m_DataReaderINF = false;
            try
            {
                // The previous query command is disposed before being replaced. Both an exception
                // and a null from createStatement make this return false.
                if (m_DbCommand != null)
                {
                    m_DbCommand.Dispose();
                    m_DbCommand = null;
                }
                m_DbCommand = m_ObDatabaseConnection.createStatement(sql, this);
            }

            catch (Exception e)
            {
                handleSQLException(e);
                M_ObApp.WriteStackTracex(e);
                return false;
            }
            if (m_DbCommand == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Create OleDB update command for the SQL string.
        /// </summary>
        /// <returns>false if there is an error.
        /// </returns>
        internal override Boolean createUpdateCommand(String sql)
        {
            // Unlike createQueryCommand, this method has no try block. An exception from
            // createStatement reaches the caller instead of becoming a false return.
            if (m_DbCommand_upd != null)
            {
                m_DbCommand_upd.Dispose();
                m_DbCommand_upd = null;
            }
            m_DbCommand_upd = m_ObDatabaseConnection.createStatement(sql, this);
            if (m_DbCommand_upd == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Bind column <paramref name="col"/> to parameter <paramref name="fld"/>
        /// for use with the executable <paramref name="stmt"/>.
        /// </summary>
        /// <param name="stmt">
        ///  Prepared SQL statement.
        /// </param>
        /// <param name="col">
        ///  Parameter number in prepared statement to bind.
        /// </param>
        /// <param name="fld">
        ///  Field value to bind to column in prepared statement.
        /// </param>
        internal override void bindStatement(DbCommand stmt, Int32 col, ObField fld)
        {
            try
            {
                OleDbCommand stmtx = (OleDbCommand)stmt;
                // Mobile oledb used in WindoesCE does not support dynamically
                // adding more parameters.
                if (stmtx.Parameters.Count < col)
                {
                    // A parameter is added only when fewer than col parameters exist, so binding
                    // the same command again reuses the parameter and the type fixed at the first
                    // bind. Positions must therefore arrive in order: if col is more than one past
                    // Count, the indexer throws, and the exception is logged and rethrown.
                    stmtx.Parameters.Add(CreateParameter((OleDbCommand)stmt, fld, false));
                }

                // State 0 binds the field's OLE DB value, state 1 binds DBNull, and states 2, 4
                // and 8 bind getSpecialValForOLEDB. Any other state leaves the parameter's earlier
                // value in place.
                switch (fld.FldState)
                {
                    case 0:
                        stmtx.Parameters[col - 1].Value = (Object)fld.DataForOLEDB;
                        break;
                    case 4:
                        stmtx.Parameters[col - 1].Value = fld.getSpecialValForOLEDB(fld.FldState);
                        break;
                    case 2:
                        stmtx.Parameters[col - 1].Value = fld.getSpecialValForOLEDB(fld.FldState);
                        break;
                    case 8:
                        stmtx.Parameters[col - 1].Value = fld.getSpecialValForOLEDB(fld.FldState);
                        break;
                    case 1:
                        /*
                         * OLEDB uses a DBNull value to represent an SQL NULL value.
                         */
                        stmtx.Parameters[col - 1].Value = System.Convert.DBNull;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                handleSQLException(e);
                M_ObApp.WriteStackTracex(e);
                throw e;
            }
        }
        /// <summary>
        /// Get column from data reader.
        /// <p>
        /// OLEDB may store an actual binary zero as an SQL NULL and it also stores
        /// some null values such as String zero length as an SQL NULL so we must
        /// test for the NULL and set the field to null.
        /// </p>
        /// </summary>
        internal override void fromDataReader(DbDataReader dbdatareader, Int32 col, ObField fld)
        {
            try
            {
                OleDbDataReader dataReader = (OleDbDataReader)dbdatareader;
                // Positions are 1-based and the reader's ordinals are 0-based. The null test runs
                // first so that the typed conversions below never see DBNull.
                if (dataReader.IsDBNull(col - 1))
                {
                    fld.setNull();
                    return;
                }
                switch (fld.FldType)
                {
                    case ObField.ObChar:
                        String s = Convert.ToString(dataReader[col - 1]);
                        ((ObCharFld)fld).Value = ObCharFld.getTrimSpacesValue(s);
                        break;
                    case ObField.ObInt:
                        ((ObIntFld)fld).Value = Convert.ToInt32(dataReader[col - 1]);
                        break;
                    // Decimal.Round uses banker's rounding. For example, 12.345 read into a field
                    // with 2 design decimals becomes 12.34.
                    case ObField.ObFixedDec:
                        ((ObFixedDecFld)fld).Value = Decimal.Round(Convert.ToDecimal(dataReader[col - 1]), ((ObFixedDecFld)fld).DesignDecimals);
                        break;
                    case ObField.ObLong:
                        ((ObLongFld)fld).Value = Convert.ToInt64(dataReader[col - 1]);
                        break;
                    case ObField.ObDbl:
                        ((ObDblFld)fld).Value = Convert.ToDouble(dataReader[col - 1]);
                        break;
                    case ObField.ObLLong:
                        ((ObLLongFld)fld).Value = Convert.ToInt64(dataReader[col-1]);
                        break;
                    case ObField.ObLongDbl:
                        ((ObLongDblFld)fld).Value = Convert.ToDouble(dataReader[col - 1]);
                        break;
                    case ObField.ObDate:
                        ((ObDateFld)fld).Value = ((System.DateTime)dataReader.GetDateTime(col - 1));
                        break;
                    case ObField.ObTime:
                        // Some providers return the time column as a datetime.
                        try
                        {
                            ((ObTimeFld)fld).Value = (System.TimeSpan)dataReader.GetTimeSpan(col - 1);
                        }
                        catch (Exception)
                        {
                            // The fallback keeps only hours, minutes and seconds, dropping the
                            // date and any fractions of a second.
                            System.DateTime ts = (System.DateTime)dataReader.GetDateTime(col - 1);
                            ((ObTimeFld)fld).Value = new TimeSpan(ts.Hour, ts.Minute, ts.Second);
                        }
                        break;
                    case ObField.ObTimeStamp:
                        ((ObTimeStampFld)fld).Value = ((System.DateTime)dataReader.GetDateTime(col - 1));
                        break;
                    case ObField.ObSgl:
                        ((ObSglFld)fld).Value = Convert.ToSingle(dataReader[col - 1]);
                        break;
                    case ObField.ObByte:
                        ((ObByteFld)fld).Value = Convert.ToSByte(dataReader[col - 1]);
                        // Convert.ToSByte accepts only -128 to 127. A larger value throws, and the
                        // catch below leaves the field empty.
                        break;
                    case ObField.ObBlob:
                        // Determine length of the BLOB/BINARY block.
                        Int64 nsize = dataReader.GetBytes(col - 1, 0, null, 0, 0);
                        // get the BLOB/BINARY value.
                        byte[] b = new byte[nsize];
                        dataReader.GetBytes(col - 1, 0, b, 0, (int)nsize);
                        ((ObBlobFld)fld).Value = b;
                        break;
                }
                // The read state is set only after a successful conversion. Any exception is
                // logged, the field is set empty, and nothing is rethrown.
                fld.setReadState();
            }
            catch (Exception e)
            {
                handleSQLException(e);
                M_ObApp.WriteStackTracex(e);
                fld.setEmpty();
            }
        }
        /// <summary>
        /// For OLEDB only we will bind the IN parameters in the order
        /// they appear in the query.
        /// </summary>
        /// <param name="cs"></param>
        /// <param name="count">
        /// the param index.
        /// </param>
        /// <param name="fld">
        /// the object field instance.
        /// </param>
        internal override void registerOutParameterToDbCommand(DbCommand cs, Int32 count, ObField fld)
        {
            {
                // count is not used here. The parameter takes its position from being appended, so
                // outputs must be registered in order, after every input has been bound.
                try
                {
                    ((OleDbCommand)cs).Parameters.Add(CreateParameter((OleDbCommand)cs, fld,true));
                }
                catch (Exception e)
                {
                    M_ObApp.WriteStackTracex(e);
                    throw e;
                }
            }
        }
        /// <summary>
        /// Set field value from OUT parameter in callable statement.
        /// </summary>
        internal override void fromDbCommand(DbCommand cs, Int32 param, ObField fld)
        {
            try
            {
                // An output or input-output parameter that came back as SQL NULL sets the field to
                // null before any conversion is tried.
                if (((OleDbCommand)cs).Parameters[param - 1].Value == System.Convert.DBNull)
                {
                    fld.setNull();
                    return;
                }

                switch (fld.FldType)
                {
                    case ObField.ObChar:
                        String s = Convert.ToString(((OleDbCommand)cs).Parameters[param - 1].Value);
                        ((ObCharFld)fld).Value = ObCharFld.getTrimSpacesValue(s);
                        break;
                    case ObField.ObInt:
                        ((ObIntFld)fld).Value = System.Convert.ToInt32(((OleDbCommand)cs).Parameters[param - 1].Value);
                        break;
                    case ObField.ObFixedDec:
                        ((ObFixedDecFld)fld).Value = Decimal.Round(Convert.ToDecimal(((OleDbCommand)cs).Parameters[param - 1].Value), ((ObFixedDecFld)fld).DesignDecimals);
                        break;
                    case ObField.ObLong:
                        ((ObLongFld)fld).Value = System.Convert.ToInt64(((OleDbCommand)cs).Parameters[param - 1].Value);
                        break;
                    case ObField.ObDbl:
                        ((ObDblFld)fld).Value = System.Convert.ToDouble(((OleDbCommand)cs).Parameters[param - 1].Value);
                        break;
                    case ObField.ObLLong:
                        ((ObLLongFld)fld).Value = System.Convert.ToInt64(((OleDbCommand)cs).Parameters[param - 1].Value);
                        break;
                    case ObField.ObLongDbl:
                        ((ObLongDblFld)fld).Value = System.Convert.ToDouble(((OleDbCommand)cs).Parameters[param - 1].Value);
                        break;
                    case ObField.ObDate:
                        ((ObDateFld)fld).Value = (System.DateTime)((OleDbCommand)cs).Parameters[param - 1].Value;
                        break;
                    case ObField.ObTime:
                        Object tv = ((OleDbCommand)cs).Parameters[param - 1].Value;
                        // A DateTime value is cut down to hours, minutes and seconds. Any other
                        // value is cast to TimeSpan, and a failed cast leaves the field empty.
                        if (tv is System.DateTime)
                            ((ObTimeFld)fld).Value = new TimeSpan(((System.DateTime)tv).Hour, ((System.DateTime)tv).Minute, ((System.DateTime)tv).Second);
                        else
                            ((ObTimeFld)fld).Value = (System.TimeSpan)tv;
                        break;
                    case ObField.ObTimeStamp:
                        ((ObTimeStampFld)fld).Value = (System.DateTime)((OleDbCommand)cs).Parameters[param - 1].Value;
                        break;
                    case ObField.ObSgl:
                        ((ObSglFld)fld).Value = Convert.ToSingle(((OleDbCommand)cs).Parameters[param - 1].Value);
                        break;
                    case ObField.ObByte:
                        ((ObByteFld)fld).Value = Convert.ToSByte(((OleDbCommand)cs).Parameters[param - 1].Value);
                        break;
                    case ObField.ObBlob:
                        ((ObBlobFld)fld).Value = (byte[])((OleDbCommand)cs).Parameters[param - 1].Value;
                        break;
                }
                fld.setReadState();
            }
            catch (Exception e)
            {
                handleSQLException(e);
                M_ObApp.WriteStackTracex(e);
                fld.setEmpty();
            }
        }
        #region "Helper Functions"
        private OleDbParameter CreateParameter(OleDbCommand stmt, ObField fld, Boolean forOutput)
        {
            OleDbParameter parameter = stmt.CreateParameter();
            // Group 2 fields get a size from DesignLength. Group 1 fields get precision and scale
            // from DesignLength and DesignDecimals.
            if (fld.FldGroup == 2)
                parameter.Size = fld.DesignLength;
            if (fld.FldGroup == 1)
            {
                parameter.Precision = (Byte)fld.DesignLength;
                parameter.Scale = (Byte)fld.DesignDecimals;
            }

            //make the param an out param
            if (forOutput == true)
                parameter.Direction = System.Data.ParameterDirection.Output; 

            // ObChar chooses among four OLE DB types, depending on whether the column is
            // variable-length and whether it is Unicode. ObLong and ObByte both map to Integer,
            // and date, time and timestamp all map to DBTimeStamp. A type not listed keeps the
            // provider's default.
            switch (fld.FldType)
            {
                case ObField.ObChar:
                    if (fld.VarCharInDB == true)
                    {
                        if (fld.UnicodeInDB == true)
                            parameter.OleDbType = OleDbType.VarWChar;
                        else
                            parameter.OleDbType = OleDbType.VarChar; 
                    }
                    else
                    {
                        if (fld.UnicodeInDB == true)
                            parameter.OleDbType = OleDbType.WChar;
                        else
                            parameter.OleDbType = OleDbType.Char;
                    }
                    break;
                case ObField.ObInt:
                    parameter.OleDbType = OleDbType.Integer;
                    break;
                case ObField.ObFixedDec:
                    parameter.OleDbType = OleDbType.Decimal;
                    break;
                case ObField.ObLong:
                    parameter.OleDbType = OleDbType.Integer;
                    break;
                case ObField.ObDbl:
                    parameter.OleDbType = OleDbType.Double;
                    break;
                case ObField.ObLLong:
                    parameter.OleDbType = OleDbType.BigInt;
                    break;
                case ObField.ObLongDbl:
                    parameter.OleDbType = OleDbType.Double;
                    break;
                case ObField.ObDate:
                    parameter.OleDbType = OleDbType.DBTimeStamp;
                    break;
                case ObField.ObTime:
                    parameter.OleDbType = OleDbType.DBTimeStamp;
                    break;
                case ObField.ObTimeStamp:
                    parameter.OleDbType = OleDbType.DBTimeStamp;
                    break;
                case ObField.ObSgl:
                    parameter.OleDbType = OleDbType.Single;
                    break;
                case ObField.ObByte:
                    parameter.OleDbType = OleDbType.Integer;
                    break;
                case ObField.ObBlob:
                    parameter.OleDbType = OleDbType.LongVarBinary;
                    break;
            }
            return parameter;
        }
        #endregion
    }
}
