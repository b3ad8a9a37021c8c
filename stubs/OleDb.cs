// Stand-in for the Microsoft ACE OLEDB provider (System.Data.OleDb with Microsoft.ACE.OLEDB.12.0), which exists only on Windows:
// only the members that DB.cs calls, handing the work to SQLite through Mono.Data.Sqlite. A database is a SQLite file (an empty
// file is an empty database); a protected one keeps its password in its table MSysPassword (pwd). Jet SQL's #dates#,
// COUNTER (AutoNumber) and MEMO columns and ? parameters are turned into SQLite's.
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Stubs;

namespace System.Data.OleDb
{
    public class OleDbConnection : StubConnection
    {
        public OleDbConnection(string lConnString)
        {
            jSettings.ConnectionString = lConnString;
        }
        public void Open()
        {
            string lFile = Setting("Data Source");
            if (!File.Exists(lFile)) throw new OleDbException("Could not find file '" + Path.GetFullPath(lFile) + "'.");
            string lPwd = "";
            try
            {
                jEngine = new SqliteConnection("Data Source=" + lFile);
                jEngine.Open();
                SqliteCommand jCmd = new SqliteCommand("Select count(*) from sqlite_master where name = 'MSysPassword'", (SqliteConnection)jEngine);
                if ((long)jCmd.ExecuteScalar() > 0)
                {
                    jCmd.CommandText = "Select pwd from MSysPassword";
                    lPwd = Convert.ToString(jCmd.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                Close();
                throw new OleDbException(e.Message);
            }
            if (lPwd != Setting("Jet OLEDB:Database Password"))
            {
                Close();
                throw new OleDbException("Not a valid password.");
            }
        }
    }
    public class OleDbCommand : StubCommand
    {
        public OleDbCommand(string lSQL, OleDbConnection lConn) : base(lSQL, lConn)
        {
        }
        public OleDbDataReader ExecuteReader()
        {
            return Run(c => new OleDbDataReader(c.ExecuteReader()));
        }
        protected override Exception Fail(string lMessage)
        {
            return new OleDbException(lMessage);
        }
        protected override string Translate(string lSQL)
        {
            // only outside quoted text: the even pieces between inverted commas
            int iParam = 0;
            string[] lParts = lSQL.Split('\'');
            for (int i = 0; i < lParts.Length; i += 2)
            {
                // A #date# is read here in the current culture, while Jet reads it month first.
                lParts[i] = Regex.Replace(lParts[i], "#([^#]*)#", m => "'" + DateTime.Parse(m.Groups[1].Value).ToString("yyyy-MM-dd HH:mm:ss") + "'");
                lParts[i] = Regex.Replace(lParts[i], @"\bCOUNTER\b", "INTEGER PRIMARY KEY AUTOINCREMENT", RegexOptions.IgnoreCase);
                lParts[i] = Regex.Replace(lParts[i], @"\bMEMO\b", "TEXT", RegexOptions.IgnoreCase);
                lParts[i] = Regex.Replace(lParts[i], @"\?", m => "@p" + iParam++);
            }
            return string.Join("'", lParts);
        }
    }
    public class OleDbDataReader : StubReader
    {
        public OleDbDataReader(DbDataReader dr) : base(dr)
        {
        }
    }
    public class OleDbException : Exception
    {
        public OleDbException(string lMessage) : base(lMessage)
        {
        }
    }
}
