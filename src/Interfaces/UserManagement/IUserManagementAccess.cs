/*
 * Declares user administration calls: adding a user, authentication by user name, a search that
 * reports a count through an out parameter, single-user load, update and delete, folder-structure
 * and hierarchy reads, rights save and template assignment, and a user list by search item. Each
 * member also appears with the same signature in IUser.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using Entities.DomainEntities;
using Entities.ViewModelEntities;
namespace DAL.Interfaces.UserManagement
{
    public interface IUserManagementAccess
    {
        int AddADUserIntoDB(User objUser);
        string IsAuthenticated(string userName);
        List<User> SearchUsers(string sortBy, string Sorder, int PageNo, int pageSize, string UserName, string firstName, string lastName, string email, out double recordCount);
        User UserGetById(int userid);
        int UpdateUserDetails(User userEntity);
        int DeleteUser(int UserId);
        List<FolderStructure> GetFolderStructure(int DepatId);

        List<CustomHirarchy> GetCustomHirarchy();

        string InsertControlValue(string Value);
        int SaveUserRights(DataTable dtrights);
        IList<UserRights> GetUserRigths(int UserId);
        int AssignRightsFromRightTemplate(UserRights objUserRights);
        UserViewModel GetAllUsers(UserSearchItem objSearchItem);
    }
}
