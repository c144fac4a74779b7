/*
 * Exercises the user data-access interfaces against the shared Database fixture. Each test opens a
 * factory, inserts users whose names or last names come from Token so rows left by other tests
 * never match its filters, then asserts on what the interfaces return. Theories taking a bool run
 * the same calls through the admin and management interfaces via the dynamic Users helper.
 * Hierarchy and SaveUserGroup build the master data that folder, hierarchy and group queries read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DAL;
using DAL.SQL.Admin.Users;
using Entities.DomainEntities;
using Entities.ViewModelEntities;
using Entities.ViewModelEntities.Admin.RightTemplate;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Tests in one xUnit collection share the Database fixture and run one after another.
    /// </summary>
    [Collection("Database")]
    public class UsersTests
    {
        private readonly Database db;

        public UsersTests(Database db)
        {
            this.db = db;
        }

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, unique per call, so names built from
        /// it isolate a test's rows.
        /// </summary>
        private static string Token() => Guid.NewGuid().ToString("N");

        /// <summary>
        /// A random int used as a user group type, so the groups a test saves are the only ones of
        /// that type.
        /// </summary>
        private static int Number() => Math.Abs(Guid.NewGuid().GetHashCode());

        /// <summary>IUser or IUserManagementAccess: the methods they share have one signature.</summary>
        private static dynamic Users(SQLDataAccessFactory f, bool management) =>
            management ? f.GetUserManagementInterface() : (object)f.GetUserInterface();

        private static User Add(SQLDataAccessFactory f, string first, string last, int group = 0)
        {
            var user = new User
            {
                UserName = "u" + Token(), FirstName = first, LastName = last, EmailID = first + "@example.org",
                CreatedBy = 1, UserTypeId = 2, SelectedDateFormat = "1", UserGroupID = group, Password = "pw"
            };
            user.UserID = f.GetUserInterface().AddADUserIntoDB(user);
            return user;
        }

        /// <summary>Saves a user group through IMasterAccess.</summary>
        private void SaveUserGroup(string name, int type, int status = 1) =>
            db.Master(m => m.SaveUserGroup(new UserGroup { Name = name, UserGroupType = type, Status = status, CreatedBy = 1 }));

        /// <summary>
        /// Renders each right as "user:bu,country,dept,doctype,folder,read,write,status" joined by
        /// spaces, so a whole rights list compares as one string, e.g. "7:1,2,3,4,5,True,False,1".
        /// </summary>
        private static string Show(IEnumerable<UserRights> rights) => string.Join(" ", rights.Select(r =>
            $"{r.UserId}:{r.BusinessUnitID},{r.CountryID},{r.DepartmentID},{r.DocumentTypeID},{r.FolderID},{r.IsRead},{r.IsWrite},{r.Status}"));

        /// <summary>A business unit with a country, a department in it and two document types in that, each with folders.</summary>
        private (int bu, int country, int dept, int docA, int docB, int root, int child, int other) Hierarchy(string name)
        {
            // docA gets folders Root and Child, and docB gets Other. The folder names come back in
            // the folder-structure test.
            int docA = db.SaveDocumentType("A" + name, "Root", "Child"), docB = db.SaveDocumentType("B" + name, "Other");
            // The department holds both document types, so its folder structure spans all three
            // folders.
            int dept = db.SaveDepartment("D" + name, docA, docB);
            int country = db.SaveCountry("C" + name, dept);
            int bu = db.SaveBusinessUnit("BU" + name, country);
            // Root is expected first and Child second in the returned order; Child's parent is
            // checked as Root later.
            var folders = db.Master(m => m.GetFoldersInDocType(docA));
            // docB has a single folder, so Single also asserts no extra folder was made.
            int root = folders[0].FolderID, child = folders[1].FolderID, other = db.Master(m => m.GetFoldersInDocType(docB)).Single().FolderID;
            return (bu, country, dept, docA, docB, root, child, other);
        }

        [Fact]
        public void MyProfileReadsUpdatesAndReadsTheChangeBack()
        {
            using (var f = db.Factory())
            {
                var user = Add(f, "Mia", "Profile");
                var profile = f.GetMyProfileInterface();

                // A freshly added user reads back as active (StatusForEdit true) with the date
                // format "1" that Add set.
                var me = profile.UserGetById(user.UserID);
                Assert.Equal((user.UserName, "Mia", "Profile", "Mia@example.org", true, "1"),
                    (me.UserName, me.FirstName, me.LastName, me.EmailID, me.StatusForEdit, me.SelectedDateFormat));

                me.Address = "1 Main Street";
                me.PhoneNo = "555-0101";
                me.SelectedDateFormat = "4";
                Assert.Equal(1, profile.UpdateUserDetails(me));

                var back = profile.UserGetById(user.UserID);
                // FirstName is still "Mia", so the profile update leaves fields it was not given
                // alone.
                Assert.Equal(("1 Main Street", "555-0101", "4", "Mia"), (back.Address, back.PhoneNo, back.SelectedDateFormat, back.FirstName));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SearchUsersFiltersSortsAndPages(bool management)
        {
            using (var f = db.Factory())
            {
                string last = Token();
                var anna = Add(f, "Anna", last);
                var bert = Add(f, "Bert", last);
                dynamic users = Users(f, management);
                double count;

                // Sort column, direction, page index 1 and page size 1, with only the last-name
                // filter set. count reports both matching users, not just the one on the page.
                // DESC by first name puts Bert first with serial 1.
                List<User> first = users.SearchUsers("FirstName", "DESC", 1, 1, null, null, last, null, out count);
                Assert.Equal(2, count);
                Assert.Equal((1, bert.UserID, bert.UserName, "Bert", "Bert@example.org", 1),
                    (first[0].SerialNumber, first[0].UserID, first[0].UserName, first[0].FirstName, first[0].EmailID, first[0].Status));
                // Page 2 of size 1 holds Anna, and her SerialNumber is 2, so numbering runs on
                // across pages.
                List<User> second = users.SearchUsers("FirstName", "DESC", 2, 1, null, null, last, null, out count);
                Assert.Equal((2, anna.UserID), (Assert.Single(second).SerialNumber, second[0].UserID));

                // With several filters set at once, only Anna matches, and count drops to the
                // filtered total of 1.
                List<User> byName = users.SearchUsers("UserName", "ASC", 1, 10, anna.UserName, "Ann", null, "@example", out count);
                Assert.Equal(anna.UserID, Assert.Single(byName).UserID);
                Assert.Equal(1, count);
            }
        }

        [Fact]
        public void UserGetByIdAndBothUpdatesChangeTheUser()
        {
            using (var f = db.Factory())
            {
                // The random type keeps other tests' groups out, so Single finds the one "Editors"
                // group saved here.
                int type = Number();
                SaveUserGroup("Editors", type);
                int group = f.GetUserInterface().GetUserGroupbyUserType(type).Single().UserGroupId;
                var user = Add(f, "Carl", "Admin");
                var other = Add(f, "Olga", "Admin");
                var users = f.GetUserInterface();

                var got = users.UserGetById(user.UserID);
                // A user not yet in a group reads back group id 0 and an empty group name; the
                // stored password "pw" is also returned.
                Assert.Equal((user.UserName, "Carl", "Carl@example.org", true, "1", "pw", 0, "", 2),
                    (got.UserName, got.FirstName, got.EmailID, got.StatusForEdit, got.SelectedDateFormat, got.Password, got.UserGroupID, got.UserGroupName, got.UserGroupType));

                got.UserName = "u" + Token();
                got.FirstName = "Cora";
                got.Address = "2 Side Road";
                got.SelectedDateFormat = "2";
                got.UserGroupID = group;
                got.StatusForEdit = false;
                got.UpdatedBy = 1;
                // After the update, reading back resolves the new group's name and type through
                // UserGroupID, and the status is now inactive.
                Assert.Equal(1, users.UpdateUserDetails(got));
                var back = users.UserGetById(user.UserID);
                Assert.Equal((got.UserName, "Cora", "2 Side Road", "2", false, group, "Editors", type),
                    (back.UserName, back.FirstName, back.Address, back.SelectedDateFormat, back.StatusForEdit, back.UserGroupID, back.UserGroupName, back.UserGroupType));

                // UpdateUserDetails1 is reached through the concrete UserAccess type.
                var access = (UserAccess)users;
                back.UserName = other.UserName;
                // Reusing another user's UserName is refused with -1.
                Assert.Equal(-1, access.UpdateUserDetails1(back));
                back.UserName = "u" + Token();
                back.EmailID = "cora@example.org";
                back.FirstName = "Not sent";
                back.StatusForEdit = true;
                // With a fresh name the update succeeds. The read-back below shows UserName,
                // EmailID and status change while FirstName stays "Cora", so this update does not
                // write the first name.
                Assert.Equal(1, access.UpdateUserDetails1(back));
                var again = users.UserGetById(user.UserID);
                Assert.Equal((back.UserName, "cora@example.org", "Cora", true), (again.UserName, again.EmailID, again.FirstName, again.StatusForEdit));
            }
        }

        [Fact]
        public void UserManagementGetByIdAndUpdate()
        {
            using (var f = db.Factory())
            {
                var user = Add(f, "Dino", "Manager");
                var users = f.GetUserManagementInterface();

                // The management interface reads and updates the same row that the admin interface
                // inserted.
                var got = users.UserGetById(user.UserID);
                got.Address = "3 Hill";
                got.PhoneNo = "555-0303";
                got.SelectedDateFormat = "5";
                Assert.Equal(1, users.UpdateUserDetails(got));

                var back = users.UserGetById(user.UserID);
                Assert.Equal((user.UserName, "Dino", "Dino@example.org", "3 Hill", "555-0303", "5", true),
                    (back.UserName, back.FirstName, back.EmailID, back.Address, back.PhoneNo, back.SelectedDateFormat, back.StatusForEdit));
            }
        }

        [Fact]
        public void PasswordsChangeByAnAdminAndByTheUserOnlyWithTheRightOldOne()
        {
            using (var f = db.Factory())
            {
                var user = Add(f, "Eve", "Password");
                var users = f.GetUserInterface();

                // The admin change takes the new password and an updating user id and reports 1.
                // IsAuthenticated then returns the stored password for the user name.
                Assert.Equal(1, users.ChangePassword(user.UserID, "set-by-admin", 1));
                Assert.Equal("set-by-admin", users.IsAuthenticated(user.UserName));
                // The user's own change succeeds only when the old password matches the stored
                // one.
                Assert.Equal(1, users.ChangePasswordByUser(user.UserID, "set-by-admin", "mine"));
                Assert.Equal("mine", users.IsAuthenticated(user.UserName));

                // A wrong old password yields 0, and the stored password stays "mine".
                Assert.Equal(0, users.ChangePasswordByUser(user.UserID, "wrong", "hacked"));
                Assert.Equal("mine", users.IsAuthenticated(user.UserName));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ADeletedUserNoLongerLogsInOrLists(bool management)
        {
            using (var f = db.Factory())
            {
                string last = Token();
                var gone = Add(f, "Finn", last);
                var kept = Add(f, "Gina", last);
                dynamic users = Users(f, management);
                double count;

                // Casts are needed because calls on a dynamic receiver return dynamic.
                Assert.Equal(1, (int)users.DeleteUser(gone.UserID));

                // A deleted user's name authenticates to an empty string, GetUserID gives 0, and
                // both listing calls below leave the user out.
                Assert.Equal("", (string)users.IsAuthenticated(gone.UserName));
                Assert.Equal(0, f.GetLogInInterface().GetUserID(gone.UserName));
                List<User> left = users.SearchUsers("UserName", "ASC", 1, 10, null, null, last, null, out count);
                Assert.Equal(kept.UserID, Assert.Single(left).UserID);
                UserViewModel all = users.GetAllUsers(new UserSearchItem { LastName = last, PageIndex = 1, PageSize = 10 });
                Assert.Equal(kept.UserID, Assert.Single(all.lstVMUsers).UserId);
            }
        }

        [Fact]
        public void AnUnknownIdReadsEmptyAndChangesNothing()
        {
            using (var f = db.Factory())
            {
                var users = f.GetUserInterface();
                var nobody = new User { UserID = -1, UserName = "nobody", SelectedDateFormat = "1" };

                // An unknown id reads back an object with UserID 0 rather than failing. Updates,
                // delete and password change report 0 rows, and the rights list is empty.
                Assert.Equal(0, users.UserGetById(-1).UserID);
                Assert.Equal(0, f.GetUserManagementInterface().UserGetById(-1).UserID);
                Assert.Equal(0, f.GetMyProfileInterface().UserGetById(-1).UserID);
                Assert.Equal(0, users.UpdateUserDetails(nobody));
                Assert.Equal(0, f.GetMyProfileInterface().UpdateUserDetails(nobody));
                Assert.Equal(0, users.DeleteUser(-1));
                Assert.Equal(0, users.ChangePassword(-1, "x", 1));
                Assert.Empty(users.GetUserRigths(-1));
            }
        }

        [Theory]
        [InlineData("admin")]
        [InlineData("management")]
        [InlineData("frontend")]
        public void GetAllUsersListsTheOtherUsersWithTheirStatus(string caller)
        {
            using (var f = db.Factory())
            {
                string last = Token();
                var me = Add(f, "Hugo", last);
                var ivy = Add(f, "Ivy", last);
                var jon = Add(f, "Jon", last);
                // Jon is deactivated through a normal update so the list must show his status as
                // "Deactive".
                var off = f.GetUserInterface().UserGetById(jon.UserID);
                off.StatusForEdit = false;
                f.GetUserInterface().UpdateUserDetails(off);
                // UserId is the caller. Hugo is left out of his own list, so three inserted users
                // give TotalRecords 2, sorted by first name descending: Jon then Ivy.
                var search = new UserSearchItem { LastName = last, SortBy = "FirstName", SortOrder = "DESC", PageIndex = 1, PageSize = 10, UserId = me.UserID };

                var list = caller == "admin" ? f.GetUserInterface().GetAllUsers(search)
                    : caller == "management" ? f.GetUserManagementInterface().GetAllUsers(search)
                    : f.GetFrontEndUserInterface().GetAllUsers(search);

                Assert.Equal(2, list.Pagger.TotalRecords);
                Assert.Equal(new[] { $"1 {jon.UserID} Jon Deactive", $"2 {ivy.UserID} Ivy Active" },
                    list.lstVMUsers.Select(u => $"{u.SerialNumber} {u.UserId} {u.FirstName} {u.StatusName}"));
                Assert.Equal(new[] { jon.UserName, ivy.UserName }, list.lstVMUsers.Select(u => u.UserName));
                Assert.Equal(new[] { "Jon@example.org", "Ivy@example.org" }, list.lstVMUsers.Select(u => u.EmailID));
                // The listing call leaves the factory's connection closed, as Database.State
                // reports.
                Assert.Equal(ConnectionState.Closed, Database.State(f));
            }
        }

        [Fact]
        public void GetUserGroupbyUserTypeGivesTheActiveGroupsOfTheType()
        {
            using (var f = db.Factory())
            {
                int type = Number();
                // Four groups are saved. "Old" has status 0 and "Other" has type - 1, so only
                // Readers and Authors should come back.
                foreach (var (name, t, status) in new[] { ("Readers", type, 1), ("Authors", type, 1), ("Old", type, 0), ("Other", type - 1, 1) })
                    SaveUserGroup(name, t, status);

                var groups = f.GetUserInterface().GetUserGroupbyUserType(type);

                // Inactive and other-type groups are excluded, and the result is ordered by name,
                // putting Authors before Readers.
                Assert.Equal(new[] { "Authors", "Readers" }, groups.Select(g => g.Name));
                Assert.All(groups, g => Assert.Equal(type, g.UserGroupType));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FolderStructureAndCustomHierarchyFollowTheMasters(bool management)
        {
            using (var f = db.Factory())
            {
                string name = Token();
                var h = Hierarchy(name);
                dynamic users = Users(f, management);

                List<FolderStructure> folders = users.GetFolderStructure(h.dept);
                // Root folders have parent 0 and an empty parent name, which gives the double
                // space. Child names Root as its parent, and every folder carries the department
                // id.
                Assert.Equal(new[] { $"{h.root} 0 Root  {h.dept}", $"{h.child} {h.root} Child Root {h.dept}", $"{h.other} 0 Other  {h.dept}" },
                    folders.Select(x => $"{x.FolderID} {x.ParentFolderID} {x.FolderName} {x.ParentFolderName} {x.DepartmentID}"));

                // The hierarchy includes rows from other tests, so only this business unit's rows
                // are compared: one per document type, each repeating the unit, country and
                // department.
                List<CustomHirarchy> rows = users.GetCustomHirarchy();
                Assert.Equal(new[] { $"{h.bu} BU{name} {h.country} C{name} {h.dept} D{name} {h.docA} A{name}", $"{h.bu} BU{name} {h.country} C{name} {h.dept} D{name} {h.docB} B{name}" },
                    rows.Where(r => r.BusinessUnitID == h.bu).Select(r => $"{r.BusinessUnitID} {r.BUName} {r.CountryID} {r.CountryName} {r.DepartmentID} {r.DepartmentName} {r.DocumentTypeID} {r.DocumentTypeName}"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void InsertControlValueStoresOnePairOrSeveral(bool management)
        {
            using (var f = db.Factory())
            {
                string n = Token();
                dynamic users = Users(f, management);

                // Input is "name;value" pairs, several joined by "$"; an apostrophe in a value is
                // stored intact.
                Assert.Equal("record saved sucessfully", (string)users.InsertControlValue(n + "a;1"));
                Assert.Equal("record saved sucessfully", (string)users.InsertControlValue($"{n}b;it's 2${n}c;3"));
                // A pair without ";" returns "Error". The query below shows no row for it.
                Assert.Equal("Error", (string)users.InsertControlValue(n + "d"));

                // GROUP_CONCAT ordered by name collects this test's rows, matched by the unique
                // prefix, into one comparable string.
                Assert.Equal($"{n}a=1,{n}b=it's 2,{n}c=3", db.Scalar(
                    "SELECT GROUP_CONCAT(CONCAT(ControlName, '=', ControlValue) ORDER BY ControlName SEPARATOR ',') FROM DynamicControl WHERE ControlName LIKE @p0", n + "%"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SavedRightsAndRightsFromATemplateAreTheUsersRights(bool management)
        {
            using (var f = db.Factory())
            {
                var a = Add(f, "Kai", "Rights");
                var b = Add(f, "Lea", "Rights");
                dynamic users = Users(f, management);

                // Each array is user, business unit, country, department, document type, folder,
                // read flag, write flag. For example, { a, 1, 2, 3, 4, 5, 1, 0 } reads back as
                // "1,2,3,4,5,True,False,1". Three rights for two users give 3.
                Assert.Equal(3, (int)users.SaveUserRights(Database.Rights(new[] { a.UserID, 1, 2, 3, 4, 5, 1, 0 }, new[] { a.UserID, 1, 2, 3, 6, 0, 1, 1 }, new[] { b.UserID, 7, 8, 9, 10, 11, 0, 1 })));
                Assert.Equal($"{a.UserID}:1,2,3,4,5,True,False,1 {a.UserID}:1,2,3,6,0,True,True,1", Show((IList<UserRights>)users.GetUserRigths(a.UserID)));
                // The count is MariaDB's for the whole call: the 2 rights removed plus the 1 saved.
                Assert.Equal(2 + 1, (int)users.SaveUserRights(Database.Rights(new[] { a.UserID, 1, 2, 3, 4, 0, 0, 1 })));
                // Saving again for user a replaces a's two rights with the one sent.
                Assert.Equal($"{a.UserID}:1,2,3,4,0,False,True,1", Show((IList<UserRights>)users.GetUserRigths(a.UserID)));
                // User b's right is untouched by the save for user a.
                Assert.Equal($"{b.UserID}:7,8,9,10,11,False,True,1", Show((IList<UserRights>)users.GetUserRigths(b.UserID)));

                var templates = f.GetTemplateInterface();
                string templateName = Token();
                templates.SaveRightTemplate(new RightTemplate { TemplateName = templateName, Status = 1, CreatedBy = 1, TemplateRights = new List<RightsInRightTemplate>
                {
                    new RightsInRightTemplate { BusinessUnitID = 2, CountryID = 3, DepartmentID = 4, DocumentTypeID = 5, FolderID = 6, IsRead = true, IsWrite = true },
                    new RightsInRightTemplate { BusinessUnitID = 2, CountryID = 3, IsRead = true }
                } });
                // The template is found by searching for its unique name.
                int template = templates.GetRightTemplateList(new ListRightTemplate { SearchBy = templateName, CurrentPageIndex = 1, PageSize = 10 }).RightTemplates.Single().RightTemplateId;
                // As with the save above, the count covers a's one existing right removed plus the
                // template's two rights inserted.
                Assert.Equal(1 + 2, (int)users.AssignRightsFromRightTemplate(new UserRights { RightUserId = a.UserID, RightTemplateId = template, CreatedBy = 1 }));
                // The template's second right set only unit and country, so its department,
                // document type and folder read back as 0.
                Assert.Equal($"{a.UserID}:2,3,0,0,0,True,False,1 {a.UserID}:2,3,4,5,6,True,True,1", Show((IList<UserRights>)users.GetUserRigths(a.UserID)));
            }
        }
    }
}
