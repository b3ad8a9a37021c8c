/*
 * Checks the SQL Server half of DB against a live server: connecting, running and viewing SQL, and
 * the three log writers, which number their rows after the table's highest ID. xUnit makes a new
 * instance for each Fact, so the constructor runs before every test and each one starts on freshly
 * made, empty tables. Values are checked after the trimming and replacing that the log writers do.
 */
using System;
using System.Windows.Forms;
using ncSystem;
using Xunit;

namespace ncSystem.Tests
{
    // Against the SQL Server stand-in that stubs/setup-postgres.sh makes.
    public class DBSQLTests
    {
        public DBSQLTests()
        {
            Assert.Equal("", DB.DBConnSQL("localhost", "ncsystem", "ncsystem", "ncsystem"));
            foreach (string lDDL in DBTests.Schema("schema-sqlserver.sql"))
            {
                // The drop's result is not checked, because the table may not exist yet.
                DB.DBExecSQL("Drop table " + DBTests.Word(lDDL, 2));
                Assert.Equal("", DB.DBExecSQL(lDDL));
            }
        }

        [Fact]
        public void ConnectsAndGivesTheServersMessage()
        {
            // DBConnSQL gives the server's error text rather than a flag, and "" on success.
            Assert.Contains("password authentication failed", DB.DBConnSQL("localhost", "ncsystem", "ncsystem", "wrong"));
        }

        [Fact]
        public void ViewsAndRunsSQL()
        {
            Assert.Equal(0, DB.getLastIDSQL("SMS_Logs"));
            Assert.Equal("", DB.DBExecSQL("Insert into SMS_Logs (ID, LID, Cell) Values(41, 2, '0821112222')"));
            var jdr = DB.DBViewSQL("Select * from SMS_Logs");
            Assert.True(jdr.Read());
            Assert.Equal("0821112222", jdr["Cell"]);
            Assert.False(jdr.Read());
            // The last ID follows the explicitly inserted 41, not the row count, which is 1.
            Assert.Equal(41, DB.getLastIDSQL("SMS_Logs"));
            Assert.NotEqual("", DB.DBExecSQL("Insert into nothing (ID) Values(1)"));
        }

        [Fact]
        public void LogsAUsersActionWithTheNextID()
        {
            Assert.Equal("", DB.DBExecSQL("Insert into userlogs (ID) Values(5)"));
            // With ID 5 already present the new row takes 6; the 300-character old detail is cut
            // to 250, and 150.5 comes back as a decimal.
            Assert.True(DB.addUserLogSQL("12", "admin", "Fees changed", "100", "150.5", new string('o', 300), "Fees 150"));
            var jdr = DB.DBViewSQL("Select * from userlogs where ID = 6");
            Assert.True(jdr.Read());
            Assert.Equal("admin", jdr["username"]);
            Assert.Equal(150.5m, jdr["amnt_new"]);
            Assert.Equal(new string('o', 250), jdr["detail_old"]);
            Assert.IsType<DateTime>(jdr["logdate"]);
        }

        [Fact]
        public void LogsSMSMessagesWithTheNextIDs()
        {
            Assert.True(DB.addSMSLogSQL("9", "0841112222", "Smith", "It's"));
            ListBox lB = new ListBox();
            lB.Items.Add(new itemData("The Very Long Family Name Of Many Words", 7, "082 123 4567 89", "Line one|Don't"));
            lB.Items.Add(new itemData("Jones", 8, "0831112222", "Two"));
            Assert.True(DB.addSMSLogSQL(lB));
            var jdr = DB.DBViewSQL("Select * from SMS_Logs order by ID");
            Assert.True(jdr.Read());
            Assert.Equal(1, jdr["ID"]);
            Assert.Equal("It\u2019s", jdr["Message"]);
            Assert.True(jdr.Read());
            Assert.Equal(2, jdr["ID"]);
            // Spaces are dropped from "082 123 4567 89" and the digits cut to ten, while the name
            // keeps only its first 30 characters.
            Assert.Equal("0821234567", jdr["Cell"]);
            Assert.Equal("The Very Long Family Name Of M", jdr["rName"]);
            // A | in the item's text becomes a line break, and an apostrophe becomes U+2019.
            Assert.Equal("Line one" + Environment.NewLine + "Don\u2019t", jdr["Message"]);
            Assert.True(jdr.Read());
            Assert.Equal(3, jdr["ID"]);
            Assert.Equal(8, jdr["LID"]);
        }

        [Fact]
        public void LogsEmailsWithTheNextIDs()
        {
            Assert.True(DB.addEmailLogSQL("4", "x@example.org", "Fees", "Due", "b.pdf"));
            ListBox lB = new ListBox();
            lB.Items.Add(new itemData(new string('r', 210), 3, new string('s', 160), "Body's", 0, "a.pdf"));
            lB.Items.Add(new itemData("y@example.org", 5, "Trip", "Friday", 0, ""));
            Assert.True(DB.addEmailLogSQL(lB));
            var jdr = DB.DBViewSQL("Select * from Email_Logs order by ID");
            Assert.True(jdr.Read());
            Assert.Equal("b.pdf", jdr["eAttachments"]);
            Assert.True(jdr.Read());
            Assert.Equal(2, jdr["ID"]);
            // The 210-character recipients and the 160-character subject come back cut to 200 and
            // 150.
            Assert.Equal(new string('r', 200), jdr["eRecipients"]);
            Assert.Equal(new string('s', 150), jdr["eSubject"]);
            Assert.Equal("Body\u2019s", jdr["eMessage"]);
            Assert.True(jdr.Read());
            Assert.Equal(3, jdr["ID"]);
            Assert.Equal("y@example.org", jdr["eRecipients"]);
        }
    }
}
