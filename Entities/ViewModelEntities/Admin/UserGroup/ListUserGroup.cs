/*
 * Wraps a page of UserGroupVME rows with paging and sort settings, a SearchBy string, and a
 * TotalCount that is separate from the list's own Count.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.UserGroup
{
    public class ListUserGroup
    {
        public List<Entities.ViewModelEntities.Admin.UserGroup.UserGroupVME> UserGroups { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string SearchBy { get; set; }
        public int TotalCount { get; set; }
    }
}
