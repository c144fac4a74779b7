/*
 * Wraps a list of BusinessUnitItem rows, null until assigned, with the current page index and
 * size, the sort field and order, and a TotalCount.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.BusinessUnit
{
    public class LstBusinessUnitItems
    {
        public List<Entities.ViewModelEntities.BusinessUnit.BusinessUnitItem> LstBusinessUnitItem { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
    }
}
