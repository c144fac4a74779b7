/*
 * One reply: its own id, the SupportId it shares with Support, reply text, the user as a KeyValue,
 * creator and updater ids and dates, and a status; UserDetail is null until set.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Support
{
    public class SupportReply
    {
        public int SupportId { get; set; }
        public int SupportReplyId { get; set; }
        public string ReplyText { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue UserDetail { get; set; }
        public int CreatedBy { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int Status { get; set; }
    }
}
