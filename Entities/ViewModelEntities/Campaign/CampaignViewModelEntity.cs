/*
 * Groups draft and published counts with two CampaignBase lists, an image list and a Pagger; the
 * three lists stay null until the filling code assigns them.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Campaign
{
    public class CampaignViewModelEntity
    {
        public int DraftCount { get; set; }
        public int PublishedCount { get; set; }
        public List<Entities.ViewModelEntities.Campaign.CampaignBase> lstCampaign { get; set; }
        public Entities.ViewModelEntities.Favourite.Pagger Pagger { get; set; }
        public List<Entities.ViewModelEntities.Campaign.CampaignBase> lstCampaignWithImages { get; set; }
        public List<Entities.ViewModelEntities.Campaign.CampaignImage> lstImageAsset { get; set; }
    }
}
