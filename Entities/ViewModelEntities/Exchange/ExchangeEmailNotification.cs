/*
 * Carries the data for one exchange notification email: the exchange ID, asset details, sender and
 * recipient user names and full names, the recipient's email, the creation date and a user ID.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Exchange
{
    public class ExchangeEmailNotification
    {
        public int ExchangeID { get; set; }
        public string AssetId { get; set; }
        public string AssetName { get; set; }
        public string FromUserName { get; set; }
        public string ToUserName { get; set; }
        public string ToUserFullName { get; set; }
        public string ToEmailId { get; set; }
        public DateTime CreatedDate { get; set; }
        public string FromUserFullName { get; set; }
        public int UserID { get; set; }
        public string AssetDescription { get; set; }
    }
}
