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

-- DocumentsPart3: cart, campaigns with their assets, metadata and access rights, exchange users.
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
