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

-- Users: copies of tables owned by other areas (masters, templates) that the user procedures
-- read; the lead unions their columns at merge.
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

CREATE TABLE DepartmentDocumentTypes (
    DepartmentID INT NOT NULL,
    DocumentTypeID INT NOT NULL,
    PRIMARY KEY (DepartmentID, DocumentTypeID)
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
