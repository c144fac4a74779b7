/*
 * Search input keyed by user name and SupportId, with SortBy and SortOrder strings and a page
 * index and size.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Support
{
    public class SupportSearchItem
    {
        public string UserName { get; set; }
        public int SupportId { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
}
