-- Exchange (IExchange): documents shared by one user with others by e-mail (ExchangeUsers, which
-- IDocumentAccess.AddExhangeUsers writes; an AssetID is a document's FileDataID), the comments
-- given on them (Comments rows with IsExchange 1) and the e-mails still to send.
DELIMITER //

-- The rows of the exchange lists: the document of each exchange with its place, default image and
-- the user who shared it.
CREATE VIEW ExchangeRows AS
SELECT x.ExchangeID, x.FromUserID, x.ToUserID, x.ToEmailId, x.CreatedDate, a.FileDataID AS AssetID,
       a.DocumentName AS AssetName, a.Description AS AssetDescription, a.BusinessUnitID AS BUID, b.BUName, a.CountryID,
       c.CountryName, a.DocumentTypeID, t.DocumentTypeName, d.DepartmentName, a.DepartmentID,
       x.FromUserID AS CreatedBy, u.UserName AS CreatedByUserName, a.FileSize, IFNULL(a.FileSizeInKB, 0) AS FileSizeInKB,
       (SELECT i.ImageName FROM AssetImages i WHERE i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
        ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1) AS AssetImageName,
       a.DocumentID, a.IsDraft
FROM ExchangeUsers x
JOIN Assets a ON a.DocumentID = (SELECT MAX(o.DocumentID) FROM Assets o WHERE o.FileDataID = x.AssetID AND o.IsActive = 1)
LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID
LEFT JOIN Countries c ON c.CountryID = a.CountryID
LEFT JOIN DocumentTypes t ON t.DocumentTypeID = a.DocumentTypeID
LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
LEFT JOIN Users u ON u.UserID = x.FromUserID //

-- One page (p_PageIndex from 1, p_PageSize rows; 0 or less: all) of the documents shared with user
-- p_UserId, then one page of those the user shared, one row a document with the user names it went
-- to (ToUserList); each sorted by AssetName or, the default, by CreatedDate, DESC (the default) or
-- ASC. TotalRecords counts the rows of each set.
CREATE PROCEDURE GetExchangedDocumentsForUserId(IN p_UserId INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    DECLARE v_name INT DEFAULT LOWER(IFNULL(p_SortBy, '')) = 'assetname';
    DECLARE v_asc INT DEFAULT UPPER(IFNULL(p_SortOrder, '')) = 'ASC';
    SELECT * FROM (
        SELECT r.*, COUNT(*) OVER () AS TotalRecords,
               ROW_NUMBER() OVER (ORDER BY IF(v_asc, IF(v_name, r.AssetName, r.CreatedDate), NULL),
                   IF(v_asc, NULL, IF(v_name, r.AssetName, r.CreatedDate)) DESC, r.ExchangeID DESC) AS RowNumber
        FROM ExchangeRows r
        WHERE r.ToUserID = p_UserId
    ) p
    WHERE p.RowNumber > v_skip AND p.RowNumber <= v_skip + v_size
    ORDER BY p.RowNumber;
    SELECT * FROM (
        SELECT r.AssetID, r.AssetName, r.AssetDescription, r.BUID, r.BUName, r.CountryID, r.CountryName, r.DocumentTypeID,
               r.DocumentTypeName, r.DepartmentName, r.DepartmentID, r.CreatedBy, r.CreatedByUserName, r.FileSize,
               r.FileSizeInKB, MAX(r.CreatedDate) AS CreatedDate, r.AssetImageName, r.DocumentID, r.IsDraft,
               GROUP_CONCAT(COALESCE(u.UserName, r.ToEmailId) ORDER BY r.ExchangeID SEPARATOR ', ') AS ToUserList,
               COUNT(*) OVER () AS TotalRecords,
               ROW_NUMBER() OVER (ORDER BY IF(v_asc, IF(v_name, r.AssetName, MAX(r.CreatedDate)), NULL),
                   IF(v_asc, NULL, IF(v_name, r.AssetName, MAX(r.CreatedDate))) DESC, r.DocumentID DESC) AS RowNumber
        FROM ExchangeRows r LEFT JOIN Users u ON u.UserID = r.ToUserID
        WHERE r.FromUserID = p_UserId
        GROUP BY r.AssetID, r.AssetName, r.AssetDescription, r.BUID, r.BUName, r.CountryID, r.CountryName, r.DocumentTypeID,
                 r.DocumentTypeName, r.DepartmentName, r.DepartmentID, r.CreatedBy, r.CreatedByUserName, r.FileSize,
                 r.FileSizeInKB, r.AssetImageName, r.DocumentID, r.IsDraft
    ) p
    WHERE p.RowNumber > v_skip AND p.RowNumber <= v_skip + v_size
    ORDER BY p.RowNumber;
END //

-- A comment of p_UserId on the document p_AssetID (its FileDataID) or, without one, on draft
-- p_DraftID, with an attached file when one is named; p_Result is the new comment's id, 0 for an
-- unknown document. p_CheckOutTime is taken as sent and not kept.
CREATE PROCEDURE InsertExchangeComments(IN p_UserId INT, IN p_AssetID VARCHAR(100), IN p_DraftID INT, IN p_Comment VARCHAR(4000),
    IN p_UniqueCommentFileName VARCHAR(500), IN p_PhysicalCommentFileName VARCHAR(500), IN p_FileExtensionID VARCHAR(20),
    OUT p_Result BIGINT, IN p_CheckOutTime VARCHAR(50))
BEGIN
    DECLARE v_doc INT;
    IF IFNULL(p_AssetID, '') <> '' THEN
        SET v_doc = (SELECT MAX(DocumentID) FROM Assets WHERE FileDataID = p_AssetID AND IsActive = 1);
    ELSE
        SET v_doc = (SELECT DocumentID FROM Assets WHERE DocumentID = p_DraftID AND IsDraft = 1 AND IsActive = 1);
    END IF;
    IF v_doc IS NULL THEN
        SET p_Result = 0;
    ELSE
        INSERT INTO Comments (DocumentID, Comment, UniqueCommentFileName, PhysicalCommentFileName, FileExtensionID, CreatedBy, IsExchange)
        VALUES (v_doc, p_Comment, p_UniqueCommentFileName, p_PhysicalCommentFileName, p_FileExtensionID, p_UserId, 1);
        SET p_Result = LAST_INSERT_ID();
    END IF;
END //

-- The exchange comments on document p_AssetID (its FileDataID), oldest first; ImagePath names the
-- attached file (its unique name with the extension), as the document comments do.
CREATE PROCEDURE GetExchangeCommentsbyAssetID(IN p_AssetID VARCHAR(100))
BEGIN
    SELECT a.FileDataID AS AssetID, c.Comment, c.CreatedOn AS CreatedDate, c.CreatedBy, u.UserName AS CreatedByUserName,
           c.UniqueCommentFileName, c.PhysicalCommentFileName,
           IF(c.UniqueCommentFileName IS NULL, NULL,
              CONCAT(c.UniqueCommentFileName, COALESCE(CONCAT('.', TRIM(LEADING '.' FROM c.FileExtensionID)), ''))) AS ImagePath
    FROM Comments c
    JOIN Assets a ON a.DocumentID = c.DocumentID
    LEFT JOIN Users u ON u.UserID = c.CreatedBy
    WHERE c.IsExchange = 1 AND a.FileDataID = p_AssetID
    ORDER BY c.CreatedOn, c.CommentID;
END //

-- The exchanges whose e-mail has not been sent yet, oldest first.
CREATE PROCEDURE spGetExchangeEmailData()
BEGIN
    SELECT r.ExchangeID, r.AssetID, r.AssetName, f.UserName AS FromUserName, t.UserName AS ToUserName,
           TRIM(CONCAT_WS(' ', t.FirstName, t.LastName)) AS ToUserFullName, r.ToEmailId, r.CreatedDate,
           TRIM(CONCAT_WS(' ', f.FirstName, f.LastName)) AS FromUserFullName, r.ToUserID, r.AssetDescription
    FROM ExchangeRows r
    JOIN ExchangeUsers x ON x.ExchangeID = r.ExchangeID AND x.IsEmailSent = 0
    LEFT JOIN Users f ON f.UserID = r.FromUserID
    LEFT JOIN Users t ON t.UserID = r.ToUserID
    ORDER BY r.CreatedDate, r.ExchangeID;
END //

-- Marks the e-mails of the exchanges p_ArrayExchangeID (ids joined by commas) sent; the count is
-- the caller's answer.
CREATE PROCEDURE spUpdateEmailExchange(IN p_ArrayExchangeID VARCHAR(8000))
BEGIN
    UPDATE ExchangeUsers SET IsEmailSent = 1
    WHERE IsEmailSent = 0 AND FIND_IN_SET(ExchangeID, REPLACE(IFNULL(p_ArrayExchangeID, ''), ' ', '')) > 0;
END //

DELIMITER ;
