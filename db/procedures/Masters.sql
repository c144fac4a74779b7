-- Masters, part 1 (MasterAccess, AdminAccess, DepartmentAccess): languages, countries,
-- suppliers, document types with folders and metadata, metadata and dropdown values, departments.
-- A save with an ID above 0 edits that row, otherwise it adds one. ExecuteNonQuery gives the
-- rows that the call wrote (MariaDB, like SQL Server, adds up the counts of its statements): 1
-- for the item itself plus the links written with it, 0 for an unknown ID. A save that reads a
-- tvp_X table makes an empty one when the caller sent no X, and drops it at the end.
DELIMITER //

-- One page of a list: p_columns FROM p_from as t, numbered (SrNo) in the order of p_SortBy when
-- it is one of p_sortable (else the first of them) and p_SortOrder ('DESC' or ascending), with
-- the count before paging (TotalRecords). PageIndex counts from 1; a PageSize of 0 gives all.
CREATE PROCEDURE spMastersPage(IN p_columns TEXT, IN p_from TEXT, IN p_sortable TEXT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10), IN p_PageIndex INT, IN p_PageSize INT)
BEGIN
    DECLARE v_sort VARCHAR(100) DEFAULT TRIM(COALESCE(p_SortBy, ''));
    DECLARE v_first INT DEFAULT (GREATEST(COALESCE(p_PageIndex, 1), 1) - 1) * COALESCE(p_PageSize, 0);
    IF FIND_IN_SET(v_sort, p_sortable) = 0 THEN
        SET v_sort = SUBSTRING_INDEX(p_sortable, ',', 1);
    END IF;
    SET @masters_page = CONCAT(
        'SELECT * FROM (SELECT t.*, ROW_NUMBER() OVER (ORDER BY `', v_sort, '`',
        IF(UPPER(TRIM(COALESCE(p_SortOrder, ''))) = 'DESC', ' DESC', ''),
        ', `', SUBSTRING_INDEX(SUBSTRING_INDEX(p_sortable, ',', 2), ',', -1), '`) AS SrNo, ',
        'COUNT(*) OVER () AS TotalRecords FROM (SELECT ', p_columns, ' FROM ', p_from, ') t) p',
        IF(COALESCE(p_PageSize, 0) > 0,
           CONCAT(' WHERE SrNo > ', v_first, ' AND SrNo <= ', v_first + p_PageSize), ''),
        ' ORDER BY SrNo');
    PREPARE masters_page FROM @masters_page;
    EXECUTE masters_page;
    DEALLOCATE PREPARE masters_page;
END //

-- ---- languages ----

CREATE PROCEDURE spSaveLanguage(IN p_LanguageID INT, IN p_LanguageName VARCHAR(256),
    IN p_LanguageDescription VARCHAR(1000), IN p_UserID INT, IN p_Status INT)
BEGIN
    IF p_LanguageID > 0 THEN
        UPDATE Languages SET LanguageName = p_LanguageName, LanguageDescription = p_LanguageDescription,
               Status = p_Status, UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE LanguageID = p_LanguageID;
    ELSE
        INSERT INTO Languages (LanguageName, LanguageDescription, Status, CreatedBy, UpdatedBy, UpdatedOn)
        VALUES (p_LanguageName, p_LanguageDescription, p_Status, p_UserID, p_UserID, NOW());
    END IF;
END //

-- The C# reads the id and name as LangaugeID and LangaugeName.
CREATE PROCEDURE spGetLanguageList(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage('l.*, l.LanguageID AS LangaugeID, l.LanguageName AS LangaugeName', 'Languages l',
        'LanguageName,LanguageID,LangaugeName,LangaugeID,LanguageDescription,Status,CreatedOn,CreatedBy,UpdatedOn,UpdatedBy',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

CREATE PROCEDURE spGetLanguage(IN p_LanguageID INT)
BEGIN
    SELECT LanguageID AS LangaugeID, LanguageName AS LangaugeName, LanguageDescription, Status
    FROM Languages WHERE LanguageID = p_LanguageID;
END //

-- ---- countries ----

-- Saves the country and its department links (tvp_Departments: DepartmentID, Status); a link
-- already there takes the new status, links not sent stay as they are.
CREATE PROCEDURE spSaveCountry(IN p_CountryID INT, IN p_CountryName VARCHAR(256),
    IN p_CountryDescription VARCHAR(1000), IN p_UserID INT, IN p_Status INT)
BEGIN
    DECLARE v_id INT;
    CREATE TEMPORARY TABLE IF NOT EXISTS tvp_Departments LIKE tt_spSaveCountry_Departments;
    IF p_CountryID > 0 THEN
        SET v_id = (SELECT CountryID FROM Countries WHERE CountryID = p_CountryID);
        UPDATE Countries SET CountryName = p_CountryName, CountryDescription = p_CountryDescription,
               Status = p_Status, UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE CountryID = v_id;
    ELSE
        INSERT INTO Countries (CountryName, CountryDescription, Status, CreatedBy, UpdatedBy, UpdatedOn)
        VALUES (p_CountryName, p_CountryDescription, p_Status, p_UserID, p_UserID, NOW());
        SET v_id = LAST_INSERT_ID();
    END IF;
    INSERT INTO CountryDepartments (CountryID, DepartmentID, Status)
    SELECT v_id, DepartmentID, COALESCE(Status, 1) FROM tvp_Departments
    WHERE v_id IS NOT NULL AND DepartmentID IS NOT NULL
    ON DUPLICATE KEY UPDATE Status = VALUES(Status);
    DROP TEMPORARY TABLE IF EXISTS tvp_Departments;
END //

CREATE PROCEDURE spGetCountryList(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage('*', 'Countries',
        'CountryName,CountryID,CountryDescription,Status,CreatedOn,CreatedBy,UpdatedOn,UpdatedBy',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

CREATE PROCEDURE spGetCountry(IN p_CountryID INT)
BEGIN
    SELECT CountryID, CountryName, CountryDescription, Status FROM Countries WHERE CountryID = p_CountryID;
END //

-- The departments linked to the country, with the link's status; with NotIn = 1 the active
-- departments not linked to it.
CREATE PROCEDURE spGetDepartmentInCountry(IN p_CountryID INT, IN p_NotIn INT)
BEGIN
    IF p_NotIn = 1 THEN
        SELECT d.DepartmentID, d.DepartmentName, d.DepartmentDescription, d.Status,
               d.CreatedOn, d.CreatedBy, d.UpdatedOn, d.UpdatedBy
        FROM Departments d
        WHERE d.Status = 1 AND NOT EXISTS (SELECT 1 FROM CountryDepartments cd
                                           WHERE cd.CountryID = p_CountryID AND cd.DepartmentID = d.DepartmentID)
        ORDER BY d.DepartmentName, d.DepartmentID;
    ELSE
        SELECT d.DepartmentID, d.DepartmentName, d.DepartmentDescription, cd.Status,
               d.CreatedOn, d.CreatedBy, d.UpdatedOn, d.UpdatedBy
        FROM CountryDepartments cd JOIN Departments d ON d.DepartmentID = cd.DepartmentID
        WHERE cd.CountryID = p_CountryID
        ORDER BY d.DepartmentName, d.DepartmentID;
    END IF;
END //

-- The department of the ID and those of the comma-separated DepartmentIDs; all of them when
-- neither is given.
CREATE PROCEDURE spGetDepartment(IN p_DepartmentID INT, IN p_DepartmentIDs TEXT)
BEGIN
    DECLARE v_ids TEXT DEFAULT REPLACE(COALESCE(p_DepartmentIDs, ''), ' ', '');
    SELECT DepartmentID, DepartmentName, DepartmentDescription, Status, CreatedOn, CreatedBy, UpdatedOn, UpdatedBy
    FROM Departments
    WHERE DepartmentID = p_DepartmentID OR FIND_IN_SET(DepartmentID, v_ids) > 0
       OR (COALESCE(p_DepartmentID, 0) <= 0 AND v_ids = '')
    ORDER BY DepartmentID;
END //

-- ---- suppliers ----

CREATE PROCEDURE spSaveSupplier(IN p_SupplierID INT, IN p_SupplierName VARCHAR(256),
    IN p_Description VARCHAR(1000), IN p_Address VARCHAR(1000), IN p_EmailID VARCHAR(256),
    IN p_UserID INT, IN p_Status INT)
BEGIN
    IF p_SupplierID > 0 THEN
        UPDATE Suppliers SET SupplierName = p_SupplierName, Description = p_Description, Address = p_Address,
               EmailID = p_EmailID, Status = p_Status, UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE SupplierID = p_SupplierID;
    ELSE
        INSERT INTO Suppliers (SupplierName, Description, Address, EmailID, Status, CreatedBy, UpdatedBy, UpdatedOn)
        VALUES (p_SupplierName, p_Description, p_Address, p_EmailID, p_Status, p_UserID, p_UserID, NOW());
    END IF;
END //

CREATE PROCEDURE spGetSupplierList(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage('*', 'Suppliers',
        'SupplierName,SupplierID,Description,Address,EmailID,Status,CreatedOn,CreatedBy,UpdatedOn,UpdatedBy',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

CREATE PROCEDURE spGetSupplier(IN p_SupplierID INT)
BEGIN
    SELECT SupplierID, SupplierName, Description, Address, EmailID, Status FROM Suppliers WHERE SupplierID = p_SupplierID;
END //

-- ---- document types ----

-- Saves the document type with its folder tree (tvp_FoldersInDocumentType, the whole tree: a
-- folder is known by its UniqueFolderID, folders not sent are removed) and its metadata
-- (tvp_MetadataInDocumentType, the whole set). IAdminAccess adds a document type without the
-- tables: it then has no folders and no metadata.
CREATE PROCEDURE spSaveDocumentType(IN p_DocumentTypeID INT, IN p_DocumentTypeName VARCHAR(256),
    IN p_Description VARCHAR(1000), IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    DECLARE v_id INT;
    CREATE TEMPORARY TABLE IF NOT EXISTS tvp_FoldersInDocumentType LIKE tt_spSaveDocumentType_FoldersInDocumentType;
    CREATE TEMPORARY TABLE IF NOT EXISTS tvp_MetadataInDocumentType LIKE tt_spSaveDocumentType_MetadataInDocumentType;
    IF p_DocumentTypeID > 0 THEN
        SET v_id = (SELECT DocumentTypeID FROM DocumentTypes WHERE DocumentTypeID = p_DocumentTypeID);
        UPDATE DocumentTypes SET DocumentTypeName = p_DocumentTypeName, Description = p_Description,
               Status = p_Status, UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
        WHERE DocumentTypeID = v_id;
    ELSE
        INSERT INTO DocumentTypes (DocumentTypeName, Description, Status, CreatedBy, UpdatedBy, UpdatedOn)
        VALUES (p_DocumentTypeName, p_Description, p_Status, p_CreatedBy, p_CreatedBy, NOW());
        SET v_id = LAST_INSERT_ID();
    END IF;
    DELETE FROM DocumentTypeFolders
    WHERE DocumentTypeID = v_id
      AND NOT EXISTS (SELECT 1 FROM tvp_FoldersInDocumentType t WHERE t.UniqueFolderID = DocumentTypeFolders.UniqueFolderID);
    INSERT INTO DocumentTypeFolders (DocumentTypeID, UniqueFolderID, UniqueParentFolderID, FolderName)
    SELECT v_id, UniqueFolderID, UniqueParentFolderID, FolderName FROM tvp_FoldersInDocumentType
    WHERE v_id IS NOT NULL
    ON DUPLICATE KEY UPDATE UniqueParentFolderID = VALUES(UniqueParentFolderID), FolderName = VALUES(FolderName);
    DELETE FROM DocumentTypeMetadata
    WHERE DocumentTypeID = v_id
      AND NOT EXISTS (SELECT 1 FROM tvp_MetadataInDocumentType t WHERE t.MetadataID = DocumentTypeMetadata.MetadataID
                      AND COALESCE(t.IsCatalog, 0) = DocumentTypeMetadata.IsCatalog);
    INSERT INTO DocumentTypeMetadata (DocumentTypeID, MetadataID, IsRequired, IsCatalog)
    SELECT v_id, MetadataID, COALESCE(IsRequired, 0), COALESCE(IsCatalog, 0) FROM tvp_MetadataInDocumentType
    WHERE v_id IS NOT NULL AND MetadataID IS NOT NULL
    ON DUPLICATE KEY UPDATE IsRequired = VALUES(IsRequired);
    DROP TEMPORARY TABLE IF EXISTS tvp_FoldersInDocumentType, tvp_MetadataInDocumentType;
END //

CREATE PROCEDURE spUpdateDocumentType(IN p_DocumentTypeID INT, IN p_DocumentTypeName VARCHAR(256),
    IN p_Description VARCHAR(1000), IN p_Status INT, IN p_UpdatedBy INT)
BEGIN
    UPDATE DocumentTypes SET DocumentTypeName = p_DocumentTypeName, Description = p_Description,
           Status = p_Status, UpdatedBy = p_UpdatedBy, UpdatedOn = NOW()
    WHERE DocumentTypeID = p_DocumentTypeID;
END //

-- The document type of the ID, or all of them for an ID of 0 or less; Status as its name.
CREATE PROCEDURE spGetDocumentType(IN p_DocumentTypeID INT)
BEGIN
    SELECT DocumentTypeID, DocumentTypeName, Description,
           CASE Status WHEN 1 THEN 'Active' ELSE 'Inactive' END AS Status
    FROM DocumentTypes
    WHERE COALESCE(p_DocumentTypeID, 0) <= 0 OR DocumentTypeID = p_DocumentTypeID
    ORDER BY DocumentTypeName, DocumentTypeID;
END //

CREATE PROCEDURE spGetDocumentTypeList(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage('*', 'DocumentTypes',
        'DocumentTypeName,DocumentTypeID,Description,Status,CreatedOn,CreatedBy,UpdatedOn,UpdatedBy',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

CREATE PROCEDURE spGetDocumentTypeByID(IN p_DocumentTypeID INT)
BEGIN
    SELECT DocumentTypeID, DocumentTypeName, Description, Status, CreatedOn, CreatedBy, UpdatedOn, UpdatedBy
    FROM DocumentTypes WHERE DocumentTypeID = p_DocumentTypeID;
END //

-- With a Status (IMasterAccess) the document type takes it; without one (IAdminAccess) it is
-- deleted with its folders, its metadata and its department links.
CREATE PROCEDURE spDeleteDocumentType(IN p_DocumentTypeID INT, IN p_Status INT)
BEGIN
    IF p_Status IS NOT NULL THEN
        UPDATE DocumentTypes SET Status = p_Status, UpdatedOn = NOW() WHERE DocumentTypeID = p_DocumentTypeID;
    ELSE
        DELETE FROM DocumentTypeFolders WHERE DocumentTypeID = p_DocumentTypeID;
        DELETE FROM DocumentTypeMetadata WHERE DocumentTypeID = p_DocumentTypeID;
        DELETE FROM DepartmentDocumentTypes WHERE DocumentTypeID = p_DocumentTypeID;
        DELETE FROM DocumentTypes WHERE DocumentTypeID = p_DocumentTypeID;
    END IF;
END //

CREATE PROCEDURE spGetFoldersInDocType(IN p_DocumentTypeID INT)
BEGIN
    SELECT f.FolderID, p.FolderID AS ParentFolderID, f.UniqueFolderID, f.FolderName, f.UniqueParentFolderID
    FROM DocumentTypeFolders f
    LEFT JOIN DocumentTypeFolders p ON p.DocumentTypeID = f.DocumentTypeID AND p.UniqueFolderID = f.UniqueParentFolderID
    WHERE f.DocumentTypeID = p_DocumentTypeID
    ORDER BY f.FolderID;
END //

CREATE PROCEDURE spGetMaxUniqueFolderIDInDocType()
BEGIN
    SELECT COALESCE(MAX(UniqueFolderID), 0) AS UniqueFolderID FROM DocumentTypeFolders;
END //

-- ---- metadata ----

-- The metadata of the comma-separated IDs, in that order.
CREATE PROCEDURE spGetMetadataByIDs(IN p_MetadataIds TEXT)
BEGIN
    DECLARE v_ids TEXT DEFAULT REPLACE(COALESCE(p_MetadataIds, ''), ' ', '');
    SELECT MetadataID, MetadataName, MetadataType, Status FROM Metadata
    WHERE FIND_IN_SET(MetadataID, v_ids) > 0
    ORDER BY FIND_IN_SET(MetadataID, v_ids);
END //

-- The active metadata, or all of it with IsActive = 0.
CREATE PROCEDURE spGetMetadata(IN p_IsActive INT)
BEGIN
    SELECT MetadataID, MetadataName, MetadataType, Status FROM Metadata
    WHERE p_IsActive = 0 OR Status = 1
    ORDER BY MetadataName, MetadataID;
END //

-- The metadata fields of a document type (the catalog ones are catalog metadata, not here).
CREATE PROCEDURE spGetMetadataInDocType(IN p_DocumentTypeID INT)
BEGIN
    SELECT m.MetadataID, m.MetadataName, m.MetadataType, dm.IsRequired
    FROM DocumentTypeMetadata dm JOIN Metadata m ON m.MetadataID = dm.MetadataID
    WHERE dm.DocumentTypeID = p_DocumentTypeID AND dm.IsCatalog = 0
    ORDER BY m.MetadataName, m.MetadataID;
END //

-- Saves a metadata field and its dropdown values (tvp_DropdownValues, the whole set, a value
-- known by its Value). The values go under DropdownID: the one sent, else the field's own, else
-- (a field with values but no dropdown yet) a new one.
CREATE PROCEDURE spSaveMetadata(IN p_MetadataID INT, IN p_MetadataName VARCHAR(256),
    IN p_MetadataType VARCHAR(50), IN p_DropdownID INT, IN p_CreatedBy INT, IN p_Status INT)
BEGIN
    DECLARE v_id INT;
    DECLARE v_dropdown INT;
    CREATE TEMPORARY TABLE IF NOT EXISTS tvp_DropdownValues LIKE tt_spSaveMetadata_DropdownValues;
    IF p_MetadataID > 0 THEN
        SET v_id = (SELECT MetadataID FROM Metadata WHERE MetadataID = p_MetadataID);
        SET v_dropdown = (SELECT DropdownID FROM Metadata WHERE MetadataID = v_id);
    END IF;
    IF v_id IS NOT NULL OR NOT p_MetadataID > 0 THEN
        SET v_dropdown = COALESCE(NULLIF(p_DropdownID, 0), v_dropdown,
                                  IF(EXISTS (SELECT 1 FROM tvp_DropdownValues),
                                     (SELECT COALESCE(MAX(DropdownID), 0) + 1 FROM Metadata), NULL));
    END IF;
    IF p_MetadataID > 0 THEN
        UPDATE Metadata SET MetadataName = p_MetadataName, MetadataType = p_MetadataType, DropdownID = v_dropdown,
               Status = p_Status, UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
        WHERE MetadataID = v_id;
    ELSE
        INSERT INTO Metadata (MetadataName, MetadataType, DropdownID, Status, CreatedBy, UpdatedBy, UpdatedOn)
        VALUES (p_MetadataName, p_MetadataType, v_dropdown, p_Status, p_CreatedBy, p_CreatedBy, NOW());
    END IF;
    DELETE FROM MetadataDropdownValues
    WHERE DropdownID = v_dropdown
      AND NOT EXISTS (SELECT 1 FROM tvp_DropdownValues t WHERE t.`Value` <=> MetadataDropdownValues.`Value`);
    UPDATE MetadataDropdownValues d JOIN tvp_DropdownValues t ON t.`Value` <=> d.`Value`
    SET d.`Text` = t.`Text`, d.Description = t.Description
    WHERE d.DropdownID = v_dropdown;
    INSERT INTO MetadataDropdownValues (DropdownID, `Value`, `Text`, Description)
    SELECT v_dropdown, t.`Value`, t.`Text`, t.Description FROM tvp_DropdownValues t
    WHERE v_dropdown IS NOT NULL
      AND NOT EXISTS (SELECT 1 FROM MetadataDropdownValues d WHERE d.DropdownID = v_dropdown AND d.`Value` <=> t.`Value`);
    DROP TEMPORARY TABLE IF EXISTS tvp_DropdownValues;
END //

-- The metadata field, then its dropdown values.
CREATE PROCEDURE spGetMetadataByID(IN p_MetaDataID INT)
BEGIN
    SELECT MetadataID, MetadataName, DropdownID, MetadataType, Status FROM Metadata WHERE MetadataID = p_MetaDataID;
    SELECT v.DropDownValueID, v.`Value`, v.`Text`, v.Description
    FROM Metadata m JOIN MetadataDropdownValues v ON v.DropdownID = m.DropdownID
    WHERE m.MetadataID = p_MetaDataID
    ORDER BY v.DropDownValueID;
END //

CREATE PROCEDURE spGetPagedMetadataList(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage('*', 'Metadata',
        'MetadataName,MetadataID,MetadataType,DropdownID,Status,CreatedOn,CreatedBy,UpdatedOn,UpdatedBy',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

-- One page of the values of a dropdown, with the name of the metadata field that owns it.
CREATE PROCEDURE spGetDropdownValue(IN p_DropdownID INT, IN p_PageIndex INT, IN p_PageSize INT,
    IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage(
        'v.*, (SELECT m.MetadataName FROM Metadata m WHERE m.DropdownID = v.DropdownID ORDER BY m.MetadataID LIMIT 1) AS DropDownName',
        CONCAT('MetadataDropdownValues v WHERE v.DropdownID = ', COALESCE(p_DropdownID, 0)),
        'DropDownValueID,Value,Text,Description',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

-- ---- departments ----

CREATE PROCEDURE spGetDepartmentList(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage('*', 'Departments',
        'DepartmentName,DepartmentID,DepartmentDescription,Status,CreatedOn,CreatedBy,UpdatedOn,UpdatedBy',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

CREATE PROCEDURE spGetDepartmentByID(IN p_DepartmentID INT)
BEGIN
    SELECT DepartmentID, DepartmentName, DepartmentDescription, Status, CreatedOn, CreatedBy, UpdatedOn, UpdatedBy
    FROM Departments WHERE DepartmentID = p_DepartmentID;
END //

-- Saves the department and its document types (tvp_DocumentTypeIDS, the whole set).
CREATE PROCEDURE spSaveDepartment(IN p_DepartmentID INT, IN p_DepartmentName VARCHAR(256), IN p_Status INT,
    IN p_Description VARCHAR(1000), IN p_CreatedBy INT)
BEGIN
    DECLARE v_id INT;
    CREATE TEMPORARY TABLE IF NOT EXISTS tvp_DocumentTypeIDS LIKE tt_spSaveDepartment_DocumentTypeIDS;
    IF p_DepartmentID > 0 THEN
        SET v_id = (SELECT DepartmentID FROM Departments WHERE DepartmentID = p_DepartmentID);
        UPDATE Departments SET DepartmentName = p_DepartmentName, DepartmentDescription = p_Description,
               Status = p_Status, UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
        WHERE DepartmentID = v_id;
    ELSE
        INSERT INTO Departments (DepartmentName, DepartmentDescription, Status, CreatedBy, UpdatedBy, UpdatedOn)
        VALUES (p_DepartmentName, p_Description, p_Status, p_CreatedBy, p_CreatedBy, NOW());
        SET v_id = LAST_INSERT_ID();
    END IF;
    DELETE FROM DepartmentDocumentTypes
    WHERE DepartmentID = v_id
      AND NOT EXISTS (SELECT 1 FROM tvp_DocumentTypeIDS t WHERE t.DocumentTypeID = DepartmentDocumentTypes.DocumentTypeID);
    INSERT IGNORE INTO DepartmentDocumentTypes (DepartmentID, DocumentTypeID)
    SELECT v_id, DocumentTypeID FROM tvp_DocumentTypeIDS WHERE v_id IS NOT NULL AND DocumentTypeID IS NOT NULL;
    DROP TEMPORARY TABLE IF EXISTS tvp_DocumentTypeIDS;
END //

CREATE PROCEDURE spUpdateDepartment(IN p_DepartmentID INT, IN p_DepartmentName VARCHAR(256), IN p_Status INT,
    IN p_UpdatedBy INT)
BEGIN
    UPDATE Departments SET DepartmentName = p_DepartmentName, Status = p_Status,
           UpdatedBy = p_UpdatedBy, UpdatedOn = NOW()
    WHERE DepartmentID = p_DepartmentID;
END //

-- IMasterAccess.DeleteDepartment: the department takes the status sent.
CREATE PROCEDURE spDeleteDepartment(IN p_DepartmentID INT, IN p_Status INT)
BEGIN
    UPDATE Departments SET Status = p_Status, UpdatedOn = NOW() WHERE DepartmentID = p_DepartmentID;
END //

-- The document types of the department; with NotIn = 1 the active ones not in it.
CREATE PROCEDURE spGetDocTypeInDepartment(IN p_DepartmentID INT, IN p_NotIn INT)
BEGIN
    SELECT t.DocumentTypeID, t.DocumentTypeName, t.Description, t.Status,
           t.CreatedOn, t.CreatedBy, t.UpdatedOn, t.UpdatedBy
    FROM DocumentTypes t
    WHERE IF(p_NotIn = 1,
             t.Status = 1 AND NOT EXISTS (SELECT 1 FROM DepartmentDocumentTypes dd
                                          WHERE dd.DepartmentID = p_DepartmentID AND dd.DocumentTypeID = t.DocumentTypeID),
             EXISTS (SELECT 1 FROM DepartmentDocumentTypes dd
                     WHERE dd.DepartmentID = p_DepartmentID AND dd.DocumentTypeID = t.DocumentTypeID))
    ORDER BY t.DocumentTypeName, t.DocumentTypeID;
END //

-- IDepartmentAccess.CreateDepartment: OutResult is the new department's ID.
CREATE PROCEDURE USP_InsertDepartment(IN p_BusinessUnitID INT, IN p_DepartmentName VARCHAR(256),
    IN p_DepartmentDescription VARCHAR(1000), IN p_Status INT, IN p_CreatedBy INT, OUT p_OutResult INT)
BEGIN
    INSERT INTO Departments (BusinessUnitID, DepartmentName, DepartmentDescription, Status, CreatedBy, UpdatedBy, UpdatedOn)
    VALUES (p_BusinessUnitID, p_DepartmentName, p_DepartmentDescription, COALESCE(p_Status, 1), p_CreatedBy, p_CreatedBy, NOW());
    SET p_OutResult = LAST_INSERT_ID();
END //

-- IDepartmentAccess.DeleteDepartment: deletes the department and its links; OutResult is the
-- number of departments deleted (0 for an unknown ID).
CREATE PROCEDURE USP_DeleteDepartment(IN p_DepartmentID INT, OUT p_OutResult INT)
BEGIN
    DELETE FROM Departments WHERE DepartmentID = p_DepartmentID;
    SET p_OutResult = ROW_COUNT();
    DELETE FROM DepartmentDocumentTypes WHERE DepartmentID = p_DepartmentID;
    DELETE FROM CountryDepartments WHERE DepartmentID = p_DepartmentID;
END //

DELIMITER ;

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
    CALL spMastersPage(
        'BusinessUnitID, BUName, Description, Status, CreatedOn, CreatedBy, UpdatedOn, COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy',
        'BusinessUnits', 'BusinessUnitID,BusinessUnitID,BUName,Description,Status,CreatedOn,UpdatedOn',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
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
    CALL spMastersPage(
        'UserGroupID, Name, Description, Status, CreatedOn, CreatedBy, UpdatedOn, COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy',
        CONCAT('UserGroups WHERE ', IF(COALESCE(p_IsActive, 0) = 0, 'TRUE', 'Status = 1'),
               IF(p_SearchBy IS NULL, '',
                  CONCAT(' AND CONCAT_WS('' '', Name, Description) LIKE ', QUOTE(CONCAT('%', p_SearchBy, '%'))))),
        'UserGroupID,UserGroupID,Name,Description,Status,CreatedOn,UpdatedOn',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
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
    CALL spMastersPage(
        'CatalogMetadataID, MetadataName, MetadataType, CatalogDropdownID, Status, CreatedOn, CreatedBy, UpdatedOn, COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy, EXISTS (SELECT 1 FROM CatalogGroups g WHERE FIND_IN_SET(m.CatalogMetadataID, REPLACE(g.MetadataInGroup, '' '', '''')) > 0) AS IsAssociated',
        'CatalogMetadata m', 'CatalogMetadataID,CatalogMetadataID,MetadataName,MetadataType,Status,CreatedOn,UpdatedOn',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

CREATE PROCEDURE spGetCatalogDropdownValue(
    IN p_CatalogDropdownID INT, IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage('v.CatalogDropDownValueID, v.Value, v.Text, v.Description, d.DropDownName',
        CONCAT('CatalogDropdownValues v JOIN CatalogDropdowns d ON d.CatalogDropdownID = v.CatalogDropdownID WHERE v.CatalogDropdownID = ',
               COALESCE(p_CatalogDropdownID, 0)),
        'CatalogDropDownValueID,CatalogDropDownValueID,Text,Value,Description',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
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

-- New (CatalogGroupID 0) or edit; gives the group's id back in CatalogGroupID (0 for an unknown
-- id, which writes nothing). For every pair of metadata in @MetadataAssociations, the group's
-- associations of that pair become its checked rows.
CREATE PROCEDURE spSaveCatalogGroup(
    INOUT p_CatalogGroupID INT, IN p_GroupName VARCHAR(256), IN p_Description VARCHAR(1000),
    IN p_MetadataInGroup VARCHAR(1000), IN p_Status INT, IN p_UserID INT)
BEGIN
    IF COALESCE(p_CatalogGroupID, 0) = 0 THEN
        INSERT INTO CatalogGroups (GroupName, CreatedBy) VALUES (p_GroupName, p_UserID);
        SET p_CatalogGroupID = LAST_INSERT_ID();
    ELSEIF NOT EXISTS (SELECT 1 FROM CatalogGroups WHERE GroupID = p_CatalogGroupID) THEN
        SET p_CatalogGroupID = 0;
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
    FROM tvp_MetadataAssociations WHERE IsChecked = 1 AND p_CatalogGroupID > 0;
END //

CREATE PROCEDURE spGetCatalogMetadataGroupList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    CALL spMastersPage(
        'GroupID, GroupName, Description, Status, CreatedOn, CreatedBy, UpdatedOn, COALESCE(UpdatedBy, CreatedBy) AS UpdatedBy',
        'CatalogGroups', 'GroupID,GroupID,GroupName,Description,Status,CreatedOn,UpdatedOn',
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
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
