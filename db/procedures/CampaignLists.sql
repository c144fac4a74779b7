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
