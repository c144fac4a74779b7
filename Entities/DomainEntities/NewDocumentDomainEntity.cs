/*
 * Wide data holder for building a new document: the four hierarchy ids as ints and as plural
 * strings, several DictionaryEntry lists of choices, two ApproverDomainEntity levels, access
 * rights, file and task details, approver lists and check-out state. No member has logic; lists
 * and nested objects start null and DateTime members read as DateTime.MinValue until set.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class NewDocumentDomainEntity
    {
        public int BusinessUnitID { get; set; }
        public int CountryID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public int ID { get; set; }
        /// <summary>
        /// These lists use non-generic DictionaryEntry, so Key and Value are object-typed and need
        /// casts when read.
        /// </summary>
        public List<System.Collections.DictionaryEntry> lstMetaData { get; set; }
        public int CatalogGroupID { get; set; }
        public int FolderID { get; set; }
        public int MetadataID { get; set; }
        public int HasNext { get; set; }
        public string BusinessUnitIDs { get; set; }
        public int UserID { get; set; }
        public List<System.Collections.DictionaryEntry> lstCountry { get; set; }
        public List<System.Collections.DictionaryEntry> lstDepartment { get; set; }
        public List<System.Collections.DictionaryEntry> lstDocumentType { get; set; }
        /// <summary>
        /// LevelOneApprovers and LevelTwoApprovers are fixed properties, while AllApprovers and
        /// SelectedApprovers hold NewApproverDomainEntity items that each carry their own LevelID.
        /// </summary>
        public Entities.DomainEntities.ApproverDomainEntity LevelOneApprovers { get; set; }
        public Entities.DomainEntities.ApproverDomainEntity LevelTwoApprovers { get; set; }
        public string CountryIDs { get; set; }
        public string DepartmentIDs { get; set; }
        public List<System.Collections.DictionaryEntry> lstBusinessUnit { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// lstAccessRight and AccessRight are separate members: this one holds DictionaryEntry
        /// pairs, the other typed AccessRight rows.
        /// </summary>
        public List<System.Collections.DictionaryEntry> lstAccessRight { get; set; }
        public string FriendlyFileName { get; set; }
        public string DocumentDescription { get; set; }
        public string FileNameHero { get; set; }
        public string FileNameCallout { get; set; }
        public DateTime DueDate { get; set; }
        public string AutoPublishdate { get; set; }
        public List<Entities.DomainEntities.AccessRight> AccessRight { get; set; }
        public string FileDataID { get; set; }
        public string FileName { get; set; }
        public int FileExtensionID { get; set; }
        public string FileExtension { get; set; }
        public string PathHierarchy { get; set; }
        public string VersionNo { get; set; }
        public string ExpiryDate { get; set; }
        public int IsApprover { get; set; }
        public string TaskName { get; set; }
        public int MaxAllowedLevel { get; set; }
        public string Comment { get; set; }
        public string Owner { get; set; }
        public DateTime CreatedOn { get; set; }
        public string FileSize { get; set; }
        /// <summary>
        /// FileSize is text and FileSizeInKB a decimal; nothing here derives one from the other.
        /// </summary>
        public decimal FileSizeInKB { get; set; }
        public string TaskDescription { get; set; }
        /// <summary>
        /// AssetNo is a string here, unlike the long AssetNo on AssetDomainEntity, so copying
        /// between them needs conversion.
        /// </summary>
        public string AssetNo { get; set; }
        public string SearchKeywords { get; set; }
        public List<Entities.DomainEntities.FileInfoDomain> Files { get; set; }
        public List<Entities.DomainEntities.NewApproverDomainEntity> AllApprovers { get; set; }
        public List<Entities.DomainEntities.NewApproverDomainEntity> SelectedApprovers { get; set; }
        /// <summary>
        /// TaskDueDate is a string while DueDate is a DateTime; they are not kept in step.
        /// </summary>
        public string TaskDueDate { get; set; }
        public int Type { get; set; }
        public int IsRow { get; set; }
        public List<System.Collections.DictionaryEntry> lstSuppliers { get; set; }
        public List<System.Collections.DictionaryEntry> lstLanguage { get; set; }
        public List<System.Collections.DictionaryEntry> lstMaterial { get; set; }
        public int WorkFlowLevels { get; set; }
        /// <summary>
        /// AutoPublishdateType is a DateTime and AutoPublishdate is text; setting one leaves the
        /// other unchanged.
        /// </summary>
        public DateTime AutoPublishdateType { get; set; }
        public string AssetName { get; set; }
        public int IsCheckedOut { get; set; }
        public string CheckedOutUserName { get; set; }
        public int CheckedOutBy { get; set; }
        /// <summary>
        /// CheckedOutDate is non-nullable, so it reads DateTime.MinValue until set, whatever
        /// IsCheckedOut holds.
        /// </summary>
        public DateTime CheckedOutDate { get; set; }
        public int OwnerID { get; set; }
    }
}
