-- Search index data (ITest_Search): what a search indexer reads about the documents (published,
-- active, not drafts): their ids, the data of one, the business units and documents a user may
-- read, the metadata in use; USP_DELETEDOC takes a document out (it is made inactive).
DELIMITER //

-- The data of document p_DocID to index: its names, place, folder path, keywords and metadata
-- values ("name: value" joined by '; ').
CREATE PROCEDURE USP_GETSEARCHDATA(IN p_DocID INT)
BEGIN
    SELECT a.DocumentID, a.FileDataID AS AssetID, a.AssetNo, a.DocumentName, a.PhysicalFileName, a.ExtensionType,
           a.Description, a.SearchKeywords, a.BusinessUnitID, b.BUName, a.CountryID, c.CountryName, a.DepartmentID,
           d.DepartmentName, a.DocumentTypeID, t.DocumentTypeName, a.FolderID, fnFolderPath(a.FolderID, 1) AS FolderPath,
           a.VersionNo, a.CreatedBy, a.CreatedOn, a.UpdatedOn,
           (SELECT GROUP_CONCAT(CONCAT(m.MetadataName, ': ', am.MetadataValues) ORDER BY am.AssetMetadataID SEPARATOR '; ')
            FROM AssetMetadata am JOIN Metadata m ON m.MetadataID = am.MetadataID
            WHERE am.DocumentID = a.DocumentID AND am.IsUserMetadata = 0) AS MetadataValues
    FROM Assets a
    LEFT JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = a.CountryID
    LEFT JOIN Departments d ON d.DepartmentID = a.DepartmentID
    LEFT JOIN DocumentTypes t ON t.DocumentTypeID = a.DocumentTypeID
    WHERE a.DocumentID = p_DocID AND a.IsActive = 1 AND a.IsDraft = 0 AND a.Status = 1;
END //

-- The business units in which user p_UserID may read a document.
CREATE PROCEDURE USP_GETBUSINESSUNITS(IN p_UserID INT)
BEGIN
    SELECT b.BusinessUnitID, b.BUName FROM BusinessUnits b
    WHERE EXISTS (SELECT 1 FROM Assets a WHERE a.BusinessUnitID = b.BusinessUnitID AND a.IsActive = 1 AND a.IsDraft = 0
                  AND a.Status = 1 AND fnAssetReadable(a.DocumentID, p_UserID) = 1)
    ORDER BY b.BUName, b.BusinessUnitID;
END //

CREATE PROCEDURE USP_GETALLDOCIDS()
BEGIN
    SELECT DocumentID FROM Assets WHERE IsActive = 1 AND IsDraft = 0 AND Status = 1 ORDER BY DocumentID;
END //

-- The metadata fields that hold a value in some document.
CREATE PROCEDURE usp_GetDistinctMetaData()
BEGIN
    SELECT DISTINCT m.MetadataID, m.MetadataName, m.MetadataType
    FROM AssetMetadata am
    JOIN Assets a ON a.DocumentID = am.DocumentID AND a.IsActive = 1 AND a.IsDraft = 0 AND a.Status = 1
    JOIN Metadata m ON m.MetadataID = am.MetadataID
    WHERE am.IsUserMetadata = 0
    ORDER BY m.MetadataName, m.MetadataID;
END //

-- Takes document p_DocID out of the index; the count (1, or 0 for an unknown or removed id) is
-- the caller's answer.
CREATE PROCEDURE USP_DELETEDOC(IN p_DocID INT)
BEGIN
    UPDATE Assets SET IsActive = 0, UpdatedOn = NOW() WHERE DocumentID = p_DocID AND IsActive = 1 AND IsDraft = 0;
END //

-- The documents that user p_intUserID may read, narrowed by the names of business unit, country,
-- department and document type (each NULL or '' for any).
CREATE PROCEDURE USP_GETDOCONRIGHTS(IN p_intUserID INT, IN p_BUName VARCHAR(256), IN p_CountryName VARCHAR(256),
    IN p_DepartmentName VARCHAR(256), IN p_DocumentTypeName VARCHAR(256))
BEGIN
    SELECT a.DocumentID, a.FileDataID AS AssetID, a.DocumentName, b.BUName, c.CountryName, d.DepartmentName,
           t.DocumentTypeName, a.FolderID, a.CreatedOn, a.UpdatedOn
    FROM Assets a
    JOIN BusinessUnits b ON b.BusinessUnitID = a.BusinessUnitID
    JOIN Countries c ON c.CountryID = a.CountryID
    JOIN Departments d ON d.DepartmentID = a.DepartmentID
    JOIN DocumentTypes t ON t.DocumentTypeID = a.DocumentTypeID
    WHERE a.IsActive = 1 AND a.IsDraft = 0 AND a.Status = 1 AND fnAssetReadable(a.DocumentID, p_intUserID) = 1
      AND (IFNULL(p_BUName, '') = '' OR b.BUName = p_BUName)
      AND (IFNULL(p_CountryName, '') = '' OR c.CountryName = p_CountryName)
      AND (IFNULL(p_DepartmentName, '') = '' OR d.DepartmentName = p_DepartmentName)
      AND (IFNULL(p_DocumentTypeName, '') = '' OR t.DocumentTypeName = p_DocumentTypeName)
    ORDER BY a.DocumentID;
END //

DELIMITER ;
