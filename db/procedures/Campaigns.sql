-- Campaigns (IDocumentAccess, documents part 3): save and edit a campaign with its assets,
-- metadata and access rights; its details, metadata and asset lists. Asset rows come from the
-- view AssetRows (Documents.sql, part 3).
DELIMITER //

-- Stores the parts of campaign p_CampaignID that a save sends: its assets (p_AssetList, document
-- ids joined by commas), and the metadata and access rights in tvp_Metadata and tvp_AccessRights.
CREATE PROCEDURE spSaveCampaignParts(IN p_CampaignID INT, IN p_AssetList VARCHAR(8000))
BEGIN
    DELETE FROM CampaignAssets WHERE CampaignID = p_CampaignID;
    INSERT INTO CampaignAssets (CampaignID, DocumentID)
    SELECT DISTINCT p_CampaignID, a.DocumentID FROM AssetRows a
    WHERE FIND_IN_SET(a.DocumentID, REPLACE(IFNULL(p_AssetList, ''), ' ', '')) > 0;

    DELETE FROM CampaignMetadata WHERE CampaignID = p_CampaignID;
    INSERT INTO CampaignMetadata (CampaignID, MetadataID, MetadataValue, MetadataValueID)
    SELECT p_CampaignID, MetadataID, MetadataValues, MetadataValueID FROM tvp_Metadata;

    DELETE FROM CampaignAccessRights WHERE CampaignID = p_CampaignID;
    INSERT INTO CampaignAccessRights (CampaignID, UserGroupID, IsRead, IsWrite, IsDownload, IsComment)
    SELECT p_CampaignID, UserGroupID, IFNULL(IsRead, 0), IFNULL(IsWrite, 0), IFNULL(IsDownload, 0), IFNULL(IsComment, 0)
    FROM tvp_AccessRights;
END //

-- A new campaign (or, with p_ID of an existing one, that campaign saved again); p_Result is its id.
-- ActionType 'Draft' keeps it a draft (status 1); any other action publishes it (status 2).
CREATE PROCEDURE spSaveCampaignInfo(
    IN p_ActionType VARCHAR(50), IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
    IN p_DocumentTypeID INT, IN p_CampaignName VARCHAR(500), IN p_UserID INT,
    IN p_CampaignDescription TEXT, IN p_ID INT, IN p_HeroImage VARCHAR(500), IN p_CalloutImage VARCHAR(500),
    IN p_AssetList VARCHAR(8000), IN p_ExpirationOn VARCHAR(50), OUT p_Result BIGINT,
    IN p_AutoPublishdate DATETIME)
BEGIN
    DECLARE v_status INT DEFAULT IF(LOWER(IFNULL(p_ActionType, '')) = 'draft', 1, 2);
    IF EXISTS (SELECT 1 FROM Campaigns WHERE CampaignID = p_ID) THEN
        SET p_Result = p_ID;
        CALL spSaveCampaignInfoOnEdit(p_ActionType, p_BusinessUnitID, p_CountryID, p_DepartmentID,
            p_DocumentTypeID, p_CampaignName, p_UserID, p_CampaignDescription, p_ID, p_HeroImage,
            p_CalloutImage, p_AssetList, p_ExpirationOn, p_AutoPublishdate);
    ELSE
        INSERT INTO Campaigns (CampaignName, CampaignDescription, UniqueCampaignName, BUID, CountryID,
            DepartmentID, DocumentTypeID, HeroImage, CalloutImage, ExpirationOn, AutoPublishdate,
            CampaignStatusID, PublishedBy, PublishedDate, CreatedBy, UpdatedBy, UpdatedOn)
        VALUES (p_CampaignName, p_CampaignDescription, REPLACE(UUID(), '-', ''), p_BusinessUnitID, p_CountryID,
            p_DepartmentID, p_DocumentTypeID, p_HeroImage, p_CalloutImage, NULLIF(p_ExpirationOn, ''),
            p_AutoPublishdate, v_status, IF(v_status = 2, p_UserID, NULL), IF(v_status = 2, NOW(), NULL),
            p_UserID, p_UserID, NOW());
        SET p_Result = LAST_INSERT_ID();
        UPDATE Campaigns SET CampaignNo = CONCAT('CMP', LPAD(p_Result, 6, '0')) WHERE CampaignID = p_Result;
        CALL spSaveCampaignParts(p_Result, p_AssetList);
    END IF;
END //

-- Edit of campaign p_ID: its fields, assets, metadata and access rights are replaced.
CREATE PROCEDURE spSaveCampaignInfoOnEdit(
    IN p_ActionType VARCHAR(50), IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
    IN p_DocumentTypeID INT, IN p_CampaignName VARCHAR(500), IN p_UserID INT,
    IN p_CampaignDescription TEXT, IN p_ID INT, IN p_HeroImage VARCHAR(500), IN p_CalloutImage VARCHAR(500),
    IN p_AssetList VARCHAR(8000), IN p_ExpirationOn VARCHAR(50), IN p_AutoPublishdate DATETIME)
BEGIN
    DECLARE v_status INT DEFAULT IF(LOWER(IFNULL(p_ActionType, '')) = 'draft', 1, 2);
    UPDATE Campaigns
    SET CampaignName = p_CampaignName, CampaignDescription = p_CampaignDescription, BUID = p_BusinessUnitID,
        CountryID = p_CountryID, DepartmentID = p_DepartmentID, DocumentTypeID = p_DocumentTypeID,
        HeroImage = p_HeroImage, CalloutImage = p_CalloutImage, ExpirationOn = NULLIF(p_ExpirationOn, ''),
        AutoPublishdate = p_AutoPublishdate,
        PublishedBy = IF(v_status = 2 AND CampaignStatusID <> 2, p_UserID, PublishedBy),
        PublishedDate = IF(v_status = 2 AND CampaignStatusID <> 2, NOW(), PublishedDate),
        CampaignStatusID = v_status, UpdatedBy = p_UserID, UpdatedOn = NOW()
    WHERE CampaignID = p_ID;
    IF ROW_COUNT() > 0 OR EXISTS (SELECT 1 FROM Campaigns WHERE CampaignID = p_ID) THEN
        CALL spSaveCampaignParts(p_ID, p_AssetList);
    END IF;
END //

-- The choices of a new campaign: business units, the countries of the business unit, the
-- departments of that country, the document types of the department, the path of names down to
-- the document type (and folder, when given) and the user groups that rights can be given to.
CREATE PROCEDURE spGetCampaignBasicDetails(IN p_BusinessUnitID INT, IN p_CountryID INT, IN p_DepartmentID INT,
    IN p_DocumentTypeID INT, IN p_FolderID BIGINT, IN p_UserID INT)
BEGIN
    SELECT BusinessUnitID, BUName FROM BusinessUnits ORDER BY BUName;
    SELECT c.CountryID, c.CountryName FROM BusinessUnitCountries bc
    JOIN Countries c ON c.CountryID = bc.CountryID
    WHERE bc.BusinessUnitID = p_BusinessUnitID ORDER BY c.CountryName;
    SELECT d.DepartmentID, d.DepartmentName FROM CountryDepartments cd
    JOIN Departments d ON d.DepartmentID = cd.DepartmentID
    WHERE cd.CountryID = p_CountryID AND (d.BusinessUnitID IS NULL OR d.BusinessUnitID = p_BusinessUnitID)
    ORDER BY d.DepartmentName;
    SELECT t.DocumentTypeID, t.DocumentTypeName FROM DepartmentDocumentTypes dt
    JOIN DocumentTypes t ON t.DocumentTypeID = dt.DocumentTypeID
    WHERE dt.DepartmentID = p_DepartmentID ORDER BY t.DocumentTypeName;
    SELECT CONCAT_WS('/', b.BUName, c.CountryName, d.DepartmentName, t.DocumentTypeName, fnFolderPath(p_FolderID, 1)) AS FolderNamePath
    FROM BusinessUnits b, Countries c, Departments d, DocumentTypes t
    WHERE b.BusinessUnitID = p_BusinessUnitID AND c.CountryID = p_CountryID
      AND d.DepartmentID = p_DepartmentID AND t.DocumentTypeID = p_DocumentTypeID;
    SELECT UserGroupID, Name FROM UserGroups ORDER BY Name;
END //

-- A campaign for editing: its fields (a missing expiry is 9999-12-31, as in the campaign lists),
-- the business units, the user groups and its access rights.
CREATE PROCEDURE spGetCampaignBasicDetailsForEdit(IN p_CampaignID INT)
BEGIN
    SELECT BUID, DepartmentID, DocumentTypeID, CountryID, CampaignName, CampaignDescription, HeroImage,
           CalloutImage, COALESCE(ExpirationOn, CAST('9999-12-31' AS DATETIME)) AS ExpirationOn, AutoPublishdate
    FROM Campaigns WHERE CampaignID = p_CampaignID;
    SELECT BusinessUnitID, BUName FROM BusinessUnits ORDER BY BUName;
    SELECT UserGroupID, Name FROM UserGroups ORDER BY Name;
    SELECT r.UserGroupID, g.Name, r.IsRead, r.IsWrite, r.IsDownload, r.IsComment
    FROM CampaignAccessRights r JOIN UserGroups g ON g.UserGroupID = r.UserGroupID
    WHERE r.CampaignID = p_CampaignID ORDER BY r.UserGroupID;
END //

-- The metadata of the document types of the department, with the values the campaign holds.
CREATE PROCEDURE spLoadCampaignMetaData(IN p_BusinessUnitID INT, IN p_DepartmentID INT, IN p_CampaignID INT)
BEGIN
    SELECT m.MetadataID, m.MetadataName, m.MetadataType AS Metadata_DataType, MAX(tm.IsRequired) AS IsRequired,
           IFNULL(MAX(cm.MetadataValue), '') AS MetadataValue
    FROM DepartmentDocumentTypes dt
    JOIN DocumentTypeMetadata tm ON tm.DocumentTypeID = dt.DocumentTypeID
    JOIN Metadata m ON m.MetadataID = tm.MetadataID
    LEFT JOIN CampaignMetadata cm ON cm.CampaignID = p_CampaignID AND cm.MetadataID = m.MetadataID
    WHERE dt.DepartmentID = p_DepartmentID
    GROUP BY m.MetadataID, m.MetadataName, m.MetadataType
    ORDER BY m.MetadataID;
END //

-- The campaign with its names and paths (first set) and its metadata values (second set); p_ID
-- or p_UniqueName picks it. IsExpiresOn is 1 once its expiry date has passed.
CREATE PROCEDURE spCampaignDetails(IN p_ID INT, IN p_UniqueName VARCHAR(100))
BEGIN
    DECLARE v_id INT;
    SELECT CampaignID INTO v_id FROM Campaigns
    WHERE CampaignID = p_ID OR (p_ID IS NULL AND UniqueCampaignName = p_UniqueName) LIMIT 1;
    SELECT c.BUID, c.CountryID, c.DepartmentID, b.BUName, n.CountryName, d.DepartmentName, c.CampaignName,
           c.CampaignID, c.CampaignDescription, CONCAT('Campaign/', c.CampaignID, '/', c.HeroImage) AS HeroImagePath,
           c.HeroImage AS HeroImageName,
           CONCAT_WS('/', c.BUID, c.CountryID, c.DepartmentID, c.DocumentTypeID) AS FolderPath,
           c.DocumentTypeID AS FolderID,
           (SELECT a.AssetName FROM CampaignAssets ca JOIN AssetRows a ON a.DocumentID = ca.DocumentID
            WHERE ca.CampaignID = c.CampaignID ORDER BY ca.DocumentID LIMIT 1) AS AssetName,
           c.UniqueCampaignName, IF(c.ExpirationOn IS NOT NULL AND c.ExpirationOn < NOW(), 1, 0) AS IsExpiresOn
    FROM Campaigns c
    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = c.BUID
    LEFT JOIN Countries n ON n.CountryID = c.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = c.DepartmentID
    WHERE c.CampaignID = v_id;
    SELECT cm.MetadataID, cm.MetadataValue, m.MetadataType, m.MetadataName
    FROM CampaignMetadata cm JOIN Metadata m ON m.MetadataID = cm.MetadataID
    WHERE cm.CampaignID = v_id ORDER BY cm.MetadataID;
END //

CREATE PROCEDURE spGetCompaignByID(IN p_CampaignID INT)
BEGIN
    CALL spCampaignDetails(IFNULL(p_CampaignID, 0), NULL);
END //

-- The campaign that a public URL names by its unique name.
CREATE PROCEDURE GetInfoByURL(IN p_UserID INT, IN p_UniqueCampaignName VARCHAR(100))
BEGIN
    CALL spCampaignDetails(NULL, IFNULL(p_UniqueCampaignName, ''));
END //

-- One page of the campaign's assets.
CREATE PROCEDURE spGetAllAssetsByCompaignID(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10), IN p_CampaignID INT)
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    SELECT a.*, COUNT(*) OVER () AS TotalRecords
    FROM AssetRows a JOIN CampaignAssets ca ON ca.DocumentID = a.DocumentID
    WHERE ca.CampaignID = p_CampaignID
    ORDER BY
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE CASE p_SortBy WHEN 'AssetName' THEN a.AssetName WHEN 'CreatedOn' THEN a.CreatedOn ELSE a.UpdatedOn END END,
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN CASE p_SortBy WHEN 'AssetName' THEN a.AssetName WHEN 'CreatedOn' THEN a.CreatedOn ELSE a.UpdatedOn END END DESC,
        a.DocumentID
    LIMIT v_skip, v_size;
END //

-- The published assets of a business unit, country and department (and document type, when
-- given) to choose a campaign's assets from; Status is 1 for those in p_AddedAssetList (document ids).
CREATE PROCEDURE spGetAllCampaignAssetList_adesh(IN p_UserID INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
    IN p_BUID INT, IN p_CountryID INT, IN p_DeptID INT, IN p_DocTypeID BIGINT, IN p_AddedAssetList VARCHAR(8000))
BEGIN
    SELECT a.*, IF(FIND_IN_SET(a.DocumentID, REPLACE(IFNULL(p_AddedAssetList, ''), ' ', '')) > 0, 1, 0) AS Status
    FROM AssetRows a
    WHERE a.BUID = p_BUID AND a.CountryID = p_CountryID AND a.DepartmentID = p_DeptID
      AND (p_DocTypeID IS NULL OR a.DocumentTypeID = p_DocTypeID) AND a.IsArchived = 0 AND a.PublishStatus = 1
    ORDER BY
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN NULL ELSE CASE p_SortBy WHEN 'AssetName' THEN a.AssetName WHEN 'CreatedOn' THEN a.CreatedOn ELSE a.UpdatedOn END END,
        CASE WHEN UPPER(p_SortOrder) = 'DESC' THEN CASE p_SortBy WHEN 'AssetName' THEN a.AssetName WHEN 'CreatedOn' THEN a.CreatedOn ELSE a.UpdatedOn END END DESC,
        a.DocumentID;
END //

-- The same choice for a campaign being edited: its business unit, country and department, with
-- Status 1 for the assets it holds.
CREATE PROCEDURE spGetAllEditCampaignAssetList_adesh(IN p_UserID INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10),
    IN p_CampaignID INT)
BEGIN
    DECLARE v_list TEXT;
    DECLARE v_bu, v_country, v_dept INT;
    SELECT BUID, CountryID, DepartmentID INTO v_bu, v_country, v_dept FROM Campaigns WHERE CampaignID = p_CampaignID;
    SELECT GROUP_CONCAT(DocumentID) INTO v_list FROM CampaignAssets WHERE CampaignID = p_CampaignID;
    CALL spGetAllCampaignAssetList_adesh(p_UserID, p_SortBy, p_SortOrder, v_bu, v_country, v_dept, NULL, v_list);
END //

DELIMITER ;

-- Campaign lists (ICampaign): campaigns (documents part 3's Campaigns, CampaignStatusID 1 draft,
-- 2 published) that a user sees, by status, the drafts, the images to download and the assets of a
-- campaign that its public URL names. A user sees a campaign that he made or that a group of his
-- may read. p_StatusId narrows by expiry: 1 campaigns not expired, 2 expired ones, else all.
DELIMITER //

CREATE FUNCTION fnCampaignVisible(p_CampaignID INT, p_UserID INT) RETURNS INT
READS SQL DATA
BEGIN
    RETURN EXISTS (SELECT 1 FROM Campaigns WHERE CampaignID = p_CampaignID AND CreatedBy = p_UserID)
        OR EXISTS (SELECT 1 FROM CampaignAccessRights r JOIN Users u ON u.UserGroupID = r.UserGroupID
                   WHERE r.CampaignID = p_CampaignID AND u.UserID = p_UserID AND r.IsRead = 1);
END //

-- The campaigns, in the columns the lists read (a missing expiry is
-- 9999-12-31, a missing publish date 1900-01-01).
CREATE VIEW CampaignRows AS
SELECT c.CampaignID, c.CampaignNo, c.CampaignName, c.BUID, b.BUName, c.CountryID, n.CountryName, c.DepartmentID,
       d.DepartmentName, c.DocumentTypeID, c.HeroImage, c.CalloutImage, c.CreatedOn, c.CreatedBy AS CreatedById,
       cu.UserName AS CreatedByUserName, IFNULL(c.PublishedBy, 0) AS PublishedById, pu.UserName AS PublishedByUserName,
       COALESCE(c.PublishedDate, CAST('1900-01-01' AS DATETIME)) AS PublishedDate,
       COALESCE(c.ExpirationOn, CAST('9999-12-31' AS DATETIME)) AS ExpirationOn, c.CampaignStatusID,
       IF(c.CampaignStatusID = 1, 'Draft', 'Published') AS CampaignStatusName, c.UpdatedOn
FROM Campaigns c
LEFT JOIN BusinessUnits b ON b.BusinessUnitID = c.BUID
LEFT JOIN Countries n ON n.CountryID = c.CountryID
LEFT JOIN Departments d ON d.DepartmentID = c.DepartmentID
LEFT JOIN Users cu ON cu.UserID = c.CreatedBy
LEFT JOIN Users pu ON pu.UserID = c.PublishedBy //

CREATE FUNCTION fnCampaignExpiryMatch(p_ExpirationOn DATETIME, p_StatusId INT) RETURNS INT
DETERMINISTIC
BEGIN
    RETURN CASE IFNULL(p_StatusId, 0) WHEN 1 THEN p_ExpirationOn >= NOW() WHEN 2 THEN p_ExpirationOn < NOW() ELSE 1 END;
END //

-- The campaigns of status p_CampaignStatusId (0: every status) that p_UserId sees, newest first;
-- p_DraftCount and p_PublishedCount count the drafts and published ones the user sees.
CREATE PROCEDURE GetCampaignList(IN p_UserId INT, IN p_CampaignStatusId INT, IN p_StatusId INT,
    OUT p_DraftCount BIGINT, OUT p_PublishedCount BIGINT)
BEGIN
    SELECT c.CampaignID, c.BUID, c.DepartmentID, c.DocumentTypeID, c.CountryID, c.HeroImage, c.CalloutImage, c.CreatedOn,
           c.CampaignName, c.PublishedDate
    FROM CampaignRows c
    WHERE (IFNULL(p_CampaignStatusId, 0) = 0 OR c.CampaignStatusID = p_CampaignStatusId)
      AND fnCampaignExpiryMatch(c.ExpirationOn, p_StatusId) = 1 AND fnCampaignVisible(c.CampaignID, p_UserId) = 1
    ORDER BY c.CreatedOn DESC, c.CampaignID DESC;
    SELECT SUM(CampaignStatusID = 1), SUM(CampaignStatusID = 2) INTO p_DraftCount, p_PublishedCount
    FROM Campaigns WHERE fnCampaignVisible(CampaignID, p_UserId) = 1;
    SET p_DraftCount = IFNULL(p_DraftCount, 0), p_PublishedCount = IFNULL(p_PublishedCount, 0);
END //

-- Orders a page of tmp_CampaignPage by CampaignName, CreatedOn, PublishedDate or UpdatedOn (the
-- default), ASC or DESC (the default), and returns its rows with RowNumber and TotalRecords.
CREATE PROCEDURE spCampaignPage(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    DECLARE v_size INT DEFAULT IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_skip INT DEFAULT GREATEST(IFNULL(p_PageIndex, 1) - 1, 0) * IF(IFNULL(p_PageSize, 0) > 0, p_PageSize, 0);
    DECLARE v_desc INT DEFAULT UPPER(IFNULL(p_SortOrder, 'DESC')) <> 'ASC';
    DROP TEMPORARY TABLE IF EXISTS tmp_CampaignPaged;
    CREATE TEMPORARY TABLE tmp_CampaignPaged AS
    SELECT * FROM (
        SELECT c.*,
               ROW_NUMBER() OVER (ORDER BY
                   IF(v_desc, NULL, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'campaignname' THEN c.CampaignName
                       WHEN 'createdon' THEN DATE_FORMAT(c.CreatedOn, '%Y%m%d%H%i%s')
                       WHEN 'publisheddate' THEN DATE_FORMAT(c.PublishedDate, '%Y%m%d%H%i%s')
                       ELSE DATE_FORMAT(c.UpdatedOn, '%Y%m%d%H%i%s') END),
                   IF(v_desc, CASE LOWER(IFNULL(p_SortBy, '')) WHEN 'campaignname' THEN c.CampaignName
                       WHEN 'createdon' THEN DATE_FORMAT(c.CreatedOn, '%Y%m%d%H%i%s')
                       WHEN 'publisheddate' THEN DATE_FORMAT(c.PublishedDate, '%Y%m%d%H%i%s')
                       ELSE DATE_FORMAT(c.UpdatedOn, '%Y%m%d%H%i%s') END, NULL) DESC,
                   c.CampaignID) AS RowNumber,
               COUNT(*) OVER () AS TotalRecords
        FROM tmp_CampaignPage c
    ) r
    WHERE r.RowNumber > v_skip AND r.RowNumber <= v_skip + v_size;
    DROP TEMPORARY TABLE tmp_CampaignPage;
END //

-- One page of the draft campaigns that p_UserId sees whose name holds p_SearchKeyword;
-- p_TotalCount counts them all.
CREATE PROCEDURE GetCampaignDraftList(IN p_UserId INT, IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10), IN p_SearchKeyword VARCHAR(500), OUT p_TotalCount BIGINT)
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_CampaignPage;
    CREATE TEMPORARY TABLE tmp_CampaignPage AS
    SELECT * FROM CampaignRows c
    WHERE c.CampaignStatusID = 1 AND fnCampaignVisible(c.CampaignID, p_UserId) = 1
      AND (IFNULL(p_SearchKeyword, '') = '' OR c.CampaignName LIKE CONCAT('%', p_SearchKeyword, '%'));
    SET p_TotalCount = (SELECT COUNT(*) FROM tmp_CampaignPage);
    CALL spCampaignPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);
    SELECT * FROM tmp_CampaignPaged ORDER BY RowNumber;
    DROP TEMPORARY TABLE tmp_CampaignPaged;
END //

-- One page of the campaigns of status p_CampaignStatusId (0: every status) that p_UserId sees,
-- then the default image (thumbnail) of every asset of the campaigns on the page.
CREATE PROCEDURE GetCampaignListByStatus(IN p_UserId INT, IN p_CampaignStatusId INT, IN p_StatusId INT, IN p_PageIndex INT,
    IN p_PageSize INT, IN p_SortBy VARCHAR(100), IN p_SortOrder VARCHAR(10))
BEGIN
    DROP TEMPORARY TABLE IF EXISTS tmp_CampaignPage;
    CREATE TEMPORARY TABLE tmp_CampaignPage AS
    SELECT * FROM CampaignRows c
    WHERE (IFNULL(p_CampaignStatusId, 0) = 0 OR c.CampaignStatusID = p_CampaignStatusId)
      AND fnCampaignExpiryMatch(c.ExpirationOn, p_StatusId) = 1 AND fnCampaignVisible(c.CampaignID, p_UserId) = 1;
    CALL spCampaignPage(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder);
    SELECT * FROM tmp_CampaignPaged ORDER BY RowNumber;
    SELECT a.ImageID, a.AssetID, a.ImageName, a.ImageSize AS Size, IFNULL(i.Height, 0) AS Height, IFNULL(i.Width, 0) AS Width,
           a.BUID, a.CountryID, a.DepartmentID, a.DocumentTypeID, ca.CampaignID
    FROM tmp_CampaignPaged c
    JOIN CampaignAssets ca ON ca.CampaignID = c.CampaignID
    JOIN AssetRows a ON a.DocumentID = ca.DocumentID
    JOIN AssetImages i ON i.ImageID = a.ImageID
    ORDER BY c.RowNumber, a.DocumentID;
    DROP TEMPORARY TABLE tmp_CampaignPaged;
END //

-- Campaign p_CampaignID with its hero and callout images (when p_UserID sees it), then the
-- images of its assets in full size (the asset images, not their web sizes).
CREATE PROCEDURE GetImagesInCampaign(IN p_CampaignID INT, IN p_UserID INT)
BEGIN
    SELECT c.CampaignID, c.CampaignName, c.HeroImage, c.CalloutImage AS CallOutImage
    FROM Campaigns c WHERE c.CampaignID = p_CampaignID AND fnCampaignVisible(c.CampaignID, p_UserID) = 1;
    SELECT a.FileDataID AS AssetID, i.FileSize AS Size, i.ImageName, a.BusinessUnitID AS BUID, a.CountryID, a.DepartmentID,
           a.DocumentTypeID, a.DocumentName AS AssetName, i.ImageID, IFNULL(i.Height, 0) AS height,
           IFNULL(i.Width, 0) AS width, COALESCE(i.VersionNo, a.VersionNo) AS VersionNo
    FROM CampaignAssets ca
    JOIN Assets a ON a.DocumentID = ca.DocumentID AND a.IsActive = 1
    JOIN AssetImages i ON i.DocumentID = a.DocumentID AND i.ParentImageID IS NULL AND i.IsActive = 1
    WHERE ca.CampaignID = p_CampaignID AND fnCampaignVisible(p_CampaignID, p_UserID) = 1
    ORDER BY a.DocumentID, i.ImageID;
END //

-- One page of the assets of the campaign that its public URL names (p_UniqueCampaignName).
CREATE PROCEDURE spGetAllAssetsByURL(IN p_PageIndex INT, IN p_PageSize INT, IN p_SortBy VARCHAR(100),
    IN p_SortOrder VARCHAR(10), IN p_UniqueCampaignName VARCHAR(100))
BEGIN
    CALL spGetAllAssetsByCompaignID(p_PageIndex, p_PageSize, p_SortBy, p_SortOrder,
        IFNULL((SELECT CampaignID FROM Campaigns WHERE UniqueCampaignName = p_UniqueCampaignName), 0));
END //

DELIMITER ;
