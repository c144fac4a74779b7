/*
 * Wide data holder that serves both as one document row and as a page of them: lstDocuments and
 * Documents hold instances of this same class alongside paging, sorting and TotalCount members. It
 * nests BusinessUnit, CountryDetails, DepartmentDetails, DocumentType and Folder objects and also
 * carries flat id strings for the same levels, and nothing keeps the two forms in step. Lists,
 * nested objects and fileData start null; ints default to zero and DateTime members to
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DocumentDetails
    {
        /// <summary>
        /// lstDocuments and the later Documents are two separate self-typed lists; filling one
        /// leaves the other null.
        /// </summary>
        public List<Entities.DomainEntities.DocumentDetails> lstDocuments { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int UserId { get; set; }
        public int TotalCount { get; set; }
        public Entities.DomainEntities.BusinessUnit BU { get; set; }
        public Entities.DomainEntities.CountryDetails Country { get; set; }
        public Entities.DomainEntities.DepartmentDetails Department { get; set; }
        public Entities.DomainEntities.DocumentType DocType { get; set; }
        public int DocumentID { get; set; }
        /// <summary>
        /// Documentname and DocumentName differ only by case and are separate properties; a value
        /// set on one is not visible through the other.
        /// </summary>
        public string Documentname { get; set; }
        public Entities.DomainEntities.Folder flders { get; set; }
        public string FolderIDPath { get; set; }
        public string FolderNamePath { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
        public int IsDraft { get; set; }
        public string FileDataID { get; set; }
        public string FileExtn { get; set; }
        public string ImagePath { get; set; }
        public int SeletedFormat { get; set; }
        public string DocumentDescription { get; set; }
        public string FileSize { get; set; }
        public string PhysicalFileName { get; set; }
        public List<Entities.DomainEntities.Metadata> MetadataInfo { get; set; }
        public string VersionNo { get; set; }
        public int TaskID { get; set; }
        public string DocumentName { get; set; }
        public string DocumentComment { get; set; }
        public string PublishedBy { get; set; }
        public string Owner { get; set; }
        /// <summary>
        /// OwnerId and OwnerID are likewise two distinct int properties that hold independent
        /// values.
        /// </summary>
        public int OwnerId { get; set; }
        public string HighestVersion { get; set; }
        /// <summary>
        /// These four ids are strings, unlike the int ids inside the nested BU, Country, Department
        /// and DocType objects, so copying between them needs conversion.
        /// </summary>
        public string BusinessUnitId { get; set; }
        public string CountryID { get; set; }
        public string DepartmentID { get; set; }
        public string DocumentTypeID { get; set; }
        public int UserGroupID { get; set; }
        public int IsRead { get; set; }
        public int IsWrite { get; set; }
        public int IsDownLoad { get; set; }
        public int IsComment { get; set; }
        public int IsArchived { get; set; }
        public string SearchKeyword { get; set; }
        public int IsDocumentApprover { get; set; }
        public string FolderHirarchy { get; set; }
        public int DraftID { get; set; }
        /// <summary>
        /// AutoPublishDateDateType is a DateTime while ExpiryDate is a string, so the two dates are
        /// read and compared differently.
        /// </summary>
        public DateTime AutoPublishDateDateType { get; set; }
        public string ExpiryDate { get; set; }
        public string AssignedTo { get; set; }
        public List<Entities.ViewModelEntities.Exchange.ExchangeCommentDetail> lstExchangeComment { get; set; }
        /// <summary>
        /// fileData holds the raw file bytes in memory, so the whole content travels with the
        /// object wherever it is passed.
        /// </summary>
        public byte[] fileData { get; set; }
        public List<Entities.DomainEntities.WorkFlowHistory> lstWorkflowhistory { get; set; }
        public List<Entities.DomainEntities.CommentDetails> Comments { get; set; }
        public List<Entities.DomainEntities.DocumentDetails> Documents { get; set; }
        public List<Entities.DomainEntities.TaskVersion> lstTaskVersion { get; set; }
        public List<Entities.DomainEntities.ImageDetails> lstImageDetail { get; set; }
        /// <summary>
        /// ActionList and ActionTimeList are single strings; any pairing between their entries is
        /// up to whoever fills them.
        /// </summary>
        public string ActionList { get; set; }
        public string ActionTimeList { get; set; }
        public int ActionTypeID { get; set; }
        public string UserName { get; set; }
        public int UniqueGroupAuditID { get; set; }
        public string fileName { get; set; }
        public int OwnerID { get; set; }
    }
}
