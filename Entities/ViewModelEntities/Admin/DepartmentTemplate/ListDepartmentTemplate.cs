/*
 * Wraps a page of DepartmentTemplateVME rows with paging and sort settings, a SearchBy string that
 * the simpler list wrappers lack, and a TotalCount separate from the list's Count.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.DepartmentTemplate
{
    public class ListDepartmentTemplate
    {
        public List<Entities.ViewModelEntities.Admin.DepartmentTemplate.DepartmentTemplateVME> Templates { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string SearchBy { get; set; }
        public int TotalCount { get; set; }
    }
}
