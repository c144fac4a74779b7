/*
 * Declares support-item operations: adding an item, listing items by search criteria, and reading
 * or replying to one item. Every member takes the acting user's ID. Two different Support types
 * are in scope, so each is written with its full namespace.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Favourite;
using Entities.ViewModelEntities.Support;

namespace DAL.Interfaces.Support
{
    public interface ISupport
    {
        ResultSet AddSupportItem(Entities.DomainEntities.Support objSupport, int UserId);
        List<Entities.ViewModelEntities.Support.Support> GetSupportItemList(SupportSearchItem objSearchItem, int UserId);
        Entities.ViewModelEntities.Support.Support GetSupportDetail(int SupportId, int UserId);
        Entities.ViewModelEntities.Support.Support ReplySupportItem(int SupportId, int UserId, string ReplyText);
    }
}
