-- Document procedures, part 1 (DocumentAccess: published lists, folders, the new-document form,
-- saving a document, metadata, images, comments and versions).
DELIMITER //

-- 1 when user p_UserID may read document p_DocumentID: its creator, or a member of a group that
-- holds the read right on it.
CREATE FUNCTION fnAssetReadable(p_DocumentID INT, p_UserID INT) RETURNS INT
READS SQL DATA
BEGIN
    RETURN EXISTS (SELECT 1 FROM Assets WHERE DocumentID = p_DocumentID AND CreatedBy = p_UserID)
        OR EXISTS (SELECT 1 FROM AssetAccessRights r JOIN Users u ON u.UserGroupID = r.UserGroupID
                   WHERE r.DocumentID = p_DocumentID AND u.UserID = p_UserID AND r.IsRead = 1);
END //

-- The path of a folder from its document type's top folder: names joined by '/' (p_Names 1)
-- or folder ids joined by '/' (p_Names 0).
CREATE FUNCTION fnFolderPath(p_FolderID INT, p_Names INT) RETURNS VARCHAR(4000)
READS SQL DATA
BEGIN
    DECLARE v_Path VARCHAR(4000) DEFAULT NULL;
    DECLARE v_Name VARCHAR(256);
    DECLARE v_ID INT DEFAULT p_FolderID;
    DECLARE v_Next INT;
    DECLARE v_Depth INT DEFAULT 0;
    WHILE v_ID IS NOT NULL AND v_Depth < 100 DO
        SET v_Name = NULL, v_Next = NULL;
        SELECT f.FolderName, p.FolderID INTO v_Name, v_Next
        FROM DocumentTypeFolders f
        LEFT JOIN DocumentTypeFolders p ON p.DocumentTypeID = f.DocumentTypeID
                                        AND p.UniqueFolderID = f.UniqueParentFolderID
        WHERE f.FolderID = v_ID LIMIT 1;
        IF v_Name IS NULL THEN
            SET v_Next = NULL;
        ELSE
            SET v_Path = CONCAT_WS('/', IF(p_Names = 1, v_Name, CAST(v_ID AS CHAR)), v_Path);
        END IF;
        SET v_ID = v_Next, v_Depth = v_Depth + 1;
    END WHILE;
    RETURN v_Path;
END //

-- A date given as text (yyyy-mm-dd, mm/dd/yyyy or dd-mm-yyyy, with or without a time), else NULL.
CREATE FUNCTION fnParseDate(p_Text VARCHAR(50)) RETURNS DATETIME
NO SQL
BEGIN
    DECLARE CONTINUE HANDLER FOR SQLWARNING BEGIN END;
    IF p_Text IS NULL OR TRIM(p_Text) = '' THEN RETURN NULL; END IF;
    RETURN COALESCE(STR_TO_DATE(p_Text, '%Y-%m-%d %H:%i:%s'), STR_TO_DATE(p_Text, '%Y-%m-%d'),
                    STR_TO_DATE(p_Text, '%m/%d/%Y %H:%i:%s'), STR_TO_DATE(p_Text, '%m/%d/%Y'),
                    STR_TO_DATE(p_Text, '%d-%m-%Y'));
END //

-- ---- published lists ----

-- The newest published documents the user may read (p_PageSize of them), with their default
-- image and its first web size.
CREATE PROCEDURE GetAllPublishedAssets(IN p_UserID INT, IN p_PageSize INT)
BEGIN
    SELECT a.DocumentName, a.CreatedOn, a.DocumentID AS DocumentId, a.ExtensionType, a.FileDataID,
           a.UpdatedOn, CONCAT(a.FileDataID, '/', i.ImageName) AS ImagePath,
           (SELECT COUNT(*) FROM Assets c
            WHERE c.Status = 1 AND c.IsActive = 1 AND c.IsArchived = 0 AND c.IsDraft = 0
              AND (c.ExpiryDate IS NULL OR c.ExpiryDate > NOW())
              AND fnAssetReadable(c.DocumentID, p_UserID) = 1) AS TotalRecords,
           (SELECT CONCAT(a.FileDataID, '/', r.ImageName) FROM AssetImages r
            WHERE r.ParentImageID = i.ImageID AND r.IsActive = 1 ORDER BY r.ImageID LIMIT 1) AS ImagePath1,
           a.DocumentName AS AssetName, a.FileDataID AS AssetImagePath, i.ImageName AS AssetImageName,
           i.FileExtension AS AssetImageExt, u.UserName AS CreatedByUserName
    FROM Assets a
    LEFT JOIN AssetImages i ON i.ImageID = (SELECT d.ImageID FROM AssetImages d
                                             WHERE d.DocumentID = a.DocumentID AND d.ParentImageID IS NULL AND d.IsActive = 1
                                             ORDER BY d.IsDefault DESC, d.ImageID LIMIT 1)
    LEFT JOIN Users u ON u.UserID = a.CreatedBy
    WHERE a.Status = 1 AND a.IsActive = 1 AND a.IsArchived = 0 AND a.IsDraft = 0
      AND (a.ExpiryDate IS NULL OR a.ExpiryDate > NOW())
      AND fnAssetReadable(a.DocumentID, p_UserID) = 1
    ORDER BY a.UpdatedOn DESC, a.DocumentID DESC
    LIMIT p_PageSize;
END //

-- One page (1-based p_PageIndex, p_PageSize rows) of the published documents the user may read,
-- sorted by p_SortBy (a column of the result; the newest update first when none) in p_SortOrder
-- (ASC or DESC). TotalRecords counts every page.
CREATE PROCEDURE GetAllPublishedDocuments(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(50),
                                          IN p_SortOrder VARCHAR(10), IN p_UserID INT)
BEGIN
    DECLARE v_Desc INT DEFAULT UPPER(COALESCE(p_SortOrder, IF(p_SortBy IS NULL OR p_SortBy = '', 'DESC', 'ASC'))) = 'DESC';
    DECLARE v_Page INT DEFAULT GREATEST(COALESCE(p_PageIndex, 1), 1);
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 10);
    SELECT p.*, p.RowNumber AS SrNo FROM (
        SELECT t.*, ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, t.SortKey) ASC, IF(v_Desc, t.SortKey, NULL) DESC,
                                                t.DocumentID DESC) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM (
            SELECT a.BusinessUnitID AS BUID, bu.BUName, a.CountryID, c.CountryName, a.DepartmentID, d.DepartmentName,
                   a.DocumentTypeID, dt.DocumentTypeName, a.DocumentID, a.DocumentName, COALESCE(a.FolderID, 0) AS FolderID,
                   fnFolderPath(a.FolderID, 0) AS FolderIDPath, fnFolderPath(a.FolderID, 1) AS FolderNamePath,
                   a.Status, a.CreatedOn, a.CreatedBy, a.UpdatedOn, COALESCE(a.UpdatedBy, a.CreatedBy) AS UpdatedBy,
                   a.IsDraft, a.FileDataID, a.ExtensionType,
                   (SELECT CONCAT(a.FileDataID, '/', i.ImageName) FROM AssetImages i
                    WHERE i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
                    ORDER BY i.IsDefault DESC, i.ImageID LIMIT 1) AS ImagePath,
                   (SELECT SelectedFormat FROM Users WHERE UserID = p_UserID) AS SelectedFormat,
                   a.Description, a.FileSize, a.PhysicalFileName,
                   CASE LOWER(COALESCE(p_SortBy, ''))
                       WHEN 'documentname' THEN a.DocumentName
                       WHEN 'title' THEN a.DocumentName
                       WHEN 'buname' THEN bu.BUName
                       WHEN 'countryname' THEN c.CountryName
                       WHEN 'departmentname' THEN d.DepartmentName
                       WHEN 'documenttypename' THEN dt.DocumentTypeName
                       WHEN 'createdon' THEN DATE_FORMAT(a.CreatedOn, '%Y%m%d%H%i%s')
                       ELSE DATE_FORMAT(a.UpdatedOn, '%Y%m%d%H%i%s')
                   END AS SortKey
            FROM Assets a
            LEFT JOIN BusinessUnits bu ON bu.BusinessUnitID = a.BusinessUnitID
            LEFT JOIN Countries c ON c.CountryID = a.CountryID
            LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
            LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
            WHERE a.Status = 1 AND a.IsActive = 1 AND a.IsArchived = 0 AND a.IsDraft = 0
              AND (a.ExpiryDate IS NULL OR a.ExpiryDate > NOW())
              AND fnAssetReadable(a.DocumentID, p_UserID) = 1
        ) t
    ) p
    WHERE p.RowNumber > (v_Page - 1) * v_Size AND p.RowNumber <= v_Page * v_Size
    ORDER BY p.RowNumber;
END //

-- ---- the new-document form ----

-- IsValid 1 when the extension (with or without its dot) is known and allowed, else 0.
CREATE PROCEDURE spValidateFileExtension(IN p_ExtensionID VARCHAR(20))
BEGIN
    SELECT COALESCE((SELECT MAX(IsAllowed) FROM FileExtensions
                     WHERE Extension = TRIM(LEADING '.' FROM TRIM(p_ExtensionID))), 0) AS IsValid;
END //

-- The folders of a document type, each with the FolderID of its parent (NULL for a top folder).
CREATE PROCEDURE spGetFolderHierarchies(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                        IN p_DocumentTypeID INT, IN p_UserID INT)
BEGIN
    SELECT t.DocumentTypeID, t.DocumentTypeName, f.FolderID, f.FolderName, p.FolderID AS ParentFolderID
    FROM DocumentTypeFolders f
    JOIN DocumentTypes t ON t.DocumentTypeID = f.DocumentTypeID
    LEFT JOIN DocumentTypeFolders p ON p.DocumentTypeID = f.DocumentTypeID AND p.UniqueFolderID = f.UniqueParentFolderID
    WHERE f.DocumentTypeID = p_DocumentTypeID
    ORDER BY f.FolderID;
END //

-- The name path of a folder of the document type p_DocumentID.
CREATE PROCEDURE spGetFolderPath(IN p_DocumentID INT, IN p_FolderID INT)
BEGIN
    SELECT fnFolderPath(FolderID, 1) AS FolderNamePath
    FROM DocumentTypeFolders WHERE FolderID = p_FolderID AND DocumentTypeID = p_DocumentID;
END //

-- The values of a dropdown, radio or checkbox metadata (those of its DropdownID), in order.
CREATE PROCEDURE spGetMetadataList(IN p_MetadataID INT, IN p_MetadataType INT)
BEGIN
    SELECT v.DropDownValueID AS DropdownValueID, v.Text, CAST(v.Value AS INT) AS Value
    FROM Metadata m JOIN MetadataDropdownValues v ON v.DropdownID = m.DropdownID
    WHERE m.MetadataID = p_MetadataID
    ORDER BY v.DropDownValueID;
END //

-- The position (from 1) of catalog metadata p_CatalogMetadataID in catalog group p_GroupID, 0
-- when it is not in the group; p_Next 1 asks instead whether another metadata follows it.
CREATE FUNCTION fnCatalogPosition(p_GroupID INT, p_CatalogMetadataID INT, p_Next INT) RETURNS INT
READS SQL DATA
BEGIN
    DECLARE v_List VARCHAR(1000);
    SELECT REPLACE(MetadataInGroup, ' ', '') INTO v_List FROM CatalogGroups WHERE GroupID = p_GroupID;
    IF p_Next = 1 THEN
        RETURN FIND_IN_SET(p_CatalogMetadataID, v_List) BETWEEN 1 AND LENGTH(v_List) - LENGTH(REPLACE(v_List, ',', ''));
    END IF;
    RETURN COALESCE(FIND_IN_SET(p_CatalogMetadataID, v_List), 0);
END //

-- The values of catalog metadata p_CatalogMetadataID: with a value p_MetadataValueID1 chosen in
-- the dropdown above it in group p_GroupID, only the values associated with that one.
CREATE PROCEDURE spGetCatalogMetaDataDropdown(IN p_GroupID INT, IN p_CatalogMetadataID INT, IN p_MetadataValueID1 INT)
BEGIN
    SELECT v.CatalogDropDownValueID AS DropdownValueID, v.Text
    FROM CatalogMetadata m JOIN CatalogDropdownValues v ON v.CatalogDropdownID = m.CatalogDropdownID
    WHERE m.CatalogMetadataID = p_CatalogMetadataID
      AND (COALESCE(p_MetadataValueID1, 0) = 0
           OR EXISTS (SELECT 1 FROM CatalogAssociations a
                      WHERE a.GroupID = p_GroupID AND a.MetadataID2 = p_CatalogMetadataID
                        AND a.MetadataValueID1 = p_MetadataValueID1 AND a.MetadataValueID2 = v.CatalogDropDownValueID))
    ORDER BY v.CatalogDropDownValueID;
END //

-- As spGetCatalogMetaDataDropdown, then HasNext: 1 when another metadata follows this one in the
-- group.
CREATE PROCEDURE spGetCatalogMetadataList(IN p_GroupID INT, IN p_CatalogMetadataID INT, IN p_IsFirst INT,
                                          IN p_MetadataValueID1 INT)
BEGIN
    CALL spGetCatalogMetaDataDropdown(p_GroupID, p_CatalogMetadataID, p_MetadataValueID1);
    SELECT fnCatalogPosition(p_GroupID, p_CatalogMetadataID, 1) AS HasNext;
END //

-- The lists of the new-document form: business units, the unit's countries, the country's
-- departments, the department's document types, user groups.
CREATE PROCEDURE spGetDocumentBasicDetails(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                           IN p_DocumentTypeID INT, IN p_FolderID BIGINT, IN p_UserID INT)
BEGIN
    SELECT BusinessUnitID, BUName FROM BusinessUnits WHERE Status = 1 ORDER BY BUName;
    SELECT c.CountryID, c.CountryName FROM Countries c
    JOIN BusinessUnitCountries b ON b.CountryID = c.CountryID
    WHERE b.BusinessUnitID = p_BusinessUnitID AND c.Status = 1 ORDER BY c.CountryName;
    SELECT d.DepartmentID, d.DepartmentName FROM Departments d
    JOIN CountryDepartments cd ON cd.DepartmentID = d.DepartmentID
    WHERE cd.CountryID = p_CountryID AND cd.Status = 1 AND d.Status = 1 ORDER BY d.DepartmentName;
    SELECT t.DocumentTypeID, t.DocumentTypeName FROM DocumentTypes t
    JOIN DepartmentDocumentTypes dd ON dd.DocumentTypeID = t.DocumentTypeID
    WHERE dd.DepartmentID = p_DepartmentID AND t.Status = 1 ORDER BY t.DocumentTypeName;
    SELECT UserGroupID, Name FROM UserGroups WHERE Status = 1 ORDER BY Name;
END //

-- The lists of the advanced search: every active business unit, country, department and
-- document type, then the name paths of the folders.
CREATE PROCEDURE spGetAdvancedSearchList(IN p_UserID INT)
BEGIN
    SELECT BusinessUnitID, BUName FROM BusinessUnits WHERE Status = 1 ORDER BY BUName;
    SELECT CountryID, CountryName FROM Countries WHERE Status = 1 ORDER BY CountryName;
    SELECT DepartmentID, DepartmentName FROM Departments WHERE Status = 1 ORDER BY DepartmentName;
    SELECT DocumentTypeID, DocumentTypeName FROM DocumentTypes WHERE Status = 1 ORDER BY DocumentTypeName;
    SELECT fnFolderPath(FolderID, 1) AS FolderNamePath FROM DocumentTypeFolders ORDER BY FolderID;
END //

-- The countries of a business unit.
CREATE PROCEDURE spGetAllDataByBusinessUnitID(IN p_BusinessUnitID INT, IN p_UserID INT)
BEGIN
    SELECT c.CountryID AS ID, c.CountryName AS Name FROM Countries c
    JOIN BusinessUnitCountries b ON b.CountryID = c.CountryID
    WHERE b.BusinessUnitID = p_BusinessUnitID AND c.Status = 1 ORDER BY c.CountryName;
END //

-- The departments of a country.
CREATE PROCEDURE spGetAllDataByCountryID(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_UserID INT)
BEGIN
    SELECT d.DepartmentID AS ID, d.DepartmentName AS Name FROM Departments d
    JOIN CountryDepartments cd ON cd.DepartmentID = d.DepartmentID
    WHERE cd.CountryID = p_CountryID AND cd.Status = 1 AND d.Status = 1 ORDER BY d.DepartmentName;
END //

-- The document types of a department.
CREATE PROCEDURE spGetAllDataByDepartmentID(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                            IN p_UserID INT)
BEGIN
    SELECT t.DocumentTypeID AS ID, t.DocumentTypeName AS Name FROM DocumentTypes t
    JOIN DepartmentDocumentTypes dd ON dd.DocumentTypeID = t.DocumentTypeID
    WHERE dd.DepartmentID = p_DepartmentID AND t.Status = 1 ORDER BY t.DocumentTypeName;
END //

CREATE PROCEDURE spGetAllSupplier()
BEGIN
    SELECT SupplierID, SupplierName FROM Suppliers WHERE Status = 1 ORDER BY SupplierName;
END //

CREATE PROCEDURE spGetAllLanguage()
BEGIN
    SELECT LanguageID AS LangaugeID, LanguageName AS LangaugeName FROM Languages WHERE Status = 1 ORDER BY LanguageName;
END //

CREATE PROCEDURE spGetAllMaterial()
BEGIN
    SELECT MaterialID AS ID, MaterialName AS Name FROM Materials ORDER BY MaterialName;
END //

-- The users assigned as approvers to the place (document type or folder 0 in an assignment
-- covers all), but the asking user; then MaxAllowedLevel: as many levels as there
-- are approvers, at most 5.
CREATE PROCEDURE spGetAllApprovers(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
                                   IN p_documentTypeID INT, IN p_FolderID INT, IN p_UserID INT)
BEGIN
    SELECT u.UserID AS ApproverID, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS Name
    FROM Users u
    WHERE u.Status = 1 AND u.UserID <> COALESCE(p_UserID, 0)
      AND EXISTS (SELECT 1 FROM HierarchyApprovers h
                  WHERE h.UserID = u.UserID AND h.BusinessUnitID = p_BusinessUnitID AND h.CountryID = p_CountryID
                    AND h.DepartmentID = p_DepartmentID
                    AND (h.DocumentTypeID = 0 OR h.DocumentTypeID = p_documentTypeID)
                    AND (h.FolderID = 0 OR h.FolderID = p_FolderID))
    ORDER BY Name, u.UserID;
    SELECT LEAST(COUNT(DISTINCT h.UserID), 5) AS MaxAllowedLevel
    FROM HierarchyApprovers h JOIN Users u ON u.UserID = h.UserID AND u.Status = 1
    WHERE h.UserID <> COALESCE(p_UserID, 0) AND h.BusinessUnitID = p_BusinessUnitID AND h.CountryID = p_CountryID
      AND h.DepartmentID = p_DepartmentID
      AND (h.DocumentTypeID = 0 OR h.DocumentTypeID = p_documentTypeID)
      AND (h.FolderID = 0 OR h.FolderID = p_FolderID);
END //

-- ---- metadata ----

-- The metadata of a document type with the values saved on document p_DocumentID (none when
-- NULL): its plain metadata, then its catalog metadata by group and position in the group.
CREATE PROCEDURE spLoadDocumentTypeMetadataValues(IN p_DocumentTypeID INT, IN p_DocumentID INT)
BEGIN
    SELECT x.MetadataID, x.MetadataName, x.Metadata_DataType, x.IsRequired,
           (SELECT am.MetadataValues FROM AssetMetadata am
            WHERE am.DocumentID = p_DocumentID AND am.MetadataID = x.MetadataID AND am.IsUserMetadata = 0
              AND (COALESCE(am.CatalogGroupID, 0) > 0) = (x.IsCatalog = 1)
            ORDER BY am.AssetMetadataID LIMIT 1) AS MetadataValue,
           x.IsCatalog, x.GroupID, COALESCE(fnCatalogPosition(x.GroupID, x.MetadataID, 0), 0) AS Sequence,
           COALESCE(fnCatalogPosition(x.GroupID, x.MetadataID, 1), 0) AS has_next
    FROM (
        SELECT m.MetadataID, m.MetadataName, m.MetadataType AS Metadata_DataType, dm.IsRequired, dm.IsCatalog,
               NULL AS GroupID, m.Status
        FROM DocumentTypeMetadata dm JOIN Metadata m ON m.MetadataID = dm.MetadataID
        WHERE dm.DocumentTypeID = p_DocumentTypeID AND dm.IsCatalog = 0
        UNION ALL
        SELECT c.CatalogMetadataID, c.MetadataName, c.MetadataType, dm.IsRequired, dm.IsCatalog,
               (SELECT MIN(g.GroupID) FROM CatalogGroups g
                WHERE FIND_IN_SET(c.CatalogMetadataID, REPLACE(g.MetadataInGroup, ' ', '')) > 0), c.Status
        FROM DocumentTypeMetadata dm JOIN CatalogMetadata c ON c.CatalogMetadataID = dm.MetadataID
        WHERE dm.DocumentTypeID = p_DocumentTypeID AND dm.IsCatalog = 1
    ) x
    WHERE x.Status = 1
    ORDER BY x.IsCatalog, x.GroupID, Sequence, x.MetadataID;
END //

-- The metadata of a document type with the values saved on the document of task p_TaskID.
CREATE PROCEDURE spLoadDocumentMetaData(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_TaskID INT)
BEGIN
    CALL spLoadDocumentTypeMetadataValues(p_DocumentTypeID, (SELECT DocumentID FROM Tasks WHERE TaskID = p_TaskID));
END //

-- The same for the search page: the values are those of the document whose FileDataID is
-- p_SearchID (none when NULL).
CREATE PROCEDURE spLoadDocumentMetaDataForSearch(IN p_BusinessUnitID INT, IN p_DocumentTypeID INT, IN p_TaskID INT,
                                                 IN p_SearchID VARCHAR(64))
BEGIN
    CALL spLoadDocumentTypeMetadataValues(p_DocumentTypeID,
        (SELECT MAX(DocumentID) FROM Assets WHERE FileDataID = p_SearchID));
END //

-- A catalog metadata with its position in catalog group p_GroupID; with no group, a plain
-- metadata.
CREATE PROCEDURE spLoadDocumentMetaData_ForAsset(IN p_metadataId INT, IN p_GroupID INT)
BEGIN
    IF COALESCE(p_GroupID, 0) > 0 THEN
        SELECT CatalogMetadataID AS MetadataID, MetadataName, MetadataType, p_GroupID AS GroupID,
               fnCatalogPosition(p_GroupID, CatalogMetadataID, 0) AS Sequence,
               fnCatalogPosition(p_GroupID, CatalogMetadataID, 1) AS has_next
        FROM CatalogMetadata WHERE CatalogMetadataID = p_metadataId;
    ELSE
        SELECT MetadataID, MetadataName, MetadataType, 0 AS GroupID, 0 AS Sequence, 0 AS has_next
        FROM Metadata WHERE MetadataID = p_metadataId;
    END IF;
END //

-- ---- saving a document ----

-- Saves a document and starts its approval task. p_ID 0 saves a new document; the id of a task
-- saves a new version of that task's document (its metadata, files and rights replaced). The
-- approvers come as comma-separated user ids by level; a document without approvers is
-- published at once (its task approved) and IsAuthorise is 1, else it waits for approval and
-- IsAuthorise is 0. Ids listed in p_AssetImgIds / p_RasterImgIds remove those images. The count
-- the caller gets is MariaDB's for the CALL: every row the save wrote.
CREATE PROCEDURE spSaveDocumentInfo(
    IN p_ActionType VARCHAR(50), IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
    IN p_DocumentTypeID INT, IN p_FolderID INT, IN p_FileName VARCHAR(500), IN p_WorkFlowLevelID VARCHAR(20),
    IN p_ArrpoversLevel1 VARCHAR(4000), IN p_ArrpoversLevel2 VARCHAR(4000), IN p_UserID INT,
    IN p_PhysicalFileName VARCHAR(500), IN p_FriendlyFileName VARCHAR(500), IN p_FileExt VARCHAR(20),
    IN p_FileDataID VARCHAR(64), IN p_Comment VARCHAR(4000), IN p_DocumentDescription TEXT,
    IN p_TaskName VARCHAR(500), IN p_TaskDueDate VARCHAR(50), IN p_ID INT, IN p_UniqueFlowID VARCHAR(64),
    IN p_FileSize VARCHAR(50), IN p_FileSizeInKB DECIMAL(18,2), IN p_ArrpoversLevel3 VARCHAR(4000),
    IN p_ArrpoversLevel4 VARCHAR(4000), IN p_ArrpoversLevel5 VARCHAR(4000), IN p_AssetImgIds VARCHAR(4000),
    IN p_RasterImgIds VARCHAR(4000), OUT p_IsAuthorise INT, IN p_TaskDescription VARCHAR(4000),
    IN p_AssetPublicUrl TEXT, IN p_RasterPublicUrl TEXT, IN p_SearchKeywords TEXT,
    IN p_AutoPublishDate DATETIME, IN p_ExpiryDate DATETIME, IN p_DraftUsers VARCHAR(4000),
    IN p_AssignedDraftUser VARCHAR(4000), IN p_DraftUserComment VARCHAR(4000))
BEGIN
    DECLARE v_DocumentID INT;
    DECLARE v_TaskID INT;
    DECLARE v_Version VARCHAR(10) DEFAULT '1.0';
    DECLARE v_Level INT DEFAULT 1;
    DECLARE v_List VARCHAR(4000);
    DECLARE v_Item VARCHAR(50);
    DECLARE v_Approvers INT DEFAULT 0;
    DECLARE v_DueDate DATETIME DEFAULT fnParseDate(p_TaskDueDate);

    IF COALESCE(p_ID, 0) > 0 THEN
        SELECT t.DocumentID, a.VersionNo INTO v_DocumentID, v_Version
        FROM Tasks t JOIN Assets a ON a.DocumentID = t.DocumentID WHERE t.TaskID = p_ID;
    END IF;

    IF v_DocumentID IS NULL THEN
        INSERT INTO Assets (FileDataID, AssetNo, DocumentName, PhysicalFileName, ExtensionType, FileSize, FileSizeInKB,
                            Description, SearchKeywords, BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, FolderID,
                            VersionNo, AutoPublishDate, ExpiryDate, AssetPublicUrl, RasterPublicUrl, CreatedBy, UpdatedBy)
        SELECT p_FileDataID, COALESCE(MAX(AssetNo), 100000) + 1, p_FriendlyFileName, p_PhysicalFileName, p_FileExt,
               p_FileSize, p_FileSizeInKB, p_DocumentDescription, p_SearchKeywords, p_BusinessUnitID, p_CountryID,
               p_DepartmentID, p_DocumentTypeID, NULLIF(p_FolderID, 0), v_Version, p_AutoPublishDate, p_ExpiryDate,
               NULLIF(p_AssetPublicUrl, ''), NULLIF(p_RasterPublicUrl, ''), p_UserID, p_UserID
        FROM Assets;
        SET v_DocumentID = LAST_INSERT_ID();
    ELSE
        SET v_Version = CONCAT(FLOOR(CAST(v_Version AS DECIMAL(10,2))) + 1, '.0');
        UPDATE Assets SET FileDataID = p_FileDataID, DocumentName = p_FriendlyFileName,
               PhysicalFileName = p_PhysicalFileName, ExtensionType = p_FileExt, FileSize = p_FileSize,
               FileSizeInKB = p_FileSizeInKB, Description = p_DocumentDescription, SearchKeywords = p_SearchKeywords,
               BusinessUnitID = p_BusinessUnitID, CountryID = p_CountryID, DepartmentID = p_DepartmentID,
               DocumentTypeID = p_DocumentTypeID, FolderID = NULLIF(p_FolderID, 0), VersionNo = v_Version,
               AutoPublishDate = p_AutoPublishDate, ExpiryDate = p_ExpiryDate,
               AssetPublicUrl = NULLIF(p_AssetPublicUrl, ''), RasterPublicUrl = NULLIF(p_RasterPublicUrl, ''),
               UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE DocumentID = v_DocumentID;
        DELETE FROM AssetMetadata WHERE DocumentID = v_DocumentID;
        DELETE FROM AssetFiles WHERE DocumentID = v_DocumentID;
        DELETE FROM AssetAccessRights WHERE DocumentID = v_DocumentID;
    END IF;

    INSERT INTO AssetMetadata (DocumentID, MetadataID, MetadataValues, MetadataValueID, MetadataSourceType,
                               CatalogGroupID, AssetMetadataLabel, IsUserMetadata)
    SELECT v_DocumentID, MetadataID, MetadataValues, NULLIF(MetadataValueID, ''), NULLIF(MetadataSourceType, ''),
           NULLIF(CatalogGroupID, ''), AssetMetadataLabel, 0
    FROM tvp_Metadata;
    INSERT INTO AssetMetadata (DocumentID, MetadataID, MetadataValues, MetadataValueID, CatalogGroupID,
                               AssetMetadataLabel, IsUserMetadata)
    SELECT v_DocumentID, MetadataID, MetadataValues, NULLIF(MetadataValueID, ''), NULLIF(CatalogGroupID, ''),
           AssetMetadataLabel, 1
    FROM tvp_UserMetadata;
    INSERT INTO AssetFiles (DocumentID, MetadataID, FileName, FileID, FileExtension, FileSize)
    SELECT v_DocumentID, MetadataID, FileName, FileID, FileExtension, FileSize FROM tvp_FileMetadata;
    INSERT INTO AssetAccessRights (DocumentID, UserGroupID, IsRead, IsWrite, IsDownload, IsComment)
    SELECT v_DocumentID, UserGroupID, MAX(IsRead), MAX(IsWrite), MAX(IsDownload), MAX(IsComment)
    FROM tvp_AccessRights GROUP BY UserGroupID;
    INSERT INTO AssetImages (DocumentID, ImageName, FileSize, FileExtension, IsDefault, Height, Width,
                             ImageCategoryID, IsActive, VersionNo, CreatedBy)
    SELECT v_DocumentID, FileName, FileSize, FileExtension, IsDefault IN ('1', 'True'), ROUND(NULLIF(Height, '')),
           ROUND(NULLIF(Width, '')), NULLIF(FileCategory, ''), IsActive IS NULL OR IsActive IN ('1', 'True'),
           COALESCE(NULLIF(VersionNo, ''), v_Version), p_UserID
    FROM tvp_ImagesInAsset;
    DELETE FROM AssetImages
    WHERE DocumentID = v_DocumentID
      AND (FIND_IN_SET(ImageID, COALESCE(p_AssetImgIds, '')) OR FIND_IN_SET(ParentImageID, COALESCE(p_AssetImgIds, ''))
           OR FIND_IN_SET(ImageID, COALESCE(p_RasterImgIds, '')));

    INSERT INTO Tasks (DocumentID, TaskName, TaskDescription, DueDate, WorkFlowLevels, UniqueFlowID, VersionNo, CreatedBy, UpdatedBy)
    VALUES (v_DocumentID, p_TaskName, p_TaskDescription, v_DueDate,
            COALESCE(CAST(NULLIF(TRIM(p_WorkFlowLevelID), '') AS INT), 0), p_UniqueFlowID, v_Version, p_UserID, p_UserID);
    SET v_TaskID = LAST_INSERT_ID();
    WHILE v_Level <= 5 DO
        SET v_List = ELT(v_Level, p_ArrpoversLevel1, p_ArrpoversLevel2, p_ArrpoversLevel3, p_ArrpoversLevel4, p_ArrpoversLevel5);
        WHILE COALESCE(TRIM(v_List), '') <> '' DO
            SET v_Item = TRIM(SUBSTRING_INDEX(v_List, ',', 1));
            SET v_List = IF(LOCATE(',', v_List) > 0, SUBSTRING(v_List, LOCATE(',', v_List) + 1), '');
            IF v_Item <> '' THEN
                INSERT INTO TaskApprovers (TaskID, LevelID, ApproverID) VALUES (v_TaskID, v_Level, CAST(v_Item AS INT));
                SET v_Approvers = v_Approvers + 1;
            END IF;
        END WHILE;
        SET v_Level = v_Level + 1;
    END WHILE;

    SET p_IsAuthorise = v_Approvers = 0;
    UPDATE Tasks SET TaskStatusID = IF(v_Approvers = 0, 2, 1) WHERE TaskID = v_TaskID;
    UPDATE Assets SET Status = IF(v_Approvers = 0, 1, 0) WHERE DocumentID = v_DocumentID;
    IF COALESCE(TRIM(p_Comment), '') <> '' THEN
        INSERT INTO Comments (DocumentID, TaskID, Comment, CreatedBy) VALUES (v_DocumentID, v_TaskID, p_Comment, p_UserID);
    END IF;
    INSERT INTO AssetVersions (DocumentID, TaskID, VersionNo, DocumentName, PhysicalFileName, FileDataID, FileExtn, FileSize, CreatedBy)
    VALUES (v_DocumentID, v_TaskID, v_Version, p_FriendlyFileName, p_PhysicalFileName, p_FileDataID, p_FileExt, p_FileSize, p_UserID);
END //

-- ---- asset search and images ----

-- One page of the published documents (archived ones when p_IsArchived, or as p_IsAdvArchived
-- says when it is '0' or '1') the user may read, within the comma-separated unit, country,
-- department and document type lists (empty: any), holding every metadata value of @Metadata
-- (by value id when given, else by text; MetadataID 0 rows ask nothing) and the keywords in
-- their name, description, keywords or a metadata value.
CREATE PROCEDURE spSearchAllAssets(IN p_UserID INT, IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(50),
                                   IN p_SortOrder VARCHAR(10), IN p_BUID VARCHAR(4000), IN p_CountryID VARCHAR(4000),
                                   IN p_DeptID VARCHAR(4000), IN p_DocTypeID VARCHAR(4000), IN p_SearchKeywords VARCHAR(4000),
                                   IN p_IsArchived INT, IN p_IsAdvArchived VARCHAR(10))
BEGIN
    DECLARE v_Desc INT DEFAULT UPPER(COALESCE(p_SortOrder, 'DESC')) = 'DESC';
    DECLARE v_Page INT DEFAULT GREATEST(COALESCE(p_PageIndex, 1), 1);
    DECLARE v_Size INT DEFAULT COALESCE(NULLIF(p_PageSize, 0), 10);
    DECLARE v_Archived INT DEFAULT IF(TRIM(p_IsAdvArchived) IN ('0', '1'), CAST(TRIM(p_IsAdvArchived) AS INT), COALESCE(p_IsArchived, 0));
    DECLARE v_Keywords VARCHAR(4000) DEFAULT COALESCE(TRIM(p_SearchKeywords), '');

    CREATE OR REPLACE TEMPORARY TABLE tmpSearchFilters AS
        SELECT CAST(MetadataID AS INT) AS MetadataID, MetadataValues, CAST(NULLIF(MetadataValueID, '') AS INT) AS MetadataValueID
        FROM tvp_Metadata WHERE COALESCE(CAST(MetadataID AS INT), 0) <> 0;

    SELECT * FROM (
        SELECT t.*, ROW_NUMBER() OVER (ORDER BY IF(v_Desc, NULL, t.SortKey) ASC, IF(v_Desc, t.SortKey, NULL) DESC,
                                                t.DocumentID DESC) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM (
            SELECT a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, a.DocumentName AS AssetName,
                   a.FileDataID AS AssetID, i.ImageCategoryID AS Type, COALESCE(i.ImageID, 0) AS ImageID,
                   i.ImageName, i.FileSize AS ImageSize, x.FileExtensionID AS ExtensionID, a.ExtensionType AS Extension,
                   i.ImageID AS DefaultImageID, a.CreatedOn, a.CreatedBy, a.UpdatedOn, a.UpdatedBy, dt.DocumentTypeName,
                   a.AssetNo, a.DocumentID, a.IsDownload, a.IsArchived, a.IsActive,
                   CASE LOWER(COALESCE(p_SortBy, ''))
                       WHEN 'assetname' THEN a.DocumentName
                       WHEN 'documentname' THEN a.DocumentName
                       WHEN 'createdon' THEN DATE_FORMAT(a.CreatedOn, '%Y%m%d%H%i%s')
                       ELSE DATE_FORMAT(a.UpdatedOn, '%Y%m%d%H%i%s')
                   END AS SortKey
            FROM Assets a
            LEFT JOIN DocumentTypes dt ON dt.DocumentTypeID = a.DocumentTypeID
            LEFT JOIN FileExtensions x ON x.Extension = TRIM(LEADING '.' FROM a.ExtensionType)
            LEFT JOIN AssetImages i ON i.ImageID = (SELECT d.ImageID FROM AssetImages d
                                                     WHERE d.DocumentID = a.DocumentID AND d.ParentImageID IS NULL AND d.IsActive = 1
                                                     ORDER BY d.IsDefault DESC, d.ImageID LIMIT 1)
            WHERE a.Status = 1 AND a.IsActive = 1 AND a.IsDraft = 0 AND a.IsArchived = v_Archived
              AND fnAssetReadable(a.DocumentID, p_UserID) = 1
              AND (COALESCE(p_BUID, '') = '' OR FIND_IN_SET(a.BusinessUnitID, REPLACE(p_BUID, ' ', '')))
              AND (COALESCE(p_CountryID, '') = '' OR FIND_IN_SET(a.CountryID, REPLACE(p_CountryID, ' ', '')))
              AND (COALESCE(p_DeptID, '') = '' OR FIND_IN_SET(a.DepartmentID, REPLACE(p_DeptID, ' ', '')))
              AND (COALESCE(p_DocTypeID, '') = '' OR FIND_IN_SET(a.DocumentTypeID, REPLACE(p_DocTypeID, ' ', '')))
              AND NOT EXISTS (SELECT 1 FROM tmpSearchFilters f
                              WHERE NOT EXISTS (SELECT 1 FROM AssetMetadata am
                                                WHERE am.DocumentID = a.DocumentID AND am.MetadataID = f.MetadataID
                                                  AND IF(COALESCE(f.MetadataValueID, 0) > 0, am.MetadataValueID = f.MetadataValueID,
                                                         am.MetadataValues LIKE CONCAT('%', f.MetadataValues, '%'))))
              AND (v_Keywords = ''
                   OR a.DocumentName LIKE CONCAT('%', v_Keywords, '%') OR a.Description LIKE CONCAT('%', v_Keywords, '%')
                   OR a.SearchKeywords LIKE CONCAT('%', v_Keywords, '%')
                   OR EXISTS (SELECT 1 FROM AssetMetadata k WHERE k.DocumentID = a.DocumentID
                              AND k.MetadataValues LIKE CONCAT('%', v_Keywords, '%')))
        ) t
    ) p
    WHERE p.RowNumber > (v_Page - 1) * v_Size AND p.RowNumber <= v_Page * v_Size
    ORDER BY p.RowNumber;
    DROP TEMPORARY TABLE tmpSearchFilters;
END //

-- Adds web-size (raster) images made from images of a document: each row names its parent image
-- and its size. The count is the rows added.
CREATE PROCEDURE spSaveRasterImagesInAssets(IN p_UserID INT)
BEGIN
    INSERT INTO AssetImages (DocumentID, ParentImageID, OnlineImageID, ImageName, FileSize, FileExtension, Height, Width,
                             ImageCategoryID, IsActive, VersionNo, CreatedBy)
    SELECT p.DocumentID, p.ImageID, NULLIF(CAST(NULLIF(t.OnlineImageID, '') AS INT), 0), t.FileName, t.FileSize,
           t.FileExtension, ROUND(NULLIF(t.Height, '')), ROUND(NULLIF(t.Width, '')), p.ImageCategoryID,
           t.IsActive IS NULL OR t.IsActive IN ('1', 'True'), COALESCE(NULLIF(t.VersionNo, ''), p.VersionNo), p_UserID
    FROM tvp_ImagesInAsset t JOIN AssetImages p ON p.ImageID = CAST(NULLIF(t.ParentImageId, '') AS INT);
END //

-- Adds images to the document whose FileDataID is p_AssetID (a new default image takes the
-- place of the old one) and returns each new image with every web size of the document's unit
-- and country (NULL sizes when there is none), to be made with SaveAssetImages.
CREATE PROCEDURE spSaveImagesInAssetsNew(IN p_AssetID VARCHAR(64), IN p_UserID INT)
BEGIN
    DECLARE v_DocumentID INT;
    DECLARE v_LastImage INT;
    DECLARE v_BU INT;
    DECLARE v_Country INT;
    SELECT DocumentID, BusinessUnitID, CountryID INTO v_DocumentID, v_BU, v_Country
    FROM Assets WHERE FileDataID = p_AssetID ORDER BY DocumentID DESC LIMIT 1;
    SELECT COALESCE(MAX(ImageID), 0) INTO v_LastImage FROM AssetImages;
    INSERT INTO AssetImages (DocumentID, ImageName, FileSize, FileExtension, IsDefault, Height, Width,
                             ImageCategoryID, IsActive, VersionNo, CreatedBy)
    SELECT v_DocumentID, FileName, FileSize, FileExtension, IsDefault IN ('1', 'True'), ROUND(NULLIF(Height, '')),
           ROUND(NULLIF(Width, '')), NULLIF(FileCategory, ''), IsActive IS NULL OR IsActive IN ('1', 'True'),
           NULLIF(VersionNo, ''), p_UserID
    FROM tvp_ImagesInAsset WHERE v_DocumentID IS NOT NULL;
    IF EXISTS (SELECT 1 FROM AssetImages WHERE DocumentID = v_DocumentID AND ImageID > v_LastImage AND IsDefault = 1) THEN
        UPDATE AssetImages SET IsDefault = 0 WHERE DocumentID = v_DocumentID AND ImageID <= v_LastImage;
    END IF;
    SELECT i.ImageID, i.ImageName, i.Height AS OriginalImageHeight, i.Width AS OriginalImageWidth, i.ImageCategoryID,
           CAST(s.Height AS INT) AS Height, CAST(s.Width AS INT) AS Width, s.OnlineImageID,
           s.ImagePrefix AS ImagePreFix, i.VersionNo
    FROM AssetImages i
    LEFT JOIN OnlineImageSizes s ON s.BUID = v_BU AND s.CountryID = v_Country
    WHERE i.DocumentID = v_DocumentID AND i.ImageID > v_LastImage
    ORDER BY i.ImageID, s.OnlineImageID;
END //

-- ---- comments and versions ----

-- The comments on a document, newest first, with the name of who wrote each.
CREATE PROCEDURE SP_GetCommentsByDocumentId(IN p_DocumentID INT)
BEGIN
    SELECT c.Comment, c.CreatedOn, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS CreatedBy,
           c.UniqueCommentFileName, c.PhysicalCommentFileName,
           IF(c.UniqueCommentFileName IS NULL, NULL,
              CONCAT(c.UniqueCommentFileName, COALESCE(CONCAT('.', TRIM(LEADING '.' FROM c.FileExtensionID)), ''))) AS ImagePath
    FROM Comments c LEFT JOIN Users u ON u.UserID = c.CreatedBy
    WHERE c.DocumentID = p_DocumentID
    ORDER BY c.CreatedOn DESC, c.CommentID DESC;
END //

-- Adds a comment (with an optional attached file) to a document; the count is 1.
CREATE PROCEDURE SP_SaveCommentsByDocumentId(IN p_DocumentID INT, IN p_comment VARCHAR(1000), IN p_UserId INT,
                                             IN p_UniqueCommentFileName VARCHAR(500),
                                             IN p_PhysicalCommentFileName VARCHAR(500), IN p_FileExtensionID VARCHAR(20))
BEGIN
    INSERT INTO Comments (DocumentID, Comment, UniqueCommentFileName, PhysicalCommentFileName, FileExtensionID, CreatedBy)
    VALUES (p_DocumentID, p_comment, p_UniqueCommentFileName, p_PhysicalCommentFileName, p_FileExtensionID, p_UserId);
END //

-- The versions of a document, newest first.
CREATE PROCEDURE SP_GetVersionByDocumentId(IN p_DocumentID INT)
BEGIN
    SELECT VersionNo, CreatedOn, DocumentName, FileDataID AS FileDataId, FileExtn
    FROM AssetVersions WHERE DocumentID = p_DocumentID
    ORDER BY VersionID DESC;
END //

-- The versions of the document of task p_TaskId (of document p_DocumentID when no task is
-- given), newest first; Id is the version's id.
CREATE PROCEDURE SP_GetTaskVersionByTaskId(IN p_TaskId INT, IN p_DocumentID INT)
BEGIN
    SELECT v.VersionID AS Id, v.VersionNo, v.CreatedOn, v.DocumentName, v.FileDataID AS FileDataId, v.FileExtn,
           v.VersionType AS Type
    FROM AssetVersions v
    WHERE v.DocumentID = IF(COALESCE(p_TaskId, 0) > 0, (SELECT DocumentID FROM Tasks WHERE TaskID = p_TaskId), p_DocumentID)
    ORDER BY v.VersionID DESC;
END //

DELIMITER ;
