-- Task procedures (TaskAccess: task lists, one task's details and comments, the approval
-- workflow, access rights, publishing). The tasks are those that saving a document starts
-- (Tasks, TaskApprovers of documents part 1). Task status (Tasks.TaskStatusID): 1 pending,
-- 2 approved, 3 rejected. An approver's action (TaskApprovers.Status, and SP_ApproveTaskByTaskId's
-- @Action): 1 approves, 2 rejects. A document (Assets.Status) is published (1) when its approved
-- task is published.
DELIMITER //

-- The name of a task status.
CREATE FUNCTION fnTaskStatusName(p_TaskStatusID INT) RETURNS VARCHAR(20)
DETERMINISTIC
BEGIN
    RETURN ELT(p_TaskStatusID, 'Pending', 'Approved', 'Rejected');
END //

-- The folders from p_FolderID up to its document type's top folder, the folder itself first
-- (Depth 0). A folder's parent is the folder whose UniqueFolderID is its UniqueParentFolderID in
-- the same document type.
CREATE PROCEDURE spTaskFolderChain(IN p_FolderID INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE tmpFolderChain AS
    WITH RECURSIVE chain AS (
        SELECT f.FolderID, f.FolderName, f.UniqueParentFolderID, f.DocumentTypeID, 0 AS Depth
        FROM DocumentTypeFolders f WHERE f.FolderID = p_FolderID
        UNION ALL
        SELECT p.FolderID, p.FolderName, p.UniqueParentFolderID, p.DocumentTypeID, c.Depth + 1
        FROM chain c JOIN DocumentTypeFolders p
          ON p.DocumentTypeID = c.DocumentTypeID AND p.UniqueFolderID = c.UniqueParentFolderID
        WHERE c.Depth < 50
    )
    SELECT FolderID, FolderName, Depth FROM chain;
END //

-- The folder names of a folder's path, the folder itself first and its top folder last.
CREATE PROCEDURE spGetFolderHierarchy(IN p_FolderID INT)
BEGIN
    CALL spTaskFolderChain(p_FolderID);
    SELECT FolderName FROM tmpFolderChain ORDER BY Depth;
    DROP TEMPORARY TABLE tmpFolderChain;
END //

-- Fills tmpTaskRows with the tasks waiting for user p_UserID: pending tasks of which the user
-- is an approver of the current level who has not acted yet, with their document's data.
CREATE PROCEDURE spTaskRowsOfUser(IN p_UserID INT)
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE tmpTaskRows AS
    SELECT a.DocumentName, t.CreatedOn, cu.UserName, fnTaskStatusName(t.TaskStatusID) AS TaskStatusName,
           TRIM(CONCAT_WS(' ', ou.FirstName, ou.LastName)) AS CheckedOutBy, bu.BUName, c.CountryName,
           d.DepartmentName, dt.DocumentTypeName, a.FolderID, t.TaskID, t.IsCheckedOut, a.FileDataID AS FILEDATAID,
           x.FileExtensionID AS FILEEXTENSIONID, t.DueDate AS DUEDATE, t.TaskName, t.TaskStatusID, t.UpdatedOn,
           a.PhysicalFileName,
           (SELECT i.ImageName FROM AssetImages i
            WHERE i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
            ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1) AS DefaultImageName,
           a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID
    FROM Tasks t
    JOIN Assets a ON a.DocumentID = t.DocumentID
    LEFT JOIN Users cu ON cu.UserID = t.CreatedBy
    LEFT JOIN Users ou ON ou.UserID = t.CheckedOutBy AND t.IsCheckedOut = 1
    LEFT JOIN BusinessUnits bu ON bu.BusinessUnitID = a.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
    LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
    LEFT JOIN FileExtensions x ON x.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
    WHERE t.TaskStatusID = 1
      AND EXISTS (SELECT 1 FROM TaskApprovers ta
                  WHERE ta.TaskID = t.TaskID AND ta.LevelID = t.CurrentLevel AND ta.ApproverID = p_UserID AND ta.Status = 0);
END //

-- Every task waiting for the user (p_PAGE_ID NULL), or page p_PAGE_ID of 10 of them, newest
-- update first; TotalCount counts them all.
CREATE PROCEDURE spGetTaskDetailData(IN p_USER_ID INT, IN p_PAGE_ID BIGINT)
BEGIN
    CALL spTaskRowsOfUser(p_USER_ID);
    SELECT * FROM (
        SELECT r.*, COUNT(*) OVER () AS TotalCount,
               ROW_NUMBER() OVER (ORDER BY r.UpdatedOn DESC, r.TaskID DESC) AS RowNumber
        FROM tmpTaskRows r
    ) p
    WHERE p_PAGE_ID IS NULL OR (p.RowNumber > (p_PAGE_ID - 1) * 10 AND p.RowNumber <= p_PAGE_ID * 10)
    ORDER BY p.RowNumber;
    DROP TEMPORARY TABLE tmpTaskRows;
END //

-- Page p_PageNo (1-based, p_PageSize rows) of the tasks waiting for the user whose document or
-- task name holds p_SearchKeyword, sorted by p_SortBy ("<column> [ASC|DESC]": DocumentName,
-- TaskName, CreatedOn, DueDate, UpdatedOn, TaskStatusName; newest update first when none).
-- TotalCount counts every page.
CREATE PROCEDURE spGetTaskDetailDataNew(IN p_UserID INT, IN p_PageNo INT, IN p_PageSize INT,
                                        IN p_SearchKeyword VARCHAR(500), IN p_SortBy VARCHAR(100))
BEGIN
    DECLARE v_Column VARCHAR(100) DEFAULT LOWER(SUBSTRING_INDEX(TRIM(COALESCE(p_SortBy, '')), ' ', 1));
    DECLARE v_Desc INT DEFAULT IF(v_Column = '', 1, UPPER(TRIM(COALESCE(p_SortBy, ''))) LIKE '% DESC');
    DECLARE v_Page INT DEFAULT GREATEST(COALESCE(p_PageNo, 1), 1);
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 10);
    DECLARE v_Keyword VARCHAR(500) DEFAULT COALESCE(TRIM(p_SearchKeyword), '');
    CALL spTaskRowsOfUser(p_UserID);
    SELECT * FROM (
        SELECT s.*, COUNT(*) OVER () AS TotalCount,
               ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, s.SortKey) ASC, IF(v_Desc, s.SortKey, NULL) DESC,
                                           s.TaskID DESC) AS RowNumber
        FROM (
            SELECT r.*, CASE v_Column
                            WHEN 'documentname' THEN r.DocumentName
                            WHEN 'title' THEN r.DocumentName
                            WHEN 'taskname' THEN r.TaskName
                            WHEN 'taskstatusname' THEN r.TaskStatusName
                            WHEN 'createdon' THEN DATE_FORMAT(r.CreatedOn, '%Y%m%d%H%i%s')
                            WHEN 'duedate' THEN DATE_FORMAT(r.DUEDATE, '%Y%m%d%H%i%s')
                            ELSE DATE_FORMAT(r.UpdatedOn, '%Y%m%d%H%i%s')
                        END AS SortKey
            FROM tmpTaskRows r
            WHERE v_Keyword = '' OR r.DocumentName LIKE CONCAT('%', v_Keyword, '%')
               OR r.TaskName LIKE CONCAT('%', v_Keyword, '%')
        ) s
    ) p
    WHERE p.RowNumber > (v_Page - 1) * v_Size AND p.RowNumber <= v_Page * v_Size
    ORDER BY p.RowNumber;
    DROP TEMPORARY TABLE tmpTaskRows;
END //

-- Page p_PageNo (p_PageSize rows) of the drafts assigned to user p_UserID (the user's id among
-- the AssignedTo of an assignment of the draft) whose name holds p_SearchKeyword, sorted by
-- p_SortBy as spGetTaskDetailDataNew (DocumentName, CreatedOn, DueDate, UpdatedOn).
CREATE PROCEDURE spGetAssignedDraftList(IN p_UserID INT, IN p_PageNo INT, IN p_PageSize INT,
                                        IN p_SearchKeyword VARCHAR(500), IN p_SortBy VARCHAR(100))
BEGIN
    DECLARE v_Column VARCHAR(100) DEFAULT LOWER(SUBSTRING_INDEX(TRIM(COALESCE(p_SortBy, '')), ' ', 1));
    DECLARE v_Desc INT DEFAULT IF(v_Column = '', 1, UPPER(TRIM(COALESCE(p_SortBy, ''))) LIKE '% DESC');
    DECLARE v_Page INT DEFAULT GREATEST(COALESCE(p_PageNo, 1), 1);
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 10);
    DECLARE v_Keyword VARCHAR(500) DEFAULT COALESCE(TRIM(p_SearchKeyword), '');
    SELECT * FROM (
        SELECT s.*, COUNT(*) OVER () AS TotalCount,
               ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, s.SortKey) ASC, IF(v_Desc, s.SortKey, NULL) DESC,
                                           s.DraftID DESC) AS RowNumber
        FROM (
            SELECT a.DocumentName, a.CreatedOn, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS Createdby,
                   'Draft' AS TaskStatusName, a.DocumentID AS DraftID, a.FileDataID AS FILEDATAID,
                   a.TaskDueDate AS DUEDATE, a.UpdatedOn AS UPDATEDON,
                   (SELECT i.ImageName FROM AssetImages i
                    WHERE i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
                    ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1) AS DefaultImageName,
                   a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID,
                   CASE v_Column
                       WHEN 'documentname' THEN a.DocumentName
                       WHEN 'title' THEN a.DocumentName
                       WHEN 'createdon' THEN DATE_FORMAT(a.CreatedOn, '%Y%m%d%H%i%s')
                       WHEN 'duedate' THEN DATE_FORMAT(a.TaskDueDate, '%Y%m%d%H%i%s')
                       ELSE DATE_FORMAT(a.UpdatedOn, '%Y%m%d%H%i%s')
                   END AS SortKey
            FROM Assets a
            LEFT JOIN Users u ON u.UserID = a.CreatedBy
            WHERE a.IsDraft = 1
              AND EXISTS (SELECT 1 FROM AssignedDraftUsers ad
                          WHERE ad.DraftID = a.DocumentID AND FIND_IN_SET(p_UserID, REPLACE(ad.AssignedTo, ' ', '')))
              AND (v_Keyword = '' OR a.DocumentName LIKE CONCAT('%', v_Keyword, '%'))
        ) s
    ) p
    WHERE p.RowNumber > (v_Page - 1) * v_Size AND p.RowNumber <= v_Page * v_Size
    ORDER BY p.RowNumber;
END //

-- ---- one task ----

-- Who has the task checked out, when it is another user than p_USER_ID (no row otherwise).
CREATE PROCEDURE spGetCheckedOutData(IN p_TASK_ID INT, IN p_USER_ID INT)
BEGIN
    SELECT TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS CheckedOutBy
    FROM Tasks t JOIN Users u ON u.UserID = t.CheckedOutBy
    WHERE t.TaskID = p_TASK_ID AND t.IsCheckedOut = 1 AND t.CheckedOutBy <> p_USER_ID;
END //

-- A task with its document, one row per metadata value of the document (the task's columns on
-- every row; the document's first "file" metadata on them too), then the rights of the user
-- groups on the document. p_OutResult 1 when the task is approved or rejected; p_FolderHirarchy
-- the document's folder path, top folder first, joined by '>'. HighestVersion is the document's
-- newest version, VersionNo the task's.
CREATE PROCEDURE spGetTaskDetailsById_ForHighstVersion(IN p_TaskID INT, OUT p_OutResult INT,
                                                       OUT p_FolderHirarchy VARCHAR(500))
BEGIN
    DECLARE v_Folder INT;
    SELECT IF(t.TaskStatusID IN (2, 3), 1, 0), a.FolderID INTO p_OutResult, v_Folder
    FROM Tasks t JOIN Assets a ON a.DocumentID = t.DocumentID WHERE t.TaskID = p_TaskID;
    SET p_OutResult = COALESCE(p_OutResult, 0);
    CALL spTaskFolderChain(v_Folder);
    SELECT COALESCE(GROUP_CONCAT(FolderName ORDER BY Depth DESC SEPARATOR '>'), '') INTO p_FolderHirarchy
    FROM tmpFolderChain;
    DROP TEMPORARY TABLE tmpFolderChain;

    SELECT t.TaskID, t.VersionNo, bu.BUName, a.BusinessUnitID AS BUID, c.CountryName, a.CountryID, d.DepartmentName,
           a.DepartmentID, a.Description AS documentDescription, dt.DocumentTypeName, a.DocumentTypeID, a.DocumentName,
           t.TaskName, t.DueDate, a.DocumentName AS AssetName, t.TaskDescription, a.FileDataID,
           a.PhysicalFileName AS FileName, a.FileSize, a.PhysicalFileName, t.CreatedOn,
           TRIM(CONCAT_WS(' ', cu.FirstName, cu.LastName)) AS Owner, t.CreatedBy AS OwnerId,
           fnTaskStatusName(t.TaskStatusID) AS TaskStatus, t.IsCheckedOut AS Ischeckedout,
           TRIM(CONCAT_WS(' ', ou.FirstName, ou.LastName)) AS CheckedOutBy, t.CheckedOutBy AS CheckedOutById,
           a.AutoPublishDate, a.ExpiryDate, a.VersionNo AS HighestVersion,
           m.MetadataName, m.MetadataType, am.MetadataValues AS MetadataValue,
           f.FileName AS MetadataFileName, f.FileID AS MetadataFileID, f.FileExtension AS MetadataFileExtension
    FROM Tasks t
    JOIN Assets a ON a.DocumentID = t.DocumentID
    LEFT JOIN BusinessUnits bu ON bu.BusinessUnitID = a.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
    LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
    LEFT JOIN Users cu ON cu.UserID = t.CreatedBy
    LEFT JOIN Users ou ON ou.UserID = t.CheckedOutBy AND t.IsCheckedOut = 1
    LEFT JOIN AssetMetadata am ON am.DocumentID = a.DocumentID
    LEFT JOIN Metadata m ON m.MetadataID = am.MetadataID
    LEFT JOIN AssetFiles f ON f.AssetFileID = (SELECT MIN(AssetFileID) FROM AssetFiles WHERE DocumentID = a.DocumentID)
    WHERE t.TaskID = p_TaskID
    ORDER BY am.AssetMetadataID;

    SELECT r.UserGroupID, g.Name, r.IsComment, r.IsRead, r.IsDownload, r.IsWrite
    FROM Tasks t
    JOIN AssetAccessRights r ON r.DocumentID = t.DocumentID
    LEFT JOIN UserGroups g ON g.UserGroupID = r.UserGroupID
    WHERE t.TaskID = p_TaskID
    ORDER BY g.Name, r.UserGroupID;
END //

-- The comments given on a task (saving its document, approvers' actions), newest first.
CREATE PROCEDURE SP_GetCommentsByTaskId(IN p_TaskID INT)
BEGIN
    SELECT c.Comment AS Comments, c.CreatedOn, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS CreatedBy,
           c.UniqueCommentFileName, c.PhysicalCommentFileName,
           IF(c.UniqueCommentFileName IS NULL, NULL,
              CONCAT(c.UniqueCommentFileName, COALESCE(CONCAT('.', TRIM(LEADING '.' FROM c.FileExtensionID)), ''))) AS ImagePath
    FROM Comments c LEFT JOIN Users u ON u.UserID = c.CreatedBy
    WHERE c.TaskID = p_TaskID
    ORDER BY c.CreatedOn DESC, c.CommentID DESC;
END //

-- The active images (not their web sizes) of a task's document in version p_VersionNo (the
-- task's version when none is given), each with the document's default image and its smallest
-- web size as thumbnail.
CREATE PROCEDURE SP_GetImageDetails(IN p_TaskID INT, IN p_VersionNo VARCHAR(10))
BEGIN
    SELECT a.FileDataID AS AssetID, a.DocumentName AS AssetName, i.ImageID, i.ImageName,
           i.FileExtension AS Extension, i.FileSize AS ImageSize,
           CONCAT('image/', IF(LOWER(TRIM(LEADING '.' FROM i.FileExtension)) = 'jpg', 'jpeg',
                               LOWER(TRIM(LEADING '.' FROM i.FileExtension)))) AS ContentType,
           (SELECT d.ImageID FROM AssetImages d
            WHERE d.DocumentID = a.DocumentID AND d.ParentImageID IS NULL AND d.IsActive = 1
            ORDER BY d.IsDefault DESC, d.ImageID LIMIT 1) AS DefaultImageId,
           i.Height AS height, i.Width AS width,
           (SELECT r.ImageName FROM AssetImages r WHERE r.ParentImageID = i.ImageID AND r.IsActive = 1
            ORDER BY r.Width, r.ImageID LIMIT 1) AS ThumbnailImage
    FROM Tasks t
    JOIN Assets a ON a.DocumentID = t.DocumentID
    JOIN AssetImages i ON i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
    WHERE t.TaskID = p_TaskID AND i.VersionNo = COALESCE(NULLIF(p_VersionNo, ''), t.VersionNo)
    ORDER BY i.ImageID;
END //

-- Each approval level of a task: its name, id and state (Approved or Rejected once an approver
-- of it acted, Pending while the task waits for it, else Not started).
CREATE PROCEDURE SP_GetTaskCurrentFlow(IN p_TaskID INT)
BEGIN
    SELECT CONCAT('Level ', ta.LevelID) AS ApprovalLevelName, ta.LevelID AS ApprovalLevelID,
           CASE WHEN MAX(ta.Status = 2) THEN 'Rejected'
                WHEN MAX(ta.Status = 1) THEN 'Approved'
                WHEN t.TaskStatusID = 1 AND ta.LevelID = t.CurrentLevel THEN 'Pending'
                ELSE 'Not started' END AS TaskStatusName
    FROM Tasks t JOIN TaskApprovers ta ON ta.TaskID = t.TaskID
    WHERE t.TaskID = p_TaskId
    GROUP BY ta.LevelID, t.TaskStatusID, t.CurrentLevel
    ORDER BY ta.LevelID;
END //

-- A task level by level: each level's row carries the task's last level, status and current
-- level, who acted on the level and their comments; the outputs list each level's approvers.
CREATE PROCEDURE SP_GetTaskInfoLevelwise(IN p_TaskId INT, OUT p_ApproversOnLevel1 VARCHAR(1000),
                                         OUT p_ApproversOnLevel2 VARCHAR(1000), OUT p_ApproversOnLevel3 VARCHAR(1000),
                                         OUT p_ApproversOnLevel4 VARCHAR(1000), OUT p_ApproversOnLevel5 VARCHAR(1000))
BEGIN
    SELECT GROUP_CONCAT(IF(ta.LevelID = 1, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)), NULL) ORDER BY ta.TaskApproverID SEPARATOR ', '),
           GROUP_CONCAT(IF(ta.LevelID = 2, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)), NULL) ORDER BY ta.TaskApproverID SEPARATOR ', '),
           GROUP_CONCAT(IF(ta.LevelID = 3, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)), NULL) ORDER BY ta.TaskApproverID SEPARATOR ', '),
           GROUP_CONCAT(IF(ta.LevelID = 4, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)), NULL) ORDER BY ta.TaskApproverID SEPARATOR ', '),
           GROUP_CONCAT(IF(ta.LevelID = 5, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)), NULL) ORDER BY ta.TaskApproverID SEPARATOR ', ')
    INTO p_ApproversOnLevel1, p_ApproversOnLevel2, p_ApproversOnLevel3, p_ApproversOnLevel4, p_ApproversOnLevel5
    FROM TaskApprovers ta LEFT JOIN Users u ON u.UserID = ta.ApproverID
    WHERE ta.TaskID = p_TaskId;

    SELECT (SELECT MAX(LevelID) FROM TaskApprovers WHERE TaskID = t.TaskID) AS MaxApprovalId, t.TaskStatusID,
           t.CurrentLevel AS CurrentApprovelId, ta.LevelID,
           GROUP_CONCAT(IF(ta.Status <> 0, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)), NULL) ORDER BY ta.ActionOn SEPARATOR ', ') AS ApprovedBy,
           GROUP_CONCAT(IF(ta.Status <> 0, ta.Comment, NULL) ORDER BY ta.ActionOn SEPARATOR ', ') AS Comments
    FROM Tasks t
    JOIN TaskApprovers ta ON ta.TaskID = t.TaskID
    LEFT JOIN Users u ON u.UserID = ta.ApproverID
    WHERE t.TaskID = p_TaskId
    GROUP BY t.TaskID, t.TaskStatusID, t.CurrentLevel, ta.LevelID
    ORDER BY ta.LevelID;
END //

-- ---- the workflow ----

-- The action p_Action (1 approve, 2 reject) of approver p_UserId on a pending task whose current
-- level the user approves and has not acted on yet; anything else changes nothing. The action,
-- its comment and time go on the approver's row; a comment or attached file also becomes a
-- comment of the task. A rejection rejects the task and its document; an approval passes the
-- task on to its next level with approvers (whose approvers are then assigned), or approves it
-- after the last. The count (MariaDB sums the rows a CALL writes) is 0 when nothing was recorded.
CREATE PROCEDURE SP_ApproveTaskByTaskId(IN p_TaskId INT, IN p_UserId INT, IN p_Action INT,
                                        IN p_Comment VARCHAR(4000), IN p_UniqueCommentFileName VARCHAR(500),
                                        IN p_PhysicalCommentFileName VARCHAR(500), IN p_FileExtensionID VARCHAR(20))
BEGIN
    DECLARE v_Level INT;
    DECLARE v_Document INT;
    DECLARE v_Next INT;
    DECLARE v_Status INT DEFAULT 1;
    DECLARE v_Ok INT DEFAULT 0;
    -- SET, not SELECT ... INTO, which MariaDB would count among the CALL's rows.
    SET v_Level = (SELECT CurrentLevel FROM Tasks WHERE TaskID = p_TaskId AND TaskStatusID = 1);
    SET v_Document = (SELECT DocumentID FROM Tasks WHERE TaskID = p_TaskId);
    SET v_Ok = COALESCE(p_Action IN (1, 2), 0)
               AND EXISTS (SELECT 1 FROM TaskApprovers WHERE TaskID = p_TaskId AND LevelID = v_Level
                           AND ApproverID = p_UserId AND Status = 0);
    IF v_Ok THEN
        UPDATE TaskApprovers SET Status = p_Action, Comment = p_Comment, ActionOn = NOW()
        WHERE TaskID = p_TaskId AND LevelID = v_Level AND ApproverID = p_UserId;
        IF p_Comment IS NOT NULL OR p_UniqueCommentFileName IS NOT NULL THEN
            INSERT INTO Comments (DocumentID, TaskID, Comment, UniqueCommentFileName, PhysicalCommentFileName,
                                  FileExtensionID, CreatedBy)
            VALUES (v_Document, p_TaskId, p_Comment, p_UniqueCommentFileName, p_PhysicalCommentFileName,
                    p_FileExtensionID, p_UserId);
        END IF;
        IF p_Action = 2 THEN
            SET v_Status = 3;
            UPDATE Assets SET Status = 2, UpdatedBy = p_UserId, UpdatedOn = NOW() WHERE DocumentID = v_Document;
        ELSE
            SET v_Next = (SELECT MIN(LevelID) FROM TaskApprovers WHERE TaskID = p_TaskId AND LevelID > v_Level);
            IF v_Next IS NULL THEN
                SET v_Status = 2;
            ELSE
                UPDATE TaskApprovers SET AssignedOn = NOW() WHERE TaskID = p_TaskId AND LevelID = v_Next;
            END IF;
        END IF;
    END IF;
    UPDATE Tasks SET TaskStatusID = v_Status, CurrentLevel = COALESCE(v_Next, CurrentLevel),
           UpdatedBy = p_UserId, UpdatedOn = NOW()
    WHERE TaskID = p_TaskId AND v_Ok;
END //

-- Checks a task out to p_userid ('Checked out'), or back in when that user has it ('Checked
-- in'); a task another user has out stays so ('Checked out by <name>'). NULL for no such task.
CREATE PROCEDURE SP_UpdateIscheckedOutByTaskId(IN p_TaskId INT, IN p_userid INT, OUT p_Result VARCHAR(100))
BEGIN
    DECLARE v_Out INT;
    DECLARE v_By INT;
    SET p_Result = NULL;
    SELECT IsCheckedOut, CheckedOutBy INTO v_Out, v_By FROM Tasks WHERE TaskID = p_TaskId;
    IF v_Out = 0 THEN
        UPDATE Tasks SET IsCheckedOut = 1, CheckedOutBy = p_userid, CheckedOutDate = NOW() WHERE TaskID = p_TaskId;
        SET p_Result = 'Checked out';
    ELSEIF v_By = p_userid THEN
        UPDATE Tasks SET IsCheckedOut = 0, CheckedOutBy = NULL, CheckedOutDate = NULL WHERE TaskID = p_TaskId;
        SET p_Result = 'Checked in';
    ELSEIF v_Out = 1 THEN
        SELECT CONCAT('Checked out by ', TRIM(CONCAT_WS(' ', FirstName, LastName))) INTO p_Result
        FROM Users WHERE UserID = v_By;
    END IF;
END //

-- Publishes the document of an approved task into the published documents, by p_publishedBy;
-- the count is 1 when it was not published yet, else 0.
CREATE PROCEDURE SP_InsertIntotbldocuments(IN p_TaskId INT, IN p_publishedBy VARCHAR(50))
BEGIN
    UPDATE Assets a JOIN Tasks t ON t.DocumentID = a.DocumentID
    SET a.Status = 1, a.PublishedBy = CAST(NULLIF(TRIM(p_publishedBy), '') AS INT), a.PublishedOn = NOW(),
        a.UpdatedBy = CAST(NULLIF(TRIM(p_publishedBy), '') AS INT), a.UpdatedOn = NOW()
    WHERE t.TaskID = p_TaskId AND t.TaskStatusID = 2 AND a.Status <> 1;
END //

-- The approvers not yet told of a task that waits for them (the current level of a pending
-- task, not acted on, mail not sent), one row per approver (TaskBucketID): the approver's
-- name and e-mail, who started the task and when the level was assigned.
CREATE PROCEDURE spGetApproversForEmail()
BEGIN
    SELECT ta.TaskApproverID AS TaskBucketID, ta.TaskID, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS AssignedTo,
           u.EmailID, TRIM(CONCAT_WS(' ', cu.FirstName, cu.LastName)) AS AssignedBy, ta.AssignedOn
    FROM TaskApprovers ta
    JOIN Tasks t ON t.TaskID = ta.TaskID AND t.TaskStatusID = 1 AND ta.LevelID = t.CurrentLevel
    JOIN Users u ON u.UserID = ta.ApproverID
    LEFT JOIN Users cu ON cu.UserID = t.CreatedBy
    WHERE ta.Status = 0 AND ta.IsMailSent = 0
    ORDER BY ta.TaskApproverID;
END //

-- Marks an approver's notification as sent; the count is 1 for a known one.
CREATE PROCEDURE spSetApproverMailStatus(IN p_TaskBucketID INT)
BEGIN
    UPDATE TaskApprovers SET IsMailSent = 1 WHERE TaskApproverID = p_TaskBucketID;
END //

-- Replaces the user groups' rights on the document of a task (p_DocumentID when given, else the
-- task's) by @AccessRights; result 1 when the document exists, else 0.
CREATE PROCEDURE UpdateTaskAccessRight(IN p_TaskID INT, IN p_UserID INT, IN p_DocumentID INT)
BEGIN
    DECLARE v_Document INT DEFAULT NULLIF(p_DocumentID, 0);
    IF v_Document IS NULL THEN
        SELECT DocumentID INTO v_Document FROM Tasks WHERE TaskID = p_TaskID;
    END IF;
    SET v_Document = (SELECT DocumentID FROM Assets WHERE DocumentID = v_Document);
    IF v_Document IS NOT NULL THEN
        DELETE FROM AssetAccessRights WHERE DocumentID = v_Document;
        INSERT INTO AssetAccessRights (DocumentID, UserGroupID, IsRead, IsWrite, IsDownload, IsComment)
        SELECT v_Document, UserGroupID, MAX(COALESCE(IsRead, 0)), MAX(COALESCE(IsWrite, 0)),
               MAX(COALESCE(IsDownload, 0)), MAX(COALESCE(IsComment, 0))
        FROM tvp_AccessRights GROUP BY UserGroupID;
        UPDATE Assets SET UpdatedBy = p_UserID, UpdatedOn = NOW() WHERE DocumentID = v_Document;
    END IF;
    SELECT IF(v_Document IS NULL, 0, 1) AS result;
END //

-- ---- publishing ----

-- What the publishing job has to do, one row per image of the document (web sizes with their
-- RasterImageID; ImageID 0 when it has none): the approved tasks whose document is not published
-- yet and whose auto-publish date has come. Type 1: publish.
CREATE PROCEDURE spGetApprovedTaskForPublish()
BEGIN
    SELECT t.TaskID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.FileDataID,
           COALESCE(i.ParentImageID, i.ImageID, 0) AS ImageID, i.ImageName,
           IF(i.ParentImageID IS NULL, 0, i.ImageID) AS RasterImageID, t.VersionNo, 1 AS Type
    FROM Tasks t
    JOIN Assets a ON a.DocumentID = t.DocumentID
    LEFT JOIN AssetImages i ON i.DocumentID = a.DocumentID AND i.IsActive = 1
    WHERE t.TaskStatusID = 2 AND a.Status = 0 AND a.IsDraft = 0 AND a.AutoPublishDate <= NOW()
      AND t.TaskID = (SELECT MAX(TaskID) FROM Tasks WHERE DocumentID = t.DocumentID)
    ORDER BY t.TaskID, COALESCE(i.ParentImageID, i.ImageID), i.ImageID;
END //

-- Publishes the document of approved task p_TaskId that spGetApprovedTaskForPublish listed. The
-- count is 1 when done.
CREATE PROCEDURE spAutoPublishTask(IN p_TaskId INT, IN p_Type INT)
BEGIN
    UPDATE Assets a JOIN Tasks t ON t.DocumentID = a.DocumentID
    SET a.Status = 1, a.PublishedOn = NOW(), a.UpdatedOn = NOW()
    WHERE t.TaskID = p_TaskId AND t.TaskStatusID = 2 AND a.Status = 0 AND a.AutoPublishDate <= NOW();
END //

DELIMITER ;
