-- Documents, part 2 (DocumentAccess.4 to .6): document and draft details, reading a stored
-- file, the workspace hierarchy, drafts, editing documents and documents in their tasks,
-- personal documents. Drafts are Assets rows with IsDraft 1; a draft's id is its DocumentID.
DELIMITER //

-- ---- helpers ----

-- The place of a document: "Business unit/Country/Department/Document type/Folder/Sub-folder".
CREATE FUNCTION fnDocPlacePath(p_BusinessUnitID INT, p_CountryID INT, p_DepartmentID INT,
                               p_DocumentTypeID INT, p_FolderID INT) RETURNS VARCHAR(4000)
READS SQL DATA
BEGIN
    RETURN CONCAT_WS('/',
        (SELECT BUName FROM BusinessUnits WHERE BusinessUnitID = p_BusinessUnitID),
        (SELECT CountryName FROM Countries WHERE CountryID = p_CountryID),
        (SELECT DepartmentName FROM Departments WHERE DepartmentID = p_DepartmentID),
        (SELECT DocumentTypeName FROM DocumentTypes WHERE DocumentTypeID = p_DocumentTypeID),
        fnFolderPath(p_FolderID, 1));
END //

-- The display name of a user.
CREATE FUNCTION fnDocUserName(p_UserID INT) RETURNS VARCHAR(600)
READS SQL DATA
BEGIN
    RETURN (SELECT TRIM(CONCAT_WS(' ', FirstName, LastName)) FROM Users WHERE UserID = p_UserID);
END //

-- The next version of a document: a new file makes the next major version, else the next minor.
CREATE FUNCTION fnDocNextVersion(p_VersionNo VARCHAR(10), p_Major INT) RETURNS VARCHAR(10)
DETERMINISTIC
BEGIN
    DECLARE v DECIMAL(10,1) DEFAULT COALESCE(CAST(p_VersionNo AS DECIMAL(10,1)), 1.0);
    RETURN IF(p_Major = 1, CONCAT(FLOOR(v) + 1, '.0'), CAST(v + 0.1 AS CHAR));
END //

-- The default image of a document as "FileDataID/ImageName".
CREATE FUNCTION fnDocImagePath(p_DocumentID INT) RETURNS VARCHAR(700)
READS SQL DATA
BEGIN
    RETURN (SELECT CONCAT(a.FileDataID, '/', i.ImageName) FROM AssetImages i JOIN Assets a ON a.DocumentID = i.DocumentID
            WHERE i.DocumentID = p_DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
            ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1);
END //

-- Replaces the approvers of task p_ID (p_Kind 'T') or draft p_ID ('D') at one level by a comma
-- list of user ids.
CREATE PROCEDURE spDocSetApprovers(IN p_Kind CHAR(1), IN p_ID INT, IN p_LevelID INT, IN p_List VARCHAR(4000))
BEGIN
    DECLARE v_json VARCHAR(4100) DEFAULT CONCAT('[', TRIM(BOTH ',' FROM REPLACE(COALESCE(p_List, ''), ' ', '')), ']');
    IF p_Kind = 'T' THEN
        DELETE FROM TaskApprovers WHERE TaskID = p_ID AND LevelID = p_LevelID;
        INSERT INTO TaskApprovers (TaskID, LevelID, ApproverID)
        SELECT DISTINCT p_ID, p_LevelID, j.UserID FROM JSON_TABLE(v_json, '$[*]' COLUMNS (UserID INT PATH '$')) j
        WHERE j.UserID > 0;
    ELSE
        DELETE FROM DraftApprovers WHERE DraftID = p_ID AND LevelID = p_LevelID;
        INSERT IGNORE INTO DraftApprovers (DraftID, LevelID, UserID)
        SELECT p_ID, p_LevelID, j.UserID FROM JSON_TABLE(v_json, '$[*]' COLUMNS (UserID INT PATH '$')) j
        WHERE j.UserID > 0;
    END IF;
END //

-- Replaces a document's (or draft's) metadata values and access rights by the rows of the
-- tvp_Metadata and tvp_AccessRights tables the caller sent; with p_WithSource the metadata rows
-- carry MetadataSourceType and AssetMetadataLabel. The user's own metadata stays.
CREATE PROCEDURE spDocReplaceMetadataAndRights(IN p_DocumentID INT, IN p_WithSource INT)
BEGIN
    DELETE FROM AssetMetadata WHERE DocumentID = p_DocumentID AND IsUserMetadata = 0;
    IF p_WithSource = 1 THEN
        INSERT INTO AssetMetadata (DocumentID, MetadataID, MetadataValues, MetadataValueID, MetadataSourceType,
                                   CatalogGroupID, AssetMetadataLabel, IsUserMetadata)
        SELECT p_DocumentID, MetadataID, MetadataValues, CAST(NULLIF(MetadataValueID, '') AS INT),
               NULLIF(MetadataSourceType, ''), CAST(NULLIF(CatalogGroupID, '') AS INT), AssetMetadataLabel, 0
        FROM tvp_Metadata WHERE MetadataID IS NOT NULL;
    ELSE
        INSERT INTO AssetMetadata (DocumentID, MetadataID, MetadataValues, MetadataValueID, CatalogGroupID, IsUserMetadata)
        SELECT p_DocumentID, MetadataID, MetadataValues, CAST(NULLIF(MetadataValueID, '') AS INT),
               CAST(NULLIF(CatalogGroupID, '') AS INT), 0
        FROM tvp_Metadata WHERE MetadataID IS NOT NULL;
    END IF;
    DELETE FROM AssetAccessRights WHERE DocumentID = p_DocumentID;
    INSERT INTO AssetAccessRights (DocumentID, UserGroupID, IsRead, IsWrite, IsDownload, IsComment)
    SELECT p_DocumentID, UserGroupID, MAX(IsRead), MAX(IsWrite), MAX(IsDownload), MAX(IsComment)
    FROM tvp_AccessRights WHERE UserGroupID IS NOT NULL GROUP BY UserGroupID;
END //

-- Removes the images (with their web sizes) listed in comma-separated p_AssetImgIds and the
-- web sizes listed in p_RasterImgIds from a document.
CREATE PROCEDURE spDocDeleteImages(IN p_DocumentID INT, IN p_AssetImgIds VARCHAR(4000), IN p_RasterImgIds VARCHAR(4000))
BEGIN
    DECLARE v_assets VARCHAR(4000) DEFAULT REPLACE(COALESCE(p_AssetImgIds, ''), ' ', '');
    DECLARE v_rasters VARCHAR(4000) DEFAULT REPLACE(COALESCE(p_RasterImgIds, ''), ' ', '');
    DELETE FROM AssetImages
    WHERE DocumentID = p_DocumentID
      AND (FIND_IN_SET(ImageID, v_assets) OR FIND_IN_SET(ParentImageID, v_assets) OR FIND_IN_SET(ImageID, v_rasters));
END //

-- ---- document details ----

-- One row per metadata value of the document (then per file of its file metadata), each
-- carrying the document's fields; p_Version takes the file fields of that saved version. The
-- rights of the user's group on the document come with it. OUT: the document's place.
CREATE PROCEDURE SP_GetDocumentDetailsById(IN p_DocumentID INT, IN p_Version VARCHAR(10), IN p_UserID INT,
                                           OUT p_FolderHirarchy VARCHAR(500))
BEGIN
    DECLARE v_group INT;
    SELECT UserGroupID INTO v_group FROM Users WHERE UserID = p_UserID;
    SELECT LEFT(fnDocPlacePath(BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, FolderID), 500)
    INTO p_FolderHirarchy FROM Assets WHERE DocumentID = p_DocumentID AND IsDraft = 0;

    SELECT a.DocumentID,
           (SELECT MAX(t.TaskID) FROM Tasks t WHERE t.DocumentID = a.DocumentID) AS TaskID,
           COALESCE(v.DocumentName, a.DocumentName) AS DocumentName,
           COALESCE(v.PhysicalFileName, a.PhysicalFileName) AS PhysicalFileName,
           (SELECT c.Comment FROM Comments c WHERE c.DocumentID = a.DocumentID
            ORDER BY c.CreatedOn DESC, c.CommentID DESC LIMIT 1) AS Comments,
           fnDocImagePath(a.DocumentID) AS ImagePath,
           a.Description AS DocumentDescription,
           b.BUName, d.DepartmentName, dt.DocumentTypeName,
           COALESCE(v.FileDataID, a.FileDataID) AS FileDataID,
           a.CreatedOn, a.UpdatedOn,
           COALESCE(v.FileExtn, a.ExtensionType) AS FileExtension,
           COALESCE(v.FileSize, a.FileSize) AS FileSize,
           IF(a.Status = 1, fnDocUserName(COALESCE(
               (SELECT ta.ApproverID FROM Tasks t JOIN TaskApprovers ta ON ta.TaskID = t.TaskID
                WHERE t.DocumentID = a.DocumentID AND ta.Status = 1 ORDER BY ta.ActionOn DESC, ta.TaskApproverID DESC LIMIT 1),
               a.CreatedBy)), NULL) AS PublishedBy,
           c.CountryName,
           COALESCE(v.VersionNo, a.VersionNo) AS VersionNo,
           fnDocUserName(a.CreatedBy) AS Owner,
           a.CreatedBy AS OwnerId,
           a.VersionNo AS HighestVersion,
           a.BusinessUnitID, a.CountryID, a.DepartmentID, a.DocumentTypeID,
           COALESCE(r.UserGroupID, v_group) AS UserGroupID,
           COALESCE(r.IsRead, 0) AS IsRead, COALESCE(r.IsWrite, 0) AS IsWrite,
           COALESCE(r.IsDownload, 0) AS IsDownLoad, COALESCE(r.IsComment, 0) AS IsComment,
           a.IsArchived, a.IsActive, a.SearchKeywords,
           EXISTS (SELECT 1 FROM Tasks t JOIN TaskApprovers ta ON ta.TaskID = t.TaskID
                   WHERE t.DocumentID = a.DocumentID AND ta.ApproverID = p_UserID) AS IsDocumentApprover,
           md.MetadataName, md.MetadataType, md.MetadataValue, md.MetadataFileID, md.MetadataFileExtension
    FROM Assets a
    LEFT JOIN AssetVersions v ON v.VersionID = (SELECT MAX(x.VersionID) FROM AssetVersions x
                                                WHERE x.DocumentID = a.DocumentID AND x.VersionNo = p_Version)
    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
    LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
    LEFT JOIN AssetAccessRights r ON r.DocumentID = a.DocumentID AND r.UserGroupID = v_group
    LEFT JOIN (
        SELECT am.DocumentID, 0 AS Kind, am.AssetMetadataID AS Seq, m.MetadataName, m.MetadataType,
               am.MetadataValues AS MetadataValue, NULL AS MetadataFileID, NULL AS MetadataFileExtension
        FROM AssetMetadata am JOIN Metadata m ON m.MetadataID = am.MetadataID
        UNION ALL
        SELECT af.DocumentID, 1, af.AssetFileID, m.MetadataName, m.MetadataType,
               af.FileName, af.FileID, af.FileExtension
        FROM AssetFiles af LEFT JOIN Metadata m ON m.MetadataID = af.MetadataID
    ) md ON md.DocumentID = a.DocumentID
    WHERE a.DocumentID = p_DocumentID AND a.IsDraft = 0
    ORDER BY md.Kind, md.Seq;
END //

-- The stored file of a document.
CREATE PROCEDURE SP_ReadDocumentFromDB(IN p_Id INT)
BEGIN
    SELECT FileData AS fileData FROM Assets WHERE DocumentID = p_Id;
END //

-- The workflow history of tasks: each task's submission, then every action of its approvers,
-- in time order. p_DocumentID gives every task of a document, p_TaskID one task.
CREATE PROCEDURE spDocTaskHistory(IN p_DocumentID INT, IN p_TaskID INT)
BEGIN
    SELECT h.TaskId, h.UniqueFlowid, h.EventType, fnDocUserName(h.UserID) AS UserId, h.EventDate AS `Date`,
           h.Description, h.Comments
    FROM (
        SELECT t.TaskID AS TaskId, t.UniqueFlowID AS UniqueFlowid, 'Submitted' AS EventType, t.CreatedBy AS UserID,
               t.CreatedOn AS EventDate, CONCAT('Version ', COALESCE(t.VersionNo, ''), ' submitted for approval') AS Description,
               NULL AS Comments, 0 AS Seq
        FROM Tasks t
        WHERE (p_TaskID IS NOT NULL AND t.TaskID = p_TaskID) OR (p_TaskID IS NULL AND t.DocumentID = p_DocumentID)
        UNION ALL
        SELECT t.TaskID, t.UniqueFlowID, CASE ta.Status WHEN 1 THEN 'Approved' WHEN 2 THEN 'Rejected' ELSE 'Action' END,
               ta.ApproverID, ta.ActionOn, CONCAT('Level ', ta.LevelID), ta.Comment, ta.TaskApproverID
        FROM Tasks t JOIN TaskApprovers ta ON ta.TaskID = t.TaskID
        WHERE ta.Status <> 0 AND ta.ActionOn IS NOT NULL
          AND ((p_TaskID IS NOT NULL AND t.TaskID = p_TaskID) OR (p_TaskID IS NULL AND t.DocumentID = p_DocumentID))
    ) h
    ORDER BY h.EventDate, h.TaskId, h.Seq;
END //

CREATE PROCEDURE SP_GetTaskApprovalLevelByDocumentId(IN p_DocumentID INT)
BEGIN
    CALL spDocTaskHistory(p_DocumentID, NULL);
END //

CREATE PROCEDURE SP_GetTaskApprovalLevelByTaskId(IN p_TaskID INT)
BEGIN
    CALL spDocTaskHistory(NULL, COALESCE(p_TaskID, 0));
END //

-- A document for its edit form; IsApprover 1 when the user approves one of its tasks.
CREATE PROCEDURE spGetDocumentForEdit(IN p_DocumentID INT, IN p_UserID INT)
BEGIN
    SELECT a.DocumentID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID,
           COALESCE(a.FolderID, 0) AS FolderID, a.FileDataID, a.DocumentName AS FriendlyFileName, a.PhysicalFileName,
           (SELECT e.FileExtensionID FROM FileExtensions e WHERE e.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
            LIMIT 1) AS FileExtensionID,
           a.ExtensionType AS FileExtension,
           fnDocPlacePath(a.BusinessUnitID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.FolderID) AS PathHierarchy,
           a.VersionNo, a.Description AS DocumentDescription, a.ExpiryDate,
           EXISTS (SELECT 1 FROM Tasks t JOIN TaskApprovers ta ON ta.TaskID = t.TaskID
                   WHERE t.DocumentID = a.DocumentID AND ta.ApproverID = p_UserID) AS IsApprover
    FROM Assets a
    WHERE a.DocumentID = p_DocumentID AND a.IsDraft = 0;
END //

-- The metadata of a document type in order (catalog metadata after the plain ones, by group and
-- place in it), each with the value document p_DocumentID holds and its source type (0 for none
-- when p_SourceZero).
CREATE PROCEDURE spDocMetadataWithValues(IN p_DocumentTypeID INT, IN p_DocumentID INT, IN p_SourceZero INT)
BEGIN
    SELECT x.MetadataID, x.MetadataName, x.MetadataType, x.IsRequired,
           (SELECT am.MetadataValues FROM AssetMetadata am
            WHERE am.DocumentID = p_DocumentID AND am.MetadataID = x.MetadataID AND am.IsUserMetadata = 0
              AND (COALESCE(am.CatalogGroupID, 0) > 0) = (x.IsCatalog = 1)
            ORDER BY am.AssetMetadataID LIMIT 1) AS MetadataValue,
           IF(p_SourceZero = 1, COALESCE(CAST(NULLIF(x.SourceType, '') AS INT), 0), x.SourceType) AS MetadataSourceType,
           x.IsCatalog, x.GroupID, COALESCE(fnCatalogPosition(x.GroupID, x.MetadataID, 0), 0) AS Sequence,
           COALESCE(fnCatalogPosition(x.GroupID, x.MetadataID, 1), 0) AS has_next
    FROM (
        SELECT y.*, (SELECT am.MetadataSourceType FROM AssetMetadata am
                     WHERE am.DocumentID = p_DocumentID AND am.MetadataID = y.MetadataID AND am.IsUserMetadata = 0
                       AND (COALESCE(am.CatalogGroupID, 0) > 0) = (y.IsCatalog = 1)
                     ORDER BY am.AssetMetadataID LIMIT 1) AS SourceType
        FROM (
            SELECT m.MetadataID, m.MetadataName, m.MetadataType, dm.IsRequired, dm.IsCatalog, NULL AS GroupID, m.Status
            FROM DocumentTypeMetadata dm JOIN Metadata m ON m.MetadataID = dm.MetadataID
            WHERE dm.DocumentTypeID = p_DocumentTypeID AND dm.IsCatalog = 0
            UNION ALL
            SELECT c.CatalogMetadataID, c.MetadataName, c.MetadataType, dm.IsRequired, dm.IsCatalog,
                   (SELECT MIN(g.GroupID) FROM CatalogGroups g
                    WHERE FIND_IN_SET(c.CatalogMetadataID, REPLACE(g.MetadataInGroup, ' ', '')) > 0), c.Status
            FROM DocumentTypeMetadata dm JOIN CatalogMetadata c ON c.CatalogMetadataID = dm.MetadataID
            WHERE dm.DocumentTypeID = p_DocumentTypeID AND dm.IsCatalog = 1
        ) y
    ) x
    WHERE x.Status = 1
    ORDER BY x.IsCatalog, x.GroupID, Sequence, x.MetadataID;
END //

CREATE PROCEDURE spGetDocumentMetaDataDetails(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_DocumentID INT)
BEGIN
    CALL spDocMetadataWithValues(p_DocumentTypeID, p_DocumentID, 0);
END //

CREATE PROCEDURE spGetDraftMetaDataDetails(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_DraftID INT)
BEGIN
    CALL spDocMetadataWithValues(p_DocumentTypeID, p_DraftID, 0);
END //

-- The same for the document of task p_TaskID.
CREATE PROCEDURE spGetTaskMetaDataDetails(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_TaskID INT)
BEGIN
    CALL spDocMetadataWithValues(p_DocumentTypeID, (SELECT DocumentID FROM Tasks WHERE TaskID = p_TaskID), 1);
END //

-- ---- images ----

-- The active images (not web sizes) of the document whose FileDataID is p_AssetID, leaving out
-- the ids in p_AssetImageIds and, when p_VersionNo is given, images of other versions.
CREATE PROCEDURE spGetUploadedImagesByAssetID(IN p_AssetID VARCHAR(64), IN p_AssetImageIds VARCHAR(4000),
                                              IN p_RasterImageIds VARCHAR(4000), IN p_VersionNo VARCHAR(10))
BEGIN
    SELECT i.ImageID, i.ImageName, i.VersionNo
    FROM AssetImages i JOIN Assets a ON a.DocumentID = i.DocumentID
    WHERE a.FileDataID = p_AssetID AND i.ParentImageID IS NULL AND i.IsActive = 1
      AND NOT FIND_IN_SET(i.ImageID, REPLACE(COALESCE(p_AssetImageIds, ''), ' ', ''))
      AND (COALESCE(p_VersionNo, '') = '' OR i.VersionNo = p_VersionNo)
    ORDER BY i.ImageID;
END //

-- Every image (not web sizes) of the document whose FileDataID is p_AssetID.
CREATE PROCEDURE spGetAssetImagesByAssetID(IN p_AssetID VARCHAR(64))
BEGIN
    SELECT i.ImageID, i.ImageName, i.VersionNo
    FROM AssetImages i JOIN Assets a ON a.DocumentID = i.DocumentID
    WHERE a.FileDataID = p_AssetID AND i.ParentImageID IS NULL
    ORDER BY i.ImageID;
END //

-- The active images of a document (p_Type 1: p_ID is its id, 2: the id of its task, 3: the id
-- of a draft), default image first.
CREATE PROCEDURE spGetImagesByTypeAndID(IN p_ID INT, IN p_Type INT)
BEGIN
    DECLARE v_doc INT;
    IF p_Type = 2 THEN
        SELECT DocumentID INTO v_doc FROM Tasks WHERE TaskID = p_ID;
    ELSEIF p_Type IN (1, 3) THEN
        SET v_doc = p_ID;
    END IF;
    SELECT i.ImageName, i.FileSize AS ImageSize, i.IsDefault AS DefaultImageId, i.FileExtension AS Extension,
           i.Height AS height, i.Width AS width
    FROM AssetImages i
    WHERE i.DocumentID = v_doc AND i.ParentImageID IS NULL AND i.IsActive = 1
    ORDER BY i.IsDefault DESC, i.ImageID;
END //

-- ---- an asset by its number ----

-- The document with that number (Type: its status, 0 waiting, 1 published, 2 rejected), then
-- the lists of its edit form: business units, the countries of its business unit, the
-- departments of its country, the document types of its department, the user groups.
CREATE PROCEDURE spGetAssetDetailByNumber(IN p_AssetNo VARCHAR(50), IN p_UserID INT)
BEGIN
    DECLARE v_doc, v_bu, v_country, v_dept INT;
    SELECT DocumentID, BusinessUnitID, CountryID, DepartmentID INTO v_doc, v_bu, v_country, v_dept
    FROM Assets WHERE AssetNo = p_AssetNo AND IsActive = 1 AND IsDraft = 0 ORDER BY DocumentID DESC LIMIT 1;

    SELECT a.DocumentID AS ID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID,
           COALESCE(a.FolderID, 0) AS FolderID, a.DocumentName AS FriendlyFileName, a.PhysicalFileName,
           fnDocPlacePath(a.BusinessUnitID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.FolderID) AS PathHierarchy,
           a.Description AS DocumentDescription,
           (SELECT c.Comment FROM Comments c WHERE c.DocumentID = a.DocumentID
            ORDER BY c.CreatedOn DESC, c.CommentID DESC LIMIT 1) AS Comments,
           a.Status AS Type, a.SearchKeywords
    FROM Assets a WHERE a.DocumentID = v_doc;

    SELECT BusinessUnitID, BUName FROM BusinessUnits WHERE Status = 1 ORDER BY BUName, BusinessUnitID;
    SELECT c.CountryID, c.CountryName FROM BusinessUnitCountries bc JOIN Countries c ON c.CountryID = bc.CountryID
    WHERE bc.BusinessUnitID = v_bu AND c.Status = 1 ORDER BY c.CountryName, c.CountryID;
    SELECT d.DepartmentID, d.DepartmentName FROM CountryDepartments cd JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    WHERE cd.CountryID = v_country AND cd.Status = 1 AND d.Status = 1 ORDER BY d.DepartmentName, d.DepartmentID;
    SELECT t.DocumentTypeID, t.DocumentTypeName FROM DepartmentDocumentTypes ddt
    JOIN DocumentTypes t ON t.DocumentTypeID = ddt.DocumentTypeID
    WHERE ddt.DepartmentID = v_dept AND t.Status = 1 ORDER BY t.DocumentTypeName, t.DocumentTypeID;
    SELECT UserGroupID, Name FROM UserGroups WHERE Status = 1 ORDER BY Name, UserGroupID;
END //

-- ---- the workspace hierarchy ----

CREATE PROCEDURE spDocHierarchyStart()
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_hierarchy;
    CREATE TEMPORARY TABLE tmp_hierarchy (
        IsDocument INT NOT NULL DEFAULT 0, EntityID INT, EntityName VARCHAR(500), CreatedBy INT,
        CreatedOn DATETIME, UpdatedBy INT, UpdatedOn DATETIME, ImagePath VARCHAR(700),
        ExtensionType VARCHAR(20), DepartmentName VARCHAR(256), DocumentTypeName VARCHAR(256),
        FileDataID VARCHAR(64), FileExtensionID INT, DocumentDescription TEXT, FileSize VARCHAR(50),
        PhysicalFileName VARCHAR(500), IsReadRight INT);
END //

-- One page (1-based p_PageIndex, p_PageSize rows; all when p_PageSize is 0) of the rows a
-- hierarchy procedure put in tmp_hierarchy, folders before documents, sorted by p_SortBy
-- (EntityName when none) in p_SortOrder; TotalRecords counts every page.
CREATE PROCEDURE spDocHierarchyPage(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
                                    IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_size INT DEFAULT IF(COALESCE(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * IF(COALESCE(p_PageSize, 0) > 0, p_PageSize, 0);
    DECLARE v_desc INT DEFAULT UPPER(TRIM(COALESCE(p_SortOrder, ''))) = 'DESC';
    SELECT x.EntityID, x.EntityName, x.CreatedBy, x.CreatedOn, x.UpdatedBy, x.UpdatedOn, x.ImagePath, x.ExtensionType,
           x.DepartmentName, x.DocumentTypeName, x.FileDataID, x.FileExtensionID, x.DocumentDescription, x.FileSize,
           x.PhysicalFileName, x.IsReadRight, x.TotalRecords
    FROM (
        SELECT h.*, COUNT(*) OVER () AS TotalRecords,
               CASE LOWER(COALESCE(p_SortBy, ''))
                   WHEN 'createdon' THEN DATE_FORMAT(h.CreatedOn, '%Y%m%d%H%i%s')
                   WHEN 'updatedon' THEN DATE_FORMAT(COALESCE(h.UpdatedOn, h.CreatedOn), '%Y%m%d%H%i%s')
                   WHEN 'entityid' THEN LPAD(h.EntityID, 11, '0')
                   ELSE LOWER(h.EntityName) END AS SortKey
        FROM tmp_hierarchy h) x
    ORDER BY x.IsDocument, IF(v_desc, NULL, x.SortKey) ASC, IF(v_desc, x.SortKey, NULL) DESC, x.EntityID
    LIMIT v_skip, v_size;
    DROP TEMPORARY TABLE tmp_hierarchy;
END //

-- The sub-folders of folder p_FolderID (the top folders of the document type when NULL) in that
-- place of the workspace and the documents in it, paged; then the read and write rights of the
-- user's group there.
CREATE PROCEDURE spDocFolderContents(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                     IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                     IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                     IN p_UserID INT)
BEGIN
    DECLARE v_group INT;
    DECLARE v_dept, v_type VARCHAR(256);
    SELECT UserGroupID INTO v_group FROM Users WHERE UserID = p_UserID;
    SELECT DepartmentName INTO v_dept FROM Departments WHERE DepartmentID = p_DepartmentID;
    SELECT DocumentTypeName INTO v_type FROM DocumentTypes WHERE DocumentTypeID = p_DocumentTypeID;
    CALL spDocHierarchyStart();
    INSERT INTO tmp_hierarchy (IsDocument, EntityID, EntityName, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn,
                               DepartmentName, DocumentTypeName)
    SELECT 0, f.FolderID, f.FolderName, COALESCE(f.CreatedBy, 0), f.CreatedOn, COALESCE(f.UpdatedBy, 0), f.UpdatedOn,
           v_dept, v_type
    FROM DocumentTypeFolders f
    WHERE f.DocumentTypeID = p_DocumentTypeID
      AND COALESCE(f.ParentFolderID, 0) = COALESCE(p_FolderID, 0)
      AND (f.BusinessUnitID IS NULL OR f.BusinessUnitID = p_BusinessUnitID)
      AND (f.CountryID IS NULL OR f.CountryID = p_CountryID)
      AND (f.DepartmentID IS NULL OR f.DepartmentID = p_DepartmentID);
    INSERT INTO tmp_hierarchy
    SELECT 1, a.DocumentID, a.DocumentName, a.CreatedBy, a.CreatedOn, COALESCE(a.UpdatedBy, a.CreatedBy), a.UpdatedOn,
           fnDocImagePath(a.DocumentID), a.ExtensionType, v_dept, v_type, a.FileDataID,
           (SELECT e.FileExtensionID FROM FileExtensions e WHERE e.Extension = TRIM(LEADING '.' FROM a.ExtensionType) LIMIT 1),
           a.Description, a.FileSize, a.PhysicalFileName, fnAssetReadable(a.DocumentID, p_UserID)
    FROM Assets a
    WHERE a.Status = 1 AND a.IsActive = 1 AND a.IsArchived = 0 AND a.IsDraft = 0
      AND a.BusinessUnitID = p_BusinessUnitID AND a.CountryID = p_CountryID
      AND a.DepartmentID = p_DepartmentID AND a.DocumentTypeID = p_DocumentTypeID
      AND COALESCE(a.FolderID, 0) = COALESCE(p_FolderID, 0);
    CALL spDocHierarchyPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);

    SELECT MAX(g.IsWrite) AS IsWrite, MAX(g.IsRead) AS IsRead
    FROM UserGroupRights g
    WHERE g.UserGroupID = v_group
      AND (COALESCE(g.BUID, 0) = 0 OR g.BUID = p_BusinessUnitID)
      AND (COALESCE(g.CountryID, 0) = 0 OR g.CountryID = p_CountryID)
      AND (COALESCE(g.DepartmentID, 0) = 0 OR g.DepartmentID = p_DepartmentID)
      AND (COALESCE(g.DocumentTypeID, 0) = 0 OR g.DocumentTypeID = p_DocumentTypeID)
      AND (COALESCE(g.FolderID, 0) = 0 OR g.FolderID = p_FolderID);
END //

-- The countries of a business unit.
CREATE PROCEDURE spGetAllCountryByBUID(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                       IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                       IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                       IN p_UserID INT)
BEGIN
    CALL spDocHierarchyStart();
    INSERT INTO tmp_hierarchy (EntityID, EntityName, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
    SELECT c.CountryID, c.CountryName, COALESCE(c.CreatedBy, 0), c.CreatedOn, COALESCE(c.UpdatedBy, 0), c.UpdatedOn
    FROM BusinessUnitCountries bc JOIN Countries c ON c.CountryID = bc.CountryID
    WHERE bc.BusinessUnitID = p_BusinessUnitID AND c.Status = 1;
    CALL spDocHierarchyPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);
END //

-- The departments of a country.
CREATE PROCEDURE spGetAllDepartmentByCountryID(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                               IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                               IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                               IN p_UserID INT)
BEGIN
    CALL spDocHierarchyStart();
    INSERT INTO tmp_hierarchy (EntityID, EntityName, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
    SELECT d.DepartmentID, d.DepartmentName, COALESCE(d.CreatedBy, 0), d.CreatedOn, COALESCE(d.UpdatedBy, 0), d.UpdatedOn
    FROM CountryDepartments cd JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    WHERE cd.CountryID = p_CountryID AND cd.Status = 1 AND d.Status = 1;
    CALL spDocHierarchyPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);
END //

-- The document types of a department.
CREATE PROCEDURE spGetAllDocTypeByDeptID(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                         IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                         IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                         IN p_UserID INT)
BEGIN
    CALL spDocHierarchyStart();
    INSERT INTO tmp_hierarchy (EntityID, EntityName, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
    SELECT t.DocumentTypeID, t.DocumentTypeName, COALESCE(t.CreatedBy, 0), t.CreatedOn, COALESCE(t.UpdatedBy, 0), t.UpdatedOn
    FROM DepartmentDocumentTypes ddt JOIN DocumentTypes t ON t.DocumentTypeID = ddt.DocumentTypeID
    WHERE ddt.DepartmentID = p_DepartmentID AND t.Status = 1;
    CALL spDocHierarchyPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);
END //

-- The top folders and the documents of a document type in its place of the workspace.
CREATE PROCEDURE spGetAllFoldersByDocTypeIDTest(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                                IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                                IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                                IN p_UserID INT)
BEGIN
    CALL spDocFolderContents(p_BusinessUnitID, p_CountryID, p_DepartmentID, p_DocumentTypeID, NULL,
                             p_PageIndex, p_PageSize, p_SortBy, p_SortOrder, p_UserID);
END //

-- The sub-folders and the documents of a folder.
CREATE PROCEDURE spGetAllFoldersByFolderIDTest(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                               IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                               IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                               IN p_UserID INT)
BEGIN
    CALL spDocFolderContents(p_BusinessUnitID, p_CountryID, p_DepartmentID, p_DocumentTypeID, p_FolderID,
                             p_PageIndex, p_PageSize, p_SortBy, p_SortOrder, p_UserID);
END //

-- Adds a folder to document type p_DocumentID in a place of the workspace, under folder
-- p_FolderID (at the top when 0); the new folder's id, or 0 when that folder already holds a
-- folder of the name.
CREATE PROCEDURE spInsertFolderInDocumentType(IN p_DocumentID INT, IN p_FolderID INT, IN p_FolderName VARCHAR(256),
                                              IN p_UserID INT, IN p_BusinessUnitID INT, IN p_CountryID INT,
                                              IN p_DepartmentID INT)
BEGIN
    DECLARE v_parentUnique INT;
    SELECT UniqueFolderID INTO v_parentUnique FROM DocumentTypeFolders
    WHERE FolderID = p_FolderID AND DocumentTypeID = p_DocumentID;
    IF EXISTS (SELECT 1 FROM DocumentTypeFolders f
               WHERE f.DocumentTypeID = p_DocumentID AND COALESCE(f.ParentFolderID, 0) = COALESCE(p_FolderID, 0)
                 AND f.FolderName = TRIM(p_FolderName)
                 AND (f.BusinessUnitID IS NULL OR f.BusinessUnitID = p_BusinessUnitID)
                 AND (f.CountryID IS NULL OR f.CountryID = p_CountryID)
                 AND (f.DepartmentID IS NULL OR f.DepartmentID = p_DepartmentID)) THEN
        SELECT 0 AS FolderID;
    ELSE
        INSERT INTO DocumentTypeFolders (DocumentTypeID, UniqueFolderID, UniqueParentFolderID, ParentFolderID, FolderName,
                                         BusinessUnitID, CountryID, DepartmentID, CreatedBy)
        SELECT p_DocumentID, COALESCE(MAX(UniqueFolderID), 0) + 1, v_parentUnique, NULLIF(p_FolderID, 0), TRIM(p_FolderName),
               p_BusinessUnitID, p_CountryID, p_DepartmentID, p_UserID
        FROM DocumentTypeFolders;
        SELECT LAST_INSERT_ID() AS FolderID;
    END IF;
END //

-- Deletes the folders listed in comma-separated p_FolderArray with all their sub-folders, and
-- takes out (IsActive 0) the documents listed in p_DocArray and those in the deleted folders;
-- the number of folders and documents removed.
CREATE PROCEDURE spDeleteFolderInDocType(IN p_FolderArray VARCHAR(4000), IN p_DocArray VARCHAR(4000), IN p_UserId INT)
BEGIN
    DECLARE v_folders, v_docs INT DEFAULT 0;
    DROP TEMPORARY TABLE IF EXISTS tmp_delfolders;
    CREATE TEMPORARY TABLE tmp_delfolders (FolderID INT PRIMARY KEY);
    INSERT INTO tmp_delfolders
    WITH RECURSIVE tree AS (
        SELECT FolderID FROM DocumentTypeFolders
        WHERE FIND_IN_SET(FolderID, REPLACE(COALESCE(p_FolderArray, ''), ' ', '')) > 0
        UNION
        SELECT f.FolderID FROM DocumentTypeFolders f JOIN tree t ON f.ParentFolderID = t.FolderID)
    SELECT FolderID FROM tree;

    UPDATE Assets SET IsActive = 0, UpdatedBy = p_UserId, UpdatedOn = NOW()
    WHERE IsActive = 1
      AND (FIND_IN_SET(DocumentID, REPLACE(COALESCE(p_DocArray, ''), ' ', '')) > 0
           OR FolderID IN (SELECT FolderID FROM tmp_delfolders));
    SET v_docs = ROW_COUNT();
    DELETE FROM DocumentTypeFolders WHERE FolderID IN (SELECT FolderID FROM tmp_delfolders);
    SET v_folders = ROW_COUNT();
    DROP TEMPORARY TABLE tmp_delfolders;
    SELECT v_folders + v_docs AS Result;
END //

-- ---- editing a document ----

-- Saves the edit of a document (its place, names, description, expiry, metadata, rights; images
-- listed are removed) as its next version: a major one when p_FilesChanged says the file
-- changed, else a minor one. Blank names keep the stored ones. OUT: the new version.
CREATE PROCEDURE spUpdateDocumentInfo(
    IN p_DocumentID INT, IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT, IN p_DocumentTypeID INT,
    IN p_FolderID INT, IN p_FriendlyFileName VARCHAR(500), IN p_PhysicalFileName VARCHAR(500),
    IN p_FileExtension VARCHAR(20), IN p_FileDataID VARCHAR(64), IN p_UserID INT, IN p_DocumentDescription TEXT,
    IN p_Comment VARCHAR(4000), IN p_FileSize VARCHAR(50), IN p_FileSizeInKB VARCHAR(50), IN p_TaskID BIGINT,
    IN p_AssetImgIds VARCHAR(4000), IN p_RasterImgIds VARCHAR(4000), IN p_FilesChanged VARCHAR(20),
    IN p_ExpiryDate DATETIME, OUT p_UpdatedVersion VARCHAR(50))
BEGIN
    DECLARE v_version VARCHAR(10);
    SELECT fnDocNextVersion(VersionNo, LOWER(TRIM(COALESCE(p_FilesChanged, ''))) IN ('1', 'true', 'yes'))
    INTO v_version FROM Assets WHERE DocumentID = p_DocumentID AND IsDraft = 0;
    IF v_version IS NOT NULL THEN
        UPDATE Assets SET BusinessUnitID = p_BusinessUnitID, CountryID = p_CountryID, DepartmentID = p_DepartmentID,
               DocumentTypeID = p_DocumentTypeID, FolderID = NULLIF(p_FolderID, 0),
               DocumentName = COALESCE(NULLIF(p_FriendlyFileName, ''), DocumentName),
               PhysicalFileName = COALESCE(NULLIF(p_PhysicalFileName, ''), PhysicalFileName),
               ExtensionType = COALESCE(NULLIF(p_FileExtension, ''), ExtensionType),
               FileDataID = COALESCE(NULLIF(p_FileDataID, ''), FileDataID),
               FileSize = COALESCE(NULLIF(p_FileSize, ''), FileSize),
               Description = p_DocumentDescription, ExpiryDate = p_ExpiryDate, VersionNo = v_version,
               UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE DocumentID = p_DocumentID;
        CALL spDocReplaceMetadataAndRights(p_DocumentID, 1);
        CALL spDocDeleteImages(p_DocumentID, p_AssetImgIds, p_RasterImgIds);
        IF COALESCE(TRIM(p_Comment), '') <> '' THEN
            INSERT INTO Comments (DocumentID, TaskID, Comment, CreatedBy) VALUES (p_DocumentID, p_TaskID, p_Comment, p_UserID);
        END IF;
        INSERT INTO AssetVersions (DocumentID, TaskID, VersionNo, DocumentName, PhysicalFileName, FileDataID, FileExtn,
                                   FileSize, CreatedBy)
        SELECT DocumentID, p_TaskID, VersionNo, DocumentName, PhysicalFileName, FileDataID, ExtensionType, FileSize, p_UserID
        FROM Assets WHERE DocumentID = p_DocumentID;
    END IF;
    SET p_UpdatedVersion = v_version;
END //

-- Saves the edit of the document in task p_ID: the task's name, description, due date, levels
-- and approvers by level, a new flow id; the document's place, names, description, expiry,
-- metadata and rights (images listed are removed), as its next version (major when the file
-- changed, else minor). OUT: the new version.
CREATE PROCEDURE spUpdateDocumentInfoInTask(
    IN p_ID INT, IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT, IN p_DocumentTypeID INT,
    IN p_FolderID INT, IN p_WorkFlowLevelID VARCHAR(20), IN p_ArrpoversLevel1 VARCHAR(4000),
    IN p_ArrpoversLevel2 VARCHAR(4000), IN p_UserID INT, IN p_PhysicalFileName VARCHAR(500),
    IN p_FriendlyFileName VARCHAR(500), IN p_FileDataID VARCHAR(64), IN p_UniqueFlowID VARCHAR(64),
    IN p_ArrpoversLevel3 VARCHAR(4000), IN p_ArrpoversLevel4 VARCHAR(4000), IN p_ArrpoversLevel5 VARCHAR(4000),
    IN p_DocumentDescription TEXT, IN p_TaskDescription VARCHAR(4000), IN p_TaskName VARCHAR(500),
    IN p_TaskDueDate DATETIME, IN p_Comment VARCHAR(4000), IN p_AssetImgIds VARCHAR(4000),
    IN p_RasterImgIds VARCHAR(4000), IN p_ExpiryDate DATETIME, OUT p_UpdatedVersion VARCHAR(50))
BEGIN
    DECLARE v_doc INT;
    DECLARE v_version VARCHAR(10);
    DECLARE v_level INT DEFAULT 1;
    SELECT t.DocumentID,
           fnDocNextVersion(a.VersionNo, COALESCE(NULLIF(p_PhysicalFileName, ''), a.PhysicalFileName) <> a.PhysicalFileName)
    INTO v_doc, v_version
    FROM Tasks t JOIN Assets a ON a.DocumentID = t.DocumentID WHERE t.TaskID = p_ID;
    IF v_doc IS NOT NULL THEN
        UPDATE Tasks SET TaskName = p_TaskName, TaskDescription = p_TaskDescription, DueDate = p_TaskDueDate,
               WorkFlowLevels = COALESCE(CAST(NULLIF(TRIM(p_WorkFlowLevelID), '') AS INT), WorkFlowLevels),
               UniqueFlowID = p_UniqueFlowID, VersionNo = v_version, UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE TaskID = p_ID;
        WHILE v_level <= 5 DO
            CALL spDocSetApprovers('T', p_ID, v_level,
                ELT(v_level, p_ArrpoversLevel1, p_ArrpoversLevel2, p_ArrpoversLevel3, p_ArrpoversLevel4, p_ArrpoversLevel5));
            SET v_level = v_level + 1;
        END WHILE;
        UPDATE Assets SET BusinessUnitID = p_BusinessUnitID, CountryID = p_CountryID, DepartmentID = p_DepartmentID,
               DocumentTypeID = p_DocumentTypeID, FolderID = NULLIF(p_FolderID, 0),
               DocumentName = COALESCE(NULLIF(p_FriendlyFileName, ''), DocumentName),
               PhysicalFileName = COALESCE(NULLIF(p_PhysicalFileName, ''), PhysicalFileName),
               FileDataID = COALESCE(NULLIF(p_FileDataID, ''), FileDataID),
               Description = p_DocumentDescription, ExpiryDate = p_ExpiryDate, VersionNo = v_version,
               UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE DocumentID = v_doc;
        CALL spDocReplaceMetadataAndRights(v_doc, 0);
        CALL spDocDeleteImages(v_doc, p_AssetImgIds, p_RasterImgIds);
        IF COALESCE(TRIM(p_Comment), '') <> '' THEN
            INSERT INTO Comments (DocumentID, TaskID, Comment, CreatedBy) VALUES (v_doc, p_ID, p_Comment, p_UserID);
        END IF;
        INSERT INTO AssetVersions (DocumentID, TaskID, VersionNo, DocumentName, PhysicalFileName, FileDataID, FileExtn,
                                   FileSize, CreatedBy)
        SELECT DocumentID, p_ID, VersionNo, DocumentName, PhysicalFileName, FileDataID, ExtensionType, FileSize, p_UserID
        FROM Assets WHERE DocumentID = v_doc;
    END IF;
    SET p_UpdatedVersion = v_version;
END //

-- ---- a task for its edit form ----

-- The task and its document; the images follow through spGetImagesByTypeAndID.
CREATE PROCEDURE spGetTaskDetailsForEdit(IN p_TaskID INT)
BEGIN
    SELECT t.TaskID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID,
           COALESCE(a.FolderID, 0) AS FolderID, a.FileDataID, a.DocumentName AS FriendlyFileName, t.TaskName,
           a.PhysicalFileName,
           (SELECT e.FileExtensionID FROM FileExtensions e WHERE e.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
            LIMIT 1) AS FileExtensionID,
           a.ExtensionType AS FileExtension,
           fnDocPlacePath(a.BusinessUnitID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.FolderID) AS PathHierarchy,
           t.WorkFlowLevels AS ApprovalLevelID, a.Description AS DocumentDescription,
           (SELECT c.Comment FROM Comments c WHERE c.DocumentID = a.DocumentID
            ORDER BY c.CreatedOn DESC, c.CommentID DESC LIMIT 1) AS Comments,
           fnDocUserName(t.CreatedBy) AS Owner, COALESCE(t.VersionNo, a.VersionNo) AS VersionNo, t.CreatedOn, t.DueDate,
           a.FileSize, a.FileSizeInKB, t.TaskDescription, a.AssetNo, a.AutoPublishDate, a.SearchKeywords, a.ExpiryDate
    FROM Tasks t JOIN Assets a ON a.DocumentID = t.DocumentID
    WHERE t.TaskID = p_TaskID;
END //

-- The approvers of the place (as spGetAllApprovers gives them), the task's approvers with their
-- level, then the task's name, due date and description.
CREATE PROCEDURE spGetTaskApproversList(IN p_TaskID INT, IN p_BusinessUnitID INT, IN p_CountryID INT,
                                        IN p_DepartmentID INT, IN p_documentTypeID INT, IN p_FolderID INT)
BEGIN
    CALL spDocPlaceApprovers(p_BusinessUnitID, p_CountryID, p_DepartmentID, p_documentTypeID, p_FolderID);
    SELECT ta.ApproverID, fnDocUserName(ta.ApproverID) AS Name, ta.LevelID
    FROM TaskApprovers ta WHERE ta.TaskID = p_TaskID ORDER BY ta.LevelID, ta.TaskApproverID;
    SELECT TaskName, DueDate, TaskDescription FROM Tasks WHERE TaskID = p_TaskID;
END //

-- The active users assigned as approvers to a place of the hierarchy.
CREATE PROCEDURE spDocPlaceApprovers(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                     IN p_DocumentTypeID INT, IN p_FolderID INT)
BEGIN
    SELECT u.UserID AS ApproverID, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS Name
    FROM Users u
    WHERE u.Status = 1
      AND EXISTS (SELECT 1 FROM HierarchyApprovers h
                  WHERE h.UserID = u.UserID AND h.BusinessUnitID = p_BusinessUnitID AND h.CountryID = p_CountryID
                    AND h.DepartmentID = p_DepartmentID
                    AND (COALESCE(h.DocumentTypeID, 0) = 0 OR h.DocumentTypeID = p_DocumentTypeID)
                    AND (COALESCE(h.FolderID, 0) = 0 OR h.FolderID = p_FolderID))
    ORDER BY Name, u.UserID;
END //

-- ---- drafts ----

-- A draft with one row per metadata value (each carrying the draft's fields), then the comments
-- given when it was assigned to users. OUT: the draft's place.
CREATE PROCEDURE SP_GetDraftDetailsById(IN p_DraftID INT, OUT p_FolderHirarchy VARCHAR(500))
BEGIN
    SELECT LEFT(fnDocPlacePath(BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, FolderID), 500)
    INTO p_FolderHirarchy FROM Assets WHERE DocumentID = p_DraftID AND IsDraft = 1 AND IsActive = 1;

    SELECT a.DocumentID AS DraftID, a.DocumentName, a.Description AS DocumentDescription, b.BUName, d.DepartmentName,
           dt.DocumentTypeName, a.FileDataID, a.CreatedOn, a.ExtensionType AS FileExtension, c.CountryName,
           fnDocUserName(a.CreatedBy) AS Owner, m.MetadataName, am.MetadataValues AS MetadataValue, m.MetadataType,
           a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.AutoPublishDate, a.ExpiryDate,
           (SELECT u.AssignedTo FROM AssignedDraftUsers u WHERE u.DraftID = a.DocumentID
            ORDER BY u.AssignedOn DESC, u.AssignedDraftUserID DESC LIMIT 1) AS AssignedTo
    FROM Assets a
    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
    LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
    LEFT JOIN AssetMetadata am ON am.DocumentID = a.DocumentID
    LEFT JOIN Metadata m ON m.MetadataID = am.MetadataID
    WHERE a.DocumentID = p_DraftID AND a.IsDraft = 1 AND a.IsActive = 1
    ORDER BY am.IsUserMetadata, am.AssetMetadataID;

    SELECT u.DraftID AS AssetID, u.Comment, u.AssignedOn AS CreatedDate, COALESCE(u.AssignedBy, 0) AS CreatedBy,
           fnDocUserName(u.AssignedBy) AS CreatedByUserName
    FROM AssignedDraftUsers u
    WHERE u.DraftID = p_DraftID AND COALESCE(u.Comment, '') <> ''
    ORDER BY u.AssignedOn, u.AssignedDraftUserID;
END //

-- A draft for its edit form, then the business units to choose from.
CREATE PROCEDURE spGetDraftDetailsForEdit(IN p_DraftID INT, IN p_UserID INT)
BEGIN
    SELECT a.DocumentID AS DraftID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID,
           COALESCE(a.FolderID, 0) AS FolderID, a.FileDataID, a.DocumentName AS FriendlyFileName, a.PhysicalFileName,
           (SELECT e.FileExtensionID FROM FileExtensions e WHERE e.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
            LIMIT 1) AS FileExtensionID,
           a.ExtensionType AS FileExtension,
           fnDocPlacePath(a.BusinessUnitID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.FolderID) AS PathHierarchy,
           a.WorkFlowLevels AS ApprovalLevelID, a.Description AS DocumentDescription,
           (SELECT c.Comment FROM Comments c WHERE c.DocumentID = a.DocumentID
            ORDER BY c.CreatedOn DESC, c.CommentID DESC LIMIT 1) AS Comments,
           a.FileSize, a.FileSizeInKB, a.TaskDescription, a.AssetNo, a.SearchKeywords, a.AutoPublishDate,
           a.DocumentName AS AssetName, a.ExpiryDate, a.IsCheckedOut,
           fnDocUserName(a.CheckedOutBy) AS CheckedOutUserName, COALESCE(a.CheckedOutBy, 0) AS CheckedOutBy,
           a.CheckedOutDate, a.CreatedBy AS Owner
    FROM Assets a
    WHERE a.DocumentID = p_DraftID AND a.IsDraft = 1 AND a.IsActive = 1;
    SELECT BusinessUnitID, BUName FROM BusinessUnits WHERE Status = 1 ORDER BY BUName, BusinessUnitID;
END //

-- The approvers of the place, the draft's chosen approvers with their level, then the task the
-- draft will start: its name, due date and description.
CREATE PROCEDURE spGetDraftApproversList(IN p_DraftID INT, IN p_BusinessUnitID INT, IN p_CountryID INT,
                                         IN p_DepartmentID INT, IN p_documentTypeID INT, IN p_FolderID INT)
BEGIN
    CALL spDocPlaceApprovers(p_BusinessUnitID, p_CountryID, p_DepartmentID, p_documentTypeID, p_FolderID);
    SELECT da.UserID AS ApproverID, fnDocUserName(da.UserID) AS Name, da.LevelID
    FROM DraftApprovers da WHERE da.DraftID = p_DraftID ORDER BY da.LevelID, da.UserID;
    SELECT TaskName, TaskDueDate AS DueDate, TaskDescription FROM Assets
    WHERE DocumentID = p_DraftID AND IsDraft = 1 AND IsActive = 1;
END //

-- Saves an uploaded file into the draft of that file data id (a new draft holding the file when
-- there is none); the draft's id as text. p_FileExtensionID is the extension or its id.
CREATE PROCEDURE spSaveDocumentInDraft(IN p_PhysicalFileName VARCHAR(500), IN p_FriendlyFileName VARCHAR(500),
                                       IN p_FileExtensionID VARCHAR(20), IN p_FileDataID VARCHAR(64))
BEGIN
    DECLARE v_draft INT;
    DECLARE v_ext VARCHAR(20) DEFAULT NULLIF(TRIM(p_FileExtensionID), '');
    IF v_ext REGEXP '^[0-9]+$' THEN
        SELECT Extension INTO v_ext FROM FileExtensions WHERE FileExtensionID = CAST(v_ext AS INT);
    END IF;
    SELECT DocumentID INTO v_draft FROM Assets WHERE FileDataID = p_FileDataID AND IsDraft = 1 AND IsActive = 1
    ORDER BY DocumentID DESC LIMIT 1;
    IF v_draft IS NULL THEN
        INSERT INTO Assets (FileDataID, DocumentName, PhysicalFileName, ExtensionType, BusinessUnitID, CountryID,
                            DepartmentID, DocumentTypeID, IsDraft, CreatedBy)
        VALUES (p_FileDataID, p_FriendlyFileName, p_PhysicalFileName, v_ext, 0, 0, 0, 0, 1, 0);
        SET v_draft = LAST_INSERT_ID();
    ELSE
        UPDATE Assets SET PhysicalFileName = p_PhysicalFileName,
               DocumentName = COALESCE(NULLIF(p_FriendlyFileName, ''), DocumentName),
               ExtensionType = COALESCE(v_ext, ExtensionType), UpdatedOn = NOW()
        WHERE DocumentID = v_draft;
    END IF;
    SELECT CAST(v_draft AS CHAR) AS Result;
END //

-- Saves a draft: p_ID 0 (or an unknown id) makes a new one. Everything the form holds is kept:
-- place, file, task to start (name, description, due date, levels, approvers by level),
-- metadata, user metadata, file metadata, rights, users and assignee; images listed are removed.
CREATE PROCEDURE spUpdateDraftInfo(
    IN p_ID INT, IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT, IN p_DocumentTypeID INT,
    IN p_FolderID INT, IN p_WorkFlowLevelID VARCHAR(20), IN p_ArrpoversLevel1 VARCHAR(4000),
    IN p_ArrpoversLevel2 VARCHAR(4000), IN p_UserID INT, IN p_PhysicalFileName VARCHAR(500),
    IN p_FriendlyFileName VARCHAR(500), IN p_FileExtensionID INT, IN p_FileDataID VARCHAR(64),
    IN p_FileExtension VARCHAR(20), IN p_TaskName VARCHAR(500), IN p_Comment VARCHAR(4000),
    IN p_DocumentDescription TEXT, IN p_TaskDueDate VARCHAR(50), IN p_FileSize VARCHAR(50),
    IN p_FileSizeInKB DECIMAL(18,2), IN p_ArrpoversLevel3 VARCHAR(4000), IN p_ArrpoversLevel4 VARCHAR(4000),
    IN p_ArrpoversLevel5 VARCHAR(4000), IN p_AssetImgIds VARCHAR(4000), IN p_RasterImgIds VARCHAR(4000),
    IN p_TaskDescription VARCHAR(4000), IN p_AssetPublicUrl TEXT, IN p_RasterPublicUrl TEXT, IN p_SearchKeywords TEXT,
    IN p_AutoPublishDate DATETIME, IN p_ExpiryDate DATETIME, IN p_DraftUsers VARCHAR(4000),
    IN p_AssignedDraftUser VARCHAR(4000))
BEGIN
    DECLARE v_draft INT;
    DECLARE v_level INT DEFAULT 1;
    SELECT DocumentID INTO v_draft FROM Assets WHERE DocumentID = p_ID AND IsDraft = 1 AND IsActive = 1;
    IF v_draft IS NULL THEN
        INSERT INTO Assets (FileDataID, BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, IsDraft, CreatedBy)
        VALUES (COALESCE(p_FileDataID, UUID()), p_BusinessUnitID, p_CountryID, p_DepartmentID, p_DocumentTypeID, 1,
                p_UserID);
        SET v_draft = LAST_INSERT_ID();
    END IF;
    UPDATE Assets SET BusinessUnitID = p_BusinessUnitID, CountryID = p_CountryID, DepartmentID = p_DepartmentID,
           DocumentTypeID = p_DocumentTypeID, FolderID = NULLIF(p_FolderID, 0),
           FileDataID = COALESCE(NULLIF(p_FileDataID, ''), FileDataID),
           DocumentName = p_FriendlyFileName, PhysicalFileName = NULLIF(p_PhysicalFileName, ''),
           ExtensionType = COALESCE(NULLIF(p_FileExtension, ''),
                                    (SELECT e.Extension FROM FileExtensions e WHERE e.FileExtensionID = p_FileExtensionID)),
           FileSize = NULLIF(p_FileSize, ''), FileSizeInKB = p_FileSizeInKB, Description = p_DocumentDescription,
           SearchKeywords = p_SearchKeywords, AutoPublishDate = p_AutoPublishDate, ExpiryDate = p_ExpiryDate,
           AssetPublicUrl = NULLIF(p_AssetPublicUrl, ''), RasterPublicUrl = NULLIF(p_RasterPublicUrl, ''),
           TaskName = p_TaskName, TaskDescription = p_TaskDescription, TaskDueDate = fnParseDate(p_TaskDueDate),
           WorkFlowLevels = CAST(NULLIF(TRIM(p_WorkFlowLevelID), '') AS INT),
           DraftUsers = p_DraftUsers, UpdatedBy = p_UserID, UpdatedOn = NOW()
    WHERE DocumentID = v_draft;
    WHILE v_level <= 5 DO
        CALL spDocSetApprovers('D', v_draft, v_level,
            ELT(v_level, p_ArrpoversLevel1, p_ArrpoversLevel2, p_ArrpoversLevel3, p_ArrpoversLevel4, p_ArrpoversLevel5));
        SET v_level = v_level + 1;
    END WHILE;
    CALL spDocReplaceMetadataAndRights(v_draft, 1);
    DELETE FROM AssetMetadata WHERE DocumentID = v_draft AND IsUserMetadata = 1;
    INSERT INTO AssetMetadata (DocumentID, MetadataID, MetadataValues, MetadataValueID, CatalogGroupID,
                               AssetMetadataLabel, IsUserMetadata)
    SELECT v_draft, MetadataID, MetadataValues, CAST(NULLIF(MetadataValueID, '') AS INT),
           CAST(NULLIF(CatalogGroupID, '') AS INT), NULLIF(AssetMetadataLabel, ''), 1
    FROM tvp_UserMetadata WHERE MetadataID IS NOT NULL;
    DELETE FROM AssetFiles WHERE DocumentID = v_draft;
    INSERT INTO AssetFiles (DocumentID, MetadataID, FileName, FileID, FileExtension, FileSize)
    SELECT v_draft, MetadataID, FileName, FileID, FileExtension, FileSize FROM tvp_FileMetadata;
    CALL spDocDeleteImages(v_draft, p_AssetImgIds, p_RasterImgIds);
    IF COALESCE(TRIM(p_Comment), '') <> '' THEN
        DELETE FROM Comments WHERE DocumentID = v_draft;
        INSERT INTO Comments (DocumentID, Comment, CreatedBy) VALUES (v_draft, p_Comment, p_UserID);
    END IF;
    IF COALESCE(TRIM(p_AssignedDraftUser), '') <> ''
       AND NOT p_AssignedDraftUser <=> (SELECT AssignedTo FROM AssignedDraftUsers WHERE DraftID = v_draft
                                        ORDER BY AssignedOn DESC, AssignedDraftUserID DESC LIMIT 1) THEN
        INSERT INTO AssignedDraftUsers (DraftID, AssignedTo, AssignedBy) VALUES (v_draft, p_AssignedDraftUser, p_UserID);
    END IF;
END //

-- Deletes a draft (it is taken out: IsActive 0); the count is 1, or 0 for an unknown id.
CREATE PROCEDURE spDeleteDraftInfoByID(IN p_DraftID INT)
BEGIN
    UPDATE Assets SET IsActive = 0, UpdatedOn = NOW() WHERE DocumentID = p_DraftID AND IsDraft = 1 AND IsActive = 1;
END //

-- Assigns a draft to a user (a new assignment when p_AssignedDraftUserID is 0, else that one is
-- changed) with a comment; the latest assignment names the draft's assignee. The count is that
-- of the assignment.
CREATE PROCEDURE spAssignDraftUser(IN p_AssignedDraftUserID INT, IN p_DraftID INT, IN p_AssignedTo VARCHAR(256),
                                   IN p_AssignedBy INT, IN p_Comment VARCHAR(4000))
BEGIN
    IF COALESCE(p_AssignedDraftUserID, 0) > 0 THEN
        UPDATE AssignedDraftUsers SET AssignedTo = p_AssignedTo, AssignedBy = p_AssignedBy, Comment = p_Comment,
               AssignedOn = NOW()
        WHERE AssignedDraftUserID = p_AssignedDraftUserID AND DraftID = p_DraftID;
    ELSE
        INSERT INTO AssignedDraftUsers (DraftID, AssignedTo, AssignedBy, Comment)
        SELECT DocumentID, p_AssignedTo, p_AssignedBy, p_Comment FROM Assets
        WHERE DocumentID = p_DraftID AND IsDraft = 1 AND IsActive = 1;
    END IF;
END //

-- ---- personal documents ----

-- Saves a document of the user's own; the count is 1.
CREATE PROCEDURE spSavePersonalDocument(IN p_UserID INT, IN p_FriendlyFileName VARCHAR(500),
                                        IN p_PhysicalFileName VARCHAR(500), IN p_FileExtension VARCHAR(20),
                                        IN p_FileDataID INT, IN p_Comment VARCHAR(4000), IN p_Description VARCHAR(4000))
BEGIN
    INSERT INTO PersonalDocuments (UserID, FriendlyFileName, PhysicalFileName, FileExtension, FileDataID, Comment, Description)
    VALUES (p_UserID, p_FriendlyFileName, p_PhysicalFileName, p_FileExtension, p_FileDataID, p_Comment, p_Description);
END //

DELIMITER ;
