/*
 * Declares login lookup by user name, a user-ID lookup and retrieval of group rights.
 */
using Entities.DomainEntities;

namespace DAL.Interfaces.LogIn
{
    public interface ILogInAccess
    {
        Login IsAuthenticated(string userName);
        int GetUserID(string userName);
        Login GetAppUserGroupRightBYGroupID(Login objUser);
    }
}
