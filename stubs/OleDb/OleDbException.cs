// Stand-in for the OLE DB provider's error types (System.Data.OleDb, which Mono does not
// implement). A PostgreSQL error arrives as one OleDbError carrying the server's SQLSTATE and
// message; PostgreSQL has no numeric error code, so NativeError is 0. Compiled as source into
// the runtime's assembly.
using System.Collections.Generic;
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    public sealed class OleDbError
    {
        internal OleDbError(string message, string sqlState, int nativeError)
        {
            Message = message;
            SQLState = sqlState;
            NativeError = nativeError;
        }
        public string Message { get; private set; }
        public string SQLState { get; private set; }
        public int NativeError { get; private set; }
    }

    public sealed class OleDbErrorCollection
    {
        private readonly List<OleDbError> m_errors = new List<OleDbError>();
        internal OleDbErrorCollection(OleDbError error) { m_errors.Add(error); }
        public OleDbError this[int index] { get { return m_errors[index]; } }
    }

    public sealed class OleDbException : DbException
    {
        private readonly OleDbErrorCollection m_errors;

        internal OleDbException(string message, string sqlState) : base(message)
        {
            m_errors = new OleDbErrorCollection(new OleDbError(message, sqlState, 0));
        }

        // defaultState stands in where the error did not come from the server (e.g. no route to it).
        internal OleDbException(NpgsqlException e, string defaultState) : base(e.Message, e)
        {
            PostgresException pe = e as PostgresException;
            string message = pe != null ? pe.MessageText : e.Message;
            string state = (pe != null ? pe.SqlState : null) ?? defaultState ?? "HY000";
            m_errors = new OleDbErrorCollection(new OleDbError(message, state, 0));
        }

        public OleDbErrorCollection Errors { get { return m_errors; } }
    }
}
