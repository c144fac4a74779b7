/*
 * Declares per-user dashboard reads keyed by a string user id: alerts, notifications, user
 * comments and tasks. Some have page, counter or sort-field and sort-order variants. It also
 * covers calendar events and the event detail for a document id.
 */
using Entities.ViewModelEntities.FrontEndUser.Alert;
using Entities.ViewModelEntities.FrontEndUser.Notification;
using Entities.ViewModelEntities.FrontEndUser.Task;
using Entities.ViewModelEntities.FrontEndUser.UserComment;
using System.Collections.Generic;
using Entities.DomainEntities;

namespace DAL.Interfaces.FrontEndUser.Dashboard
{
    public interface IDashboardAccess
    {
        AlertViewModelEntity.AlertItems GetAlertItems(string userID,int selectedPage);
        /// <summary>
        /// GetDashboardNotificationItems and GetNotificationItems share the same parameter types
        /// and return type, so only the method name decides which one runs.
        /// </summary>
        NotificationViewModelEntity.NotificationItems GetDashboardNotificationItems(string userID,int counter,int selectedPage);
        UserCommentViewEntityModel.UserCommentItems GetUserCommentItems(string userID);
        TaskViewModelEntity.TaskItems GetTaskItems(string userID);
        TaskViewModelEntity.TaskItems GetSortedTaskItems(string userID,string SortBy,string SortOrder);
        NotificationViewModelEntity.NotificationItems GetNotificationItems(string userID, int Counter, int selectedPage);
        NotificationViewModelEntity.NotificationItems GetSortedNotificationItems(string userID, string SortBy, string SortOrder, int selectedPage);
        UserCommentViewEntityModel.clsUserComment GetUserCommentList(UserCommentViewEntityModel.clsUserComment objComment);
        void OnTheFly();
        List<CalendarEvents> GetCalendarEvents(CalendarEvents objEvent);
        AssetDomainEntity GetCalendarEventInfo(int DocumentID);
    }
}
