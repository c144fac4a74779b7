/*
 * Declares user administration. It covers adding users, authentication by user name, searching,
 * loading, updating and deleting users, folder structure and hierarchy reads, and saving rights or
 * assigning them from a template. It carries all thirteen IUserManagementAccess signatures and
 * adds two password changes and a group lookup by user type.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Entities.DomainEntities;
using Entities.ViewModelEntities;
namespace DAL.Interfaces.UserManagement
{
    public interface IUser
    {
        int AddADUserIntoDB(User objUser);
        string IsAuthenticated(string userName);
        /// <summary>
        /// The total match count comes back through the out parameter recordCount as a double, not
        /// an integer type.
        /// </summary>
        List<User> SearchUsers(string sortBy, string Sorder, int PageNo, int pageSize, string UserName, string firstName, string lastName, string email,out double recordCount);
        User UserGetById(int userid);
        int UpdateUserDetails(User userEntity);
        int DeleteUser(int UserId);
        List<FolderStructure> GetFolderStructure(int DepatId);

        List<CustomHirarchy> GetCustomHirarchy();

        string InsertControlValue(string Value);
        /// <summary>
        /// The rights travel as a DataTable whose column layout the signature does not fix.
        /// </summary>
        int SaveUserRights(DataTable dtrights);
        IList<UserRights> GetUserRigths(int UserId);
        int AssignRightsFromRightTemplate(UserRights objUserRights);

        UserViewModel GetAllUsers(UserSearchItem objSearchItem);
        int ChangePassword(int UserId, string password, int updatedby);

        int ChangePasswordByUser(int UserId, string oldPassword, string newPassword);
        IList<UserGroup> GetUserGroupbyUserType(int UserType);

    }
}
