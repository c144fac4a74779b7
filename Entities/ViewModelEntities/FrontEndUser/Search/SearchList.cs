/*
 * Holds a list of SearchVMEntity rows with a creator id, page index and size, SortBy and SortOrder
 * strings and a total count; ListSearch is null until set.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Search
{
    public class SearchList
    {
        public List<Entities.ViewModelEntities.FrontEndUser.Search.SearchVMEntity> ListSearch { get; set; }
        public int CreatedBy { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
    }
}
