/*
 * Carries the query input for a campaign list: the user, two separate status IDs, page index and
 * size, sort field and order, search keywords, and a further PageSortBy string.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Campaign
{
    public class CampaignSearchItem
    {
        public int UserId { get; set; }
        public int CampaignStatusID { get; set; }
        public int StatusID { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string SearchKeywords { get; set; }
        public string PageSortBy { get; set; }
    }
}
