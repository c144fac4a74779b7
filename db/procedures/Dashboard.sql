-- Dashboard procedures (DashboardAccess): the comments on a user's documents and the calendar of
-- document expiry dates. The dashboard's tasks and folder names come from the tasks procedures
-- (spGetTaskDetailData, spGetFolderHierarchy), its notifications and alerts from Notifications.sql.
DELIMITER //

-- The comments on the documents user p_UserID created, with who wrote them, sorted by p_SortBy
-- (FileName/FriendlyFileName, UserName/UpdatedBy, Comment; else the date) in p_SortOrder (ASC/0
-- or DESC/1; DESC when not given), into temporary table tmp_usercomments (RowNo in order).
CREATE PROCEDURE spUserCommentRows(IN p_UserID INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_Desc INT DEFAULT UPPER(COALESCE(NULLIF(p_SortOrder, ''), 'DESC')) IN ('DESC', '1');
    DROP TEMPORARY TABLE IF EXISTS tmp_usercomments;
    CREATE TEMPORARY TABLE tmp_usercomments AS
    SELECT ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, k.SortKey) ASC, IF(v_Desc, k.SortKey, NULL) DESC,
                                       k.CommentID DESC) AS RowNo, k.*
    FROM (
        SELECT c.CommentID, c.DocumentID, c.Comment, c.CreatedOn, a.PhysicalFileName, a.DocumentName, u.UserName,
               CASE LOWER(COALESCE(p_SortBy, ''))
                   WHEN 'filename' THEN a.DocumentName
                   WHEN 'friendlyfilename' THEN a.DocumentName
                   WHEN 'username' THEN u.UserName
                   WHEN 'updatedby' THEN u.UserName
                   WHEN 'comment' THEN c.Comment
                   ELSE DATE_FORMAT(c.CreatedOn, '%Y%m%d%H%i%s')
               END AS SortKey
        FROM Comments c
        JOIN Assets a ON a.DocumentID = c.DocumentID
        LEFT JOIN Users u ON u.UserID = c.CreatedBy
        WHERE a.CreatedBy = p_UserID AND a.IsActive = 1
    ) k;
END //

-- Every comment on the user's documents, newest first; TotalCount counts them.
CREATE PROCEDURE spGetUserCommentData(IN p_USER_ID INT)
BEGIN
    DECLARE v_Total INT;
    CALL spUserCommentRows(p_USER_ID, NULL, NULL);
    SELECT COUNT(*) INTO v_Total FROM tmp_usercomments;
    SELECT PhysicalFileName AS PHYSICALFILENAME, UserName AS USERNAME, CreatedOn AS UPDATEDON, Comment AS COMMENT,
           DocumentID AS DOCUMENTID, v_Total AS TotalCount
    FROM tmp_usercomments ORDER BY RowNo;
    DROP TEMPORARY TABLE tmp_usercomments;
END //

-- One page (p_PageIndex from 1) of the comments on the user's documents, sorted as asked;
-- TotalRecords counts them all.
CREATE PROCEDURE spGetUserCommentList(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
                                      IN p_SortOrder VARCHAR(10), IN p_UserID INT)
BEGIN
    DECLARE v_Page INT DEFAULT GREATEST(COALESCE(p_PageIndex, 1), 1);
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 10);
    DECLARE v_Total INT;
    CALL spUserCommentRows(p_UserID, p_SortBy, p_SortOrder);
    SELECT COUNT(*) INTO v_Total FROM tmp_usercomments;
    SELECT DocumentName AS FRIENDLYFILENAME, UserName AS USERNAME, CreatedOn AS UPDATEDON, Comment AS COMMENT,
           DocumentID, v_Total AS TotalRecords
    FROM tmp_usercomments
    WHERE RowNo > (v_Page - 1) * v_Size AND RowNo <= v_Page * v_Size
    ORDER BY RowNo;
    DROP TEMPORARY TABLE tmp_usercomments;
END //

-- The calendar: published, active documents whose expiry date falls between the two dates
-- (whole days), soonest first; only those user p_UserID may read when a user is given.
CREATE PROCEDURE spGetCalendarEvents(IN p_UserID BIGINT, IN p_StartDate DATETIME, IN p_EndDate DATETIME)
BEGIN
    SELECT a.DocumentID, a.DocumentName AS FriendlyFileName, a.ExpiryDate
    FROM Assets a
    WHERE a.ExpiryDate >= DATE(p_StartDate) AND a.ExpiryDate < DATE(p_EndDate) + INTERVAL 1 DAY
      AND a.Status = 1 AND a.IsActive = 1 AND a.IsDraft = 0 AND a.IsArchived = 0
      AND (p_UserID IS NULL OR fnAssetReadable(a.DocumentID, p_UserID) = 1)
    ORDER BY a.ExpiryDate, a.DocumentID;
END //

-- One calendar event: the document with its hierarchy names and its default image.
CREATE PROCEDURE spGetCalendarEventInfo(IN p_DocumentID INT)
BEGIN
    SELECT a.BusinessUnitID AS BUID, bu.BUName, a.CountryID, c.CountryName, a.DepartmentID, d.DepartmentName,
           a.DocumentTypeID, dt.DocumentTypeName, a.DocumentID, a.DocumentName AS FriendlyFileName,
           a.Description AS DocumentDescription,
           (SELECT i.ImageName FROM AssetImages i
            WHERE i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
            ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1) AS ImageName,
           a.CreatedOn, a.FileDataID, a.AssetNo
    FROM Assets a
    LEFT JOIN BusinessUnits bu ON bu.BusinessUnitID = a.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
    LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
    WHERE a.DocumentID = p_DocumentID;
END //

DELIMITER ;
