/*
 * Gathers everything about one task in a single object: the document with its scope names and IDs,
 * file data, owner, checkout state, dates, approvers for each level, and lists of metadata, access
 * rights, comments, images, workflow history, versions and per-level task information. None of the
 * list properties is initialized, so each one is null until a caller fills it.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class TaskDetail
    {
        public List<Entities.DomainEntities.Metadata> MetadataInfo { get; set; }
        public int TaskID { get; set; }
        public string VersionNo { get; set; }
        public string BusinessUnitName { get; set; }
        /// <summary>
        /// Unlike TaskID, OwnerId and DocumentId, these scope IDs are strings, as are
        /// DocumentTypeID and FileDataID, so comparing them with int IDs elsewhere needs parsing.
        /// </summary>
        public string BusinessUnitId { get; set; }
        public string CountryName { get; set; }
        public string CountryID { get; set; }
        public string DepartmentName { get; set; }
        public string DepartmentID { get; set; }
        public string DocumentDescription { get; set; }
        public string DocumentTypeName { get; set; }
        public string DocumentTypeID { get; set; }
        public string DocumentName { get; set; }
        public string TaskName { get; set; }
        public DateTime DueDate { get; set; }
        public string AssetName { get; set; }
        public string TaskDescription { get; set; }
        public string FileDataID { get; set; }
        public string FileName { get; set; }
        public string FileSize { get; set; }
        public string PhysicalFileName { get; set; }
        public DateTime CreatedOn { get; set; }
        public string Owner { get; set; }
        public int OwnerId { get; set; }
        public string StatusName { get; set; }
        /// <summary>
        /// IsCheckedOut is an int rather than a bool, so the type accepts any value the filling
        /// code stores; CheckedOutBy and CheckedOutID hold the name and ID of the holder
        /// separately.
        /// </summary>
        public int IsCheckedOut { get; set; }
        public string CheckedOutBy { get; set; }
        public int CheckedOutID { get; set; }
        public DateTime AutoPublishDateDateType { get; set; }
        /// <summary>
        /// ExpiryDate and HighestVersion are plain strings, while DueDate, CreatedOn and
        /// AutoPublishDateDateType are DateTime values that default to DateTime.MinValue when
        /// unset.
        /// </summary>
        public string ExpiryDate { get; set; }
        public string HighestVersion { get; set; }
        public List<Entities.DomainEntities.AccessRight> lstAccessRight { get; set; }
        public int IsApprovedOrRejected { get; set; }
        public string FolderHirarchy { get; set; }
        public List<Entities.DomainEntities.CommentDetails> Comments { get; set; }
        public int DocumentId { get; set; }
        public List<Entities.DomainEntities.ImageDetails> lstImageDetail { get; set; }
        public List<Entities.DomainEntities.WorkFlowHistory> lstWorkflowhistory { get; set; }
        public List<Entities.ViewModelEntities.FrontEndUser.Task.TaskApprovalDetail> lstCurrentTaskFlow { get; set; }
        public List<Entities.DomainEntities.TaskVersion> lstTaskVersion { get; set; }
        public List<Entities.ViewModelEntities.FrontEndUser.Task.TaskInformationByLevel> lstTaskInformationByLevel { get; set; }
        /// <summary>
        /// Five approver strings, one for each level, sit beside lstTaskInformationByLevel, and
        /// nothing in this type keeps the two in step.
        /// </summary>
        public string Level1Approvers { get; set; }
        public string Level2Approvers { get; set; }
        public string Level3Approvers { get; set; }
        public string Level4Approvers { get; set; }
        public string Level5Approvers { get; set; }
    }
}
