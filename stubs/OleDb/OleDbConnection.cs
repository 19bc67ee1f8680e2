// Stand-in for the OLE DB provider's connection, connection string builder and transaction
// (System.Data.OleDb, which Mono does not implement). The connection reads the UDL file that
// "File Name" names (UTF-16 with BOM or plain text), takes Data Source / Initial Catalog /
// User ID / Password from its init string (keys of the connection string itself win) and opens
// a PostgreSQL connection through Npgsql. Compiled as source into the runtime's assembly.
using System.Data;
using System.Data.Common;
using System.IO;
using Npgsql;

namespace System.Data.OleDb
{
    public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string FileName
        {
            get { object v; return TryGetValue("File Name", out v) ? (string)v : ""; }
            set { this["File Name"] = value; }
        }
    }

    public sealed class OleDbConnection : DbConnection
    {
        private string m_connectionString = "";
        internal NpgsqlConnection Pg;
        internal NpgsqlTransaction Tx; // the open transaction, if any

        public override string ConnectionString
        {
            get { return m_connectionString; }
            set { m_connectionString = value ?? ""; }
        }
        public override string Database { get { return Pg != null ? Pg.Database : ""; } }
        public override string DataSource { get { return Pg != null ? Pg.Host : ""; } }
        /// <summary>
        /// While the connection is closed, Pg is null and this throws NullReferenceException, where
        /// the real connection throws InvalidOperationException.
        /// </summary>
        public override string ServerVersion { get { return Pg.ServerVersion; } }
        public override ConnectionState State
        {
            get { return Pg != null && Pg.State == ConnectionState.Open ? ConnectionState.Open : ConnectionState.Closed; }
        }

        /// <summary>
        /// The real connection throws InvalidOperationException when it is already open and
        /// ArgumentException when no Provider is given; this one checks neither, and only the four
        /// keys read below reach PostgreSQL.
        /// </summary>
        public override void Open()
        {
            DbConnectionStringBuilder given = new DbConnectionStringBuilder();
            given.ConnectionString = m_connectionString;
            DbConnectionStringBuilder init = new DbConnectionStringBuilder();
            object file;
            if (given.TryGetValue("File Name", out file))
            {
                string text;
                try { text = File.ReadAllText((string)file); }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    throw new OleDbException("Cannot read the data link file " + file + ": " + e.Message, "08001");
                }
                foreach (string line in text.Split('\r', '\n'))
                {
                    string l = line.Trim();
                    if (l.Length > 0 && l[0] != ';' && l[0] != '[')
                        init.ConnectionString = l;
                }
            }
            foreach (string key in given.Keys)
                if (!key.Equals("File Name", StringComparison.OrdinalIgnoreCase))
                    init[key] = given[key];

            NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
            object v;
            if (init.TryGetValue("Data Source", out v)) pg.Host = (string)v;
            if (init.TryGetValue("Initial Catalog", out v)) pg.Database = (string)v;
            if (init.TryGetValue("User ID", out v)) pg.Username = (string)v;
            if (init.TryGetValue("Password", out v)) pg.Password = (string)v;
            NpgsqlConnection c = new NpgsqlConnection(pg.ConnectionString);
            try { c.Open(); }
            catch (NpgsqlException e)
            {
                c.Dispose();
                throw new OleDbException(e, "08001");
            }
            Pg = c;
        }

        public override void Close()
        {
            if (Pg != null) { Pg.Dispose(); Pg = null; Tx = null; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public new OleDbCommand CreateCommand() { return new OleDbCommand(null, this, null); }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // On a closed connection Pg is null, so this throws NullReferenceException rather than
            // the real provider's InvalidOperationException.
            try { Tx = Pg.BeginTransaction(isolationLevel); }
            catch (NpgsqlException e) { throw new OleDbException(e, null); }
            return new OleDbTransaction(this, Tx);
        }

        public override void ChangeDatabase(string databaseName) { Pg.ChangeDatabase(databaseName); }
    }

    public sealed class OleDbTransaction : DbTransaction
    {
        private readonly OleDbConnection m_connection;
        private readonly NpgsqlTransaction m_pg;

        internal OleDbTransaction(OleDbConnection connection, NpgsqlTransaction pg)
        {
            m_connection = connection;
            m_pg = pg;
        }
        protected override DbConnection DbConnection { get { return m_connection; } }
        private void Done() { if (m_connection.Tx == m_pg) m_connection.Tx = null; }
        public override IsolationLevel IsolationLevel { get { return m_pg.IsolationLevel; } }
        public override void Commit()
        {
            Done();
            try { m_pg.Commit(); }
            catch (NpgsqlException e) { throw new OleDbException(e, null); }
        }
        public override void Rollback()
        {
            Done();
            try { m_pg.Rollback(); }
            catch (NpgsqlException e) { throw new OleDbException(e, null); }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Done();
                m_pg.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
