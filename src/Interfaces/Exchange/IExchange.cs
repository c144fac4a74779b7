/*
 * Declares exchange access: an item search scoped to a user id, comment insertion, reading email
 * notifications, updating sent state for a string of ids, and reading an asset's comments.
 */
using Entities.ViewModelEntities.Exchange;
using System.Collections.Generic;

namespace DAL.Interfaces.Exchange
{
    public interface IExchange
    {
        ExchangeViewModelEntity GetExchangeItemList(ExchangeSearchItem objSearchItem,int UserId);
        int InsertExchangeComments(ExchangeCommentDetail objComment);
        List<ExchangeEmailNotification> GetExchangeEmailNotification();
        int UpdateSentEmailExchange(string exchangeIDs);
        List<ExchangeCommentDetail> GetAssetExchangeCommentList(string assetID);
    }
}
