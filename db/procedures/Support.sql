-- Support tickets (ISupport): a user raises a ticket (subject, description, an attached file) and
-- replies to it; every call is scoped to the ticket's user. Lists are paged (PageIndex from 1;
-- PageSize 0 gives every row).
DELIMITER //

-- A new ticket of p_UserId; Result is its SupportId.
CREATE PROCEDURE AddSupportItem(IN p_UserId INT, IN p_SubjectName VARCHAR(500), IN p_Description TEXT,
    IN p_CreatedBy INT, IN p_CreatedDate DATETIME, IN p_UpdatedBy INT, IN p_UpdatedDate DATETIME,
    IN p_FileDataId INT, IN p_FileName VARCHAR(500), IN p_FileExtensionId INT, IN p_FileExtension VARCHAR(20))
BEGIN
    INSERT INTO SupportItems (UserId, SubjectName, Description, FileDataId, FileName, FileExtensionId, FileExtension,
                              CreatedBy, CreatedDate, UpdatedBy, UpdatedDate)
    VALUES (p_UserId, p_SubjectName, p_Description, p_FileDataId, p_FileName, p_FileExtensionId, p_FileExtension,
            COALESCE(NULLIF(p_CreatedBy, 0), p_UserId), COALESCE(p_CreatedDate, NOW()),
            COALESCE(NULLIF(p_UpdatedBy, 0), NULLIF(p_CreatedBy, 0), p_UserId), COALESCE(p_UpdatedDate, p_CreatedDate, NOW()));
    SELECT LAST_INSERT_ID() AS Result;
END //

-- One page of the tickets of p_UserId, narrowed by ticket id (p_SupportId > 0) and by the user's
-- name (p_UserName, part of the user name or full name); sorted by SubjectName, CreatedDate or
-- UpdatedDate (the default), ASC or DESC (the default).
CREATE PROCEDURE GetSupportItemList(IN p_UserId INT, IN p_UserName VARCHAR(256), IN p_SupportId INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10), IN p_PageIndex INT, IN p_PageSize INT)
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    DECLARE v_desc INT DEFAULT UPPER(IFNULL(p_SortOrder, 'DESC')) <> 'ASC';
    SELECT * FROM (
        SELECT s.SupportId, s.SubjectName, s.Description, s.CreatedDate, s.CreatedBy, s.UpdatedDate, s.UpdatedBy,
               s.FileExtensionId, s.FileExtension AS ExtensionType, x.ImagePath, s.FileName, s.FileDataId,
               s.UserId, u.UserName,
               ROW_NUMBER() OVER (ORDER BY
                   IF(v_desc, NULL, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'subjectname' THEN s.SubjectName
                       WHEN 'createddate' THEN DATE_FORMAT(s.CreatedDate, '%Y%m%d%H%i%s')
                       ELSE DATE_FORMAT(s.UpdatedDate, '%Y%m%d%H%i%s') END),
                   IF(v_desc, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'subjectname' THEN s.SubjectName
                       WHEN 'createddate' THEN DATE_FORMAT(s.CreatedDate, '%Y%m%d%H%i%s')
                       ELSE DATE_FORMAT(s.UpdatedDate, '%Y%m%d%H%i%s') END, NULL) DESC,
                   s.SupportId) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM SupportItems s
        LEFT JOIN Users u ON u.UserID = s.UserId
        LEFT JOIN FileExtensions x ON x.FileExtensionID = s.FileExtensionId
        WHERE s.UserId = p_UserId
          AND (IFNULL(p_SupportId, 0) = 0 OR s.SupportId = p_SupportId)
          AND (IFNULL(p_UserName, '') = '' OR u.UserName LIKE CONCAT('%', p_UserName, '%')
               OR CONCAT_WS(' ', u.FirstName, u.LastName) LIKE CONCAT('%', p_UserName, '%'))
    ) r
    WHERE r.RowNumber > v_skip AND r.RowNumber <= v_skip + v_size
    ORDER BY r.RowNumber;
END //

-- Ticket p_SupportId of user p_UserId (no row for another user's ticket), then its replies in
-- the order they were given.
CREATE PROCEDURE GetSupportRequestDetail(IN p_SupportId INT, IN p_UserId INT)
BEGIN
    SELECT s.SupportId, s.SubjectName, s.Description, s.FileDataId, s.FileName, s.FileExtensionId,
           s.FileExtension AS FileExtensionType, x.ImagePath, s.CreatedBy, s.UpdatedBy, s.CreatedDate, s.UpdatedDate,
           s.Status, s.UserId, u.UserName
    FROM SupportItems s
    LEFT JOIN Users u ON u.UserID = s.UserId
    LEFT JOIN FileExtensions x ON x.FileExtensionID = s.FileExtensionId
    WHERE s.SupportId = p_SupportId AND s.UserId = p_UserId;
    SELECT r.SupportId, r.SupportReplyId, r.SupportReply, r.UserId, u.UserName, r.CreatedBy, r.UpdatedBy,
           r.CreatedDate, r.UpdatedDate, r.Status
    FROM SupportReplies r
    JOIN SupportItems s ON s.SupportId = r.SupportId AND s.UserId = p_UserId
    LEFT JOIN Users u ON u.UserID = r.UserId
    WHERE r.SupportId = p_SupportId
    ORDER BY r.CreatedDate, r.SupportReplyId;
END //

-- A reply of p_UserId to their ticket p_SupportId (nothing for another user's ticket); the ticket
-- is marked updated and comes back with its replies.
CREATE PROCEDURE spReplySupportItem(IN p_UserId INT, IN p_SupportId INT, IN p_ReplyText TEXT)
BEGIN
    INSERT INTO SupportReplies (SupportId, UserId, SupportReply, CreatedBy, UpdatedBy)
    SELECT SupportId, p_UserId, p_ReplyText, p_UserId, p_UserId FROM SupportItems
    WHERE SupportId = p_SupportId AND UserId = p_UserId;
    UPDATE SupportItems SET UpdatedBy = p_UserId, UpdatedDate = NOW()
    WHERE SupportId = p_SupportId AND UserId = p_UserId;
    CALL GetSupportRequestDetail(p_SupportId, p_UserId);
END //

DELIMITER ;
