-- Favourites (IFavouritesAccess): a user's favourite folders (a tree; a ParentFavFolderID of 0
-- from the caller is the top), the favourites in them (a document, a draft or a folder of a
-- document type), the favourite documents as a flat list, and the user's drafts. Lists of ids
-- arrive as text joined by commas. Result codes as the caller reads them: create gives the new
-- id, 0 for a name already used in that folder, -1 for a parent that is not the user's; rename and
-- delete give 1, or 0 for a folder the user does not have; the document jobs give 1 when done.
DELIMITER //

-- 1 when favourite folder p_FavFolderID is one of the folders in p_List or lies inside one.
CREATE FUNCTION fnFavFolderUnder(p_FavFolderID INT, p_List VARCHAR(8000)) RETURNS INT
READS SQL DATA
BEGIN
    DECLARE v_ID INT DEFAULT p_FavFolderID;
    DECLARE v_Depth INT DEFAULT 0;
    WHILE v_ID IS NOT NULL AND v_Depth < 100 DO
        IF FIND_IN_SET(v_ID, p_List) > 0 THEN
            RETURN 1;
        END IF;
        SET v_ID = (SELECT ParentFavFolderID FROM FavouriteFolders WHERE FavFolderID = v_ID);
        SET v_Depth = v_Depth + 1;
    END WHILE;
    RETURN 0;
END //

-- The names of favourite folder p_FavFolderID and the folders above it, from the top, joined by
-- '/'; '' for the top.
CREATE FUNCTION fnFavFolderPath(p_FavFolderID INT) RETURNS VARCHAR(4000)
READS SQL DATA
BEGIN
    DECLARE v_Path VARCHAR(4000) DEFAULT '';
    DECLARE v_ID INT DEFAULT p_FavFolderID;
    DECLARE v_Name VARCHAR(256);
    DECLARE v_Depth INT DEFAULT 0;
    WHILE v_ID IS NOT NULL AND v_Depth < 100 DO
        SET v_Name = NULL;
        SELECT FavFolderName, ParentFavFolderID INTO v_Name, v_ID FROM FavouriteFolders WHERE FavFolderID = v_ID;
        IF v_Name IS NULL THEN
            SET v_ID = NULL;
        ELSE
            SET v_Path = IF(v_Path = '', v_Name, CONCAT(v_Name, '/', v_Path));
        END IF;
        SET v_Depth = v_Depth + 1;
    END WHILE;
    RETURN v_Path;
END //

-- The rows of a favourites page, filled by the listing procedures and paged by spFavPage.
CREATE PROCEDURE spFavRowsStart()
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_FavRows;
    CREATE TEMPORARY TABLE tmp_FavRows (
        FavFolderID INT, FavFolderName VARCHAR(256), ParentFavFolderID INT, FolderId INT, FolderName VARCHAR(256),
        FavouritesID INT, DocumentName VARCHAR(500), BUID INT, BUName VARCHAR(256), CreatedOn DATETIME,
        UpdatedOn DATETIME, IsFolder INT, IsFavouriteFolder INT, IsFavouriteDoc INT, DocumentTypeID INT,
        DocumentTypeName VARCHAR(256), DepartmentID INT, DepartmentName VARCHAR(256), FileExtensionID INT,
        FileExtensionType VARCHAR(20), FileExtImage VARCHAR(500), FileDataID VARCHAR(64), FileName VARCHAR(500),
        FriendlyFileName VARCHAR(500), DocumentID INT, FileSize VARCHAR(50), DocumentDescription TEXT,
        PhysicalFileName VARCHAR(500));
END //

-- Adds the documents p_Where picks (Assets a; p_FavFolderID the folder they are listed in) to
-- tmp_FavRows; IsFavouriteDoc and FavouritesID tell whether user p_UserID holds each as a favourite.
CREATE PROCEDURE spFavAddDocuments(IN p_UserID INT, IN p_FavFolderID INT, IN p_Where VARCHAR(1000))
BEGIN
    SET @fav_sql = CONCAT(
        'INSERT INTO tmp_FavRows SELECT ff.FavFolderID, ff.FavFolderName, ff.ParentFavFolderID, a.FolderID, f.FolderName, ',
        'IFNULL(fv.FavouritesID, 0), a.DocumentName, a.BusinessUnitID, b.BUName, a.CreatedOn, a.UpdatedOn, 0, 0, ',
        'fv.FavouritesID IS NOT NULL, a.DocumentTypeID, t.DocumentTypeName, a.DepartmentID, d.DepartmentName, ',
        'x.FileExtensionID, a.ExtensionType, x.ImagePath, a.FileDataID, a.DocumentName, a.DocumentName, a.DocumentID, ',
        'a.FileSize, a.Description, a.PhysicalFileName ',
        'FROM Assets a ',
        'LEFT JOIN Favourites fv ON fv.FavouritesID = (SELECT MIN(o.FavouritesID) FROM Favourites o ',
        '     WHERE o.UserID = ? AND o.DocumentID = a.DocumentID) ',
        'LEFT JOIN FavouriteFolders ff ON ff.FavFolderID = ? ',
        'LEFT JOIN DocumentTypeFolders f ON f.FolderID = a.FolderID ',
        'LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID ',
        'LEFT JOIN DocumentTypes t ON t.DocumentTypeID = a.DocumentTypeID ',
        'LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID ',
        'LEFT JOIN FileExtensions x ON x.Extension = TRIM(LEADING ''.'' FROM a.ExtensionType) ',
        'WHERE a.IsActive = 1 AND ', p_Where);
    SET @fav_user = p_UserID, @fav_folder = p_FavFolderID;
    PREPARE fav_stmt FROM @fav_sql;
    EXECUTE fav_stmt USING @fav_user, @fav_folder;
    DEALLOCATE PREPARE fav_stmt;
END //

-- One page of tmp_FavRows: folders first, then by DocumentName (the default), CreatedOn or
-- UpdatedOn, ASC (the default) or DESC; RowNumber and TotalRecords on every row.
CREATE PROCEDURE spFavPage(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    DECLARE v_desc INT DEFAULT UPPER(IFNULL(p_SortOrder, '')) IN ('DESC', '1');
    SELECT * FROM (
        SELECT r.*,
               ROW_NUMBER() OVER (ORDER BY r.IsFolder DESC,
                   IF(v_desc, NULL, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'createdon' THEN DATE_FORMAT(r.CreatedOn, '%Y%m%d%H%i%s')
                       WHEN 'updatedon' THEN DATE_FORMAT(r.UpdatedOn, '%Y%m%d%H%i%s') ELSE r.DocumentName END),
                   IF(v_desc, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'createdon' THEN DATE_FORMAT(r.CreatedOn, '%Y%m%d%H%i%s')
                       WHEN 'updatedon' THEN DATE_FORMAT(r.UpdatedOn, '%Y%m%d%H%i%s') ELSE r.DocumentName END, NULL) DESC,
                   r.FavouritesID, r.FavFolderID, r.DocumentID) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM tmp_FavRows r
    ) p
    WHERE p.RowNumber > v_skip AND p.RowNumber <= v_skip + v_size
    ORDER BY p.RowNumber;
    DROP TEMPORARY TABLE IF EXISTS tmp_FavRows;
END //

-- The content of favourite folder p_ParentFolderId (0: the top) of user p_UserId, one page of it:
-- its sub-folders, the document-type folders and the documents (and drafts) held in it; then all
-- the user's favourite folders; then the path of the folder as Result.
CREATE PROCEDURE spGetFavouriteItemListMain(IN p_UserId INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10), IN p_ParentFolderId INT)
BEGIN
    DECLARE v_parent INT DEFAULT NULLIF(p_ParentFolderId, 0);
    CALL spFavRowsStart();
    INSERT INTO tmp_FavRows (FavFolderID, FavFolderName, ParentFavFolderID, FavouritesID, DocumentName, CreatedOn,
                             UpdatedOn, IsFolder, IsFavouriteFolder, IsFavouriteDoc)
    SELECT FavFolderID, FavFolderName, ParentFavFolderID, 0, FavFolderName, CreatedOn, UpdatedOn, 1, 1, 0
    FROM FavouriteFolders WHERE UserID = p_UserId AND ParentFavFolderID <=> v_parent;
    INSERT INTO tmp_FavRows (FavFolderID, FavFolderName, ParentFavFolderID, FolderId, FolderName, FavouritesID,
                             DocumentName, CreatedOn, UpdatedOn, IsFolder, IsFavouriteFolder, IsFavouriteDoc,
                             DocumentTypeID, DocumentTypeName)
    SELECT ff.FavFolderID, ff.FavFolderName, ff.ParentFavFolderID, f.FolderID, f.FolderName, fv.FavouritesID,
           f.FolderName, fv.CreatedOn, fv.UpdatedOn, 1, 0, 0, f.DocumentTypeID, t.DocumentTypeName
    FROM Favourites fv
    JOIN DocumentTypeFolders f ON f.FolderID = fv.FolderID
    LEFT JOIN DocumentTypes t ON t.DocumentTypeID = f.DocumentTypeID
    LEFT JOIN FavouriteFolders ff ON ff.FavFolderID = fv.FavFolderID
    WHERE fv.UserID = p_UserId AND fv.FavFolderID <=> v_parent AND fv.DocumentID IS NULL;
    CALL spFavAddDocuments(p_UserId, v_parent, CONCAT('EXISTS (SELECT 1 FROM Favourites h WHERE h.UserID = ', p_UserId,
        ' AND h.DocumentID = a.DocumentID AND h.FavFolderID <=> ', IFNULL(v_parent, 'NULL'), ')'));
    CALL spFavPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);
    SELECT FavFolderID, FavFolderName, ParentFavFolderID FROM FavouriteFolders WHERE UserID = p_UserId
    ORDER BY FavFolderName, FavFolderID;
    SELECT fnFavFolderPath(v_parent) AS Result;
END //

-- One page of document-type folder p_ParentFolderId opened from favourite folder p_FavFolderId:
-- its sub-folders and the published documents in it that user p_UserId may read; then its path
-- (the favourite folder's path, then the folder's) as the only column.
CREATE PROCEDURE spGetSubFoldersAndDocumentsMain(IN p_UserId INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10), IN p_ParentFolderId INT, IN p_FavFolderId INT)
BEGIN
    DECLARE v_fav INT DEFAULT NULLIF(p_FavFolderId, 0);
    CALL spFavRowsStart();
    INSERT INTO tmp_FavRows (FavFolderID, FavFolderName, ParentFavFolderID, FolderId, FolderName, FavouritesID,
                             DocumentName, CreatedOn, UpdatedOn, IsFolder, IsFavouriteFolder, IsFavouriteDoc,
                             DocumentTypeID, DocumentTypeName)
    SELECT ff.FavFolderID, ff.FavFolderName, ff.ParentFavFolderID, c.FolderID, c.FolderName, 0, c.FolderName,
           c.CreatedOn, COALESCE(c.UpdatedOn, c.CreatedOn), 1, 0, 0, c.DocumentTypeID, t.DocumentTypeName
    FROM DocumentTypeFolders p
    JOIN DocumentTypeFolders c ON c.DocumentTypeID = p.DocumentTypeID AND c.UniqueParentFolderID = p.UniqueFolderID
    LEFT JOIN DocumentTypes t ON t.DocumentTypeID = c.DocumentTypeID
    LEFT JOIN FavouriteFolders ff ON ff.FavFolderID = v_fav
    WHERE p.FolderID = p_ParentFolderId;
    CALL spFavAddDocuments(p_UserId, v_fav, CONCAT('a.IsDraft = 0 AND a.Status = 1 AND a.FolderID = ', IFNULL(p_ParentFolderId, 0),
        ' AND fnAssetReadable(a.DocumentID, ', p_UserId, ') = 1'));
    CALL spFavPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);
    SELECT CONCAT_WS('/', NULLIF(fnFavFolderPath(v_fav), ''), fnFolderPath(p_ParentFolderId, 1)) AS Result;
END //

-- A new favourite folder of p_UserId under p_ParentFavFolderId (0: the top).
CREATE PROCEDURE spInsertNewFavFolder(IN p_UserId INT, IN p_ParentFavFolderId INT, IN p_FavFolderName VARCHAR(256),
    IN p_CreatedBy INT)
BEGIN
    DECLARE v_parent INT DEFAULT NULLIF(p_ParentFavFolderId, 0);
    IF v_parent IS NOT NULL AND NOT EXISTS (SELECT 1 FROM FavouriteFolders WHERE FavFolderID = v_parent AND UserID = p_UserId) THEN
        SELECT -1 AS Result;
    ELSEIF EXISTS (SELECT 1 FROM FavouriteFolders WHERE UserID = p_UserId AND ParentFavFolderID <=> v_parent
                   AND FavFolderName = TRIM(p_FavFolderName)) THEN
        SELECT 0 AS Result;
    ELSE
        INSERT INTO FavouriteFolders (UserID, FavFolderName, ParentFavFolderID, CreatedBy, UpdatedBy)
        VALUES (p_UserId, TRIM(p_FavFolderName), v_parent, COALESCE(NULLIF(p_CreatedBy, 0), p_UserId),
                COALESCE(NULLIF(p_CreatedBy, 0), p_UserId));
        SELECT LAST_INSERT_ID() AS Result;
    END IF;
END //

CREATE PROCEDURE spRenameFavFolder(IN p_UserId INT, IN p_FavFolderId INT, IN p_FavFolderName VARCHAR(256), IN p_ModifiedBy INT)
BEGIN
    UPDATE FavouriteFolders SET FavFolderName = TRIM(p_FavFolderName), UpdatedBy = COALESCE(NULLIF(p_ModifiedBy, 0), p_UserId),
           UpdatedOn = NOW()
    WHERE FavFolderID = p_FavFolderId AND UserID = p_UserId;
    SELECT EXISTS (SELECT 1 FROM FavouriteFolders WHERE FavFolderID = p_FavFolderId AND UserID = p_UserId) AS Result;
END //

-- Deletes the favourite folders p_FolderList of user p_UserId with everything inside them, and the
-- user's favourites p_FavouriteList; p_Deleted is 1 when anything went.
CREATE PROCEDURE spFavDelete(IN p_UserId INT, IN p_FolderList VARCHAR(8000), IN p_FavouriteList VARCHAR(8000), OUT p_Deleted INT)
BEGIN
    DECLARE v_folders VARCHAR(8000) DEFAULT REPLACE(IFNULL(p_FolderList, ''), ' ', '');
    DROP TEMPORARY TABLE IF EXISTS tmp_FavGone;
    CREATE TEMPORARY TABLE tmp_FavGone AS
    SELECT FavFolderID FROM FavouriteFolders WHERE UserID = p_UserId AND fnFavFolderUnder(FavFolderID, v_folders) = 1;
    DELETE fv FROM Favourites fv JOIN tmp_FavGone g ON g.FavFolderID = fv.FavFolderID;
    SET p_Deleted = ROW_COUNT();
    DELETE FROM Favourites WHERE UserID = p_UserId AND FIND_IN_SET(FavouritesID, REPLACE(IFNULL(p_FavouriteList, ''), ' ', '')) > 0;
    SET p_Deleted = p_Deleted + ROW_COUNT();
    DELETE ff FROM FavouriteFolders ff JOIN tmp_FavGone g ON g.FavFolderID = ff.FavFolderID;
    SET p_Deleted = (p_Deleted + ROW_COUNT()) > 0;
    DROP TEMPORARY TABLE tmp_FavGone;
END //

CREATE PROCEDURE spDeleteFavFolder(IN p_UserId INT, IN p_FavFolderId INT)
BEGIN
    DECLARE v_done INT DEFAULT 0;
    IF EXISTS (SELECT 1 FROM FavouriteFolders WHERE FavFolderID = p_FavFolderId AND UserID = p_UserId) THEN
        CALL spFavDelete(p_UserId, CAST(p_FavFolderId AS CHAR), NULL, v_done);
    END IF;
    SELECT v_done AS Result;
END //

-- Deletes favourites (p_FavDocument: FavouritesIDs) and favourite folders (p_FavouriteFolder).
CREATE PROCEDURE spDeleteFavFolderDocument(IN p_UserId INT, IN p_FavouriteFolder VARCHAR(8000), IN p_FavDocument VARCHAR(8000))
BEGIN
    DECLARE v_done INT DEFAULT 0;
    CALL spFavDelete(p_UserId, p_FavouriteFolder, p_FavDocument, v_done);
    SELECT v_done AS Result;
END //

-- Moves favourites (p_FavDocument: FavouritesIDs) and favourite folders (p_FavouriteFolder) into
-- favourite folder p_ParentFavFolderId (0: the top); -1 when that folder is not the user's or lies
-- inside a folder being moved, 0 when nothing was moved.
CREATE PROCEDURE spMoveFavFolderDocument(IN p_UserId INT, IN p_FavDocument VARCHAR(8000), IN p_FavouriteFolder VARCHAR(8000),
    IN p_ParentFavFolderId INT)
BEGIN
    DECLARE v_parent INT DEFAULT NULLIF(p_ParentFavFolderId, 0);
    DECLARE v_folders VARCHAR(8000) DEFAULT REPLACE(IFNULL(p_FavouriteFolder, ''), ' ', '');
    DECLARE v_moved INT DEFAULT 0;
    IF v_parent IS NOT NULL AND (NOT EXISTS (SELECT 1 FROM FavouriteFolders WHERE FavFolderID = v_parent AND UserID = p_UserId)
                                 OR fnFavFolderUnder(v_parent, v_folders) = 1) THEN
        SELECT -1 AS Result;
    ELSE
        UPDATE Favourites SET FavFolderID = v_parent, UpdatedOn = NOW()
        WHERE UserID = p_UserId AND FIND_IN_SET(FavouritesID, REPLACE(IFNULL(p_FavDocument, ''), ' ', '')) > 0;
        SET v_moved = ROW_COUNT();
        UPDATE FavouriteFolders SET ParentFavFolderID = v_parent, UpdatedOn = NOW()
        WHERE UserID = p_UserId AND FIND_IN_SET(FavFolderID, v_folders) > 0;
        SELECT (v_moved + ROW_COUNT()) > 0 AS Result;
    END IF;
END //

CREATE PROCEDURE spGetAllFavFolder(IN p_UserId INT)
BEGIN
    SELECT FavFolderID, FavFolderName, ParentFavFolderID, CreatedOn, UpdatedOn FROM FavouriteFolders
    WHERE UserID = p_UserId ORDER BY FavFolderName, FavFolderID;
END //

-- The user's favourite folders to choose from, each with its path, in path order.
CREATE PROCEDURE GetAllPopFavFolders(IN p_UserId INT)
BEGIN
    SELECT FavFolderID, FavFolderName, ParentFavFolderID, fnFavFolderPath(FavFolderID) AS FolderPath
    FROM FavouriteFolders WHERE UserID = p_UserId ORDER BY FolderPath, FavFolderID;
END //

-- Adds to favourite folder p_ParentFavFolderId (0: the top) of user p_UserId the documents
-- p_DocumentArray, the drafts p_DraftDocumentArray and the document-type folders p_FolderArray
-- (ids joined by commas) that the user does not hold as favourites yet.
CREATE PROCEDURE spInsertFavFolderDocument(IN p_UserId INT, IN p_FolderArray VARCHAR(8000), IN p_DocumentArray VARCHAR(8000),
    IN p_ParentFavFolderId INT, IN p_DraftDocumentArray VARCHAR(8000))
BEGIN
    DECLARE v_parent INT DEFAULT NULLIF(p_ParentFavFolderId, 0);
    IF v_parent IS NOT NULL AND NOT EXISTS (SELECT 1 FROM FavouriteFolders WHERE FavFolderID = v_parent AND UserID = p_UserId) THEN
        SELECT -1 AS Result;
    ELSE
        INSERT INTO Favourites (UserID, FavFolderID, DocumentID)
        SELECT p_UserId, v_parent, a.DocumentID FROM Assets a
        WHERE a.IsActive = 1
          AND ((a.IsDraft = 0 AND FIND_IN_SET(a.DocumentID, REPLACE(IFNULL(p_DocumentArray, ''), ' ', '')) > 0)
            OR (a.IsDraft = 1 AND FIND_IN_SET(a.DocumentID, REPLACE(IFNULL(p_DraftDocumentArray, ''), ' ', '')) > 0))
          AND NOT EXISTS (SELECT 1 FROM Favourites o WHERE o.UserID = p_UserId AND o.DocumentID = a.DocumentID);
        INSERT INTO Favourites (UserID, FavFolderID, FolderID)
        SELECT p_UserId, v_parent, f.FolderID FROM DocumentTypeFolders f
        WHERE FIND_IN_SET(f.FolderID, REPLACE(IFNULL(p_FolderArray, ''), ' ', '')) > 0
          AND NOT EXISTS (SELECT 1 FROM Favourites o WHERE o.UserID = p_UserId AND o.FolderID = f.FolderID);
        SELECT 1 AS Result;
    END IF;
END //

CREATE PROCEDURE spInsertFoldersAndDocsToFavourite(IN p_UserId INT, IN p_FolderArray VARCHAR(8000),
    IN p_DocumentArray VARCHAR(8000), IN p_ParentFavFolderId INT)
BEGIN
    CALL spInsertFavFolderDocument(p_UserId, p_FolderArray, p_DocumentArray, p_ParentFavFolderId, NULL);
END //

-- The favourite documents of user p_USER_ID wherever they are filed, latest first, in the order
-- of columns the caller reads by position: name, date, extension, document id, extension id,
-- extension image; then UpdatedOn (moved or added) and TotalCount.
CREATE PROCEDURE spGetFavouriteItems(IN p_USER_ID INT)
BEGIN
    SELECT a.DocumentName, fv.CreatedOn, a.ExtensionType AS FileExtensionType, a.DocumentID,
           x.FileExtensionID, x.ImagePath AS FileExtImage, fv.UpdatedOn, COUNT(*) OVER () AS TotalCount
    FROM Favourites fv
    JOIN Assets a ON a.DocumentID = fv.DocumentID AND a.IsActive = 1
    LEFT JOIN FileExtensions x ON x.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
    WHERE fv.UserID = p_USER_ID
    ORDER BY fv.UpdatedOn DESC, fv.FavouritesID DESC;
END //

-- One page of the drafts of user p_UserId: those the user made and those last assigned to the
-- user (IsAssigned 1), narrowed by part of the name (p_SearchKeyword); sorted by DocumentName,
-- CreatedOn or UpdatedOn (the default), ASC or DESC (the default). A draft's Status is its own
-- status, set by spDeleteDraftStatus.
CREATE PROCEDURE spGetDraftItemList(IN p_UserId INT, IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10), IN p_SearchKeyword VARCHAR(500))
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    DECLARE v_desc INT DEFAULT UPPER(IFNULL(p_SortOrder, 'DESC')) NOT IN ('ASC', '0');
    SELECT * FROM (
        SELECT d.*,
               ROW_NUMBER() OVER (ORDER BY
                   IF(v_desc, NULL, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'documentname' THEN d.DocumentName
                       WHEN 'createdon' THEN DATE_FORMAT(d.CreatedOn, '%Y%m%d%H%i%s') ELSE DATE_FORMAT(d.UpdatedOn, '%Y%m%d%H%i%s') END),
                   IF(v_desc, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'documentname' THEN d.DocumentName
                       WHEN 'createdon' THEN DATE_FORMAT(d.CreatedOn, '%Y%m%d%H%i%s') ELSE DATE_FORMAT(d.UpdatedOn, '%Y%m%d%H%i%s') END, NULL) DESC,
                   d.DraftID) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM (
            SELECT a.DocumentID AS DraftID, a.DocumentName, a.DocumentTypeID, t.DocumentTypeName, a.DepartmentID,
                   dp.DepartmentName, a.BusinessUnitID AS BUID, b.BUName, a.CreatedBy, u.UserName,
                   COALESCE(a.UpdatedBy, a.CreatedBy) AS UpdatedBy, a.CreatedOn, a.UpdatedOn,
                   COALESCE(a.TaskDueDate, a.CreatedOn) AS DueDate, x.FileExtensionID AS FileExtensionId,
                   a.ExtensionType AS FileExtensionType, x.ImagePath AS FileExtImage, a.FileDataID AS FileDataId,
                   a.DocumentName AS FriendlyFileName, a.Status, a.Description AS DocumentDescription, a.FileSize,
                   a.PhysicalFileName,
                   (SELECT i.ImageName FROM AssetImages i WHERE i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL
                    AND i.IsActive = 1 ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1) AS DefaultImageName,
                   a.CountryID, a.AssetNo AS AssetNumber,
                   IFNULL((SELECT s.AssignedTo FROM AssignedDraftUsers s WHERE s.DraftID = a.DocumentID
                           ORDER BY s.AssignedOn DESC, s.AssignedDraftUserID DESC LIMIT 1) = CAST(p_UserId AS CHAR), 0) AS IsAssigned
            FROM Assets a
            LEFT JOIN DocumentTypes t ON t.DocumentTypeID = a.DocumentTypeID
            LEFT JOIN Departments dp ON dp.DepartmentID = a.DepartmentID
            LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID
            LEFT JOIN Users u ON u.UserID = a.CreatedBy
            LEFT JOIN FileExtensions x ON x.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
            WHERE a.IsDraft = 1 AND a.IsActive = 1
              AND (IFNULL(p_SearchKeyword, '') = '' OR a.DocumentName LIKE CONCAT('%', p_SearchKeyword, '%'))
        ) d
        WHERE d.CreatedBy = p_UserId OR d.IsAssigned = 1
    ) r
    WHERE r.RowNumber > v_skip AND r.RowNumber <= v_skip + v_size
    ORDER BY r.RowNumber;
END //

-- Sets the status of draft p_DraftID, one that user p_UserId made or was assigned; the count is
-- the caller's answer.
CREATE PROCEDURE spDeleteDraftStatus(IN p_DraftID INT, IN p_Status INT, IN p_UserId INT)
BEGIN
    UPDATE Assets a SET a.Status = p_Status, a.UpdatedBy = p_UserId, a.UpdatedOn = NOW()
    WHERE a.DocumentID = p_DraftID AND a.IsDraft = 1 AND a.IsActive = 1
      AND (a.CreatedBy = p_UserId
           OR (SELECT s.AssignedTo FROM AssignedDraftUsers s WHERE s.DraftID = a.DocumentID
               ORDER BY s.AssignedOn DESC, s.AssignedDraftUserID DESC LIMIT 1) = CAST(p_UserId AS CHAR));
END //

DELIMITER ;
