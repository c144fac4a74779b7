/*
 * Tests the master-data access layer against the shared database fixture. It covers business units
 * and their countries, the hierarchy below a unit, approvers, user groups with their rights,
 * online image sizes, catalog metadata with dropdown values, catalog groups, and the checks for
 * taken names and sequences. Each test creates its own rows under GUID-suffixed names so they
 * cannot clash with rows already in the database, then reads them back through list, get and
 * search calls. Most calls run through Master, one job per call; a few tests open a factory
 * themselves to reach other interfaces or inspect its connection. Saves are checked by the count
 * they return, which the tests treat as the rows written, and an unknown id is expected to return
 * zero.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DAL.Interfaces.Admin.Masters;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.MetaData;
using Entities.ViewModelEntities.Admin.UserGroup;
using Entities.ViewModelEntities.BusinessUnit;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Database instance reaches the constructor through the "Database" collection, and xUnit
    /// runs the classes of one collection one after another, so the "newest first" assertions below
    /// are not disturbed by inserts from parallel tests.
    /// </summary>
    [Collection("Database")]
    public class MastersPart2Tests
    {
        /// <summary>
        /// Shared fixture; besides running jobs it offers direct helpers (SaveCountry,
        /// SaveBusinessUnit, SaveDocumentType, AddUser, Id) that return the ids of the rows they
        /// create.
        /// </summary>
        private readonly Database db;

        public MastersPart2Tests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// Format "N" gives 32 hex digits without hyphens, so every name is new; Unique("") yields
        /// just the hex, which tests use as a tag that a search on it matches.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N");

        /// <summary>Calls one job on a factory of its own.</summary>
        private T Master<T>(Func<IMasterAccess, T> job) => db.Master(job);

        /// <summary>
        /// Id 0 asks for a new unit and any other id edits that unit; the return is the save's row
        /// count, and the description is "about " + name so tests can check it was stored.
        /// </summary>
        private int SaveBusinessUnit(int id, string name, params int[] countries) =>
            Master(m => m.SaveBusinessUnit(new BusinessUnit
            {
                BusinessUnitID = id, BUName = name, Description = "about " + name, Status = 1, CreatedBy = 1,
                SelectedCountries = countries
            }));

        /// <summary>The newest business units first, as the admin list pages them.</summary>
        private List<BusinessUnitItem> NewestBusinessUnits() =>
            Master(m => m.GetBusinessUnitList(new LstBusinessUnitItems
            {
                CurrentPageIndex = 1, PageSize = 10, SortBy = "BusinessUnitID", SortOrder = "DESC"
            })).LstBusinessUnitItem;

        /// <summary>
        /// Saves two units, one with two countries and one with one, then checks the paged list, a
        /// single read, the countries in and not in a unit, and the active list.
        /// </summary>
        [Fact]
        public void BusinessUnitsAreSavedWithTheirCountriesListedAndRead()
        {
            // b is saved after a, so the newest-first list is expected to start with b, then a.
            string a = Unique("bu"), b = Unique("bu");
            int c1 = db.SaveCountry(Unique("c")), c2 = db.SaveCountry(Unique("c")), c3 = db.SaveCountry(Unique("c"));

            // The count is every row written: the unit and its countries.
            Assert.Equal(3, SaveBusinessUnit(0, a, c1, c2));
            // One unit plus one country link gives 2, as 1 + 2 gave 3 just above.
            Assert.Equal(2, SaveBusinessUnit(0, b, c3));
            var list = NewestBusinessUnits();
            // ids[0] belongs to b and ids[1] to a, matching the name order asserted next.
            var ids = list.Take(2).Select(x => x.BusinessUnitID).ToArray();

            Assert.Equal(new[] { b, a }, list.Take(2).Select(x => x.BUName));
            // SRNo numbers the rows of a page from 1.
            Assert.Equal(new[] { 1, 2 }, list.Take(2).Select(x => x.SRNo));
            // Only a lower bound, because the table may already hold units from other tests.
            Assert.True(list[0].TotalCount >= 2);
            Assert.Equal("about " + a, list[1].BusinessDescription);
            var unit = Master(m => m.GetBusinessUnit(ids[1]));
            Assert.Equal((ids[1], a, "about " + a, 1), (unit.BusinessUnitID, unit.BUName, unit.Description, unit.Status));
            // Sorted before comparing because the test does not rely on the order the countries
            // come back in.
            Assert.Equal(new[] { c1, c2 }, Master(m => m.GetCountriesInBusinessUnit(ids[1])).Select(c => c.CountryID).OrderBy(x => x));
            // The second argument true asks for the countries not in the unit, so c3 (in b only)
            // appears and c1 does not.
            var others = Master(m => m.GetCountriesInBusinessUnit(ids[1], true)).Select(c => c.CountryID).ToList();
            Assert.Contains(c3, others);
            Assert.DoesNotContain(c1, others);
            Assert.Contains(Master(m => m.GetBusinessUnits()), x => x.BusinessUnitID == ids[0] && x.BUName == b);
        }

        /// <summary>
        /// Checks that saving a known unit replaces its country links and that saving or reading an
        /// id no row has gives nothing back.
        /// </summary>
        [Fact]
        public void EditingABusinessUnitReplacesItsCountriesAndAnUnknownIdSavesNothing()
        {
            string name = Unique("bu");
            int c1 = db.SaveCountry(Unique("c")), c2 = db.SaveCountry(Unique("c"));
            // The fixture helper returns the new unit's id, with c1 as its only country.
            int id = db.SaveBusinessUnit(name, c1);

            // 3 is the unit updated, the old c1 link removed and the c2 link added: 1 + 1 + 1.
            Assert.Equal(3, SaveBusinessUnit(id, name + "x", c2));
            // int.MaxValue serves as an id no unit has; the save writes nothing and returns 0.
            Assert.Equal(0, SaveBusinessUnit(int.MaxValue, name));

            Assert.Equal(name + "x", Master(m => m.GetBusinessUnit(id)).BUName);
            Assert.Equal(new[] { c2 }, Master(m => m.GetCountriesInBusinessUnit(id)).Select(c => c.CountryID));
            // For an unknown id GetBusinessUnit returns an object with BusinessUnitID 0, not null.
            Assert.Equal(0, Master(m => m.GetBusinessUnit(int.MaxValue)).BusinessUnitID);
        }

        /// <summary>
        /// Uses the business unit interface from a factory rather than IMasterAccess, covering its
        /// search, update, edit read and plain list.
        /// </summary>
        [Fact]
        public void BusinessUnitInterfaceSearchesEditsAndUpdates()
        {
            // a and b both contain tag, so searching by tag finds exactly these two units.
            string tag = Unique(""), a = "alpha" + tag, b = "beta" + tag;
            SaveBusinessUnit(0, a);
            SaveBusinessUnit(0, b);
            using (var factory = db.Factory())
            {
                var units = factory.GetBusinessUnitInterface();
                var found = units.SearchBusinessUnit(tag).LstBusinessUnitItem;
                Assert.Equal(new[] { a, b }, found.Select(x => x.BUName));
                // found[0] is the alpha unit, per the order asserted on the line before.
                int id = found[0].BusinessUnitID;

                // The update returns 1 for the one row it changes and carries head name, contact
                // number and e-mail, which the master save does not set.
                Assert.Equal(1, units.UpdateBusinessUnit(new BusinessUnitItem
                {
                    BusinessUnitID = id, BUName = a + "2", BusinessDescription = "new", BUHeadName = "Grace",
                    ContactNo = "555", EmailID = "g@example.org"
                }));
                // EditBusinessUnitList wraps the single unit in a list, hence Single.
                var edited = units.EditBusinessUnitList(id).LstBusinessUnitItem.Single();
                Assert.Equal((a + "2", "new", "Grace", "555", "g@example.org"),
                    (edited.BUName, edited.BusinessDescription, edited.BUHeadName, edited.ContactNo, edited.EmailID));
                Assert.Contains(units.GetBusinessUnitList().LstBusinessUnitItem, x => x.BusinessUnitID == id && x.BUHeadName == "Grace");
                // A fresh GUID tag matches no unit, so the result list is empty rather than null.
                Assert.Empty(units.SearchBusinessUnit(Unique("none")).LstBusinessUnitItem);
                // An unknown id updates nothing and returns 0.
                Assert.Equal(0, units.UpdateBusinessUnit(new BusinessUnitItem { BusinessUnitID = int.MaxValue, BUName = "x" }));
            }
        }

        /// <summary>
        /// Deactivating a unit hides it from GetBusinessUnits but not from the paged admin list;
        /// activating it brings it back.
        /// </summary>
        [Fact]
        public void ABusinessUnitIsDeactivatedAndActivatedAgain()
        {
            string name = Unique("bu");
            int id = db.SaveBusinessUnit(name);

            // The status change returns 1; its CreatedBy is what the paged list later shows as
            // UpdatedBy.
            Assert.Equal(1, Master(m => m.ActiveInactiveBusinessUnit(new BusinessUnit { BusinessUnitID = id, Status = 0, CreatedBy = 5 })));
            Assert.Equal(0, Master(m => m.GetBusinessUnit(id)).Status);
            // GetBusinessUnits lists active units only, so the unit at Status 0 is absent.
            Assert.DoesNotContain(Master(m => m.GetBusinessUnits()), x => x.BusinessUnitID == id);
            // The paged list still includes the inactive unit and reports 5, the CreatedBy sent
            // with the status change.
            Assert.Equal(5, NewestBusinessUnits().Single(x => x.BusinessUnitID == id).UpdatedBy);

            Assert.Equal(1, Master(m => m.ActiveInactiveBusinessUnit(new BusinessUnit { BusinessUnitID = id, Status = 1, CreatedBy = 5 })));
            Assert.Contains(Master(m => m.GetBusinessUnits()), x => x.BusinessUnitID == id);
        }

        /// <summary>A business unit with one country, department and document type with a folder (FolderID) and
        /// a folder in it (its id in ParentFolderID).</summary>
        private Hierarchy MakeHierarchy()
        {
            // Shared suffix for every level's name so this hierarchy's rows are unique.
            string tag = Unique("");
            // The fixture builds the document type with a folder "top" and a folder "sub" inside
            // it.
            var level = new Hierarchy { DocumentTypeID = db.SaveDocumentType("t" + tag, "top", "sub") };
            // folders[0] is expected to be top and folders[1] sub, whose ParentFolderID is top's
            // FolderID.
            var folders = Master(m => m.GetFoldersInDocType(level.DocumentTypeID));
            (level.FolderID, level.ParentFolderID) = (folders[0].FolderID, folders[1].FolderID);
            // Each level links to the one below it: department to document type, country to
            // department, unit to country.
            level.DepartmentID = db.SaveDepartment("d" + tag, level.DocumentTypeID);
            level.CountryID = db.SaveCountry("c" + tag, level.DepartmentID);
            level.BusinessUnitID = db.SaveBusinessUnit("bu" + tag, level.CountryID);
            return level;
        }

        /// <summary>
        /// Reads the same hierarchy as flat rows per folder level and as a tree of typed nodes, all
        /// on one factory.
        /// </summary>
        [Fact]
        public void HierarchiesAreListedAsRowsAndAsNodes()
        {
            var h = MakeHierarchy();
            // The reader jobs run one after another on one factory and leave its connection closed.
            using var factory = db.Factory();
            var masters = factory.GetMasterInterface();

            // Filtered to this unit because GetHierarchies returns the hierarchies of all units.
            var rows = masters.GetHierarchies().Where(x => x.BusinessUnitID == h.BusinessUnitID).ToList();
            // Three rows: the document type with no folder (FolderID 0 and an empty name), top
            // under nothing, and sub under top.
            Assert.Equal(new[] { (0, 0, ""), (h.FolderID, 0, "top"), (h.ParentFolderID, h.FolderID, "sub") },
                rows.Select(x => (x.FolderID, x.ParentFolderID, x.FolderName)));
            // Every row repeats the same country, department and document type.
            Assert.All(rows, x => Assert.Equal((h.CountryID, h.DepartmentID, h.DocumentTypeID), (x.CountryID, x.DepartmentID, x.DocumentTypeID)));

            // Each node carries Type, ID and ParentID; the asserts below walk the chain from the
            // unit (ParentID 0) down to sub.
            var nodes = masters.GetNewHierarchy();
            Assert.Contains(nodes, n => n.Type == "BusinessUnit" && n.ID == h.BusinessUnitID && n.ParentID == 0);
            Assert.Contains(nodes, n => n.Type == "Country" && n.ID == h.CountryID && n.ParentID == h.BusinessUnitID);
            Assert.Contains(nodes, n => n.Type == "Department" && n.ID == h.DepartmentID && n.ParentID == h.CountryID);
            Assert.Contains(nodes, n => n.Type == "DocumentType" && n.ID == h.DocumentTypeID && n.ParentID == h.DepartmentID);
            Assert.Contains(nodes, n => n.Type == "Folder" && n.ID == h.FolderID && n.ParentID == h.DocumentTypeID);
            Assert.Contains(nodes, n => n.Type == "Folder" && n.ID == h.ParentFolderID && n.ParentID == h.FolderID);
            Assert.Contains(masters.GetBusinessUnits(), x => x.BusinessUnitID == h.BusinessUnitID);
            // Checked after all the reads to show that none of them left the connection open.
            Assert.Equal(ConnectionState.Closed, Database.State(factory));
        }

        /// <summary>
        /// Assigns approvers to two levels at once, reads them back per level, and shows that a
        /// second assignment replaces the first.
        /// </summary>
        [Fact]
        public void ApproversAreAssignedToLevelsAndReadBack()
        {
            var h = MakeHierarchy();
            // A department-level hierarchy: DocumentTypeID and FolderID stay 0.
            var department = new Hierarchy { BusinessUnitID = h.BusinessUnitID, CountryID = h.CountryID, DepartmentID = h.DepartmentID };
            User u1, u2, u3;
            // Three users created on one factory; u3 is not assigned at first.
            using (var factory = db.Factory()) { u1 = db.AddUser(factory); u2 = db.AddUser(factory); u3 = db.AddUser(factory); }
            // Every assignment goes to both levels, the department and the folder hierarchy h.
            int Assign(params int[] users) => Master(m => m.SaveAssignedApprovers(new Approver
            {
                CreatedBy = 1, Hierarchies = new List<Hierarchy> { department, h }, selectedApprovers = users.ToList()
            }));
            // notIn true asks for users not assigned at that level rather than those assigned.
            IEnumerable<int> Users(Hierarchy at, bool notIn = false) => Master(m => m.GetHierarchyUsers(new Approver
            {
                BusinessUnitID = at.BusinessUnitID, CountryID = at.CountryID, DepartmentID = at.DepartmentID,
                DocumentTypeID = at.DocumentTypeID, FolderID = at.FolderID
            }, notIn)).Select(u => u.UserID);

            // Two users at two levels: 2 × 2 = 4 rows.
            Assert.Equal(4, Assign(u1.UserID, u2.UserID));

            Assert.Equal(new[] { u1.UserID, u2.UserID }, Users(department).OrderBy(x => x));
            Assert.Equal(new[] { u1.UserID, u2.UserID }, Users(h).OrderBy(x => x));
            var candidates = Users(h, true).ToList();
            Assert.Contains(u3.UserID, candidates);
            Assert.DoesNotContain(u1.UserID, candidates);
            // With only the unit given, the levels with approvers come back as the department
            // level (0, 0) and h's document type and folder.
            var levels = Master(m => m.GetHierarchyForApprovers(new Approver { BusinessUnitID = h.BusinessUnitID }));
            Assert.Equal(new[] { (0, 0), (h.DocumentTypeID, h.FolderID) }, levels.Select(l => (l.DocumentTypeID, l.FolderID)));
            // Narrowing to h's document type leaves one level, the folder one.
            Assert.Single(Master(m => m.GetHierarchyForApprovers(new Approver
            {
                BusinessUnitID = h.BusinessUnitID, CountryID = h.CountryID, DepartmentID = h.DepartmentID, DocumentTypeID = h.DocumentTypeID
            })));

            // The four earlier rows removed plus u3 at two levels: 4 + 2 = 6.
            Assert.Equal(4 + 2, Assign(u3.UserID));
            // After reassignment only u3 remains at the department level; u1 and u2 are gone.
            Assert.Equal(new[] { u3.UserID }, Users(department));
        }

        /// <summary>
        /// Inserts an application right by SQL and reads back its new id from LAST_INSERT_ID() in
        /// the same batch.
        /// </summary>
        private int AppRight(string name) =>
            db.Id("INSERT INTO AppRights (AppRightsName) VALUES (@p0); SELECT LAST_INSERT_ID();", name);

        /// <summary>
        /// Id 0 creates a group and any other id edits one; every group here has CreatedBy 3 and
        /// UserGroupType 2, which the asserts later check.
        /// </summary>
        private int SaveUserGroup(int id, string name, int status, params RightsInUserGroup[] rights) =>
            Master(m => m.SaveUserGroup(new UserGroup
            {
                UserGroupId = id, Name = name, Description = "about " + name, Status = status, CreatedBy = 3,
                UserGroupType = 2, UserGroupRights = rights.ToList()
            }));

        /// <summary>
        /// Searches groups by text, sorted by Name ascending; isActive true keeps only active
        /// groups.
        /// </summary>
        private List<UserGroupVME> FindUserGroups(string search, bool isActive = false, int page = 1, int size = 10) =>
            Master(m => m.GetUserGroupList(new ListUserGroup
            {
                CurrentPageIndex = page, PageSize = size, SortBy = "Name", SortOrder = "ASC", SearchBy = search
            }, isActive)).UserGroups;

        /// <summary>
        /// Follows a group from save through list, single read and rights read, then grants it
        /// application rights and reads them through the admin and login paths.
        /// </summary>
        [Fact]
        public void AUserGroupIsSavedWithRightsAndItsUsersGetItsApplicationRights()
        {
            string name = Unique("group");
            // One right stops at country level; the other goes down to a folder and adds write.
            var rights = new[]
            {
                new RightsInUserGroup { BusinessUnitID = 4, CountryID = 5, IsRead = true },
                new RightsInUserGroup { BusinessUnitID = 4, CountryID = 6, DepartmentID = 7, DocumentTypeID = 8, FolderID = 9, IsRead = true, IsWrite = true }
            };
            int r1 = AppRight(Unique("right")), r2 = AppRight(Unique("right"));

            // The group plus its two rights: 3 rows.
            Assert.Equal(3, SaveUserGroup(0, name, 1, rights));
            // The GUID name matches one group only, so Single holds.
            var listed = FindUserGroups(name).Single();
            int id = listed.UserGroupId;
            Assert.Equal(("about " + name, 1, 3, 1), (listed.Description, listed.Status, listed.CreatedBy, listed.SRNo));
            var group = Master(m => m.GetUserGroup(new UserGroup { UserGroupId = id }));
            Assert.Equal((name, 2, 1), (group.Name, group.UserGroupType, group.Status));
            Assert.Contains(Master(m => m.GetAllActiveUserGroup()), g => g.UserGroupId == id && g.Name == name);
            // Rights come back in saved order, levels not set read as 0 and an unset IsWrite as
            // false.
            var read = Master(m => m.GetRigthsInUserGroup(id));
            Assert.Equal(new[] { (4, 5, 0, 0, 0, true, false), (4, 6, 7, 8, 9, true, true) },
                read.Select(r => (r.BusinessUnitID, r.CountryID, r.DepartmentID, r.DocumentTypeID, r.FolderID, r.IsRead, r.IsWrite)));

            // Grants go in as a table with one (UserGroupID, AppRightID) row per right; the column
            // names and int types are what this test sends.
            var table = new DataTable();
            table.Columns.Add("UserGroupID", typeof(int));
            table.Columns.Add("AppRightID", typeof(int));
            table.Rows.Add(id, r1);
            table.Rows.Add(id, r2);
            // Two table rows give 2.
            Assert.Equal(2, Master(m => m.SaveAppUserGroupRights(table)));

            var held = Master(m => m.GetAppUserGroupRightBYGroupID(new ApplicationUserGroup { UserGroupId = id })).lstApprightsUserGroup;
            Assert.Equal(new[] { r1, r2 }, held.Select(x => x.ApprightId));
            // An empty filter lists all application rights, including r2 under the name it was
            // given.
            var all = Master(m => m.GetAllAppRights(new ApplicationUserGroup())).lstApplicationRight;
            Assert.Contains(all, x => x.ApprightId == r2 && x.ApprightsName.StartsWith("right"));
            using (var factory = db.Factory())
            {
                // The second argument puts the new user in this group.
                var user = db.AddUser(factory, id);
                var logIn = factory.GetLogInInterface();
                // The login path takes what IsAuthenticated returns for the user and gives the
                // group's right ids as strings.
                var login = logIn.GetAppUserGroupRightBYGroupID(logIn.IsAuthenticated(user.UserName));
                Assert.Equal(new[] { r1.ToString(), r2.ToString() }, login.ApprightIds);
            }
        }

        /// <summary>
        /// Saving a known group with a new rights list replaces its rights; saving an unknown id
        /// writes nothing.
        /// </summary>
        [Fact]
        public void EditingAUserGroupReplacesItsRightsAndAnUnknownIdSavesNothing()
        {
            string name = Unique("group");
            // The group starts with two rights.
            SaveUserGroup(0, name, 1, new RightsInUserGroup { BusinessUnitID = 1, IsRead = true }, new RightsInUserGroup { BusinessUnitID = 2 });
            int id = FindUserGroups(name).Single().UserGroupId;

            // The group updated, its two old rights removed and one new right added: 1 + 2 + 1 =
            // 4.
            Assert.Equal(1 + 2 + 1, SaveUserGroup(id, name + "x", 0, new RightsInUserGroup { BusinessUnitID = 3, IsWrite = true }));
            // An unknown id with no rights returns 0.
            Assert.Equal(0, SaveUserGroup(int.MaxValue, name, 1));

            var rights = Master(m => m.GetRigthsInUserGroup(id));
            // Only the new right is left, read back with IsRead false, IsWrite true and Status 0.
            Assert.Equal((3, false, true, 0), rights.Select(r => (r.BusinessUnitID, r.IsRead, r.IsWrite, r.Status)).Single());
            Assert.Equal(name + "x", Master(m => m.GetUserGroup(new UserGroup { UserGroupId = id })).Name);
            // The group was saved at Status 0, so the active list leaves it out.
            Assert.DoesNotContain(Master(m => m.GetAllActiveUserGroup()), g => g.UserGroupId == id);
            // No application rights were granted, so the list is empty rather than null.
            Assert.Empty(Master(m => m.GetAppUserGroupRightBYGroupID(new ApplicationUserGroup { UserGroupId = id })).lstApprightsUserGroup);
        }

        /// <summary>
        /// Three groups sharing one tag, b inactive, show the active filter and paging through the
        /// name-sorted list.
        /// </summary>
        [Fact]
        public void TheUserGroupListFiltersActiveGroupsAndPages()
        {
            string tag = Unique("");
            // Each name starts with its letter, so sorting by Name puts them a, b, c.
            foreach (var (n, status) in new[] { ("a", 1), ("b", 0), ("c", 1) }) SaveUserGroup(0, n + tag, status);

            Assert.Equal(new[] { "a", "b", "c" }, FindUserGroups(tag).Select(g => g.Name.Substring(0, 1)));
            Assert.Equal(new[] { "a", "c" }, FindUserGroups(tag, true).Select(g => g.Name.Substring(0, 1)));
            // Page 2 of size 2 holds the third group only; no SortOrder is sent here.
            var second = Master(m => m.GetUserGroupList(new ListUserGroup { CurrentPageIndex = 2, PageSize = 2, SortBy = "Name", SearchBy = tag }));
            // SRNo keeps counting across pages (3, not 1), and TotalCount covers all three
            // matches, not just this page.
            Assert.Equal(("c" + tag, 3, 3), (second.UserGroups.Single().Name, second.UserGroups.Single().SRNo, second.TotalCount));
        }

        /// <summary>
        /// Saves image sizes for one unit and country pair, edits them, lists them per pair and as
        /// separate rows, and checks whether the pair has any.
        /// </summary>
        [Fact]
        public void OnlineImageSizesAreSavedEditedListedAndChecked()
        {
            string bu = Unique("bu"), country = Unique("c");
            // The pair both calls below work on: this country and a unit linked to it.
            var pair = new InputParam { CountryID = db.SaveCountry(country) };
            pair.BUID = db.SaveBusinessUnit(bu, pair.CountryID);

            // Before any size is saved the check returns 0; after, 1.
            Assert.Equal(0, Master(m => m.CheckOnlineImage(pair.BUID, pair.CountryID)));
            // Each tuple is (id, height, width, prefix), per the fields read at the next listing;
            // id 0 marks a new size, so two rows are written.
            Assert.Equal(2, Master(m => m.SaveOnLineImageSizes(Database.Sizes((0, "100", "200", "thumb"), (0, "300", "400", "large")), pair)));
            Assert.Equal(1, Master(m => m.CheckOnlineImage(pair.BUID, pair.CountryID)));

            // The read also brings back the country and unit names of the pair.
            var saved = Master(m => m.GetALLOnLineImagesSize(pair));
            Assert.Equal((country, bu), (saved.CountryName, saved.BussinessUnit));
            Assert.Equal(new[] { ("100", "200", "thumb"), ("300", "400", "large") }, saved.lstOnlineImageSizes.Select(s => (s.Height, s.Width, s.ImgPrefix)));
            int thumb = saved.lstOnlineImageSizes[0].OnlineImageID;

            // The thumb row is updated under its id, icon is added with id 0, and large, not sent,
            // is removed: 3 rows.
            Assert.Equal(3, Master(m => m.EditOnLineImageSizes(Database.Sizes((thumb, "110", "210", "small"), (0, "50", "60", "icon")), pair)));
            var edited = Master(m => m.GetALLOnLineImagesSize(pair)).lstOnlineImageSizes;
            Assert.Equal(new[] { "small", "icon" }, edited.Select(s => s.ImgPrefix));
            // The thumb row keeps its id under the new prefix "small".
            Assert.Equal(thumb, edited[0].OnlineImageID);

            // With PageSize 0 the test expects every pair on one page, as the next two asserts
            // show.
            var search = new CommonSearchItemAdmin { UserID = 1, PageIndex = 1, PageSize = 0, SortBy = "BUName", SortOrder = "ASC" };
            var pairs = Master(m => m.GetOnlineImageSizeList(search));
            // One row per pair, with OnlineImageCount 2 for this pair's two sizes.
            Assert.Equal((2, country), pairs.lstOnlineImageSizes.Where(s => s.BUID == pair.BUID).Select(s => (s.OnlineImageCount, s.CountryName)).Single());
            Assert.Equal(pairs.lstOnlineImageSizes.Count, pairs.TotalRecords);
            // Not on IMasterAccess: a caller reaches it on the class the factory hands out.
            var each = Master(m => ((DAL.SQL.Admin.Masters.MasterAccess)m).GetOnlineImageSizeListbkp(search)).lstOnlineImageSizes.Where(s => s.BUID == pair.BUID);
            // This call gives one row per size; this pair's are small, then icon.
            Assert.Equal(new[] { "small", "icon" }, each.Select(s => s.ImgPrefix));
        }

        /// <summary>
        /// Dropdown 0 asks for a new dropdown; each text t becomes a value with Value lower-cased
        /// and Description "d" + t.
        /// </summary>
        private int SaveCatalogMetadata(int id, string name, int dropdown, params string[] texts) =>
            Master(m => m.SaveCatalogMetadata(new Metadata
            {
                MetadataID = id, MetadataName = name, MetadataType = "Dropdown", DropDownID = dropdown, CreatedBy = 2, Status = 1,
                ListDropDownValue = texts.Select(t => new DropdownValueDomainEntity { Text = t, Value = t.ToLower(), Description = "d" + t }).ToList()
            }));

        /// <summary>
        /// Finds a metadata id by its unique name in the active catalog list.
        /// </summary>
        private int CatalogMetadataId(string name) => Master(m => m.GetCatalogMetaDataList()).Single(x => x.MetadataName == name).MetadataID;

        /// <summary>The newest catalog metadata first.</summary>
        private List<MetaDataVMEntity> NewestCatalogMetadata(int size = 10) =>
            Master(m => m.GetCatalogMetadataList(new LstMetaData { CurrentPageIndex = 1, PageSize = size, SortBy = "CatalogMetadataID", SortOrder = "DESC" })).ListMetadata;

        /// <summary>
        /// Saves two catalog metadata with values, then checks the newest-first list, a single
        /// read, a page of values and the full value list.
        /// </summary>
        [Fact]
        public void CatalogMetadataIsSavedWithDropdownValuesListedAndRead()
        {
            string make = Unique("make"), colour = Unique("colour");
            // The dropdown, the metadata and its values.
            Assert.Equal(4, SaveCatalogMetadata(0, make, 0, "A", "B"));
            // The dropdown, the metadata and three values: 5 rows.
            Assert.Equal(5, SaveCatalogMetadata(0, colour, 0, "Red", "Green", "Blue"));

            // The two newest: colour was saved last, so it comes first.
            var list = NewestCatalogMetadata(2);
            Assert.Equal(new[] { colour, make }, list.Select(x => x.MetadataName));
            // IsAssociated is 0 because no catalog group uses colour yet.
            Assert.Equal((0, 2, 1), (list[0].IsAssociated, list[0].CreatedBy, list[0].Status));
            var read = Master(m => m.GetCatalogMetadata(list[0].MetadataID));
            Assert.Equal((colour, "Dropdown", list[0].DropDownID), (read.MetadataName, read.MetadataType, read.DropDownID));
            Assert.Equal(new[] { "Red", "Green", "Blue" }, read.ListDropDownValue.Select(v => v.Text));
            // Sorted by Text, the values run Blue, Green, Red, so page 2 of size 2 holds only Red.
            var page = Master(m => m.GetCatalogDropDownValues(new DropDownMaster
            {
                DropDownID = read.DropDownID, CurrentPageIndex = 2, PageSize = 2, SortBy = "Text", SortOrder = "ASC"
            }));
            // Red is number 3 overall, and DropDownName is the metadata's name.
            Assert.Equal((3, colour, "Red", 3), (page.TotalCount, page.DropDownName, page.Values.Single().Text, page.Values.Single().SRNo));
            var all = Master(m => m.GetCatalogDropDownValueList(read.DropDownID));
            // The full list keeps saved order, not text order.
            Assert.Equal(new[] { "dRed", "dGreen", "dBlue" }, all.Values.Select(v => v.Description));
            Assert.Contains(Master(m => m.GetCatalogMetaDataList()), x => x.MetadataID == list[1].MetadataID && x.MetadataName == make);
        }

        /// <summary>
        /// An edit keeps the ids of values sent again, then deactivation moves the metadata out of
        /// the active list.
        /// </summary>
        [Fact]
        public void EditingCatalogMetadataKeepsItsValueIdsAndItIsDeactivated()
        {
            string name = Unique("size");
            SaveCatalogMetadata(0, name, 0, "S", "M");
            // before.ListDropDownValue is S then M, so index 1 is M.
            var before = Master(m => m.GetCatalogMetadata(CatalogMetadataId(name)));

            // The metadata, S removed, M updated, L added.
            Assert.Equal(4, SaveCatalogMetadata(before.MetadataID, name + "x", before.DropDownID, "M", "L"));
            var after = Master(m => m.GetCatalogMetadata(before.MetadataID));
            Assert.Equal(new[] { "M", "L" }, after.ListDropDownValue.Select(v => v.Text));
            // M keeps its id across the edit and is now first.
            Assert.Equal(before.ListDropDownValue[1].DropDownValueID, after.ListDropDownValue[0].DropDownValueID);
            // An unknown id returns 0.
            Assert.Equal(0, SaveCatalogMetadata(int.MaxValue, name, 0));

            // Status 0 deactivates; the return is 1 row.
            Assert.Equal(1, Master(m => m.ActiveInactiveCatalogMetadata(new Metadata { MetadataID = before.MetadataID, Status = 0 })));
            Assert.DoesNotContain(Master(m => m.GetCatalogMetaDataList()), x => x.MetadataID == before.MetadataID);
            // false includes inactive metadata, which shows Status 0.
            Assert.Contains(Master(m => m.GetCatalogMetaDataList(false)), x => x.MetadataID == before.MetadataID && x.Status == 0);
        }

        /// <summary>
        /// Links values of two metadata in a catalog group and reads the links, the group's items
        /// and the values checked for a given earlier value.
        /// </summary>
        [Fact]
        public void CatalogGroupsAssociateValuesAndGiveTheirItems()
        {
            string makeName = Unique("make"), modelName = Unique("model");
            SaveCatalogMetadata(0, makeName, 0, "A", "B");
            SaveCatalogMetadata(0, modelName, 0, "X", "Y");
            var make = Master(m => m.GetCatalogMetadata(CatalogMetadataId(makeName)));
            var model = Master(m => m.GetCatalogMetadata(CatalogMetadataId(modelName)));
            // a and b are make's values A and B; x and y (next line) are model's X and Y.
            int a = make.ListDropDownValue[0].DropDownValueID, b = make.ListDropDownValue[1].DropDownValueID;
            int x = model.ListDropDownValue[0].DropDownValueID, y = model.ListDropDownValue[1].DropDownValueID;
            // The group's sequence is the metadata ids joined by a comma, make first.
            string sequence = make.MetadataID + "," + model.MetadataID, name = Unique("group");
            // IsChecked 1 marks a link as chosen; 0 sends the pair unchosen.
            Association Link(int v1, int v2, int check) => new Association
            {
                MetadataID1 = make.MetadataID, MetadataID2 = model.MetadataID, MetadataValueID1 = v1, MetadataValueID2 = v2, IsChecked = check
            };

            // For a new group the save returns its id.
            int id = Master(m => m.SaveCatalogMetadataGroup(new MetaDataAssociation
            {
                GroupName = name, Description = "cars", MetadataInGroup = sequence, Status = 1, UserID = 4,
                Associations = new List<Association> { Link(a, x, 1), Link(a, y, 0), Link(b, y, 1) }
            }));
            Assert.True(id > 0);

            var group = Master(m => m.GetMetadataGroupByID(new CatalogMetadata { CatalogGroupID = id }));
            Assert.Equal((name, "cars", 1), (group.GroupName, group.Description, group.Status));
            // Metadata come back in sequence order.
            Assert.Equal(new[] { make.MetadataID, model.MetadataID }, group.ListMetadataInCatalog.Select(g => g.MetadataID));
            var groups = Master(m => m.GetCatalogMetadataGroupList(new ListCatalogMetadataGroup { CurrentPageIndex = 1, PageSize = 10, SortBy = "GroupID", SortOrder = "DESC" }));
            // Sorting by GroupID descending puts this new group first.
            Assert.Equal((id, name), (groups.listCatalogMetadataGroup[0].CatalogGroupID, groups.listCatalogMetadataGroup[0].GroupName));
            Assert.Equal(sequence, Master(m => m.GetAllCatalogMetadataGroup(id.ToString())).Single().MetadataIdsInGroup);
            // model now belongs to a group, so its IsAssociated is 1.
            Assert.Equal(1, NewestCatalogMetadata().Single(x => x.MetadataID == model.MetadataID).IsAssociated);

            // HasCycle is sent as 9 and comes back 0, so the call sets it; only the checked pairs
            // (a, x) and (b, y) are returned.
            var links = Master(m => m.GetMetadataAssociations(new MetaDataAssociation { CatalogGroupID = id, MetadataID1 = make.MetadataID, MetadataID2 = model.MetadataID, HasCycle = 9 }));
            Assert.Equal(new[] { (a, x), (b, y) }, links.Associations.Select(l => (l.MetadataValueID1, l.MetadataValueID2)));
            Assert.Equal(0, links.HasCycle);
            // Asking with the metadata in reverse order gives HasCycle 1.
            Assert.Equal(1, Master(m => m.GetMetadataAssociations(new MetaDataAssociation { CatalogGroupID = id, MetadataID1 = model.MetadataID, MetadataID2 = make.MetadataID })).HasCycle);

            // Sequence 2 picks the second metadata of the group, model.
            var second = Master(m => m.GetGroupCatalogItems(id, 2));
            Assert.Equal((model.MetadataID, model.MetadataName, 2), (second.CatalogMetadataID, second.MetadataName, second.Sequence));
            Assert.Equal(new[] { "X", "Y" }, second.Associations.Select(v => v.Text));
            // Model's values given make's value a: X is checked through the (a, x) link, Y is not.
            var items = Master(m => m.GetCatalogItems(new MetaDataAssociation
            {
                CatalogMetadataID = model.MetadataID, CatalogGroupID = id, PrevCatalogMetadataID = make.MetadataID, CatalogMetadataValueID = a
            }));
            Assert.Equal(new[] { ("X", 1), ("Y", 0) }, items.Associations.Select(v => (v.Text, v.IsChecked)));
            Assert.Equal("Dropdown", items.MetadataType);
        }

        /// <summary>
        /// Saving a known group edits it and returns its id, and deactivation drops it from the
        /// active group list.
        /// </summary>
        [Fact]
        public void ACatalogGroupIsEditedAndDeactivated()
        {
            string name = Unique("group");
            // Sequence ids -1 and -2 belong to no metadata, and no associations are sent.
            var group = new MetaDataAssociation { GroupName = name, MetadataInGroup = "-1,-2", Status = 1, UserID = 1 };
            int id = Master(m => m.SaveCatalogMetadataGroup(group));
            // With the id set, the same object saved again is an edit.
            group.CatalogGroupID = id;
            group.Description = "edited";

            Assert.Equal(id, Master(m => m.SaveCatalogMetadataGroup(group)));
            Assert.Equal(1, Master(m => m.ActiveInactiveCatalogGroup(new CatalogMetadata { CatalogGroupID = id, Status = 0 })));

            // PageSize 1, newest first, gives just this group.
            var listed = Master(m => m.GetCatalogMetadataGroupList(new ListCatalogMetadataGroup { CurrentPageIndex = 1, PageSize = 1, SortBy = "GroupID", SortOrder = "DESC" }))
                .listCatalogMetadataGroup.Single();
            Assert.Equal((id, "edited", 0), (listed.CatalogGroupID, listed.Description, listed.Status));
            Assert.DoesNotContain(Master(m => m.GetAllCatalogMetadataGroup()), g => g.GroupID == id);
        }

        /// <summary>
        /// A save under an id no group has returns 0 and leaves no association rows.
        /// </summary>
        [Fact]
        public void SavingACatalogGroupUnderAnUnknownIdSavesNothing()
        {
            // 987654 is taken as an id no catalog group has.
            var group = new MetaDataAssociation
            {
                CatalogGroupID = 987654, GroupName = Unique("group"), MetadataInGroup = "-1,-2", Status = 1, UserID = 1,
                Associations = new List<Association> { new Association { MetadataID1 = -1, MetadataID2 = -2, MetadataValueID1 = 1, MetadataValueID2 = 2, IsChecked = 1 } }
            };
            Assert.Equal(0, Master(m => m.SaveCatalogMetadataGroup(group)));
            // Neither the unknown id nor 0 has association rows, so the sent association was not
            // stored under either.
            Assert.Equal(0, db.Id("SELECT COUNT(*) FROM CatalogAssociations WHERE GroupID IN (0, 987654)"));
        }

        /// <summary>
        /// The sequence and name checks are true only for a value already in use.
        /// </summary>
        [Fact]
        public void SequenceAndEntityNameChecksAreTrueForTakenOnesOnly()
        {
            // A random negative sequence gives a value no real metadata ids would form.
            string name = Unique("bu"), sequence = "-" + new Random().Next(1000000, 9999999) + ",-7";
            Master(m => m.SaveCatalogMetadataGroup(new MetaDataAssociation { GroupName = Unique("g"), MetadataInGroup = sequence, Status = 1 }));
            int id = db.SaveBusinessUnit(name);

            Assert.True(Master(m => m.IsSequenceExists(sequence)));
            // A longer sequence that merely starts with a taken one does not count as taken.
            Assert.False(Master(m => m.IsSequenceExists(sequence + ",8")));
            // With entity type 1 the business unit name just saved counts as taken (1) when
            // checked for id 0.
            Assert.Equal(1, Master(m => m.IsExistsEntityName(0, (EntityType)1, name)));
            // Passing the unit's own id gives 0, so a record's own name does not count against it.
            Assert.Equal(0, Master(m => m.IsExistsEntityName(id, (EntityType)1, name)));
            Assert.Equal(0, Master(m => m.IsExistsEntityName(0, (EntityType)1, Unique("bu"))));
        }
    }
}
