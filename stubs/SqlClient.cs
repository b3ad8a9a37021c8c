// Stand-in for SQL Server and its client (System.Data.SqlClient): only the members that DB.cs calls, handing the work to the
// PostgreSQL server on this machine through Npgsql. Data Source (host or host,port), Initial Catalog, User ID and Password
// name the server, database, role and password; stubs/setup-postgres.sh makes them.
using System.Data.Common;
using Npgsql;
using Stubs;

namespace System.Data.SqlClient
{
    public class SqlConnection : StubConnection
    {
        public string ConnectionString;

        public void Open()
        {
            try
            {
                jSettings.ConnectionString = ConnectionString;
                string[] lServer = Setting("Data Source").Split(',');
                NpgsqlConnectionStringBuilder jPg = new NpgsqlConnectionStringBuilder();
                jPg.Host = lServer[0];
                // Without ",port", Npgsql's default port is used here, not SQL Server's 1433.
                if (lServer.Length > 1) jPg.Port = int.Parse(lServer[1]);
                jPg.Database = Setting("Initial Catalog");
                jPg.Username = Setting("User ID");
                jPg.Password = Setting("Password");
                jEngine = new NpgsqlConnection(jPg.ToString());
                jEngine.Open();
            }
            catch (Exception e)
            {
                throw new SqlException(e.Message);
            }
        }
    }
    public class SqlCommand : StubCommand
    {
        public SqlCommand(string lSQL, SqlConnection lConn) : base(lSQL, lConn)
        {
        }
        public SqlDataReader ExecuteReader()
        {
            return Run(c => new SqlDataReader(c.ExecuteReader()));
        }
        protected override Exception Fail(string lMessage)
        {
            return new SqlException(lMessage);
        }
    }
    public class SqlDataReader : StubReader
    {
        public SqlDataReader(DbDataReader dr) : base(dr)
        {
        }
    }
    public class SqlException : Exception
    {
        public SqlException(string lMessage) : base(lMessage)
        {
        }
    }
}
