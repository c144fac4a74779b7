/*
 * Data holder for a dropdown's id and name with its DropdownValues list, plus paging, sort and
 * TotalCount members for listing values.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DropDownMaster
    {
        public List<Entities.DomainEntities.DropdownValues> Values { get; set; }
        public int DropDownID { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
        public string DropDownName { get; set; }
    }
}
