-- Documents, part 4 (IDocumentAccess, IFrontEndUserAccess.GetDraftUserDetails): archive,
-- check-out, saved searches, draft audit and comments, asset lists, draft users, user groups.
-- A draft is an Assets row with IsDraft 1 (its DocumentID is the DraftID). Lists of ids arrive as
-- text joined by commas. ArchivedAssetSearchInfo runs spSearchAllAssets (documents part 1).
DELIMITER //

-- ---- archive ----

-- One page of the assets, archived or not as p_IsArchived says: the same list as
-- spGetAllAssets_Valdetix (documents part 3).
CREATE PROCEDURE spGetAllAssets_Dev(IN p_UserID INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10), IN p_BUID VARCHAR(4000), IN p_CountryID VARCHAR(4000),
    IN p_DeptID VARCHAR(4000), IN p_DocTypeID VARCHAR(4000), IN p_IsArchived INT)
BEGIN
    CALL spGetAllAssets_Valdetix(p_UserID, p_PageIndex, p_PageSize, p_SortBy, p_SortOrder, p_BUID, p_CountryID,
                                 p_DeptID, p_DocTypeID, p_IsArchived);
END //

-- Archives (p_IsArchived 1) or restores (0) a document for user p_UserID; the count is the
-- documents changed (0 for an unknown one).
CREATE PROCEDURE spUpdateArchive(IN p_IsArchived INT, IN p_DocumentID INT, IN p_UserID INT)
BEGIN
    UPDATE Assets SET IsArchived = IFNULL(p_IsArchived, 0), UpdatedBy = p_UserID, UpdatedOn = NOW()
    WHERE DocumentID = p_DocumentID AND IsDraft = 0;
END //

-- ---- cart and check-out ----

-- Removes the listed items (p_IsAll 1: every item) from the user's cart; p_Result is how many
-- went.
CREATE PROCEDURE spDeleteFromCart(IN p_CartIds VARCHAR(8000), IN p_UserId INT, IN p_IsAll INT, OUT p_Result BIGINT)
BEGIN
    DELETE FROM Cart
    WHERE UserID = p_UserId
      AND (IFNULL(p_IsAll, 0) = 1 OR FIND_IN_SET(CartID, REPLACE(IFNULL(p_CartIds, ''), ' ', '')) > 0);
    SET p_Result = ROW_COUNT();
END //

-- Checks draft p_DraftID out to the user unless another user has it checked out; p_Result is 1
-- when the user holds it afterwards, else 0 (held by another user, or no such draft).
CREATE PROCEDURE spUpdateIsCheckout(IN p_DraftID INT, IN p_UserID INT, OUT p_Result BIGINT)
BEGIN
    UPDATE Assets SET IsCheckedOut = 1, CheckedOutBy = p_UserID, CheckedOutDate = NOW()
    WHERE DocumentID = p_DraftID AND IsDraft = 1 AND (IsCheckedOut = 0 OR CheckedOutBy = p_UserID);
    SET p_Result = EXISTS (SELECT 1 FROM Assets WHERE DocumentID = p_DraftID AND IsDraft = 1
                           AND IsCheckedOut = 1 AND CheckedOutBy = p_UserID);
END //

-- ---- saved searches ----

-- Saves the user's search criteria under a name with its metadata filters (tvp_Metadata): the
-- user's search p_SearchID is saved again, else (NULL or not the user's) a new search is made.
CREATE PROCEDURE spSaveAdvanceSearch(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
    IN p_DocumentTypeID INT, IN p_IsArchived INT, IN p_SearchName VARCHAR(256), IN p_Keyword VARCHAR(4000),
    IN p_SearchID VARCHAR(64), IN p_UserID INT)
BEGIN
    DECLARE v_ID INT;
    SELECT SearchID INTO v_ID FROM UserSearches
    WHERE SearchID = CAST(TRIM(p_SearchID) AS INT) AND CreatedBy = p_UserID AND Status = 1;
    IF v_ID IS NULL THEN
        INSERT INTO UserSearches (SearchName, BUID, CountryID, DepartmentID, DocumentTypeID, IsArchived, Keyword,
                                  CreatedBy, UpdatedBy)
        VALUES (p_SearchName, p_BusinessUnitID, p_CountryID, p_DepartmentID, p_DocumentTypeID, p_IsArchived,
                p_Keyword, p_UserID, p_UserID);
        SET v_ID = LAST_INSERT_ID();
    ELSE
        UPDATE UserSearches SET SearchName = p_SearchName, BUID = p_BusinessUnitID, CountryID = p_CountryID,
               DepartmentID = p_DepartmentID, DocumentTypeID = p_DocumentTypeID, IsArchived = p_IsArchived,
               Keyword = p_Keyword, UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE SearchID = v_ID;
        DELETE FROM UserSearchMetadata WHERE SearchID = v_ID;
    END IF;
    INSERT INTO UserSearchMetadata (SearchID, MetadataID, MetadataValues, MetadataValueID, MetadataSourceType,
                                    CatalogGroupID)
    SELECT v_ID, CAST(MetadataID AS INT), MetadataValues, CAST(NULLIF(TRIM(MetadataValueID), '') AS INT),
           NULLIF(MetadataSourceType, ''), CAST(NULLIF(TRIM(CatalogGroupID), '') AS INT)
    FROM tvp_Metadata WHERE NULLIF(TRIM(MetadataID), '') IS NOT NULL;
END //

-- One page of the user's saved searches (newest change first unless p_SortBy names SearchName,
-- CreatedOn or UpdatedOn), numbered across pages, with the total on every row.
CREATE PROCEDURE spGetUserSearchList(IN p_UserID INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_Desc INT DEFAULT UPPER(IFNULL(p_SortOrder, 'DESC')) = 'DESC';
    DECLARE v_Page INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1), 1);
    DECLARE v_Size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    SELECT * FROM (
        SELECT t.SearchID, t.SearchName, t.Status, t.CreatedOn, t.CreatedBy, t.UpdatedOn, t.UpdatedBy,
               ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, t.SortKey), IF(v_Desc, t.SortKey, NULL) DESC,
                                           t.SearchID DESC) AS SrNo,
               COUNT(*) OVER () AS TotalRecords
        FROM (
            SELECT s.*, CASE LOWER(IFNULL(p_SortBy, ''))
                            WHEN 'searchname' THEN s.SearchName
                            WHEN 'createdon' THEN DATE_FORMAT(s.CreatedOn, '%Y%m%d%H%i%s')
                            ELSE DATE_FORMAT(s.UpdatedOn, '%Y%m%d%H%i%s')
                        END AS SortKey
            FROM UserSearches s WHERE s.CreatedBy = p_UserID AND s.Status = 1
        ) t
    ) p
    WHERE p.SrNo > (v_Page - 1) * v_Size AND p.SrNo <= v_Page * v_Size
    ORDER BY p.SrNo;
END //

-- A saved search with its criteria.
CREATE PROCEDURE spGetUserSearchById(IN p_SearchID VARCHAR(64))
BEGIN
    SELECT SearchID, SearchName, BUID, CountryID, DepartmentID, DocumentTypeID, Keyword, IsArchived
    FROM UserSearches WHERE SearchID = CAST(TRIM(p_SearchID) AS INT) AND Status = 1;
END //

-- How many saved searches bear the name.
CREATE PROCEDURE spCheckUserSearchName(IN p_SearchName VARCHAR(256))
BEGIN
    SELECT COUNT(*) AS Count FROM UserSearches WHERE SearchName = TRIM(p_SearchName) AND Status = 1;
END //

-- ---- draft audit and comments ----

-- Records actions of user p_UserID on draft p_DraftID as one group: p_ActionList holds the
-- action numbers joined by commas, p_ActionTimeList (XML) the time of each in the same order as
-- the text of its elements, e.g. <Times><Time>2026-05-01T10:00:00</Time>...</Times> (an action
-- without a time gets the present one). The count is the actions recorded.
CREATE PROCEDURE spSaveDraftAudit(IN p_DraftID INT, IN p_UserID INT, IN p_ActionList VARCHAR(4000),
    IN p_ActionTimeList TEXT)
BEGIN
    DECLARE v_Group INT;
    DECLARE v_Actions TEXT DEFAULT TRIM(BOTH ',' FROM REPLACE(IFNULL(p_ActionList, ''), ' ', ''));
    DECLARE v_Times TEXT DEFAULT REGEXP_REPLACE(REGEXP_REPLACE(TRIM(IFNULL(p_ActionTimeList, '')), '>\\s+<', '><'),
                                                '(<[^>]*>)+', '","');
    SET v_Group = (SELECT IFNULL(MAX(UniqueGroupAuditID), 0) + 1 FROM DraftAudits);
    SET v_Times = CONCAT('["', REGEXP_REPLACE(v_Times, '^(",")+|(",")+$', ''), '"]');
    INSERT INTO DraftAudits (DraftID, UserID, Action, UniqueGroupAuditID, CreatedOn)
    SELECT p_DraftID, p_UserID, a.Action, v_Group,
           IFNULL(fnParseDate(LEFT(REPLACE(TRIM(t.Time), 'T', ' '), 19)), NOW())
    FROM JSON_TABLE(CONCAT('["', REPLACE(v_Actions, ',', '","'), '"]'), '$[*]'
                    COLUMNS (n FOR ORDINALITY, Action VARCHAR(20) PATH '$')) a
    LEFT JOIN JSON_TABLE(v_Times, '$[*]' COLUMNS (n FOR ORDINALITY, Time VARCHAR(100) PATH '$')) t ON t.n = a.n
    WHERE a.Action <> '';
END //

-- The audit trail of a draft, newest first: its recorded actions (with the draft's file name),
-- then the comments given to users when the draft was assigned (Action 0), each with the user
-- it was given to; the total on every row.
CREATE PROCEDURE spGetDraftAuditList(IN p_DraftID INT)
BEGIN
    SELECT t.*, COUNT(*) OVER () AS TotalRecords FROM (
        SELECT x.DraftID, x.Action, u.UserName, x.UserID, x.CreatedOn, x.UniqueGroupAuditID, d.DocumentName AS FileName,
               '' AS Comment, 0 AS CommentGivenTo, '' AS CommentedUserName, x.DraftAuditID AS Seq
        FROM DraftAudits x
        LEFT JOIN Users u ON u.UserID = x.UserID
        LEFT JOIN Assets d ON d.DocumentID = x.DraftID
        WHERE x.DraftID = p_DraftID
        UNION ALL
        SELECT c.DraftID, 0, u.UserName, IFNULL(c.AssignedBy, 0), c.AssignedOn, 0, d.DocumentName, c.Comment,
               IFNULL(CAST(c.AssignedTo AS INT), 0), IFNULL(g.UserName, ''), c.AssignedDraftUserID
        FROM AssignedDraftUsers c
        LEFT JOIN Users u ON u.UserID = c.AssignedBy
        LEFT JOIN Users g ON g.UserID = CAST(c.AssignedTo AS INT)
        LEFT JOIN Assets d ON d.DocumentID = c.DraftID
        WHERE c.DraftID = p_DraftID AND IFNULL(TRIM(c.Comment), '') <> ''
    ) t
    ORDER BY t.CreatedOn DESC, t.Action = 0, t.Seq DESC;
END //

-- One page of the comments given with the assignments of a draft (newest first unless p_SortBy
-- names CommentBy or CommentGivenTo, or p_SortOrder is ASC): who wrote each and to whom.
CREATE PROCEDURE spGetDraftCommentList(IN p_DraftID INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_Desc INT DEFAULT UPPER(IFNULL(p_SortOrder, 'DESC')) = 'DESC';
    DECLARE v_Page INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1), 1);
    DECLARE v_Size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    SELECT * FROM (
        SELECT t.*, ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, t.SortKey), IF(v_Desc, t.SortKey, NULL) DESC,
                                                t.AssignedDraftUserID DESC) AS RowNumber
        FROM (
            SELECT c.AssignedDraftUserID, c.DraftID, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS CommentBy,
                   c.Comment, TRIM(CONCAT_WS(' ', g.FirstName, g.LastName)) AS CommentGivenTo, c.AssignedOn AS CreatedOn,
                   CASE LOWER(IFNULL(p_SortBy, ''))
                       WHEN 'commentby' THEN CONCAT_WS(' ', u.FirstName, u.LastName)
                       WHEN 'commentgivento' THEN CONCAT_WS(' ', g.FirstName, g.LastName)
                       ELSE DATE_FORMAT(c.AssignedOn, '%Y%m%d%H%i%s')
                   END AS SortKey
            FROM AssignedDraftUsers c
            LEFT JOIN Users u ON u.UserID = c.AssignedBy
            LEFT JOIN Users g ON g.UserID = CAST(c.AssignedTo AS INT)
            WHERE c.DraftID = p_DraftID AND IFNULL(TRIM(c.Comment), '') <> ''
        ) t
    ) p
    WHERE p.RowNumber > (v_Page - 1) * v_Size AND p.RowNumber <= v_Page * v_Size
    ORDER BY p.RowNumber;
END //

-- ---- asset lists ----

-- The published, active, unarchived assets whose name holds p_AssetName and that the user may
-- read, with their business unit and country names.
CREATE PROCEDURE GetAssetsByAssetName(IN p_UserID INT, IN p_AssetName VARCHAR(500))
BEGIN
    SELECT a.BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.AssetName, a.AssetID, a.Type, a.ImageID,
           a.ImageName, a.ExtensionID, a.Extension, a.DocumentTypeName, a.AssetNo, a.DocumentID, b.BUName, c.CountryName
    FROM AssetRows a
    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BUID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    WHERE a.AssetName LIKE CONCAT('%', IFNULL(p_AssetName, ''), '%')
      AND a.PublishStatus = 1 AND a.IsActive = 1 AND a.IsArchived = 0 AND fnAssetReadable(a.DocumentID, p_UserID) = 1
    ORDER BY a.AssetName, a.DocumentID;
END //

-- The assets whose document ids are listed, with their status (0 waiting, 1 published, 2
-- rejected).
CREATE PROCEDURE spGetAssetListByAssetID(IN p_AddedAssetList VARCHAR(8000))
BEGIN
    SELECT a.*, a.PublishStatus AS Status FROM AssetRows a
    WHERE FIND_IN_SET(a.DocumentID, REPLACE(IFNULL(p_AddedAssetList, ''), ' ', '')) > 0
    ORDER BY a.DocumentID;
END //

-- The active asset images of the asset whose FileDataID is p_AssetID, then the web-size (raster)
-- images made from them; IsAdded is 1 for an image that is in a cart.
CREATE PROCEDURE spGetAssetsImagesByAssetID(IN p_AssetID VARCHAR(64))
BEGIN
    CREATE OR REPLACE TEMPORARY TABLE tmpAssetImages AS
    SELECT a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.DocumentName AS AssetName,
           a.FileDataID AS AssetID, i.ImageCategoryID AS Type, i.ImageID, i.ImageName, i.FileSize AS ImageSize,
           e.FileExtensionID AS ExtensionID, i.FileExtension AS Extension,
           (SELECT d.ImageID FROM AssetImages d WHERE d.DocumentID = a.DocumentID AND d.ParentImageID IS NULL
            AND d.IsActive = 1 ORDER BY d.IsDefault DESC, d.ImageID LIMIT 1) AS DefaultImageID,
           i.CreatedOn, IFNULL(i.CreatedBy, a.CreatedBy) AS CreatedBy, a.UpdatedOn, a.UpdatedBy,
           IFNULL(i.Height, 0) AS ImageHeight, IFNULL(i.Width, 0) AS ImageWidth,
           IFNULL(i.ImageCategoryID, 0) AS ImageCategoryID, i.VersionNo,
           EXISTS (SELECT 1 FROM Cart c WHERE c.ImageID = i.ImageID AND c.Status = 1) AS IsAdded
    FROM Assets a
    JOIN AssetImages i ON i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
    LEFT JOIN FileExtensions e ON e.Extension = TRIM(LEADING '.' FROM i.FileExtension)
    WHERE a.FileDataID = p_AssetID;
    SELECT * FROM tmpAssetImages ORDER BY ImageID;
    SELECT IFNULL(r.Height, 0) AS ImageHeight, IFNULL(r.Width, 0) AS ImageWidth, r.ImageName, r.ParentImageID AS ImageID,
           r.FileSize AS ImageSize, r.ImageID AS RasterImageId,
           EXISTS (SELECT 1 FROM Cart c WHERE c.ImageID = r.ImageID AND c.Status = 1) AS IsAdded
    FROM AssetImages r JOIN tmpAssetImages t ON t.ImageID = r.ParentImageID
    WHERE r.IsActive = 1 ORDER BY r.ParentImageID, r.ImageID;
    DROP TEMPORARY TABLE tmpAssetImages;
END //

-- The images in the user's cart with their path (asset FileDataID / image name).
CREATE PROCEDURE spGetAllCartImageList(IN p_UserID INT)
BEGIN
    SELECT c.CartID, a.DocumentName AS AssetName, i.ImageName, c.ImageID, CONCAT(c.AssetID, '/', i.ImageName) AS Imagepath
    FROM Cart c JOIN AssetImages i ON i.ImageID = c.ImageID JOIN Assets a ON a.DocumentID = i.DocumentID
    WHERE c.UserID = p_UserID AND c.Status = 1
    ORDER BY c.CartID;
END //

-- The metadata values saved with a document (its own, not the user's), with each metadata's
-- name, type and catalog flag.
CREATE PROCEDURE spGetAssetMetaDatabyID(IN p_DocumentID INT)
BEGIN
    SELECT am.DocumentID, m.MetadataName, m.MetadataType, am.MetadataValues AS MetadataValue,
           IFNULL((SELECT MAX(dm.IsCatalog) FROM DocumentTypeMetadata dm
                   WHERE dm.DocumentTypeID = a.DocumentTypeID AND dm.MetadataID = am.MetadataID), 0) AS MetadataFlag
    FROM AssetMetadata am
    JOIN Metadata m ON m.MetadataID = am.MetadataID
    JOIN Assets a ON a.DocumentID = am.DocumentID
    WHERE am.DocumentID = p_DocumentID AND am.IsUserMetadata = 0
    ORDER BY am.AssetMetadataID;
END //

-- ---- users and user groups ----

-- The active users with a write right on the place (business unit, country, department, document
-- type; a right's empty level covers all below it); IsAssigned 1 for those among the draft's
-- users or assigned the draft.
CREATE PROCEDURE spGetDraftUserDetails(IN p_BUID INT, IN p_CountryID INT, IN p_DepartmentID INT,
    IN p_DocumentTypeID INT, IN p_DraftID INT)
BEGIN
    SELECT u.UserName, u.UserID AS UserId, u.FirstName, u.LastName, u.EmailID,
           (FIND_IN_SET(u.UserID, REPLACE(IFNULL(d.DraftUsers, ''), ' ', '')) > 0
            OR EXISTS (SELECT 1 FROM AssignedDraftUsers x WHERE x.DraftID = p_DraftID AND x.AssignedTo = u.UserID)) AS IsAssigned
    FROM Users u
    LEFT JOIN Assets d ON d.DocumentID = p_DraftID AND d.IsDraft = 1
    WHERE u.Status = 1
      AND EXISTS (SELECT 1 FROM UserRights r
                  WHERE r.UserID = u.UserID AND r.Status = 1 AND r.IsWrite = 1
                    AND (IFNULL(r.BUID, 0) = 0 OR r.BUID = p_BUID)
                    AND (IFNULL(r.CountryID, 0) = 0 OR r.CountryID = p_CountryID)
                    AND (IFNULL(r.DepartmentID, 0) = 0 OR r.DepartmentID = p_DepartmentID)
                    AND (IFNULL(r.DocumentTypeID, 0) = 0 OR r.DocumentTypeID = p_DocumentTypeID))
    ORDER BY u.FirstName, u.LastName, u.UserID;
END //

-- Every active user group.
CREATE PROCEDURE GetAllUserGroup()
BEGIN
    SELECT UserGroupID, Name FROM UserGroups WHERE Status = 1 ORDER BY Name, UserGroupID;
END //

DELIMITER ;
