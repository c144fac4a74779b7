/*
 * Data holder for document metadata and related upload input: the metadata detail list, hierarchy
 * ids in both single int and plural string form, file details, task and approver strings, paging
 * members, and FileInfoDomain lists for files and raster images. No member has logic; lists start
 * null and DateTime members read as DateTime.MinValue until set.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DocumentMetadataDomainEntity
    {
        public List<Entities.DomainEntities.MetadataDetailsDomainEntity> DocumentMetaData { get; set; }
        public int BusinessUnitID { get; set; }
        public string DocumentTypeIDs { get; set; }
        public int ID { get; set; }
        public int DepartmentID { get; set; }
        public string FileDataID { get; set; }
        public List<string> MetadaInfoOnPagePost { get; set; }
        public string ActionType { get; set; }
        public int CountryID { get; set; }
        public int DocumentTypeID { get; set; }
        public string FriendlyFileName { get; set; }
        public int UserID { get; set; }
        public string DocumentDescription { get; set; }
        public string HeroImage { get; set; }
        public string CallOutImage { get; set; }
        public string AssetList { get; set; }
        public string TaskDueDateDisplay { get; set; }
        public DateTime AutoPublishDate { get; set; }
        public string FileName { get; set; }
        public string FileExt { get; set; }
        public List<string> UserMetadataInfo { get; set; }
        public string deleteImgIds { get; set; }
        public string PublicUrlImages { get; set; }
        public int FolderID { get; set; }
        public string WorkFlowLabels { get; set; }
        /// <summary>
        /// Label1Approvers through Label5Approvers are five separate strings rather than a
        /// collection, so each level is a fixed property.
        /// </summary>
        public string Label1Approvers { get; set; }
        public string Label2Approvers { get; set; }
        public int FileExtensionID { get; set; }
        public string TaskName { get; set; }
        public string Comment { get; set; }
        public string FileSize { get; set; }
        /// <summary>
        /// FileSize is text while FileSizeInKB is a decimal; nothing here derives one from the
        /// other.
        /// </summary>
        public decimal FileSizeInKB { get; set; }
        public string Label3Approvers { get; set; }
        public string Label4Approvers { get; set; }
        public string Label5Approvers { get; set; }
        public string TaskDescription { get; set; }
        public string SearchKeywords { get; set; }
        public DateTime ExpiryDate { get; set; }
        public string DraftUsers { get; set; }
        public string AssingedDraftUser { get; set; }
        public string DraftUserComment { get; set; }
        public int output { get; set; }
        public int IsAuthorise { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        /// <summary>
        /// BusinessUnitID, CountryID and DepartmentID are ints while these plural members are
        /// strings; setting one form does not fill the other.
        /// </summary>
        public string BusinessUnitIDs { get; set; }
        public string CountryIDs { get; set; }
        public string DepartmentIDs { get; set; }
        /// <summary>
        /// IsArchived is a bool but AdvIsArchived is a string, so the two are set and read
        /// separately.
        /// </summary>
        public bool IsArchived { get; set; }
        public string AdvIsArchived { get; set; }
        public List<Entities.DomainEntities.FileInfoDomain> RasterImages { get; set; }
        public List<Entities.DomainEntities.FileInfoDomain> Files { get; set; }
        public List<string> AccessRights { get; set; }
        public string FilesChanged { get; set; }
        public string VersionNo { get; set; }
        /// <summary>
        /// TaskDueDate is a DateTime while TaskDueDateDisplay is a string, and the two are not
        /// linked.
        /// </summary>
        public DateTime TaskDueDate { get; set; }
    }
}
