// Stand-in for the OLE DB provider's command and parameters (System.Data.OleDb, which Mono does
// not implement). The command runs on PostgreSQL through Npgsql: each `?` outside quotes becomes
// the positional marker $n bound to the n-th parameter, and the ODBC escape "{call NAME(?,...)}"
// becomes "CALL NAME($1,...)"; the output parameters (Output/InputOutput) then take the values
// of the row the CALL returns (PostgreSQL's INOUT/OUT parameters), in order. Each OleDbType keeps
// its meaning: Char/WChar are sent as bpchar (fixed CHAR, compared without trailing blanks),
// VarChar/VarWChar as varchar, and the value is converted to the type (Integer to int, ...).
// Result sets are read whole when the command runs, so other commands can run on the same
// connection while a reader is open. Compiled as source into the runtime's assembly.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

namespace System.Data.OleDb
{
    /// <summary>
    /// Only these members are declared, with the same numbers as the real enumeration, which has
    /// many more.
    /// </summary>
    public enum OleDbType
    {
        Integer = 3,
        Single = 4,
        Double = 5,
        Decimal = 14,
        BigInt = 20,
        Char = 129,
        WChar = 130,
        DBTimeStamp = 135,
        VarChar = 200,
        VarWChar = 202,
        LongVarBinary = 205,
    }

    public sealed class OleDbParameter : DbParameter
    {
        public OleDbParameter() { OleDbType = OleDbType.VarWChar; Direction = ParameterDirection.Input; }

        public OleDbType OleDbType { get; set; }
        /// <summary>
        /// Unlike the real parameter, DbType and OleDbType are not linked here: setting one leaves
        /// the other unchanged, and only OleDbType picks the PostgreSQL type.
        /// </summary>
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; }
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; }
        public override object Value { get; set; }
        public new byte Precision { get; set; }
        public new byte Scale { get; set; }
        /// <summary>
        /// This always sets VarWChar and leaves DbType untouched, whereas the real ResetDbType
        /// infers the type from Value again.
        /// </summary>
        public override void ResetDbType() { OleDbType = OleDbType.VarWChar; }

        internal NpgsqlParameter ToNpgsql()
        {
            // An Output parameter sends no value (NULL), as the OLE DB provider binds none for it.
            object v = Direction == ParameterDirection.Output ? null : Value;
            if (v == null) v = DBNull.Value;
            bool isNull = v is DBNull;
            NpgsqlDbType t;
            switch (OleDbType)
            {
                case OleDbType.Char:
                case OleDbType.WChar: t = NpgsqlDbType.Char; if (!isNull) v = Convert.ToString(v); break;
                case OleDbType.Integer: t = NpgsqlDbType.Integer; if (!isNull) v = Convert.ToInt32(v); break;
                case OleDbType.BigInt: t = NpgsqlDbType.Bigint; if (!isNull) v = Convert.ToInt64(v); break;
                case OleDbType.Decimal: t = NpgsqlDbType.Numeric; if (!isNull) v = Convert.ToDecimal(v); break;
                case OleDbType.Double: t = NpgsqlDbType.Double; if (!isNull) v = Convert.ToDouble(v); break;
                case OleDbType.Single: t = NpgsqlDbType.Real; if (!isNull) v = Convert.ToSingle(v); break;
                case OleDbType.DBTimeStamp:
                    t = NpgsqlDbType.Timestamp;
                    if (!isNull) v = DateTime.SpecifyKind(Convert.ToDateTime(v), DateTimeKind.Unspecified);
                    break;
                case OleDbType.LongVarBinary: t = NpgsqlDbType.Bytea; break;
                default: t = NpgsqlDbType.Varchar; if (!isNull) v = Convert.ToString(v); break;
            }
            NpgsqlParameter p = new NpgsqlParameter();
            p.NpgsqlDbType = t;
            p.Value = v;
            // Size bounds variable-length input (strings, bytes) as it does for the OLE DB provider.
            if (Size > 0 && Direction == ParameterDirection.Input && (v is string || v is byte[]))
                p.Size = Size;
            p.Precision = Precision;
            p.Scale = Scale;
            return p;
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        private readonly List<OleDbParameter> m_list = new List<OleDbParameter>();

        /// <summary>
        /// There is no check that the parameter already belongs to another collection; the real
        /// collection rejects such a parameter with an ArgumentException.
        /// </summary>
        public OleDbParameter Add(OleDbParameter value) { m_list.Add(value); return value; }
        public new OleDbParameter this[int index]
        {
            get { return m_list[index]; }
            set { m_list[index] = value; }
        }
        internal List<OleDbParameter> Outputs() { return m_list.FindAll(p => p.Direction != ParameterDirection.Input); }
        public override int Count { get { return m_list.Count; } }
        public override object SyncRoot { get { return ((ICollection)m_list).SyncRoot; } }
        public override int Add(object value) { m_list.Add((OleDbParameter)value); return m_list.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { m_list.Clear(); }
        public override bool Contains(object value) { return m_list.Contains(value as OleDbParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)m_list).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return m_list.GetEnumerator(); }
        public override int IndexOf(object value) { return m_list.IndexOf(value as OleDbParameter); }
        public override int IndexOf(string parameterName) { return m_list.FindIndex(p => p.ParameterName == parameterName); }
        public override void Insert(int index, object value) { m_list.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { m_list.Remove(value as OleDbParameter); }
        public override void RemoveAt(int index) { m_list.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return m_list[index]; }
        protected override DbParameter GetParameter(string parameterName) { return m_list[IndexOf(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { m_list[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { m_list[IndexOf(parameterName)] = (OleDbParameter)value; }
    }

    public sealed class OleDbCommand : DbCommand
    {
        private static readonly Regex s_call = new Regex(@"^\s*\{\s*call\s+([^\s(}]+)\s*(?:\((.*)\))?\s*\}\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private readonly OleDbParameterCollection m_parameters = new OleDbParameterCollection();

        public OleDbCommand(string cmdText, OleDbConnection connection, OleDbTransaction transaction)
        {
            CommandText = cmdText;
            Connection = connection;
            Transaction = transaction;
            CommandTimeout = 30;
            CommandType = CommandType.Text;
        }

        public override string CommandText { get; set; }
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// CommandType is stored but never read, so StoredProcedure runs as plain text, unlike the
        /// real command, which builds a procedure call from the name.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new OleDbConnection Connection { get; set; }
        /// <summary>
        /// Transaction is never checked; the real command throws InvalidOperationException when the
        /// connection has a pending transaction that the command does not carry.
        /// </summary>
        public new OleDbTransaction Transaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return m_parameters; } }
        protected override DbConnection DbConnection { get { return Connection; } set { Connection = (OleDbConnection)value; } }
        protected override DbTransaction DbTransaction { get { return Transaction; } set { Transaction = (OleDbTransaction)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return m_parameters; } }
        public new OleDbParameter CreateParameter() { return new OleDbParameter(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }
        /// <summary>
        /// Cancel does nothing here, unlike the real command, which tries to stop the running
        /// statement; Prepare below does nothing either.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }

        // The command text with {call ...} turned into CALL and each ? outside quotes into $n.
        internal static string ToPostgres(string sql)
        {
            Match m = s_call.Match(sql);
            if (m.Success)
                sql = "CALL " + m.Groups[1].Value + "(" + m.Groups[2].Value + ")";
            StringBuilder s = new StringBuilder(sql.Length + 8);
            int n = 0;
            char quote = '\0';
            foreach (char c in sql)
            {
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == '?') { s.Append('$').Append(++n); continue; }
                s.Append(c);
            }
            return s.ToString();
        }

        private NpgsqlCommand ToNpgsql()
        {
            if (Connection == null || Connection.Pg == null)
                throw new InvalidOperationException("The command needs an open connection.");
            // The connection's open transaction (if any) applies to every command run on it.
            NpgsqlCommand c = new NpgsqlCommand(ToPostgres(CommandText ?? ""), Connection.Pg);
            c.CommandTimeout = CommandTimeout;
            foreach (OleDbParameter p in m_parameters)
                c.Parameters.Add(p.ToNpgsql());
            return c;
        }

        // Runs the statement; inside a transaction under a savepoint, so that a failed statement
        // leaves the transaction usable, as with the OLE DB provider (PostgreSQL would abort it).
        private T Run<T>(Func<NpgsqlCommand, T> run)
        {
            NpgsqlTransaction tx = Connection != null ? Connection.Tx : null;
            try
            {
                using (NpgsqlCommand c = ToNpgsql())
                {
                    if (tx != null) tx.Save("oledb_stmt");
                    T result = run(c);
                    if (tx != null) tx.Release("oledb_stmt");
                    return result;
                }
            }
            catch (NpgsqlException e)
            {
                if (tx != null)
                    try { tx.Rollback("oledb_stmt"); } catch (NpgsqlException) { }
                throw new OleDbException(e, null);
            }
        }

        public override int ExecuteNonQuery()
        {
            return Run(c =>
            {
                List<OleDbParameter> outs = m_parameters.Outputs();
                if (outs.Count == 0)
                    return c.ExecuteNonQuery();
                using (NpgsqlDataReader r = c.ExecuteReader())
                {
                    if (r.Read())
                        for (int i = 0; i < outs.Count && i < r.FieldCount; i++)
                            outs[i].Value = r.GetValue(i);
                    return r.RecordsAffected;
                }
            });
        }

        public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        /// <summary>
        /// behavior is ignored, so CloseConnection, SingleRow and other flags have no effect,
        /// unlike in the real command.
        /// </summary>
        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            return Run(c =>
            {
                using (NpgsqlDataReader r = c.ExecuteReader())
                    return new OleDbDataReader(r);
            });
        }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }

        public override object ExecuteScalar()
        {
            using (OleDbDataReader r = ExecuteReader())
                return r.Read() ? r.GetValue(0) : null;
        }
    }
}
