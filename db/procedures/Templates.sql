-- Template procedures (TemplateAccess, and the template jobs of MasterAccess).
-- Status 1 is active. Lists take a 1-based PageIndex (below 1 counts as 1; a PageSize of 0 or
-- less gives every row), SortBy a column of the list, SortOrder "1" or "desc" for descending,
-- and SearchBy a part of the template name. A save or assign returns what MariaDB (like SQL
-- Server without NOCOUNT) counts for the whole call: every row it creates, updates or removes
-- (the template or master row, child rows, links); 0 for an unknown id, which writes nothing.
DELIMITER //

-- One page of a template list (spMastersPage): p_id (the id column, named as the list gives it),
-- TemplateName, Description, Status, CreatedOn, CreatedBy, UpdatedOn, UpdatedBy FROM p_from (a
-- table and its WHERE), narrowed to the names holding p_SearchBy; sorted by p_SortBy when it is one
-- of the columns below (then p_SortOrder "1" or "desc" sorts downwards), always then by the id.
CREATE PROCEDURE spTemplatesPage(IN p_id VARCHAR(64), IN p_from TEXT, IN p_SearchBy VARCHAR(256),
    IN p_SortBy VARCHAR(50), IN p_SortOrder VARCHAR(10), IN p_PageIndex INT, IN p_PageSize INT)
BEGIN
    DECLARE v_by VARCHAR(50) DEFAULT
        IF(p_SortBy IN ('TemplateName', 'Description', 'Status', 'CreatedOn', 'UpdatedOn'), p_SortBy, NULL);
    CALL spMastersPage(CONCAT(p_id, ', TemplateName, Description, Status, CreatedOn, CreatedBy, UpdatedOn, UpdatedBy'),
        CONCAT(p_from, IF(COALESCE(p_SearchBy, '') = '', '',
                          CONCAT(' AND TemplateName LIKE ', QUOTE(CONCAT('%', p_SearchBy, '%'))))),
        CONCAT(p_id, ',', p_id, ',TemplateName,Description,Status,CreatedOn,UpdatedOn'),
        v_by, IF(v_by IS NOT NULL AND COALESCE(p_SortOrder IN ('1', 'desc'), 0), 'DESC', ''), p_PageIndex, p_PageSize);
END //

-- ---- right templates ----

CREATE PROCEDURE spSaveRightTemplate(
    IN p_RightsTemplateID INT, IN p_TemplateName VARCHAR(256), IN p_Description VARCHAR(1000),
    IN p_Status INT, IN p_UserID INT)
BEGIN
    DECLARE v_id INT DEFAULT p_RightsTemplateID;
    IF COALESCE(v_id, 0) = 0 THEN
        INSERT INTO RightTemplates (TemplateName, Description, Status, CreatedBy, UpdatedBy)
        VALUES (p_TemplateName, p_Description, COALESCE(p_Status, 1), p_UserID, p_UserID);
        SET v_id = LAST_INSERT_ID();
    ELSE
        UPDATE RightTemplates
        SET TemplateName = p_TemplateName, Description = p_Description, Status = COALESCE(p_Status, 1),
            UpdatedBy = p_UserID, UpdatedOn = NOW()
        WHERE RightsTemplateID = v_id;
    END IF;
    IF EXISTS (SELECT 1 FROM RightTemplates WHERE RightsTemplateID = v_id) THEN
        DELETE FROM RightTemplateRights WHERE RightsTemplateID = v_id;
        INSERT INTO RightTemplateRights (RightsTemplateID, RightsID, BUID, CountryID, DepartmentID,
                                         DocumentTypeID, FolderID, IsRead, IsWrite)
        SELECT v_id, NULLIF(RightsID, 0), NULLIF(BUID, 0), NULLIF(CountryId, 0), NULLIF(DepartmentId, 0),
               NULLIF(DocumentTypeId, 0), NULLIF(FolderID, 0), COALESCE(IsRead, 0), COALESCE(IsWrite, 0)
        FROM tvp_RightsTemplate;
    END IF;
END //

CREATE PROCEDURE spGetRightTemplateList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(50), IN p_SortOrder VARCHAR(10),
    IN p_IsActive INT, IN p_SearchBy VARCHAR(256))
BEGIN
    CALL spTemplatesPage('RightsTemplateId', CONCAT('RightTemplates WHERE ', IF(COALESCE(p_IsActive, 0) = 0, 'TRUE', 'Status = 1')), p_SearchBy,
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

CREATE PROCEDURE spGetRightTemplate(IN p_RightTemplateID INT)
BEGIN
    SELECT RightsTemplateID, TemplateName, Description, Status
    FROM RightTemplates WHERE RightsTemplateID = p_RightTemplateID;
END //

CREATE PROCEDURE spGetRightsInRightTemplate(IN p_RightTemplateID INT)
BEGIN
    SELECT RightsTemplateID AS RightTemplateId, RightsID, BUID, CountryID, DepartmentID,
           DocumentTypeID, FolderID, IsRead, IsWrite, Status
    FROM RightTemplateRights WHERE RightsTemplateID = p_RightTemplateID
    ORDER BY BUID, CountryID, DepartmentID, DocumentTypeID, FolderID;
END //

-- ---- document-type templates ----

CREATE PROCEDURE spSaveDocTypeTemplate(
    IN p_DocumentTypeTemplateID INT, IN p_TemplateName VARCHAR(256), IN p_Description VARCHAR(1000),
    IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    DECLARE v_id INT DEFAULT p_DocumentTypeTemplateID;
    IF COALESCE(v_id, 0) = 0 THEN
        INSERT INTO DocTypeTemplates (TemplateName, Description, Status, CreatedBy, UpdatedBy)
        VALUES (p_TemplateName, p_Description, COALESCE(p_Status, 1), p_CreatedBy, p_CreatedBy);
        SET v_id = LAST_INSERT_ID();
    ELSE
        UPDATE DocTypeTemplates
        SET TemplateName = p_TemplateName, Description = p_Description, Status = COALESCE(p_Status, 1),
            UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
        WHERE DocumentTypeTemplateID = v_id;
    END IF;
    IF EXISTS (SELECT 1 FROM DocTypeTemplates WHERE DocumentTypeTemplateID = v_id) THEN
        DELETE FROM DocTypeTemplateFolders WHERE DocumentTypeTemplateID = v_id;
        INSERT INTO DocTypeTemplateFolders (DocumentTypeTemplateID, UniqueFolderID, UniqueParentFolderID, FolderName)
        SELECT v_id, UniqueFolderID, NULLIF(UniqueParentFolderID, 0), FolderName
        FROM tvp_FoldersInDocumentTypeTemplate;
        DELETE FROM DocTypeTemplateMetadata WHERE DocumentTypeTemplateID = v_id;
        INSERT INTO DocTypeTemplateMetadata (DocumentTypeTemplateID, MetadataID, IsRequired, IsCatalog)
        SELECT v_id, MetadataID, COALESCE(IsRequired, 0), COALESCE(IsCatalog, 0)
        FROM tvp_MetadataInDocumentTypeTemplate;
    END IF;
END //

CREATE PROCEDURE spActiveInactiveDocumentTypeTemplate(
    IN p_DocumentTypeTemplateID INT, IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    UPDATE DocTypeTemplates SET Status = p_Status, UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
    WHERE DocumentTypeTemplateID = p_DocumentTypeTemplateID;
END //

CREATE PROCEDURE spGetDocumentTypeTemplateList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(50), IN p_SortOrder VARCHAR(10),
    IN p_SearchBy VARCHAR(256), IN p_IsActive INT)
BEGIN
    CALL spTemplatesPage('DocumentTypeTemplateID', CONCAT('DocTypeTemplates WHERE ', IF(COALESCE(p_IsActive, 0) = 0, 'TRUE', 'Status = 1')), p_SearchBy,
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

-- One template by id, or with id -1 every active template (GetAllActiveDocTypeTemplates).
CREATE PROCEDURE spGetDocTypeTemplate(IN p_DocumentTypeTemplateID INT)
BEGIN
    SELECT DocumentTypeTemplateID, TemplateName, Description, Status
    FROM DocTypeTemplates
    WHERE (p_DocumentTypeTemplateID = -1 AND Status = 1) OR DocumentTypeTemplateID = p_DocumentTypeTemplateID
    ORDER BY TemplateName, DocumentTypeTemplateID;
END //

-- The metadata fields of the template (the catalog ones are catalog metadata, not here).
CREATE PROCEDURE spGetMetadataInDocTypeTemplate(IN p_DocumentTypeTemplateID INT)
BEGIN
    SELECT m.MetadataID, m.MetadataName, m.MetadataType, t.IsRequired, t.IsCatalog
    FROM DocTypeTemplateMetadata t JOIN Metadata m ON m.MetadataID = t.MetadataID
    WHERE t.DocumentTypeTemplateID = p_DocumentTypeTemplateID AND t.IsCatalog = 0
    ORDER BY m.MetadataName, m.MetadataID;
END //

CREATE PROCEDURE spGetFoldersInDocTypeTemplate(IN p_DocumentTypeTemplateID INT)
BEGIN
    SELECT UniqueFolderID, FolderName, UniqueParentFolderID
    FROM DocTypeTemplateFolders WHERE DocumentTypeTemplateID = p_DocumentTypeTemplateID
    ORDER BY UniqueFolderID;
END //

-- Creates the document type (DocumentTypeID 0) or updates the given one with the details sent,
-- then adds the template's metadata it lacks and a copy of the template's folder tree under new
-- UniqueFolderIDs (above the highest one of any document type), linking each copied folder to its
-- parent's FolderID. An unknown template or document type writes nothing.
CREATE PROCEDURE spAssignDocumentTypeTemplate(
    IN p_DocumentTypeID INT, IN p_DocumentTypeTemplateID INT, IN p_DocumentTypeName VARCHAR(256),
    IN p_Description VARCHAR(1000), IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    DECLARE v_id INT DEFAULT p_DocumentTypeID;
    DECLARE v_base INT;
    IF EXISTS (SELECT 1 FROM DocTypeTemplates WHERE DocumentTypeTemplateID = p_DocumentTypeTemplateID) THEN
        IF COALESCE(v_id, 0) = 0 THEN
            INSERT INTO DocumentTypes (DocumentTypeName, Description, Status, CreatedBy, UpdatedBy, UpdatedOn)
            VALUES (p_DocumentTypeName, p_Description, COALESCE(p_Status, 1), p_CreatedBy, p_CreatedBy, NOW());
            SET v_id = LAST_INSERT_ID();
        ELSE
            UPDATE DocumentTypes
            SET DocumentTypeName = COALESCE(p_DocumentTypeName, DocumentTypeName),
                Description = COALESCE(p_Description, Description), Status = COALESCE(p_Status, Status),
                UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
            WHERE DocumentTypeID = v_id;
        END IF;
        IF EXISTS (SELECT 1 FROM DocumentTypes WHERE DocumentTypeID = v_id) THEN
            INSERT INTO DocumentTypeMetadata (DocumentTypeID, MetadataID, IsRequired, IsCatalog)
            SELECT v_id, t.MetadataID, t.IsRequired, t.IsCatalog
            FROM DocTypeTemplateMetadata t
            WHERE t.DocumentTypeTemplateID = p_DocumentTypeTemplateID
              AND NOT EXISTS (SELECT 1 FROM DocumentTypeMetadata d
                              WHERE d.DocumentTypeID = v_id AND d.MetadataID = t.MetadataID
                                AND d.IsCatalog = t.IsCatalog);
            SET v_base = (SELECT COALESCE(MAX(UniqueFolderID), 0) FROM DocumentTypeFolders);
            INSERT INTO DocumentTypeFolders (DocumentTypeID, UniqueFolderID, UniqueParentFolderID, FolderName)
            SELECT v_id, v_base + UniqueFolderID, v_base + UniqueParentFolderID, FolderName
            FROM DocTypeTemplateFolders WHERE DocumentTypeTemplateID = p_DocumentTypeTemplateID;
        END IF;
    END IF;
END //

-- ---- department templates ----

CREATE PROCEDURE spSaveDepartmentTemplate(
    IN p_DepartmentTemplateID INT, IN p_TemplateName VARCHAR(256), IN p_Description VARCHAR(1000),
    IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    DECLARE v_id INT DEFAULT p_DepartmentTemplateID;
    IF COALESCE(v_id, 0) = 0 THEN
        INSERT INTO DepartmentTemplates (TemplateName, Description, Status, CreatedBy, UpdatedBy)
        VALUES (p_TemplateName, p_Description, COALESCE(p_Status, 1), p_CreatedBy, p_CreatedBy);
        SET v_id = LAST_INSERT_ID();
    ELSE
        UPDATE DepartmentTemplates
        SET TemplateName = p_TemplateName, Description = p_Description, Status = COALESCE(p_Status, 1),
            UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
        WHERE DepartmentTemplateID = v_id;
    END IF;
    IF EXISTS (SELECT 1 FROM DepartmentTemplates WHERE DepartmentTemplateID = v_id) THEN
        DELETE FROM DepartmentTemplateDocumentTypes WHERE DepartmentTemplateID = v_id;
        INSERT INTO DepartmentTemplateDocumentTypes (DepartmentTemplateID, DocumentTypeID)
        SELECT v_id, DocumentTypeID FROM tvp_DocumentTypeIDS;
    END IF;
END //

CREATE PROCEDURE spGetDepartmentTemplateList(
    IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(50), IN p_SortOrder VARCHAR(10),
    IN p_SearchBy VARCHAR(256))
BEGIN
    CALL spTemplatesPage('DepartmentTemplateId', 'DepartmentTemplates WHERE TRUE', p_SearchBy,
        p_SortBy, p_SortOrder, p_PageIndex, p_PageSize);
END //

-- One template by id, or with id -1 every active template (GetAllActiveDepartmentTemplates).
CREATE PROCEDURE spGetDepartmentTemplate(IN p_DepartmentTemplateID INT)
BEGIN
    SELECT DepartmentTemplateID, TemplateName, Description, Status
    FROM DepartmentTemplates
    WHERE (p_DepartmentTemplateID = -1 AND Status = 1) OR DepartmentTemplateID = p_DepartmentTemplateID
    ORDER BY TemplateName, DepartmentTemplateID;
END //

-- NotIn 0: the template's document types; NotIn 1: the active document types it lacks.
CREATE PROCEDURE spGetDocTypeInDepartmentTemplate(IN p_DepartmentTemplateID INT, IN p_NotIn INT)
BEGIN
    SELECT d.DocumentTypeID, d.DocumentTypeName
    FROM DocumentTypes d
    WHERE IF(EXISTS (SELECT 1 FROM DepartmentTemplateDocumentTypes t
                     WHERE t.DepartmentTemplateID = p_DepartmentTemplateID AND t.DocumentTypeID = d.DocumentTypeID),
             COALESCE(p_NotIn, 0) = 0, COALESCE(p_NotIn, 0) = 1 AND d.Status = 1)
    ORDER BY d.DocumentTypeName, d.DocumentTypeID;
END //

CREATE PROCEDURE spActiveInactiveDepartmentTemplate(
    IN p_DepartmentTemplateID INT, IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    UPDATE DepartmentTemplates SET Status = p_Status, UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
    WHERE DepartmentTemplateID = p_DepartmentTemplateID;
END //

-- Creates the department (DepartmentID 0) or updates the given one with the details sent, then
-- adds the template's document types it lacks. An unknown template or department writes nothing.
CREATE PROCEDURE spAssignDepartmentTemplate(
    IN p_DepartmentID INT, IN p_DepartmentTemplateID INT, IN p_DepartmentName VARCHAR(256),
    IN p_Description VARCHAR(1000), IN p_Status INT, IN p_CreatedBy INT)
BEGIN
    DECLARE v_id INT DEFAULT p_DepartmentID;
    IF EXISTS (SELECT 1 FROM DepartmentTemplates WHERE DepartmentTemplateID = p_DepartmentTemplateID) THEN
        IF COALESCE(v_id, 0) = 0 THEN
            INSERT INTO Departments (DepartmentName, DepartmentDescription, Status, CreatedBy, UpdatedBy, UpdatedOn)
            VALUES (p_DepartmentName, p_Description, COALESCE(p_Status, 1), p_CreatedBy, p_CreatedBy, NOW());
            SET v_id = LAST_INSERT_ID();
        ELSE
            UPDATE Departments
            SET DepartmentName = COALESCE(p_DepartmentName, DepartmentName),
                DepartmentDescription = COALESCE(p_Description, DepartmentDescription),
                Status = COALESCE(p_Status, Status), UpdatedBy = p_CreatedBy, UpdatedOn = NOW()
            WHERE DepartmentID = v_id;
        END IF;
        INSERT INTO DepartmentDocumentTypes (DepartmentID, DocumentTypeID)
        SELECT DISTINCT v_id, t.DocumentTypeID FROM DepartmentTemplateDocumentTypes t
        WHERE t.DepartmentTemplateID = p_DepartmentTemplateID
          AND EXISTS (SELECT 1 FROM Departments WHERE DepartmentID = v_id)
          AND NOT EXISTS (SELECT 1 FROM DepartmentDocumentTypes d
                          WHERE d.DepartmentID = v_id AND d.DocumentTypeID = t.DocumentTypeID);
    END IF;
END //

DELIMITER ;
