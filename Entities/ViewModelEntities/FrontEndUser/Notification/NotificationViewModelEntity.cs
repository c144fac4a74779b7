/*
 * Groups three nested classes under an outer class with no members of its own. NotificationItems
 * carries a list of clsNotification, a list of CommentNotification and a Pagger; unlike the Pagger
 * on FavouriteDocuments, this one has no initializer, so it is null until set, as are both lists.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Notification
{
    public class NotificationViewModelEntity
    {

        public class NotificationItems
        {
            public List<Entities.ViewModelEntities.FrontEndUser.Notification.NotificationViewModelEntity.clsNotification> lstNotificationNode { get; set; }
            public Entities.ViewModelEntities.Favourite.Pagger Pagger { get; set; }
            public List<Entities.ViewModelEntities.FrontEndUser.Notification.NotificationViewModelEntity.CommentNotification> lstNotificationComment { get; set; }
        }

        /// <summary>
        /// clsNotification holds the users on both ends as KeyValue pairs and the task as a
        /// KeyValueDetail, all three null until assigned; PageSize, PageCount and SelectedPage sit
        /// on each notification, not on NotificationItems.
        /// </summary>
        public class clsNotification
        {
            public string DocumentName { get; set; }
            public string Approved_Rejected_Published_By { get; set; }
            public DateTime Approved_Rejected_Published_On { get; set; }
            public int Document_Task_ID { get; set; }
            public string EmailID { get; set; }
            public int NotificationCount { get; set; }
            public int NotificationID { get; set; }
            public string NotificationType { get; set; }
            public Entities.ViewModelEntities.Favourite.KeyValue ToUser { get; set; }
            public Entities.ViewModelEntities.Favourite.KeyValue FromUser { get; set; }
            public Entities.ViewModelEntities.Favourite.KeyValueDetail TaskDetail { get; set; }
            /// <summary>
            /// MailSent is a bool; the matching flag on CommentNotification is IsEmailSent.
            /// </summary>
            public bool MailSent { get; set; }
            public string NotificationDescription { get; set; }
            public string NotificationDataType { get; set; }
            public int UserID { get; set; }
            public int PageSize { get; set; }
            public int PageCount { get; set; }
            public int SelectedPage { get; set; }
        }

        /// <summary>
        /// CommentNotification keeps creator and updater as int ids but CommentBy and AdminUserName
        /// as strings, and VersionNo is a string, not a number; unset DateTime fields stay
        /// DateTime.MinValue.
        /// </summary>
        public class CommentNotification
        {
            public int CommentsID { get; set; }
            public int DocumentID { get; set; }
            public string DocumentName { get; set; }
            public string DocumentDescription { get; set; }
            public DateTime UpdatedOn { get; set; }
            public int UpdatedBy { get; set; }
            public bool IsEmailSent { get; set; }
            public int CreatedBy { get; set; }
            public DateTime CreatedOn { get; set; }
            public string CommentBy { get; set; }
            public string AdminUserName { get; set; }
            public string Comment { get; set; }
            public int DocumentHistoryID { get; set; }
            public string VersionNo { get; set; }
        }
    }
}
