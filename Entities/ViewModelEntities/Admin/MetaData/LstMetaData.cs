/*
 * Wraps a page of MetaDataVMEntity rows with the current page index, page size, sort field and
 * order, and an overall TotalCount value.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.MetaData
{
    public class LstMetaData
    {
        public List<Entities.ViewModelEntities.Admin.MetaData.MetaDataVMEntity> ListMetadata { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
    }
}
