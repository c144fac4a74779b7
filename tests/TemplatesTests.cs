/*
 * Integration tests for the template data access: right templates, document-type templates and
 * department templates. The tests save templates, list them with search, paging and sorting, read
 * them back, switch them between active and inactive, and copy them onto document types and
 * departments through the master interface. Each test builds names with Unique, so SearchBy
 * matches only that test's rows. Saves and assignments return row counts, which the tests check
 * exactly, along with 0 for unknown ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.DepartmentTemplate;
using Entities.ViewModelEntities.Admin.DocTypeTemplate;
using Entities.ViewModelEntities.Admin.RightTemplate;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in this xUnit collection run serially with each other and share the Database fixture
    /// passed to the constructor.
    /// </summary>
    [Collection("Database")]
    public class TemplatesTests
    {
        private readonly Database db;

        public TemplatesTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// "tpl" followed by a new 32-hex-character GUID. A test searching by its name also matches
        /// that name with suffixes such as "a" or "b".
        /// </summary>
        private static string Unique() => "tpl" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// Builds a template with two rights. The first right sets all five master ids (11 to 15)
        /// and is read-only. The second right sets only business unit 21 and allows read and write.
        /// An id of 0 means a new template, and a real id means the existing one is replaced.
        /// </summary>
        private static RightTemplate NewRightTemplate(string name, int id = 0) => new RightTemplate
        {
            RightTemplateId = id, TemplateName = name, Description = "rights of " + name, Status = 1, CreatedBy = 7,
            TemplateRights = new List<RightsInRightTemplate>
            {
                new RightsInRightTemplate { RightId = 3, BusinessUnitID = 11, CountryID = 12, DepartmentID = 13, DocumentTypeID = 14, FolderID = 15, IsRead = true, IsWrite = false },
                new RightsInRightTemplate { RightId = 4, BusinessUnitID = 21, IsRead = true, IsWrite = true }
            }
        };

        /// <summary>
        /// Defaults give page 1, 10 rows, sorting by TemplateName, and order "0", which is
        /// ascending. The tests use "1" for descending.
        /// </summary>
        private static ListRightTemplate RightList(string search, int page = 1, int size = 10, string sortBy = "TemplateName", string order = "0") =>
            new ListRightTemplate { SearchBy = search, CurrentPageIndex = page, PageSize = size, SortBy = sortBy, SortOrder = order };

        [Fact]
        public void RightTemplatesAreSavedWithTheirRightsListedAndRead()
        {
            using (var factory = db.Factory())
            {
                var templates = factory.GetTemplateInterface();
                string name = Unique();

                // Saving returns 3, which covers the template and its two rights.
                Assert.Equal(3, templates.SaveRightTemplate(NewRightTemplate(name + "a")));
                Assert.Equal(3, templates.SaveRightTemplate(NewRightTemplate(name + "b")));
                var list = templates.GetRightTemplateList(RightList(name));
                // Reads the second listed template (name+"b") by the id the list reports.
                var template = templates.GetRightTemplate(new RightTemplate { RightTemplateId = list.RightTemplates[1].RightTemplateId });
                var rights = templates.GetRigthsInRightTemplate(template.RightTemplateId);

                Assert.Equal(2, list.TotalCount);
                Assert.Equal(new[] { name + "a", name + "b" }, list.RightTemplates.Select(t => t.TemplateName));
                // SRNo is the position in the result: 1 and 2 on the first page.
                Assert.Equal(new[] { 1, 2 }, list.RightTemplates.Select(t => t.SRNo));
                // On insert, UpdatedBy is filled with the CreatedBy value 7.
                Assert.All(list.RightTemplates, t => Assert.True(t.CreatedBy == 7 && t.UpdatedBy == 7 && t.Status == 1));
                Assert.Equal(name + "b", template.TemplateName);
                Assert.Equal("rights of " + name + "b", template.Description);
                Assert.Equal(2, rights.Count);
                Assert.All(rights, r => Assert.Equal(template.RightTemplateId, r.RightTemplateId));
                Assert.Equal(new[] { 3, 4 }, rights.Select(r => r.RightId));
                Assert.Equal(new[] { 11, 12, 13, 14, 15 }, new[] { rights[0].BusinessUnitID, rights[0].CountryID, rights[0].DepartmentID, rights[0].DocumentTypeID, rights[0].FolderID });
                Assert.True(rights[0].IsRead && !rights[0].IsWrite);
                // Master ids that were not set are read back as 0.
                Assert.Equal(new[] { 21, 0, 0, 0, 0 }, new[] { rights[1].BusinessUnitID, rights[1].CountryID, rights[1].DepartmentID, rights[1].DocumentTypeID, rights[1].FolderID });
                Assert.True(rights[1].IsRead && rights[1].IsWrite);
            }
        }

        [Fact]
        public void SavingAnExistingRightTemplateReplacesItAndAnUnknownIdSavesNothing()
        {
            using (var factory = db.Factory())
            {
                var templates = factory.GetTemplateInterface();
                string name = Unique();
                templates.SaveRightTemplate(NewRightTemplate(name));
                int id = templates.GetRightTemplateList(RightList(name)).RightTemplates.Single().RightTemplateId;
                // Edits the existing template: new name, null description, inactive, only the
                // second right kept, and that right's RightId set to 0.
                var edit = NewRightTemplate(name + "x", id);
                edit.Description = null;
                edit.Status = 0;
                edit.TemplateRights.RemoveAt(0);
                edit.TemplateRights[0].RightId = 0;

                // Replacing the template with one right reports 4 rows.
                Assert.Equal(4, templates.SaveRightTemplate(edit));
                // An id that does not exist saves nothing and returns 0.
                Assert.Equal(0, templates.SaveRightTemplate(NewRightTemplate(name + "y", int.MaxValue)));
                var template = templates.GetRightTemplate(new RightTemplate { RightTemplateId = id });
                Assert.Equal(name + "x", template.TemplateName);
                // A null description is stored and read back as an empty string.
                Assert.Equal("", template.Description);
                Assert.Equal(0, template.Status);
                // Only the kept right remains, with BU 21 and RightId 0, so the old rights were
                // replaced rather than added to.
                Assert.Equal(new[] { 21, 0 }, templates.GetRigthsInRightTemplate(id).Select(r => new[] { r.BusinessUnitID, r.RightId }).Single());
                Assert.Empty(templates.GetRigthsInRightTemplate(int.MaxValue));
                // An unknown id returns a template object whose name is null, and its rights list
                // is empty.
                Assert.Null(templates.GetRightTemplate(new RightTemplate { RightTemplateId = int.MaxValue }).TemplateName);
                Assert.Equal(1, templates.GetRightTemplateList(RightList(name)).TotalCount);
                // The edited template is now inactive, so the active-only listing leaves it out.
                Assert.Empty(templates.GetRightTemplateList(RightList(name), isActive: true).RightTemplates);
            }
        }

        [Fact]
        public void RightTemplateListsArePagedAndSorted()
        {
            using (var factory = db.Factory())
            {
                var templates = factory.GetTemplateInterface();
                string name = Unique();
                // Saved in the order b, c, a, so the name order differs from insertion order.
                foreach (var suffix in new[] { "b", "c", "a" })
                    templates.SaveRightTemplate(NewRightTemplate(name + suffix));

                // Page 2 of size 2 holds the third name, c. Its SRNo continues at 3 across pages.
                var second = templates.GetRightTemplateList(RightList(name, page: 2, size: 2));
                var descending = templates.GetRightTemplateList(RightList(name, size: 2, order: "1"));
                // The search matches nothing, and TotalCount keeps the -5 passed in, so the count
                // is not overwritten when no rows are found.
                var none = templates.GetRightTemplateList(new ListRightTemplate { SearchBy = Unique(), CurrentPageIndex = 1, PageSize = 10, TotalCount = -5 });

                Assert.Equal(3, second.TotalCount);
                Assert.Equal(name + "c", second.RightTemplates.Single().TemplateName);
                Assert.Equal(3, second.RightTemplates.Single().SRNo);
                Assert.Equal(new[] { name + "c", name + "b" }, descending.RightTemplates.Select(t => t.TemplateName));
                Assert.Empty(none.RightTemplates);
                Assert.Equal(-5, none.TotalCount);
            }
        }

        [Fact]
        public void DocTypeTemplatesAreSavedListedReadSwitchedAndAssigned()
        {
            using (var factory = db.Factory())
            {
                var templates = factory.GetTemplateInterface();
                var masters = factory.GetMasterInterface();
                string name = Unique();
                // One Text metadata and one Date metadata. Their ids are expected back in the
                // template.
                int text = db.SaveMetadata(name + "m1", "Text"), date = db.SaveMetadata(name + "m2", "Date");
                // Three folders: Root, then two children of Root, one of them blank. The metadata
                // list repeats the Text id with a catalog flag.
                var template = new DocTypeTemplate
                {
                    TemplateName = name, Description = "doc template", Status = 1, CreatedBy = 7,
                    Folders = new List<Folder>
                    {
                        new Folder { UniqueFolderID = 1, UniqueParentFolderID = 0, FolderName = "Root" },
                        new Folder { UniqueFolderID = 2, UniqueParentFolderID = 1, FolderName = "Child" },
                        new Folder { UniqueFolderID = 3, UniqueParentFolderID = 1, FolderName = " " }
                    },
                    MetadataInfo = new List<Metadata>
                    {
                        new Metadata { MetadataID = text, IsMondatory = true },
                        new Metadata { MetadataID = date, IsMondatory = false },
                        new Metadata { MetadataID = text, IsCatalog = 1 }
                    }
                };

                // The save reports 6 rows.
                Assert.Equal(6, templates.SaveDocTypeTemplate(template));
                // A second template with no description, folders or metadata. It is saved only to
                // test the list and the active filter.
                templates.SaveDocTypeTemplate(new DocTypeTemplate { TemplateName = name + "z", Status = 1, CreatedBy = 7 });
                var list = templates.GetDocTypeTemplateList(new ListDocTypeTemplate { SearchBy = name, CurrentPageIndex = 1, PageSize = 10, SortBy = "TemplateName" });
                int id = list.DocTypeTemplates[0].DocTypeTemplateID;
                var read = templates.GetDocTypeTemplate(new DocTypeTemplate { DocTypeTemplateID = id });
                var metadata = templates.GetMetaDataInDocTypeTemplate(id);
                var folders = templates.GetFoldersInDocTypeTemplate(id);

                Assert.Equal(2, list.TotalCount);
                Assert.Equal(new[] { name, name + "z" }, list.DocTypeTemplates.Select(t => t.TemplateName));
                // The missing description is listed as an empty string.
                Assert.Equal("", list.DocTypeTemplates[1].Description);
                Assert.Equal("doc template", read.Description);
                Assert.Equal(1, read.Status);
                // Only two metadata rows come back, each with its type and mandatory flag.
                Assert.Equal(new[] { (text, "Text", true), (date, "Date", false) }, metadata.Select(m => (m.MetadataID, m.MetadataType, m.IsMondatory)));
                // The blank folder name is not kept, leaving Root and Child with their ids.
                Assert.Equal(new[] { (1, 0, "Root"), (2, 1, "Child") }, folders.Select(f => (f.UniqueFolderID, f.UniqueParentFolderID, f.FolderName)));

                Assert.Contains(masters.GetAllActiveDocTypeTemplates(), t => t.DocTypeTemplateID == id && t.TemplateName == name);
                // Deactivating reports 1 row and removes the template from the active templates
                // offered to masters.
                Assert.Equal(1, templates.ActiveInactiveDocTypeTemplate(new DocTypeTemplate { DocTypeTemplateID = id, Status = 0, CreatedBy = 8 }));
                Assert.DoesNotContain(masters.GetAllActiveDocTypeTemplates(), t => t.DocTypeTemplateID == id);
                Assert.Equal(0, templates.GetDocTypeTemplate(new DocTypeTemplate { DocTypeTemplateID = id }).Status);
                // With isActive, only the other template (name+"z") is listed.
                var active = templates.GetDocTypeTemplateList(new ListDocTypeTemplate { SearchBy = name, CurrentPageIndex = 1, PageSize = 10 }, isActive: true);
                Assert.Equal(new[] { name + "z" }, active.DocTypeTemplates.Select(t => t.TemplateName));
                Assert.Equal(1, templates.ActiveInactiveDocTypeTemplate(new DocTypeTemplate { DocTypeTemplateID = id, Status = 1, CreatedBy = 8 }));
                Assert.Contains(masters.GetAllActiveDocTypeTemplates(), t => t.DocTypeTemplateID == id);
                // An unknown template id updates nothing.
                Assert.Equal(0, templates.ActiveInactiveDocTypeTemplate(new DocTypeTemplate { DocTypeTemplateID = int.MaxValue, Status = 1 }));

                int docType = db.SaveDocumentType(name + "type");
                // The document type, its 3 metadata rows and its 2 folders (the blank one is not saved).
                Assert.Equal(6, masters.AssignDocTypeTemplate(new DocumentType { DocumentTypeID = docType, DocTypeTemplateID = id, DocumentTypeName = name + "type", Status = 1, CreatedBy = 7 }));
                // The template's folders are copied with new ids. Child's ParentFolderID and
                // UniqueParentFolderID point to the copy of Root.
                var copied = masters.GetFoldersInDocType(docType);
                Assert.Equal(new[] { ("Root", 0), ("Child", copied[0].FolderID) }, copied.Select(f => (f.FolderName, f.ParentFolderID)));
                Assert.Equal(copied[0].UniqueFolderID, copied[1].UniqueParentFolderID);
                Assert.Equal(new[] { (text, true), (date, false) }, masters.GetMetadataInDocType(docType).Select(m => (m.MetadataID, m.IsMondatory)));
                // With no DocumentTypeID, assigning creates a new document type from the template,
                // again reporting 6.
                Assert.Equal(6, masters.AssignDocTypeTemplate(new DocumentType { DocTypeTemplateID = id, DocumentTypeName = name + "new", Status = 1, CreatedBy = 7 }));
                // An unknown template returns 0, with or without a document type id.
                Assert.Equal(0, masters.AssignDocTypeTemplate(new DocumentType { DocTypeTemplateID = int.MaxValue, DocumentTypeName = name + "new", Status = 1 }));
                Assert.Equal(0, masters.AssignDocTypeTemplate(new DocumentType { DocumentTypeID = docType, DocTypeTemplateID = int.MaxValue, DocumentTypeName = name + "type", Status = 1 }));
                // An unknown document type id also returns 0.
                Assert.Equal(0, masters.AssignDocTypeTemplate(new DocumentType { DocumentTypeID = int.MaxValue, DocTypeTemplateID = id, DocumentTypeName = name + "type", Status = 1 }));
                // Assigning the template leaves the template's own folders unchanged.
                Assert.Equal(2, templates.GetFoldersInDocTypeTemplate(id).Count);
            }
        }

        [Fact]
        public void DepartmentTemplatesAreSavedListedReadSwitchedAndAssigned()
        {
            using (var factory = db.Factory())
            {
                var templates = factory.GetTemplateInterface();
                var masters = factory.GetMasterInterface();
                string name = Unique();
                // Three document types. The third stays outside the template so it can be found by
                // the NotIn lookup.
                int first = db.SaveDocumentType(name + "1"), second = db.SaveDocumentType(name + "2"), other = db.SaveDocumentType(name + "3");

                // The id list contains empty entries and a leading space, yet only the two real
                // ids are stored. The save reports 3.
                Assert.Equal(3, templates.SaveDepartmentTemplate(new DepartmentTemplate { TemplateName = name, Description = "dept", Status = 1, CreatedBy = 7, DocTypeIDs = $"{first},, {second}," }));
                // An inactive template with no document types. It is used to check the sort order
                // and the active filter.
                templates.SaveDepartmentTemplate(new DepartmentTemplate { TemplateName = name + "z", Status = 0, CreatedBy = 7, DocTypeIDs = "" });
                // Descending name order puts name+"z" first, so index 1 is the main template.
                var list = templates.GetDeptTemplateList(new ListDepartmentTemplate { SearchBy = name, CurrentPageIndex = 1, PageSize = 10, SortBy = "TemplateName", SortOrder = "1" });
                int id = list.Templates[1].DepartmentTemplateID;
                var read = templates.GetDeptTemplate(new DepartmentTemplate { DepartmentTemplateID = id });
                var inTemplate = templates.GetDocTypesInDeptTemplate(id);
                // NotIn lists document types that are not in the template.
                var notIn = templates.GetDocTypesInDeptTemplate(id, NotIn: true);

                Assert.Equal(2, list.TotalCount);
                Assert.Equal(new[] { name + "z", name }, list.Templates.Select(t => t.TemplateName));
                Assert.Equal(0, list.Templates[0].Status);
                Assert.Equal((name, "dept", 1), (read.TemplateName, read.Description, read.Status));
                Assert.Equal(new[] { (first, name + "1"), (second, name + "2") }, inTemplate.Select(d => (d.DocumentTypeID, d.DocumentTypeName)));
                Assert.Contains(notIn, d => d.DocumentTypeID == other);
                Assert.DoesNotContain(notIn, d => d.DocumentTypeID == first || d.DocumentTypeID == second);

                Assert.Contains(masters.GetAllActiveDepartmentTemplates(), t => t.DepartmentTemplateID == id && t.Description == "dept");
                // An inactive template is not offered to masters.
                Assert.DoesNotContain(masters.GetAllActiveDepartmentTemplates(), t => t.TemplateName == name + "z");
                Assert.Equal(1, templates.ActiveInactiveDepartmentTemplate(new DepartmentTemplate { DepartmentTemplateID = id, Status = 0, CreatedBy = 8 }));
                Assert.DoesNotContain(masters.GetAllActiveDepartmentTemplates(), t => t.DepartmentTemplateID == id);
                Assert.Equal(1, templates.ActiveInactiveDepartmentTemplate(new DepartmentTemplate { DepartmentTemplateID = id, Status = 1, CreatedBy = 8 }));
                Assert.Equal(1, templates.GetDeptTemplate(new DepartmentTemplate { DepartmentTemplateID = id }).Status);

                // Resaving with an existing id replaces the document-type list with second and
                // other, and reports 5.
                Assert.Equal(5, templates.SaveDepartmentTemplate(new DepartmentTemplate { DepartmentTemplateID = id, TemplateName = name, Status = 1, CreatedBy = 7, DocTypeIDs = $"{second},{other}" }));
                Assert.Equal(new[] { second, other }, templates.GetDocTypesInDeptTemplate(id).Select(d => d.DocumentTypeID));

                int department = db.SaveDepartment(name);
                var assign = new DepartmentDetails { DepartmentID = department, SelectedTemplate = id, DepartmentName = name, Status = 1, CreatedBy = 7 };
                // Assigning copies the template's document types into the department and reports
                // 3.
                Assert.Equal(3, masters.AssignDepartmentTemplate(assign));
                Assert.Equal(new[] { second, other }, masters.GetDocTypesInDepartment(department).Select(d => d.DocumentTypeID));
                // Assigning the same template to the same department again reports 1.
                Assert.Equal(1, masters.AssignDepartmentTemplate(assign));
                // With no DepartmentID, a new department is created from the template and reports
                // 3.
                Assert.Equal(3, masters.AssignDepartmentTemplate(new DepartmentDetails { SelectedTemplate = id, DepartmentName = name + "new", Status = 1, CreatedBy = 7 }));
                // An unknown template returns 0.
                Assert.Equal(0, masters.AssignDepartmentTemplate(new DepartmentDetails { DepartmentID = department, SelectedTemplate = int.MaxValue, DepartmentName = name, Status = 1 }));
            }
        }
    }
}
