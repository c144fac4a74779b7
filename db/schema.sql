-- Tables of the back end, and the empty templates (tt_<Procedure>_<Parameter>) of table-valued
-- parameters. Loaded afresh by db/start.sh.

CREATE TABLE Users (
    UserID INT AUTO_INCREMENT PRIMARY KEY,
    UserName VARCHAR(256) NOT NULL UNIQUE,
    FirstName VARCHAR(256),
    LastName VARCHAR(256),
    Address VARCHAR(1000),
    PhoneNo VARCHAR(50),
    EmailID VARCHAR(256),
    Password VARCHAR(256),
    Status INT NOT NULL DEFAULT 1,
    UserTypeId INT NOT NULL DEFAULT 0,
    UserGroupID INT,
    SelectedFormat INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

-- The application rights that each user group holds.
CREATE TABLE AppUserGroupRights (
    UserGroupID INT NOT NULL,
    AppRightID INT NOT NULL,
    PRIMARY KEY (UserGroupID, AppRightID)
);

-- Masters, part 1: languages, countries, suppliers, document types (folders, metadata), metadata
-- and dropdown values, departments.
CREATE TABLE Languages (
    LanguageID INT AUTO_INCREMENT PRIMARY KEY,
    LanguageName VARCHAR(256) NOT NULL,
    LanguageDescription VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

CREATE TABLE Countries (
    CountryID INT AUTO_INCREMENT PRIMARY KEY,
    CountryName VARCHAR(256) NOT NULL,
    CountryDescription VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

-- The departments of a country, each link with its own status.
CREATE TABLE CountryDepartments (
    CountryID INT NOT NULL,
    DepartmentID INT NOT NULL,
    Status INT NOT NULL DEFAULT 1,
    PRIMARY KEY (CountryID, DepartmentID)
);

CREATE TABLE Suppliers (
    SupplierID INT AUTO_INCREMENT PRIMARY KEY,
    SupplierName VARCHAR(256) NOT NULL,
    Description VARCHAR(1000),
    Address VARCHAR(1000),
    EmailID VARCHAR(256),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

CREATE TABLE DocumentTypes (
    DocumentTypeID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentTypeName VARCHAR(256) NOT NULL,
    Description VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

-- The folder tree of a document type. UniqueFolderID is the caller's key of a folder (unique
-- across document types); UniqueParentFolderID is the parent's, NULL for a root folder.
CREATE TABLE DocumentTypeFolders (
    FolderID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentTypeID INT NOT NULL,
    UniqueFolderID INT NOT NULL,
    UniqueParentFolderID INT,
    FolderName VARCHAR(256) NOT NULL,
    BusinessUnitID INT,
    CountryID INT,
    DepartmentID INT,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME,
    UNIQUE (DocumentTypeID, UniqueFolderID)
);

-- Metadata fields. A dropdown field has a DropdownID, under which its values are kept in
-- MetadataDropdownValues.
CREATE TABLE Metadata (
    MetadataID INT AUTO_INCREMENT PRIMARY KEY,
    MetadataName VARCHAR(256) NOT NULL,
    MetadataType VARCHAR(50),
    DropdownID INT,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

CREATE TABLE MetadataDropdownValues (
    DropDownValueID INT AUTO_INCREMENT PRIMARY KEY,
    DropdownID INT NOT NULL,
    `Value` VARCHAR(256),
    `Text` VARCHAR(256),
    Description VARCHAR(1000)
);

-- The metadata fields of a document type (IsCatalog: MetadataID is a catalog metadata).
CREATE TABLE DocumentTypeMetadata (
    DocumentTypeID INT NOT NULL,
    MetadataID INT NOT NULL,
    IsRequired INT NOT NULL DEFAULT 0,
    IsCatalog INT NOT NULL DEFAULT 0,
    PRIMARY KEY (DocumentTypeID, MetadataID, IsCatalog)
);

CREATE TABLE Departments (
    DepartmentID INT AUTO_INCREMENT PRIMARY KEY,
    DepartmentName VARCHAR(256) NOT NULL,
    DepartmentDescription VARCHAR(1000),
    BusinessUnitID INT,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

CREATE TABLE DepartmentDocumentTypes (
    DepartmentID INT NOT NULL,
    DocumentTypeID INT NOT NULL,
    PRIMARY KEY (DepartmentID, DocumentTypeID)
);

CREATE TABLE tt_spSaveCountry_Departments (
    DepartmentID INT,
    Status INT
);

CREATE TABLE tt_spSaveDocumentType_FoldersInDocumentType (
    UniqueFolderID INT,
    UniqueParentFolderID INT,
    FolderName VARCHAR(256)
);

CREATE TABLE tt_spSaveDocumentType_MetadataInDocumentType (
    MetadataID INT,
    IsRequired INT,
    IsCatalog INT
);

CREATE TABLE tt_spSaveMetadata_DropdownValues (
    DropdownID INT,
    `Value` VARCHAR(256),
    `Text` VARCHAR(256),
    Description VARCHAR(1000)
);

CREATE TABLE tt_spSaveDepartment_DocumentTypeIDS (
    DocumentTypeID INT
);

-- Masters part 2: business units, hierarchy approvers, user groups and rights, online image
-- sizes, catalog metadata and groups.
CREATE TABLE BusinessUnits (
    BusinessUnitID INT AUTO_INCREMENT PRIMARY KEY,
    BUName VARCHAR(256) NOT NULL,
    Description VARCHAR(1000),
    BUHeadName VARCHAR(256),
    ContactNo VARCHAR(50),
    EmailID VARCHAR(256),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE BusinessUnitCountries (
    BusinessUnitID INT NOT NULL,
    CountryID INT NOT NULL,
    PRIMARY KEY (BusinessUnitID, CountryID)
);

-- The approvers of each hierarchy level; a level below the department is 0 where absent.
CREATE TABLE HierarchyApprovers (
    BusinessUnitID INT NOT NULL,
    CountryID INT NOT NULL,
    DepartmentID INT NOT NULL,
    DocumentTypeID INT NOT NULL DEFAULT 0,
    FolderID INT NOT NULL DEFAULT 0,
    UserID INT NOT NULL,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PRIMARY KEY (BusinessUnitID, CountryID, DepartmentID, DocumentTypeID, FolderID, UserID)
);

CREATE TABLE UserGroups (
    UserGroupID INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(256) NOT NULL,
    Description VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    UserGroupType INT NOT NULL DEFAULT 0,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- The read and write rights of a user group on hierarchy levels (0 where a level is absent).
CREATE TABLE UserGroupRights (
    UserGroupID INT NOT NULL,
    BUID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    FolderID INT,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0
);

CREATE TABLE AppRights (
    AppRightID INT AUTO_INCREMENT PRIMARY KEY,
    AppRightsName VARCHAR(256) NOT NULL
);

CREATE TABLE OnlineImageSizes (
    OnlineImageID INT AUTO_INCREMENT PRIMARY KEY,
    BUID INT NOT NULL,
    CountryID INT NOT NULL,
    Height VARCHAR(50),
    Width VARCHAR(50),
    ImagePrefix VARCHAR(256)
);

CREATE TABLE CatalogDropdowns (
    CatalogDropdownID INT AUTO_INCREMENT PRIMARY KEY,
    DropDownName VARCHAR(256) NOT NULL
);

CREATE TABLE CatalogDropdownValues (
    CatalogDropDownValueID INT AUTO_INCREMENT PRIMARY KEY,
    CatalogDropdownID INT NOT NULL,
    Value VARCHAR(256),
    Text VARCHAR(256),
    Description VARCHAR(1000)
);

CREATE TABLE CatalogMetadata (
    CatalogMetadataID INT AUTO_INCREMENT PRIMARY KEY,
    MetadataName VARCHAR(256) NOT NULL,
    MetadataType VARCHAR(50),
    CatalogDropdownID INT,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- A catalog group: its catalog metadata in order, MetadataInGroup = "id,id,..." (sequence 1, 2...).
CREATE TABLE CatalogGroups (
    GroupID INT AUTO_INCREMENT PRIMARY KEY,
    GroupName VARCHAR(256) NOT NULL,
    Description VARCHAR(1000),
    MetadataInGroup VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- In a group, value MetadataValueID2 of MetadataID2 goes with value MetadataValueID1 of
-- MetadataID1 (ParentSequence: the values chosen above it).
CREATE TABLE CatalogAssociations (
    GroupID INT NOT NULL,
    MetadataID1 INT NOT NULL,
    MetadataID2 INT NOT NULL,
    MetadataValueID1 INT NOT NULL,
    MetadataValueID2 INT NOT NULL,
    ParentSequence VARCHAR(1000)
);

CREATE TABLE tt_spSaveBusinessUnit_CountryIDS (CountryID INT);
CREATE TABLE tt_spSaveAssignedApprovers_ApproverHierarchies (
    BusinessUnitID INT, CountryID INT, DepartmentID INT, DocumentTypeID INT, FolderID INT);
CREATE TABLE tt_spSaveAssignedApprovers_Users (UserID INT);
CREATE TABLE tt_spSaveUserGroup_RightsInUserGroup (
    UserGroupID INT, BUID INT, CountryId INT, DepartmentId INT, DocumentTypeId INT, FolderID INT,
    IsRead INT, IsWrite INT);
-- The callers build these two tables themselves: (UserGroupID, AppRightID) and
-- (OnlineImageID, Height, Width, ImagePrefix).
CREATE TABLE tt_SP_SaveAppUserGroupRights_dtAppUserGrouprights_TVP (UserGroupID INT, AppRightID INT);
CREATE TABLE tt_spSaveOnLineImageSizes_dtOnLineImagesType (
    OnlineImageID INT, Height VARCHAR(50), Width VARCHAR(50), ImagePrefix VARCHAR(256));
CREATE TABLE tt_spEditOnLineImageSizes_dtOnLineImagesType LIKE tt_spSaveOnLineImageSizes_dtOnLineImagesType;
CREATE TABLE tt_spSaveCatalogMetadata_DropdownValues (
    DropdownID INT, Value VARCHAR(256), Text VARCHAR(256), Description VARCHAR(1000));
CREATE TABLE tt_spSaveCatalogGroup_MetadataAssociations (
    ID INT, MetadataID1 INT, MetadataID2 INT, MetadataValueID1 INT, MetadataValueID2 INT,
    ParentSequence VARCHAR(1000), IsChecked INT);

-- Templates: right templates and their rights, document-type templates with their metadata and
-- folders, department templates with their document types.
CREATE TABLE RightTemplates (
    RightsTemplateID INT AUTO_INCREMENT PRIMARY KEY,
    TemplateName VARCHAR(256),
    Description VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- The rights a right template holds; a NULL id (0 from the caller) means "not set".
CREATE TABLE RightTemplateRights (
    RightsTemplateID INT NOT NULL,
    RightsID INT,
    BUID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    FolderID INT,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0,
    Status INT NOT NULL DEFAULT 1
);

CREATE TABLE DocTypeTemplates (
    DocumentTypeTemplateID INT AUTO_INCREMENT PRIMARY KEY,
    TemplateName VARCHAR(256),
    Description VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE DocTypeTemplateMetadata (
    DocumentTypeTemplateID INT NOT NULL,
    MetadataID INT NOT NULL,
    IsRequired INT NOT NULL DEFAULT 0,
    IsCatalog INT NOT NULL DEFAULT 0
);

-- Folder ids are the template's own; a root folder has UniqueParentFolderID NULL.
CREATE TABLE DocTypeTemplateFolders (
    DocumentTypeTemplateID INT NOT NULL,
    UniqueFolderID INT NOT NULL,
    UniqueParentFolderID INT,
    FolderName VARCHAR(256) NOT NULL
);

CREATE TABLE DepartmentTemplates (
    DepartmentTemplateID INT AUTO_INCREMENT PRIMARY KEY,
    TemplateName VARCHAR(256),
    Description VARCHAR(1000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE DepartmentTemplateDocumentTypes (
    DepartmentTemplateID INT NOT NULL,
    DocumentTypeID INT NOT NULL
);

CREATE TABLE tt_spSaveRightTemplate_RightsTemplate (
    RightsTemplateID INT, RightsID INT, BUID INT, CountryId INT, DepartmentId INT,
    DocumentTypeId INT, FolderID INT, IsRead INT, IsWrite INT
);
CREATE TABLE tt_spSaveDocTypeTemplate_FoldersInDocumentTypeTemplate (
    UniqueFolderID INT, UniqueParentFolderID INT, FolderName VARCHAR(256)
);
CREATE TABLE tt_spSaveDocTypeTemplate_MetadataInDocumentTypeTemplate (
    MetadataID INT, IsRequired INT, IsCatalog INT
);
CREATE TABLE tt_spSaveDepartmentTemplate_DocumentTypeIDS (DocumentTypeID INT);

-- Users: the rights of each user (BU, country, department, document type, folder), the values
-- of dynamic controls, and the TVP template of SP_SaveUserRights.
CREATE TABLE UserRights (
    UserRightID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    BUID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    FolderID INT,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Filled by inline SQL "Insert into DynamicControl values (a, b)": exactly two columns.
CREATE TABLE DynamicControl (
    ControlName VARCHAR(1000),
    ControlValue VARCHAR(4000)
);

CREATE TABLE tt_SP_SaveUserRights_dtrights_TVP (
    UserID INT,
    BUID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    FolderID INT,
    IsRead INT,
    IsWrite INT
);

-- Documents: the documents (assets) and what is saved with them, the approval task that saving
-- starts, comments; lookups that no job writes (materials, file extensions).
CREATE TABLE Materials (
    MaterialID INT AUTO_INCREMENT PRIMARY KEY,
    MaterialName VARCHAR(256) NOT NULL
);

-- The file extensions known to the upload; IsAllowed 0 refuses one.
CREATE TABLE FileExtensions (
    FileExtensionID INT AUTO_INCREMENT PRIMARY KEY,
    Extension VARCHAR(20) NOT NULL UNIQUE,
    IsAllowed INT NOT NULL DEFAULT 1,
    ImagePath VARCHAR(500)
);

-- A document. FileDataID (a GUID) names its stored file and is the AssetID the image jobs
-- take. Status: 0 waiting for approval, 1 published, 2 rejected.
CREATE TABLE Assets (
    DocumentID INT AUTO_INCREMENT PRIMARY KEY,
    FileDataID VARCHAR(64) NOT NULL,
    AssetNo BIGINT,
    DocumentName VARCHAR(500),
    PhysicalFileName VARCHAR(500),
    ExtensionType VARCHAR(20),
    FileSize VARCHAR(50),
    FileSizeInKB DECIMAL(18,2),
    Description TEXT,
    SearchKeywords TEXT,
    BusinessUnitID INT NOT NULL,
    CountryID INT NOT NULL,
    DepartmentID INT NOT NULL,
    DocumentTypeID INT NOT NULL,
    FolderID INT,
    VersionNo VARCHAR(10) NOT NULL DEFAULT '1.0',
    Status INT NOT NULL DEFAULT 0,
    IsDraft INT NOT NULL DEFAULT 0,
    IsArchived INT NOT NULL DEFAULT 0,
    IsActive INT NOT NULL DEFAULT 1,
    IsDownload INT NOT NULL DEFAULT 1,
    IsCheckedOut INT NOT NULL DEFAULT 0,
    CheckedOutBy INT,
    CheckedOutDate DATETIME,
    AutoPublishDate DATETIME,
    ExpiryDate DATETIME,
    AssetPublicUrl TEXT,
    RasterPublicUrl TEXT,
    CreatedBy INT NOT NULL,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    FileData LONGBLOB,
    TaskName VARCHAR(500),
    TaskDescription VARCHAR(4000),
    TaskDueDate DATETIME,
    WorkFlowLevels INT,
    DraftUsers VARCHAR(4000),
    PublishedBy INT,
    PublishedOn DATETIME,
    INDEX (FileDataID)
);

-- Every saved version of a document's file; TaskID is the task that the save started.
CREATE TABLE AssetVersions (
    VersionID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    TaskID INT,
    VersionNo VARCHAR(10) NOT NULL,
    VersionType VARCHAR(20) NOT NULL DEFAULT 'Document',
    DocumentName VARCHAR(500),
    PhysicalFileName VARCHAR(500),
    FileDataID VARCHAR(64),
    FileExtn VARCHAR(20),
    FileSize VARCHAR(50),
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    IsEmailSent INT NOT NULL DEFAULT 0
);

-- The metadata values of a document; IsUserMetadata 1 for the user's own metadata.
CREATE TABLE AssetMetadata (
    AssetMetadataID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    MetadataID INT NOT NULL,
    MetadataValues VARCHAR(4000),
    MetadataValueID INT,
    MetadataSourceType VARCHAR(50),
    CatalogGroupID INT,
    AssetMetadataLabel VARCHAR(256),
    IsUserMetadata INT NOT NULL DEFAULT 0
);

-- Files given as "file" metadata of a document.
CREATE TABLE AssetFiles (
    AssetFileID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    MetadataID INT,
    FileName VARCHAR(500),
    FileID VARCHAR(64),
    FileExtension VARCHAR(20),
    FileSize VARCHAR(50)
);

-- The images of a document; a raster image (a web size of another) has ParentImageID and the
-- OnlineImageID of its size.
CREATE TABLE AssetImages (
    ImageID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    ParentImageID INT,
    OnlineImageID INT,
    ImageName VARCHAR(500) NOT NULL,
    FileSize VARCHAR(50),
    FileExtension VARCHAR(20),
    IsDefault INT NOT NULL DEFAULT 0,
    Height INT,
    Width INT,
    ImageCategoryID INT,
    IsActive INT NOT NULL DEFAULT 1,
    VersionNo VARCHAR(10),
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    PublicUrlCreated INT NOT NULL DEFAULT 0
);

-- The rights of user groups on a document.
CREATE TABLE AssetAccessRights (
    DocumentID INT NOT NULL,
    UserGroupID INT NOT NULL,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0,
    IsDownload INT NOT NULL DEFAULT 0,
    IsComment INT NOT NULL DEFAULT 0,
    PRIMARY KEY (DocumentID, UserGroupID)
);

-- The approval task of a saved document. TaskStatusID: 1 pending, 2 approved, 3 rejected.
-- WorkFlowLevels approval levels, CurrentLevel the level now waiting.
CREATE TABLE Tasks (
    TaskID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    TaskName VARCHAR(500),
    TaskDescription VARCHAR(4000),
    DueDate DATETIME,
    TaskStatusID INT NOT NULL DEFAULT 1,
    WorkFlowLevels INT NOT NULL DEFAULT 0,
    CurrentLevel INT NOT NULL DEFAULT 1,
    UniqueFlowID VARCHAR(64),
    VersionNo VARCHAR(10),
    IsCheckedOut INT NOT NULL DEFAULT 0,
    CheckedOutBy INT,
    CheckedOutDate DATETIME,
    CreatedBy INT NOT NULL,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    NotifiedLevel INT NOT NULL DEFAULT 0,
    IsEmailSent INT NOT NULL DEFAULT 0
);

-- The approvers of a task by level. Status: 0 waiting, 1 approved, 2 rejected.
CREATE TABLE TaskApprovers (
    TaskApproverID INT AUTO_INCREMENT PRIMARY KEY,
    TaskID INT NOT NULL,
    LevelID INT NOT NULL,
    ApproverID INT NOT NULL,
    Status INT NOT NULL DEFAULT 0,
    Comment VARCHAR(4000),
    ActionOn DATETIME,
    AssignedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    IsMailSent INT NOT NULL DEFAULT 0
);

-- Comments on a document (TaskID set when given on its task).
CREATE TABLE Comments (
    CommentID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentID INT NOT NULL,
    TaskID INT,
    Comment VARCHAR(4000),
    UniqueCommentFileName VARCHAR(500),
    PhysicalCommentFileName VARCHAR(500),
    FileExtensionID VARCHAR(20),
    CreatedBy INT NOT NULL,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    IsEmailSent INT NOT NULL DEFAULT 0,
    IsExchange INT NOT NULL DEFAULT 0
);

-- Table-valued parameter templates of the document jobs (columns in the DataTables' order).
CREATE TABLE tt_spSaveDocumentInfo_Metadata (
    MetadataID INT, MetadataValues VARCHAR(4000), MetadataValueID VARCHAR(20),
    MetadataSourceType VARCHAR(50), CatalogGroupID VARCHAR(20), AssetMetadataLabel VARCHAR(256)
);
CREATE TABLE tt_spSaveDocumentInfo_UserMetadata (
    MetadataID INT, MetadataValues VARCHAR(4000), MetadataValueID VARCHAR(20),
    CatalogGroupID VARCHAR(20), AssetMetadataLabel VARCHAR(256)
);
CREATE TABLE tt_spSaveDocumentInfo_FileMetadata (
    MetadataID INT, FileName VARCHAR(500), FileID VARCHAR(64), FileExtension VARCHAR(20), FileSize VARCHAR(50)
);
CREATE TABLE tt_spSaveDocumentInfo_AccessRights (
    UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT
);
CREATE TABLE tt_spSaveDocumentInfo_ImagesInAsset (
    FileName VARCHAR(500), FileSize VARCHAR(50), FileExtension VARCHAR(20), IsDefault VARCHAR(10),
    Height VARCHAR(20), Width VARCHAR(20), FileCategory VARCHAR(20), IsActive VARCHAR(10), VersionNo VARCHAR(10)
);
CREATE TABLE tt_spSaveImagesInAssetsNew_ImagesInAsset (
    FileName VARCHAR(500), FileSize VARCHAR(50), FileExtension VARCHAR(20), IsDefault VARCHAR(10),
    Height VARCHAR(20), Width VARCHAR(20), FileCategory VARCHAR(20), IsActive VARCHAR(10), VersionNo VARCHAR(10)
);
CREATE TABLE tt_spSaveRasterImagesInAssets_ImagesInAsset (
    FileName VARCHAR(500), ParentImageId VARCHAR(20), OnlineImageID VARCHAR(20), Height VARCHAR(20),
    Width VARCHAR(20), FileSize VARCHAR(50), FileExtension VARCHAR(20), VersionNo VARCHAR(10), IsActive VARCHAR(10)
);
CREATE TABLE tt_spSearchAllAssets_Metadata (
    MetadataID VARCHAR(20), MetadataValues VARCHAR(4000), MetadataValueID VARCHAR(20)
);

-- Documents, part 2: drafts are Assets rows with IsDraft 1 (the task they will start and their
-- users on the row); their planned approvers by level, the users they are assigned to (the
-- latest is the assignee), personal documents; the rights of user groups in the hierarchy.
CREATE TABLE DraftApprovers (
    DraftID INT NOT NULL,
    LevelID INT NOT NULL,
    UserID INT NOT NULL,
    PRIMARY KEY (DraftID, LevelID, UserID)
);

CREATE TABLE AssignedDraftUsers (
    AssignedDraftUserID INT AUTO_INCREMENT PRIMARY KEY,
    DraftID INT NOT NULL,
    AssignedTo VARCHAR(256),
    AssignedBy INT,
    Comment TEXT,
    AssignedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    IsMailSent INT NOT NULL DEFAULT 0
);

CREATE TABLE PersonalDocuments (
    PersonalDocumentID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    FriendlyFileName VARCHAR(512),
    PhysicalFileName VARCHAR(512),
    FileExtension VARCHAR(50),
    FileDataID INT,
    Comment TEXT,
    Description TEXT,
    IsActive INT NOT NULL DEFAULT 1,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- Documents, part 2: table-valued parameter templates.
CREATE TABLE tt_spUpdateDocumentInfo_Metadata (
    MetadataID INT, MetadataValues TEXT, MetadataValueID VARCHAR(50), MetadataSourceType VARCHAR(50),
    CatalogGroupID VARCHAR(50), AssetMetadataLabel VARCHAR(256)
);

CREATE TABLE tt_spUpdateDocumentInfo_AccessRights (
    UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT
);

CREATE TABLE tt_spUpdateDocumentInfoInTask_Metadata (
    MetadataID INT, MetadataValues TEXT, MetadataValueID VARCHAR(50), CatalogGroupID VARCHAR(50)
);

CREATE TABLE tt_spUpdateDocumentInfoInTask_AccessRights (
    UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT
);

CREATE TABLE tt_spUpdateDraftInfo_Metadata (
    MetadataID INT, MetadataValues TEXT, MetadataValueID VARCHAR(50), MetadataSourceType VARCHAR(50),
    CatalogGroupID VARCHAR(50), AssetMetadataLabel VARCHAR(256)
);

CREATE TABLE tt_spUpdateDraftInfo_FileMetadata (
    MetadataID INT, FileName VARCHAR(512), FileID VARCHAR(100), FileExtension VARCHAR(50), FileSize VARCHAR(50)
);

CREATE TABLE tt_spUpdateDraftInfo_UserMetadata (
    MetadataID INT, MetadataValues TEXT, MetadataValueID VARCHAR(50), CatalogGroupID VARCHAR(50),
    AssetMetadataLabel VARCHAR(256)
);

CREATE TABLE tt_spUpdateDraftInfo_AccessRights (
    UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT
);

-- Documents, part 3: cart, campaigns with their assets, metadata and access rights, exchange users.
-- The images that a user put in the cart; IsRasterImage tells an asset image from a raster one.
CREATE TABLE Cart (
    CartID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    AssetID VARCHAR(100) NOT NULL,
    ImageID INT NOT NULL,
    IsRasterImage TINYINT NOT NULL DEFAULT 0,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- CampaignStatusID: 1 draft, 2 published (ActionType 'Draft' saves a draft).
CREATE TABLE Campaigns (
    CampaignID INT AUTO_INCREMENT PRIMARY KEY,
    CampaignNo VARCHAR(20),
    CampaignName VARCHAR(500) NOT NULL,
    CampaignDescription TEXT,
    UniqueCampaignName VARCHAR(100) NOT NULL UNIQUE,
    BUID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    HeroImage VARCHAR(500),
    CalloutImage VARCHAR(500),
    ExpirationOn DATETIME,
    AutoPublishdate DATETIME,
    CampaignStatusID INT NOT NULL DEFAULT 1,
    PublishedBy INT,
    PublishedDate DATETIME,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);

CREATE TABLE CampaignAssets (
    CampaignID INT NOT NULL,
    DocumentID INT NOT NULL,
    PRIMARY KEY (CampaignID, DocumentID)
);

CREATE TABLE CampaignMetadata (
    CampaignID INT NOT NULL,
    MetadataID INT NOT NULL,
    MetadataValue VARCHAR(4000),
    MetadataValueID VARCHAR(50)
);

CREATE TABLE CampaignAccessRights (
    CampaignID INT NOT NULL,
    UserGroupID INT NOT NULL,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0,
    IsDownload INT NOT NULL DEFAULT 0,
    IsComment INT NOT NULL DEFAULT 0,
    PRIMARY KEY (CampaignID, UserGroupID)
);

-- Assets shared by one user with others by e-mail (read by IExchangeAccess).
CREATE TABLE ExchangeUsers (
    ExchangeID INT AUTO_INCREMENT PRIMARY KEY,
    AssetID VARCHAR(100) NOT NULL,
    FromUserID INT NOT NULL,
    ToUserID INT,
    ToEmailId VARCHAR(256) NOT NULL,
    IsEmailSent TINYINT NOT NULL DEFAULT 0,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE tt_spSaveCampaignInfo_Metadata (MetadataID INT, MetadataValues VARCHAR(4000), MetadataValueID VARCHAR(50));

CREATE TABLE tt_spSaveCampaignInfo_AccessRights (UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT);

CREATE TABLE tt_spSaveCampaignInfoOnEdit_Metadata (MetadataID INT, MetadataValues VARCHAR(4000), MetadataValueID VARCHAR(50));

CREATE TABLE tt_spSaveCampaignInfoOnEdit_AccessRights (UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT);

CREATE TABLE tt_UpdateDraftAccessRight_AccessRights (UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT);

-- Tasks: the template of UpdateTaskAccessRight's @AccessRights (the task's document's rights).
CREATE TABLE tt_UpdateTaskAccessRight_AccessRights (
    UserGroupID INT, IsRead INT, IsWrite INT, IsDownload INT, IsComment INT
);

-- Documents, part 4: saved (advanced) searches with their metadata filters, the audit trail of
-- drafts.
CREATE TABLE UserSearches (
    SearchID INT AUTO_INCREMENT PRIMARY KEY,
    SearchName VARCHAR(256) NOT NULL,
    BUID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    IsArchived INT,
    Keyword VARCHAR(4000),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT NOT NULL,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT NOT NULL,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE UserSearchMetadata (
    SearchID INT NOT NULL,
    MetadataID INT NOT NULL,
    MetadataValues VARCHAR(4000),
    MetadataValueID INT,
    MetadataSourceType VARCHAR(50),
    CatalogGroupID INT
);

-- One row per action on a draft; the actions saved in one call share UniqueGroupAuditID.
CREATE TABLE DraftAudits (
    DraftAuditID INT AUTO_INCREMENT PRIMARY KEY,
    DraftID INT NOT NULL,
    UserID INT NOT NULL,
    Action INT NOT NULL,
    UniqueGroupAuditID INT NOT NULL,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE tt_spSaveAdvanceSearch_Metadata (
    MetadataID VARCHAR(20), MetadataValues VARCHAR(4000), MetadataValueID VARCHAR(20),
    MetadataSourceType VARCHAR(50), CatalogGroupID VARCHAR(20)
);

-- Favourites, support: a user's favourite folders (a tree) and favourites (a document, a draft
-- or a folder of a document type, each in a favourite folder or at the top when FavFolderID is
-- NULL); support tickets and their replies.
CREATE TABLE FavouriteFolders (
    FavFolderID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    FavFolderName VARCHAR(256) NOT NULL,
    ParentFavFolderID INT,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE Favourites (
    FavouritesID INT AUTO_INCREMENT PRIMARY KEY,
    UserID INT NOT NULL,
    FavFolderID INT,
    DocumentID INT,
    FolderID INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SupportItems (
    SupportId INT AUTO_INCREMENT PRIMARY KEY,
    UserId INT NOT NULL,
    SubjectName VARCHAR(500) NOT NULL,
    Description TEXT,
    FileDataId INT,
    FileName VARCHAR(500),
    FileExtensionId INT,
    FileExtension VARCHAR(20),
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE SupportReplies (
    SupportReplyId INT AUTO_INCREMENT PRIMARY KEY,
    SupportId INT NOT NULL,
    UserId INT NOT NULL,
    SupportReply TEXT,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
