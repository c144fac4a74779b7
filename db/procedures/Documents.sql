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
                   i.ImageName, i.FileSize AS ImageSize, COALESCE(x.FileExtensionID, 0) AS ExtensionID, a.ExtensionType AS Extension,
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

-- The comments on a document, newest first, with their id and the name of who wrote each.
CREATE PROCEDURE SP_GetCommentsByDocumentId(IN p_DocumentID INT)
BEGIN
    SELECT c.CommentID AS CommentsID, c.Comment, c.CreatedOn, TRIM(CONCAT_WS(' ', u.FirstName, u.LastName)) AS CreatedBy,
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

-- Documents, part 2 (DocumentAccess.DetailsAndHierarchy, .UpdatesAndDraftEdit and
-- .DraftsAndTaskEdit): document and draft details, reading a stored file, the workspace
-- hierarchy, drafts, editing documents and documents in their tasks,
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
    DECLARE v_group, v_parentUnique INT;
    DECLARE v_dept, v_type VARCHAR(256);
    SELECT UserGroupID INTO v_group FROM Users WHERE UserID = p_UserID;
    SELECT UniqueFolderID INTO v_parentUnique FROM DocumentTypeFolders
    WHERE FolderID = p_FolderID AND DocumentTypeID = p_DocumentTypeID;
    SELECT DepartmentName INTO v_dept FROM Departments WHERE DepartmentID = p_DepartmentID;
    SELECT DocumentTypeName INTO v_type FROM DocumentTypes WHERE DocumentTypeID = p_DocumentTypeID;
    CALL spDocHierarchyStart();
    INSERT INTO tmp_hierarchy (IsDocument, EntityID, EntityName, CreatedBy, CreatedOn, UpdatedBy, UpdatedOn,
                               DepartmentName, DocumentTypeName)
    SELECT 0, f.FolderID, f.FolderName, COALESCE(f.CreatedBy, 0), f.CreatedOn, COALESCE(f.UpdatedBy, 0), f.UpdatedOn,
           v_dept, v_type
    FROM DocumentTypeFolders f
    WHERE f.DocumentTypeID = p_DocumentTypeID
      AND f.UniqueParentFolderID <=> v_parentUnique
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
               WHERE f.DocumentTypeID = p_DocumentID AND f.UniqueParentFolderID <=> v_parentUnique
                 AND f.FolderName = TRIM(p_FolderName)
                 AND (f.BusinessUnitID IS NULL OR f.BusinessUnitID = p_BusinessUnitID)
                 AND (f.CountryID IS NULL OR f.CountryID = p_CountryID)
                 AND (f.DepartmentID IS NULL OR f.DepartmentID = p_DepartmentID)) THEN
        SELECT 0 AS FolderID;
    ELSE
        INSERT INTO DocumentTypeFolders (DocumentTypeID, UniqueFolderID, UniqueParentFolderID, FolderName,
                                         BusinessUnitID, CountryID, DepartmentID, CreatedBy)
        SELECT p_DocumentID, COALESCE(MAX(UniqueFolderID), 0) + 1, v_parentUnique, TRIM(p_FolderName),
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
        SELECT FolderID, DocumentTypeID, UniqueFolderID FROM DocumentTypeFolders
        WHERE FIND_IN_SET(FolderID, REPLACE(COALESCE(p_FolderArray, ''), ' ', '')) > 0
        UNION
        SELECT f.FolderID, f.DocumentTypeID, f.UniqueFolderID FROM DocumentTypeFolders f
        JOIN tree t ON f.DocumentTypeID = t.DocumentTypeID AND f.UniqueParentFolderID = t.UniqueFolderID)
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
           fnDocUserName(a.CheckedOutBy) AS CheckedOutUserName, a.CheckedOutBy,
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
           t.DocumentTypeID, t.DocumentTypeName, f.FolderID, f.FolderName, p.FolderID AS ParentFolderID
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
           IFNULL(e.FileExtensionID, 0) AS ExtensionID, i.FileExtension AS Extension,
           (SELECT d.ImageID FROM AssetImages d WHERE d.DocumentID = a.DocumentID AND d.ParentImageID IS NULL
            AND d.IsActive = 1 ORDER BY d.IsDefault DESC, d.ImageID LIMIT 1) AS DefaultImageID,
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
