/*
 * Wraps a page of RightTemplateVME rows with the page index and size, the sort field and order, a
 * SearchBy string, and a TotalCount kept apart from the list.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.RightTemplate
{
    public class ListRightTemplate
    {
        public List<Entities.ViewModelEntities.Admin.RightTemplate.RightTemplateVME> RightTemplates { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string SearchBy { get; set; }
        public int TotalCount { get; set; }
    }
}
