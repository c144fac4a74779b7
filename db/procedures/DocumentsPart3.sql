-- Documents, part 3 (IDocumentAccess): personal documents, assets and their status, cart, access
-- rights, exchange users, public URLs, hierarchies and lookups. Lists of ids arrive as text
-- joined by commas.

-- One row per document (drafts left out) with its default image (the first image marked default,
-- else its first asset image), in the columns that the asset lists read (as spSearchAllAssets).
CREATE VIEW AssetRows AS
SELECT a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.DocumentName AS AssetName,
       a.FileDataID AS AssetID, i.ImageCategoryID AS Type, IFNULL(i.ImageID, 0) AS ImageID, i.ImageName,
       i.FileSize AS ImageSize, IFNULL(x.FileExtensionID, 0) AS ExtensionID, a.ExtensionType AS Extension,
       i.ImageID AS DefaultImageID, a.CreatedOn, a.CreatedBy, a.UpdatedOn, a.UpdatedBy, t.DocumentTypeName, a.AssetNo,
       a.DocumentID, a.IsDownload AS IsDownLoad, a.IsArchived, a.IsActive, a.VersionNo, a.Status AS PublishStatus
FROM Assets a
LEFT JOIN AssetImages i ON i.ImageID = (SELECT d.ImageID FROM AssetImages d
                                        WHERE d.DocumentID = a.DocumentID AND d.ParentImageID IS NULL AND d.IsActive = 1
                                        ORDER BY d.IsDefault DESC, d.ImageID LIMIT 1)
LEFT JOIN FileExtensions x ON x.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
LEFT JOIN DocumentTypes t ON t.DocumentTypeID = a.DocumentTypeID
WHERE a.IsDraft = 0;

DELIMITER //

-- ---- hierarchies and lookups ----

-- Renames a folder of a document type; the count of the update is the caller's answer.
CREATE PROCEDURE spUpdateBUListFolderName(IN p_FolderID INT, IN p_FolderName VARCHAR(256), IN p_UserID INT)
BEGIN
    UPDATE DocumentTypeFolders SET FolderName = p_FolderName WHERE FolderID = p_FolderID;
END //

-- Every business unit, country, department and document type below one another, one row for
-- each folder of the document type (a document type without folders gives one row with NULLs).
CREATE PROCEDURE spGetHierarchies(IN p_UserID INT)
BEGIN
    SELECT b.BusinessUnitID, b.BUName, c.CountryID, c.CountryName, d.DepartmentID, d.DepartmentName,
           t.DocumentTypeID, t.DocumentTypeName, f.FolderID, f.FolderName, COALESCE(f.ParentFolderID, p.FolderID) AS ParentFolderID
    FROM BusinessUnits b
    JOIN BusinessUnitCountries bc ON bc.BusinessUnitID = b.BusinessUnitID
    JOIN Countries c ON c.CountryID = bc.CountryID
    JOIN CountryDepartments cd ON cd.CountryID = c.CountryID
    JOIN Departments d ON d.DepartmentID = cd.DepartmentID AND (d.BusinessUnitID IS NULL OR d.BusinessUnitID = b.BusinessUnitID)
    JOIN DepartmentDocumentTypes dt ON dt.DepartmentID = d.DepartmentID
    JOIN DocumentTypes t ON t.DocumentTypeID = dt.DocumentTypeID
    LEFT JOIN DocumentTypeFolders f ON f.DocumentTypeID = t.DocumentTypeID
    LEFT JOIN DocumentTypeFolders p ON p.DocumentTypeID = f.DocumentTypeID AND p.UniqueFolderID = f.UniqueParentFolderID
    WHERE b.Status = 1 AND c.Status = 1 AND d.Status = 1 AND t.Status = 1
    ORDER BY b.BUName, c.CountryName, d.DepartmentName, t.DocumentTypeName, f.FolderID;
END //

-- The countries of the business units in the list.
CREATE PROCEDURE spGetDataByBusinessUnitID(IN p_BusinessUnitID VARCHAR(4000), IN p_UserID INT)
BEGIN
    SELECT DISTINCT c.CountryID AS ID, c.CountryName AS Name
    FROM BusinessUnitCountries bc JOIN Countries c ON c.CountryID = bc.CountryID
    WHERE FIND_IN_SET(bc.BusinessUnitID, REPLACE(IFNULL(p_BusinessUnitID, ''), ' ', '')) > 0 AND c.Status = 1
    ORDER BY c.CountryName, c.CountryID;
END //

-- The departments of the countries in the list that belong to the listed business units.
CREATE PROCEDURE spGetDataByCountryID(IN p_BusinessUnitID VARCHAR(4000), IN p_CountryID VARCHAR(4000), IN p_UserID INT)
BEGIN
    SELECT DISTINCT d.DepartmentID AS ID, d.DepartmentName AS Name
    FROM CountryDepartments cd JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    WHERE FIND_IN_SET(cd.CountryID, REPLACE(IFNULL(p_CountryID, ''), ' ', '')) > 0
      AND (d.BusinessUnitID IS NULL OR FIND_IN_SET(d.BusinessUnitID, REPLACE(IFNULL(p_BusinessUnitID, ''), ' ', '')) > 0)
      AND d.Status = 1
    ORDER BY d.DepartmentName, d.DepartmentID;
END //

-- The document types of the departments in the list.
CREATE PROCEDURE spGetDataByDepartmentID(IN p_BusinessUnitID VARCHAR(4000), IN p_CountryID VARCHAR(4000),
    IN p_DepartmentID VARCHAR(4000), IN p_UserID INT)
BEGIN
    SELECT DISTINCT t.DocumentTypeID AS ID, t.DocumentTypeName AS Name
    FROM DepartmentDocumentTypes dt JOIN DocumentTypes t ON t.DocumentTypeID = dt.DocumentTypeID
    WHERE FIND_IN_SET(dt.DepartmentID, REPLACE(IFNULL(p_DepartmentID, ''), ' ', '')) > 0 AND t.Status = 1
    ORDER BY t.DocumentTypeName, t.DocumentTypeID;
END //

-- The metadata of the listed document types, with the values of the task's document.
CREATE PROCEDURE spLoadAssetMetaData(IN p_BusinessUnitID INT, IN p_DocumentTypeID VARCHAR(4000), IN p_TaskID INT)
BEGIN
    SELECT m.MetadataID, m.MetadataName, m.MetadataType AS Metadata_DataType, MAX(tm.IsRequired) AS IsRequired,
           IFNULL((SELECT am.MetadataValues FROM Tasks k JOIN AssetMetadata am ON am.DocumentID = k.DocumentID
                   WHERE k.TaskID = p_TaskID AND am.MetadataID = m.MetadataID
                   ORDER BY am.AssetMetadataID LIMIT 1), '') AS MetadataValue
    FROM DocumentTypeMetadata tm JOIN Metadata m ON m.MetadataID = tm.MetadataID
    WHERE FIND_IN_SET(tm.DocumentTypeID, REPLACE(IFNULL(p_DocumentTypeID, ''), ' ', '')) > 0
    GROUP BY m.MetadataID, m.MetadataName, m.MetadataType
    ORDER BY m.MetadataID;
END //

-- The web sizes ("width x height") set for a business unit and country, joined by commas.
CREATE PROCEDURE spGetOnlineImageSizes(IN p_BUID INT, IN p_CountryID INT)
BEGIN
    SELECT GROUP_CONCAT(CONCAT(Width, 'x', Height) ORDER BY OnlineImageID SEPARATOR ',') AS OnlineImageSizes
    FROM OnlineImageSizes WHERE BUID = p_BUID AND CountryID = p_CountryID
    HAVING COUNT(*) > 0;
END //

-- ---- personal documents ----

-- One page of the user's personal documents (those not deleted).
CREATE PROCEDURE spGetAllPersonalDocuement(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10), IN p_UserID INT)
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    SELECT * FROM (
        SELECT p.PersonalDocumentID AS DocumentID, p.FriendlyFileName AS DocumentName, p.Description,
               p.Comment AS Comments, p.CreatedOn, p.UpdatedOn, p.FileDataID, p.FileExtension AS ExtensionType,
               p.PhysicalFileName, p.IsActive AS StatusID, NULL AS ImagePath, NULL AS FileSize,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE CASE p_SortBy WHEN 'DocumentName' THEN p.FriendlyFileName WHEN 'CreatedOn' THEN p.CreatedOn ELSE p.UpdatedOn END END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN CASE p_SortBy WHEN 'DocumentName' THEN p.FriendlyFileName WHEN 'CreatedOn' THEN p.CreatedOn ELSE p.UpdatedOn END END DESC,
                   p.PersonalDocumentID) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM PersonalDocuments p WHERE p.UserID = p_UserID AND p.IsActive = 1) r
    ORDER BY RowNumber LIMIT v_skip, v_size;
END //

CREATE PROCEDURE spGetPersonalDocumentDetails(IN p_DocumentID INT)
BEGIN
    SELECT PersonalDocumentID, FriendlyFileName, Description, Comment, CreatedOn, FileExtension AS FileExtensionType,
           FileDataID, PhysicalFileName, NULL AS ImagePath
    FROM PersonalDocuments WHERE PersonalDocumentID = p_DocumentID;
END //

-- Deletes (marks deleted) the listed personal documents of the user.
CREATE PROCEDURE spDeletePersonalDocument(IN p_UserID INT, IN p_DocumentIDs VARCHAR(1000))
BEGIN
    UPDATE PersonalDocuments SET IsActive = 0, UpdatedOn = NOW()
    WHERE UserID = p_UserID AND FIND_IN_SET(PersonalDocumentID, REPLACE(IFNULL(p_DocumentIDs, ''), ' ', '')) > 0;
END //

-- ---- assets ----

-- The images of a document (its asset images, Type 0, and their raster images, Type 1), of one
-- version when p_VersionNo is given; p_FileDataID finds the document when p_DocId does not.
CREATE PROCEDURE SP_GetImageDetailsBYDocid(IN p_DocId INT, IN p_FileDataID VARCHAR(64), IN p_VersionNo VARCHAR(10))
BEGIN
    SELECT a.FileDataID AS AssetID, a.DocumentName AS AssetName, i.ImageID, i.ImageName, i.FileExtension AS Extension,
           i.FileSize AS ImageSize, CONCAT('image/', LOWER(TRIM(LEADING '.' FROM i.FileExtension))) AS ContentType,
           i.IsDefault AS DefaultImageId, i.Height AS height, i.Width AS width, i.ImageCategoryID,
           IF(i.ImageCategoryID = 1, 'File', NULL) AS ImageCategory, CONCAT('thumbnail_', i.ImageName) AS ThumbnailImage,
           IF(i.ParentImageID IS NULL, 0, 1) AS Type, i.PublicUrlCreated
    FROM Assets a JOIN AssetImages i ON i.DocumentID = a.DocumentID
    WHERE (a.DocumentID = p_DocId OR (IFNULL(p_DocId, 0) = 0 AND a.FileDataID = p_FileDataID))
      AND i.IsActive = 1 AND (p_VersionNo IS NULL OR p_VersionNo = '' OR i.VersionNo = p_VersionNo)
    ORDER BY IF(i.ParentImageID IS NULL, i.ImageID, i.ParentImageID), i.ParentImageID IS NOT NULL, i.ImageID;
END //

-- One page of the published assets that the user may read (fnAssetReadable), archived or not as
-- p_IsArchived says, within the unit, country, department and document type lists (empty: any).
CREATE PROCEDURE spGetAllAssets_Valdetix(IN p_UserID INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10), IN p_BUID VARCHAR(4000), IN p_CountryID VARCHAR(4000),
    IN p_DeptID VARCHAR(4000), IN p_DocTypeID VARCHAR(4000), IN p_IsArchived INT)
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    SELECT a.*, COUNT(*) OVER () AS TotalRecords
    FROM AssetRows a
    WHERE a.IsArchived = IFNULL(p_IsArchived, 0)
      AND (IFNULL(p_BUID, '') IN ('', '0') OR FIND_IN_SET(a.BUID, REPLACE(p_BUID, ' ', '')) > 0)
      AND (IFNULL(p_CountryID, '') IN ('', '0') OR FIND_IN_SET(a.CountryID, REPLACE(p_CountryID, ' ', '')) > 0)
      AND (IFNULL(p_DeptID, '') IN ('', '0') OR FIND_IN_SET(a.DepartmentID, REPLACE(p_DeptID, ' ', '')) > 0)
      AND (IFNULL(p_DocTypeID, '') IN ('', '0') OR FIND_IN_SET(a.DocumentTypeID, REPLACE(p_DocTypeID, ' ', '')) > 0)
      AND a.PublishStatus = 1 AND fnAssetReadable(a.DocumentID, p_UserID) = 1
    ORDER BY
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE CASE p_SortBy WHEN 'AssetName' THEN a.AssetName WHEN 'CreatedOn' THEN a.CreatedOn ELSE a.UpdatedOn END END,
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN CASE p_SortBy WHEN 'AssetName' THEN a.AssetName WHEN 'CreatedOn' THEN a.CreatedOn ELSE a.UpdatedOn END END DESC,
        a.DocumentID
    LIMIT v_skip, v_size;
END //

-- Switches a document between active and inactive; p_Result is its new state ('1' or '0'),
-- NULL for an unknown document.
CREATE PROCEDURE SP_UpdateStatusBYDocId(IN p_Documentd INT, IN p_UserID INT, OUT p_Result VARCHAR(5))
BEGIN
    UPDATE Assets SET IsActive = 1 - IsActive, UpdatedBy = p_UserID, UpdatedOn = NOW() WHERE DocumentID = p_Documentd;
    SELECT CAST(IsActive AS CHAR) INTO p_Result FROM Assets WHERE DocumentID = p_Documentd;
END //

-- The asset images of one asset (p_AssetID is its FileDataID) within the given business unit,
-- country, department and document type (0: any), then the raster images made from them.
CREATE PROCEDURE spGetAssetsImages(IN p_UserID INT, IN p_BUID INT, IN p_CountryID INT, IN p_DeptID INT,
    IN p_DocTypeID INT, IN p_AssetID VARCHAR(64))
BEGIN
    CREATE TEMPORARY TABLE tmp_assetimages AS
    SELECT a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.DocumentName AS AssetName,
           a.FileDataID AS AssetID, 0 AS Type, i.ImageID, i.ImageName, i.FileSize AS ImageSize,
           IFNULL(e.FileExtensionID, 0) AS ExtensionID, i.FileExtension AS Extension, i.IsDefault AS DefaultImageID,
           i.CreatedOn, i.CreatedBy, a.UpdatedOn, a.UpdatedBy, IFNULL(i.Height, 0) AS ImageHeight,
           IFNULL(i.Width, 0) AS ImageWidth, IFNULL(i.ImageCategoryID, 0) AS ImageCategoryID, i.VersionNo
    FROM Assets a JOIN AssetImages i ON i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
    LEFT JOIN FileExtensions e ON e.Extension = i.FileExtension
    WHERE a.FileDataID = p_AssetID
      AND (IFNULL(p_BUID, 0) = 0 OR a.BusinessUnitID = p_BUID) AND (IFNULL(p_CountryID, 0) = 0 OR a.CountryID = p_CountryID)
      AND (IFNULL(p_DeptID, 0) = 0 OR a.DepartmentID = p_DeptID) AND (IFNULL(p_DocTypeID, 0) = 0 OR a.DocumentTypeID = p_DocTypeID);
    SELECT t.*, COUNT(*) OVER () AS TotalRecords FROM tmp_assetimages t ORDER BY t.ImageID;
    SELECT IFNULL(r.Height, 0) AS ImageHeight, IFNULL(r.Width, 0) AS ImageWidth, r.ImageName, r.ParentImageID AS ImageID,
           r.FileSize AS ImageSize, r.ImageID AS RasterImageId
    FROM AssetImages r JOIN tmp_assetimages t ON t.ImageID = r.ParentImageID
    WHERE r.IsActive = 1 ORDER BY r.ParentImageID, r.ImageID;
    DROP TEMPORARY TABLE tmp_assetimages;
END //

-- Marks the listed asset images and raster images as having a public URL.
CREATE PROCEDURE spCreatePublicUrl(IN p_AssetPublicUrl VARCHAR(8000), IN p_RasterPublicUrl VARCHAR(8000))
BEGIN
    UPDATE AssetImages SET PublicUrlCreated = 1
    WHERE (ParentImageID IS NULL AND FIND_IN_SET(ImageID, REPLACE(IFNULL(p_AssetPublicUrl, ''), ' ', '')) > 0)
       OR (ParentImageID IS NOT NULL AND FIND_IN_SET(ImageID, REPLACE(IFNULL(p_RasterPublicUrl, ''), ' ', '')) > 0);
END //

-- ---- cart ----

-- Puts the listed images of the asset (asset images and raster images) in the user's cart,
-- leaving out those already in it; p_InsertImageCount is how many went in.
CREATE PROCEDURE spInsertCartNew(IN p_UserID INT, IN p_AssetID VARCHAR(64), IN p_ImageIDList VARCHAR(8000),
    IN p_CreatedBy INT, IN p_UpdatedBy INT, IN p_RasterIDList VARCHAR(8000), OUT p_InsertImageCount BIGINT)
BEGIN
    INSERT INTO Cart (UserID, AssetID, ImageID, IsRasterImage, Status, CreatedBy, UpdatedBy)
    SELECT p_UserID, a.FileDataID, i.ImageID, IF(i.ParentImageID IS NULL, 0, 1), 1, p_CreatedBy, p_UpdatedBy
    FROM Assets a JOIN AssetImages i ON i.DocumentID = a.DocumentID
    WHERE a.FileDataID = p_AssetID
      AND ((i.ParentImageID IS NULL AND FIND_IN_SET(i.ImageID, REPLACE(IFNULL(p_ImageIDList, ''), ' ', '')) > 0)
        OR (i.ParentImageID IS NOT NULL AND FIND_IN_SET(i.ImageID, REPLACE(IFNULL(p_RasterIDList, ''), ' ', '')) > 0))
      AND NOT EXISTS (SELECT 1 FROM Cart c WHERE c.UserID = p_UserID AND c.ImageID = i.ImageID AND c.Status = 1);
    SET p_InsertImageCount = ROW_COUNT();
END //

-- One page of the user's cart.
CREATE PROCEDURE spGetAllCartItem(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10), IN p_UserID INT)
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    SELECT c.CartID, c.AssetID, a.DocumentName AS AssetName, i.ImageName, c.UserID, c.ImageID, i.FileSize,
           c.Status, c.CreatedOn, c.CreatedBy, c.UpdatedOn, c.UpdatedBy, a.DocumentID, a.BusinessUnitID AS BUID,
           a.CountryID, a.DepartmentID, a.DocumentTypeID, i.Height AS height, i.Width AS width, c.IsRasterImage,
           i.VersionNo, COUNT(*) OVER () AS TotalRecords
    FROM Cart c JOIN AssetImages i ON i.ImageID = c.ImageID JOIN Assets a ON a.DocumentID = i.DocumentID
    WHERE c.UserID = p_UserID AND c.Status = 1
    ORDER BY
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE CASE p_SortBy WHEN 'AssetName' THEN a.DocumentName WHEN 'ImageName' THEN i.ImageName ELSE c.CreatedOn END END,
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN CASE p_SortBy WHEN 'AssetName' THEN a.DocumentName WHEN 'ImageName' THEN i.ImageName ELSE c.CreatedOn END END DESC,
        c.CartID
    LIMIT v_skip, v_size;
END //

-- The listed items of the user's cart (to download).
CREATE PROCEDURE spGetCartImageByIDs(IN p_CartIds VARCHAR(8000), IN p_downLoadType INT, IN p_UserID INT)
BEGIN
    SELECT c.CartID, c.AssetID, a.DocumentName AS AssetName, i.ImageName, c.UserID, c.ImageID, c.Status,
           a.DocumentID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, i.VersionNo
    FROM Cart c JOIN AssetImages i ON i.ImageID = c.ImageID JOIN Assets a ON a.DocumentID = i.DocumentID
    WHERE c.UserID = p_UserID AND c.Status = 1 AND FIND_IN_SET(c.CartID, REPLACE(IFNULL(p_CartIds, ''), ' ', '')) > 0
    ORDER BY c.CartID;
END //

-- ---- access rights and exchange users ----

-- Every user group with its rights on a document: the draft p_DraftId, else the document
-- p_DocumentId, else the document of task p_TaskId (groups without rights come with NULLs).
CREATE PROCEDURE GetUserGroupRightsByTaskId(IN p_TaskId BIGINT, IN p_DocumentId BIGINT, IN p_DraftId BIGINT)
BEGIN
    DECLARE v_doc BIGINT DEFAULT COALESCE(NULLIF(p_DraftId, 0), NULLIF(p_DocumentId, 0));
    IF v_doc IS NULL THEN
        SELECT DocumentID INTO v_doc FROM Tasks WHERE TaskID = p_TaskId;
    END IF;
    SELECT g.Name, g.UserGroupID, r.IsRead, r.IsWrite, r.IsDownload, r.IsComment
    FROM UserGroups g LEFT JOIN AssetAccessRights r ON r.UserGroupID = g.UserGroupID AND r.DocumentID = v_doc
    WHERE g.Status = 1 OR r.UserGroupID IS NOT NULL
    ORDER BY g.Name, g.UserGroupID;
END //

-- Replaces the access rights of a draft (an Assets row with IsDraft 1); result 1 when the draft
-- exists, else 0.
CREATE PROCEDURE UpdateDraftAccessRight(IN p_DraftID INT, IN p_UserID INT)
BEGIN
    DECLARE v_found INT DEFAULT (SELECT COUNT(*) FROM Assets WHERE DocumentID = p_DraftID AND IsDraft = 1);
    IF v_found > 0 THEN
        DELETE FROM AssetAccessRights WHERE DocumentID = p_DraftID;
        INSERT INTO AssetAccessRights (DocumentID, UserGroupID, IsRead, IsWrite, IsDownload, IsComment)
        SELECT p_DraftID, UserGroupID, IFNULL(IsRead, 0), IFNULL(IsWrite, 0), IFNULL(IsDownload, 0), IFNULL(IsComment, 0)
        FROM tvp_AccessRights;
        UPDATE Assets SET UpdatedBy = p_UserID, UpdatedOn = NOW() WHERE DocumentID = p_DraftID;
    END IF;
    SELECT IF(v_found > 0, 1, 0) AS result;
END //

-- Shares an asset with the users whose e-mail addresses are listed; p_Result is how many
-- shares were added (an address without a user, or already shared with, adds none).
CREATE PROCEDURE spAddExchangeUsers(IN p_FromUserID INT, IN p_ToEmailIds VARCHAR(8000), IN p_AssetID VARCHAR(100),
    OUT p_Result INT)
BEGIN
    INSERT INTO ExchangeUsers (AssetID, FromUserID, ToUserID, ToEmailId)
    SELECT p_AssetID, p_FromUserID, u.UserID, u.EmailID FROM Users u
    WHERE u.Status = 1 AND FIND_IN_SET(u.EmailID, REPLACE(REPLACE(IFNULL(p_ToEmailIds, ''), ';', ','), ' ', '')) > 0
      AND NOT EXISTS (SELECT 1 FROM ExchangeUsers x WHERE x.AssetID = p_AssetID AND x.ToUserID = u.UserID);
    SET p_Result = ROW_COUNT();
END //

DELIMITER ;
