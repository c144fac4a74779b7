/*
 * Wraps a page of CountryVMEntity rows with the page index, page size, sort field and order, and a
 * TotalCount kept apart from the list's own Count.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Country
{
    public class ListCountryItems
    {
        public List<Entities.ViewModelEntities.Admin.Country.CountryVMEntity> ListCountryItem { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
    }
}
