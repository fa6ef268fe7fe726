// Stand-in for Oracle's ODP.NET client (Oracle.ManagedDataAccess.Client), with only the members that
// PLCCWebAPI calls. The bank's Oracle servers can't be had, so every call is handed on to MariaDB
// through MySqlConnector: Oracle's ":name" binds become "@name", a RefCursor OUT parameter is not sent
// (the procedure returns each cursor as a result set, in parameter order), and the other OUT values
// are copied back into the Oracle parameters, DBNull when null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Int32, Int64, RefCursor, Varchar2 }

    public class OracleConnection : IDisposable
    {
        internal readonly MySqlConnection Inner;

        public OracleConnection(string connectionString) { Inner = new MySqlConnection(connectionString); }

        public void Open() { Inner.Open(); }

        public void Close() { Inner.Close(); }

        public void Dispose() { Inner.Dispose(); }

        public OracleCommand CreateCommand() { return new OracleCommand(null, this); }
    }

    public class OracleParameter
    {
        public OracleParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }

        public OracleParameter(string parameterName, OracleDbType oracleDbType) { ParameterName = parameterName; OracleDbType = oracleDbType; }

        public string ParameterName { get; set; }
        /// <summary>
        /// The type defaults to Varchar2 in this stub even when only a value is given, whereas
        /// ODP.NET infers the type from the value.
        /// </summary>
        public OracleDbType OracleDbType { get; set; } = OracleDbType.Varchar2;
        public ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public object Value { get; set; }
        /// <summary>
        /// Size is kept here but never passed on to MySqlConnector, whereas in ODP.NET it sets how
        /// large an output or string value may be.
        /// </summary>
        public int Size { get; set; }
    }

    public class OracleParameterCollection : IEnumerable<OracleParameter>
    {
        private readonly List<OracleParameter> parameters = new List<OracleParameter>();

        public int Count { get { return parameters.Count; } }

        public OracleParameter this[int index] { get { return parameters[index]; } }

        public OracleParameter this[string parameterName]
        {
            get { return parameters.First(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
        }

        public OracleParameter Add(OracleParameter parameter)
        {
            parameters.Add(parameter);
            return parameter;
        }

        public IEnumerator<OracleParameter> GetEnumerator() { return parameters.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return parameters.GetEnumerator(); }
    }

    public class OracleCommand : IDisposable
    {
        public OracleCommand(string commandText, OracleConnection connection) { CommandText = commandText; Connection = connection; }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OracleConnection Connection { get; set; }
        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        internal MySqlCommand ToMySql()
        {
            // This stub always binds by name, so a command whose parameters are added out of order
            // still works here. ODP.NET binds by position unless BindByName is set, so the same
            // command would fail or mix up values there.
            string text = CommandType == CommandType.Text ? Regex.Replace(CommandText, @"(?<![:\w]):(\w+)", "@$1") : CommandText;
            MySqlCommand cmd = new MySqlCommand(text, Connection.Inner) { CommandType = CommandType };
            foreach (OracleParameter p in Parameters.Where(p => p.OracleDbType != OracleDbType.RefCursor))
                cmd.Parameters.Add(new MySqlParameter(p.ParameterName, p.Value ?? DBNull.Value) { Direction = p.Direction });
            return cmd;
        }

        internal void CopyBack(MySqlCommand cmd)
        {
            foreach (MySqlParameter m in cmd.Parameters)
                if (m.Direction != ParameterDirection.Input)
                    Parameters[m.ParameterName].Value = m.Value ?? DBNull.Value;
        }

        public int ExecuteNonQuery()
        {
            using (MySqlCommand cmd = ToMySql())
            {
                int rows = cmd.ExecuteNonQuery();
                CopyBack(cmd);
                return rows;
            }
        }

        public OracleDataReader ExecuteReader() { return new OracleDataReader(ToMySql().ExecuteReader()); }

        /// <summary>
        /// Dispose does nothing in this stub, whereas ODP.NET's OracleCommand frees its resources
        /// here.
        /// </summary>
        public void Dispose() { }
    }

    public class OracleDataAdapter : IDisposable
    {
        private readonly OracleCommand selectCommand;

        public OracleDataAdapter(OracleCommand selectCommand) { this.selectCommand = selectCommand; }

        public int Fill(DataSet dataSet) { return Fill(adapter => adapter.Fill(dataSet)); }

        public int Fill(DataTable dataTable) { return Fill(adapter => adapter.Fill(dataTable)); }

        private int Fill(Func<MySqlDataAdapter, int> fill)
        {
            using (MySqlCommand cmd = selectCommand.ToMySql())
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(cmd))
            {
                int rows = fill(adapter);
                selectCommand.CopyBack(cmd);
                return rows;
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike the adapter Dispose in ODP.NET.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>Reads MariaDB's rows through the reader that the command opened.</summary>
    public class OracleDataReader : DbDataReader
    {
        private readonly DbDataReader inner;

        internal OracleDataReader(DbDataReader inner) { this.inner = inner; }

        public override int Depth { get { return inner.Depth; } }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override object this[int ordinal] { get { return inner[ordinal]; } }
        public override object this[string name] { get { return inner[name]; } }
        public override void Close() { inner.Close(); }
        public override DataTable GetSchemaTable() { return inner.GetSchemaTable(); }
        public override bool GetBoolean(int ordinal) { return inner.GetBoolean(ordinal); }
        public override byte GetByte(int ordinal) { return inner.GetByte(ordinal); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return inner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override char GetChar(int ordinal) { return inner.GetChar(ordinal); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return inner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
        public override string GetDataTypeName(int ordinal) { return inner.GetDataTypeName(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return inner.GetDateTime(ordinal); }
        public override decimal GetDecimal(int ordinal) { return inner.GetDecimal(ordinal); }
        public override double GetDouble(int ordinal) { return inner.GetDouble(ordinal); }
        public override IEnumerator GetEnumerator() { return inner.GetEnumerator(); }
        public override Type GetFieldType(int ordinal) { return inner.GetFieldType(ordinal); }
        public override float GetFloat(int ordinal) { return inner.GetFloat(ordinal); }
        public override Guid GetGuid(int ordinal) { return inner.GetGuid(ordinal); }
        public override short GetInt16(int ordinal) { return inner.GetInt16(ordinal); }
        public override int GetInt32(int ordinal) { return inner.GetInt32(ordinal); }
        public override long GetInt64(int ordinal) { return inner.GetInt64(ordinal); }
        public override string GetName(int ordinal) { return inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return inner.GetOrdinal(name); }
        public override string GetString(int ordinal) { return inner.GetString(ordinal); }
        public override object GetValue(int ordinal) { return inner.GetValue(ordinal); }
        public override int GetValues(object[] values) { return inner.GetValues(values); }
        public override bool IsDBNull(int ordinal) { return inner.IsDBNull(ordinal); }
        public override bool NextResult() { return inner.NextResult(); }
        public override bool Read() { return inner.Read(); }
    }
}
