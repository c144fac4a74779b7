/*
 * The outer class carries the values for acting on one task: task and user ids, submitter and
 * publisher ids, a comment with its unique and physical file names and extension. It also nests
 * TaskItems, a page of clsTaskDetail rows with its paging and search input, and clsTaskDetail, one
 * flat task row; all values are plain settable properties.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Task
{
    public class TaskViewModelEntity
    {
        public int TaskID { get; set; }
        public int UserId { get; set; }
        public int SubmitedBy { get; set; }
        public string PostComment { get; set; }
        public string UniqueCommentFileName { get; set; }
        public string PhysicalCommentFileName { get; set; }
        public string FileExtension { get; set; }
        public int PublishedBy { get; set; }

        /// <summary>
        /// lstTaskDetailNode is null until assigned; TotalRecord here is spelled without the final
        /// s used by TotalRecords elsewhere, and SortBy is a free string.
        /// </summary>
        public class TaskItems
        {
            public List<Entities.ViewModelEntities.FrontEndUser.Task.TaskViewModelEntity.clsTaskDetail> lstTaskDetailNode { get; set; }
            public int UserID { get; set; }
            public int PageNo { get; set; }
            public int PageSize { get; set; }
            public string SearchKeyword { get; set; }
            public string SortBy { get; set; }
            public int TotalRecord { get; set; }
        }

        /// <summary>
        /// Each row repeats TaskCount, TaskPageSize and TaskPageCount, so the paging figures travel
        /// with every row rather than once on TaskItems.
        /// </summary>
        public class clsTaskDetail
        {
            public string TaskTitle { get; set; }
            public DateTime TaskCretedOn { get; set; }
            public string TaskCreatedBy { get; set; }
            public string TaskStatus { get; set; }
            public string TaskCheckedOutBy { get; set; }
            /// <summary>
            /// TaskCheckStatus and TaskIsCheckedOut are two separate bools; neither is derived from
            /// the other or from TaskCheckedOutBy.
            /// </summary>
            public bool TaskCheckStatus { get; set; }
            public int TaskCount { get; set; }
            public int TaskPageSize { get; set; }
            public int TaskPageCount { get; set; }
            public string TaskBUName { get; set; }
            public string TaskCountryName { get; set; }
            public string TaskDepartmentName { get; set; }
            public string TaskDocumentTypeName { get; set; }
            public int TaskFolderID { get; set; }
            public int TaskTaskID { get; set; }
            public bool TaskIsCheckedOut { get; set; }
            public string TaskFolderHierarchy { get; set; }
            public string TaskFileDataID { get; set; }
            /// <summary>
            /// TaskFileExtensionID is a string, like TaskFileDataID, despite its ID suffix.
            /// </summary>
            public string TaskFileExtensionID { get; set; }
            public DateTime TaskDueDate { get; set; }
            public string TaskTaskName { get; set; }
            public int TaskStatusID { get; set; }
            public DateTime TaskUpdatedOn { get; set; }
            public string PhysicalFileName { get; set; }
            public string DefaultImageName { get; set; }
            /// <summary>
            /// BUID, CountryID, DepartmentID and DocumentTypeID are int ids kept beside the name
            /// strings TaskBUName, TaskCountryName, TaskDepartmentName and TaskDocumentTypeName.
            /// </summary>
            public int BUID { get; set; }
            public int CountryID { get; set; }
            public int DepartmentID { get; set; }
            public int DocumentTypeID { get; set; }
            /// <summary>
            /// Selected is an int, not a bool, as on clsAlert.
            /// </summary>
            public int Selected { get; set; }
        }
    }
}
