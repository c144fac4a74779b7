/*
 * Declares task data access for the front end. It covers listing and sorting tasks, loading one
 * task with its comments, approval levels, versions and images, checking tasks out, changing
 * status and access rights, and batch lists for approver e-mails and automatic publishing. Seven
 * reads take and return a TaskDetail, so the caller sets the identifying fields on the argument
 * and reads results from the returned object.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data.SqlClient;
using Entities.ViewModelEntities.FrontEndUser.Task;
using Entities.DomainEntities;

namespace DAL.Interfaces.FrontEndUser.Task
{
    public interface ITaskAccess
    {
        TaskViewModelEntity.TaskItems GetTaskDetail(TaskViewModelEntity.TaskItems objTaskDetail);
        /// <summary>
        /// The tasks to check out are packed into the one CheckedTask string, and the outcome comes
        /// back as a string.
        /// </summary>
        string CheckOutTask(string userID, string CheckedTask);
        TaskViewModelEntity.TaskItems sortTaskDetail(string userID, string SortBy, string SortOrder, int selectedPage);
        TaskDetail getTaskByTaskId(TaskDetail TaskDetailEntity);
        TaskDetail getCommentsByDocumentId(TaskDetail TaskDetailEntity);
        TaskDetail getCommentsByTaskId(TaskDetail TaskDetailEntity);
        TaskDetail GetTaskApprovalLevelDetaisById(TaskDetail TaskDetailEntity);
        string UpdateIsCheckedOut(TaskDetail TaskDetailEntity);
        int UpdateTaskStatus(TaskViewModelEntity TaskDetailVME);
     
        int InsertintotblDocuments(TaskViewModelEntity TaskDetailVME);
        TaskDetail GetTaskVesionByID(TaskDetail TaskDetailEntity);

        TaskDetail GetTaskInfoLevelwise(TaskDetail TaskDetailEntity);

        IList<EmailApprover> GetApproversForEmail();

        int SetApproverMailStatus(EmailApprover Approver);

        TaskDetail GetImageDetails(TaskDetail TaskDetailEntity);

        int UpdateTaskAccessRights(TaskAccessRight objTask);
        /// <summary>
        /// documentId and draftId default to 0, so a call with only a task ID is valid.
        /// IDocumentAccess.GetAccessRightbyDraft uses nullable IDs in the same role.
        /// </summary>
        List<AccessRight> GetAccessRight(int taskId, int documentId = 0, int draftId = 0);

        IList<AutoPublishTaskEntity> GetTaskListForPublish();

        /// <summary>
        /// Type is an int whose accepted values the signature does not define.
        /// </summary>
        int AutoPublishTask(int TaskID, int Type);

        TaskViewModelEntity.TaskItems GetAssignedDraftUserList(TaskViewModelEntity.TaskItems objTaskDetail);
    }
}
