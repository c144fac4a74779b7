/*
 * Tests master-data saves, reads and paged lists through IMasterAccess, with some calls through
 * the admin and department interfaces. It covers languages, suppliers, countries with departments,
 * document types with folders and metadata, metadata with dropdown values, and departments with
 * document types. Each test opens one factory and runs all its calls on it. The static helpers
 * save a record, assert the returned count, then find the new id by its unique name in a list
 * paged with PageSize All. Unknown ids are expected to make saves and deletes return 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DAL.Interfaces.Admin.Masters;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.Country;
using Entities.ViewModelEntities.Admin.Department;
using Entities.ViewModelEntities.Admin.Language;
using Entities.ViewModelEntities.Admin.MetaData;
using Entities.ViewModelEntities.Admin.Supplier;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Same xUnit collection as the other master tests, so classes sharing the database run one
    /// after another.
    /// </summary>
    [Collection("Database")]
    public class MastersTests
    {
        /// <summary>
        /// Page size large enough that one page holds every row the helpers look up by name.
        /// </summary>
        private const int All = 100000;
        private readonly Database db;

        public MastersTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Appends 32 hex digits so each saved name is unique and the list lookups by name find one
        /// row.
        /// </summary>
        private static string Name(string what) => what + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Saves a department linked to the given document types and returns its id, which the save
        /// itself does not return.
        /// </summary>
        private static int SaveDepartment(IMasterAccess m, string name, params int[] docTypes)
        {
            // The count is the department plus one link per document type, e.g. two types give 3.
            Assert.Equal(1 + docTypes.Length, m.SaveDepartment(new DepartmentDetails { DepartmentName = name, Description = "about " + name, Status = 1, CreatedBy = 4, SelectedDocTypes = docTypes }));
            var list = m.GetDepartmentList(new ListDepartmentItems { CurrentPageIndex = 1, PageSize = All });
            return list.ListDepatments.Single(d => d.DepartmentName == name).DepartmentID;
        }

        /// <summary>
        /// Saves a document type with optional folders and metadata links and returns its new id.
        /// </summary>
        private static int SaveDocumentType(IMasterAccess m, string name, List<Folder> folders = null, List<Metadata> metadata = null)
        {
            // Folders with blank names are not counted: Root, Child, " " and two metadata give 1 +
            // 2 + 2 = 5.
            int written = 1 + (folders?.Count(f => !string.IsNullOrWhiteSpace(f.FolderName)) ?? 0) + (metadata?.Count ?? 0);
            Assert.Equal(written, m.SaveDocumentType(new DocumentType { DocumentTypeName = name, Description = "about " + name, Status = 1, CreatedBy = 3, Folders = folders, MetadataInfo = metadata }));
            // An empty DocumentType filter lists every type, from which the unique name picks the
            // new one.
            return DocumentTypeId(m.GetDocumentTypes(new DocumentType()).lstDocumentTypes, name);
        }

        private static int DocumentTypeId(IEnumerable<DocumentType> list, string name) => list.Single(t => t.DocumentTypeName == name).DocumentTypeID;

        /// <summary>
        /// Saves metadata of type "1" with one dropdown value per string and returns its id from
        /// the list.
        /// </summary>
        private static int SaveMetadata(IMasterAccess m, string name, int status = 1, params string[] values)
        {
            var metadata = new Metadata { MetadataName = name, MetadataType = "1", Status = status, CreatedBy = 2,
                ListDropDownValue = values.Select(v => new DropdownValueDomainEntity { Value = v, Text = v + " text", Description = v + " about" }).ToList() };
            // The metadata plus one row per value.
            Assert.Equal(1 + values.Length, m.SaveDocumentTypeMetadata(metadata));
            return MetadataList(m, 1, All).ListMetadata.Single(x => x.MetadataName == name).MetadataID;
        }

        /// <summary>
        /// Sorted by name; page and size choose what comes back, and TotalCount counts all rows.
        /// </summary>
        private static LstMetaData MetadataList(IMasterAccess m, int page, int size) =>
            m.GetMetadataList(new LstMetaData { CurrentPageIndex = page, PageSize = size, SortBy = "MetadataName" });

        /// <summary>
        /// Languages and suppliers each save one row and read back with what was sent.
        /// </summary>
        [Fact]
        public void LanguagesAndSuppliersAreSavedListedAndGot()
        {
            using (var factory = db.Factory())
            {
                var m = factory.GetMasterInterface();
                string[] names = { Name("lang"), Name("lang") };
                foreach (var name in names)
                    Assert.Equal(1, m.SaveLanguage(new LanguageDetail { LanguageName = name, LanguageDescription = "about " + name, CreatedBy = 7, Status = 1 }));
                // Filtered to this test's two names because the table holds others.
                var languages = m.GetLanguageList(new LstLanguageItems { CurrentPageIndex = 1, PageSize = All }).LstLanguageItem
                    .Where(l => names.Contains(l.LanguageName)).ToList();
                Assert.Equal(2, languages.Count);
                Assert.All(languages, l => Assert.Equal("about " + l.LanguageName, l.LanguageDescription));
                Assert.All(languages, l => Assert.Equal(7, l.CreatedBy));
                var language = m.GetLanguage(new LanguageDetail { LanguageID = languages[1].LanguageID });
                Assert.Equal((languages[1].LanguageID, languages[1].LanguageName, 1), (language.LanguageID, language.LanguageName, language.Status));

                // Suppliers follow the same pattern with address and e-mail.
                string[] suppliers = { Name("supplier"), Name("supplier") };
                foreach (var name in suppliers)
                    Assert.Equal(1, m.SaveSupplier(new Supplier { SupplierName = name, Description = "d", Address = "1 Road", EmailID = name + "@example.org", CreatedBy = 5, Status = 1 }));
                var listed = m.GetSupplierList(new ListSuppliers { CurrentPageIndex = 1, PageSize = All }).Suppliers
                    .Where(s => suppliers.Contains(s.SupplierName)).ToList();
                Assert.Equal(2, listed.Count);
                var supplier = m.GetSupplier(new Supplier { SupplierID = listed[0].SupplierID });
                Assert.Equal((listed[0].SupplierName, "d", "1 Road", listed[0].SupplierName + "@example.org", 1),
                             (supplier.SupplierName, supplier.Description, supplier.Address, supplier.EmailID, supplier.Status));
            }
        }

        /// <summary>
        /// A country saved with department links returns its departments, including an inactive
        /// link, and the departments not linked.
        /// </summary>
        [Fact]
        public void CountriesAreSavedWithTheirDepartmentsListedAndGot()
        {
            using (var factory = db.Factory())
            {
                var m = factory.GetMasterInterface();
                // d3 is left out of every country so it shows in the "not in" list.
                int d1 = SaveDepartment(m, Name("dep")), d2 = SaveDepartment(m, Name("dep")), d3 = SaveDepartment(m, Name("dep"));
                string[] names = { Name("country"), Name("country") };
                // The link to d1 is active, the link to d2 inactive.
                var departments = new List<DepartmentDetails> { new DepartmentDetails { DepartmentID = d1, Status = 1 }, new DepartmentDetails { DepartmentID = d2, Status = 0 } };
                // The country plus two links: 3.
                Assert.Equal(3, m.SaveCountry(new CountryDetails { CountryName = names[0], CountryDescription = "first", CreatedBy = 6, Status = 1, ListDetartments = departments }));
                // No departments, so 1.
                Assert.Equal(1, m.SaveCountry(new CountryDetails { CountryName = names[1], CreatedBy = 6, Status = 0, ListDetartments = new List<DepartmentDetails>() }));

                // Ordered by position in names so the index-based asserts do not depend on list
                // order.
                var countries = m.GetCountryList(new ListCountryItems { CurrentPageIndex = 1, PageSize = All }).ListCountryItem
                    .Where(c => names.Contains(c.CountryName)).OrderBy(c => Array.IndexOf(names, c.CountryName)).ToList();
                Assert.Equal(new[] { 1, 0 }, countries.Select(c => c.Status));
                var country = m.GetCountry(new CountryDetails { CountryID = countries[0].CountryID });
                Assert.Equal((names[0], "first", 1), (country.CountryName, country.CountryDescription, country.Status));

                // Both links come back, each with its own status.
                var inCountry = m.GetDepartmentsInCountry(country.CountryID);
                Assert.Equal(new[] { (d1, 1), (d2, 0) }, inCountry.Select(d => (d.DepartmentID, d.Status)).OrderBy(d => d.Item1));
                // true returns departments not linked to the country.
                var notIn = m.GetDepartmentsInCountry(country.CountryID, true).Select(d => d.DepartmentID).ToList();
                Assert.Contains(d3, notIn);
                Assert.DoesNotContain(d1, notIn);
                // The country saved without departments has none.
                Assert.Empty(m.GetDepartmentsInCountry(countries[1].CountryID));
            }
        }

        /// <summary>
        /// A document type saved with folders and metadata reads them back, then is edited and
        /// soft-deleted.
        /// </summary>
        [Fact]
        public void DocumentTypesAreSavedWithFoldersAndMetadataListedEditedAndDeleted()
        {
            using (var factory = db.Factory())
            {
                var m = factory.GetMasterInterface();
                int meta1 = SaveMetadata(m, Name("meta")), meta2 = SaveMetadata(m, Name("meta"));
                // The highest UniqueFolderID so far; the new folders take ids above it.
                int top = m.GetMaxUniqueFolderIDInDocType();
                // Child names Root by UniqueParentFolderID; the third folder has a blank name.
                var folders = new List<Folder>
                {
                    new Folder { UniqueFolderID = top + 1, FolderName = "Root" },
                    new Folder { UniqueFolderID = top + 2, UniqueParentFolderID = top + 1, FolderName = "Child" },
                    new Folder { UniqueFolderID = top + 3, FolderName = " " }
                };
                // Only meta1 is mandatory.
                var metadata = new List<Metadata> { new Metadata { MetadataID = meta1, IsMondatory = true }, new Metadata { MetadataID = meta2 } };
                string name = Name("doctype"), other = Name("doctype");
                int id = SaveDocumentType(m, name, folders, metadata);
                SaveDocumentType(m, other);

                // top + 3, the blank folder, was not saved, so the maximum is top + 2.
                Assert.Equal(top + 2, m.GetMaxUniqueFolderIDInDocType());
                var saved = m.GetFoldersInDocType(id);
                // Root has parent 0; Child's parent is Root's unique id.
                Assert.Equal(new[] { ("Root", top + 1, 0), ("Child", top + 2, top + 1) }, saved.Select(f => (f.FolderName, f.UniqueFolderID, f.UniqueParentFolderID)));
                // The database ids follow the same link: Child's ParentFolderID is Root's
                // FolderID.
                Assert.Equal(saved[0].FolderID, saved[1].ParentFolderID);
                Assert.Equal(new[] { (meta1, true), (meta2, false) }, m.GetMetadataInDocType(id).Select(x => (x.MetadataID, x.IsMondatory)).OrderBy(x => x.Item1));

                var list = m.GetDocumentTypeList(new DocumentType { CurrentPageIndex = 1, PageSize = All }).lstDocumentTypes;
                Assert.Equal(id, DocumentTypeId(list, name));
                Assert.Equal(3, list.Single(t => t.DocumentTypeName == name).CreatedBy);
                Assert.Contains(list, t => t.DocumentTypeName == other);
                // Status 1 reads as "Active".
                Assert.Equal("Active", m.GetDocumentTypes(new DocumentType { DocumentTypeID = id }).lstDocumentTypes.Single().StatusName);

                // The edit sends no folders or metadata and returns 1.
                Assert.Equal(1, m.EditDocumentType(new DocumentType { DocumentTypeID = id, DocumentTypeName = name + "x", Description = "edited", Status = 1, UpdatedBy = 8 }));
                var edited = m.GetDocumentTypeByID(id);
                Assert.Equal((name + "x", "edited", 8), (edited.DocumentTypeName, edited.Description, edited.UpdatedBy));
                // Both folders survive the edit.
                Assert.Equal(2, m.GetFoldersInDocType(id).Count);

                // Delete sets Status 0; the type can still be read afterwards.
                Assert.Equal(1, m.DeleteDocumentType(new DocumentType { DocumentTypeID = id, Status = 0 }));
                Assert.Equal(0, m.GetDocumentTypeByID(id).Status);
            }
        }

        /// <summary>
        /// The admin interface saves new types and edits by id, and its delete removes the row;
        /// reads also run inside a transaction.
        /// </summary>
        [Fact]
        public void DocumentTypesThroughIAdminAccess()
        {
            using (var factory = db.Factory())
            {
                var admin = factory.GetAdminInterface();
                string name = Name("doctype"), other = Name("doctype");
                // Without folders or metadata a new type writes 1 row.
                Assert.Equal(1, admin.SaveDocumentType(new DocumentType { DocumentTypeName = name, Description = "a", Status = 1, CreatedBy = 2 }));
                Assert.Equal(1, admin.SaveDocumentType(new DocumentType { DocumentTypeName = other, Description = "b", Status = 1, CreatedBy = 2 }));
                var list = admin.GetDocumentTypeList(new DocumentType { CurrentPageIndex = 1, PageSize = All });
                int id = DocumentTypeId(list, name), otherId = DocumentTypeId(list, other);
                // Each row carries the total, which equals the list's length when one page holds
                // all.
                Assert.Equal(list.Count, list[0].TotalCount);

                // With an id the save edits; CreatedBy stays 2 and UpdatedBy becomes 9.
                Assert.Equal(1, admin.SaveDocumentType(new DocumentType { DocumentTypeID = id, DocumentTypeName = name, Description = "edited", Status = 0, UpdatedBy = 9 }));
                var got = admin.GetDocumentTypeByID(id);
                Assert.Equal((name, "edited", 0, 2, 9), (got.DocumentTypeName, got.Description, got.Status, got.CreatedBy, got.UpdatedBy));
                // Status 0 reads as "Inactive".
                Assert.Equal("Inactive", admin.GetDocumentTypes(new DocumentType { DocumentTypeID = id }).lstDocumentTypes.Single().StatusName);
                Assert.Contains(admin.GetDocumentTypes(new DocumentType()).lstDocumentTypes, t => t.DocumentTypeID == otherId);

                // This delete removes the row: the next read returns DocumentTypeID 0, unlike the
                // IMasterAccess delete.
                Assert.Equal(1, admin.DeleteDocumentType(id));
                Assert.Equal(0, admin.GetDocumentTypeByID(id).DocumentTypeID);
                Assert.Equal(otherId, admin.GetDocumentTypeByID(otherId).DocumentTypeID);

                // In a transaction the connection stays open, so each read must close its reader.
                factory.BeginTransaction();
                // The interface is taken again after the transaction begins.
                admin = factory.GetAdminInterface();
                Assert.Contains(admin.GetDocumentTypeList(new DocumentType { CurrentPageIndex = 1, PageSize = All }), t => t.DocumentTypeID == otherId);
                Assert.Equal(otherId, admin.GetDocumentTypeByID(otherId).DocumentTypeID);
                Assert.Equal(1, admin.DeleteDocumentType(otherId));
                // Rolling back undoes the delete of other.
                factory.RollbackTransaction();
            }
        }

        /// <summary>
        /// Metadata with dropdown values reads back with its dropdown, pages its values, filters
        /// lists by id and status, and is re-saved with a new value set.
        /// </summary>
        [Fact]
        public void MetadataAndDropdownValuesAreSavedListedAndGot()
        {
            using (var factory = db.Factory())
            {
                var m = factory.GetMasterInterface();
                string name = Name("meta");
                // The inactive metadata has no values.
                int id = SaveMetadata(m, name, 1, "red", "blue"), inactive = SaveMetadata(m, Name("meta"), 0);

                var metadata = m.GetDocumentTypeMetadata(id);
                Assert.Equal((name, "1", 1), (metadata.MetadataName, metadata.MetadataType, metadata.Status));
                Assert.True(metadata.DropDownID > 0);
                Assert.Equal(new[] { "red text", "blue text" }, metadata.ListDropDownValue.Select(v => v.Text));
                // Metadata saved without values reads with DropDownID 0.
                Assert.Equal(0, m.GetDocumentTypeMetadata(inactive).DropDownID);

                var values = m.GetDropDownValues(new DropDownMaster { DropDownID = metadata.DropDownID, CurrentPageIndex = 1, PageSize = 10 });
                Assert.Equal((name, 2), (values.DropDownName, values.TotalCount));
                // Values keep saved order, numbered 1 and 2.
                Assert.Equal(new[] { ("red text", "red about", 1), ("blue text", "blue about", 2) }, values.Values.Select(v => (v.Text, v.Description, v.SRNo)));

                // An id list returns those metadata in the order given, including the inactive
                // one.
                Assert.Equal(new[] { inactive, id }, m.GetMetaDataList(inactive + "," + id).Select(x => x.MetadataID));
                Assert.Contains(m.GetMetaDataList(), x => x.MetadataID == id);
                Assert.DoesNotContain(m.GetMetaDataList(), x => x.MetadataID == inactive);
                // false includes inactive metadata.
                Assert.Contains(m.GetMetaDataList(null, false), x => x.MetadataID == inactive);

                // Saved again, the values sent are the whole set: red goes, blue is kept with its ID,
                // green comes; the count is the rows written (metadata, red, blue, green).
                var blue = metadata.ListDropDownValue[1];
                // blue keeps Value "blue", so it is matched to its old row.
                metadata.ListDropDownValue = new List<DropdownValueDomainEntity> { new DropdownValueDomainEntity { Value = "blue", Text = "Blue", Description = "b" }, new DropdownValueDomainEntity { Value = "green", Text = "Green" } };
                // The metadata, red removed, blue updated, green added: 4.
                Assert.Equal(4, m.SaveDocumentTypeMetadata(metadata));
                var again = m.GetDocumentTypeMetadata(id).ListDropDownValue;
                Assert.Equal(new[] { "Blue", "Green" }, again.Select(v => v.Text));
                // Blue kept its id.
                Assert.Equal(blue.DropDownValueID, again[0].DropDownValueID);
            }
        }

        /// <summary>
        /// Departments save with document types, read them back, filter by id list, edit,
        /// soft-delete, and are created and deleted through the department interface.
        /// </summary>
        [Fact]
        public void DepartmentsAreSavedWithDocumentTypesListedEditedAndDeleted()
        {
            using (var factory = db.Factory())
            {
                var m = factory.GetMasterInterface();
                int t1 = SaveDocumentType(m, Name("doctype")), t2 = SaveDocumentType(m, Name("doctype")), t3 = SaveDocumentType(m, Name("doctype"));
                string name = Name("dep");
                int id = SaveDepartment(m, name, t1, t2), other = SaveDepartment(m, Name("dep"));

                var got = m.GetDepartmentByID(id);
                Assert.Equal((name, "about " + name, 1, 4), (got.DepartmentName, got.Description, got.Status, got.CreatedBy));
                // Sorted before comparing; t1 and t2 are the linked types.
                Assert.Equal(new[] { t1, t2 }, m.GetDocTypesInDepartment(id).Select(t => t.DocumentTypeID).OrderBy(x => x));
                var notIn = m.GetDocTypesInDepartment(id, true).Select(t => t.DocumentTypeID).ToList();
                Assert.Contains(t3, notIn);
                Assert.DoesNotContain(t1, notIn);
                // Id 0 with a comma list returns those departments in list order.
                Assert.Equal(new[] { id, other }, m.GetDepartment(0, id + "," + other).Select(d => d.DepartmentID));
                Assert.Equal(name, m.GetDepartment(id).Single().DepartmentName);

                // The edit sends no description, yet the old one is kept.
                Assert.Equal(1, m.EditDepartment(new DepartmentDetails { DepartmentID = id, DepartmentName = name + "x", Status = 1, UpdatedBy = 11 }));
                got = m.GetDepartmentByID(id);
                Assert.Equal((name + "x", "about " + name, 11), (got.DepartmentName, got.Description, got.UpdatedBy));
                // This delete sets Status 0 and keeps the row.
                Assert.Equal(1, m.DeleteDepartment(new DepartmentDetails { DepartmentID = id, Status = 0 }));
                Assert.Equal(0, m.GetDepartmentByID(id).Status);

                var access = factory.GetDeparmentInterface();
                string created = Name("dep");
                // CreateDepartment is public on the class the factory returns but not on IDepartmentAccess.
                var create = access.GetType().GetMethod("CreateDepartment");
                // Invoke returns the new department's id boxed as int.
                int newId = (int)create.Invoke(access, new object[] { new DepartmentDetails { BusinessUnitID = 3, DepartmentName = created, Description = "made", Status = 1, CreatedBy = 12 } });
                got = m.GetDepartmentByID(newId);
                Assert.Equal((created, "made", 12), (got.DepartmentName, got.Description, got.CreatedBy));
                // The department interface's delete removes the row, so the id then reads as 0.
                Assert.Equal(1, access.DeleteDepartment(newId));
                Assert.Equal(0, m.GetDepartmentByID(newId).DepartmentID);
                // A second delete finds nothing and returns 0.
                Assert.Equal(0, access.DeleteDepartment(newId));
            }
        }

        /// <summary>
        /// New and edited saves return 1; each save with an id no row has returns 0.
        /// </summary>
        [Fact]
        public void SavesReturnOneForNewAndEditAndZeroForAnUnknownId()
        {
            using (var factory = db.Factory())
            {
                var m = factory.GetMasterInterface();
                int unknown = int.MaxValue;
                string name = Name("lang");
                Assert.Equal(1, m.SaveLanguage(new LanguageDetail { LanguageName = name, Status = 1 }));
                int id = m.GetLanguageList(new LstLanguageItems { CurrentPageIndex = 1, PageSize = All }).LstLanguageItem.Single(l => l.LanguageName == name).LanguageID;
                // Edit by id; the description is not sent.
                Assert.Equal(1, m.SaveLanguage(new LanguageDetail { LanguageID = id, LanguageName = name + "x", Status = 0, CreatedBy = 3 }));
                var edited = m.GetLanguage(new LanguageDetail { LanguageID = id });
                // The unsent description reads back as an empty string.
                Assert.Equal((name + "x", "", 0), (edited.LanguageName, edited.LanguageDescription, edited.Status));

                Assert.Equal(0, m.SaveLanguage(new LanguageDetail { LanguageID = unknown, LanguageName = "x" }));
                Assert.Equal(0, m.SaveSupplier(new Supplier { SupplierID = unknown, SupplierName = "x" }));
                Assert.Equal(0, m.SaveCountry(new CountryDetails { CountryID = unknown, CountryName = "x", ListDetartments = new List<DepartmentDetails>() }));
                // GetCountry returns null for an unknown id.
                Assert.Null(m.GetCountry(new CountryDetails { CountryID = unknown }));
                Assert.Equal(0, m.SaveDocumentType(new DocumentType { DocumentTypeID = unknown, DocumentTypeName = "x" }));
                Assert.Equal(0, m.EditDocumentType(new DocumentType { DocumentTypeID = unknown, DocumentTypeName = "x" }));
                Assert.Equal(0, m.SaveDocumentTypeMetadata(new Metadata { MetadataID = unknown, MetadataName = "x" }));
                Assert.Equal(0, m.SaveDepartment(new DepartmentDetails { DepartmentID = unknown, DepartmentName = "x", SelectedDocTypes = new int[0] }));
                Assert.Equal(0, m.EditDepartment(new DepartmentDetails { DepartmentID = unknown, DepartmentName = "x" }));
            }
        }

        /// <summary>
        /// Deletes through both interfaces return 0 for an id no row has.
        /// </summary>
        [Fact]
        public void DeletesOfAnUnknownIdReturnZero()
        {
            using (var factory = db.Factory())
            {
                int unknown = int.MaxValue;
                var m = factory.GetMasterInterface();
                Assert.Equal(0, m.DeleteDocumentType(new DocumentType { DocumentTypeID = unknown }));
                Assert.Equal(0, factory.GetAdminInterface().DeleteDocumentType(unknown));
                Assert.Equal(0, m.DeleteDepartment(new DepartmentDetails { DepartmentID = unknown }));
                Assert.Equal(0, factory.GetDeparmentInterface().DeleteDepartment(unknown));
            }
        }

        /// <summary>
        /// Paged metadata lists give one page of rows numbered across pages, sorted by name, with
        /// the full total on each page.
        /// </summary>
        [Fact]
        public void PagedListsGiveOnePageNumberedInOrderWithTheTotal()
        {
            using (var factory = db.Factory())
            {
                var m = factory.GetMasterInterface();
                // Four new rows ensure at least two full pages of size 2.
                for (int i = 0; i < 4; i++) SaveMetadata(m, Name("meta"));
                int total = MetadataList(m, 1, All).TotalCount;
                var page1 = MetadataList(m, 1, 2);
                var page2 = MetadataList(m, 2, 2);

                Assert.True(total >= 4);
                // Both pages report the same full total.
                Assert.Equal((total, total), (page1.TotalCount, page2.TotalCount));
                // Numbering continues across pages: 3 and 4 on page 2.
                Assert.Equal(new[] { 1, 2, 3, 4 }, page1.ListMetadata.Concat(page2.ListMetadata).Select(x => x.SRNo));
                var names = page1.ListMetadata.Concat(page2.ListMetadata).Select(x => x.MetadataName).ToList();
                // The ascending sort is case-insensitive.
                Assert.Equal(names.OrderBy(x => x, StringComparer.OrdinalIgnoreCase), names);

                var desc = m.GetMetadataList(new LstMetaData { CurrentPageIndex = 1, PageSize = 2, SortBy = "MetadataName", SortOrder = "DESC" });
                // The first row descending sorts no lower than the fourth ascending.
                Assert.True(string.Compare(desc.ListMetadata[0].MetadataName, names[3], StringComparison.OrdinalIgnoreCase) >= 0);
                // A page past the end returns no rows; TotalCount stays at the -1 sent, since no
                // row sets it.
                var beyond = m.GetMetadataList(new LstMetaData { CurrentPageIndex = total + 1, PageSize = 2, TotalCount = -1 });
                Assert.Empty(beyond.ListMetadata);
                Assert.Equal(-1, beyond.TotalCount);
            }
        }
    }
}
