-- Documents, part 2: document and draft details, reading a stored file, the workspace hierarchy,
-- drafts, editing documents and documents in their tasks, personal documents.
DELIMITER //

-- ---- helpers ----

-- The path of a folder from its top folder down, "Top > Sub > Folder"; NULL for no folder.
CREATE FUNCTION fnDocFolderPath(p_FolderID INT) RETURNS VARCHAR(2000)
READS SQL DATA
BEGIN
    DECLARE v_path VARCHAR(2000) DEFAULT NULL;
    DECLARE v_name VARCHAR(256);
    DECLARE v_parent INT;
    DECLARE v_depth INT DEFAULT 0;
    WHILE p_FolderID IS NOT NULL AND p_FolderID > 0 AND v_depth < 50 DO
        SET v_name = NULL, v_parent = NULL;
        SELECT FolderName, ParentFolderID INTO v_name, v_parent
        FROM DocumentTypeFolders WHERE FolderID = p_FolderID;
        IF v_name IS NULL THEN
            SET p_FolderID = NULL;
        ELSE
            SET v_path = IF(v_path IS NULL, v_name, CONCAT(v_name, ' > ', v_path));
            SET p_FolderID = v_parent, v_depth = v_depth + 1;
        END IF;
    END WHILE;
    RETURN v_path;
END //

-- The whole place of a document: "Business unit > Country > Department > Document type > Folders".
CREATE FUNCTION fnDocHierarchyPath(p_BusinessUnitID INT, p_CountryID INT, p_DepartmentID INT,
                                   p_DocumentTypeID INT, p_FolderID INT) RETURNS VARCHAR(2000)
READS SQL DATA
BEGIN
    RETURN CONCAT_WS(' > ',
        (SELECT BUName FROM BusinessUnits WHERE BusinessUnitID = p_BusinessUnitID),
        (SELECT CountryName FROM Countries WHERE CountryID = p_CountryID),
        (SELECT DepartmentName FROM Departments WHERE DepartmentID = p_DepartmentID),
        (SELECT DocumentTypeName FROM DocumentTypes WHERE DocumentTypeID = p_DocumentTypeID),
        fnDocFolderPath(p_FolderID));
END //

-- The next version of a document: a changed file makes a new major version, else a minor one.
CREATE FUNCTION fnDocNextVersion(p_VersionNo VARCHAR(50), p_Major INT) RETURNS VARCHAR(50)
DETERMINISTIC
BEGIN
    DECLARE v DECIMAL(10,1) DEFAULT COALESCE(CAST(p_VersionNo AS DECIMAL(10,1)), 1.0);
    RETURN IF(p_Major = 1, CONCAT(FLOOR(v) + 1, '.0'), CAST(v + 0.1 AS CHAR));
END //

-- The display name of a user.
CREATE FUNCTION fnDocUserName(p_UserID INT) RETURNS VARCHAR(600)
READS SQL DATA
BEGIN
    RETURN (SELECT TRIM(CONCAT(COALESCE(FirstName, ''), ' ', COALESCE(LastName, '')))
            FROM Users WHERE UserID = p_UserID);
END //

-- Replaces the approvers of a task (p_Kind 'T') or draft ('D') at one level by a comma list of
-- user ids.
CREATE PROCEDURE spDocSetApprovers(IN p_Kind CHAR(1), IN p_ID INT, IN p_LevelID INT, IN p_List VARCHAR(4000))
BEGIN
    DECLARE v_json VARCHAR(4100) DEFAULT CONCAT('[', TRIM(BOTH ',' FROM REPLACE(COALESCE(p_List, ''), ' ', '')), ']');
    IF p_Kind = 'T' THEN
        DELETE FROM TaskApprovers WHERE TaskID = p_ID AND LevelID = p_LevelID;
        INSERT IGNORE INTO TaskApprovers (TaskID, LevelID, UserID)
        SELECT p_ID, p_LevelID, j.UserID FROM JSON_TABLE(v_json, '$[*]' COLUMNS (UserID INT PATH '$')) j
        WHERE j.UserID > 0;
    ELSE
        DELETE FROM DraftApprovers WHERE DraftID = p_ID AND LevelID = p_LevelID;
        INSERT IGNORE INTO DraftApprovers (DraftID, LevelID, UserID)
        SELECT p_ID, p_LevelID, j.UserID FROM JSON_TABLE(v_json, '$[*]' COLUMNS (UserID INT PATH '$')) j
        WHERE j.UserID > 0;
    END IF;
END //

-- ---- document details ----

-- One row per metadata value of the document (files of file metadata too), each carrying the
-- document's fields; a given version takes the file fields of that version. The user's group
-- rights on the document come with it. OUT: the document's place in the hierarchy.
CREATE PROCEDURE SP_GetDocumentDetailsById(IN p_DocumentID INT, IN p_Version VARCHAR(50), IN p_UserID INT,
                                           OUT p_FolderHirarchy VARCHAR(500))
BEGIN
    DECLARE v_group INT;
    SELECT UserGroupID INTO v_group FROM Users WHERE UserID = p_UserID;
    SELECT LEFT(fnDocHierarchyPath(BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, FolderID), 500)
    INTO p_FolderHirarchy FROM Assets WHERE AssetID = p_DocumentID;

    SELECT a.AssetID AS DocumentID,
           (SELECT MAX(t.TaskID) FROM Tasks t WHERE t.AssetID = a.AssetID) AS TaskID,
           COALESCE(v.FriendlyFileName, a.FriendlyFileName) AS DocumentName,
           COALESCE(v.PhysicalFileName, a.PhysicalFileName) AS PhysicalFileName,
           a.Comments,
           (SELECT i.ImageName FROM AssetImages i WHERE i.AssetID = a.FileDataID AND i.IsActive = 1
            ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1) AS ImagePath,
           COALESCE(v.DocumentDescription, a.DocumentDescription) AS DocumentDescription,
           b.BUName, d.DepartmentName, dt.DocumentTypeName,
           COALESCE(v.FileDataID, a.FileDataID) AS FileDataID,
           a.CreatedOn, a.UpdatedOn,
           COALESCE(v.FileExtension, a.FileExtension) AS FileExtension,
           COALESCE(v.FileSize, a.FileSize) AS FileSize,
           fnDocUserName(a.PublishedBy) AS PublishedBy,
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
                   WHERE t.AssetID = a.AssetID AND ta.UserID = p_UserID) AS IsDocumentApprover,
           md.MetadataName, md.MetadataType, md.MetadataValue, md.MetadataFileID, md.MetadataFileExtension
    FROM Assets a
    LEFT JOIN AssetVersions v ON v.AssetID = a.AssetID AND v.VersionNo = p_Version
    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
    LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
    LEFT JOIN AssetAccessRights r ON r.AssetID = a.AssetID AND r.UserGroupID = v_group
    LEFT JOIN (
        SELECT am.AssetID, 0 AS Kind, am.AssetMetadataID AS Seq, m.MetadataName, m.MetadataType,
               am.MetadataValue, NULL AS MetadataFileID, NULL AS MetadataFileExtension
        FROM AssetMetadata am JOIN Metadata m ON m.MetadataID = am.MetadataID
        UNION ALL
        SELECT af.AssetID, 1, af.AssetFileID, m.MetadataName, m.MetadataType,
               af.FileName, af.FileID, af.FileExtension
        FROM AssetFiles af LEFT JOIN Metadata m ON m.MetadataID = af.MetadataID
    ) md ON md.AssetID = a.AssetID
    WHERE a.AssetID = p_DocumentID
    ORDER BY md.Kind, md.Seq;
END //

-- The stored file of a document.
CREATE PROCEDURE SP_ReadDocumentFromDB(IN p_Id INT)
BEGIN
    SELECT FileData AS fileData FROM Assets WHERE AssetID = p_Id;
END //

-- The workflow history of every task of a document, oldest first.
CREATE PROCEDURE SP_GetTaskApprovalLevelByDocumentId(IN p_DocumentID INT)
BEGIN
    SELECT h.TaskID AS TaskId, h.UniqueFlowID AS UniqueFlowid, h.EventType,
           fnDocUserName(h.UserID) AS UserId, h.EventDate AS `Date`, h.Description, h.Comments
    FROM TaskHistory h JOIN Tasks t ON t.TaskID = h.TaskID
    WHERE t.AssetID = p_DocumentID
    ORDER BY h.EventDate, h.TaskHistoryID;
END //

-- The workflow history of one task, oldest first.
CREATE PROCEDURE SP_GetTaskApprovalLevelByTaskId(IN p_TaskID INT)
BEGIN
    SELECT h.TaskID AS TaskId, h.UniqueFlowID AS UniqueFlowid, h.EventType,
           fnDocUserName(h.UserID) AS UserId, h.EventDate AS `Date`, h.Description, h.Comments
    FROM TaskHistory h
    WHERE h.TaskID = p_TaskID
    ORDER BY h.EventDate, h.TaskHistoryID;
END //

-- A document for its edit form; IsApprover tells whether the user approves its task.
CREATE PROCEDURE spGetDocumentForEdit(IN p_DocumentID INT, IN p_UserID INT)
BEGIN
    SELECT a.AssetID AS DocumentID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID,
           a.DocumentTypeID, a.FolderID, a.FileDataID, a.FriendlyFileName, a.PhysicalFileName,
           a.FileExtensionID, a.FileExtension,
           fnDocHierarchyPath(a.BusinessUnitID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.FolderID) AS PathHierarchy,
           a.VersionNo, a.DocumentDescription, a.ExpiryDate,
           EXISTS (SELECT 1 FROM Tasks t JOIN TaskApprovers ta ON ta.TaskID = t.TaskID
                   WHERE t.AssetID = a.AssetID AND ta.UserID = p_UserID) AS IsApprover
    FROM Assets a
    WHERE a.AssetID = p_DocumentID;
END //

-- The metadata of the document type with the values a document holds (p_Kind 'A'), a draft
-- ('D') or a task's document ('T'), followed by values of metadata outside the type.
CREATE PROCEDURE spDocMetadataWithValues(IN p_Kind CHAR(1), IN p_DocumentTypeID INT, IN p_ID INT)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_docvalues;
    CREATE TEMPORARY TABLE tmp_docvalues (
        Seq INT, MetadataID INT, MetadataValue TEXT, MetadataSourceType INT, CatalogGroupID INT);
    IF p_Kind = 'D' THEN
        INSERT INTO tmp_docvalues
        SELECT DraftMetadataID, MetadataID, MetadataValue, MetadataSourceType, CatalogGroupID
        FROM DraftMetadata WHERE DraftID = p_ID;
    ELSE
        INSERT INTO tmp_docvalues
        SELECT AssetMetadataID, MetadataID, MetadataValue, MetadataSourceType, CatalogGroupID
        FROM AssetMetadata
        WHERE AssetID = IF(p_Kind = 'T', (SELECT AssetID FROM Tasks WHERE TaskID = p_ID), p_ID);
    END IF;

    SELECT m.MetadataID, m.MetadataName, m.MetadataType, dm.IsRequired, v.MetadataValue,
           COALESCE(v.MetadataSourceType, 0) AS MetadataSourceType, dm.IsCatalog,
           COALESCE(v.CatalogGroupID, dm.GroupID) AS GroupID, dm.Sequence,
           0 AS has_next
    FROM DocumentTypeMetadata dm
    JOIN Metadata m ON m.MetadataID = dm.MetadataID
    LEFT JOIN tmp_docvalues v ON v.MetadataID = dm.MetadataID
    WHERE dm.DocumentTypeID = p_DocumentTypeID
    UNION ALL
    SELECT m.MetadataID, m.MetadataName, m.MetadataType, 0, v.MetadataValue,
           COALESCE(v.MetadataSourceType, 0), 0, v.CatalogGroupID, 0, 0
    FROM tmp_docvalues v JOIN Metadata m ON m.MetadataID = v.MetadataID
    WHERE NOT EXISTS (SELECT 1 FROM DocumentTypeMetadata dm
                      WHERE dm.DocumentTypeID = p_DocumentTypeID AND dm.MetadataID = v.MetadataID)
    ORDER BY 4 DESC, 9, 1;
    DROP TEMPORARY TABLE tmp_docvalues;
END //

CREATE PROCEDURE spGetDocumentMetaDataDetails(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_DocumentID INT)
BEGIN
    CALL spDocMetadataWithValues('A', p_DocumentTypeID, p_DocumentID);
END //

CREATE PROCEDURE spGetDraftMetaDataDetails(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_DraftID INT)
BEGIN
    CALL spDocMetadataWithValues('D', p_DocumentTypeID, p_DraftID);
END //

CREATE PROCEDURE spGetTaskMetaDataDetails(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_TaskID INT)
BEGIN
    CALL spDocMetadataWithValues('T', p_DocumentTypeID, p_TaskID);
END //

-- ---- images ----

-- The active images of an asset (by its file data id), leaving out the given image ids and, when
-- a version is given, images of other versions.
CREATE PROCEDURE spGetUploadedImagesByAssetID(IN p_AssetID VARCHAR(100), IN p_AssetImageIds VARCHAR(4000),
                                              IN p_RasterImageIds VARCHAR(4000), IN p_VersionNo VARCHAR(50))
BEGIN
    SELECT i.ImageID, i.ImageName, i.VersionNo
    FROM AssetImages i
    WHERE i.AssetID = p_AssetID AND i.IsActive = 1
      AND FIND_IN_SET(i.ImageID, REPLACE(COALESCE(p_AssetImageIds, ''), ' ', '')) = 0
      AND (COALESCE(p_VersionNo, '') = '' OR i.VersionNo = p_VersionNo)
    ORDER BY i.ImageID;
END //

-- Every image of an asset (by its file data id).
CREATE PROCEDURE spGetAssetImagesByAssetID(IN p_AssetID VARCHAR(100))
BEGIN
    SELECT i.ImageID, i.ImageName, i.VersionNo
    FROM AssetImages i
    WHERE i.AssetID = p_AssetID
    ORDER BY i.ImageID;
END //

-- The images of a document (type 1, by document id), of a task's document (2, by task id) or
-- of a draft (3, by draft id).
CREATE PROCEDURE spGetImagesByTypeAndID(IN p_ID INT, IN p_Type INT)
BEGIN
    DECLARE v_file VARCHAR(100);
    IF p_Type = 1 THEN
        SELECT FileDataID INTO v_file FROM Assets WHERE AssetID = p_ID;
    ELSEIF p_Type = 2 THEN
        SELECT a.FileDataID INTO v_file FROM Tasks t JOIN Assets a ON a.AssetID = t.AssetID WHERE t.TaskID = p_ID;
    ELSEIF p_Type = 3 THEN
        SELECT FileDataID INTO v_file FROM Drafts WHERE DraftID = p_ID;
    END IF;
    SELECT i.ImageName, i.FileSize AS ImageSize, i.IsDefault AS DefaultImageId,
           i.FileExtension AS Extension, i.Height AS height, i.Width AS width
    FROM AssetImages i
    WHERE i.AssetID = v_file AND i.IsActive = 1
    ORDER BY i.IsDefault DESC, i.ImageID;
END //

-- ---- an asset by its number ----

-- The asset, then the lists of its edit form: business units, the countries of its business
-- unit, the departments of its country, the document types of its department, the user groups.
CREATE PROCEDURE spGetAssetDetailByNumber(IN p_AssetNo VARCHAR(50), IN p_UserID INT)
BEGIN
    DECLARE v_bu, v_country, v_dept INT;
    SELECT BusinessUnitID, CountryID, DepartmentID INTO v_bu, v_country, v_dept
    FROM Assets WHERE AssetNo = p_AssetNo AND IsActive = 1 LIMIT 1;

    SELECT a.AssetID AS ID, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID,
           a.FolderID, a.FriendlyFileName, a.PhysicalFileName,
           fnDocHierarchyPath(a.BusinessUnitID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.FolderID) AS PathHierarchy,
           a.DocumentDescription, a.Comments, 1 AS Type, a.SearchKeywords
    FROM Assets a WHERE a.AssetNo = p_AssetNo AND a.IsActive = 1 LIMIT 1;

    SELECT BusinessUnitID, BUName FROM BusinessUnits WHERE Status = 1 ORDER BY BUName;
    SELECT c.CountryID, c.CountryName FROM BusinessUnitCountries bc JOIN Countries c ON c.CountryID = bc.CountryID
    WHERE bc.BusinessUnitID = v_bu ORDER BY c.CountryName;
    SELECT d.DepartmentID, d.DepartmentName FROM CountryDepartments cd JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    WHERE cd.CountryID = v_country ORDER BY d.DepartmentName;
    SELECT t.DocumentTypeID, t.DocumentTypeName FROM DepartmentDocumentTypes ddt
    JOIN DocumentTypes t ON t.DocumentTypeID = ddt.DocumentTypeID
    WHERE ddt.DepartmentID = v_dept ORDER BY t.DocumentTypeName;
    SELECT UserGroupID, Name FROM UserGroups WHERE Status = 1 ORDER BY Name;
END //

-- ---- the workspace hierarchy ----

-- Pages and sorts the rows a hierarchy procedure put in tmp_hierarchy (folders before
-- documents), each with the total count, then drops the table.
CREATE PROCEDURE spDocHierarchyPage(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
                                    IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_size INT DEFAULT IF(COALESCE(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * IF(COALESCE(p_PageSize, 0) > 0, p_PageSize, 0);
    DECLARE v_desc INT DEFAULT UPPER(TRIM(COALESCE(p_SortOrder, ''))) = 'DESC';
    SELECT * FROM (
        SELECT h.*, COUNT(*) OVER () AS TotalRecords,
               CASE LOWER(COALESCE(p_SortBy, ''))
                   WHEN 'createdon' THEN DATE_FORMAT(h.CreatedOn, '%Y%m%d%H%i%s')
                   WHEN 'updatedon' THEN DATE_FORMAT(COALESCE(h.UpdatedOn, h.CreatedOn), '%Y%m%d%H%i%s')
                   WHEN 'entityid' THEN LPAD(h.EntityID, 11, '0')
                   ELSE LOWER(h.EntityName) END AS SortKey
        FROM tmp_hierarchy h) x
    ORDER BY x.IsDocument,
             IF(v_desc, NULL, x.SortKey) ASC, IF(v_desc, x.SortKey, NULL) DESC, x.EntityID
    LIMIT v_skip, v_size;
    DROP TEMPORARY TABLE tmp_hierarchy;
END //

CREATE PROCEDURE spDocHierarchyStart()
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_hierarchy;
    CREATE TEMPORARY TABLE tmp_hierarchy (
        IsDocument INT NOT NULL DEFAULT 0, EntityID INT, EntityName VARCHAR(512), CreatedBy INT,
        CreatedOn DATETIME, UpdatedBy INT, UpdatedOn DATETIME, ImagePath VARCHAR(512),
        ExtensionType VARCHAR(50), DepartmentName VARCHAR(256), DocumentTypeName VARCHAR(256),
        FileDataID VARCHAR(100), FileExtensionID INT, DocumentDescription TEXT, FileSize VARCHAR(50),
        PhysicalFileName VARCHAR(512), IsReadRight INT);
END //

-- The sub-folders of a folder (or the top folders of the document type when p_FolderID is
-- NULL or 0) and the documents in it, in that place of the workspace; then the read and write
-- rights of the user's group there.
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
    SELECT 0, f.FolderID, f.FolderName, f.CreatedBy, f.CreatedOn, COALESCE(f.UpdatedBy, 0), f.UpdatedOn, v_dept, v_type
    FROM DocumentTypeFolders f
    WHERE f.DocumentTypeID = p_DocumentTypeID
      AND COALESCE(f.ParentFolderID, 0) = COALESCE(p_FolderID, 0)
      AND (f.BusinessUnitID IS NULL OR f.BusinessUnitID = p_BusinessUnitID)
      AND (f.CountryID IS NULL OR f.CountryID = p_CountryID)
      AND (f.DepartmentID IS NULL OR f.DepartmentID = p_DepartmentID);
    INSERT INTO tmp_hierarchy
    SELECT 1, a.AssetID, a.FriendlyFileName, COALESCE(a.CreatedBy, 0), a.CreatedOn, COALESCE(a.UpdatedBy, 0), a.UpdatedOn,
           (SELECT i.ImageName FROM AssetImages i WHERE i.AssetID = a.FileDataID AND i.IsActive = 1
            ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1),
           a.FileExtension, v_dept, v_type, a.FileDataID, a.FileExtensionID, a.DocumentDescription, a.FileSize,
           a.PhysicalFileName,
           (SELECT r.IsRead FROM AssetAccessRights r WHERE r.AssetID = a.AssetID AND r.UserGroupID = v_group)
    FROM Assets a
    WHERE a.IsActive = 1 AND a.BusinessUnitID = p_BusinessUnitID AND a.CountryID = p_CountryID
      AND a.DepartmentID = p_DepartmentID AND a.DocumentTypeID = p_DocumentTypeID
      AND COALESCE(a.FolderID, 0) = COALESCE(p_FolderID, 0);
    CALL spDocHierarchyPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);

    SELECT MAX(g.IsWrite) AS IsWrite, MAX(g.IsRead) AS IsRead
    FROM UserGroupRights g
    WHERE g.UserGroupID = v_group
      AND (g.BusinessUnitID IS NULL OR g.BusinessUnitID = p_BusinessUnitID)
      AND (g.CountryID IS NULL OR g.CountryID = p_CountryID)
      AND (g.DepartmentID IS NULL OR g.DepartmentID = p_DepartmentID)
      AND (g.DocumentTypeID IS NULL OR g.DocumentTypeID = p_DocumentTypeID)
      AND (g.FolderID IS NULL OR g.FolderID = 0 OR g.FolderID = p_FolderID);
END //

-- The countries of a business unit.
CREATE PROCEDURE spGetAllCountryByBUID(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                       IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                       IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                       IN p_UserID INT)
BEGIN
    CALL spDocHierarchyStart();
    INSERT INTO tmp_hierarchy (EntityID, EntityName, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn)
    SELECT c.CountryID, c.CountryName, c.CreatedBy, c.CreatedOn, COALESCE(c.UpdatedBy, 0), c.UpdatedOn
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
    SELECT d.DepartmentID, d.DepartmentName, d.CreatedBy, d.CreatedOn, COALESCE(d.UpdatedBy, 0), d.UpdatedOn
    FROM CountryDepartments cd JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    WHERE cd.CountryID = p_CountryID AND d.Status = 1;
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
    SELECT t.DocumentTypeID, t.DocumentTypeName, t.CreatedBy, t.CreatedOn, COALESCE(t.UpdatedBy, 0), t.UpdatedOn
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

-- The sub-folders and documents of a folder.
CREATE PROCEDURE spGetAllFoldersByFolderIDTest(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                               IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_PageIndex INT,
                                               IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
                                               IN p_UserID INT)
BEGIN
    CALL spDocFolderContents(p_BusinessUnitID, p_CountryID, p_DepartmentID, p_DocumentTypeID, p_FolderID,
                             p_PageIndex, p_PageSize, p_SortBy, p_SortOrder, p_UserID);
END //

-- Adds a folder under a folder (or at the top of the document type when p_FolderID is 0) in a
-- place of the workspace; the new folder's id, or 0 when a folder of that name is already there.
CREATE PROCEDURE spInsertFolderInDocumentType(IN p_DocumentID INT, IN p_FolderID INT, IN p_FolderName VARCHAR(256),
                                              IN p_UserID INT, IN p_BusinessUnitID INT, IN p_CountryID INT,
                                              IN p_DepartmentID INT)
BEGIN
    IF EXISTS (SELECT 1 FROM DocumentTypeFolders f
               WHERE f.DocumentTypeID = p_DocumentID AND COALESCE(f.ParentFolderID, 0) = COALESCE(p_FolderID, 0)
                 AND f.FolderName = TRIM(p_FolderName)
                 AND (f.BusinessUnitID IS NULL OR f.BusinessUnitID = p_BusinessUnitID)
                 AND (f.CountryID IS NULL OR f.CountryID = p_CountryID)
                 AND (f.DepartmentID IS NULL OR f.DepartmentID = p_DepartmentID)) THEN
        SELECT 0 AS FolderID;
    ELSE
        INSERT INTO DocumentTypeFolders (DocumentTypeID, FolderName, ParentFolderID, BusinessUnitID, CountryID,
                                         DepartmentID, CreatedBy)
        VALUES (p_DocumentID, TRIM(p_FolderName), NULLIF(p_FolderID, 0), p_BusinessUnitID, p_CountryID,
                p_DepartmentID, COALESCE(p_UserID, 0));
        SELECT LAST_INSERT_ID() AS FolderID;
    END IF;
END //

-- Deletes the listed folders with all their sub-folders, and takes out (IsActive = 0) the listed
-- documents and the documents in those folders; the number of folders and documents removed.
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
      AND (FIND_IN_SET(AssetID, REPLACE(COALESCE(p_DocArray, ''), ' ', '')) > 0
           OR FolderID IN (SELECT FolderID FROM tmp_delfolders));
    SET v_docs = ROW_COUNT();
    DELETE FROM DocumentTypeFolders WHERE FolderID IN (SELECT FolderID FROM tmp_delfolders);
    SET v_folders = ROW_COUNT();
    DROP TEMPORARY TABLE tmp_delfolders;
    SELECT v_folders + v_docs AS Result;
END //

DELIMITER ;
