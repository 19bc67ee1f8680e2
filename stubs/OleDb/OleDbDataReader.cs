// Stand-in for the OLE DB provider's data reader (System.Data.OleDb, which Mono does not
// implement). It holds the rows of one PostgreSQL result set, read whole when the command ran,
// so the connection is free for other commands while the reader is open. GetBytes with a null
// buffer returns the length of the value, as the OLE DB reader does. Compiled as source into
// the runtime's assembly.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Npgsql;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        private readonly string[] m_names;
        private readonly Type[] m_types;
        private readonly string[] m_typeNames;
        private readonly List<object[]> m_rows = new List<object[]>();
        private readonly int m_recordsAffected;
        private int m_row = -1;
        private bool m_closed;

        internal OleDbDataReader(NpgsqlDataReader r)
        {
            int n = r.FieldCount;
            m_names = new string[n];
            m_types = new Type[n];
            m_typeNames = new string[n];
            for (int i = 0; i < n; i++)
            {
                m_names[i] = r.GetName(i);
                m_types[i] = r.GetFieldType(i);
                m_typeNames[i] = r.GetDataTypeName(i);
            }
            while (r.Read())
            {
                object[] row = new object[n];
                r.GetValues(row);
                m_rows.Add(row);
            }
            m_recordsAffected = r.RecordsAffected;
        }

        private object Cell(int i)
        {
            if (m_closed || m_row < 0 || m_row >= m_rows.Count)
                throw new InvalidOperationException("No data exists for the row/column.");
            return m_rows[m_row][i];
        }

        public override bool Read()
        {
            if (m_closed)
                throw new InvalidOperationException("The reader is closed.");
            if (m_row < m_rows.Count) m_row++;
            return m_row < m_rows.Count;
        }
        public override void Close() { m_closed = true; }
        protected override void Dispose(bool disposing) { m_closed = true; base.Dispose(disposing); }
        /// <summary>
        /// Only the first result set is kept, so this always returns false and ends the current
        /// rows, where the real reader moves on to the next result.
        /// </summary>
        public override bool NextResult() { m_row = m_rows.Count; return false; }
        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return m_names.Length; } }
        public override bool HasRows { get { return m_rows.Count > 0; } }
        public override bool IsClosed { get { return m_closed; } }
        public override int RecordsAffected { get { return m_recordsAffected; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override string GetName(int ordinal) { return m_names[ordinal]; }
        public override int GetOrdinal(string name)
        {
            int i = Array.FindIndex(m_names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new IndexOutOfRangeException(name);
            return i;
        }
        public override Type GetFieldType(int ordinal) { return m_types[ordinal]; }
        public override string GetDataTypeName(int ordinal) { return m_typeNames[ordinal]; }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override object GetValue(int ordinal) { return Cell(ordinal); }
        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = Cell(i);
            return n;
        }
        public override bool IsDBNull(int ordinal) { return Cell(ordinal) is DBNull; }
        public override bool GetBoolean(int ordinal) { return (bool)Cell(ordinal); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(Cell(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(Cell(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return (DateTime)Cell(ordinal); }
        public TimeSpan GetTimeSpan(int ordinal) { return (TimeSpan)Cell(ordinal); }
        public override decimal GetDecimal(int ordinal) { return (decimal)Cell(ordinal); }
        public override double GetDouble(int ordinal) { return (double)Cell(ordinal); }
        public override float GetFloat(int ordinal) { return (float)Cell(ordinal); }
        public override Guid GetGuid(int ordinal) { return (Guid)Cell(ordinal); }
        public override short GetInt16(int ordinal) { return (short)Cell(ordinal); }
        public override int GetInt32(int ordinal) { return (int)Cell(ordinal); }
        public override long GetInt64(int ordinal) { return (long)Cell(ordinal); }
        public override string GetString(int ordinal) { return (string)Cell(ordinal); }

        // With a null buffer the length of the value; else copies up to length bytes from
        // dataOffset and returns how many were copied.
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            byte[] data = (byte[])Cell(ordinal);
            if (buffer == null)
                return data.Length;
            int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, n);
            return n;
        }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string data = GetString(ordinal);
            if (buffer == null)
                return data.Length;
            int n = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            data.CopyTo((int)dataOffset, buffer, bufferOffset, n);
            return n;
        }
    }
}
