/*
 * Holds one comment on an exchanged asset: the user, asset and draft IDs, the comment text, a
 * unique and a physical file name with extension, a CheckOutTime string, the creation date, and
 * the commenter's name and image path.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Exchange
{
    public class ExchangeCommentDetail
    {
        public int UserID { get; set; }
        public string AssetID { get; set; }
        public int DraftID { get; set; }
        public string Comment { get; set; }
        public string UniqueCommentFileName { get; set; }
        public string PhysicalCommentFileName { get; set; }
        public string FileExtn { get; set; }
        public string CheckOutTime { get; set; }
        public DateTime CreatedDate { get; set; }
        public string UserName { get; set; }
        public string ImagePath { get; set; }
    }
}
