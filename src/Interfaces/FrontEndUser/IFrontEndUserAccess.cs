/*
 * Declares front-end user reads: a user search and draft-user details for a new document, both
 * returning UserViewModel.
 */
using Entities.ViewModelEntities;
using Entities.DomainEntities;
namespace DAL.Interfaces.FrontEndUser
{
    public interface IFrontEndUserAccess
    {
        int test();
        UserViewModel GetAllUsers(UserSearchItem objSearchItem);
        UserViewModel GetDraftUserDetails(NewDocumentDomainEntity objNewDocumentDomainEntity);
    }
}
