/*
 * Wraps a page of DocTypeTemplateVME rows with the page index and size, the sort field and order,
 * a SearchBy string, and a TotalCount kept apart from the list itself.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.DocTypeTemplate
{
    public class ListDocTypeTemplate
    {
        public List<Entities.ViewModelEntities.Admin.DocTypeTemplate.DocTypeTemplateVME> DocTypeTemplates { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string SearchBy { get; set; }
        public int TotalCount { get; set; }
    }
}
