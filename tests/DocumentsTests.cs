/*
 * Tests the document interface from form setup through publishing. The areas covered are the
 * lookups for a new-document form, catalog dropdowns that depend on the value chosen before,
 * saving documents with metadata, files and approval tasks, and published and recent lists with
 * paging. The remaining tests cover folders and allowed file extensions, asset search by metadata
 * with raster images, and comments and versions. MakePlace builds one filing location with three
 * metadata fields attached to its document type. Save submits a document there through
 * SaveDocumentInfo and finds its DocumentID and latest TaskID with raw SQL. Lists shared with
 * other tests are narrowed by the place's Tag before they are compared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DAL;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin;
using Entities.ViewModelEntities.Admin.Language;
using Entities.ViewModelEntities.Admin.Supplier;
using Entities.ViewModelEntities.FrontEndUser.Document;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs classes in this collection one after another, and the Database constructor
    /// argument comes from the collection.
    /// </summary>
    [Collection("Database")]
    public class DocumentsTests
    {
        private readonly Database db;

        public DocumentsTests(Database db)
        {
            this.db = db;
        }

        /// <summary>The masters a document is filed under, with a required dropdown (Red, Blue), a radio (Matt, Gloss) and a text metadata.</summary>
        private class Place : Database.Place
        {
            /// <summary>
            /// Metadata ids of the three fields created in MakePlace.
            /// </summary>
            public int Dropdown, Radio, Text;
            /// <summary>
            /// Dropdown value ids in the order GetDocumentTypeMetadata returns them; callers use
            /// index 0 as Red and index 1 as Blue.
            /// </summary>
            public int[] DropdownValues;
        }

        private Place MakePlace()
        {
            var p = new Place();
            p.Dropdown = db.SaveMetadata("Colour " + p.Tag, "Dropdown", "Red", "Blue");
            p.Radio = db.SaveMetadata("Finish " + p.Tag, "Radio", "Matt", "Gloss");
            p.Text = db.SaveMetadata("Code " + p.Tag, "Textbox");
            // Value ids only exist once the dropdown is saved, so they are read back here for
            // building metadata strings.
            p.DropdownValues = db.Master(m => m.GetDocumentTypeMetadata(p.Dropdown)).ListDropDownValue.Select(v => v.DropDownValueID).ToArray();
            // Only the dropdown is mandatory, which LoadDocumentMetaData later reports as
            // IsMandatory 1.
            return db.NewPlace(p, new[] { new Metadata { MetadataID = p.Dropdown, IsMondatory = true }, new Metadata { MetadataID = p.Radio }, new Metadata { MetadataID = p.Text } });
        }

        /// <summary>Saves a document through SaveDocumentInfo as the user and returns its DocumentID and TaskID.</summary>
        private (int Document, int Task, DocumentMetadataDomainEntity Saved) Save(SQLDataAccessFactory factory, Place p, User user, string name,
            string approvers = null, int taskId = 0, params string[] metadata)
        {
            // With no approvers WorkFlowLabels is "0" and the document is published; otherwise
            // there is one level with those approvers and the document waits. A non-zero taskId
            // saves a new version of that task's document, and the access right grants the place's
            // group.
            var entity = new DocumentMetadataDomainEntity
            {
                ActionType = "Submit", BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType,
                FolderID = p.Sub, FileName = name + ".pdf", FriendlyFileName = name, FileExt = "pdf", FileSize = "2 MB", FileSizeInKB = 2048,
                WorkFlowLabels = approvers == null ? "0" : "1", Label1Approvers = approvers, UserID = user.UserID, ID = taskId,
                TaskName = "Approve " + name, TaskDueDateDisplay = "2030-01-31", DocumentDescription = "About " + name, SearchKeywords = "kw" + p.Tag,
                MetadaInfoOnPagePost = metadata.ToList(), UserMetadataInfo = new List<string>(), AccessRights = new List<string> { p.Group + ",1,0,1,1" },
                AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(5)
            };
            var saved = factory.GetDocumentInterface().SaveDocumentInfo(entity);
            int document = db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0", saved.FileDataID);
            // MAX(TaskID) picks the latest task when the document already has one.
            return (document, db.Id("SELECT MAX(TaskID) FROM Tasks WHERE DocumentID = @p0", document), saved);
        }

        /// <summary>
        /// Keys are boxed in DictionaryEntry, so expected values are compared as object arrays.
        /// </summary>
        private static object[] Keys(IEnumerable<DictionaryEntry> list) => list.Select(e => e.Key).ToArray();

        [Fact]
        public void NewDocumentFormListsTheLookupsApproversAndMetadataValues()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace();
                var user = db.AddUser(factory, p.Group);
                var approvers = new[] { db.AddUser(factory), db.AddUser(factory) };
                // The requesting user is also assigned as an approver, yet level one below lists
                // only the other two.
                db.Master(m => m.SaveAssignedApprovers(new Approver { CreatedBy = 1, selectedApprovers = approvers.Concat(new[] { user }).Select(a => a.UserID).ToList(),
                    Hierarchies = new List<Hierarchy> { new Hierarchy { BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType } } }));
                var names = new[] { "Supplier", "Language", "Material" }.ToDictionary(k => k, k => new[] { k + " A " + p.Tag, k + " B " + p.Tag });
                foreach (var n in names["Supplier"]) db.Master(m => m.SaveSupplier(new Supplier { SupplierName = n, Status = 1, CreatedBy = 1 }));
                foreach (var n in names["Language"]) db.Master(m => m.SaveLanguage(new LanguageDetail { LanguageName = n, Status = 1, CreatedBy = 1 }));
                // Materials are inserted with raw SQL rather than through a master interface.
                foreach (var n in names["Material"]) db.Execute("INSERT INTO Materials (MaterialName) VALUES (@p0)", n);
                var documents = factory.GetDocumentInterface();
                var form = new NewDocumentDomainEntity { BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType, FolderID = p.Sub, UserID = user.UserID };

                // GetDocumentBasicDetails fills the lookup lists on form in place instead of
                // returning a new entity.
                documents.GetDocumentBasicDetails(form);
                Assert.Contains(p.BU, Keys(form.lstBusinessUnit));
                Assert.Equal(new object[] { p.Country }, Keys(form.lstCountry));
                Assert.Equal(new object[] { p.Department }, Keys(form.lstDepartment));
                Assert.Equal(new object[] { p.DocType }, Keys(form.lstDocumentType));
                Assert.Contains(form.lstAccessRight, e => (int)e.Key == p.Group && (string)e.Value == "Group " + p.Tag);
                // Each step narrows to the next level down, so the place yields exactly one
                // country, department and document type.
                Assert.Equal("Country " + p.Tag, documents.GetAllDataByBusinessUnitID(form).lstCountry.Single().Value);
                Assert.Equal("Dept " + p.Tag, documents.GetAllDataByCountryID(form).lstDepartment.Single().Value);
                Assert.Equal("Type " + p.Tag, documents.GetAllDataByDepartmentID(form).lstDocumentType.Single().Value);
                // Suppliers, languages and materials accumulate across tests, so only names ending
                // in this Tag are compared.
                Assert.Equal(names["Supplier"], documents.GetAllSupplier(form).lstSuppliers.Select(e => (string)e.Value).Where(v => v.EndsWith(p.Tag)));
                Assert.Equal(names["Language"], documents.GetAllLanguage(form).lstLanguage.Select(e => (string)e.Value).Where(v => v.EndsWith(p.Tag)));
                Assert.Equal(names["Material"], documents.GetAllMaterial(form).lstMaterial.Select(e => (string)e.Value).Where(v => v.EndsWith(p.Tag)));

                documents.GetAllApprovers(form);
                Assert.Equal(approvers.Select(a => (object)a.UserID).OrderBy(k => k), Keys(form.LevelOneApprovers.lstAllApprovers).OrderBy(k => k));
                Assert.Equal("Ada Lovelace", form.LevelTwoApprovers.lstAllApprovers[0].Value);
                // The form offers two workflow levels.
                Assert.Equal(2, form.WorkFlowLevels);

                form.ID = p.Dropdown;
                // Dropdown entries are keyed by value id, in the same order as DropdownValues.
                Assert.Equal(p.DropdownValues.Cast<object>(), Keys(documents.GetDropdownMetaDataList(form).lstMetaData));
                form.ID = p.Radio;
                // Radio entries are keyed by their text rather than by a value id.
                Assert.Equal(new[] { new DictionaryEntry("Matt", 10), new DictionaryEntry("Gloss", 11) }, documents.GetRadioButtonMetaDataList(form).lstMetaData);
            }
        }

        [Fact]
        public void CatalogDropdownsFollowTheValueChosenBefore()
        {
            using (var factory = db.Factory())
            {
                var p = new Place();
                // Creates two catalog dropdowns, Red/Blue and Matt/Gloss, and returns their
                // metadata ids.
                int[] metadata = new[] { ("Red", "Blue"), ("Matt", "Gloss") }.Select((v, i) =>
                {
                    string name = $"Catalog {i} {p.Tag}";
                    db.Master(m => m.SaveCatalogMetadata(new Metadata { MetadataName = name, MetadataType = "Dropdown", CreatedBy = 1, Status = 1,
                        ListDropDownValue = new[] { v.Item1, v.Item2 }.Select(t => new DropdownValueDomainEntity { Text = t, Value = t }).ToList() }));
                    return db.Master(m => m.GetCatalogMetaDataList()).Single(x => x.MetadataName == name).MetadataID;
                }).ToArray();
                // This yields four value ids in order: Red, Blue, Matt, Gloss.
                int[] values = metadata.SelectMany(id => db.Master(m => m.GetCatalogMetadata(id)).ListDropDownValue.Select(v => v.DropDownValueID)).ToArray();
                // After Red comes Matt, after Blue comes Gloss.
                Association Link(int v1, int v2) => new Association { MetadataID1 = metadata[0], MetadataID2 = metadata[1], MetadataValueID1 = v1, MetadataValueID2 = v2, IsChecked = 1 };
                int group = db.Master(m => m.SaveCatalogMetadataGroup(new MetaDataAssociation { GroupName = p.Tag, MetadataInGroup = $"{metadata[0]},{metadata[1]}", Status = 1, UserID = 1,
                    Associations = new List<Association> { Link(values[0], values[2]), Link(values[1], values[3]) } }));
                // The fields are attached in reverse order, yet the sequences checked below follow
                // the group's MetadataInGroup order.
                p.DocType = db.SaveDocumentType("Type " + p.Tag, new[] { new Metadata { MetadataID = metadata[1], IsCatalog = 1 }, new Metadata { MetadataID = metadata[0], IsMondatory = true, IsCatalog = 1 } });
                var documents = factory.GetDocumentInterface();

                // The first field in the chain lists all its values, and HasNext 1 says another
                // catalog field follows.
                var first = documents.GetDropdownMetaDataList(new NewDocumentDomainEntity { CatalogGroupID = group, ID = metadata[0], FolderID = 1 });
                Assert.Equal(new[] { new DictionaryEntry(values[0], "Red"), new DictionaryEntry(values[1], "Blue") }, first.lstMetaData);
                Assert.Equal(1, first.HasNext);
                // With Blue chosen before, only Gloss is offered; HasNext comes back 0 although 7
                // was passed in, so the call overwrites it.
                var last = documents.GetDropdownMetaDataList(new NewDocumentDomainEntity { CatalogGroupID = group, ID = metadata[1], MetadataID = values[1], HasNext = 7 });
                Assert.Equal(new[] { new DictionaryEntry(values[3], "Gloss") }, last.lstMetaData);
                Assert.Equal(0, last.HasNext);
                // Choosing Red leads to Matt.
                var next = documents.GetNextMetaDataDropdown(new NewDocumentDomainEntity { CatalogGroupID = group, ID = metadata[1], MetadataID = values[0] });
                Assert.Equal(new[] { new DictionaryEntry(values[2], "Matt") }, next.lstMetaData);

                var info = documents.GetMetadataInfoByMetadataId(new DocumentTypeVMEntity { MetaDataID = metadata[1], GroupID = group }).DocumentMetaData.Single();
                Assert.Equal(($"Catalog 1 {p.Tag}", "Dropdown", group, 2, 0), (info.MetaDataName, info.Metadatatype, info.GroupID, info.Sequence, info.HasNext));
                var loaded = documents.LoadDocumentMetaData(new DocumentMetadataDomainEntity { DocumentTypeID = p.DocType }).DocumentMetaData.Where(m => m.IsCatalog == 1);
                // Each tuple is (id, group, sequence, HasNext, mandatory): the first field is
                // sequence 1 with a next field and mandatory, the second is sequence 2 with no
                // next field.
                Assert.Equal(new[] { (metadata[0], group, 1, 1, 1), (metadata[1], group, 2, 0, 0) }, loaded.Select(m => (m.MetadataID, m.GroupID, m.Sequence, m.HasNext, m.IsMandatory)));
            }
        }

        [Fact]
        public void SaveDocumentInfoStoresTheMetadataThatLoadsBackAndStartsATask()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace();
                var user = db.AddUser(factory, p.Group);
                var approver = db.AddUser(factory);
                // The dropdown and text entries store values for the form, and the file entry
                // becomes an AssetFiles row.
                var saved = Save(factory, p, user, "Leaflet", approver.UserID.ToString(), 0,
                    $"dropdown:{p.Dropdown}:Blue:{p.DropdownValues[1]}", $"text:{p.Text}:X-42:0", $"file:{p.Text}:spec.docx:F1:docx:12");

                // IsAuthorise 0 means the document is waiting for the approver.
                Assert.Equal(0, saved.Saved.IsAuthorise);
                // Values come back in the document type's field order; the unanswered radio has an
                // empty value.
                var loaded = factory.GetDocumentInterface().LoadDocumentMetaData(new DocumentMetadataDomainEntity { BusinessUnitID = p.BU, DocumentTypeID = p.DocType, ID = saved.Task });
                Assert.Equal(new[] { ("Colour " + p.Tag, "Dropdown", 1, "Blue"), ("Finish " + p.Tag, "Radio", 0, ""), ("Code " + p.Tag, "Textbox", 0, "X-42") },
                    loaded.DocumentMetaData.Select(m => (m.MetaDataName, m.Metadatatype, m.IsMandatory, m.CtrlValue)));
                // No task has id -99, so the values are found through FileDataID instead.
                var search = factory.GetDocumentInterface().LoadDocumentMetaData(new DocumentMetadataDomainEntity { DocumentTypeID = p.DocType, ID = -99, FileDataID = saved.Saved.FileDataID });
                Assert.Equal(new[] { "Blue", "", "X-42" }, search.DocumentMetaData.Select(m => m.CtrlValue));
                Assert.Equal(1, db.Id("SELECT COUNT(*) FROM AssetFiles WHERE DocumentID = @p0 AND FileName = 'spec.docx' AND FileExtension = 'docx'", saved.Document));
                Assert.Equal(approver.UserID, db.Id("SELECT ApproverID FROM TaskApprovers WHERE TaskID = @p0 AND LevelID = 1", saved.Task));
                // Waiting for approval, so not published.
                Assert.Empty(factory.GetDocumentInterface().GetDocumentItems(user.UserID.ToString()).lstDocumentNode);

                var published = Save(factory, p, user, "Poster");
                // Without approvers the document is authorised straight away and appears in the
                // user's items.
                Assert.Equal(1, published.Saved.IsAuthorise);
                Assert.Equal("Poster", factory.GetDocumentInterface().GetDocumentItems(user.UserID.ToString()).lstDocumentNode.Single().DocumentName);
            }
        }

        [Fact]
        public void PublishedListsPageAndSortTheDocumentsTheUserMayRead()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace();
                var user = db.AddUser(factory, p.Group);
                var stranger = db.AddUser(factory);
                foreach (var name in new[] { "Beta", "Alpha", "Gamma" }) Save(factory, p, user, name);
                // Delta waits for an approver, so it is missing from the published lists.
                Save(factory, p, user, "Delta", stranger.UserID.ToString());
                var documents = factory.GetDocumentInterface();

                var items = documents.GetDocumentItems(user.UserID.ToString()).lstDocumentNode;
                Assert.Equal(new[] { "Alpha", "Beta", "Gamma" }, items.Select(d => d.DocumentName).OrderBy(n => n));
                // Every item carries the total count of 3.
                Assert.All(items, d => Assert.Equal((3, "pdf", user.UserName), (d.TotalRecords, d.ExtensionType, d.AssetOwnerName)));
                // The stranger is not in the place's group, which is the only one given access.
                Assert.Empty(documents.GetDocumentItems(stranger.UserID.ToString()).lstDocumentNode);
                // Sorting by "Title" with "1" gives descending name order.
                Assert.Equal(new[] { "Gamma", "Beta", "Alpha" }, documents.GetSortedDocumentItems(user.UserID.ToString(), "Title", "1").lstDocumentNode.Select(d => d.DocumentName));

                // Page 2 of size 2 over three documents holds only Gamma, whose SRNo of 3 shows
                // that numbering continues across pages.
                var page = new DocumentDetails { UserId = user.UserID, CurrentPageIndex = 2, PageSize = 2, SortBy = "DocumentName", SortOrder = "ASC" };
                documents.GetPublishedDocumentList(page);
                var gamma = page.lstDocuments.Single();
                Assert.Equal(("Gamma", 3, 3, p.BU, "Country " + p.Tag, "Type " + p.Tag), (gamma.Documentname, gamma.SRNo, page.TotalCount, gamma.BU.BusinessUnitID, gamma.Country.CountryName, gamma.DocType.DocumentTypeName));
                Assert.Equal(($"{p.Top}/{p.Sub}", "Top/Sub", "About Gamma", "Gamma.pdf", 1), (gamma.FolderIDPath, gamma.FolderNamePath, gamma.DocumentDescription, gamma.PhysicalFileName, gamma.Status));
                var recent = new DocumentDetails { UserId = user.UserID, CurrentPageIndex = 1, PageSize = 2, SortBy = "DocumentName", SortOrder = "DESC" };
                // The recent list takes its sort from the request and numbers its page from 1.
                Assert.Equal(new[] { "Gamma", "Beta" }, documents.GetRecentDocumentList(recent).lstDocuments.Select(d => d.Documentname));
                Assert.Equal(new[] { 1, 2 }, recent.lstDocuments.Select(d => d.SRNo));
            }
        }

        [Fact]
        public void FoldersAndFileExtensions()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace();
                // Two six-character tag prefixes give extension names unique to this test, one
                // allowed and one refused.
                string ext = "x" + p.Tag.Substring(0, 6), refused = "y" + p.Tag.Substring(0, 6);
                db.Execute("INSERT INTO FileExtensions (Extension, IsAllowed) VALUES (@p0, 1), (@p1, 0)", ext, refused);
                var documents = factory.GetDocumentInterface();

                var folders = documents.GetFolderHierarchy(p.BU.ToString(), p.Country.ToString(), p.Department.ToString(), p.DocType.ToString(), "1");
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                // The top folder comes first with parent 0, followed by the sub-folder whose
                // parent is the top folder.
                Assert.Equal(new[] { (p.Top, "Top", 0), (p.Sub, "Sub", p.Top) }, folders.Select(f => (f.FolderID, f.FolderName, f.ParentFolderID)));
                Assert.All(folders, f => Assert.Equal("Type " + p.Tag, f.DocumentTypeName));
                Assert.Equal("Top/Sub", documents.GetFolderPath(p.DocType, p.Sub));
                // A document type that does not own the folder gives an empty path.
                Assert.Equal("", documents.GetFolderPath(p.DocType + 1, p.Sub));
                Assert.Contains("Top/Sub", documents.spGetSearchList(new NewDocumentDomainEntity()).FilePath);

                Assert.Equal(1, documents.ValidateFileExtension(ext));
                // A leading dot is accepted as the same extension; refused and unknown extensions
                // both give 0.
                Assert.Equal(1, documents.ValidateFileExtension("." + ext));
                Assert.Equal(0, documents.ValidateFileExtension(refused));
                Assert.Equal(0, documents.ValidateFileExtension("unknown-" + p.Tag));
            }
        }

        [Fact]
        public void AssetSearchFindsBySavedMetadataAndImagesComeBack()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace();
                var user = db.AddUser(factory, p.Group);
                var blue = Save(factory, p, user, "Blue one", null, 0, $"dropdown:{p.Dropdown}:Blue:{p.DropdownValues[1]}");
                Save(factory, p, user, "Red one", null, 0, $"dropdown:{p.Dropdown}:Red:{p.DropdownValues[0]}");
                var pair = new InputParam { BUID = p.BU, CountryID = p.Country };
                // Sets up one online image size for this business unit and country pair, so saving
                // images later produces a resized plan for it.
                db.Master(m => m.SaveOnLineImageSizes(Database.Sizes((0, "100", "200", "web_")), pair));
                int size = db.Master(m => m.GetALLOnLineImagesSize(pair)).lstOnlineImageSizes.Single().OnlineImageID;
                var documents = factory.GetDocumentInterface();
                // The second metadata entry has id 0 and does not narrow the search, so the Blue
                // value alone decides the match.
                var search = new DocumentMetadataDomainEntity { UserID = user.UserID, CurrentPageIndex = 1, PageSize = 10, BusinessUnitIDs = p.BU.ToString(), CountryIDs = "0", DepartmentIDs = "0", DocumentTypeIDs = "",
                    MetadaInfoOnPagePost = new List<string> { $"dropdown:{p.Dropdown}:Blue:{p.DropdownValues[1]}", "dropdown:0:Select:0" } };

                var found = documents.AssetSearchInfo(search);
                Assert.Equal(1, found.TotalRecords);
                Assert.Equal(("Blue one", blue.Saved.FileDataID, blue.Document, "Type " + p.Tag), (found.lstAsset[0].AssetName, found.lstAsset[0].AssetID, found.lstAsset[0].DocumentID, found.lstAsset[0].DocumentTypeName));
                search.MetadaInfoOnPagePost = new List<string>();
                // Without metadata filters both documents match.
                Assert.Equal(2, documents.AssetSearchInfo(search).TotalRecords);
                search.SearchKeywords = "nothing-like-" + p.Tag;
                var none = documents.AssetSearchInfo(search);
                Assert.Equal((0, 0), (none.TotalRecords, none.lstAsset.Count));
                search.MetadaInfoOnPagePost = new List<string> { $"dropdown:{p.Dropdown}:Blue" };
                // A metadata entry with only three colon-separated parts makes AssetSearchInfo
                // throw IndexOutOfRangeException.
                Assert.Throws<IndexOutOfRangeException>(() => documents.AssetSearchInfo(search));
                search.MetadaInfoOnPagePost = new List<string>();

                var upload = new DocumentMetadataDomainEntity { FileDataID = blue.Saved.FileDataID, UserID = user.UserID, RasterImages = new List<FileInfoDomain>(), Files = new List<FileInfoDomain> {
                    new FileInfoDomain { FileName = "front.jpg", Size = "10", FileExtension = "jpg", IsDefault = true, Height = 600, Width = 800, ImageCategory = 1, IsActive = true, VersionNo = "1.0" },
                    new FileInfoDomain { FileName = "back.jpg", Size = "12", FileExtension = "jpg", Height = 300, Width = 400, ImageCategory = 1, IsActive = true } } };
                // The returned RasterImages pair each original with every configured size,
                // carrying the original dimensions, the target size and the prefix.
                var images = documents.SaveAssetImagesNew(upload).RasterImages.Where(i => i.OnlineImageID == size).ToList();
                Assert.Equal(new[] { ("front.jpg", 600, 800, size, 100f, 200f, "web_"), ("back.jpg", 300, 400, size, 100f, 200f, "web_") },
                    images.Select(i => (i.ImageName, i.OriginalImageHeight, i.OriginalImageWidth, i.OnlineImageID, i.Height, i.Width, i.ImagePreFix)));
                foreach (var i in images) (i.NewImageName, i.IsActive) = ("web_" + i.ImageName, true);
                // This extra entry has category 2 and no ImageID, and SaveAssetImages leaves it
                // out: only two rows are counted.
                images.Add(new FileInfoDomain { ImageCategory = 2, NewImageName = "left out" });
                Assert.Equal(2, documents.SaveAssetImages(new DocumentMetadataDomainEntity { UserID = user.UserID, RasterImages = images }));

                search.SearchKeywords = "Blue one";
                var asset = documents.AssetSearchInfo(search).lstAsset.Single();
                // The asset now reports the default front image, its size and the asset's own
                // extension.
                Assert.Equal(("front.jpg", images[0].ImageID, "10", "pdf"), (asset.ImageName, asset.DefaultImageID, asset.ImageSize, asset.Extension));
                var item = documents.GetDocumentItems(user.UserID.ToString()).lstDocumentNode.Single(d => d.DocumentID == blue.Document);
                // ImagePath points to the original image and ImagePath1 to the prefixed resized
                // copy, both under the FileDataID folder.
                Assert.Equal((blue.Saved.FileDataID + "/front.jpg", blue.Saved.FileDataID + "/web_front.jpg", "jpg"), (item.ImagePath, item.ImagePath1, item.AssetImageExt));
            }
        }

        [Fact]
        public void CommentsAndVersionsOfADocument()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace();
                var user = db.AddUser(factory, p.Group);
                var first = Save(factory, p, user, "Manual");
                // Passing the first task id adds a version to the same document instead of
                // creating a new one.
                var second = Save(factory, p, user, "Manual v2", null, first.Task);
                var documents = factory.GetDocumentInterface();
                Assert.Equal(first.Document, second.Document);

                Assert.Equal(1, documents.SaveDocumentComment(new DocumentViewModelEntity { DocumentID = first.Document, PostComment = "Looks good", UpdatedBy = user.UserID }));
                documents.SaveDocumentComment(new DocumentViewModelEntity { DocumentID = first.Document, PostComment = "See file", UpdatedBy = user.UserID, UniqueCommentFileName = "c1", PhysicalCommentFileName = "notes.txt", FileExtn = "txt" });
                var comments = documents.getCommentsByDocumentId(new DocumentDetails { DocumentID = first.Document }).Comments;
                // Newest first; the comment without a file returns empty strings, and ImagePath is
                // the unique name plus the extension.
                Assert.Equal(new[] { ("See file", "Ada Lovelace", "c1", "notes.txt", "c1.txt"), ("Looks good", "Ada Lovelace", "", "", "") },
                    comments.Select(c => (c.Comment, c.PostedBy, c.UniqueCommentFileName, c.PhysicalCommentFileName, c.ImagePath)));

                var versions = documents.GetDocumentVesionByID(new DocumentDetails { DocumentID = first.Document }).Documents;
                // Versions are listed newest first, each version keeping its own FileDataID.
                Assert.Equal(new[] { ("2.0", "Manual v2", second.Saved.FileDataID), ("1.0", "Manual", first.Saved.FileDataID) }, versions.Select(v => (v.VersionNo, v.DocumentName, v.FileDataID)));
                var byTask = documents.GetTaskVesionByID(new DocumentDetails { TaskID = first.Task, DocumentID = -1 }).lstTaskVersion;
                Assert.Equal(new[] { ("2.0", "pdf", "Document"), ("1.0", "pdf", "Document") }, byTask.Select(v => (v.VersionNo, v.FileExt, v.VersionType)));
                // Looking up by task (with an unknown document) and by document returns the same
                // version ids.
                Assert.Equal(byTask.Select(v => v.Id), documents.GetTaskVesionByID(new DocumentDetails { DocumentID = first.Document }).lstTaskVersion.Select(v => v.Id));
                // An unknown document gives an empty list rather than null.
                Assert.Empty(documents.GetDocumentVesionByID(new DocumentDetails { DocumentID = -1 }).Documents);
            }
        }
    }
}
