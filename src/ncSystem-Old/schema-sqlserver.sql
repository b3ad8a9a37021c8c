CREATE TABLE userlogs (ID INT PRIMARY KEY, accno INT, username VARCHAR(50), logdate DATETIME, logaction VARCHAR(100), amnt_old DECIMAL(18,2), amnt_new DECIMAL(18,2), detail_old VARCHAR(250), detail_new VARCHAR(250))
CREATE TABLE SMS_Logs (ID INT PRIMARY KEY, LID INT, Cell VARCHAR(10), rName VARCHAR(30), sDate DATETIME, Message TEXT)
CREATE TABLE Email_Logs (ID INT PRIMARY KEY, LID INT, eRecipients VARCHAR(200), eSubject VARCHAR(150), eDate DATETIME, eMessage TEXT, eAttachments TEXT)
