/*
 * Outer class with no members of its own that nests UserCommentItems, a holder for a list, and
 * clsUserComment, a comment row that also carries paging and sort input and a list of further
 * clsUserComment objects.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.UserComment
{
    public class UserCommentViewEntityModel
    {

        public class UserCommentItems
        {
            public List<Entities.ViewModelEntities.FrontEndUser.UserComment.UserCommentViewEntityModel.clsUserComment> lstUserCommentNode { get; set; }
        }

        public class clsUserComment
        {
            public string FileName { get; set; }
            public string UpdatedBy { get; set; }
            public DateTime UpdatedOn { get; set; }
            public string UserComment { get; set; }
            /// <summary>
            /// DocumentID and UpdatedBy are strings here, while other classes keep these as ints.
            /// </summary>
            public string DocumentID { get; set; }
            public int TotalCount { get; set; }
            /// <summary>
            /// The list has the class's own type, so one instance can hold others to any depth; it
            /// is null until assigned.
            /// </summary>
            public List<Entities.ViewModelEntities.FrontEndUser.UserComment.UserCommentViewEntityModel.clsUserComment> lstUserCommentList { get; set; }
            public int CurrentPageIndex { get; set; }
            public int PageSize { get; set; }
            public string SortBy { get; set; }
            public string SortOrder { get; set; }
            public int UserID { get; set; }
        }
    }
}
