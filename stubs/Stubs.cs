// Shared core of the stand-ins in stubs/ (OleDb.cs for the ACE OLEDB provider, SqlClient.cs for SQL Server):
// a command runs on a real engine's connection, and its reader is read whole, so several readers stay open on one connection.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

namespace Stubs
{
    public class StubConnection
    {
        public DbConnection jEngine;
        protected DbConnectionStringBuilder jSettings = new DbConnectionStringBuilder();

        protected string Setting(string lKey)
        {
            object lValue;
            return jSettings.TryGetValue(lKey, out lValue) ? lValue.ToString() : "";
        }
        public void Close()
        {
            if (jEngine != null) jEngine.Close();
        }
    }
    public class StubParameters
    {
        public List<string> jNames = new List<string>();
        public List<object> jValues = new List<object>();

        public void AddWithValue(string lName, object lValue)
        {
            jNames.Add(lName);
            jValues.Add(lValue);
        }
    }
    public abstract class StubCommand
    {
        public string CommandText;
        public StubParameters Parameters = new StubParameters();
        private StubConnection jConn;

        protected StubCommand(string lSQL, StubConnection lConn)
        {
            CommandText = lSQL;
            jConn = lConn;
        }
        protected virtual string Translate(string lSQL)
        {
            return lSQL;
        }
        protected abstract Exception Fail(string lMessage);
        protected T Run<T>(Func<DbCommand, T> lWork)
        {
            try
            {
                using (DbCommand jCmd = jConn.jEngine.CreateCommand())
                {
                    jCmd.CommandText = Translate(CommandText);
                    for (int i = 0; i < Parameters.jNames.Count; i++)
                    {
                        DbParameter jParam = jCmd.CreateParameter();
                        // ? (OLE DB) binds by position, @name (SqlClient) by name
                        jParam.ParameterName = Parameters.jNames[i] == "?" ? "@p" + i : Parameters.jNames[i];
                        jParam.Value = Parameters.jValues[i];
                        jCmd.Parameters.Add(jParam);
                    }
                    return lWork(jCmd);
                }
            }
            catch (Exception e)
            {
                // Every failure becomes the provider's exception type, keeping only the message.
                throw Fail(e.Message);
            }
        }
        public int ExecuteNonQuery()
        {
            return Run(c => c.ExecuteNonQuery());
        }
    }
    public class StubReader : IDisposable
    {
        private List<object[]> jRows = new List<object[]>();
        private string[] jNames;
        private int[] jSizes;
        private int jRow = -1;

        /// <summary>
        /// Reads every row at once and closes the engine's reader, which is why Close and Dispose
        /// below do nothing; a real data reader streams rows and holds its connection until closed.
        /// </summary>
        public StubReader(DbDataReader dr)
        {
            jNames = new string[dr.FieldCount];
            jSizes = new int[dr.FieldCount];
            for (int i = 0; i < jNames.Length; i++)
            {
                jNames[i] = dr.GetName(i);
                Match lSize = Regex.Match(dr.GetDataTypeName(i) ?? "", @"\((\d+)\)");
                jSizes[i] = lSize.Success ? int.Parse(lSize.Groups[1].Value) : -1;
            }
            while (dr.Read())
            {
                object[] lRow = new object[jNames.Length];
                dr.GetValues(lRow);
                jRows.Add(lRow);
            }
            dr.Close();
        }
        public bool Read()
        {
            jRow++;
            return jRow < jRows.Count;
        }
        public object this[string lName]
        {
            get
            {
                for (int i = 0; i < jNames.Length; i++)
                    if (string.Equals(jNames[i], lName, StringComparison.OrdinalIgnoreCase)) return jRows[jRow][i];
                throw new IndexOutOfRangeException(lName);
            }
        }
        /// <summary>
        /// Gives only ColumnName and ColumnSize, with -1 where the engine's type name holds no size
        /// in brackets; the real GetSchemaTable gives many more schema columns.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            DataTable jTable = new DataTable();
            jTable.Columns.Add("ColumnName");
            jTable.Columns.Add("ColumnSize", typeof(int));
            for (int i = 0; i < jNames.Length; i++) jTable.Rows.Add(jNames[i], jSizes[i]);
            return jTable;
        }
        public void Close()
        {
        }
        public void Dispose()
        {
        }
    }
}
