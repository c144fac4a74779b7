/*
 * Holds the paging and sort input for exchange lists: page index, page size, sort field and sort
 * order.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Exchange
{
    public class ExchangeSearchItem
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
    }
}
