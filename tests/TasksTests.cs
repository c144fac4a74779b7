/*
 * Integration tests that run the task data-access layer against a real database. Each test first
 * calls MakePlace to create fresh masters and a group, then adds users to that group. Documents
 * are saved through Save, which calls SaveDocumentInfo so that the workflow task is created as a
 * side effect. Save then reads the DocumentID and the newest TaskID back by FileDataID. The tests
 * move tasks through listing, check-out, approval or rejection via Act, the approver mail queue
 * and publishing, and check return counts and read-back fields. MakePlace must run before AddUser
 * and Save, because both read the ids it stores in fields.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DAL;
using Entities.DomainEntities;
using Entities.ViewModelEntities.FrontEndUser.Task;
using Xunit;
using TaskItems = Entities.ViewModelEntities.FrontEndUser.Task.TaskViewModelEntity.TaskItems;

namespace Tests
{
    /// <summary>
    /// Tests in the "Database" collection never run in parallel with each other, and xUnit passes
    /// the collection's shared Database fixture to the constructor.
    /// </summary>
    [Collection("Database")]
    public class TasksTests
    {
        /// <summary>
        /// Gives access to the shared fixture's helpers for creating masters, users and factories
        /// and for running scalar SQL queries.
        /// </summary>
        private readonly Database db;
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own ten-hex-character
        /// tag. The tag is appended to every name and used as the search keyword, so rows left
        /// behind by other tests do not match.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// Master and group ids created by MakePlace. They stay 0 until MakePlace runs, and Save
        /// and AddUser depend on them.
        /// </summary>
        private int bu, country, department, docType, topFolder, subFolder, group, metadata;
        /// <summary>
        /// Due date text sent as TaskDueDateDisplay. It is read back as 2030-01-31. One test sets
        /// it to null to save an undated task, and because each test has its own instance the null
        /// does not carry over to other tests.
        /// </summary>
        private string due = "2030-01-31";

        public TasksTests(Database db)
        {
            this.db = db;
        }

        /// <summary>The masters a document is filed under, saved through the master jobs: a place with a text metadata.</summary>
        private void MakePlace()
        {
            // Creates one Text metadata. Its id is registered on the place here and is also
            // embedded in the metadata strings that Save posts.
            metadata = db.SaveMetadata("Code " + tag, "Text");
            // The place is read back as "BU tag", "Country tag", "Dept tag", "Type tag", the
            // folder path "Top>Sub" and "Group tag". The tuple copies its ids into the fields.
            var p = db.NewPlace(new Database.Place { Tag = tag }, new[] { new Metadata { MetadataID = metadata } });
            (bu, country, department, docType, topFolder, subFolder, group) = (p.BU, p.Country, p.Department, p.DocType, p.Top, p.Sub, p.Group);
        }

        /// <summary>A user of the group named "firstName Lovelace".</summary>
        private User AddUser(SQLDataAccessFactory factory, string firstName) => db.AddUser(factory, group, firstName: firstName);

        /// <summary>Saves a document through SaveDocumentInfo, which starts its task; approvers by level. Returns (DocumentID, TaskID, FileDataID).</summary>
        private (int Document, int Task, string FileDataID) Save(SQLDataAccessFactory factory, User owner, string name, params User[] levels)
        {
            // WorkFlowLabels holds the number of approval levels. Level 1 and level 2 approvers
            // are taken from the levels array, and ElementAtOrDefault leaves a level null when
            // fewer users are passed, so this helper supports at most two levels. The text entry
            // posts the value "name-code". The file entry is read back under the name "Document"
            // with value "spec.txt", file id "F"+tag and extension "txt". The access right
            // "group,1,0,1,1" is read back as read=1, write=0, download=1, comment=1.
            var entity = new DocumentMetadataDomainEntity
            {
                ActionType = "Submit", BusinessUnitID = bu, CountryID = country, DepartmentID = department, DocumentTypeID = docType,
                FolderID = subFolder, FileName = name + ".pdf", FriendlyFileName = name, FileExt = "pdf", FileSize = "2 MB", FileSizeInKB = 2048,
                WorkFlowLabels = levels.Length.ToString(), Label1Approvers = levels.ElementAtOrDefault(0)?.UserID.ToString(),
                Label2Approvers = levels.ElementAtOrDefault(1)?.UserID.ToString(), UserID = owner.UserID, TaskName = "Approve " + name,
                TaskDueDateDisplay = due, TaskDescription = "Check " + name, DocumentDescription = "About " + name, Comment = "Please check " + name,
                MetadaInfoOnPagePost = new List<string> { $"text:{metadata}:{name}-code:0", $"file:{metadata}:spec.txt:F{tag}:txt:1 KB" },
                UserMetadataInfo = new List<string>(), AccessRights = new List<string> { group + ",1,0,1,1" },
                AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(5)
            };
            // The returned entity carries the FileDataID that links the stored asset to the new
            // task.
            var saved = factory.GetDocumentInterface().SaveDocumentInfo(entity);
            // Finds the asset row that SaveDocumentInfo wrote, by its FileDataID.
            int document = db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0", saved.FileDataID);
            // MAX(TaskID) picks the newest task of the document, which is the one just started by
            // the submit.
            return (document, db.Id("SELECT MAX(TaskID) FROM Tasks WHERE DocumentID = @p0", document), saved.FileDataID);
        }

        /// <summary>
        /// Read from app settings on every access. int.Parse throws if the key is missing or not a
        /// number.
        /// </summary>
        private static int TaskPageSize => int.Parse(ConfigurationManager.AppSettings["TaskPageSize"]);

        /// <summary>UpdateTaskStatus; true when the action was recorded (its count, as MariaDB sums a CALL's writes, is then above 0).</summary>
        private bool Act(SQLDataAccessFactory factory, int task, User user, int action, string comment = null) =>
            factory.GetTaskInterface().UpdateTaskStatus(new TaskViewModelEntity { TaskID = task, UserId = user.UserID, SubmitedBy = action, PostComment = comment }) > 0;

        /// <summary>
        /// GetApproversForEmail returns pending mails for all tasks in the database, so the result
        /// is filtered down to the one task under test.
        /// </summary>
        private List<EmailApprover> Mails(SQLDataAccessFactory factory, int task) =>
            factory.GetTaskInterface().GetApproversForEmail().Where(m => m.TaskID == task).ToList();

        [Fact]
        public void TaskListsOfAnApproverArePagedSortedAndNamedWithTheirFolders()
        {
            // The factory is disposed when the using block ends, after every call in the test.
            using (var factory = db.Factory())
            {
                MakePlace();
                var owner = AddUser(factory, "Owner");
                var approver = AddUser(factory, "Approver");
                // Beta is saved before Alpha, so sorting by name gives a different order from
                // insertion order.
                var beta = Save(factory, owner, "Beta " + tag, approver);
                var alpha = Save(factory, owner, "Alpha " + tag, approver);
                // This third task's only approver is the owner, so it must not appear in the
                // approver's lists.
                Save(factory, owner, "Other " + tag, owner);
                var tasks = factory.GetTaskInterface();

                // Page 1, filtered by the test's tag and sorted by document name ascending.
                var list = tasks.GetTaskDetail(new TaskItems { UserID = approver.UserID, PageNo = 1, PageSize = TaskPageSize, SearchKeyword = tag, SortBy = "DocumentName ASC" });
                Assert.Equal(2, list.TotalRecord);
                Assert.Equal(new[] { alpha.Task, beta.Task }, list.lstTaskDetailNode.Select(t => t.TaskTaskID));
                var first = list.lstTaskDetailNode[0];
                // TaskCount is the total number of matching tasks (2). TaskPageSize echoes the
                // configured size, and TaskPageCount is 1 because both tasks fit on one page. A
                // new task is "Pending" with status id 1.
                Assert.Equal(("Alpha " + tag, "Approve Alpha " + tag, owner.UserName, "Pending", 1, 2, TaskPageSize, 1),
                    (first.TaskTitle, first.TaskTaskName, first.TaskCreatedBy, first.TaskStatus, first.TaskStatusID, first.TaskCount, first.TaskPageSize, first.TaskPageCount));
                // The due date text "2030-01-31" comes back as a DateTime. A task nobody has
                // checked out reports false.
                Assert.Equal(("BU " + tag, "Country " + tag, "Dept " + tag, "Type " + tag, subFolder, alpha.FileDataID, new DateTime(2030, 1, 31), false),
                    (first.TaskBUName, first.TaskCountryName, first.TaskDepartmentName, first.TaskDocumentTypeName, first.TaskFolderID, first.TaskFileDataID, first.TaskDueDate, first.TaskIsCheckedOut));
                Assert.Equal((bu, country, department, docType), (first.BUID, first.CountryID, first.DepartmentID, first.DocumentTypeID));
                // GetFolderName is public on TaskAccess but not part of ITaskAccess, so it is reached by reflection.
                Assert.Equal("Top>Sub", tasks.GetType().GetMethod("GetFolderName").Invoke(tasks, new object[] { first.TaskFolderID }));
                // The dashboard is asked for the approver's tasks without a keyword. The approver
                // is a new user, so it sees the same two tasks in the same order.
                Assert.Equal(new[] { alpha.Task, beta.Task }, factory.GetDashboardInterface().GetTaskItems(approver.UserID.ToString()).lstTaskDetailNode.Select(t => t.TaskTaskID));

                // A page size of 1 with page 2 returns only the second item by name (Beta).
                // TotalRecord still counts every match, not just the page.
                var second = tasks.GetTaskDetail(new TaskItems { UserID = approver.UserID, PageNo = 2, PageSize = 1, SearchKeyword = tag, SortBy = "DocumentName ASC" });
                Assert.Equal((2, beta.Task), (second.TotalRecord, second.lstTaskDetailNode.Single().TaskTaskID));
                // A keyword that matches nothing gives an empty list rather than null.
                Assert.Empty(tasks.GetTaskDetail(new TaskItems { UserID = approver.UserID, PageNo = 1, PageSize = TaskPageSize, SearchKeyword = "nothing " + tag }).lstTaskDetailNode);

                // With "1" the titles come back in descending order, Beta then Alpha. The last
                // argument (3) is echoed as Selected on every item.
                var sorted = tasks.sortTaskDetail(approver.UserID.ToString(), "Title", "1", 3).lstTaskDetailNode;
                Assert.Equal(new[] { "Beta " + tag, "Alpha " + tag }, sorted.Select(t => t.TaskTitle));
                // The last three characters of PhysicalFileName are checked because the stored
                // file name keeps the pdf extension of FileName.
                Assert.All(sorted, t => Assert.Equal((3, 2, "pdf"), (t.Selected, t.TaskCount, t.PhysicalFileName.Substring(t.PhysicalFileName.Length - 3))));
                // With "0" the order is ascending, so sorting by task name gives Alpha then Beta.
                Assert.Equal(new[] { "Alpha " + tag, "Beta " + tag }, tasks.sortTaskDetail(approver.UserID.ToString(), "TaskName", "0", 1).lstTaskDetailNode.Select(t => t.TaskTitle));
                // A sort column the method does not know returns an empty list.
                Assert.Empty(tasks.sortTaskDetail(approver.UserID.ToString(), "Nothing", "0", 1).lstTaskDetailNode);

                // Eleven tasks, one with no due date: every item carries the page count of the total.
                for (int i = 0; i < 8; i++) Save(factory, owner, "More " + i + " " + tag, approver);
                // The next Save sends a null TaskDueDateDisplay, which produces a task with no due
                // date.
                due = null;
                var undated = Save(factory, owner, "Undated " + tag, approver);
                var byDate = tasks.sortTaskDetail(approver.UserID.ToString(), "CreatedOn", "0", 1).lstTaskDetailNode;
                // A missing due date is read back as DateTime.MinValue, not as an error.
                Assert.Equal(DateTime.MinValue, byDate.Single(t => t.TaskTaskID == undated.Task).TaskDueDate);
                // The approver now has 11 tasks (2 + 8 + 1). With the configured page size they
                // span 2 pages, and both listing methods report that page count on each item.
                Assert.All(byDate, t => Assert.Equal(2, t.TaskPageCount));
                Assert.All(tasks.GetTaskDetail(new TaskItems { UserID = approver.UserID, PageNo = 1, PageSize = TaskPageSize, SearchKeyword = tag }).lstTaskDetailNode, t => Assert.Equal(2, t.TaskPageCount));
            }
        }

        [Fact]
        public void AssignedDraftsListTheDraftsOfTheUser()
        {
            using (var factory = db.Factory())
            {
                MakePlace();
                var owner = AddUser(factory, "Owner");
                var assignee = AddUser(factory, "Assignee");
                var documents = factory.GetDocumentInterface();
                // Draft B is created first, so the name-sorted list comes back in reverse order of
                // creation.
                var drafts = new[] { "Draft B " + tag, "Draft A " + tag }.Select(name =>
                {
                    // UpdateDraftInfo stores a draft with a fresh FileDataID and no workflow
                    // levels ("0"). It is read back only through the returned FileDataID.
                    var draft = documents.UpdateDraftInfo(new DocumentMetadataDomainEntity
                    {
                        BusinessUnitID = bu, CountryID = country, DepartmentID = department, DocumentTypeID = docType, FolderID = subFolder, UserID = owner.UserID,
                        FileDataID = Guid.NewGuid().ToString(), FriendlyFileName = name, FileName = name + ".pdf", FileExt = "pdf", WorkFlowLabels = "0",
                        TaskDueDateDisplay = "2031-02-28", MetadaInfoOnPagePost = new List<string>(), UserMetadataInfo = new List<string>(),
                        AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(1)
                    });
                    // The draft's DocumentID is used as DraftID when it is assigned.
                    int id = db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0", draft.FileDataID);
                    // AssignedTo takes the assignee's id as text.
                    documents.AssignDraftUser(new AssignedDraftUserDomainEntity { DraftID = id, AssignedTo = assignee.UserID.ToString(), AssingedBy = owner.UserID, Comment = "Yours" });
                    return id;
                }).ToList();

                // The assignee's list is searched by tag and sorted by document name.
                var list = factory.GetTaskInterface().GetAssignedDraftUserList(new TaskItems { UserID = assignee.UserID, PageNo = 1, PageSize = TaskPageSize, SearchKeyword = tag, SortBy = "DocumentName" });
                Assert.Equal(2, list.TotalRecord);
                // Each item's TaskTaskID holds the draft's DocumentID. The order is Draft A then
                // Draft B, the reverse of creation order.
                Assert.Equal(new[] { drafts[1], drafts[0] }, list.lstTaskDetailNode.Select(d => d.TaskTaskID));
                // Each draft reports its creator's display name, the status "Draft", the due date
                // from TaskDueDateDisplay, and the business unit and document type it was filed
                // under.
                Assert.All(list.lstTaskDetailNode, d => Assert.Equal(("Owner Lovelace", "Draft", new DateTime(2031, 2, 28), bu, docType), (d.TaskCreatedBy, d.TaskStatus, d.TaskDueDate, d.BUID, d.DocumentTypeID)));
                // The owner created the drafts but was not assigned any, so its list counts 0.
                Assert.Equal(0, factory.GetTaskInterface().GetAssignedDraftUserList(new TaskItems { UserID = owner.UserID, PageNo = 1, PageSize = TaskPageSize, SearchKeyword = tag }).TotalRecord);
            }
        }

        [Fact]
        public void OneTaskComesBackWithItsDetailsCommentsImagesLevelsAndVersions()
        {
            using (var factory = db.Factory())
            {
                MakePlace();
                var owner = AddUser(factory, "Owner");
                var first = AddUser(factory, "First");
                var second = AddUser(factory, "Second");
                // Level 1 goes to first and level 2 goes to second, so only first can act at the
                // start.
                var saved = Save(factory, owner, "Leaflet " + tag, first, second);
                var tasks = factory.GetTaskInterface();

                var task = tasks.getTaskByTaskId(new TaskDetail { TaskID = saved.Task });
                // CountryID is returned as text, so it is compared with country.ToString().
                Assert.Equal(("Leaflet " + tag, "Approve Leaflet " + tag, "Check Leaflet " + tag, "About Leaflet " + tag, "BU " + tag, country.ToString(), "Type " + tag),
                    (task.DocumentName, task.TaskName, task.TaskDescription, task.DocumentDescription, task.BusinessUnitName, task.CountryID, task.DocumentTypeName));
                // A new submit is at version "1.0", which is also its highest version.
                // IsApprovedOrRejected is 0 while the task is pending.
                Assert.Equal(("Owner Lovelace", owner.UserID, "Pending", "1.0", "1.0", 0, "Top>Sub", saved.FileDataID),
                    (task.Owner, task.OwnerId, task.StatusName, task.VersionNo, task.HighestVersion, task.IsApprovedOrRejected, task.FolderHirarchy, task.FileDataID));
                // Metadata comes back in posted order: the text value, then the file entry under
                // the name "Document".
                Assert.Equal(new[] { ("Code " + tag, "Leaflet " + tag + "-code"), ("Document", "spec.txt") }, task.MetadataInfo.Select(m => (m.MetadataName, m.MetadataValue)));
                Assert.Equal(("F" + tag, "txt"), (task.MetadataInfo[1].MetadataFileID, task.MetadataInfo[1].MetadataFileExtension));
                var right = task.lstAccessRight.Single();
                Assert.Equal((group.ToString(), "Group " + tag, 1, 0, 1, 1), (right.UserGroupID, right.UserGroupName, right.IsRead, right.IsWrite, right.IsDownload, right.IsComment));

                // CheckOutTask returns an empty string when no other user holds the task. The task
                // key is passed as "Task-" followed by the id.
                Assert.Equal("", tasks.CheckOutTask(second.UserID.ToString(), "Task-" + saved.Task));
                Assert.Equal("Checked out", tasks.UpdateIsCheckedOut(new TaskDetail { TaskID = saved.Task, CheckedOutID = first.UserID }));
                // Once first has checked the task out, any other user gets the holder's display
                // name.
                Assert.Equal("First Lovelace", tasks.CheckOutTask(second.UserID.ToString(), "Task-" + saved.Task));
                // The holder itself gets an empty string, as if the task were free.
                Assert.Equal("", tasks.CheckOutTask(first.UserID.ToString(), "Task-" + saved.Task));

                // Action 1 is an approval. First can approve because it is the level-1 approver.
                Assert.True(Act(factory, saved.Task, first, 1, "Fine by me"));
                // Comments are newest first: the approval comment, then the Comment that Save sent
                // with the submit.
                Assert.Equal(new[] { ("Fine by me", "First Lovelace"), ("Please check Leaflet " + tag, "Owner Lovelace") },
                    tasks.getCommentsByTaskId(new TaskDetail { TaskID = saved.Task }).Comments.Select(c => (c.Comment, c.PostedBy)));
                // A comment written on the document, not on the task, through the document
                // interface.
                factory.GetDocumentInterface().SaveDocumentComment(new Entities.ViewModelEntities.FrontEndUser.Document.DocumentViewModelEntity { DocumentID = saved.Document, PostComment = "On the document", UpdatedBy = second.UserID });
                var comments = tasks.getCommentsByDocumentId(new TaskDetail { DocumentId = saved.Document }).Comments;
                // Listing by document id merges document and task comments in descending
                // CommentsID order, as the next assertion checks.
                Assert.Equal(new[] { "On the document", "Fine by me", "Please check Leaflet " + tag }, comments.Select(c => c.Comment));
                Assert.True(comments[0].CommentsID > comments[1].CommentsID && comments[1].CommentsID > comments[2].CommentsID);

                // Two images are stored against the task's FileDataID. front.jpg is flagged as the
                // default image.
                factory.GetDocumentInterface().SaveAssetImagesNew(new DocumentMetadataDomainEntity { FileDataID = saved.FileDataID, UserID = owner.UserID, RasterImages = new List<FileInfoDomain>(), Files = new List<FileInfoDomain> {
                    new FileInfoDomain { FileName = "front.jpg", Size = "10", FileExtension = "jpg", IsDefault = true, Height = 600, Width = 800, ImageCategory = 1, IsActive = true, VersionNo = "1.0" },
                    new FileInfoDomain { FileName = "back.png", Size = "12", FileExtension = "png", Height = 300, Width = 400, ImageCategory = 1, IsActive = true, VersionNo = "1.0" } } });
                var images = tasks.GetImageDetails(new TaskDetail { TaskID = saved.Task }).lstImageDetail;
                // The content type is derived from the extension (jpg gives image/jpeg, png gives
                // image/png). Height and width come back as strings.
                Assert.Equal(new[] { ("front.jpg", "image/jpeg", "600", "800"), ("back.png", "image/png", "300", "400") }, images.Select(i => (i.ImageName, i.ContentType, i.Height, i.Width)));
                // AssetID holds the FileDataID. DefaultImageId on every row points to front.jpg,
                // the image flagged IsDefault.
                Assert.All(images, i => Assert.Equal((saved.FileDataID, "Leaflet " + tag, images[0].ImageID), (i.AssetID, i.AssetName, i.DefaultImageId)));
                // A version with no stored images gives an empty list.
                Assert.Empty(tasks.GetImageDetails(new TaskDetail { TaskID = saved.Task, VersionNo = "9.0" }).lstImageDetail);

                var levels = tasks.GetTaskApprovalLevelDetaisById(new TaskDetail { TaskID = saved.Task });
                // After the level-1 approval, level 1 is "Approved" and level 2 is still
                // "Pending".
                Assert.Equal(new[] { ("Level 1", 1, "Approved"), ("Level 2", 2, "Pending") }, levels.lstCurrentTaskFlow.Select(l => (l.ApprovalLevel, l.ApprovalLevelID, l.TaskStatus)));
                Assert.Contains(levels.lstWorkflowhistory, h => h.TaskId == saved.Task && h.UserName == "First Lovelace" && h.Comments == "Fine by me");

                var version = tasks.GetTaskVesionByID(new TaskDetail { TaskID = saved.Task }).lstTaskVersion.Single();
                Assert.Equal(("1.0", "Leaflet " + tag, saved.FileDataID), (version.VersionNo, version.DocumentName, version.FileDataID));

                var info = tasks.GetTaskInfoLevelwise(new TaskDetail { TaskID = saved.Task });
                // Level names are the approvers' display names. A two-level flow leaves level 3
                // empty.
                Assert.Equal(("First Lovelace", "Second Lovelace", ""), (info.Level1Approvers, info.Level2Approvers, info.Level3Approvers));
                // Both rows report 2 as the maximum level and 2 as the current level, because the
                // flow has moved on. The level-2 row has no approver and no comment yet.
                Assert.Equal(new[] { (2, 1, 2, "First Lovelace", "Fine by me"), (2, 1, 2, "", "") },
                    info.lstTaskInformationByLevel.Select(l => (l.MaxApprovalId, l.TaskStatusID, l.CurrentApprovelId, l.ApprovedBy, l.Comments)));
            }
        }

        [Fact]
        public void TheWorkflowTakesATaskThroughItsLevelsWithMailsUntilItIsApprovedAndPublished()
        {
            using (var factory = db.Factory())
            {
                MakePlace();
                var owner = AddUser(factory, "Owner");
                var first = AddUser(factory, "First");
                var second = AddUser(factory, "Second");
                var saved = Save(factory, owner, "Brochure " + tag, first, second);
                var tasks = factory.GetTaskInterface();

                // After the submit, exactly one mail is queued, addressed to the level-1 approver,
                // with the owner as sender.
                var mail = Mails(factory, saved.Task).Single();
                Assert.Equal(("First Lovelace", "first@example.org", "Owner Lovelace"), (mail.AssignedTo, mail.ApproverEmail, mail.AssignedBy));
                // Marking the mail as sent updates one row and removes it from the queue.
                Assert.Equal(1, tasks.SetApproverMailStatus(mail));
                Assert.Empty(Mails(factory, saved.Task));

                // Second is a level-2 approver and cannot act while the task is at level 1.
                Assert.False(Act(factory, saved.Task, second, 1));
                Assert.True(Act(factory, saved.Task, first, 1));
                // First's level is already done, so repeating the approval records nothing.
                Assert.False(Act(factory, saved.Task, first, 1));
                // Passing level 1 queues a new mail for the level-2 approver.
                Assert.Equal("Second Lovelace", Mails(factory, saved.Task).Single().AssignedTo);
                // Publishing before final approval changes nothing and returns 0.
                Assert.Equal(0, tasks.InsertintotblDocuments(new TaskViewModelEntity { TaskID = saved.Task, PublishedBy = owner.UserID }));
                Assert.True(Act(factory, saved.Task, second, 1));

                var task = tasks.getTaskByTaskId(new TaskDetail { TaskID = saved.Task });
                // After the last level approves, the task is "Approved" and IsApprovedOrRejected
                // becomes 1.
                Assert.Equal(("Approved", 1), (task.StatusName, task.IsApprovedOrRejected));
                // No further mail is queued once the workflow has finished.
                Assert.Empty(Mails(factory, saved.Task));
                // Approval alone does not publish the document. It stays out of the owner's
                // document list until InsertintotblDocuments runs.
                Assert.DoesNotContain(factory.GetDocumentInterface().GetDocumentItems(owner.UserID.ToString()).lstDocumentNode, d => d.DocumentID == saved.Document);
                Assert.Equal(1, tasks.InsertintotblDocuments(new TaskViewModelEntity { TaskID = saved.Task, PublishedBy = owner.UserID }));
                // A second publish of the same task returns 0, so the document is not listed
                // twice.
                Assert.Equal(0, tasks.InsertintotblDocuments(new TaskViewModelEntity { TaskID = saved.Task, PublishedBy = owner.UserID }));
                Assert.Contains(factory.GetDocumentInterface().GetDocumentItems(owner.UserID.ToString()).lstDocumentNode, d => d.DocumentID == saved.Document);
            }
        }

        [Fact]
        public void ARejectionEndsTheTaskAndTheCheckOutFlagToggles()
        {
            using (var factory = db.Factory())
            {
                MakePlace();
                var owner = AddUser(factory, "Owner");
                var first = AddUser(factory, "First");
                var second = AddUser(factory, "Second");
                var saved = Save(factory, owner, "Flyer " + tag, first, second);
                var tasks = factory.GetTaskInterface();

                // Only the action codes used here (1 to approve, 2 to reject) are recorded. Code 7
                // returns false.
                Assert.False(Act(factory, saved.Task, first, 7));
                // A level-1 rejection ends the whole task.
                Assert.True(Act(factory, saved.Task, first, 2, "Wrong logo"));
                var task = tasks.getTaskByTaskId(new TaskDetail { TaskID = saved.Task });
                Assert.Equal(("Rejected", 1), (task.StatusName, task.IsApprovedOrRejected));
                // The rejected level shows "Rejected" and the level after it stays "Not started".
                Assert.Equal(new[] { "Rejected", "Not started" }, tasks.GetTaskApprovalLevelDetaisById(new TaskDetail { TaskID = saved.Task }).lstCurrentTaskFlow.Select(l => l.TaskStatus));
                // The level-2 approver can no longer act on a rejected task.
                Assert.False(Act(factory, saved.Task, second, 1));
                // Without a keyword, first's list covers all its tasks. The rejected task no
                // longer appears.
                Assert.Empty(tasks.GetTaskDetail(new TaskItems { UserID = first.UserID, PageNo = 1, PageSize = TaskPageSize }).lstTaskDetailNode);
                // A rejected task cannot be published.
                Assert.Equal(0, tasks.InsertintotblDocuments(new TaskViewModelEntity { TaskID = saved.Task, PublishedBy = owner.UserID }));

                // The same request is sent twice. The first call checks the task out and the
                // second checks it back in.
                var checkOut = new TaskDetail { TaskID = saved.Task, CheckedOutID = first.UserID };
                Assert.Equal("Checked out", tasks.UpdateIsCheckedOut(checkOut));
                // A different user gets "Checked out by" plus the holder's name, and the holder
                // stays unchanged, as the next assertion shows.
                Assert.Equal("Checked out by First Lovelace", tasks.UpdateIsCheckedOut(new TaskDetail { TaskID = saved.Task, CheckedOutID = second.UserID }));
                Assert.Equal((1, first.UserID, "First Lovelace"), Pick(tasks.getTaskByTaskId(new TaskDetail { TaskID = saved.Task })));
                // The holder sending the same request again checks the task in.
                Assert.Equal("Checked in", tasks.UpdateIsCheckedOut(checkOut));
                // Check-in resets the flag, the holder id and the holder name to 0, 0 and "".
                Assert.Equal((0, 0, ""), Pick(tasks.getTaskByTaskId(new TaskDetail { TaskID = saved.Task })));
                // An unknown task id returns an empty string.
                Assert.Equal("", tasks.UpdateIsCheckedOut(new TaskDetail { TaskID = -1, CheckedOutID = first.UserID }));

                // An unknown id still returns an object, with zero or empty fields and an empty
                // metadata list.
                var unknown = tasks.getTaskByTaskId(new TaskDetail { TaskID = -1 });
                Assert.Equal((0, "", 0), (unknown.IsApprovedOrRejected, unknown.FolderHirarchy, unknown.MetadataInfo.Count));
            }
        }

        /// <summary>
        /// Packs the three check-out fields into a tuple so that one assertion compares them
        /// together.
        /// </summary>
        private static (int, int, string) Pick(TaskDetail task) => (task.IsCheckedOut, task.CheckedOutID, task.CheckedOutBy);

        [Fact]
        public void AccessRightsOfATaskAreReplacedAndReadBack()
        {
            using (var factory = db.Factory())
            {
                MakePlace();
                var owner = AddUser(factory, "Owner");
                var saved = Save(factory, owner, "Poster " + tag, owner);
                // A second group, so that the rights for two groups can be checked separately.
                int other = db.SaveUserGroup("Other " + tag);
                // The list mixes the test's group (now read=1, write=1, download=0, comment=0), a
                // second group, a group id of 0 and a null entry. Only the first two are read
                // back.
                var rights = new TaskAccessRight { TaskId = saved.Task, UserID = owner.UserID, AccessRights = new List<string> { $"{group},1,1,0,0", $"{other},1,0,1,1", "0,1,1,1,1", null } };

                // The update reports 1, and the group's submit-time rights (1,0,1,1) are replaced
                // by the new ones.
                Assert.Equal(1, factory.GetTaskInterface().UpdateTaskAccessRights(rights));
                // The data layer closes its connection after the update.
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                // An unknown task id updates nothing and returns 0.
                Assert.Equal(0, factory.GetTaskInterface().UpdateTaskAccessRights(new TaskAccessRight { TaskId = -1, AccessRights = rights.AccessRights }));

                // The result is filtered to names ending in the tag and ordered by name, so only
                // this test's two groups are compared.
                var read = factory.GetTaskInterface().GetAccessRight(saved.Task).Where(r => r.UserGroupName.EndsWith(tag)).OrderBy(r => r.UserGroupName).ToList();
                Assert.Equal(new[] { ("Group " + tag, 1, 1, 0, 0), ("Other " + tag, 1, 0, 1, 1) }, read.Select(r => (r.UserGroupName, r.IsRead, r.IsWrite, r.IsDownload, r.IsComment)));
                // The task detail also lists exactly two rights, so the 0 and null entries added
                // none.
                Assert.Equal(2, factory.GetTaskInterface().getTaskByTaskId(new TaskDetail { TaskID = saved.Task }).lstAccessRight.Count);
            }
        }

        [Fact]
        public void AutoPublishingPublishesTheApprovedTasksThatAreDue()
        {
            using (var factory = db.Factory())
            {
                MakePlace();
                var owner = AddUser(factory, "Owner");
                var approver = AddUser(factory, "Approver");
                // This local tuple hides the due field. Both documents get today's AutoPublishDate
                // from Save.
                var due = Save(factory, owner, "Catalogue " + tag, approver);
                var waiting = Save(factory, owner, "Manual " + tag, approver);
                // Only the "due" document gets a cover image, and it appears as ImageName in the
                // publish row.
                factory.GetDocumentInterface().SaveAssetImagesNew(new DocumentMetadataDomainEntity { FileDataID = due.FileDataID, UserID = owner.UserID, RasterImages = new List<FileInfoDomain>(), Files = new List<FileInfoDomain> {
                    new FileInfoDomain { FileName = "cover.jpg", Size = "10", FileExtension = "jpg", IsDefault = true, Height = 60, Width = 80, ImageCategory = 1, IsActive = true, VersionNo = "1.0" } } });
                var tasks = factory.GetTaskInterface();
                // A pending task is not offered for publishing even though its publish date has
                // arrived.
                Assert.DoesNotContain(tasks.GetTaskListForPublish(), t => t.TaskID == due.Task);
                Assert.True(Act(factory, due.Task, approver, 1));

                // Once approved, the task is listed with its masters, default image, version and
                // type 1. RasterImageID is 0 because no raster image was stored.
                var row = tasks.GetTaskListForPublish().Single(t => t.TaskID == due.Task);
                Assert.Equal((bu, country, department, docType, due.FileDataID, "cover.jpg", 0, "1.0", 1),
                    (row.BusinessUnitID, row.CountryID, row.DepartmentID, row.DocumentTypeID, row.FileDataID, row.ImageName, row.RasterImageID, row.VersionNo, row.Type));
                // The task that was never approved stays off the list.
                Assert.DoesNotContain(tasks.GetTaskListForPublish(), t => t.TaskID == waiting.Task);
                Assert.Equal(1, tasks.AutoPublishTask(due.Task, row.Type));
                // Publishing the same task again returns 0, and an unapproved task returns 0 as
                // well.
                Assert.Equal(0, tasks.AutoPublishTask(due.Task, row.Type));
                Assert.Equal(0, tasks.AutoPublishTask(waiting.Task, 1));
                Assert.DoesNotContain(tasks.GetTaskListForPublish(), t => t.TaskID == due.Task);
                // Only the auto-published document appears in the owner's document list.
                var published = factory.GetDocumentInterface().GetDocumentItems(owner.UserID.ToString()).lstDocumentNode;
                Assert.Contains(published, d => d.DocumentID == due.Document);
                Assert.DoesNotContain(published, d => d.DocumentID == waiting.Document);
            }
        }
    }
}
