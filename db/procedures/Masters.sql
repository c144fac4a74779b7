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
