/*
 * Wraps a list of LanguageVMEntity rows, null until set, with the current page index and size, the
 * sort field and order, and a TotalCount.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Language
{
    public class LstLanguageItems
    {
        public List<Entities.ViewModelEntities.Admin.Language.LanguageVMEntity> LstLanguageItem { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int TotalCount { get; set; }
    }
}
