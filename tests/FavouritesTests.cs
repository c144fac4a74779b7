/*
 * Runs the favourites data access against a live database: favourite folders that are created,
 * nested, moved, renamed and deleted, favourite documents in those folders, plain and sorted
 * favourite lists, document-type folders opened from a favourite folder, and drafts with their
 * status. Each test builds a fresh Shelf, which saves a metadata field, registers a place and adds
 * an owner in the place's group, then saves published documents and finds their ids by FileDataID.
 * Steps within a test build on earlier ones: folder ids returned by CreateNewFavFolder feed later
 * moves, renames and deletes, and favourite ids are read straight from the Favourites table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DAL;
using FCL;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Favourite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The masters a document is filed under (a place with a metadata field), an owner in its group, and
    /// published documents saved through SaveDocumentInfo. Shared by the favourites, support/exchange,
    /// campaign list and search index tests.
    /// </summary>
    internal class Shelf : Database.Place
    {
        /// <summary>
        /// Id of the textbox metadata field saved for this shelf; Form keys each document's
        /// metadata entry by it.
        /// </summary>
        public readonly int Meta;
        public readonly User Owner;
        private readonly Database db;

        /// <summary>
        /// Saves the metadata field first, then registers the place with no extra metadata, and
        /// adds the owner last in the place's Group.
        /// </summary>
        public Shelf(Database db, SQLDataAccessFactory factory)
        {
            this.db = db;
            Meta = db.SaveMetadata("Colour " + Tag, "Textbox");
            db.NewPlace(this, new Metadata[0]);
            Owner = db.AddUser(factory, Group);
        }

        /// <summary>
        /// Builds a submitted document form for the given folder and user; FileDataID is a new GUID
        /// on each call, so Save can find exactly this row, and the description "About " + name and
        /// the due date 2030-01-31 are what later asserts expect.
        /// </summary>
        public DocumentMetadataDomainEntity Form(string name, int folder, int user) => new DocumentMetadataDomainEntity
        {
            ActionType = "Submit", BusinessUnitID = BU, CountryID = Country, DepartmentID = Department, DocumentTypeID = DocType, FolderID = folder,
            FileName = name + ".pdf", FriendlyFileName = name, FileExt = "pdf", FileSize = "2 MB", FileSizeInKB = 2048, UserID = user,
            DocumentDescription = "About " + name, FileDataID = Guid.NewGuid().ToString(), WorkFlowLabels = "0", Label1Approvers = "",
            TaskName = "Check " + name, TaskDescription = "Please check", TaskDueDateDisplay = "2030-01-31", TaskDueDate = new DateTime(2030, 1, 31),
            MetadaInfoOnPagePost = new List<string> { $"text:{Meta}:{name} red:0:1" }, UserMetadataInfo = new List<string>(),
            AccessRights = new List<string> { Group + ",1,0,1,1" }, AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(5)
        };

        /// <summary>Saves a published document (no approvers) of the owner; returns its DocumentID and FileDataID.</summary>
        public (int Id, string Asset) Save(SQLDataAccessFactory factory, string name, int folder = 0)
        {
            var saved = factory.GetDocumentInterface().SaveDocumentInfo(Form(name, folder, Owner.UserID));
            // The row is looked up by the FileDataID the save returned; MAX picks the largest
            // DocumentID if several rows share it.
            return (db.Id("SELECT MAX(DocumentID) FROM Assets WHERE FileDataID = @p0", saved.FileDataID), saved.FileDataID);
        }
    }

    /// <summary>
    /// Tests in one xUnit collection share the Database fixture that is passed to the constructor
    /// and do not run in parallel with each other.
    /// </summary>
    [Collection("Database")]
    public class FavouritesTests
    {
        private readonly Database db;

        public FavouritesTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Parent 0 means a top-level folder; id is only needed for rename and delete, which find
        /// the folder by FolderID.
        /// </summary>
        private static Folder Named(string name, int parent = 0, int id = 0) =>
            new Folder { FavFolderName = name, ParentFolderID = parent, FolderID = id, CreatedBy = 1, UpdatedBy = 1 };

        /// <summary>
        /// Asks for the first page of ten rows sorted by DocumentName; folder is a document-type
        /// folder, favFolder a favourite folder, and 0 leaves either unset.
        /// </summary>
        private static CommonSearchItem Search(int user, int folder = 0, int favFolder = 0, string sortOrder = "ASC") =>
            new CommonSearchItem { UserId = user, PageIndex = 1, PageSize = 10, SortBy = "DocumentName", SortOrder = sortOrder, FolderId = folder, FavFolderId = favFolder, SearchKeyword = "" };

        /// <summary>
        /// Moving or deleting a favourite document takes the Favourites row id, not the DocumentID,
        /// so it is read directly.
        /// </summary>
        private int FavouriteOf(int user, int document) =>
            db.Id("SELECT FavouritesID FROM Favourites WHERE UserID = @p0 AND DocumentID = @p1", user, document);

        /// <summary>
        /// A null parent becomes 0, so top-level folders compare equal to the expected dictionary;
        /// ToDictionary throws if a FavFolderID appears twice.
        /// </summary>
        private static Dictionary<int, int> Parents(DataSet folders) =>
            folders.Tables[0].Rows.Cast<DataRow>().ToDictionary(r => Convert.ToInt32(r["FavFolderID"]), r => r["ParentFavFolderID"] == DBNull.Value ? 0 : Convert.ToInt32(r["ParentFavFolderID"]));

        [Fact]
        public void FavouriteFoldersHoldDocumentsThatMoveAndFoldersRenameAndDelete()
        {
            using (var factory = db.Factory())
            {
                var s = new Shelf(db, factory);
                int user = s.Owner.UserID;
                var alpha = s.Save(factory, "Alpha", s.Top);
                var beta = s.Save(factory, "Beta", s.Sub);
                var fav = factory.GetFavouritesInterface();

                int work = fav.CreateNewFavFolder(Named("Work"), user).Id;
                int home = fav.CreateNewFavFolder(Named("Home"), user).Id;
                // Inner is nested under Work.
                int inner = fav.CreateNewFavFolder(Named("Inner", work), user).Id;
                Assert.True(work > 0 && home > 0 && inner > 0);
                var again = fav.CreateNewFavFolder(Named("Work"), user);
                // The same name at the same level is refused with Id 0 and AlreadyExists, not an
                // error.
                Assert.Equal((0, ConstantMessage.AlreadyExists), (again.Id, again.Message));
                // A different user id creating under Home is expected to get -1.
                Assert.Equal(-1, fav.CreateNewFavFolder(Named("Stray", home), user + 1).Id);

                // Document ids and document-type folder ids are passed as comma-separated strings,
                // so Alpha and the folder Top both go into Work.
                Assert.Equal(1, fav.InsertFavFolderDocument(alpha.Id.ToString(), s.Top.ToString(), work, user).Id);
                // With no folders and favourite folder 0, Beta becomes a top-level favourite.
                Assert.Equal(1, fav.InsertFolderDocumentToFavourite(beta.Id.ToString(), "", 0, user).Id);

                var inWork = fav.GetFavouriteItemList(Search(user, work));
                Assert.Equal("Work", inWork.BreadCrumbString);
                // The three records are Inner, Top and Alpha.
                Assert.Equal(3, inWork.Pagger.TotalRecords);
                // Folders first (the favourite folder Inner, the document-type folder Top), then the document.
                Assert.Equal(new[] { (1, true, false, ""), (1, false, false, ""), (0, false, true, alpha.Id.ToString()) },
                             inWork.FavDocumentList.Select(d => (d.IsFolder, d.IsFavFolder, d.IsFavDoc, d.DocumentId)));
                // RowNumber counts from 1 in listing order.
                Assert.Equal(new[] { 1, 2, 3 }, inWork.FavDocumentList.Select(d => d.RowNumber));
                Assert.Equal(("About Alpha", "Alpha.pdf"), (inWork.FavDocumentList[2].DocumentDescription, inWork.FavDocumentList[2].PhysicalFileName));
                // FavFolderList holds every folder of the user, sorted by name, not only the ones
                // inside Work.
                Assert.Equal(new[] { "Home", "Inner", "Work" }, inWork.FavFolderList.Select(f => f.FavFolderName));
                Assert.Equal(work, inWork.FavFolderList.Single(f => f.FavFolderName == "Inner").ParentFavFolderID);
                // The top level shows Work and Home before the document Beta.
                Assert.Equal(new[] { true, true, false }, fav.GetFavouriteItemList(Search(user)).FavDocumentList.Select(d => d.IsFavFolder));

                // Move Alpha's favourite and the folder Home into Inner; Work cannot go inside its own sub-folder.
                var moved = fav.MoveFavFolderDocument(FavouriteOf(user, alpha.Id).ToString(), home.ToString(), inner, user);
                Assert.Equal((1, ConstantMessage.Moved), (moved.Id, moved.Message));
                // Moving Work into Inner, its own child, gives -1 and leaves the tree unchanged,
                // as the next assert shows.
                Assert.Equal(-1, fav.MoveFavFolderDocument("", work.ToString(), inner, user).Id);
                Assert.Equal(new Dictionary<int, int> { [work] = 0, [home] = inner, [inner] = work }, Parents(fav.GetAllFavFolder(user)));
                // Pop-up paths join ancestor names with "/" and list parents before their
                // children.
                Assert.Equal(new[] { "Work", "Work/Inner", "Work/Inner/Home" },
                             fav.GetAllPopUpFavFolder(user).Tables[0].Rows.Cast<DataRow>().Select(r => (string)r["FolderPath"]));
                var inInner = fav.GetFavouriteItemList(Search(user, inner));
                Assert.Equal("Work/Inner", inInner.BreadCrumbString);
                // Home, now under Inner, is listed as a folder (empty DocumentId) before Alpha.
                Assert.Equal(new[] { "", alpha.Id.ToString() }, inInner.FavDocumentList.Select(d => d.DocumentId));

                var renamed = fav.RenameFavFolder(Named("Office", id: work), user);
                Assert.Equal((1, ConstantMessage.FolderRenamed), (renamed.Id, renamed.Message));
                // Renaming through another user id changes nothing and returns 0.
                Assert.Equal(0, fav.RenameFavFolder(Named("Office", id: work), user + 1).Id);
                // The breadcrumb is built from current names, so the rename shows at once.
                Assert.Equal("Office/Inner", fav.GetFavouriteItemList(Search(user, inner)).BreadCrumbString);

                // Deleting Office takes Inner, Home, Top's and Alpha's favourites with it; Beta's (at the top) goes by its own id.
                Assert.Equal(ConstantMessage.FolderDeleted, fav.DeleteFavFolder(Named("", id: work), user).Message);
                // Deleting an id that is already gone returns 0.
                Assert.Equal(0, fav.DeleteFavFolder(Named("", id: work), user).Id);
                Assert.Equal(0, fav.GetAllFavFolder(user).Tables[0].Rows.Count);
                // GetFavouriteItems takes the user id as a string; only Beta's top-level favourite
                // survives.
                Assert.Equal(new[] { beta.Id.ToString() }, fav.GetFavouriteItems(user.ToString()).lstFavouriteNode.Select(n => n.DocumentID));
                int betaFavourite = FavouriteOf(user, beta.Id);
                Assert.Equal(1, fav.DeleteFavFolderDocument(betaFavourite.ToString(), "", user).Id);
                // A second delete of the same favourite finds nothing and returns 0.
                Assert.Equal(0, fav.DeleteFavFolderDocument(betaFavourite.ToString(), "", user).Id);
                Assert.Empty(fav.GetFavouriteItems(user.ToString()).lstFavouriteNode);
            }
        }

        [Fact]
        public void FavouriteItemsComePlainAndSortedAndAFolderOpensWithItsSubFoldersAndDocuments()
        {
            using (var factory = db.Factory())
            {
                var s = new Shelf(db, factory);
                int user = s.Owner.UserID;
                var alpha = s.Save(factory, "Alpha", s.Top);
                var beta = s.Save(factory, "Beta", s.Top);
                s.Save(factory, "Gamma", s.Sub);
                var fav = factory.GetFavouritesInterface();
                int work = fav.CreateNewFavFolder(Named("Work"), user).Id;
                // Beta goes into Work together with its document-type folder Top.
                fav.InsertFavFolderDocument(beta.Id.ToString(), s.Top.ToString(), work, user);
                // Alpha and Beta are added at the top level in one call through a comma-separated
                // id list.
                fav.InsertFavFolderDocument(alpha.Id + "," + beta.Id, "", 0, user);
                // Beta's favourite is made a day older, so the Date sort has a fixed order.
                db.Execute("UPDATE Favourites SET UpdatedOn = NOW() - INTERVAL 1 DAY WHERE DocumentID = @p0", beta.Id);

                // Beta was a favourite already: it stays once, in Work.
                var plain = fav.GetFavouriteItems(user.ToString()).lstFavouriteNode;
                // Each node carries the total count, 2 here.
                Assert.Equal(new[] { ("Alpha", alpha.Id.ToString(), 2), ("Beta", beta.Id.ToString(), 2) }, plain.Select(n => (n.FavouriteNode, n.DocumentID, n.TotalRecords)));
                // Order "0" is ascending and "1" descending for the given sort key.
                string Names(string by, string order) => string.Join(",", fav.GetSortedFavouriteItems(user.ToString(), by, order).lstFavouriteNode.Select(n => n.FavouriteNode));
                Assert.Equal("Alpha,Beta", Names("Favourites", "0"));
                Assert.Equal("Beta,Alpha", Names("Favourites", "1"));
                // Ascending by date puts the older Beta before Alpha.
                Assert.Equal("Beta,Alpha", Names("Date", "0"));
                Assert.Equal("Alpha,Beta", Names("Date", "1"));
                // An unknown sort key such as "Size" yields no items.
                Assert.Equal("", Names("Size", "0"));

                // The favourite document-type folder Top opened from Work: its sub-folder, then its documents (Beta a favourite).
                var top = fav.GetSubFoldersAndDocuments(Search(user, s.Top, work, "DESC"));
                // The breadcrumb starts at the favourite folder and then follows the document-type
                // folders.
                Assert.Equal("Work/Top", top.BreadCrumbString);
                // With DESC, Beta comes before Alpha; both count as favourites even though only
                // Beta sits in Work.
                Assert.Equal(new[] { (1, "", false), (0, beta.Id.ToString(), true), (0, alpha.Id.ToString(), true) },
                             top.FavDocumentList.Select(d => (d.IsFolder, d.DocumentId, d.IsFavDoc)));
                // The total is one sub-folder plus two documents.
                Assert.Equal(3, top.Pagger.TotalRecords);
                var sub = fav.GetSubFoldersAndDocuments(Search(user, s.Sub, work));
                // Gamma in Sub is not a favourite of anyone.
                Assert.Equal(("Work/Top/Sub", false), (sub.BreadCrumbString, Assert.Single(sub.FavDocumentList).IsFavDoc));
                // A user id with no favourites sees an empty list.
                Assert.Empty(fav.GetSubFoldersAndDocuments(Search(user + 100000, s.Sub, work)).FavDocumentList);
            }
        }

        [Fact]
        public void DraftsOfTheUserAreListedAndTheirStatusIsSet()
        {
            using (var factory = db.Factory())
            {
                var s = new Shelf(db, factory);
                int user = s.Owner.UserID;
                var other = db.AddUser(factory);
                foreach (var name in new[] { "Leaflet", "Poster" })
                {
                    // Tag in the name keeps the keyword search to this test's drafts.
                    var form = s.Form(name + " " + s.Tag, s.Top, user);
                    form.DraftUsers = "";
                    // Only Poster is assigned to the other user.
                    form.AssingedDraftUser = name == "Poster" ? other.UserID.ToString() : "";
                    factory.GetDocumentInterface().UpdateDraftInfo(form);
                }
                var fav = factory.GetFavouritesInterface();
                // The spaces around the keyword are expected not to stop both drafts from
                // matching.
                var search = new CommonSearchItem { UserId = user, PageIndex = 1, PageSize = 10, SortBy = "DocumentName", SortOrder = "ASC", SearchKeyword = " " + s.Tag + " " };

                var drafts = fav.GetDraftDocumentList(search);
                Assert.Equal(2, drafts.Pagger.TotalRecords);
                // For their creator, both drafts have status 0 and are not assigned.
                Assert.Equal(new[] { ("About Leaflet " + s.Tag, 0, 0), ("About Poster " + s.Tag, 0, 0) },
                             drafts.FavDocumentList.Select(d => (d.DocumentDescription, d.DraftStatus, d.IsAssigned)));
                // CreatedBy, CountryId and DueDate come straight from the saved form.
                Assert.Equal((user, s.Country, new DateTime(2030, 1, 31)), (drafts.FavDocumentList[0].CreatedBy, drafts.FavDocumentList[0].CountryId, drafts.FavDocumentList[0].DueDate));
                search.SearchKeyword = "Poster " + s.Tag;
                // Narrowing the keyword to Poster is how its DocumentId is found.
                int poster = Convert.ToInt32(Assert.Single(fav.GetDraftDocumentList(search).FavDocumentList).DocumentId);

                // The user it is assigned to sees it too.
                var assigned = fav.GetDraftDocumentList(new CommonSearchItem { UserId = other.UserID, PageIndex = 1, PageSize = 10, SearchKeyword = s.Tag });
                // The assignee sees the draft with IsAssigned 1.
                Assert.Equal((poster.ToString(), 1), (Assert.Single(assigned.FavDocumentList).DocumentId, assigned.FavDocumentList[0].IsAssigned));

                // The creator sets the status to 2; the next list shows it.
                Assert.Equal(1, fav.DeleteDraftStatus(new CommonSearchItem { DraftID = poster, DraftStatus = 2, UserId = user }).Id);
                Assert.Equal(2, fav.GetDraftDocumentList(search).FavDocumentList.Single().DraftStatus);
                // The assignee can set the status as well.
                Assert.Equal(1, fav.DeleteDraftStatus(new CommonSearchItem { DraftID = poster, DraftStatus = 3, UserId = other.UserID }).Id);
                Assert.Equal(3, fav.GetDraftDocumentList(search).FavDocumentList.Single().DraftStatus);
                // A user tied to the draft neither as creator nor as assignee gets 0.
                Assert.Equal(0, fav.DeleteDraftStatus(new CommonSearchItem { DraftID = poster, DraftStatus = 3, UserId = user + 100000 }).Id);
                // DraftID 0 matches no draft and returns 0.
                Assert.Equal(0, fav.DeleteDraftStatus(new CommonSearchItem { DraftID = 0, DraftStatus = 3, UserId = user }).Id);
            }
        }
    }
}
