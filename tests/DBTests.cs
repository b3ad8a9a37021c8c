using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ncSystem;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ncSystem.Tests
{
    public class DBTests
    {
        static public string[] Schema(string lFile)
        {
            return File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, lFile));
        }
        static public string Word(string lDDL, int lWord)
        {
            return lDDL.Split(new char[] { ' ', '(' }, StringSplitOptions.RemoveEmptyEntries)[lWord];
        }
        // A fresh database made from the schema file: an empty file is an empty database for the stand-in.
        static string NewDB()
        {
            string lFile = Path.GetTempFileName();
            Assert.True(DB.DBConn(lFile));
            // createTable is given each table's name and its first column, and it must answer
            // SUCCESS for every line.
            foreach (string lDDL in Schema("schema-access.sql")) Assert.Equal("SUCCESS", DB.createTable(lDDL, Word(lDDL, 2), Word(lDDL, 3)));
            return lFile;
        }
        // Runs a call and closes each MessageBox that it shows; gives their captions.
        static string Shown(Action lCall)
        {
            string jresult = "";
            Timer jTimer = new Timer();
            jTimer.Interval = 100;
            jTimer.Tick += (s, e) =>
            {
                for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                {
                    jresult += Application.OpenForms[i].Text;
                    Application.OpenForms[i].Close();
                }
            };
            jTimer.Start();
            // The call runs on this thread, so the timer ticks only while the call pumps messages,
            // as a modal box does. Counting down in the tick keeps closing a form from shifting
            // the ones still to visit.
            lCall();
            jTimer.Stop();
            return jresult;
        }

        [Fact]
        public void OpensTheDatabaseAndRefusesAMissingFile()
        {
            string lFile = NewDB();
            // DBConnLocal gives a connection object rather than a flag, and null when the file is
            // missing; both open failures show a box captioned CANNOT OPEN DATABASE.
            Assert.NotNull(DB.DBConnLocal(lFile));
            Assert.Equal("CANNOT OPEN DATABASE", Shown(() => Assert.False(DB.DBConn(lFile + ".missing"))));
            Assert.Equal("CANNOT OPEN DATABASE", Shown(() => Assert.Null(DB.DBConnLocal(lFile + ".missing"))));
        }

        [Fact]
        public void OpensAProtectedDatabaseOnlyWithItsPassword()
        {
            string lFile = NewDB();
            Assert.Equal("", DB.DBExec("CREATE TABLE MSysPassword (pwd TEXT(20))"));
            Assert.Equal("", DB.DBExec("Insert into MSysPassword (pwd) Values('secret')"));
            Assert.True(DB.DBConn(lFile, "tfdsfu"));
            Assert.Equal("CANNOT OPEN DATABASE", Shown(() => Assert.False(DB.DBConn(lFile, "tfdsfv"))));
        }

        [Fact]
        public void BacksUpTheDatabaseFile()
        {
            string lFile = NewDB();
            string lFolder = Directory.CreateDirectory(lFile + "_backups").FullName + Path.DirectorySeparatorChar;
            Assert.Equal("", DB.DB_Backup(lFile, lFolder, "ref"));
            string[] lBackups = Directory.GetFiles(lFolder);
            Assert.Single(lBackups);
            // The copy is named with the prefix, an underscore, eight digits, an underscore, four
            // digits and .accdb. A missing source gives an error text instead of "".
            Assert.Matches(@"ref_\d{8}_\d{4}\.accdb$", lBackups[0]);
            Assert.Equal(File.ReadAllBytes(lFile), File.ReadAllBytes(lBackups[0]));
            Assert.NotEqual("", DB.DB_Backup(lFile + ".missing", lFolder, "ref"));
        }

        [Fact]
        public void ViewsAndRunsSQL()
        {
            NewDB();
            Assert.Equal("", DB.DBExec("Insert into families (fPwd) Values('a#b?c')"));
            // mystats[20] counts DBView calls, and each view adds one.
            int lViews = Gen.StrInt(Gen.mystats[20]);
            var jdr = DB.DBView("Select * from families");
            Assert.Equal(lViews + 1, Gen.StrInt(Gen.mystats[20]));
            Assert.True(jdr.Read());
            Assert.Equal("a#b?c", jdr["fPwd"]);
            Assert.False(jdr.Read());
            Assert.NotEqual("", DB.DBExec("Insert into nothing (fPwd) Values('x')"));
        }

        [Fact]
        public void ChecksAndMakesTheSchema()
        {
            NewDB();
            Assert.True(DB.DBTableOK("SMS_Logs"));
            Assert.False(DB.DBTableOK("nothing"));
            Assert.True(DB.DBFieldOK("Cell", "SMS_Logs"));
            Assert.False(DB.DBFieldOK("nothing", "SMS_Logs"));
            // This overload takes a query and a size: it holds for Cell and fails for rName, whose
            // field length is 30.
            Assert.True(DB.DBFieldOK("Select Cell from SMS_Logs", 10));
            Assert.False(DB.DBFieldOK("Select rName from SMS_Logs", 10));
            Assert.Equal(30, DB.DBFieldLength("rName", "SMS_Logs"));
            // Naming a field that the statement does not make gives Not Created; re-making an
            // existing table gives some other text, neither SUCCESS nor Not Created.
            Assert.Equal("Not Created", DB.createTable("CREATE TABLE extra (ID COUNTER)", "extra", "nothing"));
            string lResult = DB.createTable(Schema("schema-access.sql")[1], "SMS_Logs", "ID");
            Assert.NotEqual("SUCCESS", lResult);
            Assert.NotEqual("Not Created", lResult);
        }

        [Fact]
        public void CountsRecordsAndGivesTheLastID()
        {
            NewDB();
            Assert.Equal(0, DB.getLastID("SMS_Logs"));
            Assert.Equal(0, DB.getnumberofRecords("SMS_Logs"));
            Assert.True(DB.addSMSLog("1", "0821112222", "Jones", "One"));
            Assert.True(DB.addSMSLog("2", "0821112222", "Jones", "Two"));
            Assert.True(DB.addSMSLog("2", "0821112222", "Jones", "Three"));
            // Three rows on a fresh table give a last ID of 3. The count takes an optional where
            // clause, and an empty one counts all rows.
            Assert.Equal(3, DB.getLastID("SMS_Logs"));
            Assert.Equal(3, DB.getnumberofRecords("SMS_Logs"));
            Assert.Equal(2, DB.getnumberofRecords("SMS_Logs", "where LID = 2"));
            Assert.Equal(3, DB.getnumberofRecords("SMS_Logs", ""));
        }

        [Fact]
        public void MakesAPasswordThatNoFamilyHas()
        {
            NewDB();
            // Every character here is stored as a one-character family password. The set leaves
            // out 9, and CreatePassword(1) must then give 9.
            string lChars = "012345678abcdefghijklmnopqrstuvwxABCDEFGHIJKLMNOPQRSTUVWXYZ!@#$%&*<>";
            for (int i = 0; i < lChars.Length; i++) Assert.Equal("", DB.DBExec("Insert into families (fPwd) Values('" + lChars[i] + "')"));
            Assert.Equal("9", DB.CreatePassword(1));
            Assert.Equal(12, DB.CreatePassword(12).Length);
        }

        [Fact]
        public void LogsSMSMessages()
        {
            NewDB();
            ListBox lB = new ListBox();
            lB.Items.Add(new itemData("The Very Long Family Name Of Many Words", 7, "082 123 4567 89", "Line one|Don't"));
            lB.Items.Add(new itemData("Jones", 8, "0831112222", "Two"));
            Assert.True(DB.addSMSLog(lB));
            Assert.True(DB.addSMSLog("9", "0841112222", "Smith", "It's"));
            var jdr = DB.DBView("Select * from SMS_Logs order by ID");
            Assert.True(jdr.Read());
            // The local log follows the same rules as the server one: spaces are dropped and the
            // cell is cut to ten, the name is cut to 30 characters, | becomes a line break and
            // apostrophes become U+2019.
            Assert.Equal("0821234567", jdr["Cell"]);
            Assert.Equal("The Very Long Family Name Of M", jdr["rName"]);
            Assert.Equal("Line one" + Environment.NewLine + "Don\u2019t", jdr["Message"]);
            Assert.Equal("7", jdr["LID"].ToString());
            Assert.IsType<DateTime>(jdr["sDate"]);
            Assert.True(jdr.Read());
            Assert.Equal("Jones", jdr["rName"]);
            Assert.True(jdr.Read());
            Assert.Equal("9", jdr["LID"].ToString());
            Assert.Equal("It\u2019s", jdr["Message"]);
        }

        [Fact]
        public void LogsEmails()
        {
            NewDB();
            ListBox lB = new ListBox();
            lB.Items.Add(new itemData(new string('r', 210), 3, new string('s', 160), "Body's", 0, "a.pdf"));
            Assert.True(DB.addEmailLog(lB));
            Assert.True(DB.addEmailLog("4", "x@example.org", "Fees", "Due", "b.pdf"));
            var jdr = DB.DBView("Select * from Email_Logs order by ID");
            Assert.True(jdr.Read());
            Assert.Equal(new string('r', 200), jdr["eRecipients"]);
            Assert.Equal(new string('s', 150), jdr["eSubject"]);
            Assert.Equal("Body\u2019s", jdr["eMessage"]);
            Assert.Equal("a.pdf", jdr["eAttachments"]);
            Assert.True(jdr.Read());
            Assert.Equal("4", jdr["LID"].ToString());
            Assert.Equal("b.pdf", jdr["eAttachments"]);
        }

        [Fact]
        public void LogsAUsersAction()
        {
            NewDB();
            Assert.True(DB.addUserLog("12", "admin", "Fees changed", "100", "150.5", new string('o', 300), "Fees 150"));
            var jdr = DB.DBView("Select * from userlogs");
            Assert.True(jdr.Read());
            Assert.Equal("admin", jdr["username"]);
            Assert.Equal("Fees changed", jdr["logaction"]);
            Assert.Equal("150.5", jdr["amnt_new"].ToString());
            // The 300-character old detail comes back cut to 250.
            Assert.Equal(new string('o', 250), jdr["detail_old"]);
        }

        [Fact]
        public void LogsReportAFailedInsert()
        {
            // The opened temporary file is empty and has no tables, so every log writer must
            // report false.
            DB.DBConn(Path.GetTempFileName());
            ListBox lB = new ListBox();
            lB.Items.Add(new itemData("Jones", 8, "0831112222", "Two"));
            Assert.False(DB.addSMSLog(lB));
            Assert.False(DB.addSMSLog("9", "0841112222", "Smith", "Hi"));
            Assert.False(DB.addEmailLog(lB));
            Assert.False(DB.addEmailLog("4", "x@example.org", "Fees", "Due", ""));
            Assert.False(DB.addUserLog("12", "admin", "Fees", "1", "2", "", ""));
        }

        [Fact]
        public void ShowsTheCounters()
        {
            // The captions shown must come to exactly COUNTERS.
            Assert.Equal("COUNTERS", Shown(DB.showCounters));
        }
    }
}
