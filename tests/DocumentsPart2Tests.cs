/*
 * Tests the document interface against the shared database fixture by saving documents and drafts
 * and reading them back through the library's own read jobs. Each test builds its own business
 * unit, country, department, document type and metadata under a random tag, so tests sharing one
 * database never match each other's rows. Saves return nothing usable, so the ids of new documents
 * and tasks are found with SQL through the fixture, keyed by the form's new FileDataID. Each test
 * uses one factory in a using block and asks it for a fresh document interface per call. The
 * masters must be saved in the order NewPlace uses, because each save takes the ids of the one
 * before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using Entities.DomainEntities;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The collection attribute makes xUnit pass the one Database fixture of the collection to this
    /// class, and keeps it from running in parallel with other classes in that collection.
    /// </summary>
    [Collection("Database")]
    public class DocumentsPart2Tests
    {
        private readonly Database db;

        /// <summary>
        /// xUnit builds a new instance for each test, but the fixture passed in is the same object
        /// every time.
        /// </summary>
        public DocumentsPart2Tests(Database db)
        {
            this.db = db;
        }

        /// <summary>A business unit, country, department and document type (no folders), linked, with two metadata of the type;
        /// its business unit also holds the other country given.</summary>
        private class Place : Database.Place
        {
            /// <summary>
            /// Meta1 is linked to the document type as mandatory and Meta2 as optional, and Form
            /// posts a value for each in that order.
            /// </summary>
            public int Meta1, Meta2;
        }

        /// <summary>
        /// This NewPlace, unlike the fixture's, saves the document type with no folders, so Top,
        /// Sub and Group stay 0 and documents are filed at FolderID 0. With otherCountry, for
        /// example NewPlace(second.Country), the business unit lists both its own country and that
        /// one.
        /// </summary>
        private Place NewPlace(int otherCountry = 0)
        {
            var p = new Place();
            p.Meta1 = db.SaveMetadata("Colour" + p.Tag, "Text");
            p.Meta2 = db.SaveMetadata("Size" + p.Tag, "Text");
            // The order of this list fixes the order in which the type's metadata comes back,
            // which the tests expect as Meta1 then Meta2.
            p.DocType = db.SaveDocumentType("Type" + p.Tag, new[] { new Metadata { MetadataID = p.Meta1, IsMondatory = true }, new Metadata { MetadataID = p.Meta2 } });
            p.Department = db.SaveDepartment("Dept" + p.Tag, p.DocType);
            p.Country = db.SaveCountry("Country" + p.Tag, p.Department);
            p.BU = db.SaveBusinessUnit("BU" + p.Tag, otherCountry > 0 ? new[] { p.Country, otherCountry } : new[] { p.Country });
            return p;
        }

        /// <summary>
        /// Builds a save form for place p whose FileDataID is a new Guid, so SaveDocument can find
        /// the saved row by it. Each metadata entry is a colon-separated string holding a kind, a
        /// metadata id and a value, which come back as Red and Large. The fixed dates are compared
        /// later: ExpiryDate with draft details and TaskDueDate with a task's DueDate.
        /// </summary>
        private DocumentMetadataDomainEntity Form(Place p, int userId, string name, int folder = 0) => new DocumentMetadataDomainEntity
        {
            BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType, FolderID = folder,
            FileName = name + ".pdf", FriendlyFileName = name, FileExt = "pdf", FileDataID = Guid.NewGuid().ToString(),
            UserID = userId, DocumentDescription = "About " + name, FileSize = "2 MB",
            MetadaInfoOnPagePost = new List<string> { $"text:{p.Meta1}:Red:0:1", $"text:{p.Meta2}:Large:0:1" },
            UserMetadataInfo = new List<string>(), AccessRights = new List<string>(),
            AutoPublishDate = new DateTime(2030, 1, 1), ExpiryDate = new DateTime(2031, 2, 3), TaskDueDate = new DateTime(2030, 5, 6),
            TaskName = "Check " + name, TaskDescription = "Please check", WorkFlowLabels = "1", Label1Approvers = ""
        };

        /// <summary>Saves a document through SaveDocumentInfo and returns its id and task id.</summary>
        private (int Document, int Task) SaveDocument(SQLDataAccessFactory factory, DocumentMetadataDomainEntity form)
        {
            // SaveDocumentInfo gives no id back, so the document is found by the form's unique
            // FileDataID and its task by that document id.
            factory.GetDocumentInterface().SaveDocumentInfo(form);
            // If no row was written, MAX returns NULL, and Convert.ToInt32 throws on it, so the
            // test fails here rather than going on with a wrong id.
            int document = db.Id("SELECT MAX(DocumentID) FROM Assets WHERE FileDataID = @p0", form.FileDataID);
            int task = db.Id("SELECT MAX(TaskID) FROM Tasks WHERE DocumentID = @p0", document);
            return (document, task);
        }

        [Fact]
        public void DocumentDetailsForEditAndMetadataComeBackAsSaved()
        {
            using (var factory = db.Factory())
            {
                var place = NewPlace();
                var owner = db.AddUser(factory);
                var approver = db.AddUser(factory);
                var form = Form(place, owner.UserID, "Brochure");
                // A third entry of kind file for Meta2 holds a file name, a file id and an
                // extension, which come back as the value spec.txt and MetadataFileID F1.
                form.MetadaInfoOnPagePost.Add($"file:{place.Meta2}:spec.txt:F1:txt:1 KB");
                // Making the approver a level 1 approver is what makes GetDocumentDetailsForEdit
                // report IsApprover 1 for them and 0 for the owner.
                form.Label1Approvers = approver.UserID.ToString();
                var (id, _) = SaveDocument(factory, form);
                var documents = factory.GetDocumentInterface();

                var details = documents.GetDocumentsDetailsById(new DocumentDetails { DocumentID = id, UserId = owner.UserID });
                Assert.Equal("Brochure", details.DocumentName);
                Assert.Equal("Brochure.pdf", details.PhysicalFileName);
                Assert.Equal("About Brochure", details.DocumentDescription);
                Assert.Equal("Dept" + place.Tag, details.Department.DepartmentName);
                // A freshly saved document starts at version 1.0.
                Assert.Equal("1.0", details.VersionNo);
                // AddUser names every user Ada Lovelace by default, so the owner is shown by that
                // full name.
                Assert.Equal("Ada Lovelace", details.Owner);
                Assert.Equal(place.DocType.ToString(), details.DocumentTypeID);
                // With the document at FolderID 0, the path stops at the document type: BU,
                // country, department and type names joined by slashes.
                Assert.Equal($"BU{place.Tag}/Country{place.Tag}/Dept{place.Tag}/Type{place.Tag}", details.FolderHirarchy);
                Assert.Equal(new[] { "Red", "Large", "spec.txt" }, details.MetadataInfo.Select(m => m.MetadataValue));
                Assert.Equal("F1", details.MetadataInfo[2].MetadataFileID);
                // A second document whose only metadata is a file entry shows that its fifth part
                // comes back as MetadataFileExtension.
                var specForm = Form(place, owner.UserID, "Spec");
                specForm.MetadaInfoOnPagePost = new List<string> { $"file:{place.Meta2}:spec.txt:F2:txt:1 KB" };
                var spec = documents.GetDocumentsDetailsById(new DocumentDetails { DocumentID = SaveDocument(factory, specForm).Document, UserId = owner.UserID });
                Assert.Equal(("F2", "txt"), (spec.MetadataInfo[0].MetadataFileID, spec.MetadataInfo[0].MetadataFileExtension));

                // GetDocumentDetailsForEdit works out IsApprover for the UserID given, so the same
                // document is read once as the approver and once as the owner.
                var edit = documents.GetDocumentDetailsForEdit(new NewDocumentDomainEntity { ID = id, UserID = approver.UserID });
                Assert.Equal(place.Country, edit.CountryID);
                Assert.Equal(form.FileDataID, edit.FileDataID);
                Assert.Equal(1, edit.IsApprover);
                Assert.Equal(0, documents.GetDocumentDetailsForEdit(new NewDocumentDomainEntity { ID = id, UserID = owner.UserID }).IsApprover);

                // The metadata rows follow the type's own list, each with the saved value in
                // CtrlValue and IsMandatory 1 only for Meta1, which was linked with IsMondatory
                // true.
                var metadata = documents.GetDocumentMetaDataDetails(new DocumentMetadataDomainEntity { DocumentTypeID = place.DocType, ID = id }).DocumentMetaData;
                Assert.Equal(new[] { place.Meta1, place.Meta2 }, metadata.Select(m => m.MetadataID));
                Assert.Equal(new[] { "Red", "Large" }, metadata.Select(m => m.CtrlValue));
                Assert.Equal(new[] { 1, 0 }, metadata.Select(m => m.IsMandatory));
            }
        }

        [Fact]
        public void ImagesOfADocumentComeBackByFileDataTaskAndType()
        {
            using (var factory = db.Factory())
            {
                var place = NewPlace();
                var user = db.AddUser(factory);
                var form = Form(place, user.UserID, "Poster");
                var (_, task) = SaveDocument(factory, form);
                var documents = factory.GetDocumentInterface();
                // The images are attached after the document exists; SaveAssetImagesNew files them
                // under the form's FileDataID, with an empty raster image list.
                form.Files = new List<FileInfoDomain>
                {
                    new FileInfoDomain { FileName = "front.jpg", Size = "10", FileExtension = "jpg", IsDefault = false, Height = 30, Width = 40, IsActive = true, VersionNo = "1.0" },
                    new FileInfoDomain { FileName = "back.jpg", Size = "20", FileExtension = "jpg", IsDefault = true, Height = 50, Width = 60, IsActive = true, VersionNo = "1.0" }
                };
                form.RasterImages = new List<FileInfoDomain>();
                documents.SaveAssetImagesNew(form);

                // GetImagesByAssetID fills the Files list it is given and returns the images in
                // the order they were saved.
                var all = factory.GetDocumentInterface().GetImagesByAssetID(new DocumentMetadataDomainEntity { FileDataID = form.FileDataID, Files = new List<FileInfoDomain>() }).Files;
                Assert.Equal(new[] { "front.jpg", "back.jpg" }, all.Select(f => f.FileName));
                // deleteImgIds names the first image, and the test expects only the second to come
                // back.
                var kept = factory.GetDocumentInterface().GetDocumentImages(new DocumentMetadataDomainEntity
                {
                    FileDataID = form.FileDataID, VersionNo = "1.0", deleteImgIds = all[0].ImageID + ":0", Files = new List<FileInfoDomain>()
                }).Files;
                Assert.Equal(new[] { all[1].ImageID }, kept.Select(f => f.ImageID));

                // Read by task, the test expects the default image, back.jpg, first, with its size
                // fields intact.
                var byTask = factory.GetDocumentInterface().GetTaskDetailsForEdit(new NewDocumentDomainEntity { ID = task }).Files;
                Assert.Equal(new[] { "back.jpg", "front.jpg" }, byTask.Select(f => f.FileName));
                Assert.True(byTask[0].IsDefault);
                // Height and Width come back as floats, while Size stays the text it was saved as.
                Assert.Equal((50f, 60f, "20"), (byTask[0].Height, byTask[0].Width, byTask[0].Size));
            }
        }

        [Fact]
        public void ApprovalLevelsStoredFileAndAssetNumberOfADocument()
        {
            using (var factory = db.Factory())
            {
                var place = NewPlace();
                var owner = db.AddUser(factory);
                var approver = db.AddUser(factory);
                var form = Form(place, owner.UserID, "Manual");
                form.Label1Approvers = approver.UserID.ToString();
                var (id, task) = SaveDocument(factory, form);
                // The approver approves the document's task with a comment, which adds an Approved
                // event after the Submitted one written by the save.
                factory.GetTaskInterface().UpdateTaskStatus(new Entities.ViewModelEntities.FrontEndUser.Task.TaskViewModelEntity { TaskID = task, UserId = approver.UserID, SubmitedBy = 1, PostComment = "Fine" });
                var bytes = new byte[] { 0, 1, 2, 250, 255, 7 };
                // FileData is written by SQL directly, because no job in this test writes it;
                // ReadDocumentFromDB must return these exact bytes.
                db.Execute("UPDATE Assets SET FileData = @p0 WHERE DocumentID = @p1", bytes, id);
                var documents = factory.GetDocumentInterface();

                var history = documents.GetTaskApprovalLevelDetaisById(new DocumentDetails { DocumentID = id }).lstWorkflowhistory;
                Assert.Equal(new[] { "Submitted", "Approved" }, history.Select(h => h.EventType));
                Assert.All(history, h => Assert.Equal(task, h.TaskId));
                Assert.Equal("Fine", history[1].Comments);
                Assert.Equal("Ada Lovelace", history[1].UserName);

                Assert.Equal(bytes, documents.ReadDocumentFromDB(new DocumentDetails { DocumentID = id }).fileData);

                // AssetNo is made by the library when the document is saved, so it is read back by
                // SQL and passed to GetAssetDetailsByNumber as text.
                var number = db.Scalar("SELECT AssetNo FROM Assets WHERE DocumentID = @p0", id).ToString();
                var asset = documents.GetAssetDetailsByNumber(new NewDocumentDomainEntity { AssetNo = number, UserID = owner.UserID });
                Assert.Equal(id, asset.ID);
                Assert.Equal(place.DocType, asset.DocumentTypeID);
                Assert.Equal("Manual.pdf", asset.FileName);
                // The lists of the asset's choices hold key and value pairs, here an int key for
                // countries and a string value for document type names.
                Assert.Contains(asset.lstCountry, e => (int)e.Key == place.Country);
                Assert.Contains(asset.lstDocumentType, e => (string)e.Value == "Type" + place.Tag);
            }
        }

        [Fact]
        public void ADraftIsSavedReadUpdatedAssignedAndDeleted()
        {
            using (var factory = db.Factory())
            {
                var place = NewPlace();
                var user = db.AddUser(factory);
                var approver = db.AddUser(factory);
                // Assigning the approver for the place's business unit, country and department is
                // what lists them in AllApprovers for the draft.
                factory.GetMasterInterface().SaveAssignedApprovers(new Approver
                {
                    CreatedBy = user.UserID, selectedApprovers = new List<int> { approver.UserID },
                    Hierarchies = new List<Hierarchy> { new Hierarchy { BusinessUnitID = place.BU, CountryID = place.Country, DepartmentID = place.Department } }
                });
                var form = Form(place, user.UserID, "Leaflet");
                form.TaskDueDateDisplay = "2030-05-06";
                // Setting only Label2Approvers is why the draft's one selected approver comes back
                // at LevelID 2.
                form.Label2Approvers = approver.UserID.ToString();
                form.DraftUsers = "";
                form.AssingedDraftUser = "";
                // With no ID on the form, UpdateDraftInfo makes a new draft, found by its
                // FileDataID among rows with IsDraft = 1.
                factory.GetDocumentInterface().UpdateDraftInfo(form);
                int draft = db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0 AND IsDraft = 1", form.FileDataID);
                form.FileName = "Leaflet-v2.docx";
                form.FileExt = "docx";
                // The test expects this save to change the file name and extension of the same
                // draft, while DocumentName stays the friendly name Leaflet.
                factory.GetDocumentInterface().SaveDocumentInfoAsDraft(form);

                var details = factory.GetDocumentInterface().GetDraftDetailsById(new DocumentDetails { DraftID = draft });
                Assert.Equal("Leaflet", details.DocumentName);
                Assert.Equal("docx", details.FileExtn);
                Assert.Equal(new[] { "Red", "Large" }, details.MetadataInfo.Select(m => m.MetadataValue));
                // ExpiryDate comes back as text, so it is compared with the DateTime's ToString in
                // the current culture.
                Assert.Equal(new DateTime(2031, 2, 3).ToString(), details.ExpiryDate);
                Assert.EndsWith("Type" + place.Tag, details.FolderHirarchy);

                var edit = factory.GetDocumentInterface().GetDraftDetailsForEdit(new NewDocumentDomainEntity { ID = draft, UserID = user.UserID });
                Assert.Equal("Leaflet-v2.docx", edit.FileName);
                Assert.Equal("Please check", edit.TaskDescription);
                Assert.Equal(user.UserID, edit.OwnerID);
                Assert.Equal(0, edit.CheckedOutBy);
                Assert.Contains(edit.lstBusinessUnit, e => (int)e.Key == place.BU);
                var metadata = factory.GetDocumentInterface().GetDraftMetaDataDetails(new DocumentMetadataDomainEntity { DocumentTypeID = place.DocType, ID = draft }).DocumentMetaData;
                Assert.Equal(new[] { "Red", "Large" }, metadata.Select(m => m.CtrlValue));
                Assert.Equal(1, metadata[0].MetadataSourceType);
                var approvers = factory.GetDocumentInterface().GetApproversForDraft(new NewDocumentDomainEntity
                {
                    ID = draft, BusinessUnitID = place.BU, CountryID = place.Country, DepartmentID = place.Department, DocumentTypeID = place.DocType
                });
                Assert.Equal(new[] { approver.UserID }, approvers.AllApprovers.Select(a => a.ApproverID));
                Assert.Equal(2, approvers.SelectedApprovers.Single().LevelID);
                Assert.Equal("Check Leaflet", approvers.TaskName);

                // With the draft's id on the form, UpdateDraftInfo edits it in place, and its
                // metadata is replaced by the single Blue entry rather than added to.
                form.ID = draft;
                form.MetadaInfoOnPagePost = new List<string> { $"text:{place.Meta1}:Blue:0:1" };
                form.FriendlyFileName = "Leaflet B";
                factory.GetDocumentInterface().UpdateDraftInfo(form);
                // AssignDraftUser returns 1 when it assigns, and the comment given comes back as
                // the draft's single exchange comment.
                Assert.Equal(1, factory.GetDocumentInterface().AssignDraftUser(new AssignedDraftUserDomainEntity
                {
                    DraftID = draft, AssignedTo = approver.UserID.ToString(), AssingedBy = user.UserID, Comment = "Your turn"
                }));
                details = factory.GetDocumentInterface().GetDraftDetailsById(new DocumentDetails { DraftID = draft });
                Assert.Equal("Leaflet B", details.DocumentName);
                Assert.Equal(new[] { "Blue" }, details.MetadataInfo.Select(m => m.MetadataValue));
                Assert.Equal(approver.UserID.ToString(), details.AssignedTo);
                Assert.Equal("Your turn", details.lstExchangeComment.Single().Comment);

                // Deleting reports 1 for the draft removed and 0 when the same id is deleted
                // again; afterwards its details hold no metadata.
                Assert.Equal(1, factory.GetDocumentInterface().DeleteDraftInfo(draft));
                Assert.Equal(0, factory.GetDocumentInterface().DeleteDraftInfo(draft));
                Assert.Empty(factory.GetDocumentInterface().GetDraftDetailsById(new DocumentDetails { DraftID = draft }).MetadataInfo);
            }
        }

        [Fact]
        public void EditingADocumentAndItsTaskMakesNewVersions()
        {
            using (var factory = db.Factory())
            {
                var place = NewPlace();
                var user = db.AddUser(factory);
                var approver = db.AddUser(factory);
                var form = Form(place, user.UserID, "Report");
                var (id, task) = SaveDocument(factory, form);

                form.ID = id;
                form.DocumentDescription = "Edited";
                form.MetadaInfoOnPagePost = new List<string> { $"text:{place.Meta1}:Green:0:2" };
                // FilesChanged decides the next version: "0" raises the minor part, so 1.0 becomes
                // 1.1, and "1" raises the major part, so 1.1 becomes 2.0.
                form.FilesChanged = "0";
                Assert.Equal("1.1", factory.GetDocumentInterface().UpdateDocumentInfo(form).VersionNo);
                form.FilesChanged = "1";
                Assert.Equal("2.0", factory.GetDocumentInterface().UpdateDocumentInfo(form).VersionNo);
                var details = factory.GetDocumentInterface().GetDocumentsDetailsById(new DocumentDetails { DocumentID = id, UserId = user.UserID });
                Assert.Equal("Edited", details.DocumentDescription);
                Assert.Equal(new[] { "Green" }, details.MetadataInfo.Select(m => m.MetadataValue));
                // Asking for VersionNo 1.1 reads back that earlier version instead of the latest.
                Assert.Equal("1.1", factory.GetDocumentInterface().GetDocumentsDetailsById(new DocumentDetails { DocumentID = id, VersionNo = "1.1" }).VersionNo);

                // SaveDocumentInfoInTask takes the task id in form.ID and, after 2.0, makes
                // version 3.0.
                form.ID = task;
                form.FileName = "Report-final.pdf";
                form.TaskName = "Check again";
                form.Label1Approvers = approver.UserID.ToString();
                form.Label3Approvers = user.UserID.ToString();
                // Only Meta2 is posted, so the task's metadata comes back with an empty value for
                // Meta1 and Small for Meta2.
                form.MetadaInfoOnPagePost = new List<string> { $"text:{place.Meta2}:Small:0" };
                Assert.Equal("3.0", factory.GetDocumentInterface().SaveDocumentInfoInTask(form).VersionNo);

                var edit = factory.GetDocumentInterface().GetTaskDetailsForEdit(new NewDocumentDomainEntity { ID = task });
                Assert.Equal("Check again", edit.TaskName);
                Assert.Equal("Report-final.pdf", edit.FileName);
                Assert.Equal("3.0", edit.VersionNo);
                Assert.Equal(new DateTime(2030, 5, 6), edit.DueDate);
                var metadata = factory.GetDocumentInterface().GetTaskMetaDataDetails(new DocumentMetadataDomainEntity { DocumentTypeID = place.DocType, ID = task }).DocumentMetaData;
                Assert.Equal(new[] { "", "Small" }, metadata.Select(m => m.CtrlValue));
                var approvers = factory.GetDocumentInterface().GetApproversForTask(new NewDocumentDomainEntity
                {
                    ID = task, BusinessUnitID = place.BU, CountryID = place.Country, DepartmentID = place.Department, DocumentTypeID = place.DocType
                });
                // The selected approvers come back with the levels they were posted at: the
                // approver at level 1 and the owner at level 3.
                Assert.Equal(new[] { (approver.UserID, 1), (user.UserID, 3) }, approvers.SelectedApprovers.Select(a => (a.ApproverID, a.LevelID)));
                Assert.Equal("Check again", approvers.TaskName);
                Assert.Equal("Please check", approvers.TaskDescription);
            }
        }

        [Fact]
        public void TheWorkspaceHierarchyComesBackAsATreeAndFoldersAreMadeAndDeleted()
        {
            using (var factory = db.Factory())
            {
                var second = NewPlace();
                // The second place's country is added to this business unit, so the business unit
                // level lists two countries.
                var place = NewPlace(second.Country);
                var group = "group" + place.Tag;
                // The user's group has read and write rights on this place only, which is why the
                // second place's type later reports IsWrite 0.
                var user = db.AddUser(factory, db.SaveUserGroup(group,
                    new RightsInUserGroup { BusinessUnitID = place.BU, CountryID = place.Country, DepartmentID = place.Department, DocumentTypeID = place.DocType, IsRead = true, IsWrite = true }));
                var documents = factory.GetDocumentInterface();
                // Level opens one level of the tree: entity names the level opened, and ids holds
                // the ids down to it, joined by underscores in the order of names. Results are
                // paged and sorted by EntityName.
                Hierarchy Level(string entity, string names, string ids, int pageSize = 10, int page = 1, string order = "ASC") => factory.GetDocumentInterface().GetWorkSpaceHierarchy(new Hierarchy
                {
                    EntityName = entity, EntityID = 1, TypeHirarchy = names, TypeID = ids, CurrentPageIndex = page, PageSize = pageSize,
                    SortBy = "EntityName", SortOrder = order, UserID = user.UserID
                });
                // For CreateHierarchyFolder, FolderID carries the parent folder's id, with 0
                // making a root folder of the document type.
                Hierarchy Folder(string name, int parent) => new Hierarchy
                {
                    FolderName = name, FolderID = parent, DocumentTypeID = place.DocType, BusinessUnitID = place.BU, CountryID = place.Country,
                    DepartmentID = place.Department, CreatedBy = user.UserID
                };
                int top = documents.CreateHierarchyFolder(Folder("Top", 0));
                int sub = factory.GetDocumentInterface().CreateHierarchyFolder(Folder("Sub", top));
                // A second folder with the same name under the same parent is not made, and 0
                // comes back.
                Assert.Equal(0, factory.GetDocumentInterface().CreateHierarchyFolder(Folder("Sub", top)));
                var (doc, _) = SaveDocument(factory, Form(place, user.UserID, "Plan", sub));
                const string names = "BusinessUnitID_CountryID_DepartmentID_DocumentTypeID_FolderID";
                string path = $"{place.BU}_{place.Country}_{place.Department}_{place.DocType}";

                var countries = Level("BusinessUnit", names, $"{place.BU}");
                // Countries come back sorted by name, so the expected names are ordered the same
                // way.
                Assert.Equal(new[] { "Country" + place.Tag, "Country" + second.Tag }.OrderBy(n => n), countries.lstHierarchy.Select(h => h.EntityName));
                Assert.All(countries.lstHierarchy, h => Assert.Equal("Country", h.EntityType));
                // With page size 1, page 2 holds only the second country, while TotalCount still
                // counts both.
                var secondPage = Level("BusinessUnit", names, $"{place.BU}", 1, 2);
                Assert.Equal(2, secondPage.TotalCount);
                Assert.Equal(countries.lstHierarchy[1].EntityID, secondPage.lstHierarchy.Single().EntityID);
                Assert.Equal(countries.lstHierarchy.Select(h => h.EntityID).Reverse(),
                             Level("BusinessUnit", names, $"{place.BU}", order: "DESC").lstHierarchy.Select(h => h.EntityID));
                Assert.Equal(place.Department, Level("Country", names, $"{place.BU}_{place.Country}").lstHierarchy.Single().EntityID);
                Assert.Equal(place.DocType, Level("Department", names, $"{place.BU}_{place.Country}_{place.Department}").lstHierarchy.Single().EntityID);
                // Only the root folder shows under the type, since Sub lies inside Top; the rights
                // come from the user's group.
                var inType = Level("DocumentType", names, path);
                Assert.Equal(new[] { top }, inType.lstHierarchy.Select(h => h.EntityID));
                Assert.Equal((1, 1), (inType.IsWrite, inType.IsRead));
                Assert.Equal(0, Level("DocumentType", names, $"{second.BU}_{second.Country}_{second.Department}_{second.DocType}").IsWrite);
                Assert.Equal(new[] { sub }, Level("Parent", names, $"{path}_{top}").lstHierarchy.Select(h => h.EntityID));
                // Inside Sub the document shows as an entry whose type is its file extension and
                // whose read right is 1.
                var inSub = Level("SubFolder", names, $"{path}_{top}_{sub}").lstHierarchy.Single();
                Assert.Equal((doc, "Plan", "pdf", "Plan.pdf", 1), (inSub.EntityID, inSub.EntityName, inSub.EntityType, inSub.PhysicalFileName, inSub.IsReadRight));

                // Deleting Top, which holds Sub and the document in it, is expected to report 3.
                Assert.Equal(3, factory.GetDocumentInterface().DeleteHierarchyFolder(new Hierarchy { FolderArray = top.ToString(), DocArray = "", UpdatedBy = user.UserID }));
                Assert.Empty(Level("DocumentType", names, path).lstHierarchy);
                // With no folders and no documents named, nothing is deleted and 0 comes back.
                Assert.Equal(0, factory.GetDocumentInterface().DeleteHierarchyFolder(new Hierarchy { FolderArray = "", DocArray = null }));
            }
        }

        [Fact]
        public void UnknownIdsGiveNothingBack()
        {
            using (var factory = db.Factory())
            {
                var documents = factory.GetDocumentInterface();
                // An id that matches no document gives empty results rather than null: no metadata
                // and an empty folder path.
                var details = documents.GetDocumentsDetailsById(new DocumentDetails { DocumentID = -5 });
                Assert.Empty(details.MetadataInfo);
                Assert.Equal("", details.FolderHirarchy);
                Assert.Equal("", factory.GetDocumentInterface().GetDraftDetailsById(new DocumentDetails { DraftID = -5 }).FolderHirarchy);
                // An asset number with no match is reported through IsRow -1.
                Assert.Equal(-1, factory.GetDocumentInterface().GetAssetDetailsByNumber(new NewDocumentDomainEntity { AssetNo = "no-such-number" }).IsRow);
                Assert.Equal("", factory.GetDocumentInterface().UpdateDocumentInfo(new DocumentMetadataDomainEntity
                {
                    ID = -5, MetadaInfoOnPagePost = new List<string>(), ExpiryDate = new DateTime(2030, 1, 1)
                }).VersionNo);
                // With no row to read, the fileData array passed in comes back with its original
                // length of 7.
                Assert.Equal(7, factory.GetDocumentInterface().ReadDocumentFromDB(new DocumentDetails { DocumentID = -5, fileData = new byte[7] }).fileData.Length);
            }
        }
    }
}
