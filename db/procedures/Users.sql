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

DELIMITER ;
