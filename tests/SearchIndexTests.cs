/*
 * Exercises the search-index interface against the shared database fixture. It saves documents on
 * two shelves plus one draft, then checks several reads: the row GETSEARCHDATA builds for one
 * document, which IDs GetAllDocIDs lists, the business units each user may read in, the distinct
 * metadata names, and the rights-filtered document query. Every step shares one factory. Removal
 * from the index comes last because the final queries confirm its effect on both the ID list and
 * the rights query.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class SearchIndexTests
    {
        /// <summary>
        /// Supplied by xUnit through the "Database" collection, so every test class in that
        /// collection works on the same database.
        /// </summary>
        private readonly Database db;

        public SearchIndexTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Reads one column of every row into an array in row order, so Assert.Equal checks order
        /// as well as values.
        /// </summary>
        private static object[] Column(DataTable table, string name) => table.Rows.Cast<DataRow>().Select(r => r[name]).ToArray();

        [Fact]
        public void SearchIndexDataOfDocumentsBusinessUnitsMetadataAndRightsAndADocumentTakenOut()
        {
            using (var factory = db.Factory())
            {
                var s = new Shelf(db, factory);
                var other = new Shelf(db, factory);
                var alpha = s.Save(factory, "Alpha", s.Sub);
                var beta = s.Save(factory, "Beta");
                var gamma = other.Save(factory, "Gamma");
                // The draft is saved with its draft-user fields emptied; it still gets a document
                // ID, which must stay out of the indexed IDs below.
                var draft = s.Form("Draft", 0, s.Owner.UserID);
                draft.DraftUsers = draft.AssingedDraftUser = "";
                factory.GetDocumentInterface().UpdateDraftInfo(draft);
                var search = factory.GetTest_SearchInterface();

                var data = search.GETSEARCHDATA(alpha.Id);
                var row = Assert.Single(data.Rows.Cast<DataRow>());
                // Expected values line up with the column names on the next line; FolderPath is
                // "Top/Sub" because alpha was saved into s.Sub, and MetadataValues joins name and
                // value as "name: value".
                Assert.Equal(new object[] { alpha.Id, alpha.Asset, "Alpha", "About Alpha", "BU " + s.Tag, "Country " + s.Tag, "Dept " + s.Tag, "Type " + s.Tag, "Top/Sub", $"Colour {s.Tag}: Alpha red" },
                             new[] { "DocumentID", "AssetID", "DocumentName", "Description", "BUName", "CountryName", "DepartmentName", "DocumentTypeName", "FolderPath", "MetadataValues" }.Select(c => row[c]));
                // ID 0 matches no document and yields an empty table rather than an error.
                Assert.Equal(0, search.GETSEARCHDATA(0).Rows.Count);

                var all = Column(search.GetAllDocIDs(), "DocumentID").Select(Convert.ToInt32).ToList();
                Assert.Contains(alpha.Id, all);
                Assert.Contains(gamma.Id, all);
                // Finds the draft's document ID through its FileDataID, taking the highest one if
                // several rows share it.
                int draftId = db.Id("SELECT MAX(DocumentID) FROM Assets WHERE FileDataID = @p0", draft.FileDataID);
                Assert.DoesNotContain(draftId, all);

                // Business units where the user may read a document: his own, or through his group.
                object[] Units(int user) => Column(search.GetBusinessUnitsList(user), "BusinessUnitID");
                Assert.Equal(new object[] { s.BU }, Units(s.Owner.UserID));
                Assert.Equal(new object[] { s.BU }, Units(db.AddUser(factory, s.Group).UserID));
                Assert.Equal(new object[] { other.BU }, Units(other.Owner.UserID));
                // A user added without a group reads in no business unit.
                Assert.Empty(Units(db.AddUser(factory).UserID));
                var metadata = Column(search.GetDistinctMetaData(), "MetadataName");
                Assert.Single(metadata, m => (string)m == "Colour " + s.Tag);
                Assert.Single(metadata, m => (string)m == "Colour " + other.Tag);

                // Null and empty string both leave a filter open, so alpha and beta come back in
                // that order while gamma, on the other shelf, does not.
                var onRights = search.GETDOCUMENTONRIGHTS(s.Owner.UserID, "BU " + s.Tag, "Country " + s.Tag, null, "");
                Assert.Equal(new object[] { alpha.Id, beta.Id }, Column(onRights, "DocumentID"));
                Assert.Equal(new object[] { "Alpha", "Beta" }, Column(onRights, "DocumentName"));
                // Rights limit the result: the first owner gets nothing when filtering by the
                // other shelf's department.
                Assert.Equal(0, search.GETDOCUMENTONRIGHTS(s.Owner.UserID, null, null, "Dept " + other.Tag, null).Rows.Count);
                Assert.Equal(new object[] { gamma.Id }, Column(search.GETDOCUMENTONRIGHTS(other.Owner.UserID, null, null, "Dept " + other.Tag, "Type " + other.Tag), "DocumentID"));

                // Returns true only when a row was removed, so repeating the call or passing ID 0
                // gives false.
                Assert.True(search.DELETEDOCUMENTINDEX(beta.Id));
                Assert.False(search.DELETEDOCUMENTINDEX(beta.Id));
                Assert.False(search.DELETEDOCUMENTINDEX(0));
                Assert.DoesNotContain(beta.Id, Column(search.GetAllDocIDs(), "DocumentID").Select(Convert.ToInt32));
                // Beta has also dropped out of the rights query, leaving alpha alone for the same
                // business unit.
                Assert.Equal(new object[] { alpha.Id }, Column(search.GETDOCUMENTONRIGHTS(s.Owner.UserID, "BU " + s.Tag, null, null, null), "DocumentID"));
            }
        }
    }
}
