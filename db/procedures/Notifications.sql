-- Notification and alert procedures (NotificationAccess, AlertAccess, and the notification and
-- alert lists of DashboardAccess). Nothing writes a notification row of its own: each notification
-- is read from the rows the workflow already writes, and each e-mail flag is a column of that row.
--   TASK      a pending task waits at its current level for an approver who has not acted
--             (Tasks, TaskApprovers); one per approver. Its id is the TaskID; it counts as mailed
--             when Tasks.NotifiedLevel has reached the task's CurrentLevel, so the approvers of
--             the next level get a new one when the task moves on. Alert mails share this flag.
--   DOCUMENT  a task that ended (approved or rejected), for the task's creator. Its id is the
--             TaskID too; mailed when Tasks.IsEmailSent is 1.
--   comments (Comments.IsEmailSent), new versions (AssetVersions.IsEmailSent, not a document's
--   first version) and draft assignments (AssignedDraftUsers.IsMailSent) have their own lists.

-- Every notification of the two kinds above, one row per recipient.
CREATE VIEW vwNotifications AS
SELECT 'TASK' AS NotificationTable, t.TaskID AS NotificationID, t.TaskID AS TaskDocumentID, t.TaskID,
       t.DocumentID, ta.ApproverID AS ToUserID, t.CreatedBy AS FromUserID, 'Task' AS NotificationType,
       CONCAT('Task "', COALESCE(t.TaskName, a.DocumentName), '" is waiting for your approval') AS Message,
       t.UpdatedOn AS NotifiedOn, IF(t.NotifiedLevel >= t.CurrentLevel, 1, 0) AS MailSent
FROM Tasks t
JOIN TaskApprovers ta ON ta.TaskID = t.TaskID AND ta.LevelID = t.CurrentLevel AND ta.Status = 0
JOIN Assets a ON a.DocumentID = t.DocumentID
WHERE t.TaskStatusID = 1
UNION ALL
SELECT 'DOCUMENT', t.TaskID, t.DocumentID, t.TaskID, t.DocumentID, t.CreatedBy,
       COALESCE(t.UpdatedBy, t.CreatedBy), IF(t.TaskStatusID = 2, 'Approved', 'Rejected'),
       CONCAT('Document "', a.DocumentName, '" has been ', IF(t.TaskStatusID = 2, 'approved', 'rejected')),
       t.UpdatedOn, t.IsEmailSent
FROM Tasks t
JOIN Assets a ON a.DocumentID = t.DocumentID
WHERE t.TaskStatusID IN (2, 3);

DELIMITER //

-- The notifications of user p_UserID (every user's when NULL; only those with MailSent =
-- p_MailSent when it is given), sorted by p_SortBy (Title, DocumentName, UserName,
-- NotificationType; else the date) in p_SortOrder (ASC/0 or DESC/1; DESC when not given), with
-- the columns that every notification list reads, into temporary table tmp_notifications.
CREATE PROCEDURE spNotificationRows(IN p_UserID INT, IN p_MailSent INT, IN p_SortBy VARCHAR(100),
                                    IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_Desc INT DEFAULT UPPER(COALESCE(NULLIF(p_SortOrder, ''), 'DESC')) IN ('DESC', '1');
    DROP TEMPORARY TABLE IF EXISTS tmp_notifications;
    CREATE TEMPORARY TABLE tmp_notifications AS
    SELECT ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, k.SortKey) ASC, IF(v_Desc, k.SortKey, NULL) DESC,
                                       IF(v_Desc, NULL, k.NotifiedOn) ASC, IF(v_Desc, k.NotifiedOn, NULL) DESC,
                                       IF(v_Desc, NULL, k.NotificationID) ASC, IF(v_Desc, k.NotificationID, NULL) DESC,
                                       k.NotificationTable) AS RowNo, k.*
    FROM (
        SELECT n.*, a.PhysicalFileName, a.DocumentName, tu.EmailID AS ToEmailID, tu.UserName AS ToUserName,
               fu.UserName AS FromUserName, t.TaskName, t.TaskDescription,
               CASE LOWER(COALESCE(p_SortBy, ''))
                   WHEN 'title' THEN a.PhysicalFileName
                   WHEN 'physicalfilename' THEN a.PhysicalFileName
                   WHEN 'documentname' THEN a.DocumentName
                   WHEN 'username' THEN fu.UserName
                   WHEN 'notificationtype' THEN n.NotificationType
                   WHEN 'type' THEN n.NotificationType
                   ELSE DATE_FORMAT(n.NotifiedOn, '%Y%m%d%H%i%s')
               END AS SortKey
        FROM vwNotifications n
        JOIN Assets a ON a.DocumentID = n.DocumentID
        JOIN Tasks t ON t.TaskID = n.TaskID
        LEFT JOIN Users tu ON tu.UserID = n.ToUserID
        LEFT JOIN Users fu ON fu.UserID = n.FromUserID
        WHERE (p_UserID IS NULL OR n.ToUserID = p_UserID) AND (p_MailSent IS NULL OR n.MailSent = p_MailSent)
    ) k;
END //

-- The result columns of the dashboard's notification lists, of the rows RowNo <= p_Rows (all
-- when NULL).
CREATE PROCEDURE spNotificationSelect(IN p_Rows INT, IN p_Total INT)
BEGIN
    SELECT PhysicalFileName AS PHYSICALFILENAME, Message AS MESSAGE, FromUserName AS APPROVED_REJECTED_PUBLISHED_BY,
           NotifiedOn AS APPROVED_REJECTED_PUBLISHED_ON, TaskDocumentID AS TASK_DOCUMENT_ID,
           NotificationTable AS NOTIFICATIONTABLE, MailSent AS MAILSENTSTATUS, ToUserID AS USERID,
           ToEmailID AS EMAILID, p_Total AS TOTALNOTIFICATION, FromUserName AS USERNAME, NotifiedOn AS UPDATEDON,
           DocumentID AS DOCUMENTID, NotificationID AS TASKNOTIFICATIONID, NotificationType
    FROM tmp_notifications
    WHERE p_Rows IS NULL OR RowNo <= p_Rows
    ORDER BY RowNo;
END //

-- The notifications of a user (every user's when p_USER_ID is NULL), newest first: the newest
-- p_COUNTER of them when it is above 0, else all; p_TOTALNOTIFICATION counts all of them.
CREATE PROCEDURE spGetNotificationData(IN p_USER_ID INT, IN p_COUNTER INT, OUT p_TOTALNOTIFICATION INT)
BEGIN
    CALL spNotificationRows(p_USER_ID, NULL, NULL, NULL);
    SELECT COUNT(*) INTO p_TOTALNOTIFICATION FROM tmp_notifications;
    CALL spNotificationSelect(IF(p_COUNTER > 0, p_COUNTER, NULL), p_TOTALNOTIFICATION);
    DROP TEMPORARY TABLE tmp_notifications;
END //

-- The dashboard's notifications of a user, newest first: the first p_COUNTER pages of
-- p_PAGE_SIZE rows (p_COUNTER rows when no page size is given; all when p_COUNTER is not above 0);
-- p_TOTALNOTIFICATION counts all of them.
CREATE PROCEDURE spGetDashboardNotification(IN p_USER_ID INT, IN p_COUNTER INT, IN p_PAGE_SIZE INT,
                                            OUT p_TOTALNOTIFICATION INT)
BEGIN
    CALL spNotificationRows(p_USER_ID, NULL, NULL, NULL);
    SELECT COUNT(*) INTO p_TOTALNOTIFICATION FROM tmp_notifications;
    CALL spNotificationSelect(IF(p_COUNTER > 0, p_COUNTER * COALESCE(NULLIF(p_PAGE_SIZE, 0), 1), NULL),
                              p_TOTALNOTIFICATION);
    DROP TEMPORARY TABLE tmp_notifications;
END //

-- One page (p_PageIndex from 1) of a user's notifications sorted by p_SortBy (Title, UserName,
-- NotificationType; else the date) in p_SortOrder (ASC/0 or DESC/1, DESC when not given).
CREATE PROCEDURE spGetNotificationsDataWithSorting(IN p_UserId INT, IN p_PageIndex INT, IN p_PageSize INT,
                                                   IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                                   OUT p_TOTALNOTIFICATION INT)
BEGIN
    DECLARE v_Page INT DEFAULT GREATEST(COALESCE(p_PageIndex, 1), 1);
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 10);
    CALL spNotificationRows(p_UserId, NULL, p_SortBy, p_SortOrder);
    SELECT COUNT(*) INTO p_TOTALNOTIFICATION FROM tmp_notifications;
    SELECT PhysicalFileName AS PHYSICALFILENAME, FromUserName AS USERNAME, NotifiedOn AS UPDATEDON,
           DocumentID AS DOCUMENTID, NotificationType, Message AS MESSAGE
    FROM tmp_notifications
    WHERE RowNo > (v_Page - 1) * v_Size AND RowNo <= v_Page * v_Size
    ORDER BY RowNo;
    DROP TEMPORARY TABLE tmp_notifications;
END //

-- The task notifications not yet mailed, every user's, one row per approver;
-- p_TOTALNOTIFICATION counts the rows.
CREATE PROCEDURE spGetNotificationDataNew(OUT p_TOTALNOTIFICATION BIGINT)
BEGIN
    CALL spNotificationRows(NULL, 0, NULL, NULL);
    DELETE FROM tmp_notifications WHERE NotificationTable <> 'TASK';
    SELECT COUNT(*) INTO p_TOTALNOTIFICATION FROM tmp_notifications;
    SELECT NotificationID AS TaskNotificationID, NotificationType, ToEmailID AS EmailID, ToUserID AS UserID,
           ToUserName, FromUserID AS UpdatedBy, FromUserName, TaskID, TaskName, TaskDescription AS Description,
           MailSent AS IsEmailSent, NotifiedOn AS UpdatedOn, DocumentName AS FriendlyFileName
    FROM tmp_notifications ORDER BY RowNo;
    DROP TEMPORARY TABLE tmp_notifications;
END //

-- Marks (p_STATUS 1) or unmarks the task notification of task p_NOTIFICATION_ID as mailed. No row
-- count (the callers take -1, SQL Server's answer under SET NOCOUNT ON, for done).
CREATE PROCEDURE spUpdateTaskNotification(IN p_NOTIFICATION_ID INT, IN p_STATUS INT)
COMMENT 'SET NOCOUNT ON'
BEGIN
    UPDATE Tasks SET NotifiedLevel = IF(p_STATUS, CurrentLevel, 0) WHERE TaskID = p_NOTIFICATION_ID;
END //

-- Marks the task notifications of the comma-separated task ids as mailed; Result: how many.
CREATE PROCEDURE spUpdateNotificationTask(IN p_ArrayNotificationID VARCHAR(8000))
BEGIN
    UPDATE Tasks SET NotifiedLevel = CurrentLevel
    WHERE FIND_IN_SET(TaskID, REPLACE(p_ArrayNotificationID, ' ', '')) AND NotifiedLevel < CurrentLevel;
    SELECT ROW_COUNT() AS Result;
END //

-- The document notifications not yet mailed, of a user (every user's when p_USER_ID is NULL).
CREATE PROCEDURE spGetDocumentNotificationData(IN p_USER_ID INT)
BEGIN
    CALL spNotificationRows(p_USER_ID, 0, NULL, NULL);
    DELETE FROM tmp_notifications WHERE NotificationTable <> 'DOCUMENT';
    CALL spNotificationSelect(NULL, NULL);
    DROP TEMPORARY TABLE tmp_notifications;
END //

-- Marks (p_STATUS 1) or unmarks the document notification of ended task p_NOTIFICATION_ID as mailed;
-- no row count, like spUpdateTaskNotification.
CREATE PROCEDURE spUpdateDocumentNotificationData(IN p_NOTIFICATION_ID INT, IN p_STATUS INT)
COMMENT 'SET NOCOUNT ON'
BEGIN
    UPDATE Tasks SET IsEmailSent = IF(p_STATUS, 1, 0) WHERE TaskID = p_NOTIFICATION_ID AND TaskStatusID IN (2, 3);
END //

-- Comments not yet mailed, with the document, who wrote them and the document's owner.
CREATE PROCEDURE GetEmailCommentNotification()
BEGIN
    SELECT c.CommentID AS CommentsID, c.DocumentID, a.DocumentName, a.Description AS DocumentDescription,
           c.CreatedOn AS UpdatedOn, c.CreatedBy, c.IsEmailSent, c.CreatedOn, u.LastName, u.FirstName,
           o.UserName AS AdminUserName, c.Comment
    FROM Comments c
    JOIN Assets a ON a.DocumentID = c.DocumentID
    LEFT JOIN Users u ON u.UserID = c.CreatedBy
    LEFT JOIN Users o ON o.UserID = a.CreatedBy
    WHERE c.IsEmailSent = 0
    ORDER BY c.CommentID;
END //

-- Marks the comments of the comma-separated ids as mailed; Result: how many.
CREATE PROCEDURE spUpdateCommentEmailFlag(IN p_ArrayCommentID VARCHAR(8000))
BEGIN
    UPDATE Comments SET IsEmailSent = 1
    WHERE FIND_IN_SET(CommentID, REPLACE(p_ArrayCommentID, ' ', '')) AND IsEmailSent = 0;
    SELECT ROW_COUNT() AS Result;
END //

-- New versions (not a document's first) not yet mailed, with the comment saved with them and
-- the document's owner.
CREATE PROCEDURE spGetVersionNotificationList()
BEGIN
    SELECT v.VersionID AS DocumentHistoryID, v.DocumentID, v.DocumentName, a.Description AS DocumentDescription,
           v.CreatedOn AS UpdatedOn, v.IsEmailSent, a.CreatedBy AS Owner, o.UserName AS AdminUserName,
           (SELECT c.Comment FROM Comments c WHERE c.TaskID = v.TaskID ORDER BY c.CommentID LIMIT 1) AS Comment,
           v.VersionNo
    FROM AssetVersions v
    JOIN Assets a ON a.DocumentID = v.DocumentID
    LEFT JOIN Users o ON o.UserID = a.CreatedBy
    WHERE v.IsEmailSent = 0
      AND EXISTS (SELECT 1 FROM AssetVersions f WHERE f.DocumentID = v.DocumentID AND f.VersionID < v.VersionID)
    ORDER BY v.VersionID;
END //

-- Marks the versions of the comma-separated ids as mailed; p_Result: how many.
CREATE PROCEDURE spUpdateVersionEmailSent(IN p_DocumentHistoryID VARCHAR(8000), OUT p_Result BIGINT)
BEGIN
    UPDATE AssetVersions SET IsEmailSent = 1
    WHERE FIND_IN_SET(VersionID, REPLACE(p_DocumentHistoryID, ' ', '')) AND IsEmailSent = 0;
    SET p_Result = ROW_COUNT();
END //

-- Draft assignments not yet mailed, one row per assigned user, with the draft's name.
CREATE PROCEDURE spGetAssignedDraftUsersForEmail()
BEGIN
    SELECT d.AssignedDraftUserID, t.EmailID, t.UserID AS AssignedTo, t.UserName AS ToUserName, d.AssignedBy,
           f.UserName AS FromUserName, d.IsMailSent, d.AssignedOn AS CreatedOn, a.DocumentName AS FriendlyFileName,
           d.Comment
    FROM AssignedDraftUsers d
    JOIN Assets a ON a.DocumentID = d.DraftID
    JOIN Users t ON FIND_IN_SET(t.UserID, REPLACE(d.AssignedTo, ' ', ''))
    LEFT JOIN Users f ON f.UserID = d.AssignedBy
    WHERE d.IsMailSent = 0
    ORDER BY d.AssignedDraftUserID, t.UserID;
END //

-- Marks the draft assignments of the comma-separated ids as mailed; the count is how many.
CREATE PROCEDURE spUpdateAssignedDraftEmailStatus(IN p_AssignedDraftUserIDs VARCHAR(8000))
BEGIN
    UPDATE AssignedDraftUsers SET IsMailSent = 1
    WHERE FIND_IN_SET(AssignedDraftUserID, REPLACE(p_AssignedDraftUserIDs, ' ', '')) AND IsMailSent = 0;
END //

-- ---- alerts ----

-- The alerts: pending tasks due within p_Days days (or overdue, IsAlert 1) waiting for an
-- approver of their current level who has not acted, of user p_UserID (every user's when NULL),
-- soonest first, into temporary table tmp_alerts (RowNo in order).
CREATE PROCEDURE spAlertRows(IN p_UserID INT, IN p_Days INT)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_alerts;
    CREATE TEMPORARY TABLE tmp_alerts AS
    SELECT ROW_NUMBER() OVER (ORDER BY t.DueDate, t.TaskID, ta.ApproverID) AS RowNo,
           t.TaskID, t.TaskName, t.TaskDescription, t.DueDate, IF(t.DueDate < CURDATE(), 1, 0) AS IsAlert,
           IF(t.NotifiedLevel >= t.CurrentLevel, 1, 0) AS MailSent, u.UserID, u.UserName, u.EmailID
    FROM Tasks t
    JOIN TaskApprovers ta ON ta.TaskID = t.TaskID AND ta.LevelID = t.CurrentLevel AND ta.Status = 0
    JOIN Users u ON u.UserID = ta.ApproverID
    WHERE t.TaskStatusID = 1 AND t.DueDate IS NOT NULL
      AND t.DueDate < CURDATE() + INTERVAL (COALESCE(p_Days, 0) + 1) DAY
      AND (p_UserID IS NULL OR ta.ApproverID = p_UserID);
END //

-- A user's alerts for the next p_DAY_INTERVAL days: page p_PageIndex (from 1) of p_PageSize when
-- both are given, else the first p_COUNTER (all when not above 0); ALERTCOUNT counts all.
CREATE PROCEDURE spGetAlertData(IN p_USER_ID INT, IN p_DAY_INTERVAL INT, IN p_COUNTER BIGINT, IN p_PageIndex INT,
                                IN p_PageSize INT)
BEGIN
    DECLARE v_Total INT;
    DECLARE v_Paged INT DEFAULT p_PageIndex > 0 AND p_PageSize > 0;
    CALL spAlertRows(p_USER_ID, p_DAY_INTERVAL);
    SELECT COUNT(*) INTO v_Total FROM tmp_alerts;
    SELECT TaskName AS TASKNAME, DueDate AS DUEDATE, TaskDescription AS DESCRIPTION, TaskID AS TASKID,
           v_Total AS ALERTCOUNT, IsAlert
    FROM tmp_alerts
    WHERE IF(v_Paged, RowNo > (p_PageIndex - 1) * p_PageSize AND RowNo <= p_PageIndex * p_PageSize,
             COALESCE(p_COUNTER, 0) <= 0 OR RowNo <= p_COUNTER)
    ORDER BY RowNo;
    DROP TEMPORARY TABLE tmp_alerts;
END //

-- The alerts of every user for the next p_DAY_INTERVAL days, page p_PageIndex (from 1) of
-- p_PageSize, for the alert e-mails.
CREATE PROCEDURE spGetEmailAlertDataTest(IN p_DAY_INTERVAL INT, IN p_PageIndex INT, IN p_PageSize INT)
BEGIN
    DECLARE v_Page INT DEFAULT GREATEST(COALESCE(p_PageIndex, 1), 1);
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 10);
    DECLARE v_Total INT;
    CALL spAlertRows(NULL, p_DAY_INTERVAL);
    SELECT COUNT(*) INTO v_Total FROM tmp_alerts;
    SELECT UserID, UserName, EmailID AS UserEmail, TaskID AS TASKID, TaskName AS TASKNAME, DueDate, IsAlert,
           v_Total AS TotalRecords
    FROM tmp_alerts
    WHERE RowNo > (v_Page - 1) * v_Size AND RowNo <= v_Page * v_Size
    ORDER BY RowNo;
    DROP TEMPORARY TABLE tmp_alerts;
END //

-- The alert mails waiting: tasks due by today (or overdue) whose task notification is not yet
-- mailed, one per approver; marked through spUpdateTaskNotification with the TASKID.
CREATE PROCEDURE spGetAlertMail()
BEGIN
    CALL spAlertRows(NULL, 0);
    SELECT CONCAT('Task "', COALESCE(TaskName, ''), '" is due on ', DATE_FORMAT(DueDate, '%Y-%m-%d'),
                  IF(IsAlert = 1, ' and is overdue', '')) AS MESSAGE,
           EmailID AS EMAILID, TaskID AS TASKID
    FROM tmp_alerts WHERE MailSent = 0
    ORDER BY RowNo;
    DROP TEMPORARY TABLE tmp_alerts;
END //

DELIMITER ;
