/*
 * Tests the document data-access layer against the shared database fixture. The areas covered are
 * archiving assets and searching the archive, draft check-out, saved advanced searches, draft
 * audit trails and comments, asset lists with images and the image cart, and the users offered for
 * a draft. Each test opens a factory from the fixture and creates its own users and masters under
 * GUID-suffixed names, so rows left by other tests do not change the results. It then drives the
 * document interface and reads back both through that interface and through raw SQL via db.Id and
 * db.Scalar. Several tests check that the factory's connection is Closed after a call. Some also
 * use the factory from db.Missing(), on which the tested calls are expected to throw a
 * DbException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL;
using Entities.DomainEntities;
using Entities.ViewModelEntities.FrontEndUser.Search;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs classes in the same collection one after another rather than in parallel, and the
    /// Database constructor argument comes from that collection.
    /// </summary>
    [Collection("Database")]
    public class DocumentsPart4Tests
    {
        /// <summary>
        /// Shared fixture that hands out factories, inserts masters and users, and runs raw SQL for
        /// the checks.
        /// </summary>
        private readonly Database db;

        public DocumentsPart4Tests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so "bu" becomes "bu" followed by 32
        /// hex characters; because names are unique, keyword and name filters match only this
        /// test's rows.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N");

        /// <summary>Saves a published document (no approvers) through SaveDocumentInfo; returns its DocumentID.</summary>
        private int SaveAsset(SQLDataAccessFactory factory, int userId, string name, int bu, int country = 1, params string[] metadata)
        {
            // No FileDataID is set here; metadata strings are passed through as given, in the
            // colon-separated form the callers build.
            var doc = new DocumentMetadataDomainEntity
            {
                ActionType = "Save", BusinessUnitID = bu, CountryID = country, DepartmentID = 1, DocumentTypeID = 1,
                FriendlyFileName = name, FileName = name + ".pdf", FileExt = "pdf", UserID = userId, WorkFlowLabels = "0",
                MetadaInfoOnPagePost = metadata.ToList(), UserMetadataInfo = new List<string>(),
                AutoPublishDate = DateTime.Now, ExpiryDate = DateTime.Now.AddYears(1)
            };
            // The lookup on the next line reads doc.FileDataID after the call, so it relies on
            // SaveDocumentInfo writing that value back onto doc.
            factory.GetDocumentInterface().SaveDocumentInfo(doc);
            return db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0", doc.FileDataID);
        }

        /// <summary>Saves a new draft of the user with its draft users through UpdateDraftInfo; returns its id.</summary>
        private int NewDraft(SQLDataAccessFactory factory, int userId, string name, string draftUsers = "")
        {
            // A fresh GUID is set as FileDataID up front, so the new draft can be found afterwards
            // without depending on what UpdateDraftInfo returns.
            var form = new DocumentMetadataDomainEntity
            {
                BusinessUnitID = 1, CountryID = 1, DepartmentID = 1, DocumentTypeID = 1, FileName = name + ".pdf", FriendlyFileName = name,
                FileExt = "pdf", FileDataID = Guid.NewGuid().ToString(), UserID = userId, WorkFlowLabels = "0", DraftUsers = draftUsers,
                MetadaInfoOnPagePost = new List<string>(), UserMetadataInfo = new List<string>(), AccessRights = new List<string>(),
                AutoPublishDate = DateTime.Today, ExpiryDate = DateTime.Today.AddYears(1), TaskDueDate = DateTime.Today.AddDays(7)
            };
            factory.GetDocumentInterface().UpdateDraftInfo(form);
            // IsDraft = 1 restricts the lookup to the draft row for that FileDataID.
            return db.Id("SELECT DocumentID FROM Assets WHERE FileDataID = @p0 AND IsDraft = 1", form.FileDataID);
        }

        /// <summary>
        /// Reads the first page of ten assets in one business unit, sorted by AssetName ascending,
        /// with the other filters empty; archived 0 gives the live list and 1 the archive (see the
        /// first test).
        /// </summary>
        private AssetDomainEntity AllAssets(SQLDataAccessFactory factory, int userId, int bu, int archived) =>
            factory.GetDocumentInterface().ArchivedGetAllAssets(new AssetDomainEntity
            {
                UserID = userId, CurrentPageIndex = 1, PageSize = 10, SortBy = "AssetName", SortOrder = "ASC",
                BusinessUnitIDs = bu.ToString(), CountryIDs = "", DepartmentIDs = "", DocumentTypeIDs = "", IsArchived = archived
            });

        [Fact]
        public void ArchivingAnAssetMovesItFromTheLiveToTheArchivedListAndSearch()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                int bu = db.SaveBusinessUnit(Unique("bu"));
                string tag = Unique("arch");
                int kept = SaveAsset(factory, user.UserID, tag + "-kept", bu);
                int archived = SaveAsset(factory, user.UserID, tag + "-old", bu);
                var documents = factory.GetDocumentInterface();

                // Only one of the two assets is archived; the returned entity reports IsArchived 1
                // for a real document, whereas an unknown id gives 0 (next test).
                var result = documents.UpdateIsArchived(new AssetDomainEntity { IsArchived = 1, DocumentID = archived, UserID = user.UserID });
                // UpdateIsArchived must leave the factory's connection closed, not merely return.
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                var live = AllAssets(factory, user.UserID, bu, 0);
                var archive = AllAssets(factory, user.UserID, bu, 1);
                // The keyword tag matches both asset names, and "0" is passed for country,
                // department and type; with IsArchived true only the archived asset may come back.
                var search = documents.ArchivedAssetSearchInfo(new DocumentMetadataDomainEntity
                {
                    UserID = user.UserID, CurrentPageIndex = 1, PageSize = 10, BusinessUnitIDs = bu.ToString(), CountryIDs = "0",
                    DepartmentIDs = "0", DocumentTypeIDs = "0", MetadaInfoOnPagePost = new List<string>(), SearchKeywords = tag, IsArchived = true
                });

                Assert.Equal(1, result.IsArchived);
                // The live list for the business unit holds exactly the kept asset, so archiving
                // removed the other one from it.
                Assert.Equal(new[] { kept }, live.lstAsset.Select(a => a.DocumentID));
                Assert.Equal(new[] { archived }, archive.lstAsset.Select(a => a.DocumentID));
                Assert.Equal(1, archive.TotalRecords);
                Assert.Equal(1, archive.lstAsset[0].IsArchived);
                Assert.Equal(tag + "-old", archive.lstAsset[0].AssetName);
                Assert.Equal(new[] { archived }, search.lstAsset.Select(a => a.DocumentID));
                Assert.Equal(bu, search.lstAsset[0].BUID);
                // Both the update and the archive search are expected to surface the database
                // failure as a DbException rather than return an empty result.
                using (var down = db.Missing())
                {
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => down.GetDocumentInterface().UpdateIsArchived(new AssetDomainEntity { IsArchived = 1, DocumentID = kept, UserID = user.UserID }));
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => down.GetDocumentInterface().ArchivedAssetSearchInfo(new DocumentMetadataDomainEntity { UserID = user.UserID, MetadaInfoOnPagePost = new List<string>() }));
                }
            }
        }

        [Fact]
        public void ArchivingAnUnknownDocumentChangesNothing()
        {
            using (var factory = db.Factory())
            {
                // No asset has DocumentID -5, so the returned IsArchived is 0 even though 1 was
                // requested; the result reflects what was stored, not the input.
                var result = factory.GetDocumentInterface().UpdateIsArchived(new AssetDomainEntity { IsArchived = 1, DocumentID = -5, UserID = 1 });

                Assert.Equal(0, result.IsArchived);
            }
        }

        [Fact]
        public void CheckOutHoldsTheDraftForTheFirstUserOnly()
        {
            using (var factory = db.Factory())
            {
                var first = db.AddUser(factory);
                var second = db.AddUser(factory);
                int draft = NewDraft(factory, first.UserID, Unique("draft"));
                var documents = factory.GetDocumentInterface();

                // The first check-out by the owner succeeds with 1.
                Assert.Equal(1, documents.UpdateCheckOut(draft, first.UserID));
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                // While the first user holds the draft, a second user gets 0; the owner checking
                // out again still gets 1, and an unknown draft id gives 0.
                Assert.Equal(0, documents.UpdateCheckOut(draft, second.UserID));
                Assert.Equal(1, documents.UpdateCheckOut(draft, first.UserID));
                Assert.Equal(0, documents.UpdateCheckOut(-1, first.UserID));
                // Details read as the second user still report the draft as checked out by the
                // first user.
                var edit = documents.GetDraftDetailsForEdit(new NewDocumentDomainEntity { ID = draft, UserID = second.UserID });
                Assert.Equal(1, edit.IsCheckedOut);
                Assert.Equal(first.UserID, edit.CheckedOutBy);
            }
        }

        /// <summary>
        /// FileDataID carries the search id: null saves a new search, and an existing id edits that
        /// search (see the next test). The two metadata entries become two UserSearchMetadata rows.
        /// </summary>
        private static DocumentMetadataDomainEntity Search(int userId, string name, int bu, string keyword, string searchId = null) =>
            new DocumentMetadataDomainEntity
            {
                UserID = userId, FriendlyFileName = name, BusinessUnitID = bu, CountryID = 2, DepartmentID = 3, DocumentTypeID = 4,
                SearchKeywords = keyword, FileDataID = searchId, MetadaInfoOnPagePost = new List<string> { "text:7:Red:0", "dropdown:8:select:0" }
            };

        [Fact]
        public void SavedSearchesAreListedFoundByIdAndTheirNamesTaken()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var documents = factory.GetDocumentInterface();
                // The prefixes differ at the first letter, so ascending SearchName order is always
                // a then b, whatever the GUID suffixes are.
                string a = Unique("a-search"), b = Unique("b-search");
                documents.SaveAdvanceSearch(Search(user.UserID, b, 5, "beta"));
                var archivedSearch = Search(user.UserID, a, 6, "alpha");
                archivedSearch.IsArchived = true;
                documents.SaveAdvanceSearch(archivedSearch);

                var list = documents.GetUserSearchList(new SearchList { CreatedBy = user.UserID, CurrentPageIndex = 1, PageSize = 10, SortBy = "SearchName", SortOrder = "ASC" });
                // Row 0 is the "a" search, the one saved with IsArchived true and business unit 6.
                var found = documents.GetUserSearchByID(new SearchVMEntity { SearchID = list.ListSearch[0].SearchID });

                Assert.Equal(2, list.TotalCount);
                Assert.Equal(new[] { a, b }, list.ListSearch.Select(s => s.SearchName));
                // SRNo numbers the returned rows from 1 in list order.
                Assert.Equal(new[] { 1, 2 }, list.ListSearch.Select(s => s.SRNo));
                Assert.All(list.ListSearch, s => Assert.Equal(user.UserID, s.CreatedBy));
                Assert.Equal(a, found.SearchName);
                Assert.Equal(6, found.BUID);
                Assert.Equal(2, found.CountryID);
                Assert.Equal(3, found.DepartmentID);
                Assert.Equal(4, found.DocumentTypeID);
                Assert.Equal("alpha", found.Keyword);
                // The lookup is by name alone: 1 for a taken name and 0 for a fresh one.
                Assert.Equal(1, documents.IsSearchNameExists(new SearchVMEntity { SearchName = a }));
                Assert.Equal(0, documents.IsSearchNameExists(new SearchVMEntity { SearchName = Unique("free") }));
                Assert.Equal(2, db.Id("SELECT COUNT(*) FROM UserSearchMetadata WHERE SearchID = @p0", found.SearchID));
                // Concatenating in SearchName order gives a (archived, 1) then b (0), hence "1,0".
                Assert.Equal("1,0", db.Scalar("SELECT GROUP_CONCAT(IsArchived ORDER BY SearchName) FROM UserSearches WHERE CreatedBy = @p0", user.UserID));
                using (var down = db.Missing())
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => down.GetDocumentInterface().IsSearchNameExists(new SearchVMEntity { SearchName = a }));
            }
        }

        [Fact]
        public void SavingASearchAgainByIdEditsItAndTheListPages()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var documents = factory.GetDocumentInterface();
                documents.SaveAdvanceSearch(Search(user.UserID, Unique("first"), 1, "one"));
                documents.SaveAdvanceSearch(Search(user.UserID, Unique("second"), 1, "two"));
                // Page 2 with a page size of 1 returns a single row out of the two searches; the
                // call also writes TotalCount back onto this request object, which is checked
                // later.
                var page = new SearchList { CreatedBy = user.UserID, CurrentPageIndex = 2, PageSize = 1, SortBy = "CreatedOn", SortOrder = "DESC" };
                string id = documents.GetUserSearchList(page).ListSearch.Single().SearchID;
                string renamed = Unique("renamed");

                // Passing the existing id as searchId updates that row in place, so the count
                // stays at 2 and the name, business unit and keyword change.
                documents.SaveAdvanceSearch(Search(user.UserID, renamed, 9, "nine", id));
                // SortBy and SortOrder are left unset here.
                var all = documents.GetUserSearchList(new SearchList { CreatedBy = user.UserID, CurrentPageIndex = 1, PageSize = 10 });
                var found = documents.GetUserSearchByID(new SearchVMEntity { SearchID = id });

                Assert.Equal(2, page.TotalCount);
                Assert.Equal(2, all.TotalCount);
                Assert.Equal(renamed, all.ListSearch.Single(s => s.SearchID == id).SearchName);
                Assert.Equal(9, found.BUID);
                Assert.Equal("nine", found.Keyword);
            }
        }

        [Fact]
        public void DraftAuditAndCommentsComeBackForTheDraft()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var colleague = db.AddUser(factory);
                string name = Unique("audited");
                int draft = NewDraft(factory, user.UserID, name);
                var documents = factory.GetDocumentInterface();
                // The assignment with a comment is stored as an AssignedDraftUsers row, and later
                // shows up in both the audit list and the comment list.
                documents.AssignDraftUser(new AssignedDraftUserDomainEntity { DraftID = draft, AssignedTo = colleague.UserID.ToString(), AssingedBy = user.UserID, Comment = "please check" });

                // The two action type ids in ActionList pair in order with the two Time elements;
                // the call returns 2, one per action saved.
                int saved = documents.SaveDraftAudit(new DocumentDetails
                {
                    DraftID = draft, CreatedBy = user.UserID, ActionList = "3,5",
                    ActionTimeList = "<Times><Time>2026-01-02T10:00:00</Time><Time>2026-01-03T11:30:00</Time></Times>"
                });
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                var audit = documents.GetAuditList(new DocumentDetails { DraftID = draft });
                var comments = documents.GetDraftCommentList(new DocumentDetails { DraftID = draft, CurrentPageIndex = 1, PageSize = 10, SortBy = "CreatedOn", SortOrder = "DESC" });

                Assert.Equal(2, saved);
                // Three entries come back: the two actions plus the assignment comment, which has
                // ActionTypeID 0.
                Assert.Equal(3, audit.TotalCount);
                var actions = audit.lstDocuments.Where(d => d.ActionTypeID != 0).ToList();
                // The newest action comes first, so action 5, stamped with the second and later
                // time, precedes action 3.
                Assert.Equal(new[] { 5, 3 }, actions.Select(d => d.ActionTypeID));
                Assert.Equal(new DateTime(2026, 1, 3, 11, 30, 0), actions[0].CreatedOn);
                // Both actions were saved in one call and share the same UniqueGroupAuditID.
                Assert.Equal(actions[0].UniqueGroupAuditID, actions[1].UniqueGroupAuditID);
                Assert.All(actions, d => Assert.Equal(user.UserName, d.UserName));
                Assert.All(audit.lstDocuments, d => Assert.Equal(name, d.fileName));
                var comment = audit.lstDocuments.Single(d => d.ActionTypeID == 0);
                Assert.Equal("please check", comment.DocumentComment);
                Assert.Equal(colleague.UserID, comment.OwnerID);
                Assert.Equal(colleague.UserName, comment.AssignedTo);
                // The comment list holds only the assignment comment, and its CommentsID is that
                // AssignedDraftUsers row's id.
                var listed = Assert.Single(comments);
                Assert.Equal(db.Id("SELECT AssignedDraftUserID FROM AssignedDraftUsers WHERE DraftID = @p0 AND Comment = 'please check'", draft), listed.CommentsID);
                Assert.Equal("please check", listed.Comment);
                // Poster and recipient are different users but both show the same literal display
                // name, so these two fields cannot tell them apart in this test.
                Assert.Equal("Ada Lovelace", listed.PostedBy);
                Assert.Equal("Ada Lovelace", listed.CommentGivenTo);
            }
        }

        [Fact]
        public void AssetListsByNameAndIdWithMetadataImagesAndTheCart()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var documents = factory.GetDocumentInterface();
                string buName = Unique("bu"), countryName = Unique("country"), tag = Unique("list");
                int bu = db.SaveBusinessUnit(buName), country = db.SaveCountry(countryName);
                int colour = db.SaveMetadata("Colour " + tag, "Text"), size = db.SaveMetadata("Size " + tag, "Dropdown");
                // Metadata strings read type, metadata id, value and value id, so the text field
                // stores Red with value id 0 and the dropdown stores Large with 12.
                int first = SaveAsset(factory, user.UserID, tag + "-1", bu, country, $"text:{colour}:Red:0", $"dropdown:{size}:Large:12");
                int second = SaveAsset(factory, user.UserID, tag + "-2", bu, country);
                // The asset's FileDataID is what the image, cart and asset-image calls use as
                // AssetID.
                string assetId = Convert.ToString(db.Scalar("SELECT FileDataID FROM Assets WHERE DocumentID = @p0", first));
                // Two original images are stored for the first asset, with front as the default.
                documents.SaveAssetImagesNew(new DocumentMetadataDomainEntity
                {
                    FileDataID = assetId, UserID = user.UserID, RasterImages = new List<FileInfoDomain>(), Files = new List<FileInfoDomain>
                    {
                        new FileInfoDomain { FileName = "front.jpg", Size = "10", FileExtension = "jpg", IsDefault = true, Height = 300, Width = 200, ImageCategory = 1, IsActive = true },
                        new FileInfoDomain { FileName = "back.jpg", Size = "12", FileExtension = "jpg", Height = 100, Width = 50, ImageCategory = 1, IsActive = true }
                    }
                });
                int front = db.Id("SELECT ImageID FROM AssetImages WHERE DocumentID = @p0 AND ImageName = 'front.jpg'", first);
                int back = db.Id("SELECT ImageID FROM AssetImages WHERE DocumentID = @p0 AND ImageName = 'back.jpg'", first);
                // Adds a resized copy of the front image, keyed by its ImageID; it appears later
                // as the single entry in lstAssetDimension.
                documents.SaveAssetImages(new DocumentMetadataDomainEntity
                {
                    UserID = user.UserID, RasterImages = new List<FileInfoDomain>
                    {
                        new FileInfoDomain { NewImageName = "front-web.jpg", ImageID = front, Height = 30, Width = 20, Size = "2", FileExtension = "jpg", ImageCategory = 1, IsActive = true }
                    }
                });
                // AddToCart takes a comma-separated list of image ids and returns the number
                // added, here 2.
                Assert.Equal(2, documents.AddToCart(new AssetDomainEntity { UserID = user.UserID, AssetID = assetId, ImageIDList = $"{front},{back}" }));

                var byName = documents.GetAssetListByAssetName(user.UserID, tag);
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                // The list starts with a comma, and both assets still come back in the order
                // given.
                var byId = documents.GetAssetListByAssetID(new AssetDomainEntity { AddedAssetList = $",{first},{second}", lstAsset = new List<AssetDomainEntity>() });
                var metadata = documents.GetAssetMetadataByDocumentID(first);
                var assetImages = documents.GetAssetsImagesByAssetID(new AssetDomainEntity { AssetID = assetId });
                var cart = documents.GetCartImageList(user.UserID);

                Assert.Equal(new[] { first, second }, byName.lstAsset.Select(a => a.DocumentID));
                Assert.Equal(buName, byName.lstAsset[0].BUName);
                Assert.Equal(countryName, byName.lstAsset[0].CountryName);
                // The first asset's ImageID is its default (front) image.
                Assert.Equal(front, byName.lstAsset[0].ImageID);
                Assert.Equal(new[] { tag + "-1", tag + "-2" }, byId.lstAsset.Select(a => a.AssetName));
                Assert.All(byId.lstAsset, a => Assert.Equal(1, a.Status));
                Assert.Equal(new[] { $"Colour {tag}:Red", $"Size {tag}:Large" }, metadata.DocumentMetaData.Select(m => m.MetaDataName + ":" + m.CtrlValue));
                Assert.Equal(new[] { "Text", "Dropdown" }, metadata.DocumentMetaData.Select(m => m.Metadatatype));
                Assert.All(metadata.DocumentMetaData, m => Assert.Equal(first, m.GroupID));
                Assert.Equal(new[] { "front.jpg", "back.jpg" }, assetImages.lstAsset.Select(i => i.ImageName));
                Assert.Equal(new[] { 300, 100 }, assetImages.lstAsset.Select(i => i.ImageHeight));
                Assert.All(assetImages.lstAsset, i => Assert.Equal(front, i.DefaultImageID));
                // The original images report IsArchived 1, while the resized copy below reports 0.
                Assert.All(assetImages.lstAsset, i => Assert.Equal(1, i.IsArchived));
                var raster = Assert.Single(assetImages.lstAssetDimension);
                Assert.Equal("front-web.jpg", raster.ImageName);
                Assert.Equal(front, raster.ImageID);
                Assert.Equal(30, raster.ImageHeight);
                Assert.Equal(0, raster.IsArchived);
                Assert.Equal(new[] { "front.jpg", "back.jpg" }, cart.lstAsset.Select(c => c.ImageName));
                // FolderPath is the asset's FileDataID, a slash, and the image name.
                Assert.Equal(assetId + "/front.jpg", cart.lstAsset[0].FolderPath);
                Assert.All(cart.lstAsset, c => Assert.Equal(tag + "-1", c.AssetName));

                // With mode 0, only the listed cart id is removed and 1 is returned, leaving the
                // back image in the cart.
                Assert.Equal(1, documents.DeleteFromCart(cart.lstAsset[0].CartID.ToString(), user.UserID, 0));
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));
                Assert.Equal(new[] { back }, documents.GetCartImageList(user.UserID).lstAsset.Select(c => c.ImageID));
                // With mode 1 and an empty id list, the user's whole cart is cleared.
                Assert.Equal(1, documents.DeleteFromCart("", user.UserID, 1));
                Assert.Empty(documents.GetCartImageList(user.UserID).lstAsset);
                using (var down = db.Missing())
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => down.GetDocumentInterface().GetAssetListByAssetID(new AssetDomainEntity { AddedAssetList = $",{first}", lstAsset = new List<AssetDomainEntity>() }));
            }
        }

        [Fact]
        public void AssetListsOfANameOrIdsThatMatchNothingAreEmpty()
        {
            using (var factory = db.Factory())
            {
                var documents = factory.GetDocumentInterface();

                // With no match, the by-name list is left null, while the by-id list stays an
                // empty list.
                Assert.Null(documents.GetAssetListByAssetName(1, Unique("none")).lstAsset);
                Assert.Empty(documents.GetAssetListByAssetID(new AssetDomainEntity { AddedAssetList = "-1", lstAsset = new List<AssetDomainEntity>() }).lstAsset);
                Assert.Empty(documents.GetAssetMetadataByDocumentID(-1).DocumentMetaData);
                // Deleting a cart id that does not exist returns 0.
                Assert.Equal(0, documents.DeleteFromCart("-1", 1, 0));
            }
        }

        [Fact]
        public void DraftUsersAreTheWritersOfThePlaceMarkedWhenAssignedAndUserGroupsAreAll()
        {
            using (var factory = db.Factory())
            {
                var assigned = db.AddUser(factory);
                var other = db.AddUser(factory);
                var reader = db.AddUser(factory);
                var elsewhere = db.AddUser(factory);
                int bu = db.SaveBusinessUnit(Unique("bu"));
                // Each tuple is turned into an eight-value rights row, with the tuple's second
                // value in the last position and its third value in the third position. Of the
                // four users, only assigned and other come back below: reader differs by its
                // second value and elsewhere by its third.
                factory.GetUserInterface().SaveUserRights(Database.Rights(new[] { (assigned, 1, 0), (other, 1, 4), (reader, 0, 0), (elsewhere, 1, 5) }
                    .Select(r => new[] { r.Item1.UserID, bu, r.Item3, 0, 0, 0, 1, r.Item2 }).ToArray()));
                // Only the assigned user's id is listed as a draft user, which is what gives
                // IsAssigned 1 to that user alone.
                int draft = NewDraft(factory, assigned.UserID, Unique("draft"), $"{assigned.UserID}");
                var names = new[] { Unique("group"), Unique("group"), Unique("group") };
                var ids = names.Select(n => db.SaveUserGroup(n).ToString()).ToArray();
                // The third group is saved again with Status 0, and GetUserGroup then lists only
                // the first two.
                db.Master(m => m.SaveUserGroup(new UserGroup { UserGroupId = int.Parse(ids[2]), Name = names[2], Status = 0, CreatedBy = 1, UserGroupRights = new List<RightsInUserGroup>() }));

                // The result is narrowed to these four users because the shared database holds
                // users from other tests.
                var users = factory.GetFrontEndUserInterface().GetDraftUserDetails(new NewDocumentDomainEntity
                {
                    BusinessUnitID = bu, CountryID = 4, DepartmentID = 2, DocumentTypeID = 3, ID = draft
                }).lstVMUsers.Where(u => new[] { assigned, other, reader, elsewhere }.Any(m => m.UserID == u.UserId)).ToList();
                var groups = factory.GetDocumentInterface().GetUserGroup();
                Assert.Equal(System.Data.ConnectionState.Closed, Database.State(factory));

                Assert.Equal(new[] { assigned.UserID, other.UserID }, users.Select(u => u.UserId).OrderBy(u => u));
                var mine = users.Single(u => u.UserId == assigned.UserID);
                // IsDraft carries the draft's id rather than a flag.
                Assert.Equal((1, assigned.UserName, "ada@example.org", draft), (mine.IsAssigned, mine.UserName, mine.EmailID, mine.IsDraft));
                Assert.Equal(0, users.Single(u => u.UserId == other.UserID).IsAssigned);
                // Both sides are ordered by name, so the check does not depend on the order
                // GetUserGroup returns.
                Assert.Equal(new[] { (ids[0], names[0]), (ids[1], names[1]) }.OrderBy(g => g.Item2),
                             groups.Where(g => ids.Contains(g.UserGroupID)).Select(g => (g.UserGroupID, g.UserGroupName)).OrderBy(g => g.UserGroupName));
            }
        }
    }
}
