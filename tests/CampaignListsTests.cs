/*
 * Tests the campaign read paths of the data layer against the shared test database. It files two
 * documents with images and builds published and draft campaigns over them through a helper. It
 * then checks the status lists, the draft list, the image download, the asset listing by URL and
 * the status list with thumbnails, as seen by the owner, by a user in the shelf's group and by a
 * user outside it. Every read depends on the IDs the helpers return, so the saves must come first.
 * A second factory from db.Missing() checks that database errors reach the caller as DbException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Campaign;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class CampaignListsTests
    {
        /// <summary>
        /// xUnit supplies this fixture through the "Database" collection, and tests in one
        /// collection never run in parallel.
        /// </summary>
        private readonly Database db;

        public CampaignListsTests(Database db)
        {
            this.db = db;
        }

        /// <summary>Saves a campaign through SaveCampaignInfo ("Draft" keeps it a draft), readable by the shelf's group.</summary>
        private static int Campaign(DAL.SQLDataAccessFactory factory, Shelf s, string action, string name, string expiry, params int[] documents) =>
            factory.GetDocumentInterface().SaveCampaignInfo(new DocumentMetadataDomainEntity
            {
                ActionType = action, BusinessUnitID = s.BU, CountryID = s.Country, DepartmentID = s.Department, DocumentTypeID = s.DocType,
                FriendlyFileName = name, DocumentDescription = name + " text", UserID = s.Owner.UserID, HeroImage = name + ".jpg",
                MetadaInfoOnPagePost = new List<string>(), AccessRights = new List<string> { s.Group + ",1,0,1,0" },
                AssetList = string.Join(",", documents), TaskDueDateDisplay = expiry, AutoPublishDate = DateTime.Today
            }).ID;

        /// <summary>
        /// Builds a search for the first page of ten campaigns, sorted by name ascending, with no
        /// keywords. campaignStatus goes into CampaignStatusID and status into StatusID, which
        /// defaults to zero.
        /// </summary>
        private static CampaignSearchItem Search(int user, int campaignStatus, int status = 0) =>
            new CampaignSearchItem { UserId = user, CampaignStatusID = campaignStatus, StatusID = status, PageIndex = 1, PageSize = 10, SortBy = "CampaignName", PageSortBy = "CampaignName", SortOrder = "ASC", SearchKeywords = "" };

        [Fact]
        public void CampaignsListByStatusWithDraftsImagesAndTheAssetsOfTheirUrl()
        {
            // Every save and read in the test uses this one factory, and the using block disposes
            // of it at the end.
            using (var factory = db.Factory())
            {
                // The shelf supplies the BU, country, department, document type, owner, group and
                // tag used throughout.
                var s = new Shelf(db, factory);
                // Each saved document has two keys. Its Id goes into campaign asset lists, and its
                // Asset key is where its images are filed and what their paths are built from.
                var alpha = s.Save(factory, "Alpha");
                var beta = s.Save(factory, "Beta");
                var documents = factory.GetDocumentInterface();
                // Alpha gets two images and Beta gets one. Each image's size, height and default
                // flag come from its index, and its extension is the name from the fourth
                // character on. For "a2.png" at index 1 that gives "20 KB", height 200, extension
                // "png" and not default.
                foreach (var (doc, files) in new[] { (alpha, new[] { "a1.jpg", "a2.png" }), (beta, new[] { "b1.jpg" }) })
                    documents.SaveAssetImagesNew(new DocumentMetadataDomainEntity
                    {
                        FileDataID = doc.Asset, UserID = s.Owner.UserID, RasterImages = new List<FileInfoDomain>(),
                        Files = files.Select((f, i) => new FileInfoDomain { FileName = f, Size = (i + 1) + "0 KB", FileExtension = f.Substring(3), IsDefault = i == 0, Height = 100 * (i + 1), Width = 200, ImageCategory = 1, IsActive = true }).ToList()
                    });
                // Spring has no expiry and covers both documents. Winter has an expiry in the past
                // and covers only Beta. Summer is saved as a draft.
                int spring = Campaign(factory, s, "Publish", "Spring", null, alpha.Id, beta.Id);
                int winter = Campaign(factory, s, "Publish", "Winter", "2020-01-01", beta.Id);
                int summer = Campaign(factory, s, "Draft", "Summer", "2040-01-01", alpha.Id);
                // The viewer belongs to the shelf's group, which the helper grants read rights.
                // The outsider is given no group and is expected to see nothing.
                var viewer = db.AddUser(factory, s.Group);
                var outsider = db.AddUser(factory);
                var campaigns = factory.GetCampaignInterface();

                // Status 2 lists the published campaigns. Sorted by name, Winter comes before
                // Spring, and the counts report one draft and two published.
                var published = campaigns.GetCampaignList(Search(s.Owner.UserID, 2));
                Assert.Equal(new[] { winter, spring }, published.lstCampaign.Select(c => c.CampaignID));
                Assert.Equal((1, 2), (published.DraftCount, published.PublishedCount));
                Assert.Equal(("Spring.jpg", s.BU, s.DocType), (published.lstCampaign[1].HeroImage, published.lstCampaign[1].BUID, published.lstCampaign[1].DocumentTypeID));
                // For the viewer, StatusID 1 keeps only Spring, which has not expired, and
                // StatusID 2 keeps only Winter, which has.
                Assert.Equal(new[] { spring }, campaigns.GetCampaignList(Search(viewer.UserID, 2, 1)).lstCampaign.Select(c => c.CampaignID));
                Assert.Equal(new[] { winter }, campaigns.GetCampaignList(Search(viewer.UserID, 2, 2)).lstCampaign.Select(c => c.CampaignID));
                // For the outsider the list and both counts are empty.
                var none = campaigns.GetCampaignList(Search(outsider.UserID, 0));
                Assert.Equal((0, 0, 0), (none.lstCampaign.Count, none.DraftCount, none.PublishedCount));

                // The draft list returns Summer alone. Its callout image path is built from its
                // ID, its BU and country names come from the shelf tag, and its published date is
                // a fixed default because it was never published.
                var drafts = campaigns.GetCampaignDraftList(Search(s.Owner.UserID, 1));
                var draft = Assert.Single(drafts.lstCampaign);
                Assert.Equal((summer, "Summer", "Draft", $"Campaign/{summer}/CalloutImage.jpg", "BU " + s.Tag, "Country " + s.Tag, s.Owner.UserName, new DateTime(1900, 1, 1)),
                             (draft.CampaignID, draft.CampaignName, draft.CampaignStatusName, draft.CalloutImage, draft.BUName, draft.CountryName, draft.CreatedByUserName, draft.PublishedDate));
                Assert.Equal(1, drafts.Pagger.TotalRecords);
                // A keyword that matches no campaign gives an empty draft list.
                Assert.Empty(campaigns.GetCampaignDraftList(new CampaignSearchItem { UserId = s.Owner.UserID, PageIndex = 1, PageSize = 10, SearchKeywords = "Autumn" }).lstCampaign);

                // The download lists every image of Spring's documents in document order. Each
                // path is the shelf's BU/country/department/type folder, then the document's Asset
                // key, then the file name. The expected sizes and heights are the ones set when
                // the images were saved.
                var download = campaigns.GetCampaignDownloadImage(spring, viewer.UserID);
                Assert.Equal("Spring", download.CampaignName);
                string place = $"{s.BU}/{s.Country}/{s.Department}/{s.DocType}/";
                Assert.Equal(new[] { (place + alpha.Asset + "/a1.jpg", "10 KB", 100), (place + alpha.Asset + "/a2.png", "20 KB", 200), (place + beta.Asset + "/b1.jpg", "10 KB", 100) },
                             download.lstAssetImage.Select(i => (i.ImagePath, i.Size, i.Height)));
                // AssetImagePath ends in a "1.0" folder instead of the file name.
                Assert.Equal(place + alpha.Asset + "/1.0", download.lstAssetImage[0].AssetImagePath);
                // The outsider gets the campaign but no images.
                Assert.Empty(campaigns.GetCampaignDownloadImage(spring, outsider.UserID).lstAssetImage);

                // The campaign's unique URL name is read from its document details and then used
                // as the key for the URL listing. With a page size of 1 and asset names
                // descending, the only row is Beta, while TotalRecords still counts both
                // documents.
                string url = documents.GetCampaignDetailsByID(new AssetDomainEntity { CampaignID = spring }).UniqueCampaignName;
                var byUrl = campaigns.GetCampaignAllURL(new AssetDomainEntity { UniqueCampaignName = url, CurrentPageIndex = 1, PageSize = 1, SortBy = "AssetName", SortOrder = "DESC" });
                Assert.Equal((2, "Beta", beta.Asset), (byUrl.TotalRecords, Assert.Single(byUrl.lstAsset).AssetName, byUrl.lstAsset[0].AssetID));
                // A URL name that matches nothing gives an empty list.
                Assert.Empty(campaigns.GetCampaignAllURL(new AssetDomainEntity { UniqueCampaignName = "no such url", CurrentPageIndex = 1, PageSize = 10 }).lstAsset);

                // With a page size of 1 sorted by name, the viewer's one row is Spring. It carries
                // TotalRecords 2 for both published campaigns and the owner as publisher, and its
                // null expiry comes back as the year-9999 value.
                var page = campaigns.GetCampaignListByStatusID(new CampaignSearchItem { UserId = viewer.UserID, CampaignStatusID = 2, PageIndex = 1, PageSize = 1, PageSortBy = "CampaignName", SortOrder = "ASC" });
                var first = Assert.Single(page.lstCampaignWithImages);
                Assert.Equal((spring, 2, "Published", new DateTime(9999, 12, 31), s.Owner.UserID), (first.CampaignID, first.TotalRecords, first.CampaignStatusName, first.ExpireDate, first.PublishedBy));
                // Only each document's default image is returned (a1 and b1, both at index 0), as
                // a thumbnail_-prefixed path tagged with the page's campaign.
                Assert.Equal(new[] { place + alpha.Asset + "/thumbnail_a1.jpg", place + beta.Asset + "/thumbnail_b1.jpg" }, page.lstImageAsset.Select(i => i.ImagePath));
                Assert.All(page.lstImageAsset, i => Assert.Equal(spring, i.CampaignId));

                // When the database fails, the failure reaches the caller.
                using (var down = db.Missing())
                {
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => down.GetCampaignInterface().GetCampaignAllURL(new AssetDomainEntity { UniqueCampaignName = url, CurrentPageIndex = 1, PageSize = 10 }));
                    Assert.ThrowsAny<System.Data.Common.DbException>(() => down.GetCampaignInterface().GetCampaignListByStatusID(Search(viewer.UserID, 2)));
                }
            }
        }
    }
}
