/*
 * Runs DB's calls once from the console, first against the Access file named in the first argument
 * and then, given four more arguments, against SQL Server. Each line of a schema file beside the
 * executable is one CREATE TABLE statement, and only a table that is missing is made from it. The
 * same two ListBox items feed both the local and the server SMS logs. Results are printed as they
 * come, and a failed server connection ends the run before any server table is touched.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ncSystem;

namespace ncSystemExample
{
    // Uses DB as the Windows Forms program does: ncSystemExample.exe DBFILE [SERVER CATALOG USER PASSWORD]
    class Program
    {
        static string[] Schema(string lFile)
        {
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lFile));
        }
        static string TableOf(string lDDL, int lWord)
        {
            // Splitting on spaces and '(' with empty pieces dropped turns "CREATE TABLE extra (ID
            // COUNTER)" into CREATE, TABLE, extra, ID, COUNTER, so word 2 is the table and word 3
            // its first column.
            return lDDL.Split(new char[] { ' ', '(' }, StringSplitOptions.RemoveEmptyEntries)[lWord];
        }
        static void Main(string[] args)
        {
            // DBConn shows its own CANNOT OPEN DATABASE box on failure, as the tests check, so the
            // run just stops.
            if (!DB.DBConn(args[0])) return;
            foreach (string lDDL in Schema("schema-access.sql"))
                if (!DB.DBTableOK(TableOf(lDDL, 2))) Console.WriteLine(TableOf(lDDL, 2) + ": " + DB.createTable(lDDL, TableOf(lDDL, 2), TableOf(lDDL, 3)));

            ListBox lB = new ListBox();
            lB.Items.Add(new itemData("Smith family", 1, "082 555 0101", "Meeting on Friday|Bring the forms"));
            lB.Items.Add(new itemData("O'Brien family", 2, "083 555 0202", "Don't forget the fees"));
            Console.WriteLine("SMS logged: " + DB.addSMSLog(lB));
            Console.WriteLine("User action logged: " + DB.addUserLog("1", "admin", "Fees changed", "100", "150", "Fees 100", "Fees 150"));
            Console.WriteLine("Family stored: " + (DB.DBExec("Insert into families (fPwd) Values('" + DB.CreatePassword(8) + "')") == ""));
            foreach (string lTable in new string[] { "families", "SMS_Logs", "Email_Logs", "userlogs" })
                Console.WriteLine(lTable + ": " + DB.getnumberofRecords(lTable) + " records");
            string lFolder = Path.GetDirectoryName(Path.GetFullPath(args[0])) + Path.DirectorySeparatorChar;
            string lResult = DB.DB_Backup(args[0], lFolder, "backup");
            Console.WriteLine("Backup in " + lFolder + ": " + (lResult == "" ? "made" : lResult));

            if (args.Length < 5) return;
            lResult = DB.DBConnSQL(args[1], args[2], args[3], args[4]);
            if (lResult != "")
            {
                Console.WriteLine("SQL Server: " + lResult);
                return;
            }
            // A server table counts as missing when selecting its ID column gives back any error
            // text.
            foreach (string lDDL in Schema("schema-sqlserver.sql"))
                if (DB.DBExecSQL("Select ID from " + TableOf(lDDL, 2)) != "") Console.WriteLine(TableOf(lDDL, 2) + ": " + DB.DBExecSQL(lDDL));
            Console.WriteLine("SQL user action logged: " + DB.addUserLogSQL("1", "admin", "Fees changed", "100", "150", "Fees 100", "Fees 150"));
            Console.WriteLine("SQL SMS logged: " + DB.addSMSLogSQL(lB));
            Console.WriteLine("SQL e-mail logged: " + DB.addEmailLogSQL("1", "smith@example.org", "Fees", "Your fees are due", ""));
            foreach (string lTable in new string[] { "userlogs", "SMS_Logs", "Email_Logs" })
                Console.WriteLine(lTable + " last ID: " + DB.getLastIDSQL(lTable));
        }
    }
}
