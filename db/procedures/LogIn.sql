-- Log-in procedures (LogInAccess, UserAccess.IsAuthenticated).
DELIMITER //

-- The first column is the password: UserAccess.IsAuthenticated reads it with ExecuteScalar.
CREATE PROCEDURE spAuthenticateUser(IN p_userName VARCHAR(256))
BEGIN
    SELECT Password, UserID AS Userid, UserTypeId, SelectedFormat, FirstName, LastName
    FROM Users
    WHERE UserName = p_userName AND Status = 1;
END //

CREATE PROCEDURE spGetAuthenticatedUserID(IN p_USER_NAME VARCHAR(256))
BEGIN
    SELECT UserID FROM Users WHERE UserName = p_USER_NAME AND Status = 1;
END //

-- The rights of the user's group, one row a right.
CREATE PROCEDURE spGetApplicatingtsByUserid(IN p_UserID INT)
BEGIN
    SELECT r.UserGroupID AS UserGroupId, r.AppRightID
    FROM Users u
    JOIN AppUserGroupRights r ON r.UserGroupID = u.UserGroupID
    WHERE u.UserID = p_UserID
    ORDER BY r.AppRightID;
END //

DELIMITER ;
