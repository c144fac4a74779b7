/*
 * Carries shared query input for lists: the user, page index and size, sort field and order,
 * folder and favourite folder IDs, a search keyword, and a draft ID and draft status.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class CommonSearchItem
    {
        public int UserId { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int FolderId { get; set; }
        public int FavFolderId { get; set; }
        public string SearchKeyword { get; set; }
        public int DraftID { get; set; }
        public int DraftStatus { get; set; }
    }
}
