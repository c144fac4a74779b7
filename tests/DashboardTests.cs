/*
 * Tests the dashboard, notification and alert reads of the data layer using real workflow
 * activity. Each test builds a fresh place with an owner, an approver and another user. It saves
 * documents through SaveDocumentInfo, with or without approvers, adds comments or acts on tasks,
 * and then checks what each user sees. Documents saved without approvers behave as published and
 * produce document notifications, while naming approvers leaves a task waiting for them. The
 * helpers read back DocumentID and TaskID with SQL so assertions can compare IDs. Every name
 * carries the place's tag, and lists shared by all users are filtered on it before asserting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Favourite;
using Entities.ViewModelEntities.FrontEndUser.Alert;
using Entities.ViewModelEntities.FrontEndUser.Document;
using Entities.ViewModelEntities.FrontEndUser.Task;
using Entities.ViewModelEntities.FrontEndUser.UserComment;
using Xunit;

namespace Tests
{
    /// <summary>Dashboard, notifications and alerts, read from documents saved, commented and sent for approval.</summary>
    [Collection("Database")]
    public class DashboardTests
    {
        /// <summary>
        /// xUnit supplies this fixture through the "Database" collection, so these tests never run
        /// in parallel with the other database tests.
        /// </summary>
        private readonly Database db;

        public DashboardTests(Database db)
        {
            this.db = db;
        }

        /// <summary>A document type filed under new masters; an owner, an approver and another user with e-mails of their own.</summary>
        private class Place : Database.Place
        {
            public User Owner, Approver, Other;
        }

        /// <summary>
        /// Each test gets new masters and new users, so every per-user list for these users starts
        /// empty.
        /// </summary>
        private Place MakePlace(SQLDataAccessFactory factory) => db.NewPlace(new Place
        {
            Owner = db.AddUser(factory, 0, true), Approver = db.AddUser(factory, 0, true), Other = db.AddUser(factory, 0, true)
        }, new Metadata[0]);

        /// <summary>Saves a document as the owner (a new version when taskId is given; no due date when due is DateTime.MinValue); returns its DocumentID and TaskID.</summary>
        private (int Document, int Task) Save(SQLDataAccessFactory factory, Place p, string name, string approvers = null,
            DateTime? due = null, DateTime? expiry = null, int taskId = 0, string comment = null, string level2 = null)
        {
            // WorkFlowLabels holds the number of approval levels: "0" without approvers, "1" with
            // only Label1Approvers, "2" when level2 is given too. The due date defaults to a year
            // ahead, and DateTime.MinValue becomes null so the task is saved without one. The
            // expiry defaults to five years ahead.
            var entity = new DocumentMetadataDomainEntity
            {
                ActionType = "Submit", BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType,
                FolderID = p.Sub, FileName = name + ".pdf", FriendlyFileName = name, FileExt = "pdf",
                FileSize = "1 MB", FileSizeInKB = 1024, WorkFlowLabels = approvers == null ? "0" : level2 == null ? "1" : "2", Label1Approvers = approvers, Label2Approvers = level2,
                UserID = p.Owner.UserID, ID = taskId, TaskName = "Approve " + name, TaskDescription = "Check " + name,
                TaskDueDateDisplay = due == DateTime.MinValue ? null : (due ?? DateTime.Today.AddYears(1)).ToString("yyyy-MM-dd"), DocumentDescription = "About " + name,
                Comment = comment, MetadaInfoOnPagePost = new List<string>(), UserMetadataInfo = new List<string>(),
                AccessRights = new List<string>(), AutoPublishDate = DateTime.Today, ExpiryDate = expiry ?? DateTime.Today.AddYears(5)
            };
            // The returned entity's FileDataID is the only link back to the saved row, so the
            // DocumentID is looked up in Assets by that key.
            var saved = factory.GetDocumentInterface().SaveDocumentInfo(entity);
            int document = db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0", saved.FileDataID);
            // MAX(TaskID) picks the document's newest task, so after a new version saved with
            // taskId the latest task is returned.
            return (document, db.Id("SELECT MAX(TaskID) FROM Tasks WHERE DocumentID = @p0", document));
        }

        /// <summary>
        /// Each comment save must report exactly one row.
        /// </summary>
        private void Comment(SQLDataAccessFactory factory, int document, User by, string text) =>
            Assert.Equal(1, factory.GetDocumentInterface().SaveDocumentComment(new DocumentViewModelEntity { DocumentID = document, PostComment = text, UpdatedBy = by.UserID }));

        /// <summary>
        /// action is sent as SubmitedBy; the tests use 1 to approve and 2 to reject. Any positive
        /// result counts as success.
        /// </summary>
        private void Act(SQLDataAccessFactory factory, int task, User user, int action) =>
            Assert.True(factory.GetTaskInterface().UpdateTaskStatus(new TaskViewModelEntity { TaskID = task, UserId = user.UserID, SubmitedBy = action }) > 0);

        [Fact]
        public void DashboardTasksAreTheTasksWaitingForTheUserSortedWithTheirFolderPath()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                // Beta is saved first with a fixed due date and Alpha second with the default one,
                // and both wait for the approver.
                var beta = Save(factory, p, "Beta " + p.Tag, approvers: p.Approver.UserID.ToString(), due: new DateTime(2031, 5, 6));
                var alpha = Save(factory, p, "Alpha " + p.Tag, approvers: p.Approver.UserID.ToString());
                var dashboard = factory.GetDashboardInterface();

                // The approver's tasks come newest first, so Alpha's task comes before Beta's.
                // Beta's item carries its title, task name, creator, due date, folder, a total of
                // two tasks and status 1.
                var items = dashboard.GetTaskItems(p.Approver.UserID.ToString()).lstTaskDetailNode;
                Assert.Equal(new[] { alpha.Task, beta.Task }, items.Select(t => t.TaskTaskID));
                Assert.Equal(new object[] { "Beta " + p.Tag, "Approve Beta " + p.Tag, p.Owner.UserName, new DateTime(2031, 5, 6), p.Sub, 2, 1 },
                    new object[] { items[1].TaskTitle, items[1].TaskTaskName, items[1].TaskCreatedBy, items[1].TaskDueDate, items[1].TaskFolderID, items[1].TaskCount, items[1].TaskStatusID });
                // The owner has no task waiting, so the owner's list is empty.
                Assert.Empty(dashboard.GetTaskItems(p.Owner.UserID.ToString()).lstTaskDetailNode);

                // Sorting by Title with "1" puts Beta before Alpha and "0" puts Alpha first; the
                // value "2" gives an empty list.
                Assert.Equal(new[] { beta.Task, alpha.Task }, dashboard.GetSortedTaskItems(p.Approver.UserID.ToString(), "Title", "1").lstTaskDetailNode.Select(t => t.TaskTaskID));
                Assert.Equal(new[] { alpha.Task, beta.Task }, dashboard.GetSortedTaskItems(p.Approver.UserID.ToString(), "Title", "0").lstTaskDetailNode.Select(t => t.TaskTaskID));
                Assert.Empty(dashboard.GetSortedTaskItems(p.Approver.UserID.ToString(), "Title", "2").lstTaskDetailNode);
                // GetFolderName is public on DashboardAccess but not part of IDashboardAccess, so it is reached by reflection.
                Assert.Equal("Top>Sub", dashboard.GetType().GetMethod("GetFolderName").Invoke(dashboard, new object[] { items[0].TaskFolderID }));

                // Page 1 holds the ten newest of the eleven tasks; every item carries the total.
                for (int i = 0; i < 9; i++) Save(factory, p, "More " + i + " " + p.Tag, approvers: p.Approver.UserID.ToString());
                // There are now eleven waiting tasks. The first page holds ten and leaves out
                // Beta, the oldest, and each item reports 11 tasks and 2 pages (11 over 10,
                // rounded up).
                var page = dashboard.GetTaskItems(p.Approver.UserID.ToString()).lstTaskDetailNode;
                Assert.Equal(10, page.Count);
                Assert.DoesNotContain(page, t => t.TaskTaskID == beta.Task);
                Assert.All(page, t => Assert.Equal(11, t.TaskCount));
                Assert.All(page, t => Assert.Equal(2, t.TaskPageCount));

                // A task saved without a due date comes back with DateTime.MinValue, in both the
                // plain and the sorted lists.
                var undated = Save(factory, p, "Undated " + p.Tag, approvers: p.Approver.UserID.ToString(), due: DateTime.MinValue);
                Assert.Equal(DateTime.MinValue, dashboard.GetTaskItems(p.Approver.UserID.ToString()).lstTaskDetailNode.Single(t => t.TaskTaskID == undated.Task).TaskDueDate);
                Assert.Equal(DateTime.MinValue, dashboard.GetSortedTaskItems(p.Approver.UserID.ToString(), "Title", "0").lstTaskDetailNode.Single(t => t.TaskTaskID == undated.Task).TaskDueDate);
            }
        }

        [Fact]
        public void TheWorkflowMovesTaskNotificationsFromLevelToLevelAndEndsWithADocumentNotification()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                // Flow needs the approver at level 1 and then Other at level 2; Refused has one
                // level only.
                var entity = Save(factory, p, "Flow " + p.Tag, approvers: p.Approver.UserID.ToString(), level2: p.Other.UserID.ToString());
                var rejected = Save(factory, p, "Refused " + p.Tag, approvers: p.Approver.UserID.ToString());
                // Writes each notification on the user's list as its type, its document or task ID
                // and its mail flag, so whole lists can be compared as strings.
                Func<User, List<string>> of = u => factory.GetDashboardInterface().GetNotificationItems(u.UserID.ToString(), 0, 1).lstNotificationNode
                    .Select(n => n.NotificationDataType + " " + n.Document_Task_ID + " " + n.MailSent).ToList();

                // Marking Flow's task as mailed shows as True on the approver's entry.
                factory.GetNotificationInterface().UpdateNotificationTask(entity.Task.ToString());
                Assert.Contains($"TASK {entity.Task} True", of(p.Approver));
                // Approving level 1 and rejecting the single-level task empties the approver's
                // list. The level-2 task reaches Other as unmailed, and the rejection becomes a
                // document notification for the owner.
                Act(factory, entity.Task, p.Approver, 1);
                Act(factory, rejected.Task, p.Approver, 2);
                Assert.Empty(of(p.Approver));
                Assert.Equal(new[] { $"TASK {entity.Task} False" }, of(p.Other));
                Assert.Equal(new[] { $"DOCUMENT {rejected.Document} False" }, of(p.Owner));

                // Final approval clears Other's list and adds an approved-document notification
                // for the owner. The two owner entries are compared sorted because their order is
                // not asserted.
                Act(factory, entity.Task, p.Other, 1);
                Assert.Empty(of(p.Other));
                Assert.Equal(new[] { $"DOCUMENT {entity.Document} False", $"DOCUMENT {rejected.Document} False" }.OrderBy(n => n), of(p.Owner).OrderBy(n => n));
                // The queued document notifications describe each outcome with the document name,
                // and Flow's names Other, the last approver.
                var messages = factory.GetNotificationInterface().GetDocumentNotificationItems().lstNotificationNode.Where(n => n.UserID == p.Owner.UserID).ToList();
                Assert.Equal(new[] { $"Document \"Flow {p.Tag}\" has been approved", $"Document \"Refused {p.Tag}\" has been rejected" }, messages.Select(n => n.NotificationDescription).OrderBy(m => m));
                Assert.Equal(p.Other.UserName, messages.Single(n => n.Document_Task_ID == entity.Document).Approved_Rejected_Published_By);
            }
        }

        [Fact]
        public void DashboardListsTheCommentsOnTheUsersDocumentsNewestFirstAndPaged()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var a = Save(factory, p, "Alpha " + p.Tag);
                var b = Save(factory, p, "Beta " + p.Tag);
                // Three comments from two users on the owner's two documents, in a known order for
                // the newest-first check.
                Comment(factory, a.Document, p.Other, "first");
                Comment(factory, b.Document, p.Approver, "second");
                Comment(factory, a.Document, p.Other, "third");
                var dashboard = factory.GetDashboardInterface();

                // The owner sees every comment on their documents, newest first, each carrying the
                // total of three. DocumentID comes back as a string. Other owns no document and so
                // sees none.
                var all = dashboard.GetUserCommentItems(p.Owner.UserID.ToString()).lstUserCommentNode;
                Assert.Equal(new[] { "third", "second", "first" }, all.Select(c => c.UserComment));
                Assert.Equal(new[] { "Alpha " + p.Tag + ".pdf", p.Approver.UserName }, new[] { all[0].FileName, all[1].UpdatedBy });
                Assert.Equal(b.Document.ToString(), all[1].DocumentID);
                Assert.All(all, c => Assert.Equal(3, c.TotalCount));
                Assert.Empty(dashboard.GetUserCommentItems(p.Other.UserID.ToString()).lstUserCommentNode);

                // Sorted by comment text ascending (first, second, third), page 2 of size 2 holds
                // only "third". Here FileName is the friendly name without the ".pdf" the
                // dashboard items show.
                var page = dashboard.GetUserCommentList(new UserCommentViewEntityModel.clsUserComment { UserID = p.Owner.UserID, CurrentPageIndex = 2, PageSize = 2, SortBy = "Comment", SortOrder = "ASC" });
                Assert.Equal(3, page.TotalCount);
                Assert.Equal(new[] { "third" }, page.lstUserCommentList.Select(c => c.UserComment));
                Assert.Equal("Alpha " + p.Tag, page.lstUserCommentList[0].FileName);
                // Without sort fields the list comes back newest first.
                var newest = dashboard.GetUserCommentList(new UserCommentViewEntityModel.clsUserComment { UserID = p.Owner.UserID, CurrentPageIndex = 1, PageSize = 2 });
                Assert.Equal(new[] { "third", "second" }, newest.lstUserCommentList.Select(c => c.UserComment));
            }
        }

        [Fact]
        public void CalendarListsPublishedDocumentsExpiringInTheRangeAndOneEventsInformation()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                // A random far-future start makes it unlikely that other tests' documents fall in
                // the range, and the tag filter drops any that do.
                var start = new DateTime(2040, 1, 1).AddDays(new Random().Next(3000));
                // Two documents expire inside the ten-day window and one outside it. A fourth
                // waits for approval inside it, and only the first two are expected.
                var first = Save(factory, p, "Soon " + p.Tag, expiry: start.AddDays(1));
                var second = Save(factory, p, "Later " + p.Tag, expiry: start.AddDays(5));
                Save(factory, p, "Outside " + p.Tag, expiry: start.AddDays(40));
                Save(factory, p, "Waiting " + p.Tag, approvers: p.Approver.UserID.ToString(), expiry: start.AddDays(2));
                var dashboard = factory.GetDashboardInterface();

                var events = dashboard.GetCalendarEvents(new CalendarEvents { startDate = start, endDate = start.AddDays(10) })
                    .Where(e => e.title.EndsWith(p.Tag)).ToList();
                // Events come in expiry order, and start is the expiry as a yyyy-MM-dd string.
                Assert.Equal(new[] { first.Document, second.Document }, events.Select(e => e.id));
                Assert.Equal(new[] { start.AddDays(1).ToString("yyyy-MM-dd"), start.AddDays(5).ToString("yyyy-MM-dd") }, events.Select(e => e.start));

                // The event info joins the document's master names from the place's tag with its
                // name and description.
                var info = dashboard.GetCalendarEventInfo(second.Document);
                Assert.Equal(new object[] { p.BU, "BU " + p.Tag, p.Country, "Country " + p.Tag, "Dept " + p.Tag, "Type " + p.Tag, "Later " + p.Tag, "About Later " + p.Tag },
                    new object[] { info.BUID, info.BUName, info.CountryID, info.CountryName, info.DepartmentName, info.DocumentTypeName, info.AssetName, info.CampaignDescription });
                Assert.Equal(second.Document, info.DocumentID);
                Assert.True(info.AssetNo > 0);
                // An unknown ID returns an empty info with DocumentID 0 instead of throwing.
                Assert.Equal(0, dashboard.GetCalendarEventInfo(-1).DocumentID);
            }
        }

        [Fact]
        public void DashboardNotificationsAreTheTasksWaitingForTheUserAndTheUsersPublishedDocuments()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var waiting = Save(factory, p, "Waiting " + p.Tag, approvers: p.Approver.UserID.ToString());
                var alpha = Save(factory, p, "Alpha " + p.Tag);
                var beta = Save(factory, p, "Beta " + p.Tag);
                var dashboard = factory.GetDashboardInterface();

                // The approver's only notification is the waiting task: type TASK with the task
                // ID, the owner as sender, not yet mailed, and SelectedPage echoing the third
                // argument, 3.
                var approver = dashboard.GetNotificationItems(p.Approver.UserID.ToString(), 0, 3).lstNotificationNode.Single();
                Assert.Equal(new object[] { "Waiting " + p.Tag + ".pdf", "TASK", waiting.Task, p.Owner.UserName, p.Approver.UserID, false, 3 },
                    new object[] { approver.DocumentName, approver.NotificationDataType, approver.Document_Task_ID, approver.Approved_Rejected_Published_By, approver.UserID, approver.MailSent, approver.SelectedPage });
                Assert.Contains("Approve Waiting", approver.NotificationDescription);

                // The owner's published documents come newest first as DOCUMENT notifications;
                // with 1 as the second argument only Beta is left.
                var owner = dashboard.GetNotificationItems(p.Owner.UserID.ToString(), 0, 1).lstNotificationNode;
                Assert.Equal(new[] { beta.Document, alpha.Document }, owner.Select(n => n.Document_Task_ID));
                Assert.All(owner, n => Assert.Equal("DOCUMENT", n.NotificationDataType));
                Assert.Equal(new[] { beta.Document }, dashboard.GetNotificationItems(p.Owner.UserID.ToString(), 1, 1).lstNotificationNode.Select(n => n.Document_Task_ID));

                // The dashboard version returns only Beta, but its count still covers both
                // documents.
                var counted = dashboard.GetDashboardNotificationItems(p.Owner.UserID.ToString(), 1, 1).lstNotificationNode.Single();
                Assert.Equal(2, counted.NotificationCount);
                Assert.Equal("Beta " + p.Tag + ".pdf", counted.DocumentName);

                // Title sorting with "0" is ascending; a sort field it does not know gives an
                // empty list.
                var sorted = dashboard.GetSortedNotificationItems(p.Owner.UserID.ToString(), "Title", "0", 1).lstNotificationNode;
                Assert.Equal(new[] { "Alpha " + p.Tag + ".pdf", "Beta " + p.Tag + ".pdf" }, sorted.Select(n => n.DocumentName));
                Assert.Empty(dashboard.GetSortedNotificationItems(p.Owner.UserID.ToString(), "Nothing", "0", 1).lstNotificationNode);
            }
        }

        [Fact]
        public void NotificationListsReadTheUsersNotificationsPagedAndSorted()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var alpha = Save(factory, p, "Alpha " + p.Tag);
                var beta = Save(factory, p, "Beta " + p.Tag);
                var gamma = Save(factory, p, "Gamma " + p.Tag);
                string user = p.Owner.UserID.ToString();

                // All three documents come newest first, each carrying the count of three.
                var firstPages = factory.GetNotificationInterface().GetNotificationItems(user, 1, 1).lstNotificationNode;
                Assert.Equal(new[] { gamma.Document, beta.Document, alpha.Document }, firstPages.Select(n => n.Document_Task_ID));
                Assert.All(firstPages, n => Assert.Equal(3, n.NotificationCount));

                // With arguments 5 and 2 only the newest, Gamma, is returned, still counting all
                // three and naming the owner as publisher.
                var latest = factory.GetNotificationInterface().GetNotificationData(user, 5, 2).lstNotificationNode.Single();
                Assert.Equal(new object[] { gamma.Document, 3, p.Owner.UserName }, new object[] { latest.Document_Task_ID, latest.NotificationCount, latest.Approved_Rejected_Published_By });

                // Titles descending run Gamma, Beta, Alpha, so page 2 of size 2 holds only Alpha,
                // typed "Approved", while the pager counts all three. A user with no documents
                // gets an empty page.
                var search = new CommonSearchItem { PageIndex = 2, PageSize = 2, SortBy = "Title", SortOrder = "DESC" };
                var page = factory.GetNotificationInterface().GetNotificationData(user, search);
                Assert.Equal(new[] { "Alpha " + p.Tag + ".pdf" }, page.lstNotificationNode.Select(n => n.DocumentName));
                Assert.Equal(new object[] { 3, "Approved", alpha.Document }, new object[] { page.Pagger.TotalRecords, page.lstNotificationNode[0].NotificationType, page.lstNotificationNode[0].Document_Task_ID });
                Assert.Empty(factory.GetNotificationInterface().GetNotificationData(p.Other.UserID.ToString(), search).lstNotificationNode);
            }
        }

        [Fact]
        public void TaskAndDocumentNotificationsLeaveTheirListsOnceMailed()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                // One waits for two approvers at one level, so it has two task notifications with
                // the same task ID. Two has one, and Published has only a document notification.
                var one = Save(factory, p, "One " + p.Tag, approvers: p.Approver.UserID + "," + p.Other.UserID);
                var two = Save(factory, p, "Two " + p.Tag, approvers: p.Approver.UserID.ToString());
                var published = Save(factory, p, "Published " + p.Tag);
                // Reads the task notifications still queued for this place, as IDs; the queue is
                // shared, so the tag filter is needed.
                Func<List<int>> taskIds = () => factory.GetNotificationInterface().GetTaskNotificationItems().lstNotificationNode
                    .Where(n => n.DocumentName.EndsWith(p.Tag)).Select(n => n.NotificationID).ToList();

                var tasks = factory.GetNotificationInterface().GetTaskNotificationItems().lstNotificationNode.Where(n => n.DocumentName.EndsWith(p.Tag)).ToList();
                Assert.Equal(new[] { one.Task, one.Task, two.Task }, tasks.Select(n => n.NotificationID).OrderBy(i => i));
                // Other's entry is picked by e-mail address. It carries type "Task", the document
                // name, the task description as its text and an unmailed flag. Its count is only
                // bounded below because the queue holds other tests' rows too.
                var toOther = tasks.Single(n => n.EmailID == p.Other.UserName + "@example.org");
                Assert.Equal(new object[] { one.Task, "Task", "One " + p.Tag, "Check One " + p.Tag, false },
                    new object[] { toOther.NotificationID, toOther.NotificationType, toOther.DocumentName, toOther.NotificationDescription, toOther.MailSent });
                Assert.True(toOther.NotificationCount >= 3);

                // Marking both tasks in one call reports 2 and empties the queue. Setting Two's
                // flag back to false queues it again, while One stays marked on the approver's
                // dashboard.
                var marked = factory.GetNotificationInterface().UpdateNotificationTask(one.Task + "," + two.Task);
                Assert.Equal(2, marked.Id);
                Assert.Empty(taskIds());
                Assert.True(factory.GetNotificationInterface().UpdateTaskNotificationItems(two.Task, false));
                Assert.Equal(new[] { two.Task }, taskIds());
                Assert.True(factory.GetDashboardInterface().GetNotificationItems(p.Approver.UserID.ToString(), 0, 1).lstNotificationNode.Single(n => n.Document_Task_ID == one.Task).MailSent);

                // The published document has one queued notification, keyed by its task ID and
                // pointing at the document and the owner. Marking it sent drops it from this
                // queue, though the backup listing still shows it.
                var documents = factory.GetNotificationInterface().GetDocumentNotificationItems().lstNotificationNode.Where(n => n.DocumentName.Contains(p.Tag)).ToList();
                var doc = documents.Single();
                Assert.Equal(new object[] { published.Task, published.Document, "DOCUMENT", p.Owner.UserID, false },
                    new object[] { doc.NotificationID, doc.Document_Task_ID, doc.NotificationDataType, doc.UserID, doc.MailSent });
                Assert.True(factory.GetNotificationInterface().UpdateDocumentNotificationItems(published.Task, true));
                Assert.DoesNotContain(factory.GetNotificationInterface().GetDocumentNotificationItems().lstNotificationNode, n => n.DocumentName.Contains(p.Tag));
                Assert.Contains(factory.GetNotificationInterface().GetTaskNotificationItemsbkp().lstNotificationNode, n => n.Document_Task_ID == published.Document);
            }
        }

        [Fact]
        public void CommentVersionAndDraftNotificationsLeaveTheirListsOnceMailed()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                // The second save, with taskId, makes a new version of the same document with its
                // own comment.
                var doc = Save(factory, p, "Doc " + p.Tag, approvers: p.Approver.UserID.ToString());
                Comment(factory, doc.Document, p.Other, "Looks fine " + p.Tag);
                Save(factory, p, "Doc v2 " + p.Tag, approvers: p.Approver.UserID.ToString(), taskId: doc.Task, comment: "Second " + p.Tag);
                var notifications = factory.GetNotificationInterface();

                // Both comments are queued in posting order, each naming the document by its
                // latest name and the owner as admin. CommentBy is a display name, not the user
                // name. Marking the first leaves only the second.
                var comments = notifications.GetCommentNotification().lstNotificationComment.Where(c => c.Comment.EndsWith(p.Tag)).ToList();
                Assert.Equal(new[] { "Looks fine " + p.Tag, "Second " + p.Tag }, comments.Select(c => c.Comment));
                Assert.Equal(new object[] { doc.Document, "Doc v2 " + p.Tag, p.Other.UserID, "Lovelace Ada", p.Owner.UserName, false },
                    new object[] { comments[0].DocumentID, comments[0].DocumentName, comments[0].CreatedBy, comments[0].CommentBy, comments[0].AdminUserName, comments[0].IsEmailSent });
                Assert.Equal(1, notifications.UpdateCommentEmailFlag(comments[0].CommentsID.ToString()).Id);
                Assert.Equal(new[] { comments[1].CommentsID }, notifications.GetCommentNotification().lstNotificationComment.Where(c => c.Comment.EndsWith(p.Tag)).Select(c => c.CommentsID));

                // The new version is queued as "2.0" with its comment. The first flag update
                // reports one row and a repeat reports zero, and the version leaves the queue.
                var version = notifications.GetVersionNotification().lstNotificationComment.Single(v => v.DocumentID == doc.Document);
                Assert.Equal(new object[] { "2.0", "Doc v2 " + p.Tag, "Second " + p.Tag, p.Owner.UserID, p.Owner.UserName },
                    new object[] { version.VersionNo, version.DocumentName, version.Comment, version.CreatedBy, version.AdminUserName });
                Assert.Equal(1, notifications.UpdateHistoryEmailSentFlag(version.DocumentHistoryID.ToString()).Id);
                Assert.Equal(0, notifications.UpdateHistoryEmailSentFlag(version.DocumentHistoryID.ToString()).Id);
                Assert.DoesNotContain(notifications.GetVersionNotification().lstNotificationComment, v => v.DocumentID == doc.Document);

                var documents = factory.GetDocumentInterface();
                // A draft with a fresh FileDataID is saved and then assigned to Other. Its
                // assignment row is the newest for that draft.
                var saved = documents.UpdateDraftInfo(new DocumentMetadataDomainEntity
                {
                    BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType, FolderID = p.Sub,
                    UserID = p.Owner.UserID, FileDataID = Guid.NewGuid().ToString(), FriendlyFileName = "Draft " + p.Tag, FileName = "draft.pdf", FileExt = "pdf",
                    WorkFlowLabels = "0", TaskDueDateDisplay = "2031-02-28", MetadaInfoOnPagePost = new List<string>(), UserMetadataInfo = new List<string>(),
                    AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(1)
                });
                int draft = db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0", saved.FileDataID);
                documents.AssignDraftUser(new AssignedDraftUserDomainEntity { DraftID = draft, AssignedTo = p.Other.UserID.ToString(), AssingedBy = p.Owner.UserID, Comment = "please finish" });
                int assigned = db.Id("SELECT MAX(AssignedDraftUserID) FROM AssignedDraftUsers WHERE DraftID = @p0", draft);
                // The assignment notification goes to Other's address with the assignment comment
                // as its text, unmailed until flagged.
                var drafts = notifications.GetDraftAssignedNotificationItems().lstNotificationNode.Where(n => n.DocumentName == "Draft " + p.Tag).ToList();
                var item = drafts.Single();
                Assert.Equal(new object[] { assigned, p.Other.UserName + "@example.org", "please finish", false },
                    new object[] { item.NotificationID, item.EmailID, item.NotificationDescription, item.MailSent });
                Assert.Equal(1, notifications.UpdateDraftAssignedEmailSentFlag(assigned.ToString()).Id);
                Assert.DoesNotContain(notifications.GetDraftAssignedNotificationItems().lstNotificationNode, n => n.DocumentName == "Draft " + p.Tag);
            }
        }

        [Fact]
        public void AlertsAreTheApproversTasksDueWithinTheIntervalAndTheirMailsAreMarkedSent()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                string approver = p.Approver.UserID.ToString();
                // Due dates are one day past and 3, 8 and 30 days ahead.
                var overdue = Save(factory, p, "Overdue " + p.Tag, approvers: approver, due: DateTime.Today.AddDays(-1));
                var soon = Save(factory, p, "Soon " + p.Tag, approvers: approver, due: DateTime.Today.AddDays(3));
                var later = Save(factory, p, "Later " + p.Tag, approvers: approver, due: DateTime.Today.AddDays(8));
                Save(factory, p, "Far " + p.Tag, approvers: approver, due: DateTime.Today.AddDays(30));

                // With 2 as the argument, the approver's dashboard shows the overdue, 3-day and
                // 8-day tasks in due-date order, but not the 30-day one. Only the overdue task has
                // IsAlert 1; each carries the total 3 and Selected echoing 2.
                var dashboard = factory.GetDashboardInterface().GetAlertItems(approver, 2).lstAlertNode;
                Assert.Equal(new[] { overdue.Task, soon.Task, later.Task }, dashboard.Select(a => a.TaskID));
                Assert.Equal(new[] { 1, 0, 0 }, dashboard.Select(a => a.IsAlert));
                Assert.Equal(new object[] { "Approve Soon " + p.Tag, "Check Soon " + p.Tag, DateTime.Today.AddDays(3), 3, 2 },
                    new object[] { dashboard[1].TaskName, dashboard[1].Description, dashboard[1].DueDate, dashboard[1].TotalAlert, dashboard[1].Selected });
                // The owner has no task and so no alerts.
                Assert.Empty(factory.GetDashboardInterface().GetAlertItems(p.Owner.UserID.ToString(), 1).lstAlertNode);

                // Page 2 of size 2 holds only the third alert, Later, still counting three in
                // total.
                var page = factory.GetAlertInterface().GetAlertItems(new AlertViewModelEntity.AlertItems { UserID = p.Approver.UserID, CurrentPageIndex = 2, PageSize = 2 });
                Assert.Equal(new[] { later.Task }, page.lstAlertNode.Select(a => a.TaskID));
                Assert.Equal(3, page.lstAlertNode[0].TotalAlert);

                // With dayInterval 5 only tasks due within five days are mailed, the overdue one
                // included. TotalRecords spans every user, so only a lower bound is asserted.
                var data = factory.GetAlertInterface().GetAlertMailData(new AlertViewModelEntity.AlertItems { dayInterval = 5, CurrentPageIndex = 1, PageSize = 1000 });
                var mine = data.lstAlertNode.Where(a => a.UserID == p.Approver.UserID).ToList();
                Assert.Equal(new[] { overdue.Task, soon.Task }, mine.Select(a => a.TaskID));
                Assert.Equal(new object[] { p.Approver.UserName, p.Approver.UserName + "@example.org", "Approve Overdue " + p.Tag, 1 }, new object[] { mine[0].UserName, mine[0].EmailID, mine[0].TaskName, mine[0].IsAlert });
                Assert.True(data.TotalRecords >= 2);

                // The alert mail holds the overdue task but not the 3-day one, and marking it sent
                // removes it.
                var mail = factory.GetAlertInterface().GetAlertMail().lstAlertNode.Single(a => a.TaskID == overdue.Task);
                Assert.Contains("Approve Overdue " + p.Tag, mail.Description);
                Assert.Equal(p.Approver.UserName + "@example.org", mail.EmailID);
                Assert.DoesNotContain(factory.GetAlertInterface().GetAlertMail().lstAlertNode, a => a.TaskID == soon.Task);
                Assert.True(factory.GetAlertInterface().UpdateAlertMailData(overdue.Task, true));
                Assert.DoesNotContain(factory.GetAlertInterface().GetAlertMail().lstAlertNode, a => a.TaskID == overdue.Task);

                // With eleven alerts every alert carries the page count of the total.
                for (int i = 0; i < 8; i++) Save(factory, p, "Due " + i + " " + p.Tag, approvers: approver, due: DateTime.Today.AddDays(9));
                // Eleven alerts returned on one page of 20 still report 2 pages, which matches
                // eleven rows in pages of ten, not the requested size; the dashboard list reports
                // the same.
                var eleven = factory.GetAlertInterface().GetAlertItems(new AlertViewModelEntity.AlertItems { UserID = p.Approver.UserID, CurrentPageIndex = 1, PageSize = 20 }).lstAlertNode;
                Assert.Equal(11, eleven.Count);
                Assert.All(eleven, a => Assert.Equal(2, a.PageCount));
                Assert.All(factory.GetDashboardInterface().GetAlertItems(approver, 2).lstAlertNode, a => Assert.Equal(2, a.PageCount));
            }
        }
    }
}
