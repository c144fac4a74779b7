/*
 * Data holder for one comment: its id, text, DateTime CreatedOn, poster as a string, two file name
 * strings, an image path and a recipient string.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class CommentDetails
    {
        public int CommentsID { get; set; }
        public string Comment { get; set; }
        public DateTime CreatedOn { get; set; }
        public string PostedBy { get; set; }
        public string UniqueCommentFileName { get; set; }
        public string PhysicalCommentFileName { get; set; }
        public string ImagePath { get; set; }
        public string CommentGivenTo { get; set; }
    }
}
