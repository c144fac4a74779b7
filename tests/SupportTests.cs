/*
 * Tests two interfaces that share the same fixture. For support tickets, it adds two tickets for
 * one user and checks paging, subject sorting and filtering by ticket ID or user name, and
 * confirms that only the owning user can reply to or read a ticket. For document exchange, it
 * shares two documents with two users and checks the received and sent lists, comments, and
 * pending email notifications, which are then marked sent. The second test ends with paging that
 * applies to both exchange lists. Each test opens its own factory from the shared database.
 */
using System;
using System.Linq;
using Entities.ViewModelEntities.Exchange;
using Entities.ViewModelEntities.Support;
using FCL;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class SupportTests
    {
        private readonly Database db;

        public SupportTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Always sorts by subject ascending; a supportId of 0 and an empty userName leave those
        /// filters open, as the unfiltered listings below show.
        /// </summary>
        private static SupportSearchItem Page(int index, int size, int supportId = 0, string userName = "") =>
            new SupportSearchItem { SortBy = "SubjectName", SortOrder = "ASC", PageIndex = index, PageSize = size, SupportId = supportId, UserName = userName };

        [Fact]
        public void SupportTicketsAreAddedListedReadAndRepliedToByTheirUserOnly()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var other = db.AddUser(factory);
                var support = factory.GetSupportInterface();
                var created = new DateTime(2030, 3, 4, 5, 6, 7);
                // Adds "Printer" then "Login"; each result must carry ConstantMessage.Added, and
                // the IDs keep insertion order, so ids[0] is the Printer ticket.
                int[] ids = new[] { "Printer", "Login" }.Select(subject => support.AddSupportItem(new Entities.DomainEntities.Support
                {
                    SubjectName = subject, Description = subject + " is broken", CreatedBy = user.UserID, CreatedOn = created, UpdatedBy = user.UserID,
                    UpdatedOn = created, FileDataId = 7, FileName = subject + ".png", FileExtensionId = 3, FileExtensionType = "png"
                }, user.UserID)).Select(r => { Assert.Equal(ConstantMessage.Added, r.Message); return r.Id; }).ToArray();

                var list = support.GetSupportItemList(Page(1, 10), user.UserID);
                // Ascending subject order puts Login first; SRNo numbers the rows 1 and 2, and
                // TotalRecords counts both matching tickets.
                Assert.Equal(new[] { (ids[1], "Login", 1, 2), (ids[0], "Printer", 2, 2) }, list.Select(t => (t.SupportId, t.SubjectName, t.SRNo, t.TotalRecords)));
                // FileDataId comes back as the string "7", not the number stored.
                Assert.Equal(("Login is broken", "Login.png", "7", created, user.UserID), (list[0].Description, list[0].FileName, list[0].FileDataId, list[0].CreatedOn, list[0].UpdatedBy));
                // Page 2 of size 1 skips Login and returns Printer alone.
                Assert.Equal(new[] { ids[0] }, support.GetSupportItemList(Page(2, 1), user.UserID).Select(t => t.SupportId));
                // A fragment of the user name, combined with the ticket ID, still matches, so the
                // name filter accepts partial names.
                Assert.Equal(new[] { ids[0] }, support.GetSupportItemList(Page(1, 10, ids[0], user.UserName.Substring(4, 8)), user.UserID).Select(t => t.SupportId));
                Assert.Empty(support.GetSupportItemList(Page(1, 10, 0, "nobody"), user.UserID));
                // Tickets are listed only for the user who owns them.
                Assert.Empty(support.GetSupportItemList(Page(1, 10), other.UserID));

                // A reply returns the ticket with Status 1 and its replies so far, here just this
                // one.
                var replied = support.ReplySupportItem(ids[0], user.UserID, "Still broken");
                Assert.Equal(("Printer", 1), (replied.SubjectName, replied.Status));
                Assert.Equal("Still broken", Assert.Single(replied.ReplyList).ReplyText);
                support.ReplySupportItem(ids[0], user.UserID, "Works now");
                // A reply from a user who does not own the ticket comes back with an empty reply
                // list.
                Assert.Empty(support.ReplySupportItem(ids[0], other.UserID, "Not mine").ReplyList);

                var detail = support.GetSupportDetail(ids[0], user.UserID);
                Assert.Equal((ids[0], "Printer is broken", "Printer.png", created, user.UserID), (detail.SupportId, detail.Description, detail.FileName, detail.CreatedOn, detail.CreatedBy));
                // Replying moves UpdatedOn away from the creation time.
                Assert.NotEqual(created, detail.UpdatedOn);
                Assert.Equal(new[] { "Still broken", "Works now" }, detail.ReplyList.Select(r => r.ReplyText));
                Assert.All(detail.ReplyList, r => Assert.Equal((ids[0], user.UserID, 1), (r.SupportId, r.CreatedBy, r.Status)));
                // Another user gets an empty detail whose SupportId is 0 rather than the ticket.
                Assert.Equal(0, support.GetSupportDetail(ids[0], other.UserID).SupportId);
                Assert.Empty(support.GetSupportDetail(ids[1], user.UserID).ReplyList);
            }
        }

        [Fact]
        public void AnExchangedDocumentListsForBothUsersTakesCommentsAndItsEmailIsMarkedSent()
        {
            using (var factory = db.Factory())
            {
                var s = new Shelf(db, factory);
                var alpha = s.Save(factory, "Alpha");
                var beta = s.Save(factory, "Beta");
                // Two recipients; the arguments passed to AddUser are used as they stand.
                var to = new[] { db.AddUser(factory, 0, true), db.AddUser(factory, 0, true) };
                var documents = factory.GetDocumentInterface();
                // Recipients are given as comma-separated email addresses built from user names:
                // alpha goes to both, beta only to the second.
                documents.AddExhangeUsers(alpha.Asset, to[0].UserName + "@example.org," + to[1].UserName + "@example.org", s.Owner.UserID);
                documents.AddExhangeUsers(beta.Asset, to[1].UserName + "@example.org", s.Owner.UserID);
                var exchange = factory.GetExchangeInterface();
                var search = new ExchangeSearchItem { PageIndex = 1, PageSize = 10, SortBy = "CreatedDate", SortOrder = "DESC" };

                var received = exchange.GetExchangeItemList(search, to[0].UserID);
                var item = Assert.Single(received.AssetListToUser);
                // The first recipient receives only alpha, reported at 2048.0 KB and not as a
                // draft.
                Assert.Equal((alpha.Asset, "Alpha", "About Alpha", alpha.Id, "BU " + s.Tag, "Country " + s.Tag, "Dept " + s.Tag, "Type " + s.Tag, 2048.0, false),
                             (item.AssetId, item.AssetName, item.AssetDescription, item.DocumentID, item.BUName, item.CountryName, item.DepartmentName, item.DocumentTypeName, item.FileSizeInKB, item.IsDraft));
                Assert.Empty(received.AssetListFromUser);
                Assert.Equal(1, received.Pagger.TotalRecords);
                Assert.Equal(2, exchange.GetExchangeItemList(search, to[1].UserID).AssetListToUser.Count);
                var sent = exchange.GetExchangeItemList(search, s.Owner.UserID);
                Assert.Empty(sent.AssetListToUser);
                // The sent list is sorted by name before comparing, so the check does not rely on
                // the list's own order; SharedWithUser joins recipient names with ", " in the
                // order they were shared.
                Assert.Equal(new[] { ("Alpha", to[0].UserName + ", " + to[1].UserName), ("Beta", to[1].UserName) },
                             sent.AssetListFromUser.OrderBy(e => e.AssetName).Select(e => (e.AssetName, e.SharedWithUser)));

                // With a file name, the comment carries "photo.jpg" and the "jpg" extension;
                // without one, both stay null.
                ExchangeCommentDetail Comment(string text, string asset, string file = null) => new ExchangeCommentDetail
                { UserID = to[0].UserID, AssetID = asset, Comment = text, UniqueCommentFileName = file, PhysicalCommentFileName = file == null ? null : "photo.jpg", FileExtn = file == null ? null : "jpg" };
                Assert.True(exchange.InsertExchangeComments(Comment("Lovely", alpha.Asset, "c" + s.Tag)) > 0);
                Assert.True(exchange.InsertExchangeComments(Comment("Thanks", alpha.Asset)) > 0);
                // A random GUID names no asset, so the insert returns 0 instead of a positive
                // value.
                Assert.Equal(0, exchange.InsertExchangeComments(Comment("Lost", Guid.NewGuid().ToString())));
                var comments = exchange.GetAssetExchangeCommentList(alpha.Asset);
                // ImagePath joins the unique file name and extension, giving "c" + Tag + ".jpg"; a
                // comment without a file reports empty strings, not null.
                Assert.Equal(new[] { ("Lovely", "c" + s.Tag + ".jpg", "photo.jpg"), ("Thanks", "", "") }, comments.Select(c => (c.Comment, c.ImagePath, c.PhysicalCommentFileName)));
                Assert.All(comments, c => Assert.Equal((alpha.Asset, to[0].UserID, to[0].UserName), (c.AssetID, c.UserID, c.UserName)));
                Assert.Empty(exchange.GetAssetExchangeCommentList(beta.Asset));

                // Only these two assets are kept, because the shared database can hold
                // notifications pending from other tests.
                var mails = exchange.GetExchangeEmailNotification().Where(m => m.AssetId == alpha.Asset || m.AssetId == beta.Asset).ToList();
                // One notification per recipient per asset gives three mails, in sharing order.
                Assert.Equal(new[] { (alpha.Asset, to[0].UserName + "@example.org"), (alpha.Asset, to[1].UserName + "@example.org"), (beta.Asset, to[1].UserName + "@example.org") },
                             mails.Select(m => (m.AssetId, m.ToEmailId)));
                Assert.Equal(("Ada Lovelace", s.Owner.UserName, to[0].UserID, "About Alpha"), (mails[0].FromUserFullName, mails[0].FromUserName, mails[0].UserID, mails[0].AssetDescription));
                string ids = string.Join(",", mails.Select(m => m.ExchangeID));
                // Takes the exchange IDs as one comma-separated string; marking them returns 3,
                // and a second call returns 0 since none are still pending.
                Assert.Equal(3, exchange.UpdateSentEmailExchange(ids));
                Assert.Equal(0, exchange.UpdateSentEmailExchange(ids));
                Assert.DoesNotContain(exchange.GetExchangeEmailNotification(), m => m.AssetId == alpha.Asset);

                // The search's page, size and order apply to both lists; the pager counts the longer one.
                documents.AddExhangeUsers(beta.Asset, to[0].UserName + "@example.org", to[1].UserID);
                // After the second recipient shares beta back, that user has two received items
                // and one sent. Page 2 of size 1 by ascending name yields Beta from the received
                // list, the sent list is empty on that page, and TotalRecords counts the longer
                // list, 2.
                var page = exchange.GetExchangeItemList(new ExchangeSearchItem { PageIndex = 2, PageSize = 1, SortBy = "AssetName", SortOrder = "ASC" }, to[1].UserID);
                Assert.Equal(("Beta", 2), (Assert.Single(page.AssetListToUser).AssetName, page.Pagger.TotalRecords));
                Assert.Empty(page.AssetListFromUser);
                // In descending name order, page 1 holds Beta in both lists.
                page = exchange.GetExchangeItemList(new ExchangeSearchItem { PageIndex = 1, PageSize = 1, SortBy = "AssetName", SortOrder = "DESC" }, to[1].UserID);
                Assert.Equal(("Beta", "Beta", 2), (Assert.Single(page.AssetListToUser).AssetName, Assert.Single(page.AssetListFromUser).AssetName, page.Pagger.TotalRecords));
            }
        }
    }
}
