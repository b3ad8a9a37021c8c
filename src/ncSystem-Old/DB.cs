/*
 * Wraps an Access database opened through the ACE OLE DB provider and a SQL Server database, each
 * held in one static connection that every query, insert and schema check in this class uses. A
 * DBConn or DBConnSQL call must succeed before any other method that touches those connections.
 * The logging methods build INSERT statements and pass them to the private parameter helpers,
 * which return an empty string on success or the exception message. The SQL Server log methods
 * choose each new ID as the table's highest ID plus one. itemData is the row type the
 * ListBox-based log methods cast each list entry to.
 */
using System;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Security.Cryptography;

namespace ncSystem
{
    /// <summary>
    /// General-purpose holder put into ListBox items; as the log methods below use it, _item is the
    /// name or recipient, _itemData the linked record ID, _itemString the cell number or subject,
    /// _itemString2 the message and _itemString3 the attachments.
    /// </summary>
    public class itemData
    {
        #region Instance Variables

        public string _item;
        public int _itemData;
        public int _itemData2;
        public string _itemString;
        public string _itemString2;
        public string _itemString3;
        public string _itemString4;
        public string _itemString5;

        #endregion

        #region Constructors

        public itemData(string item, int itemdata)
        {
            _item = item;
            _itemData = itemdata;
        }

        public itemData(string item, int itemdata, string itemstring)
        {
            _item = item;
            _itemData = itemdata;
            _itemString = itemstring;
        }

        public itemData(string item, int itemdata, string itemstring, string itemstring2)
        {
            _item = item;
            _itemData = itemdata;
            _itemString = itemstring;
            _itemString2 = itemstring2;
        }

        public itemData(string item, int itemdata, string itemstring, string itemstring2, int itemdata2)
        {
            _item = item;
            _itemData = itemdata;
            _itemData2 = itemdata2;
            _itemString = itemstring;
            _itemString2 = itemstring2;
        }

        public itemData(string item, int itemdata, string itemstring, string itemstring2, int itemdata2, string itemstring3)
        {
            _item = item;
            _itemData = itemdata;
            _itemData2 = itemdata2;
            _itemString = itemstring;
            _itemString2 = itemstring2;
            _itemString3 = itemstring3;
        }

        public itemData(string item, int itemdata, string itemstring, string itemstring2, int itemdata2, string itemstring3, string itemstring4)
        {
            _item = item;
            _itemData = itemdata;
            _itemData2 = itemdata2;
            _itemString = itemstring;
            _itemString2 = itemstring2;
            _itemString3 = itemstring3;
            _itemString4 = itemstring4;
        }

        public itemData(string item, int itemdata, string itemstring, string itemstring2, int itemdata2, string itemstring3, string itemstring4, string itemstring5)
        {
            _item = item;
            _itemData = itemdata;
            _itemData2 = itemdata2;
            _itemString = itemstring;
            _itemString2 = itemstring2;
            _itemString3 = itemstring3;
            _itemString4 = itemstring4;
            _itemString5 = itemstring5;
        }

        /// <summary>
        /// A ListBox shows an item by calling ToString, so only _item is displayed; the other
        /// fields ride along unseen.
        /// </summary>
        public override string ToString()
        {
            return _item;
        }
        #endregion
    }
    public class DB
    {
        /// <summary>
        /// Shown by showCounters together with dbCounter.
        /// </summary>
        static private int dbResetCounter = 0;
        static private int dbCounter = 0;
        /// <summary>
        /// Counts DBView calls since start-up; DBView also copies the count into Gen.mystats[20].
        /// </summary>
        static private int iDBV = 0;
        /// <summary>
        /// Shared Access connection used by every OleDb helper here; it is null until DBConn
        /// succeeds, and DBConn replaces it.
        /// </summary>
        static private OleDbConnection j_conn;

        //SQL Stuff
        static public SqlConnection connSQL = new SqlConnection();

        #region Methods
        #region dbase stuff
        /// <summary>
        /// Copies the database file to lBackupFolder + lRef + "_yyyyMMdd_HHmm.accdb", overwriting a
        /// backup made in the same minute. The folder is joined by plain concatenation, so it must
        /// end with a path separator. Returns "" on success, otherwise a message.
        /// </summary>
        static public string DB_Backup(string dbName, string lBackupFolder, string lRef)
        {
            string jresult = "";
            try
            {
                string bRef = lBackupFolder + lRef + "_" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".accdb";
                if (File.Exists(bRef)) File.Delete(bRef);
                File.Copy(dbName, bRef);
                // File.Copy throws on failure, so this check only covers a copy that returned
                // without error yet left no file.
                if (!File.Exists(bRef)) jresult = "Did not create a backup file?";
            }
            catch (Exception e)
            {
                jresult = e.Message;
            }
            return jresult;
        }
        /// <summary>
        /// Builds a random password from the character set and repeats until no families row has
        /// the same fPwd, so the result is unique in that table when returned. A length of 0 yields
        /// "" after one lookup.
        /// </summary>
        static public string CreatePassword(int length)
        {
            string chars = "0123456789" + "abcdefghijklmnopqrstuvwx" + "ABCDEFGHIJKLMNOPQRSTUVWXYZ" + "!@#$%&*<>";
            // Here clength is 69 (10 digits, 24 lower-case, 26 upper-case, 9 symbols); secureIndex
            // returns indexes 0..68.
            int clength = chars.Length;
            RandomNumberGenerator rnd = RandomNumberGenerator.Create();
            int iNum;
            string res = "";
            string SQL;
            bool isUnique = false;
            while (!isUnique)
            {
                res = "";
                while (res.Length < length)
                {
                    iNum = secureIndex(rnd, clength);
                    res += chars[iNum].ToString();
                }
                SQL = "Select * from families where fPwd = '" + res + "'";
                OleDbDataReader j_dr = DBView(SQL);
                if (!j_dr.Read()) isUnique = true;
            }
            return res;
        }
        /// <summary>
        /// Returns an unbiased index in 0..max-1 from a cryptographic generator by rejection
        /// sampling. For max 69, uint.MaxValue % 69 is 57, so limit is 4294967238 = 69 × 62245902;
        /// draws at or above limit are discarded, leaving every remainder equally likely.
        /// </summary>
        static private int secureIndex(RandomNumberGenerator rnd, int max)
        {
            byte[] buf = new byte[4];
            uint limit = uint.MaxValue - (uint.MaxValue % (uint)max);
            uint val;
            do
            {
                rnd.GetBytes(buf);
                val = BitConverter.ToUInt32(buf, 0);
            } while (val >= limit);
            return (int)(val % (uint)max);
        }
        /// <summary>
        /// Writes one SMS_Logs row per itemData in the list, all stamped with the same time taken
        /// before the loop. A failing row sets the result to false but the loop continues, so true
        /// means every row was inserted.
        /// </summary>
        static public bool addSMSLog(ListBox lB)
        {
            bool jresult = true;
            string lAccounts;
            string lCell;
            DateTime ldate = System.DateTime.Now;
            string lmsg;
            int lLID;
            for (int i = 0; i < lB.Items.Count; i++)
            {
                lAccounts = ((itemData)lB.Items[i])._item;
                // Name is cut to 30 characters and the cell number to 10 after spaces are removed,
                // e.g. "082 555 1234 5" becomes "0825551234".
                if (lAccounts.Length > 30) lAccounts = lAccounts.Substring(0, 30);
                lCell = ((itemData)lB.Items[i])._itemString;
                lCell = lCell.Replace(" ", "");
                if (lCell.Length > 10) lCell = lCell.Substring(0, 10);
                lmsg = Gen.jRepIC(((itemData)lB.Items[i])._itemString2);
                // A "|" in the stored message marks a line break and is turned into a real newline
                // before the insert.
                lmsg = lmsg.Replace("|", Environment.NewLine);
                lLID = ((itemData)lB.Items[i])._itemData; // usually families.ID
                // The ID and date go into the text directly; Access reads #...# as a date literal.
                // The two ? markers are positional, so DBExecParams must get cell then name in
                // that order.
                string dbSQL = "Insert into SMS_Logs (LID, Cell, rName, sDate, Message) Values(" + lLID + ", ?, ?, #" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "#, '" + Gen.jRepIC(lmsg) + "')";
                String l_result = DBExecParams(dbSQL, lCell, lAccounts);
                if (l_result != "") jresult = false;
            }
            return jresult;
        }
        /// <summary>
        /// Single-row form of the list version above; sLID is placed into the statement as raw
        /// text, so it must already be a numeric literal.
        /// </summary>
        static public bool addSMSLog(string sLID, string lCellNo, string lName, string lmsg)
        {
            DateTime ldate = System.DateTime.Now;
            string dbSQL = "Insert into SMS_Logs (LID, Cell, rName, sDate, Message) Values(" + sLID + ", ?, ?, #" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "#, '" + Gen.jRepIC(lmsg) + "')";
            dbSQL = DB.DBExecParams(dbSQL, lCellNo, lName);
            if (dbSQL != "") return false;
            return true;
        }
        /// <summary>
        /// Writes one Email_Logs row per list item, with recipient cut to 200 and a non-null
        /// subject to 150 characters. Any failed row makes the result false while the rest are
        /// still tried.
        /// </summary>
        static public bool addEmailLog(ListBox lB)
        {
            bool jresult = true;
            string lrecipient;
            string lsubject;
            DateTime ldate = System.DateTime.Now;
            string lmsg;
            string lAttachment;
            string SQL;
            int lLID;
            for (int i = 0; i < lB.Items.Count; i++)
            {
                lrecipient = ((itemData)lB.Items[i])._item;
                if (lrecipient.Length > 200) lrecipient = lrecipient.Substring(0, 200);
                lsubject = ((itemData)lB.Items[i])._itemString;
                if (lsubject != null && lsubject.Length > 150) lsubject = lsubject.Substring(0, 150);
                lmsg = ((itemData)lB.Items[i])._itemString2;
                lAttachment = ((itemData)lB.Items[i])._itemString3;
                lLID = ((itemData)lB.Items[i])._itemData;
                SQL = "Insert into Email_Logs (LID, eRecipients, eSubject, eDate, eMessage, eAttachments) Values(" + lLID + ", ?, ?, #" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "#, '" + Gen.jRepIC(lmsg) + "', ?)";
                // lmsg is reused here to hold DBExecParams' result, so "" means the row was
                // written.
                lmsg = DBExecParams(SQL, lrecipient, lsubject, lAttachment);
                if (lmsg != "") jresult = false;
            }
            return jresult;
        }
        static public bool addEmailLog(string sLID, string lrecipient, string lsubject, string lmsg, string lattachments)
        {
            DateTime ldate = System.DateTime.Now;
            string SQL = "Insert into Email_Logs (LID, eRecipients, eSubject, eDate, eMessage, eAttachments) Values(" + sLID + ", ?, ?, #" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "#, '" + Gen.jRepIC(lmsg) + "', ?)";
            SQL = DBExecParams(SQL, lrecipient, lsubject, lattachments);
            if (SQL != "") return false;
            return true;
        }
        /// <summary>
        /// Adds a userlogs row; both detail strings are cut to 250 characters. Account number and
        /// the two amounts are inserted as raw text and must be valid numeric literals; username
        /// and action go through the two positional parameters.
        /// </summary>
        static public bool addUserLog(string sAccno, string sUsername, string sAction, string sAmnt_old, string sAmnt_new, string sDetail_old, string sDetail_new)
        {
            DateTime ldate = System.DateTime.Now;
            if (sDetail_old.Length > 250) sDetail_old = sDetail_old.Substring(0, 250);
            if (sDetail_new.Length > 250) sDetail_new = sDetail_new.Substring(0, 250);
            string SQL = "Insert into userlogs (accno, username, logdate, logaction, amnt_old, amnt_new, detail_old, detail_new) Values(" + sAccno + ", ?, #" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "#, ?, " + sAmnt_old + ", " + sAmnt_new + ", '" + Gen.jRepIC(sDetail_old) + "', '" + Gen.jRepIC(sDetail_new) + "')";
            SQL = DBExecParams(SQL, sUsername, sAction);
            if (SQL != "") return false;
            return true;
        }
        /// <summary>
        /// Runs lSQL and returns true when any result column's schema size equals lSize, e.g. a
        /// text column declared with 50 characters against lSize 50.
        /// </summary>
        static public bool DBFieldOK(string lSQL, int lSize)
        {
            String lName;
            bool lresult = false;
            OleDbCommand j_cmd2 = new OleDbCommand(lSQL, j_conn);
            OleDbDataReader j_dr = j_cmd2.ExecuteReader();
            DataTable jDataTable = j_dr.GetSchemaTable();
            foreach (DataRow jDataRow in jDataTable.Rows)
            {
                // Only the COLUMNSIZE entry of each schema row is used; other schema columns are
                // skipped.
                foreach (DataColumn jDataCol in jDataTable.Columns)
                {
                    lName = jDataCol.ColumnName.ToUpper();
                    if (lName == "COLUMNSIZE")
                    {
                        int tSize = Gen.StrInt(jDataRow[jDataCol].ToString());
                        if (tSize == lSize) lresult = true;
                    }
                }
            }
            return lresult;
        }
        /// <summary>
        /// Returns the schema size of the selected field, or -1 when the query yields no columns.
        /// If lField names several columns, the last one's size wins because each match overwrites
        /// lSize.
        /// </summary>
        static public int DBFieldLength(string lField, string lTable)
        {
            string lName;
            string SQL = "select " + lField + " from " + lTable;
            int lSize = -1;
            OleDbCommand j_cmd2 = new OleDbCommand(SQL, j_conn);
            OleDbDataReader j_dr = j_cmd2.ExecuteReader();
            DataTable jDataTable = j_dr.GetSchemaTable();
            foreach (DataRow jDataRow in jDataTable.Rows)
            {
                foreach (DataColumn jDataCol in jDataTable.Columns)
                {
                    lName = jDataCol.ColumnName.ToUpper();
                    if (lName == "COLUMNSIZE")
                    {
                        lSize = Gen.StrInt(jDataRow[jDataCol].ToString());
                    }
                }
            }
            jDataTable = null;
            j_dr.Close();
            j_dr = null;
            j_cmd2 = null;
            return lSize;
        }
        /// <summary>
        /// A table is treated as present when selecting from it throws nothing; any exception,
        /// including a connection problem, reads as false.
        /// </summary>
        static public bool DBTableOK(string lTable)
        {
            bool lresult = false;
            OleDbCommand j_cmd2 = new OleDbCommand("Select * from " + lTable, j_conn);
            try
            {
                OleDbDataReader j_dr = j_cmd2.ExecuteReader();
                lresult = true;
                j_dr.Close();
            }
            catch (Exception)
            {
                lresult = false;
            }
            return lresult;
        }
        /// <summary>
        /// Same test at field level: true when selecting lField from lTable runs, false on any
        /// exception.
        /// </summary>
        static public bool DBFieldOK(string lField, string lTable)
        {
            bool lresult = false;

            OleDbCommand j_cmd2 = new OleDbCommand("Select " + lField + " from " + lTable, j_conn);
            try
            {
                OleDbDataReader j_dr = j_cmd2.ExecuteReader();
                lresult = true;
                j_dr.Close();
                j_dr.Dispose();
            }
            catch
            {
                lresult = false;
            }
            return lresult;
        }
        /// <summary>
        /// Returns an open reader on the shared connection; the caller owns it and is responsible
        /// for closing it. Exceptions from the query are not caught here.
        /// </summary>
        static public OleDbDataReader DBView(string lSQL)
        {
            iDBV++;
            Gen.mystats[20] = iDBV.ToString();

            OleDbDataReader dr;
            OleDbCommand jCmd = new OleDbCommand(lSQL, j_conn);
            dr = jCmd.ExecuteReader();
            return dr;
        }
        /// <summary>
        /// Returns "" on success or the exception message; callers test for "" rather than catching
        /// exceptions.
        /// </summary>
        static public string DBExec(string lSQL)
        {
            try
            {
                OleDbCommand jCmd = new OleDbCommand(lSQL, j_conn);
                jCmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception jex)
            {
                return jex.Message;
            }
        }
        /// <summary>
        /// OLE DB parameters bind by position, so the "?" name is ignored and lValues must follow
        /// the order of ? markers in lSQL. A null value is sent as an empty string instead of
        /// DBNull.
        /// </summary>
        static private string DBExecParams(string lSQL, params string[] lValues)
        {
            try
            {
                OleDbCommand jCmd = new OleDbCommand(lSQL, j_conn);
                foreach (string lValue in lValues) jCmd.Parameters.AddWithValue("?", lValue ?? "");
                jCmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception jex)
            {
                return jex.Message;
            }
        }
        /// <summary>
        /// Opens a separate Access connection and hands it to the caller instead of storing it in
        /// j_conn, so the shared connection is untouched. On failure the error is shown in a
        /// message box and null is returned.
        /// </summary>
        static public OleDbConnection DBConnLocal(string DB)
        {
            OleDbConnection LocalConn;
            String connString;
            String lDB;

            lDB = DB.ToLower();
            connString = "PROVIDER=Microsoft.ACE.OLEDB.12.0;Data Source=" + DB;
            try
            {
                LocalConn = new OleDbConnection(connString);
                LocalConn.Open();
                return LocalConn;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "CANNOT OPEN DATABASE");
                return null;
            }
        }
        static public bool DBConn(string DB)
        {
            String connString;
            String lDB;

            lDB = DB.ToLower();
            // The previous shared connection is closed before being replaced, so readers still
            // open on it stop working.
            if (j_conn != null) j_conn.Close();
            connString = "PROVIDER=Microsoft.ACE.OLEDB.12.0;Data Source=" + DB;
            try
            {
                j_conn = new OleDbConnection(connString);
                j_conn.Open();
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "CANNOT OPEN DATABASE");
                return false;
            }
        }
        static public bool DBConn(string DB, string lStoredPwd)
        {
            String connString;
            String lDB;

            lDB = DB.ToLower();
            // The database password comes from passing the stored value through Gen.Encrypt2Text;
            // the Jet OLEDB:Database Password property carries it to the provider.
            string extraSQL = ";Jet OLEDB:Database Password = " + Gen.Encrypt2Text(lStoredPwd) + ";";
            connString = "PROVIDER=Microsoft.ACE.OLEDB.12.0;Data Source=" + DB + extraSQL;
            try
            {
                j_conn = new OleDbConnection(connString);
                j_conn.Open();
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "CANNOT OPEN DATABASE");
                return false;
            }
        }
        /// <summary>
        /// Creates and opens a new shared SQL Server connection and returns "" on success or the
        /// SqlException message. MultipleActiveResultSets lets several readers be open on connSQL
        /// at once, which the getLastIDSQL and DBViewSQL calls rely on when earlier readers are
        /// still open.
        /// </summary>
        static public string DBConnSQL(string server, string db, string user, string pwd)
        {
            string jresult = "";
            connSQL = new SqlConnection();
            connSQL.ConnectionString = "Data Source=" + server + ";Initial Catalog=" + db + ";User ID=" + user + ";Password=" + pwd + ";MultipleActiveResultSets=True;";
            try
            {
                connSQL.Open();
            }
            catch (SqlException e)
            {
                jresult = e.Message;
            }
            return jresult;
        }
        /// <summary>
        /// Returns an open reader on connSQL that the caller must close; exceptions propagate.
        /// </summary>
        static public SqlDataReader DBViewSQL(string lSQL)
        {
            SqlDataReader dr;
            SqlCommand jCmd = new SqlCommand(lSQL, connSQL);
            dr = jCmd.ExecuteReader();
            return dr;
        }
        static public string DBExecSQL(string lSQL)
        {
            try
            {
                SqlCommand jCmd = new SqlCommand(lSQL, connSQL);
                jCmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception jex)
            {
                return jex.Message;
            }
        }
        static private string DBExecSQLParams(string lSQL, params string[] lValues)
        {
            try
            {
                SqlCommand jCmd = new SqlCommand(lSQL, connSQL);
                for (int i = 0; i < lValues.Length; i++) jCmd.Parameters.AddWithValue("@p" + i.ToString(), lValues[i] ?? "");
                jCmd.ExecuteNonQuery();
                return "";
            }
            catch (Exception jex)
            {
                return jex.Message;
            }
        }
        /// <summary>
        /// Reads IDs in descending order and takes the first, i.e. the highest ID; an empty table
        /// gives 0.
        /// </summary>
        static public int getLastID(string lTable)
        {
            string SQL = "Select ID from " + lTable + " order by ID desc";
            OleDbDataReader jdr = DBView(SQL);
            if (jdr.Read()) return Gen.StrInt(jdr["ID"].ToString());
            return 0;
        }
        static public int getnumberofRecords(string lTable)
        {
            int jret = 0;
            string SQL = "Select count(ID) as jcount from " + lTable;
            OleDbDataReader jdr = DBView(SQL);
            if (jdr.Read()) jret = Gen.StrInt(jdr["jcount"].ToString());

            return jret;
        }
        /// <summary>
        /// lDef is appended after the table name, so it should be a clause such as "where x = 1",
        /// giving "Select count(ID) as jcount from T where x = 1". An empty lDef counts all rows.
        /// </summary>
        static public int getnumberofRecords(string lTable, string lDef)
        {
            int jret = 0;
            string SQL = "Select count(ID) as jcount from " + lTable;
            if (lDef != "") SQL = SQL + " " + lDef;
            OleDbDataReader jdr = DBView(SQL);
            if (jdr.Read()) jret = Gen.StrInt(jdr["jcount"].ToString());

            return jret;
        }
        static public void showCounters()
        {
            MessageBox.Show("Table counter = " + dbCounter.ToString() + Environment.NewLine + "Reset counter = " + dbResetCounter.ToString(), "COUNTERS");
        }
        /// <summary>
        /// Runs the DDL in commandText, then confirms the table exists by selecting lField from
        /// lTable. Returns "SUCCESS", "Not Created" or the OleDb error text; other exception types
        /// are not caught.
        /// </summary>
        static public string createTable(string commandText, string lTable, string lField)
        {
            string jresult = "";
            OleDbCommand command = new OleDbCommand("", j_conn);
            command.CommandText = commandText;
            try
            {
                command.ExecuteNonQuery();
                // Check if this works.
                if (DBFieldOK(lField, lTable))
                {
                    jresult = "SUCCESS";
                }
                else
                {
                    jresult = "Not Created";
                }
            }
            catch (System.Data.OleDb.OleDbException e)
            {
                jresult = e.Message;
            }
            return jresult;
        }
        /// <summary>
        /// SQL Server version of addUserLog. The ID is supplied explicitly as the current highest
        /// ID plus one (last 41 gives 42), and the date is a quoted string instead of an Access
        /// #...# literal.
        /// </summary>
        static public bool addUserLogSQL(string sAccno, string sUsername, string sAction, string sAmnt_old, string sAmnt_new, string sDetail_old, string sDetail_new)
        {
            DateTime ldate = System.DateTime.Now;
            if (sDetail_old.Length > 250) sDetail_old = sDetail_old.Substring(0, 250);
            if (sDetail_new.Length > 250) sDetail_new = sDetail_new.Substring(0, 250);
            int iNewID = DB.getLastIDSQL("userlogs");
            iNewID++;
            string SQL = "Insert into userlogs (id, accno, username, logdate, logaction, amnt_old, amnt_new, detail_old, detail_new) Values(" + iNewID.ToString() + ", " + sAccno + ", @p0, '" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "', @p1, " + sAmnt_old + ", " + sAmnt_new + ", '" + Gen.jRepIC(sDetail_old) + "', '" + Gen.jRepIC(sDetail_new) + "')";
            SQL = DBExecSQLParams(SQL, sUsername, sAction);
            if (SQL != "") return false;
            return true;
        }
        /// <summary>
        /// SQL Server counterpart of getLastID: highest ID or 0 when the table is empty.
        /// </summary>
        static public int getLastIDSQL(string lTable)
        {
            string SQL = "Select ID from " + lTable + " order by ID desc";
            SqlDataReader jdr = DBViewSQL(SQL);
            if (jdr.Read()) return Gen.StrInt(jdr["ID"].ToString());
            return 0;
        }
        static public bool addSMSLogSQL(string sLID, string lCellNo, string lName, string lmsg)
        {
            DateTime ldate = System.DateTime.Now;
            int iNewID = DB.getLastIDSQL("SMS_Logs");
            iNewID++;
            string dbSQL = "Insert into SMS_Logs (ID, LID, Cell, rName, sDate, Message) Values(" + iNewID.ToString() + ", " + sLID + ", @p0, @p1, '" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "', '" + Gen.jRepIC(lmsg) + "')";
            dbSQL = DBExecSQLParams(dbSQL, lCellNo, lName);
            if (dbSQL != "") return false;
            return true;
        }
        /// <summary>
        /// Reads the highest ID once and then numbers rows in sequence: with last ID 100 and three
        /// items they get 101, 102 and 103. A failed row still uses up its number, and the result
        /// is false if any row fails.
        /// </summary>
        static public bool addSMSLogSQL(ListBox lB)
        {
            bool jresult = true;
            string lAccounts;
            string lCell;
            DateTime ldate = System.DateTime.Now;
            string lmsg;
            int lLID;
            int iNewID = DB.getLastIDSQL("SMS_Logs");
            for (int i = 0; i < lB.Items.Count; i++)
            {
                iNewID++;
                lAccounts = ((itemData)lB.Items[i])._item;
                if (lAccounts.Length > 30) lAccounts = lAccounts.Substring(0, 30);
                lCell = ((itemData)lB.Items[i])._itemString;
                lCell = lCell.Replace(" ", "");
                if (lCell.Length > 10) lCell = lCell.Substring(0, 10);
                // Same trimming and "|" to newline conversion as the Access list version, so both
                // back ends store matching messages.
                lmsg = Gen.jRepIC(((itemData)lB.Items[i])._itemString2);
                lmsg = lmsg.Replace("|", Environment.NewLine);
                lLID = ((itemData)lB.Items[i])._itemData; // usually families.ID
                string dbSQL = "Insert into SMS_Logs (ID, LID, Cell, rName, sDate, Message) Values(" + iNewID.ToString() + ", " + lLID + ", @p0, @p1, '" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "', '" + Gen.jRepIC(lmsg) + "')";
                string l_result = DBExecSQLParams(dbSQL, lCell, lAccounts);
                if (l_result != "") jresult = false;
            }
            return jresult;
        }
        static public bool addEmailLogSQL(string sLID, string lrecipient, string lsubject, string lmsg, string lattachments)
        {
            DateTime ldate = System.DateTime.Now;
            int iNewID = DB.getLastIDSQL("Email_Logs");
            iNewID++;
            string SQL = "Insert into Email_Logs (ID, LID, eRecipients, eSubject, eDate, eMessage, eAttachments) Values(" + iNewID.ToString() + ", " + sLID + ", @p0, @p1, '" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "', '" + Gen.jRepIC(lmsg) + "', @p2)";
            SQL = DBExecSQLParams(SQL, lrecipient, lsubject, lattachments);
            if (SQL != "") return false;
            return true;
        }
        /// <summary>
        /// List form of the email log for SQL Server: IDs run on from the highest existing ID, one
        /// per item, with the same 200 and 150 character limits as the Access version.
        /// </summary>
        static public bool addEmailLogSQL(ListBox lB)
        {
            bool jresult = true;
            string lrecipient;
            string lsubject;
            DateTime ldate = System.DateTime.Now;
            string lmsg;
            string lAttachment;
            string SQL;
            int lLID;
            int iNewID = DB.getLastIDSQL("Email_Logs");
            for (int i = 0; i < lB.Items.Count; i++)
            {
                iNewID++;
                lrecipient = ((itemData)lB.Items[i])._item;
                if (lrecipient.Length > 200) lrecipient = lrecipient.Substring(0, 200);
                lsubject = ((itemData)lB.Items[i])._itemString;
                if (lsubject != null && lsubject.Length > 150) lsubject = lsubject.Substring(0, 150);
                lmsg = ((itemData)lB.Items[i])._itemString2;
                lAttachment = ((itemData)lB.Items[i])._itemString3;
                lLID = ((itemData)lB.Items[i])._itemData;
                SQL = "Insert into Email_Logs (ID, LID, eRecipients, eSubject, eDate, eMessage, eAttachments) Values(" + iNewID.ToString() + ", " + lLID + ", @p0, @p1, '" + ldate.ToString("dd MMM yyyy HH:mm:ss") + "', '" + Gen.jRepIC(lmsg) + "', @p2)";
                lmsg = DBExecSQLParams(SQL, lrecipient, lsubject, lAttachment);
                if (lmsg != "") jresult = false;
            }
            return jresult;
        }
        #endregion
        #endregion
    }
}
