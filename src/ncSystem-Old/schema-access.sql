CREATE TABLE families (ID COUNTER, fPwd TEXT(50))
CREATE TABLE SMS_Logs (ID COUNTER, LID LONG, Cell TEXT(10), rName TEXT(30), sDate DATETIME, Message MEMO)
CREATE TABLE Email_Logs (ID COUNTER, LID LONG, eRecipients TEXT(200), eSubject TEXT(150), eDate DATETIME, eMessage MEMO, eAttachments MEMO)
CREATE TABLE userlogs (ID COUNTER, accno LONG, username TEXT(50), logdate DATETIME, logaction TEXT(100), amnt_old CURRENCY, amnt_new CURRENCY, detail_old TEXT(250), detail_new TEXT(250))
