/*
 * Declares loading one user by numeric ID and saving that user's edited details.
 */
using System.Data.SqlClient;
using Entities.DomainEntities;

namespace DAL.Interfaces.FrontEndUser.MyProfile
{
    public interface IMyProfileAccess
    {
        User UserGetById(int userid);
        int UpdateUserDetails(User userEntity);
    }
}
