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

-- Templates: right templates and their rights, document-type templates with their metadata and
-- folders, department templates with their document types; the master tables they are read
-- against and assigned into are copied from masters part 1 as it defines them.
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
-- across document types); ParentFolderID is the parent's FolderID, NULL for a root folder.
CREATE TABLE DocumentTypeFolders (
    FolderID INT AUTO_INCREMENT PRIMARY KEY,
    DocumentTypeID INT NOT NULL,
    UniqueFolderID INT NOT NULL,
    UniqueParentFolderID INT,
    ParentFolderID INT,
    FolderName VARCHAR(256) NOT NULL,
    UNIQUE (DocumentTypeID, UniqueFolderID)
);

-- Metadata fields. A dropdown field has a DropdownID (its own MetadataID unless given), under
-- which its values are kept in MetadataDropdownValues.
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
