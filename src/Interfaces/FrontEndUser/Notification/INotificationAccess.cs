/*
 * Declares reads of notification lists and updates that set flags on chosen notifications.
 * Comment, version and draft-assignment notifications each have a parameterless read and a
 * separate update that takes the chosen IDs packed into one string and returns a ResultSet.
 */
using System.Data.SqlClient;
using Entities.ViewModelEntities.FrontEndUser.Notification;
using Entities.ViewModelEntities.Favourite;

namespace DAL.Interfaces.FrontEndUser.Notification
{
    public interface INotificationAccess
    {
        NotificationViewModelEntity.NotificationItems GetTaskNotificationItemsbkp();

        NotificationViewModelEntity.NotificationItems GetNotificationItems(string userID, int Counter, int selectedPage);

        NotificationViewModelEntity.NotificationItems GetDocumentNotificationItems();

        /// <summary>
        /// The task and document updates report their outcome as a bool, unlike the ResultSet
        /// returned by the string-based updates below.
        /// </summary>
        bool UpdateTaskNotificationItems(int notificationID, bool status);

        bool UpdateDocumentNotificationItems(int notificationID, bool status);

        NotificationViewModelEntity.NotificationItems GetNotificationData(string userID, int counter, int selectedPage);
        NotificationViewModelEntity.NotificationItems GetTaskNotificationItems();
        ResultSet UpdateNotificationTask(string arrayNotificationIds);

        /// <summary>
        /// This overload of GetNotificationData takes a CommonSearchItem in place of the separate
        /// counter and page arguments.
        /// </summary>
        NotificationViewModelEntity.NotificationItems GetNotificationData(string userID, CommonSearchItem objSearchItem);


        NotificationViewModelEntity.NotificationItems GetCommentNotification();
        ResultSet UpdateCommentEmailFlag(string arrCommIds);

        NotificationViewModelEntity.NotificationItems GetVersionNotification();
        ResultSet UpdateHistoryEmailSentFlag(string historyId);

        NotificationViewModelEntity.NotificationItems GetDraftAssignedNotificationItems();

        ResultSet UpdateDraftAssignedEmailSentFlag(string AssignedDraftIDs);
    }
}
