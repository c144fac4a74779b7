-- Masters, part 2 (MasterAccess, BusinessUnitAccess): business units, hierarchies and approvers,
-- user groups and application rights, online image sizes, catalog metadata and groups, checks.
-- Paged lists: PageIndex counts from 1, a PageSize of 0 or less (or NULL) gives every row; SortBy
-- names a result column, SortOrder 'DESC' sorts downwards; SrNo numbers the rows in that order and
-- TotalRecords counts them all. A write's count (ExecuteNonQuery) is, as MariaDB reports a CALL,
-- the sum of the rows that the procedure's statements wrote.
DELIMITER //

-- ---- business units ----

-- New (BusinessUnitID 0) or edit; the unit's countries become those of @CountryIDS. Count: the
-- unit's row and its country rows written (0 for an unknown id).
CREATE PROCEDURE spSaveBusinessUnit(
    IN p_BusinessUnitID INT, IN p_BUName VARCHAR(256), IN p_Status INT,
    IN p_Description VARCHAR(1000), IN p_CreatedBy INT)
BEGIN
    DECLARE v_id INT DEFAULT p_BusinessUnitID;
    IF COALESCE(v_id, 0) = 0 THEN
        INSERT INTO BusinessUnits (BUName, Status, Description, CreatedBy, UpdatedBy)
        VALUES (p_BUName, p_Status, p_Description, p_CreatedBy, p_CreatedBy);
        SET v_id = LAST_INSERT_ID();
    ELSE
        UPDATE BusinessUnits
        SET BUName = p_BUName, Status = p_Status, Description = p_Description,
            UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
        WHERE BusinessUnitID = v_id;
    END IF;
    IF EXISTS (SELECT 1 FROM BusinessUnits WHERE BusinessUnitID = v_id) THEN
        DELETE FROM BusinessUnitCountries WHERE BusinessUnitID = v_id;
        INSERT IGNORE INTO BusinessUnitCountries (BusinessUnitID, CountryID)
        SELECT v_id, CountryID FROM tvp_CountryIDS WHERE CountryID IS NOT NULL;
    END IF;
END //

CREATE PROCEDURE spGetBusinessUnitList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    SELECT * FROM (
        SELECT BusinessUnitID, BUName, Description, Status, CreatedOn, CreatedBy, UpdatedOn,
               COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE k END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN k END DESC, BusinessUnitID) AS SrNo,
               COUNT(*) OVER () AS TotalRecords
        FROM (SELECT b.*, CASE LOWER(p_SortBy)
                     WHEN 'buname' THEN BUName WHEN 'description' THEN Description
                     WHEN 'status' THEN LPAD(Status, 11, '0')
                     WHEN 'createdon' THEN DATE_FORMAT(CreatedOn, '%Y%m%d%H%i%s')
                     WHEN 'updatedon' THEN DATE_FORMAT(UpdatedOn, '%Y%m%d%H%i%s')
                     ELSE LPAD(BusinessUnitID, 11, '0') END AS k
              FROM BusinessUnits b) s
    ) t
    WHERE COALESCE(p_PageSize, 0) <= 0
       OR SrNo BETWEEN (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * p_PageSize + 1
                   AND GREATEST(COALESCE(p_PageIndex, 1), 1) * p_PageSize
    ORDER BY SrNo;
END //

-- Status 1 activates, 0 deactivates.
CREATE PROCEDURE spActiveInactiveBusinessUnit(IN p_BusinessUnitID INT, IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    UPDATE BusinessUnits SET Status = p_Status, UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
    WHERE BusinessUnitID = p_BusinessUnitID;
END //

CREATE PROCEDURE spGetBusinessUnit(IN p_BusinessUnitID INT)
BEGIN
    SELECT BusinessUnitID, BUName, Description, Status FROM BusinessUnits
    WHERE BusinessUnitID = p_BusinessUnitID;
END //

-- NotIn 0: the countries of the unit; 1: the other countries.
CREATE PROCEDURE spGetCountriesInBusinessUnit(IN p_BusinessUnitID INT, IN p_NotIn INT)
BEGIN
    SELECT c.CountryID, c.CountryName, c.CountryDescription, c.Status, c.CreatedOn, c.CreatedBy,
           c.UpdatedOn, c.UpdatedBy
    FROM Countries c
    WHERE EXISTS (SELECT 1 FROM BusinessUnitCountries b
                  WHERE b.BusinessUnitID = p_BusinessUnitID AND b.CountryID = c.CountryID)
          = (COALESCE(p_NotIn, 0) = 0)
    ORDER BY c.CountryName, c.CountryID;
END //

-- The active business units, for choosing one.
CREATE PROCEDURE spGetBusinessUnits()
BEGIN
    SELECT BusinessUnitID, BUName FROM BusinessUnits WHERE Status = 1 ORDER BY BUName, BusinessUnitID;
END //

-- Every business unit (BusinessUnitAccess.GetBusinessUnitList).
CREATE PROCEDURE spGetBusinessUnitDetails()
BEGIN
    SELECT BusinessUnitID, BUName, Description, Status, BUHeadName FROM BusinessUnits
    ORDER BY BusinessUnitID;
END //

-- The units whose name, head or description holds the search text (NULL: every unit).
CREATE PROCEDURE spSearchBusinessUnits(IN p_Search VARCHAR(256))
BEGIN
    SELECT BusinessUnitID, BUName, Description, Status, BUHeadName FROM BusinessUnits
    WHERE p_Search IS NULL
       OR CONCAT_WS(' ', BUName, BUHeadName, Description) LIKE CONCAT('%', p_Search, '%')
    ORDER BY BusinessUnitID;
END //

CREATE PROCEDURE spEditBusinessUnit(IN p_intSearch INT)
BEGIN
    SELECT BusinessUnitID, BUName, Description, Status, BUHeadName, ContactNo, EmailID
    FROM BusinessUnits WHERE BusinessUnitID = p_intSearch;
END //

CREATE PROCEDURE spUpdateBusinessUnit(
    IN p_Decsription VARCHAR(1000), IN p_BUName VARCHAR(256), IN p_BUHeadname VARCHAR(256),
    IN p_BUContacytNo VARCHAR(50), IN p_BUEmailID VARCHAR(256), IN p_BusinessUnitID INT)
BEGIN
    UPDATE BusinessUnits
    SET Description = p_Decsription, BUName = p_BUName, BUHeadName = p_BUHeadname,
        ContactNo = p_BUContacytNo, EmailID = p_BUEmailID, UpdatedOn = NOW()
    WHERE BusinessUnitID = p_BusinessUnitID;
END //

-- ---- hierarchies and approvers ----

-- NotInApprovers 0: the approvers of the level (a NULL document type or folder is the level
-- above it); 1: the active users that are not approvers there.
CREATE PROCEDURE spGetHierarchyApprovers(
    IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT, IN p_DocumentTypeID INT,
    IN p_FolderID INT, IN p_NotInApprovers INT)
BEGIN
    SELECT u.UserID, u.UserName, u.FirstName, u.LastName
    FROM Users u
    WHERE EXISTS (SELECT 1 FROM HierarchyApprovers a
                  WHERE a.UserID = u.UserID AND a.BusinessUnitID = p_BusinessUnitID
                    AND a.CountryID = p_CountryID AND a.DepartmentID = p_DepartmentID
                    AND a.DocumentTypeID = COALESCE(p_DocumentTypeID, 0)
                    AND a.FolderID = COALESCE(p_FolderID, 0))
          = (COALESCE(p_NotInApprovers, 0) = 0)
      AND (COALESCE(p_NotInApprovers, 0) = 0 OR u.Status = 1)
    ORDER BY u.UserName;
END //

-- The levels that have approvers, within the level given (a 0 below the business unit: any).
CREATE PROCEDURE spGetHierarchyForApprovers(
    IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT, IN p_DocumentTypeID INT,
    IN p_FolderID INT)
BEGIN
    SELECT DISTINCT BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, FolderID
    FROM HierarchyApprovers
    WHERE BusinessUnitID = p_BusinessUnitID
      AND (COALESCE(p_CountryID, 0) = 0 OR CountryID = p_CountryID)
      AND (COALESCE(p_DepartmentID, 0) = 0 OR DepartmentID = p_DepartmentID)
      AND (COALESCE(p_DocumentTypeID, 0) = 0 OR DocumentTypeID = p_DocumentTypeID)
      AND (COALESCE(p_FolderID, 0) = 0 OR FolderID = p_FolderID)
    ORDER BY CountryID, DepartmentID, DocumentTypeID, FolderID;
END //

-- The approvers of every level in @ApproverHierarchies become the users in @Users; the count is
-- the approvers removed and written.
CREATE PROCEDURE spSaveAssignedApprovers(IN p_CreatedBy INT)
BEGIN
    DELETE a FROM HierarchyApprovers a
    JOIN tvp_ApproverHierarchies h
      ON a.BusinessUnitID = h.BusinessUnitID AND a.CountryID = h.CountryID
     AND a.DepartmentID = h.DepartmentID AND a.DocumentTypeID = COALESCE(h.DocumentTypeID, 0)
     AND a.FolderID = COALESCE(h.FolderID, 0);
    INSERT IGNORE INTO HierarchyApprovers
        (BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, FolderID, UserID, CreatedBy)
    SELECT h.BusinessUnitID, h.CountryID, h.DepartmentID, COALESCE(h.DocumentTypeID, 0),
           COALESCE(h.FolderID, 0), u.UserID, p_CreatedBy
    FROM tvp_ApproverHierarchies h CROSS JOIN tvp_Users u
    WHERE u.UserID IS NOT NULL;
END //

-- The tree as flat rows: one row for each document type of a department of a country of a
-- business unit (folder NULL), and one for each of its folders (ParentFolderID NULL at the root).
CREATE PROCEDURE spGetHierarchiesForAdmin()
BEGIN
    SELECT b.BusinessUnitID, b.BUName, c.CountryID, c.CountryName, d.DepartmentID, d.DepartmentName,
           t.DocumentTypeID, t.DocumentTypeName, f.FolderID, f.FolderName, f.ParentFolderID
    FROM BusinessUnits b
    JOIN BusinessUnitCountries bc ON bc.BusinessUnitID = b.BusinessUnitID
    JOIN Countries c ON c.CountryID = bc.CountryID
    JOIN CountryDepartments cd ON cd.CountryID = c.CountryID
    JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    JOIN DepartmentDocumentTypes dt ON dt.DepartmentID = d.DepartmentID
    JOIN DocumentTypes t ON t.DocumentTypeID = dt.DocumentTypeID
    JOIN (SELECT NULL AS FolderID, NULL AS FolderName, NULL AS ParentFolderID, NULL AS DocumentTypeID
          UNION ALL
          SELECT f.FolderID, f.FolderName, p.FolderID, f.DocumentTypeID
          FROM DocumentTypeFolders f
          LEFT JOIN DocumentTypeFolders p
            ON p.DocumentTypeID = f.DocumentTypeID AND p.UniqueFolderID = f.UniqueParentFolderID) f
      ON f.DocumentTypeID = t.DocumentTypeID OR f.DocumentTypeID IS NULL
    ORDER BY b.BusinessUnitID, c.CountryID, d.DepartmentID, t.DocumentTypeID, f.FolderID;
END //

-- The tree as nodes: each business unit (ParentID 0), its countries, their departments, their
-- document types and their folders, each with the id of the node above it (a root folder's is its
-- document type's).
CREATE PROCEDURE spGetNewHierarchy()
BEGIN
    SELECT BusinessUnitID AS ID, BUName AS Name, 'BusinessUnit' AS Type, 0 AS ParentID
    FROM BusinessUnits
    UNION ALL
    SELECT c.CountryID, c.CountryName, 'Country', bc.BusinessUnitID
    FROM BusinessUnitCountries bc JOIN Countries c ON c.CountryID = bc.CountryID
    UNION ALL
    SELECT d.DepartmentID, d.DepartmentName, 'Department', cd.CountryID
    FROM CountryDepartments cd JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    UNION ALL
    SELECT t.DocumentTypeID, t.DocumentTypeName, 'DocumentType', dt.DepartmentID
    FROM DepartmentDocumentTypes dt JOIN DocumentTypes t ON t.DocumentTypeID = dt.DocumentTypeID
    UNION ALL
    SELECT f.FolderID, f.FolderName, 'Folder', COALESCE(p.FolderID, f.DocumentTypeID)
    FROM DocumentTypeFolders f
    LEFT JOIN DocumentTypeFolders p ON p.DocumentTypeID = f.DocumentTypeID AND p.UniqueFolderID = f.UniqueParentFolderID;
END //

-- ---- user groups and application rights ----

-- New (UserGroupID 0) or edit; the group's rights become those of @RightsInUserGroup. Count: the
-- group's row and its rights rows written (0 for an unknown id).
CREATE PROCEDURE spSaveUserGroup(
    IN p_UserGroupID INT, IN p_Name VARCHAR(256), IN p_Description VARCHAR(1000), IN p_Status INT,
    IN p_UserID INT, IN p_UserGroupType INT)
BEGIN
    DECLARE v_id INT DEFAULT p_UserGroupID;
    IF COALESCE(v_id, 0) = 0 THEN
        INSERT INTO UserGroups (Name, Description, Status, UserGroupType, CreatedBy, UpdatedBy)
        VALUES (p_Name, p_Description, p_Status, COALESCE(p_UserGroupType, 0), p_UserID, p_UserID);
        SET v_id = LAST_INSERT_ID();
    ELSE
        UPDATE UserGroups
        SET Name = p_Name, Description = p_Description, Status = p_Status,
            UserGroupType = COALESCE(p_UserGroupType, 0), UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE UserGroupID = v_id;
    END IF;
    IF EXISTS (SELECT 1 FROM UserGroups WHERE UserGroupID = v_id) THEN
        DELETE FROM UserGroupRights WHERE UserGroupID = v_id;
        INSERT INTO UserGroupRights (UserGroupID, BUID, CountryID, DepartmentID, DocumentTypeID,
                                     FolderID, IsRead, IsWrite)
        SELECT v_id, BUID, CountryId, DepartmentId, DocumentTypeId, FolderID,
               COALESCE(IsRead, 0), COALESCE(IsWrite, 0)
        FROM tvp_RightsInUserGroup;
    END IF;
END //

-- IsActive 1: active groups only; SearchBy: part of the name or description (NULL: all).
CREATE PROCEDURE spGetUserGroupList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
    IN p_IsActive INT, IN p_SearchBy VARCHAR(256))
BEGIN
    SELECT * FROM (
        SELECT UserGroupID, Name, Description, Status, CreatedOn, CreatedBy, UpdatedOn,
               COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE k END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN k END DESC, UserGroupID) AS SrNo,
               COUNT(*) OVER () AS TotalRecords
        FROM (SELECT g.*, CASE LOWER(p_SortBy)
                     WHEN 'name' THEN Name WHEN 'description' THEN Description
                     WHEN 'status' THEN LPAD(Status, 11, '0')
                     WHEN 'createdon' THEN DATE_FORMAT(CreatedOn, '%Y%m%d%H%i%s')
                     WHEN 'updatedon' THEN DATE_FORMAT(UpdatedOn, '%Y%m%d%H%i%s')
                     ELSE LPAD(UserGroupID, 11, '0') END AS k
              FROM UserGroups g
              WHERE (COALESCE(p_IsActive, 0) = 0 OR Status = 1)
                AND (p_SearchBy IS NULL OR CONCAT_WS(' ', Name, Description) LIKE CONCAT('%', p_SearchBy, '%'))) s
    ) t
    WHERE COALESCE(p_PageSize, 0) <= 0
       OR SrNo BETWEEN (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * p_PageSize + 1
                   AND GREATEST(COALESCE(p_PageIndex, 1), 1) * p_PageSize
    ORDER BY SrNo;
END //

-- One group; UserGroupID -1: every active group.
CREATE PROCEDURE spGetUserGroup(IN p_UserGroupID INT)
BEGIN
    SELECT UserGroupID, Name, Description, Status, UserGroupType FROM UserGroups
    WHERE UserGroupID = p_UserGroupID OR (p_UserGroupID = -1 AND Status = 1)
    ORDER BY Name, UserGroupID;
END //

-- Status is the group's.
CREATE PROCEDURE spGetRightsInUserGroup(IN p_UserGroupID INT)
BEGIN
    SELECT r.UserGroupID, r.BUID, r.CountryID, r.DepartmentID, r.DocumentTypeID, r.FolderID,
           r.IsRead, r.IsWrite, g.Status
    FROM UserGroupRights r JOIN UserGroups g ON g.UserGroupID = r.UserGroupID
    WHERE r.UserGroupID = p_UserGroupID
    ORDER BY r.BUID, r.CountryID, r.DepartmentID, r.DocumentTypeID, r.FolderID;
END //

-- The rights of every group in the table (UserGroupID, AppRightID) become the table's rows; the
-- count is the rights removed and written.
CREATE PROCEDURE SP_SaveAppUserGroupRights()
BEGIN
    DELETE FROM AppUserGroupRights
    WHERE UserGroupID IN (SELECT UserGroupID FROM tvp_dtAppUserGrouprights_TVP);
    INSERT IGNORE INTO AppUserGroupRights (UserGroupID, AppRightID)
    SELECT UserGroupID, AppRightID FROM tvp_dtAppUserGrouprights_TVP
    WHERE UserGroupID IS NOT NULL AND AppRightID IS NOT NULL;
END //

CREATE PROCEDURE spGetAppUserGrouprgts(IN p_UserGroupID INT)
BEGIN
    SELECT UserGroupID, AppRightID FROM AppUserGroupRights WHERE UserGroupID = p_UserGroupID
    ORDER BY AppRightID;
END //

CREATE PROCEDURE spGetApprgts()
BEGIN
    SELECT AppRightID AS ApprightId, AppRightsName AS apprightsName FROM AppRights ORDER BY AppRightID;
END //

-- ---- online image sizes ----

-- Adds the sizes of the table (OnlineImageID, Height, Width, ImagePrefix) to the pair.
CREATE PROCEDURE spSaveOnLineImageSizes(IN p_BUID INT, IN p_CountryID INT)
BEGIN
    INSERT INTO OnlineImageSizes (BUID, CountryID, Height, Width, ImagePrefix)
    SELECT p_BUID, p_CountryID, Height, Width, ImagePrefix FROM tvp_dtOnLineImagesType;
END //

-- The pair's sizes become those of the table: sizes not in it are removed, rows without an id
-- are added, and the rest are updated (the count: the sizes removed, added and updated).
CREATE PROCEDURE spEditOnLineImageSizes(IN p_BUID INT, IN p_CountryID INT)
BEGIN
    DELETE FROM OnlineImageSizes
    WHERE BUID = p_BUID AND CountryID = p_CountryID
      AND OnlineImageID NOT IN (SELECT OnlineImageID FROM tvp_dtOnLineImagesType WHERE OnlineImageID IS NOT NULL);
    INSERT INTO OnlineImageSizes (BUID, CountryID, Height, Width, ImagePrefix)
    SELECT p_BUID, p_CountryID, Height, Width, ImagePrefix FROM tvp_dtOnLineImagesType
    WHERE COALESCE(OnlineImageID, 0) = 0;
    UPDATE OnlineImageSizes s JOIN tvp_dtOnLineImagesType t ON t.OnlineImageID = s.OnlineImageID
    SET s.Height = t.Height, s.Width = t.Width, s.ImagePrefix = t.ImagePrefix
    WHERE s.BUID = p_BUID AND s.CountryID = p_CountryID;
END //

CREATE PROCEDURE spGetALLOnLineImagesSize(IN p_BUID INT, IN p_CountryID INT)
BEGIN
    SELECT s.OnlineImageID, s.Height, s.Width, s.ImagePrefix, s.BUID, s.CountryID, b.BUName, c.CountryName
    FROM OnlineImageSizes s
    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = s.BUID
    LEFT JOIN Countries c ON c.CountryID = s.CountryID
    WHERE s.BUID = p_BUID AND s.CountryID = p_CountryID
    ORDER BY s.OnlineImageID;
END //

-- One row a size (UserID is taken and not used).
CREATE PROCEDURE GetOnlineImageSizeList(
    IN p_UserID INT, IN p_PageSize INT, IN p_PageIndex INT, IN p_SortOrder VARCHAR(10), IN p_SortBy VARCHAR(100))
BEGIN
    SELECT * FROM (
        SELECT s.OnlineImageID, s.Height, s.Width, s.ImagePrefix, s.BUID, s.CountryID, s.BUName, s.CountryName,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE k END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN k END DESC, OnlineImageID) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM (SELECT i.*, b.BUName, c.CountryName, CASE LOWER(p_SortBy)
                     WHEN 'buname' THEN b.BUName WHEN 'countryname' THEN c.CountryName
                     WHEN 'imageprefix' THEN i.ImagePrefix
                     ELSE LPAD(i.OnlineImageID, 11, '0') END AS k
              FROM OnlineImageSizes i
              LEFT JOIN BusinessUnits b ON b.BusinessUnitID = i.BUID
              LEFT JOIN Countries c ON c.CountryID = i.CountryID) s
    ) t
    WHERE COALESCE(p_PageSize, 0) <= 0
       OR RowNumber BETWEEN (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * p_PageSize + 1
                        AND GREATEST(COALESCE(p_PageIndex, 1), 1) * p_PageSize
    ORDER BY RowNumber;
END //

-- One row a business unit and country pair, with its number of sizes.
CREATE PROCEDURE GetOnlineImageSizeListNew(
    IN p_UserID INT, IN p_PageSize INT, IN p_PageIndex INT, IN p_SortOrder VARCHAR(10), IN p_SortBy VARCHAR(100))
BEGIN
    SELECT * FROM (
        SELECT BUID, CountryID, BUName, CountryName, CountSize,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE k END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN k END DESC, BUID, CountryID) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM (SELECT p.*, CASE LOWER(p_SortBy)
                     WHEN 'buname' THEN BUName WHEN 'countryname' THEN CountryName
                     WHEN 'countsize' THEN LPAD(CountSize, 11, '0')
                     ELSE CONCAT(LPAD(BUID, 11, '0'), LPAD(CountryID, 11, '0')) END AS k
              FROM (SELECT i.BUID, i.CountryID, b.BUName, c.CountryName, COUNT(*) AS CountSize
                    FROM OnlineImageSizes i
                    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = i.BUID
                    LEFT JOIN Countries c ON c.CountryID = i.CountryID
                    GROUP BY i.BUID, i.CountryID, b.BUName, c.CountryName) p) s
    ) t
    WHERE COALESCE(p_PageSize, 0) <= 0
       OR RowNumber BETWEEN (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * p_PageSize + 1
                        AND GREATEST(COALESCE(p_PageIndex, 1), 1) * p_PageSize
    ORDER BY RowNumber;
END //

-- Result 1 when the pair has sizes already, else 0.
CREATE PROCEDURE spCheckOnlineImage(IN p_BUID INT, IN p_CountryID INT, OUT p_Result BIGINT)
BEGIN
    SET p_Result = EXISTS (SELECT 1 FROM OnlineImageSizes WHERE BUID = p_BUID AND CountryID = p_CountryID);
END //

-- ---- catalog metadata ----

-- New (CatalogMetadataID 0) or edit. With dropdown values and no CatalogDropdownID, a dropdown
-- named after the metadata is made; the dropdown's values become those of @DropdownValues by
-- their text (a value kept keeps its id). Count: the rows written (0 for an unknown id).
CREATE PROCEDURE spSaveCatalogMetadata(
    IN p_CatalogMetadataID INT, IN p_MetadataName VARCHAR(256), IN p_MetadataType VARCHAR(50),
    IN p_CatalogDropdownID INT, IN p_CreatedBy INT, IN p_Status INT)
BEGIN
    DECLARE v_id INT DEFAULT COALESCE(p_CatalogMetadataID, 0);
    DECLARE v_dd INT DEFAULT NULLIF(p_CatalogDropdownID, 0);
    IF v_id <> 0 AND NOT EXISTS (SELECT 1 FROM CatalogMetadata WHERE CatalogMetadataID = v_id) THEN
        SET v_id = NULL;
    ELSE
        IF v_dd IS NULL AND v_id <> 0 THEN
            SELECT CatalogDropdownID INTO v_dd FROM CatalogMetadata WHERE CatalogMetadataID = v_id;
        END IF;
        IF v_dd IS NULL AND EXISTS (SELECT 1 FROM tvp_DropdownValues) THEN
            INSERT INTO CatalogDropdowns (DropDownName) VALUES (p_MetadataName);
            SET v_dd = LAST_INSERT_ID();
        END IF;
        IF v_id = 0 THEN
            INSERT INTO CatalogMetadata (MetadataName, MetadataType, CatalogDropdownID, Status, CreatedBy, UpdatedBy)
            VALUES (p_MetadataName, p_MetadataType, v_dd, p_Status, p_CreatedBy, p_CreatedBy);
        ELSE
            UPDATE CatalogMetadata
            SET MetadataName = p_MetadataName, MetadataType = p_MetadataType, CatalogDropdownID = v_dd,
                Status = p_Status, UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
            WHERE CatalogMetadataID = v_id;
        END IF;
    END IF;
    IF v_id IS NOT NULL AND v_dd IS NOT NULL THEN
        DELETE FROM CatalogDropdownValues
        WHERE CatalogDropdownID = v_dd AND Text NOT IN (SELECT Text FROM tvp_DropdownValues WHERE Text IS NOT NULL);
        UPDATE CatalogDropdownValues v JOIN tvp_DropdownValues t ON t.Text = v.Text
        SET v.Value = t.Value, v.Description = t.Description
        WHERE v.CatalogDropdownID = v_dd;
        INSERT INTO CatalogDropdownValues (CatalogDropdownID, Value, Text, Description)
        SELECT v_dd, Value, Text, Description FROM tvp_DropdownValues t
        WHERE NOT EXISTS (SELECT 1 FROM CatalogDropdownValues v WHERE v.CatalogDropdownID = v_dd AND v.Text = t.Text);
    END IF;
END //

-- The metadata, then the values of its dropdown.
CREATE PROCEDURE spGetCatalogMetadataByID(IN p_CatalogMetaDataID INT)
BEGIN
    SELECT CatalogMetadataID, MetadataName, CatalogDropdownID, MetadataType, Status
    FROM CatalogMetadata WHERE CatalogMetadataID = p_CatalogMetaDataID;
    SELECT v.CatalogDropDownValueID, v.Value, v.Text, v.Description
    FROM CatalogMetadata m JOIN CatalogDropdownValues v ON v.CatalogDropdownID = m.CatalogDropdownID
    WHERE m.CatalogMetadataID = p_CatalogMetaDataID
    ORDER BY v.CatalogDropDownValueID;
END //

-- IsAssociated 1: the metadata is in a catalog group.
CREATE PROCEDURE spGetPagedCatalogMetadataList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    SELECT * FROM (
        SELECT CatalogMetadataID, MetadataName, MetadataType, CatalogDropdownID, Status, CreatedOn,
               CreatedBy, UpdatedOn, COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy, IsAssociated,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE k END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN k END DESC, CatalogMetadataID) AS SrNo,
               COUNT(*) OVER () AS TotalRecords
        FROM (SELECT m.*,
                     EXISTS (SELECT 1 FROM CatalogGroups g
                             WHERE FIND_IN_SET(m.CatalogMetadataID, REPLACE(g.MetadataInGroup, ' ', '')) > 0) AS IsAssociated,
                     CASE LOWER(p_SortBy)
                     WHEN 'metadataname' THEN MetadataName WHEN 'metadatatype' THEN MetadataType
                     WHEN 'status' THEN LPAD(Status, 11, '0')
                     WHEN 'createdon' THEN DATE_FORMAT(CreatedOn, '%Y%m%d%H%i%s')
                     WHEN 'updatedon' THEN DATE_FORMAT(UpdatedOn, '%Y%m%d%H%i%s')
                     ELSE LPAD(CatalogMetadataID, 11, '0') END AS k
              FROM CatalogMetadata m) s
    ) t
    WHERE COALESCE(p_PageSize, 0) <= 0
       OR SrNo BETWEEN (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * p_PageSize + 1
                   AND GREATEST(COALESCE(p_PageIndex, 1), 1) * p_PageSize
    ORDER BY SrNo;
END //

CREATE PROCEDURE spGetCatalogDropdownValue(
    IN p_CatalogDropdownID INT, IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    SELECT * FROM (
        SELECT CatalogDropDownValueID, Value, Text, Description, DropDownName,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE k END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN k END DESC, CatalogDropDownValueID) AS SrNo,
               COUNT(*) OVER () AS TotalRecords
        FROM (SELECT v.*, d.DropDownName, CASE LOWER(p_SortBy)
                     WHEN 'text' THEN v.Text WHEN 'value' THEN v.Value WHEN 'description' THEN v.Description
                     ELSE LPAD(v.CatalogDropDownValueID, 11, '0') END AS k
              FROM CatalogDropdownValues v JOIN CatalogDropdowns d ON d.CatalogDropdownID = v.CatalogDropdownID
              WHERE v.CatalogDropdownID = p_CatalogDropdownID) s
    ) t
    WHERE COALESCE(p_PageSize, 0) <= 0
       OR SrNo BETWEEN (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * p_PageSize + 1
                   AND GREATEST(COALESCE(p_PageIndex, 1), 1) * p_PageSize
    ORDER BY SrNo;
END //

-- IsActive 1: the active catalog metadata; 0: the inactive.
CREATE PROCEDURE spGetCatalogMetadata(IN p_IsActive INT)
BEGIN
    SELECT CatalogMetadataID AS MetadataID, MetadataName, MetadataType, Status FROM CatalogMetadata
    WHERE Status = IF(COALESCE(p_IsActive, 1) = 1, 1, 0)
    ORDER BY MetadataName, CatalogMetadataID;
END //

CREATE PROCEDURE spGetAllCatalogDropdownValue(IN p_CatalogDropdownID INT)
BEGIN
    SELECT v.CatalogDropDownValueID, v.Value, v.Text, v.Description, d.DropDownName
    FROM CatalogDropdownValues v JOIN CatalogDropdowns d ON d.CatalogDropdownID = v.CatalogDropdownID
    WHERE v.CatalogDropdownID = p_CatalogDropdownID
    ORDER BY v.CatalogDropDownValueID;
END //

CREATE PROCEDURE spActiveInactiveCatalogMetadata(IN p_CatalogMetadataID INT, IN p_Status INT)
BEGIN
    UPDATE CatalogMetadata SET Status = p_Status, UpdatedOn = NOW() WHERE CatalogMetadataID = p_CatalogMetadataID;
END //

-- ---- catalog groups ----

-- The active groups, or those whose id is in the comma list @CatalogMetadataIds.
CREATE PROCEDURE spGetAllCatalogMetadataGroup(IN p_CatalogMetadataIds VARCHAR(4000))
BEGIN
    SELECT GroupID, GroupName, MetadataInGroup AS MetadataIdsInGroup FROM CatalogGroups
    WHERE (COALESCE(p_CatalogMetadataIds, '') = '' AND Status = 1)
       OR FIND_IN_SET(GroupID, REPLACE(p_CatalogMetadataIds, ' ', '')) > 0
    ORDER BY GroupName, GroupID;
END //

-- New (CatalogGroupID 0) or edit; gives the group's id back in CatalogGroupID. For every pair of
-- metadata in @MetadataAssociations, the group's associations of that pair become its checked rows.
CREATE PROCEDURE spSaveCatalogGroup(
    INOUT p_CatalogGroupID INT, IN p_GroupName VARCHAR(256), IN p_Description VARCHAR(1000),
    IN p_MetadataInGroup VARCHAR(1000), IN p_Status INT, IN p_UserID INT)
BEGIN
    IF COALESCE(p_CatalogGroupID, 0) = 0 THEN
        INSERT INTO CatalogGroups (GroupName, CreatedBy) VALUES (p_GroupName, p_UserID);
        SET p_CatalogGroupID = LAST_INSERT_ID();
    END IF;
    UPDATE CatalogGroups
    SET GroupName = p_GroupName, Description = p_Description, MetadataInGroup = p_MetadataInGroup,
        Status = p_Status, UpdatedBy = p_UserID, UpdatedOn = NOW()
    WHERE GroupID = p_CatalogGroupID;
    DELETE a FROM CatalogAssociations a
    WHERE a.GroupID = p_CatalogGroupID
      AND EXISTS (SELECT 1 FROM tvp_MetadataAssociations t
                  WHERE t.MetadataID1 = a.MetadataID1 AND t.MetadataID2 = a.MetadataID2);
    INSERT INTO CatalogAssociations (GroupID, MetadataID1, MetadataID2, MetadataValueID1, MetadataValueID2, ParentSequence)
    SELECT DISTINCT p_CatalogGroupID, MetadataID1, MetadataID2, MetadataValueID1, MetadataValueID2, ParentSequence
    FROM tvp_MetadataAssociations WHERE IsChecked = 1;
END //

CREATE PROCEDURE spGetCatalogMetadataGroupList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    SELECT * FROM (
        SELECT GroupID, GroupName, Description, Status, CreatedOn, CreatedBy, UpdatedOn,
               COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy,
               ROW_NUMBER() OVER (ORDER BY
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE k END,
                   CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN k END DESC, GroupID) AS SrNo,
               COUNT(*) OVER () AS TotalRecords
        FROM (SELECT g.*, CASE LOWER(p_SortBy)
                     WHEN 'groupname' THEN GroupName WHEN 'description' THEN Description
                     WHEN 'status' THEN LPAD(Status, 11, '0')
                     WHEN 'createdon' THEN DATE_FORMAT(CreatedOn, '%Y%m%d%H%i%s')
                     WHEN 'updatedon' THEN DATE_FORMAT(UpdatedOn, '%Y%m%d%H%i%s')
                     ELSE LPAD(GroupID, 11, '0') END AS k
              FROM CatalogGroups g) s
    ) t
    WHERE COALESCE(p_PageSize, 0) <= 0
       OR SrNo BETWEEN (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * p_PageSize + 1
                   AND GREATEST(COALESCE(p_PageIndex, 1), 1) * p_PageSize
    ORDER BY SrNo;
END //

-- The group with one row for each of its metadata, in sequence.
CREATE PROCEDURE spGetCatalogGroupById(IN p_CatalogGroupID INT)
BEGIN
    SELECT g.GroupID, g.GroupName, g.Description, g.Status, m.CatalogMetadataID, m.MetadataName,
           FIND_IN_SET(m.CatalogMetadataID, REPLACE(g.MetadataInGroup, ' ', '')) AS Sequence
    FROM CatalogGroups g
    JOIN CatalogMetadata m ON FIND_IN_SET(m.CatalogMetadataID, REPLACE(g.MetadataInGroup, ' ', '')) > 0
    WHERE g.GroupID = p_CatalogGroupID
    ORDER BY Sequence;
END //

-- The associations of a pair of metadata in a group, then HasCycle: 1 when the group's
-- associations lead from MetadataID2 back to MetadataID1.
CREATE PROCEDURE spGetMetadataAssociations(IN p_CatalogGroupID INT, IN p_MetadataID1 INT, IN p_MetadataID2 INT)
BEGIN
    SELECT MetadataID1, MetadataID2, MetadataValueID1, MetadataValueID2, ParentSequence
    FROM CatalogAssociations
    WHERE GroupID = p_CatalogGroupID AND MetadataID1 = p_MetadataID1 AND MetadataID2 = p_MetadataID2
    ORDER BY MetadataValueID1, MetadataValueID2;
    WITH RECURSIVE reach (MetadataID) AS (
        SELECT p_MetadataID2
        UNION
        SELECT a.MetadataID2 FROM CatalogAssociations a JOIN reach r ON a.MetadataID1 = r.MetadataID
        WHERE a.GroupID = p_CatalogGroupID)
    SELECT EXISTS (SELECT 1 FROM reach WHERE MetadataID = p_MetadataID1) AS HasCycle;
END //

CREATE PROCEDURE spActiveInactiveCatalogGroup(IN p_CatalogGroupID INT, IN p_Status INT)
BEGIN
    UPDATE CatalogGroups SET Status = p_Status, UpdatedOn = NOW() WHERE GroupID = p_CatalogGroupID;
END //

-- The metadata at position Sequence (from 1) of the group, then the values of its dropdown.
CREATE PROCEDURE GetGroupCatalogItems(IN p_GroupID INT, IN p_Sequence INT)
BEGIN
    SELECT g.GroupID, m.CatalogMetadataID, m.MetadataName, m.MetadataType, p_Sequence AS Sequence
    FROM CatalogGroups g
    JOIN CatalogMetadata m ON m.CatalogMetadataID = SUBSTRING_INDEX(SUBSTRING_INDEX(
             REPLACE(g.MetadataInGroup, ' ', ''), ',', p_Sequence), ',', -1)
    WHERE g.GroupID = p_GroupID AND p_Sequence BETWEEN 1
          AND 1 + LENGTH(g.MetadataInGroup) - LENGTH(REPLACE(g.MetadataInGroup, ',', ''));
    SELECT v.CatalogDropdownValueID, v.CatalogDropdownID, v.Text, v.Value, v.Description
    FROM CatalogGroups g
    JOIN CatalogMetadata m ON m.CatalogMetadataID = SUBSTRING_INDEX(SUBSTRING_INDEX(
             REPLACE(g.MetadataInGroup, ' ', ''), ',', p_Sequence), ',', -1)
    JOIN CatalogDropdownValues v ON v.CatalogDropdownID = m.CatalogDropdownID
    WHERE g.GroupID = p_GroupID AND p_Sequence BETWEEN 1
          AND 1 + LENGTH(g.MetadataInGroup) - LENGTH(REPLACE(g.MetadataInGroup, ',', ''))
    ORDER BY v.CatalogDropDownValueID;
END //

-- The metadata of a group's level, then its values; IsChecked 1 for a value that goes with the
-- value MetadataValueID chosen for MetadataID1 (the level above) under ParentSequence.
CREATE PROCEDURE GetCatalogItems(
    IN p_CatalogMetadataId INT, IN p_CatalogGroupID INT, IN p_MetadataID1 INT, IN p_MetadataValueID INT,
    IN p_ParentSequence VARCHAR(1000))
BEGIN
    SELECT g.GroupID, m.CatalogMetadataID AS MetadataID, m.MetadataName, m.MetadataType
    FROM CatalogGroups g JOIN CatalogMetadata m ON m.CatalogMetadataID = p_CatalogMetadataId
    WHERE g.GroupID = p_CatalogGroupID
      AND FIND_IN_SET(m.CatalogMetadataID, REPLACE(g.MetadataInGroup, ' ', '')) > 0;
    SELECT v.CatalogDropDownValueID AS DropdownValueID, v.CatalogDropdownID AS DropdownID, v.Text, v.Value,
           EXISTS (SELECT 1 FROM CatalogAssociations a
                   WHERE a.GroupID = p_CatalogGroupID AND a.MetadataID1 = p_MetadataID1
                     AND a.MetadataID2 = p_CatalogMetadataId AND a.MetadataValueID1 = p_MetadataValueID
                     AND a.MetadataValueID2 = v.CatalogDropDownValueID
                     AND COALESCE(a.ParentSequence, '') = COALESCE(p_ParentSequence, '')) AS IsChecked
    FROM CatalogMetadata m JOIN CatalogDropdownValues v ON v.CatalogDropdownID = m.CatalogDropdownID
    WHERE m.CatalogMetadataID = p_CatalogMetadataId
    ORDER BY v.CatalogDropDownValueID;
END //

-- ---- checks ----

-- IsExist 1 when a catalog group already has this metadata sequence.
CREATE PROCEDURE spCheckMetadataSequence(IN p_MetadataInGroup VARCHAR(1000))
BEGIN
    SELECT EXISTS (SELECT 1 FROM CatalogGroups
                   WHERE REPLACE(MetadataInGroup, ' ', '') = REPLACE(p_MetadataInGroup, ' ', '')) AS IsExist;
END //

-- IsExists 1 when another entity of the type (not EntityID) has the name. EntityType: 1 business
-- unit, 2 user group, 3 catalog metadata, 4 catalog group; another type gives no row.
CREATE PROCEDURE IsEntityNameExists(IN p_EntityID INT, IN p_EntityType INT, IN p_EntityName VARCHAR(256))
BEGIN
    SELECT CASE p_EntityType
        WHEN 1 THEN EXISTS (SELECT 1 FROM BusinessUnits WHERE BUName = p_EntityName AND BusinessUnitID <> COALESCE(p_EntityID, 0))
        WHEN 2 THEN EXISTS (SELECT 1 FROM UserGroups WHERE Name = p_EntityName AND UserGroupID <> COALESCE(p_EntityID, 0))
        WHEN 3 THEN EXISTS (SELECT 1 FROM CatalogMetadata WHERE MetadataName = p_EntityName AND CatalogMetadataID <> COALESCE(p_EntityID, 0))
        WHEN 4 THEN EXISTS (SELECT 1 FROM CatalogGroups WHERE GroupName = p_EntityName AND GroupID <> COALESCE(p_EntityID, 0))
        END AS IsExists
    FROM DUAL WHERE p_EntityType BETWEEN 1 AND 4;
END //

DELIMITER ;
