/*
 * One support entry with subject, description, creator and updater ids and dates, file details, a
 * status and a total count. The extension and user are KeyValueDetail and KeyValue objects, and
 * replies come as a list of SupportReply.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Support
{
    public class Support
    {
        public int TotalRecords { get; set; }
        public string SubjectName { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValueDetail FileExtensionType { get; set; }
        public string FileName { get; set; }
        public string FileDataId { get; set; }
        public string Description { get; set; }
        public int SRNo { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue User { get; set; }
        public int SupportId { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// ReplyList is null until set, as are FileExtensionType and User.
        /// </summary>
        public List<Entities.ViewModelEntities.Support.SupportReply> ReplyList { get; set; }
    }
}
