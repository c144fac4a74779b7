/*
 * Carries one campaign: its IDs and scope, the names of the business unit, country and department,
 * hero and callout image strings, status ID and name, publish and expiry data, and a list of
 * CampaignImage entries. A TotalRecords count rides on each campaign for paging, and the image
 * list is null until set.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Campaign
{
    public class CampaignBase
    {
        public int CampaignID { get; set; }
        public int BUID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public int CountryID { get; set; }
        public string HeroImage { get; set; }
        public string CalloutImage { get; set; }
        public DateTime CreatedOn { get; set; }
        public string CampaignName { get; set; }
        public DateTime PublishedDate { get; set; }
        public int PublishedBy { get; set; }
        public string PublishedByUserName { get; set; }
        public string CampaignStatusName { get; set; }
        public string CampaignNo { get; set; }
        public string CountryName { get; set; }
        public string BUName { get; set; }
        public string DepartmentName { get; set; }
        /// <summary>
        /// The creator appears as three separate properties, CreatedByUserName, CreatedById and
        /// CreatedBy, and setting one does not set the others.
        /// </summary>
        public string CreatedByUserName { get; set; }
        public int CreatedById { get; set; }
        public List<Entities.ViewModelEntities.Campaign.CampaignImage> lstAssetImage { get; set; }
        public int TotalRecords { get; set; }
        public int CreatedBy { get; set; }
        public DateTime ExpireDate { get; set; }
        public int CampaignStatusID { get; set; }
    }
}
