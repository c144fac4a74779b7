/*
 * Describes one image linked to a campaign and an asset: image and asset names and paths, a Size
 * string beside int Height and Width, and the asset's version number as a string.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Campaign
{
    public class CampaignImage
    {
        public int CampaignId { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        public int ImageId { get; set; }
        public string AssetId { get; set; }
        public string Size { get; set; }
        public string AssetName { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }
        public string VersionNo { get; set; }
        public string AssetImagePath { get; set; }
    }
}
