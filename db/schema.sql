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
