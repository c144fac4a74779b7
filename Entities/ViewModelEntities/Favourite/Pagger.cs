/*
 * Paging values for a list: page index, page size and a total record count, with SortBy and
 * SortOrder as free strings whose content nothing here checks.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class Pagger
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalRecords { get; set; }
    }
}
