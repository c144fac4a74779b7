/*
 * Wraps a list of DepartmentVMEntity rows, which is null until set, with the current page index
 * and size, the sort field and order, and an overall TotalCount.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Department
{
    public class ListDepartmentItems
    {
        public List<Entities.ViewModelEntities.Admin.Department.DepartmentVMEntity> ListDepatments { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
    }
}
