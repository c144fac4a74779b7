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
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

-- The application rights that each user group holds.
CREATE TABLE AppUserGroupRights (
    UserGroupID INT NOT NULL,
    AppRightID INT NOT NULL,
    PRIMARY KEY (UserGroupID, AppRightID)
);

-- DocumentsPart2 (provisional copies of tables that documents part 1 and the masters own; to be
-- replaced by their definitions when their branches are merged in).
CREATE TABLE BusinessUnits (
    BusinessUnitID INT AUTO_INCREMENT PRIMARY KEY,
    BUName VARCHAR(256) NOT NULL,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);
CREATE TABLE Countries (
    CountryID INT AUTO_INCREMENT PRIMARY KEY,
    CountryName VARCHAR(256) NOT NULL,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);
CREATE TABLE BusinessUnitCountries (
    BusinessUnitID INT NOT NULL,
    CountryID INT NOT NULL,
    PRIMARY KEY (BusinessUnitID, CountryID)
);
CREATE TABLE Departments (
    DepartmentID INT AUTO_INCREMENT PRIMARY KEY,
    DepartmentName VARCHAR(256) NOT NULL,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);
CREATE TABLE CountryDepartments (
    CountryID INT NOT NULL,
    DepartmentID INT NOT NULL,
    Status INT NOT NULL DEFAULT 1,
    PRIMARY KEY (CountryID, DepartmentID)
);
CREATE TABLE DocumentTypes (
    DocumentTypeID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentTypeName VARCHAR(256) NOT NULL,
    Status INT NOT NULL DEFAULT 1,
    CreatedBy INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);
CREATE TABLE DepartmentDocumentTypes (
    DepartmentID INT NOT NULL,
    DocumentTypeID INT NOT NULL,
    PRIMARY KEY (DepartmentID, DocumentTypeID)
);
CREATE TABLE DocumentTypeFolders (
    FolderID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentTypeID INT NOT NULL,
    FolderName VARCHAR(256) NOT NULL,
    ParentFolderID INT,
    BusinessUnitID INT,
    CountryID INT,
    DepartmentID INT,
    CreatedBy INT NOT NULL DEFAULT 0,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);
CREATE TABLE Metadata (
    MetadataID INT AUTO_INCREMENT PRIMARY KEY,
    MetadataName VARCHAR(256) NOT NULL,
    MetadataType VARCHAR(50) NOT NULL,
    Status INT NOT NULL DEFAULT 1
);
CREATE TABLE DocumentTypeMetadata (
    DocumentTypeID INT NOT NULL,
    MetadataID INT NOT NULL,
    IsRequired INT NOT NULL DEFAULT 0,
    IsCatalog INT NOT NULL DEFAULT 0,
    GroupID INT,
    Sequence INT NOT NULL DEFAULT 0,
    PRIMARY KEY (DocumentTypeID, MetadataID)
);
CREATE TABLE UserGroups (
    UserGroupID INT AUTO_INCREMENT PRIMARY KEY,
    Name VARCHAR(256) NOT NULL,
    Status INT NOT NULL DEFAULT 1
);
CREATE TABLE HierarchyApprovers (
    BusinessUnitID INT NOT NULL,
    CountryID INT NOT NULL,
    DepartmentID INT NOT NULL,
    DocumentTypeID INT,
    FolderID INT,
    UserID INT NOT NULL
);
CREATE TABLE Assets (
    AssetID INT AUTO_INCREMENT PRIMARY KEY,
    AssetNo VARCHAR(50),
    BusinessUnitID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    FolderID INT,
    FriendlyFileName VARCHAR(512),
    PhysicalFileName VARCHAR(512),
    FileExtensionID INT,
    FileExtension VARCHAR(50),
    FileDataID VARCHAR(100),
    FileSize VARCHAR(50),
    FileSizeInKB DECIMAL(18,2),
    DocumentDescription TEXT,
    Comments TEXT,
    SearchKeywords TEXT,
    VersionNo VARCHAR(50) NOT NULL DEFAULT '1.0',
    AutoPublishDate DATETIME,
    ExpiryDate DATETIME,
    IsActive INT NOT NULL DEFAULT 1,
    IsArchived INT NOT NULL DEFAULT 0,
    PublishedBy INT,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME,
    FileData LONGBLOB
);
CREATE TABLE AssetVersions (
    AssetVersionID INT AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    VersionNo VARCHAR(50) NOT NULL,
    FriendlyFileName VARCHAR(512),
    PhysicalFileName VARCHAR(512),
    FileExtension VARCHAR(50),
    FileDataID VARCHAR(100),
    FileSize VARCHAR(50),
    DocumentDescription TEXT,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE AssetMetadata (
    AssetMetadataID INT AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    MetadataID INT NOT NULL,
    MetadataValue TEXT,
    MetadataValueID VARCHAR(50),
    MetadataSourceType INT,
    CatalogGroupID INT,
    AssetMetadataLabel VARCHAR(256),
    IsUserMetadata INT NOT NULL DEFAULT 0
);
CREATE TABLE AssetFiles (
    AssetFileID INT AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    MetadataID INT,
    FileName VARCHAR(512),
    FileID VARCHAR(100),
    FileExtension VARCHAR(50),
    FileSize VARCHAR(50)
);
CREATE TABLE AssetImages (
    ImageID INT AUTO_INCREMENT PRIMARY KEY,
    AssetID VARCHAR(100) NOT NULL,
    ImageName VARCHAR(512),
    FileSize VARCHAR(50),
    FileExtension VARCHAR(50),
    IsDefault INT NOT NULL DEFAULT 0,
    Height DECIMAL(18,2),
    Width DECIMAL(18,2),
    FileCategory INT,
    IsActive INT NOT NULL DEFAULT 1,
    VersionNo VARCHAR(50)
);
CREATE TABLE AssetAccessRights (
    AssetID INT NOT NULL,
    UserGroupID INT NOT NULL,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0,
    IsDownload INT NOT NULL DEFAULT 0,
    IsComment INT NOT NULL DEFAULT 0,
    PRIMARY KEY (AssetID, UserGroupID)
);
CREATE TABLE Tasks (
    TaskID INT AUTO_INCREMENT PRIMARY KEY,
    AssetID INT NOT NULL,
    TaskName VARCHAR(512),
    TaskDescription TEXT,
    DueDate DATETIME,
    WorkFlowLevelID INT,
    UniqueFlowID VARCHAR(100),
    Status INT NOT NULL DEFAULT 0,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
CREATE TABLE TaskApprovers (
    TaskID INT NOT NULL,
    LevelID INT NOT NULL,
    UserID INT NOT NULL,
    PRIMARY KEY (TaskID, LevelID, UserID)
);

-- DocumentsPart2: workflow history of tasks, drafts (with their metadata, files, approvers,
-- access rights and assigned users) and personal documents.
CREATE TABLE TaskHistory (
    TaskHistoryID INT AUTO_INCREMENT PRIMARY KEY,
    TaskID INT NOT NULL,
    UniqueFlowID VARCHAR(100),
    EventType VARCHAR(100),
    UserID INT,
    EventDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    Description TEXT,
    Comments TEXT
);
CREATE TABLE Drafts (
    DraftID INT AUTO_INCREMENT PRIMARY KEY,
    AssetID INT,
    BusinessUnitID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    FolderID INT,
    FriendlyFileName VARCHAR(512),
    PhysicalFileName VARCHAR(512),
    FileExtensionID INT,
    FileExtension VARCHAR(50),
    FileDataID VARCHAR(100),
    FileSize VARCHAR(50),
    FileSizeInKB DECIMAL(18,2),
    DocumentDescription TEXT,
    Comments TEXT,
    SearchKeywords TEXT,
    WorkFlowLevelID INT,
    TaskName VARCHAR(512),
    TaskDescription TEXT,
    TaskDueDate DATETIME,
    AutoPublishDate DATETIME,
    ExpiryDate DATETIME,
    DraftUsers VARCHAR(1000),
    AssignedTo VARCHAR(256),
    IsCheckedOut INT NOT NULL DEFAULT 0,
    CheckedOutBy INT,
    CheckedOutDate DATETIME,
    IsActive INT NOT NULL DEFAULT 1,
    CreatedBy INT,
    CreatedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
    UpdatedBy INT,
    UpdatedOn DATETIME
);
CREATE TABLE DraftMetadata (
    DraftMetadataID INT AUTO_INCREMENT PRIMARY KEY,
    DraftID INT NOT NULL,
    MetadataID INT NOT NULL,
    MetadataValue TEXT,
    MetadataValueID VARCHAR(50),
    MetadataSourceType INT,
    CatalogGroupID INT,
    AssetMetadataLabel VARCHAR(256),
    IsUserMetadata INT NOT NULL DEFAULT 0
);
CREATE TABLE DraftFiles (
    DraftFileID INT AUTO_INCREMENT PRIMARY KEY,
    DraftID INT NOT NULL,
    MetadataID INT,
    FileName VARCHAR(512),
    FileID VARCHAR(100),
    FileExtension VARCHAR(50),
    FileSize VARCHAR(50)
);
CREATE TABLE DraftApprovers (
    DraftID INT NOT NULL,
    LevelID INT NOT NULL,
    UserID INT NOT NULL,
    PRIMARY KEY (DraftID, LevelID, UserID)
);
CREATE TABLE DraftAccessRights (
    DraftID INT NOT NULL,
    UserGroupID INT NOT NULL,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0,
    IsDownload INT NOT NULL DEFAULT 0,
    IsComment INT NOT NULL DEFAULT 0,
    PRIMARY KEY (DraftID, UserGroupID)
);
CREATE TABLE AssignedDraftUsers (
    AssignedDraftUserID INT AUTO_INCREMENT PRIMARY KEY,
    DraftID INT NOT NULL,
    AssignedTo VARCHAR(256),
    AssignedBy INT,
    Comment TEXT,
    AssignedOn DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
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
CREATE TABLE UserGroupRights (
    UserGroupID INT NOT NULL,
    BusinessUnitID INT,
    CountryID INT,
    DepartmentID INT,
    DocumentTypeID INT,
    FolderID INT,
    IsRead INT NOT NULL DEFAULT 0,
    IsWrite INT NOT NULL DEFAULT 0
);

-- DocumentsPart2 table-valued parameter templates.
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
