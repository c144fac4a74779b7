/*
 * Wraps a list of SupplierVMEntity rows, null until set, with the current page index and size, the
 * sort field and order, and a TotalCount.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Supplier
{
    public class ListSuppliers
    {
        public List<Entities.ViewModelEntities.Admin.Supplier.SupplierVMEntity> Suppliers { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
    }
}
