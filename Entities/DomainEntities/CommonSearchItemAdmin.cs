/*
 * Paging and sorting inputs: user id, page size and index as ints, with sort column and order as
 * unvalidated strings.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class CommonSearchItemAdmin
    {
        public int UserID { get; set; }
        public int PageSize { get; set; }
        public int PageIndex { get; set; }
        public string SortOrder { get; set; }
        public string SortBy { get; set; }
    }
}
