/*
 * Runs the document data-access interface against a shared database and checks personal documents,
 * asset listing and paging, image details, status switching, hierarchy lookups, the cart, draft
 * access rights, exchange users, campaigns and public URLs. Most tests start from MakePlace, which
 * saves two documents, Alpha and Beta, each with two images and one raster image made from the
 * first image, and the later assertions depend on that fixed shape and order. Each test opens its
 * own factory from db and disposes it at the end. db.Missing() gives a factory whose calls throw,
 * which shows that database errors reach the caller. Names carry p.Tag, and filters such as the
 * EndsWith in the draft test use it to pick this test's rows out of shared tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.Country;
using Entities.ViewModelEntities.Admin.Department;
using Entities.ViewModelEntities.FrontEndUser.Document;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The xUnit collection name makes these tests run one at a time with the other classes in the
    /// same collection, and the Database passed to the constructor is that collection's shared
    /// fixture, since xUnit only fills constructor arguments from fixtures.
    /// </summary>
    [Collection("Database")]
    public class DocumentsPart3Tests
    {
        /// <summary>
        /// The shared fixture. Each test uses it to open factories, run raw SQL through Id and
        /// create users, metadata, groups and places.
        /// </summary>
        private readonly Database db;

        public DocumentsPart3Tests(Database db)
        {
            this.db = db;
        }

        /// <summary>A place of the hierarchy (one folder, one required metadata) with two saved (published) documents, each with two images and a raster image.</summary>
        private class Place : Database.Place
        {
            /// <summary>
            /// The user who saves the documents. Its UserID is passed as creator and as the filter
            /// user in later calls.
            /// </summary>
            public User User;
            /// <summary>
            /// The id returned by SaveMetadata. Metadata post strings embed it as
            /// "text:{id}:{value}:".
            /// </summary>
            public int Metadata;
            /// <summary>
            /// The assets as listed by AllAssets page 1, size 10, sorted by AssetName ascending, so
            /// index 0 is Alpha and index 1 is Beta.
            /// </summary>
            public List<AssetDomainEntity> Assets;
        }

        /// <summary>
        /// Builds the fixed data that most tests read: one folder, one mandatory metadata field,
        /// and for each of Alpha and Beta a saved document with images Name1.jpg (the default) and
        /// Name2.png, plus a raster image "web_Name1.jpg" made from the first image.
        /// </summary>
        private Place MakePlace(SQLDataAccessFactory factory)
        {
            var p = new Place { User = db.AddUser(factory) };
            // Saves a text-type metadata field and keeps its id, so the documents below can fill
            // it in and LoadAssetMetaData can read it back.
            p.Metadata = db.SaveMetadata("Colour " + p.Tag, "Text");
            // Fills the Place's hierarchy fields and attaches the one metadata field as mandatory,
            // so it later reads back with IsMandatory 1.
            db.NewPlace(p, new[] { new Metadata { MetadataID = p.Metadata, IsMondatory = true } }, "Folder " + p.Tag);
            var documents = factory.GetDocumentInterface();
            foreach (var name in new[] { "Alpha", "Beta" })
            {
                // Saves a document under the place's top folder. The metadata string
                // "text:{id}:Alpha red:" is read back later as CtrlValue "Alpha red". The returned
                // FileDataID links the images saved next to this document.
                var doc = documents.SaveDocumentInfo(new DocumentMetadataDomainEntity
                {
                    ActionType = "Save", BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType,
                    FolderID = p.Top, FileName = name + ".pdf", FriendlyFileName = name + " " + p.Tag, FileExt = "pdf", UserID = p.User.UserID,
                    MetadaInfoOnPagePost = new List<string> { $"text:{p.Metadata}:{name} red:" }, UserMetadataInfo = new List<string>(),
                    WorkFlowLabels = "0", TaskDueDateDisplay = "2030-01-01", AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(1)
                });
                // Saves both images against the document. Only the first has IsDefault, so it
                // becomes the asset's default image, and the result's RasterImages list holds the
                // saved images with their ids and names.
                var images = documents.SaveAssetImagesNew(new DocumentMetadataDomainEntity
                {
                    FileDataID = doc.FileDataID, UserID = p.User.UserID, RasterImages = new List<FileInfoDomain>(),
                    Files = new List<FileInfoDomain>
                    {
                        new FileInfoDomain { FileName = name + "1.jpg", Size = "10 KB", FileExtension = "jpg", IsDefault = true, Height = 100, Width = 200, ImageCategory = 1, IsActive = true },
                        new FileInfoDomain { FileName = name + "2.png", Size = "20 KB", FileExtension = "png", Height = 300, Width = 400, ImageCategory = 1, IsActive = true }
                    }
                });
                // The first saved image (Name1.jpg) is the source of the raster version below.
                var first = images.RasterImages.First();
                // Saves a raster image named "web_" plus the source name and tied to the source's
                // ImageID. GetImageDetails lists it with Type 1 right after its source, and
                // AssetSearchCriteria reports it as the single lstAssetDimension link.
                documents.SaveAssetImages(new DocumentMetadataDomainEntity
                {
                    UserID = p.User.UserID,
                    RasterImages = new List<FileInfoDomain> { new FileInfoDomain { NewImageName = "web_" + first.ImageName, ImageID = first.ImageID, Height = 50, Width = 100, Size = "2 KB", FileExtension = "jpg", ImageCategory = 1, IsActive = true } }
                });
            }
            // Page 1 with size 10 holds both assets, and the name sort makes the Alpha/Beta order
            // that tests rely on.
            p.Assets = AllAssets(factory, p, 1, 10).lstAsset;
            return p;
        }

        /// <summary>
        /// Lists assets visible to the place's user within its one business unit, whose id is
        /// passed as a single-item comma string. CurrentPageIndex starts at 1: page 2 with size 1
        /// returns the second row only.
        /// </summary>
        private AssetDomainEntity AllAssets(SQLDataAccessFactory factory, Place p, int page, int size) =>
            factory.GetDocumentInterface().GetAllAssets(new AssetDomainEntity
            {
                UserID = p.User.UserID, CurrentPageIndex = page, PageSize = size, SortBy = "AssetName", SortOrder = "ASC", BusinessUnitIDs = p.BU.ToString()
            });

        /// <summary>
        /// Returns the image rows for an asset's document, in the order shown in the asset test:
        /// the default image, its raster, then the second image.
        /// </summary>
        private List<ImageDetails> Images(SQLDataAccessFactory factory, AssetDomainEntity asset) =>
            factory.GetDocumentInterface().GetImageDetails(new DocumentDetails { DocumentID = asset.DocumentID }).lstImageDetail;

        /// <summary>
        /// Saves two personal documents, lists them sorted by name descending, reads one back in
        /// detail and deletes them by a comma list of ids that is checked against the owner.
        /// </summary>
        [Fact]
        public void PersonalDocumentsAreListedReadAndDeleted()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var documents = factory.GetDocumentInterface();
                foreach (var name in new[] { "Notes", "Plans" })
                    Assert.Equal(1, documents.SavePersonalDocument(new PersonalDocument { UserID = user.UserID, FriendlyFileName = name, PhysicalFileName = name + ".txt", FileExtension = "txt", FileDataID = 7, Comment = "c", Description = "d" }));

                // With DESC order, "Plans" comes before "Notes", and SRNo numbers the rows 1 and 2
                // in that order.
                var list = documents.GetPersonalDocumentList(new DocumentDetails { UserId = user.UserID, CurrentPageIndex = 1, PageSize = 10, SortBy = "DocumentName", SortOrder = "DESC" });
                Assert.Equal(new[] { "Plans", "Notes" }, list.lstDocuments.Select(d => d.DocumentName));
                Assert.Equal(2, list.TotalCount);
                Assert.Equal(new[] { 1, 2 }, list.lstDocuments.Select(d => d.SRNo));

                // Index 1 of the descending list is "Notes", so its details are checked below.
                var details = documents.GetPersonalDocumentDetails(new clsDocument { DocumentID = list.lstDocuments[1].DocumentID });
                Assert.Equal("Notes", details.DocumentName);
                Assert.Equal("txt", details.ExtensionType);
                Assert.Equal("c", details.DocumentComment);
                Assert.Equal("7", details.FileDataID);

                // The user id travels in DocumentID and the ids to delete in DocumentComment; another user's id deletes nothing.
                var ids = string.Join(",", list.lstDocuments.Select(d => d.DocumentID));
                documents.DeletePersonalDocument(new clsDocument { DocumentID = user.UserID + 100000, DocumentComment = ids });
                // Both documents survive the delete under the wrong user id.
                Assert.Equal(2, documents.GetPersonalDocumentList(new DocumentDetails { UserId = user.UserID, CurrentPageIndex = 1, PageSize = 10 }).lstDocuments.Count);
                // Deletes only index 0 ("Plans") under the real owner, so "Notes" alone remains.
                documents.DeletePersonalDocument(new clsDocument { DocumentID = user.UserID, DocumentComment = list.lstDocuments[0].DocumentID.ToString() });
                Assert.Equal(new[] { "Notes" }, documents.GetPersonalDocumentList(new DocumentDetails { UserId = user.UserID, CurrentPageIndex = 1, PageSize = 10 }).lstDocuments.Select(d => d.DocumentName));
            }
        }

        /// <summary>
        /// Checks the asset list, its paging and failure on a dead connection, then the image
        /// details of Alpha and the per-asset search with its raster link.
        /// </summary>
        [Fact]
        public void AllAssetsAreListedPagedAndSearchedWithTheirImages()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                Assert.Equal(new[] { "Alpha " + p.Tag, "Beta " + p.Tag }, p.Assets.Select(a => a.AssetName));
                Assert.All(p.Assets, a => Assert.Equal(p.DocType, a.DocumentTypeID));
                Assert.All(p.Assets, a => Assert.Equal(p.User.UserID, a.CreatedBy));

                // Page 2 with size 1 holds only Beta, while TotalRecords still counts both assets,
                // not just the page.
                var page2 = AllAssets(factory, p, 2, 1);
                Assert.Equal(2, page2.TotalRecords);
                Assert.Equal("Beta " + p.Tag, Assert.Single(page2.lstAsset).AssetName);
                // A factory from db.Missing() makes the listing throw SqlException, not return an
                // empty result.
                using (var unknown = db.Missing())
                    Assert.Throws<System.Data.SqlClient.SqlException>(() => AllAssets(unknown, p, 1, 10));

                var alpha = p.Assets[0];
                var images = Images(factory, alpha);
                // The raster "web_Alpha1.jpg" follows its source image and is the only row with
                // Type 1.
                Assert.Equal(new[] { "Alpha1.jpg", "web_Alpha1.jpg", "Alpha2.png" }, images.Select(i => i.ImageName));
                Assert.Equal(new[] { 0, 1, 0 }, images.Select(i => i.Type));
                // The asset's ImageID is the default image's id, and Height comes back as the
                // string "100".
                Assert.Equal(alpha.ImageID, images[0].ImageID);
                Assert.Equal("100", images[0].Height);

                // Searches Alpha's images within the place's business unit. It returns only the
                // two uploaded images, with integer sizes, each tagged with the default image id.
                var found = factory.GetDocumentInterface().AssetSearchCriteria(new AssetDomainEntity { UserID = p.User.UserID, BUID = p.BU, AssetID = alpha.AssetID });
                Assert.Equal(new[] { "Alpha1.jpg", "Alpha2.png" }, found.lstAsset.Select(a => a.ImageName));
                Assert.Equal(new[] { 300, 400 }, new[] { found.lstAsset[1].ImageHeight, found.lstAsset[1].ImageWidth });
                Assert.All(found.lstAsset, a => Assert.Equal(alpha.ImageID, a.DefaultImageID));
                // The single dimension row maps the raster (images[1]) to its source (images[0]).
                var raster = Assert.Single(found.lstAssetDimension);
                Assert.Equal(images[1].ImageID, raster.RasterImageId);
                Assert.Equal(images[0].ImageID, raster.ImageID);
                // The same asset searched under p.BU + 1 returns no images.
                Assert.Empty(factory.GetDocumentInterface().AssetSearchCriteria(new AssetDomainEntity { UserID = p.User.UserID, BUID = p.BU + 1, AssetID = alpha.AssetID }).lstAsset);
            }
        }

        /// <summary>
        /// UpdateStatus toggles a document between active and inactive and returns the new state as
        /// a string.
        /// </summary>
        [Fact]
        public void UpdateStatusSwitchesTheAssetAndAnUnknownOneGivesEmpty()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var documents = factory.GetDocumentInterface();
                var beta = p.Assets[1];

                // Beta starts active, so the first call returns "0". The listing then shows Alpha
                // as 1 and Beta as 0.
                Assert.Equal("0", documents.UpdateStatus(new DocumentDetails { DocumentID = beta.DocumentID, UserId = p.User.UserID }));
                Assert.Equal(new[] { 1, 0 }, AllAssets(factory, p, 1, 10).lstAsset.Select(a => a.IsActive));
                Assert.Equal("1", documents.UpdateStatus(new DocumentDetails { DocumentID = beta.DocumentID, UserId = p.User.UserID }));
                // An id that matches no document returns the empty string, not "0" or "1".
                Assert.Equal("", documents.UpdateStatus(new DocumentDetails { DocumentID = -1, UserId = p.User.UserID }));
            }
        }

        /// <summary>
        /// Checks the hierarchy rows, the business unit → country → department → document type
        /// lookups, metadata loaded by task, and folder renaming.
        /// </summary>
        [Fact]
        public void HierarchiesLookupsMetadataAndFolderRename()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var documents = factory.GetDocumentInterface();

                // Several business units may be visible to the user, so the row is picked by this
                // place's id.
                var row = Assert.Single(documents.GetHierarchies(new Hierarchy { UserID = p.User.UserID }), h => h.BusinessUnitID == p.BU);
                // Database.State checks that the factory's connection is closed again once
                // GetHierarchies returns.
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                // The top folder reads back with ParentFolderID 0.
                Assert.Equal(new object[] { "BU " + p.Tag, p.Country, p.Department, "Type " + p.Tag, p.Top, "Folder " + p.Tag, 0 },
                             new object[] { row.BusinessUnitName, row.CountryID, row.DepartmentID, row.DocumentTypeName, row.FolderID, row.FolderName, row.ParentFolderID });

                // Each id is passed as a one-item comma string. Every lookup below narrows by the
                // previous level and yields one entry, whose object Key is cast to int.
                var entity = new NewDocumentDomainEntity { BusinessUnitIDs = p.BU.ToString(), CountryIDs = p.Country.ToString(), DepartmentIDs = p.Department.ToString(), UserID = p.User.UserID };
                Assert.Equal(p.Country, (int)Assert.Single(documents.GetDataByBusinessUnitID(entity).lstCountry).Key);
                Assert.Equal("Dept " + p.Tag, Assert.Single(documents.GetDataByCountryID(entity).lstDepartment).Value);
                Assert.Equal(p.DocType, (int)Assert.Single(documents.GetDataByDepartmentID(entity).lstDocumentType).Key);

                // Saving Alpha created tasks for its document. The lowest TaskID is the key that
                // LoadAssetMetaData takes in ID.
                int task = db.Id("SELECT MIN(TaskID) FROM Tasks WHERE DocumentID = @p0", p.Assets[0].DocumentID);
                var metadata = Assert.Single(documents.LoadAssetMetaData(new DocumentMetadataDomainEntity { BusinessUnitID = p.BU, DocumentTypeIDs = p.DocType.ToString(), ID = task }).DocumentMetaData);
                // The metadata posted as "text:{id}:Alpha red:" comes back as CtrlValue "Alpha
                // red", and the mandatory flag comes back as 1.
                Assert.Equal(new object[] { p.Metadata, "Colour " + p.Tag, "Text", 1, "Alpha red" },
                             new object[] { metadata.MetadataID, metadata.MetaDataName, metadata.Metadatatype, metadata.IsMandatory, metadata.CtrlValue });

                // An empty folder name renames nothing and returns 0. A real name returns 1 and
                // shows in the hierarchy rows.
                Assert.Equal(0, documents.ReNameBUFolder(new Hierarchy { FolderID = p.Top, FolderName = "" }));
                Assert.Equal(1, documents.ReNameBUFolder(new Hierarchy { FolderID = p.Top, FolderName = "Renamed " + p.Tag, UpdatedBy = p.User.UserID }));
                Assert.Equal("Renamed " + p.Tag, documents.GetHierarchies(new Hierarchy { UserID = p.User.UserID }).Single(h => h.BusinessUnitID == p.BU).FolderName);
            }
        }

        /// <summary>
        /// Adds two images and one raster of Alpha to the cart, shows that re-adding adds nothing,
        /// pages the cart, picks items by cart id, and saves and reads online image sizes.
        /// </summary>
        [Fact]
        public void CartTakesImagesOnceAndListsThem()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var documents = factory.GetDocumentInterface();
                var alpha = p.Assets[0];
                var images = Images(factory, alpha);
                // ImageIDList carries images[0] and images[2] (the two uploads) and RasterIDList
                // carries images[1] (the raster), each as a comma list.
                var cart = new AssetDomainEntity { UserID = p.User.UserID, AssetID = alpha.AssetID, ImageIDList = images[0].ImageID + "," + images[2].ImageID, RasterIDList = images[1].ImageID.ToString() };

                // The first add returns 3, one per id. Repeating the same ids returns 0, so items
                // already in the user's cart are not added twice.
                Assert.Equal(3, documents.AddToCart(cart));
                Assert.Equal(0, documents.AddToCart(cart));

                // Sorted by ImageName ascending with page size 2, the first page holds Alpha1.jpg
                // and Alpha2.png, and TotalCount still counts all 3.
                var list = documents.GetCartList(new AssetDomainEntity { UserID = p.User.UserID, CurrentPageIndex = 1, PageSize = 2, SortBy = "ImageName", SortOrder = "ASC" });
                Assert.Equal(3, list.TotalCount);
                Assert.Equal(new[] { "Alpha1.jpg", "Alpha2.png" }, list.lstAsset.Select(a => a.ImageName));
                Assert.Equal(new[] { 100, 300 }, list.lstAsset.Select(a => a.ImageHeight));
                Assert.All(list.lstAsset, a => Assert.Equal(alpha.DocumentID, a.DocumentID));
                // The third item, "web_Alpha1.jpg", is alone on page 2 and is the one flagged as
                // raster.
                Assert.True(documents.GetCartList(new AssetDomainEntity { UserID = p.User.UserID, CurrentPageIndex = 2, PageSize = 2, SortBy = "ImageName", SortOrder = "ASC" }).lstAsset.Single().IsRasterImage);

                // Cart ids of the first page give back the same images in the same order, carrying
                // the business unit id. The same cart id under another user id gives nothing.
                var chosen = documents.GetCartImagesByIds(string.Join(",", list.lstAsset.Select(a => a.CartID)), 1, p.User.UserID);
                Assert.Equal(list.lstAsset.Select(a => a.ImageID), chosen.Select(a => a.ImageID));
                Assert.Equal(p.BU, chosen[0].BUID);
                Assert.Empty(documents.GetCartImagesByIds(list.lstAsset[0].CartID.ToString(), 1, p.User.UserID + 1));

                // Saves two sizes for this business unit and country. Each tuple's third value,
                // then "x", then its second value, joined by commas in saved order, gives
                // "200x100,60x50".
                db.Master(m => m.SaveOnLineImageSizes(Database.Sizes((0, "100", "200", "large"), (0, "50", "60", "thumb")), new InputParam { BUID = p.BU, CountryID = p.Country }));
                Assert.Equal("200x100,60x50", documents.GetOnlineImageSizes(p.BU, p.Country));
                // Another country with no saved sizes returns the empty string.
                Assert.Equal("", documents.GetOnlineImageSizes(p.BU, p.Country + 1));
            }
        }

        /// <summary>
        /// Saves a draft, writes its group access rights, reads them back by draft id, then saves a
        /// published document and reads its rights by task id through both interfaces.
        /// </summary>
        [Fact]
        public void DraftAccessRightsAreSetAndReadBackBothWays()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var documents = factory.GetDocumentInterface();
                int other = db.SaveUserGroup("Other " + p.Tag);
                // A fresh Guid as FileDataID lets the raw query below find the draft row this call
                // creates.
                var form = new DocumentMetadataDomainEntity
                {
                    BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType, FileName = "Draft.pdf", FriendlyFileName = "Draft " + p.Tag,
                    FileExt = "pdf", FileDataID = Guid.NewGuid().ToString(), UserID = p.User.UserID, MetadaInfoOnPagePost = new List<string>(), UserMetadataInfo = new List<string>(),
                    AccessRights = new List<string>(), AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today, TaskDueDate = DateTime.Today, WorkFlowLabels = "1", DraftUsers = "", AssingedDraftUser = ""
                };
                documents.UpdateDraftInfo(form);
                int draft = db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0 AND IsDraft = 1", form.FileDataID);

                // Each rights string is "group,read,write,download,comment". For example
                // "{p.Group},1,0,1,0" reads back as IsRead 1, IsWrite 0, IsDownload 1, IsComment
                // 0.
                var rights = new TaskAccessRight { DraftID = draft, UserID = p.User.UserID, AccessRights = new List<string> { $"{p.Group},1,0,1,0", $"{other},1,1,1,1", "0,1,1,1,1" } };
                // The draft id returns 1. Alpha's published document id returns 0, so rights are
                // only written for drafts.
                Assert.Equal(1, documents.UpdateDraftAccessRights(rights));
                Assert.Equal(0, documents.UpdateDraftAccessRights(new TaskAccessRight { DraftID = p.Assets[0].DocumentID, AccessRights = rights.AccessRights }));
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));

                // Task id 0 with the draft id reads by draft. Other tests' groups may appear, so
                // rows are narrowed by the Tag suffix and sorted by name to fix their order.
                var read = documents.GetAccessRightbyDraft(0, null, draft).Where(r => r.UserGroupName.EndsWith(p.Tag)).OrderBy(r => r.UserGroupName).ToList();
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                Assert.Equal(new[] { "Group " + p.Tag, "Other " + p.Tag }, read.Select(r => r.UserGroupName));
                Assert.Equal(new[] { 1, 0, 1, 0 }, new[] { read[0].IsRead, read[0].IsWrite, read[0].IsDownload, read[0].IsComment });
                Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { read[1].IsRead, read[1].IsWrite, read[1].IsDownload, read[1].IsComment });

                // The tasks interface reads a document's rights through its task; a group without rights reads 0.
                form.FileDataID = Guid.NewGuid().ToString();
                form.AccessRights = new List<string> { $"{other},0,0,0,1" };
                documents.SaveDocumentInfo(form);
                int task = db.Id("SELECT t.TaskID FROM Tasks t JOIN Assets a ON a.DocumentID = t.DocumentID WHERE a.FileDataID = @p0", form.FileDataID);
                var byTask = factory.GetTaskInterface().GetAccessRight(task);
                Assert.Equal(1, byTask.Single(r => r.UserGroupID == other.ToString()).IsComment);
                Assert.Equal(0, byTask.Single(r => r.UserGroupID == p.Group.ToString()).IsRead);
                Assert.Equal(1, documents.GetAccessRightbyDraft(task, null, null).Single(r => r.UserGroupID == other.ToString()).IsComment);
            }
        }

        /// <summary>
        /// Registers two users with known emails and links them to Alpha's asset by email from the
        /// place's user.
        /// </summary>
        [Fact]
        public void ExchangeUsersAreAddedByEmail()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var emails = new List<string>();
                foreach (var i in new[] { 1, 2 })
                {
                    // A Guid in "N" format keeps the user name unique, and the emails carry the
                    // Tag so they do not clash with other tests.
                    var user = new User { UserName = "x" + Guid.NewGuid().ToString("N"), FirstName = "X", LastName = "Y", EmailID = $"{i}.{p.Tag}@example.org", UserTypeId = 2, SelectedDateFormat = "1", Password = "p" };
                    factory.GetUserInterface().AddADUserIntoDB(user);
                    emails.Add(user.EmailID);
                }
                var documents = factory.GetDocumentInterface();
                var asset = p.Assets[0].AssetID;

                // Three addresses are sent and 2 is returned: the address with no matching user
                // adds nothing.
                Assert.Equal(2, documents.AddExhangeUsers(asset, string.Join(",", emails) + ",nobody." + p.Tag + "@example.org", p.User.UserID));
                // An email already linked to this asset and sender returns 0.
                Assert.Equal(0, documents.AddExhangeUsers(asset, emails[0], p.User.UserID));
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                // The raw count shows two rows with a recipient, one per registered user.
                Assert.Equal(2, db.Id("SELECT COUNT(*) FROM ExchangeUsers WHERE AssetID = @p0 AND FromUserID = @p1 AND ToUserID IS NOT NULL", asset, p.User.UserID));
            }
        }

        /// <summary>
        /// Builds a campaign form. The first metadata entry's value reads back as "{name} blue".
        /// The entry at p.Metadata + 100000 leaves no row in the single-item checks. AssetList is
        /// the comma-joined document ids, empty when no assets are passed. The due date and publish
        /// date are read back by the edit test.
        /// </summary>
        private DocumentMetadataDomainEntity Campaign(Place p, string action, string name, params AssetDomainEntity[] assets) => new DocumentMetadataDomainEntity
        {
            ActionType = action, BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType,
            FriendlyFileName = name, DocumentDescription = name + " text", UserID = p.User.UserID, HeroImage = "hero.jpg",
            MetadaInfoOnPagePost = new List<string> { $"text:{p.Metadata}:{name} blue:", $"text:{p.Metadata + 100000}:select:" },
            AccessRights = new List<string> { $"{p.Group},1,0,1,0" }, AssetList = string.Join(",", assets.Select(a => a.DocumentID)),
            TaskDueDateDisplay = "2030-06-30", AutoPublishDate = new DateTime(2030, 1, 15)
        };

        /// <summary>
        /// Saves a published campaign with both assets, reads it by id, reads its lookups and edit
        /// form, checks a missing due date, then edits it down to Alpha and checks that each call
        /// throws on a dead connection.
        /// </summary>
        [Fact]
        public void CampaignIsSavedReadAndEdited()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var documents = factory.GetDocumentInterface();
                var saved = documents.SaveCampaignInfo(Campaign(p, "Publish", "Spring " + p.Tag, p.Assets[0], p.Assets[1]));
                Assert.True(saved.ID > 0);

                var byId = documents.GetCampaignDetailsByID(new AssetDomainEntity { CampaignID = saved.ID });
                // HeroImagePath is built as "Campaign/{id}/{hero file}", and IsExpiresOn reads 0.
                Assert.Equal(new object[] { "Spring " + p.Tag, "Spring " + p.Tag + " text", "BU " + p.Tag, "Dept " + p.Tag, $"Campaign/{saved.ID}/hero.jpg", 0 },
                             new object[] { byId.CampaignName, byId.CampaignDescription, byId.BUName, byId.DepartmentName, byId.HeroImagePath, byId.IsExpiresOn });
                Assert.Equal("Spring " + p.Tag + " blue", Assert.Single(byId.lstCampaignMetadata).MetadataValue);

                var basic = documents.GetCampaignBasicDetails(new NewDocumentDomainEntity { BusinessUnitID = p.BU, CountryID = p.Country, DepartmentID = p.Department, DocumentTypeID = p.DocType, UserID = p.User.UserID });
                Assert.Contains(basic.lstBusinessUnit, e => (int)e.Key == p.BU);
                Assert.Equal(p.Country, (int)Assert.Single(basic.lstCountry).Key);
                Assert.Equal(p.Department, (int)Assert.Single(basic.lstDepartment).Key);
                Assert.Equal(p.DocType, (int)Assert.Single(basic.lstDocumentType).Key);
                // FilePath joins the business unit, country, department and type names with "/".
                Assert.Equal($"BU {p.Tag}/Country {p.Tag}/Dept {p.Tag}/Type {p.Tag}", basic.FilePath);
                Assert.Contains(basic.lstAccessRight, e => (int)e.Key == p.Group);

                var edit = documents.GetCampaignBasicDetailsForEdit(new NewDocumentDomainEntity { ID = saved.ID });
                // FileNameCallout reads "CalloutImage.jpg" though the form never set it.
                // AutoPublishdate comes back as a short-date string, while DueDate is a DateTime
                // parsed from "2030-06-30".
                Assert.Equal(new object[] { p.BU, p.Department, "Spring " + p.Tag, "hero.jpg", "CalloutImage.jpg", new DateTime(2030, 6, 30), new DateTime(2030, 1, 15).ToShortDateString() },
                             new object[] { edit.BusinessUnitID, edit.DepartmentID, edit.FriendlyFileName, edit.FileNameHero, edit.FileNameCallout, edit.DueDate, edit.AutoPublishdate });
                var right = Assert.Single(edit.AccessRight);
                Assert.Equal(new[] { p.Group, 1, 0, 1, 0 }, new[] { int.Parse(right.UserGroupID), right.IsRead, right.IsWrite, right.IsDownload, right.IsComment });
                var noExpiry = Campaign(p, "Draft", "Open " + p.Tag);
                noExpiry.TaskDueDateDisplay = null;
                // A campaign saved with a null due date reads back with DueDate 9999-12-31.
                Assert.Equal(new DateTime(9999, 12, 31), documents.GetCampaignBasicDetailsForEdit(new NewDocumentDomainEntity { ID = documents.SaveCampaignInfo(noExpiry).ID }).DueDate);

                var meta = Assert.Single(documents.LoadCampaignMetaData(new DocumentMetadataDomainEntity { BusinessUnitID = p.BU, DepartmentID = p.Department, ID = saved.ID }).DocumentMetaData);
                Assert.Equal("Spring " + p.Tag + " blue", meta.CtrlValue);

                // Sorted by name descending with page size 1, the first page holds Beta, and
                // TotalRecords counts both campaign assets.
                var inCampaign = documents.GetCampaignAllAssets(new AssetDomainEntity { CampaignID = saved.ID, CurrentPageIndex = 1, PageSize = 1, SortBy = "AssetName", SortOrder = "DESC" });
                Assert.Equal(2, inCampaign.TotalRecords);
                Assert.Equal("Beta " + p.Tag, Assert.Single(inCampaign.lstAsset).AssetName);

                // AddedAssetList, a comma list with a leading comma, marks Beta as added: Status
                // reads 0 for Alpha and 1 for Beta in ascending name order.
                var choice = documents.GetAllCampainAssetList(new AssetDomainEntity { UserID = p.User.UserID, SortBy = "AssetName", SortOrder = "ASC", BUID = p.BU, CountryID = p.Country, DepartmentID = p.Department, AddedAssetList = "," + p.Assets[1].DocumentID });
                Assert.Equal(new[] { 0, 1 }, choice.lstAsset.Select(a => a.Status));

                // The delegate is run at once only to set ID on the form, so the edit renames the
                // saved campaign and keeps only Alpha.
                documents.SaveCampaignInfoOnEdit(new Func<DocumentMetadataDomainEntity>(() => { var c = Campaign(p, "Draft", "Autumn " + p.Tag, p.Assets[0]); c.ID = saved.ID; return c; })());
                var edited = documents.GetAllEditCampainAssetList(new AssetDomainEntity { UserID = p.User.UserID, SortBy = "AssetName", SortOrder = "ASC", CampaignID = saved.ID, lstAsset = new List<AssetDomainEntity>() });
                // After the edit, Alpha shows Status 1 and Beta 0, the reverse of the earlier
                // choice list.
                Assert.Equal(new[] { 1, 0 }, edited.lstAsset.Select(a => a.Status));
                Assert.Equal("Autumn " + p.Tag, documents.GetCampaignDetailsByID(new AssetDomainEntity { CampaignID = saved.ID }).CampaignName);

                // When the database fails, the failure reaches the caller.
                using (var down = db.Missing())
                {
                    var none = down.GetDocumentInterface();
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => none.SaveCampaignInfo(Campaign(p, "Publish", "Down " + p.Tag)));
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => none.SaveCampaignInfoOnEdit(Campaign(p, "Draft", "Down " + p.Tag)));
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => none.GetCampaignAllAssets(new AssetDomainEntity { CampaignID = saved.ID }));
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => none.GetAllCampainAssetList(new AssetDomainEntity { BUID = p.BU }));
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => none.GetAllEditCampainAssetList(new AssetDomainEntity { CampaignID = saved.ID, lstAsset = new List<AssetDomainEntity>() }));
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => none.GetCampaignDetailsByID(new AssetDomainEntity { CampaignID = saved.ID }));
                }
            }
        }

        /// <summary>
        /// Marks two of Alpha's images for public URLs, then finds a published campaign by its
        /// unique name and checks that an unknown name gives an empty result.
        /// </summary>
        [Fact]
        public void PublicUrlsAreCreatedAndTheCampaignIsFoundByItsUrl()
        {
            using (var factory = db.Factory())
            {
                var p = MakePlace(factory);
                var documents = factory.GetDocumentInterface();
                var images = Images(factory, p.Assets[0]);

                // The argument is a comma list of "imageId:flag" pairs. Two pairs return 2, and
                // those two images (default and raster) read PublicUrlCreated 1 while the third
                // stays 0.
                Assert.Equal(2, documents.CreatePublicUrl($"{images[0].ImageID}:0,{images[1].ImageID}:1"));
                Assert.Equal(new[] { 1, 1, 0 }, Images(factory, p.Assets[0]).Select(i => i.PublicUrlCreated));

                int id = documents.SaveCampaignInfo(Campaign(p, "Publish", "Url " + p.Tag, p.Assets[0])).ID;
                // The campaign's unique name is read back from its details, then passed to
                // GetInfoByURL.
                string url = documents.GetCampaignDetailsByID(new AssetDomainEntity { CampaignID = id }).UniqueCampaignName;
                var found = documents.GetInfoByURL(new AssetDomainEntity { UserID = p.User.UserID, UniqueCampaignName = url });
                // The lookup returns the campaign's id and name, its one asset's name and the
                // country.
                Assert.Equal(new object[] { id, "Url " + p.Tag, "Alpha " + p.Tag, p.Country }, new object[] { found.CampaignID, found.CampaignName, found.AssetName, found.CountryID });
                // An unknown name returns an entity with CampaignID 0, not an exception. Only a
                // dead connection throws.
                Assert.Equal(0, documents.GetInfoByURL(new AssetDomainEntity { UniqueCampaignName = "no-such-url" }).CampaignID);
                using (var down = db.Missing())
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => down.GetDocumentInterface().GetInfoByURL(new AssetDomainEntity { UniqueCampaignName = url }));
            }
        }
    }
}
