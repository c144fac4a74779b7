/*
 * Data holder for asset rows that also serves as its own page container: lstAsset and
 * lstAssetDimension hold instances of this same class, while CurrentPageIndex, SortBy, SortOrder,
 * TotalRecords and TotalCount travel alongside them. It derives from EntitiesBase. No member has
 * logic, so value types default to zero or false and references to null until a caller sets them.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class AssetDomainEntity : Entities.EntitiesBase
    {
        public List<Entities.DomainEntities.AssetDomainEntity> lstAsset { get; set; }
        public int CurrentPageIndex { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public string UniqueCampaignName { get; set; }
        /// <summary>
        /// TotalRecords and TotalCount are separate ints; setting one does not update the other.
        /// </summary>
        public int TotalRecords { get; set; }
        public int BUID { get; set; }
        public int CountryID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public string AssetName { get; set; }
        public string AssetID { get; set; }
        public int Type { get; set; }
        public int ImageID { get; set; }
        public string ImageName { get; set; }
        public string ImageSize { get; set; }
        public int ExtensionID { get; set; }
        public string Extension { get; set; }
        public int DefaultImageID { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// UpdatedOn is a non-nullable DateTime, so an unset value reads as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public string DocumentTypeName { get; set; }
        /// <summary>
        /// AssetNo is a long, so a value above int.MaxValue, such as 3000000000, fits here but
        /// overflows if copied into an int.
        /// </summary>
        public long AssetNo { get; set; }
        public int DocumentID { get; set; }
        public string VersionNo { get; set; }
        public string BUName { get; set; }
        public string CountryName { get; set; }
        public string DepartmentName { get; set; }
        public string CampaignDescription { get; set; }
        public int CampaignID { get; set; }
        public int UserID { get; set; }
        public string AddedAssetList { get; set; }
        public int Status { get; set; }
        public string CampaignName { get; set; }
        public string HeroImagePath { get; set; }
        public string HeroImageName { get; set; }
        public string FolderPath { get; set; }
        /// <summary>
        /// FolderID is a string here, unlike the int FolderID on other classes, so moving values
        /// across needs parsing or conversion.
        /// </summary>
        public string FolderID { get; set; }
        public int IsExpiresOn { get; set; }
        public List<Entities.DomainEntities.Metadata> lstCampaignMetadata { get; set; }
        public int TotalCount { get; set; }
        public int CartID { get; set; }
        public int ImageHeight { get; set; }
        public int ImageWidth { get; set; }
        /// <summary>
        /// IsRasterImage is a bool while the other Is-prefixed members are ints, so the two styles
        /// do not convert implicitly.
        /// </summary>
        public bool IsRasterImage { get; set; }
        public int ImageCategoryID { get; set; }
        public int IsArchived { get; set; }
        public List<Entities.DomainEntities.AssetDomainEntity> lstAssetDimension { get; set; }
        public int RasterImageId { get; set; }
        public int IsDownload { get; set; }
        public int IsActive { get; set; }
        /// <summary>
        /// These id members are single strings rather than arrays; any separator inside them is set
        /// by whoever builds the string.
        /// </summary>
        public string BusinessUnitIDs { get; set; }
        public string CountryIDs { get; set; }
        public string DepartmentIDs { get; set; }
        public string DocumentTypeIDs { get; set; }
        public string ImageIDList { get; set; }
        public string RasterIDList { get; set; }
    }
}
