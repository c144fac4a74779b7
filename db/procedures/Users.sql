-- User procedures (UserAccess, UserManagementAccess).
DELIMITER //

-- Adds a directory user the first time it logs in; a user name already stored is left as it
-- is. OutResult is the user's id either way.
CREATE PROCEDURE SP_AddADUserIntoDB(
    IN p_UserName VARCHAR(256), IN p_FirstName VARCHAR(256), IN p_LastName VARCHAR(256),
    IN p_Address VARCHAR(1000), IN p_PhoneNo VARCHAR(50), IN p_EmailID VARCHAR(256),
    IN p_Status INT, IN p_CreatedBy INT, IN p_UserTypeId INT, OUT p_OutResult INT,
    IN p_SelectedDateFormat INT, IN p_UserGroupID INT, IN p_Password VARCHAR(256))
BEGIN
    SELECT UserID INTO p_OutResult FROM Users WHERE UserName = p_UserName;
    IF p_OutResult IS NULL THEN
        INSERT INTO Users (UserName, FirstName, LastName, Address, PhoneNo, EmailID, Password,
                           Status, UserTypeId, UserGroupID, SelectedFormat, CreatedBy)
        VALUES (p_UserName, p_FirstName, p_LastName, p_Address, p_PhoneNo, p_EmailID, p_Password,
                p_Status, p_UserTypeId, p_UserGroupID, COALESCE(p_SelectedDateFormat, 1), p_CreatedBy);
        SET p_OutResult = LAST_INSERT_ID();
    END IF;
END //

-- One page of users whose user name, first name, last name and e-mail contain the given texts
-- (a NULL text filters nothing), sorted by SortBy (UserName, FirstName, LastName, Email, Status,
-- UserID) in SortOrder (ASC or DESC), then by id. PageNo counts from 1; a PageSize of 0 or less
-- gives every row. PageCount is the number of users that match. ExcludeID leaves that user out.
-- Serves SP_SearchUser, GetAllUsers and spGetAllUsersForAdmin.
CREATE PROCEDURE UsersPage(
    IN p_UserName VARCHAR(256), IN p_FirstName VARCHAR(256), IN p_LastName VARCHAR(256),
    IN p_EmailID VARCHAR(256), IN p_SortBy VARCHAR(50), IN p_SortOrder VARCHAR(10),
    IN p_PageNo INT, IN p_PageSize INT, IN p_ExcludeID INT, OUT p_PageCount INT)
BEGIN
    DECLARE v_desc INT DEFAULT UPPER(TRIM(COALESCE(p_SortOrder, ''))) = 'DESC';
    DECLARE v_size BIGINT DEFAULT IF(COALESCE(p_PageSize, 0) > 0, p_PageSize, 2147483647);
    DECLARE v_first BIGINT DEFAULT (GREATEST(COALESCE(p_PageNo, 1), 1) - 1) * v_size;

    DROP TEMPORARY TABLE IF EXISTS UsersPageRows;
    CREATE TEMPORARY TABLE UsersPageRows AS
    SELECT ROW_NUMBER() OVER (ORDER BY
               CASE WHEN v_desc = 0 THEN k.SortKey END ASC,
               CASE WHEN v_desc = 1 THEN k.SortKey END DESC,
               k.UserID) AS RowNumber,
           k.UserID, k.UserName, k.FirstName, k.LastName, k.EmailID, k.Status
    FROM (SELECT u.UserID, u.UserName, u.FirstName, u.LastName, u.EmailID, u.Status,
                 CASE LOWER(TRIM(COALESCE(p_SortBy, '')))
                     WHEN 'firstname' THEN u.FirstName
                     WHEN 'lastname' THEN u.LastName
                     WHEN 'email' THEN u.EmailID
                     WHEN 'emailid' THEN u.EmailID
                     WHEN 'status' THEN CAST(u.Status AS CHAR)
                     WHEN 'userid' THEN LPAD(u.UserID, 11, '0')
                     ELSE u.UserName
                 END AS SortKey
          FROM Users u
          WHERE (p_UserName IS NULL OR u.UserName LIKE CONCAT('%', p_UserName, '%'))
            AND (p_FirstName IS NULL OR u.FirstName LIKE CONCAT('%', p_FirstName, '%'))
            AND (p_LastName IS NULL OR u.LastName LIKE CONCAT('%', p_LastName, '%'))
            AND (p_EmailID IS NULL OR u.EmailID LIKE CONCAT('%', p_EmailID, '%'))
            AND (p_ExcludeID IS NULL OR u.UserID <> p_ExcludeID)) k;

    SELECT COUNT(*) INTO p_PageCount FROM UsersPageRows;
    SELECT RowNumber, UserID, UserName, FirstName, LastName, EmailID AS Email, Status
    FROM UsersPageRows
    WHERE RowNumber > v_first AND RowNumber <= v_first + v_size
    ORDER BY RowNumber;
    DROP TEMPORARY TABLE UsersPageRows;
END //

-- The user search of the administration (SearchUsers). PageCount is the number of matches.
CREATE PROCEDURE SP_SearchUser(
    IN p_UserName VARCHAR(256), IN p_FirstName VARCHAR(256), IN p_LastName VARCHAR(256),
    IN p_EmailID VARCHAR(256), IN p_SortBy VARCHAR(50), IN p_Sorder VARCHAR(10),
    IN p_PageNo INT, IN p_PageSize INT, OUT p_PageCount INT)
BEGIN
    CALL UsersPage(p_UserName, p_FirstName, p_LastName, p_EmailID, p_SortBy, p_Sorder,
                   p_PageNo, p_PageSize, NULL, p_PageCount);
END //

-- The user list of IUserManagementAccess.GetAllUsers and IFrontEndUserAccess.GetAllUsers: the
-- calling user (UserId) is left out. The front end also sends DocID and AssetType, which the list
-- does not depend on.
CREATE PROCEDURE GetAllUsers(
    IN p_UserName VARCHAR(256), IN p_FirstName VARCHAR(256), IN p_LastName VARCHAR(256),
    IN p_EmailID VARCHAR(256), IN p_SortBy VARCHAR(50), IN p_SortOrder VARCHAR(10),
    IN p_PageNo INT, IN p_PageSize INT, IN p_UserId INT, OUT p_PageCount INT,
    IN p_DocID INT, IN p_AssetType VARCHAR(50))
BEGIN
    CALL UsersPage(p_UserName, p_FirstName, p_LastName, p_EmailID, p_SortBy, p_SortOrder,
                   p_PageNo, p_PageSize, p_UserId, p_PageCount);
END //

-- The user list of IUser.GetAllUsers (administration); the calling user (UserId) is left out.
CREATE PROCEDURE spGetAllUsersForAdmin(
    IN p_UserName VARCHAR(256), IN p_FirstName VARCHAR(256), IN p_LastName VARCHAR(256),
    IN p_EmailID VARCHAR(256), IN p_SortBy VARCHAR(50), IN p_SortOrder VARCHAR(10),
    IN p_PageNo INT, IN p_PageSize INT, IN p_UserId INT, OUT p_PageCount INT)
BEGIN
    CALL UsersPage(p_UserName, p_FirstName, p_LastName, p_EmailID, p_SortBy, p_SortOrder,
                   p_PageNo, p_PageSize, p_UserId, p_PageCount);
END //

-- A user with the name and type of its group; UserGroupType is the user's own type when it
-- has no group.
CREATE PROCEDURE SP_GetUserById(IN p_UserID INT)
BEGIN
    SELECT u.UserID, u.UserName, u.FirstName, u.LastName, u.EmailID, u.Status, u.Address,
           u.PhoneNo, u.SelectedFormat, u.UserGroupID, g.Name AS GroupName, u.Password,
           COALESCE(g.UserGroupType, u.UserTypeId) AS UserGroupType
    FROM Users u
    LEFT JOIN UserGroups g ON g.UserGroupID = u.UserGroupID
    WHERE u.UserID = p_UserID;
END //

-- OutResult of the updates: 1 updated, 0 no such user, -1 the user name belongs to another user.
-- A user's type follows the type of the group it is put in. SP_UpdateUser keeps the user name
-- and e-mail where its caller sends none.
CREATE PROCEDURE SP_UpdateUser(
    IN p_UserId INT, IN p_Address VARCHAR(1000), IN p_PhoneNo VARCHAR(50), IN p_Status INT,
    IN p_UpdatedBy INT, OUT p_OutResult INT, IN p_SelectedDateFormat INT, IN p_UserGroupID INT,
    IN p_UserName VARCHAR(256), IN p_EmailID VARCHAR(256))
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Users WHERE UserID = p_UserId) THEN
        SET p_OutResult = 0;
    ELSEIF EXISTS (SELECT 1 FROM Users WHERE UserName = p_UserName AND UserID <> p_UserId) THEN
        SET p_OutResult = -1;
    ELSE
        UPDATE Users
        SET Address = p_Address, PhoneNo = p_PhoneNo, Status = COALESCE(p_Status, Status),
            SelectedFormat = COALESCE(p_SelectedDateFormat, SelectedFormat),
            UserGroupID = p_UserGroupID,
            UserTypeId = COALESCE((SELECT g.UserGroupType FROM UserGroups g
                                   WHERE g.UserGroupID = p_UserGroupID), UserTypeId),
            UserName = COALESCE(p_UserName, UserName), EmailID = COALESCE(p_EmailID, EmailID),
            UpdatedBy = p_UpdatedBy, UpdatedOn = NOW()
        WHERE UserID = p_UserId;
        SET p_OutResult = 1;
    END IF;
END //

CREATE PROCEDURE SP_UpdateUserNew(
    IN p_UserId INT, IN p_Address VARCHAR(1000), IN p_PhoneNo VARCHAR(50), IN p_Status INT,
    IN p_UpdatedBy INT, OUT p_OutResult INT, IN p_SelectedDateFormat INT, IN p_UserGroupID INT,
    IN p_UserName VARCHAR(256), IN p_FirstName VARCHAR(256), IN p_LastName VARCHAR(256),
    IN p_EmailID VARCHAR(256))
BEGIN
    CALL SP_UpdateUser(p_UserId, p_Address, p_PhoneNo, p_Status, p_UpdatedBy, p_OutResult,
                       p_SelectedDateFormat, p_UserGroupID, p_UserName, p_EmailID);
    IF p_OutResult = 1 THEN
        UPDATE Users SET FirstName = p_FirstName, LastName = p_LastName WHERE UserID = p_UserId;
    END IF;
END //

-- My profile: the user changes address, phone number and date format. OutResult 1 updated,
-- 0 no such user.
CREATE PROCEDURE spUpdateMyProfile(
    IN p_UserId INT, IN p_Address VARCHAR(1000), IN p_PhoneNo VARCHAR(50), OUT p_OutResult INT,
    IN p_SelectedFormat INT)
BEGIN
    IF EXISTS (SELECT 1 FROM Users WHERE UserID = p_UserId) THEN
        UPDATE Users
        SET Address = p_Address, PhoneNo = p_PhoneNo,
            SelectedFormat = COALESCE(p_SelectedFormat, SelectedFormat),
            UpdatedBy = p_UserId, UpdatedOn = NOW()
        WHERE UserID = p_UserId;
        SET p_OutResult = 1;
    ELSE
        SET p_OutResult = 0;
    END IF;
END //

-- Deletes the user and its rights. OutResult 1 deleted, 0 no such user.
CREATE PROCEDURE SP_DeleteUser(IN p_userid INT, OUT p_OutResult INT)
BEGIN
    DELETE FROM UserRights WHERE UserID = p_userid;
    DELETE FROM Users WHERE UserID = p_userid;
    SET p_OutResult = ROW_COUNT();
END //

-- An administrator sets a user's password. Result 1 changed, 0 no such user.
CREATE PROCEDURE ChangePassword(
    IN p_UserId INT, IN p_Password VARCHAR(256), IN p_UpdatedBy INT, OUT p_Result BIGINT)
BEGIN
    IF EXISTS (SELECT 1 FROM Users WHERE UserID = p_UserId) THEN
        UPDATE Users SET Password = p_Password, UpdatedBy = p_UpdatedBy, UpdatedOn = NOW()
        WHERE UserID = p_UserId;
        SET p_Result = 1;
    ELSE
        SET p_Result = 0;
    END IF;
END //

-- A user changes the own password. Result 1 changed, 0 the old password is wrong (or no such
-- user).
CREATE PROCEDURE ChangePasswordByUser(
    IN p_UserId INT, IN p_OldPassword VARCHAR(256), IN p_NewPassword VARCHAR(256),
    OUT p_Result BIGINT)
BEGIN
    IF EXISTS (SELECT 1 FROM Users WHERE UserID = p_UserId AND Password = p_OldPassword) THEN
        UPDATE Users SET Password = p_NewPassword, UpdatedBy = p_UserId, UpdatedOn = NOW()
        WHERE UserID = p_UserId;
        SET p_Result = 1;
    ELSE
        SET p_Result = 0;
    END IF;
END //

-- The active user groups of a user type.
CREATE PROCEDURE GetUserGroupByUserTypeId(IN p_UserTypeId INT)
BEGIN
    SELECT UserGroupID, Name, UserGroupType
    FROM UserGroups
    WHERE UserGroupType = p_UserTypeId AND Status = 1
    ORDER BY Name, UserGroupID;
END //

-- The folders of the document types of a department, with their parent folders (0 and '' for a
-- root folder).
CREATE PROCEDURE SP_FolderStructure(IN p_DepartmentID INT)
BEGIN
    SELECT f.FolderID, COALESCE(pf.FolderID, 0) AS ParentFolderID, f.FolderName AS `Folder Name`,
           COALESCE(pf.FolderName, '') AS ParentFolderName, dd.DepartmentID
    FROM DepartmentDocumentTypes dd
    JOIN DocumentTypeFolders f ON f.DocumentTypeID = dd.DocumentTypeID
    LEFT JOIN DocumentTypeFolders pf ON pf.DocumentTypeID = f.DocumentTypeID
                                    AND pf.UniqueFolderID = f.UniqueParentFolderID
    WHERE dd.DepartmentID = p_DepartmentID
    ORDER BY f.DocumentTypeID, f.FolderID;
END //

-- The active business units with their countries, the departments of each country and the
-- document types of each department: the rows of the user rights grid.
CREATE PROCEDURE SP_GetCustomHirarchy()
BEGIN
    SELECT b.BusinessUnitID, b.BUName, c.CountryID, c.CountryName, d.DepartmentID,
           d.DepartmentName, t.DocumentTypeID, t.DocumentTypeName
    FROM BusinessUnits b
    LEFT JOIN BusinessUnitCountries bc ON bc.BusinessUnitID = b.BusinessUnitID
    LEFT JOIN Countries c ON c.CountryID = bc.CountryID AND c.Status = 1
    LEFT JOIN CountryDepartments cd ON cd.CountryID = c.CountryID AND cd.Status = 1
    LEFT JOIN Departments d ON d.DepartmentID = cd.DepartmentID AND d.Status = 1
    LEFT JOIN DepartmentDocumentTypes dd ON dd.DepartmentID = d.DepartmentID
    LEFT JOIN DocumentTypes t ON t.DocumentTypeID = dd.DocumentTypeID AND t.Status = 1
    WHERE b.Status = 1
    ORDER BY b.BUName, b.BusinessUnitID, c.CountryName, c.CountryID, d.DepartmentName,
             d.DepartmentID, t.DocumentTypeName, t.DocumentTypeID;
END //

-- The rows of tvp_dtrights_TVP become the rights of the users they name, in place of the rights
-- those users had. MariaDB counts the rows of every statement of a CALL: the count is the rights
-- removed plus the rights saved (as SQL Server counts without NOCOUNT).
CREATE PROCEDURE SP_SaveUserRights()
BEGIN
    DELETE FROM UserRights WHERE UserID IN (SELECT UserID FROM tvp_dtrights_TVP);
    INSERT INTO UserRights (UserID, BUID, CountryID, DepartmentID, DocumentTypeID, FolderID,
                            IsRead, IsWrite, Status)
    SELECT UserID, BUID, CountryID, DepartmentID, DocumentTypeID, FolderID,
           COALESCE(IsRead, 0), COALESCE(IsWrite, 0), 1
    FROM tvp_dtrights_TVP;
END //

CREATE PROCEDURE SP_GetUserRights(IN p_UserID INT)
BEGIN
    SELECT UserID AS UserId, BUID, CountryID, DepartmentID, DocumentTypeID, FolderID, IsRead,
           IsWrite, Status
    FROM UserRights
    WHERE UserID = p_UserID
    ORDER BY UserRightID;
END //

-- The rights of a right template become the user's rights, in place of those it had. The count
-- is the rights removed plus the rights given.
CREATE PROCEDURE spAssignRightsFromRightTemplate(
    IN p_UserID INT, IN p_RightTemplateID INT, IN p_CreatedBy INT)
BEGIN
    DELETE FROM UserRights WHERE UserID = p_UserID;
    INSERT INTO UserRights (UserID, BUID, CountryID, DepartmentID, DocumentTypeID, FolderID,
                            IsRead, IsWrite, Status, CreatedBy)
    SELECT p_UserID, BUID, CountryID, DepartmentID, DocumentTypeID, FolderID, IsRead, IsWrite,
           Status, p_CreatedBy
    FROM RightTemplateRights
    WHERE RightsTemplateID = p_RightTemplateID
    ORDER BY BUID, CountryID, DepartmentID, DocumentTypeID, FolderID;
END //

DELIMITER ;
