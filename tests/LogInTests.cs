/*
 * Checks user lookup and login on users added through Database.AddUser. It covers what
 * IsAuthenticated returns for known and unknown names, GetUserID, adding a user name twice, group
 * rights filled in from the group id, and a failing procedure that surfaces as a SqlException.
 * Each test opens its own factory in a using block.
 */
using System.Data.SqlClient;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class LogInTests
    {
        private readonly Database db;

        public LogInTests(Database db)
        {
            this.db = db;
        }

        [Fact]
        public void IsAuthenticatedReturnsTheUserThatWasAdded()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var login = factory.GetLogInInterface().IsAuthenticated(user.UserName);

                // AddUser must have stored the user and returned a positive id.
                Assert.True(user.UserID > 0);
                Assert.Equal(user.UserID, login.UserID);
                Assert.Equal("secret", login.Password);
                // The expected user type and format are the values AddUser stores.
                Assert.Equal(2, login.UserTypeId);
                Assert.Equal(3, login.SelectedFormat);
                Assert.Equal("Ada", login.FirstName);
                Assert.Equal("Lovelace", login.LastName);
            }
        }

        [Fact]
        public void IsAuthenticatedOfAnUnknownUserKeepsDefaults()
        {
            using (var factory = db.Factory())
            {
                var login = factory.GetLogInInterface().IsAuthenticated("nobody-at-all");

                // An unknown name leaves the login at its defaults: UserID 0 and a null password.
                Assert.Equal(0, login.UserID);
                Assert.Null(login.Password);
                // The user interface returns an empty string, not null, for an unknown name.
                Assert.Equal("", factory.GetUserInterface().IsAuthenticated("nobody-at-all"));
            }
        }

        [Fact]
        public void UserIsAuthenticatedReturnsThePassword()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);

                Assert.Equal("secret", factory.GetUserInterface().IsAuthenticated(user.UserName));
            }
        }

        [Fact]
        public void GetUserIdFindsTheUserAndGivesZeroForAnUnknownName()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                var logIn = factory.GetLogInInterface();

                Assert.Equal(user.UserID, logIn.GetUserID(user.UserName));
                // An unknown name gives 0, not an exception.
                Assert.Equal(0, logIn.GetUserID("nobody-at-all"));
            }
        }

        [Fact]
        public void AddingAUserNameTwiceKeepsTheFirstUser()
        {
            using (var factory = db.Factory())
            {
                var user = db.AddUser(factory);
                user.FirstName = "Other";

                // Adding the same user name again returns the existing id.
                Assert.Equal(user.UserID, factory.GetUserInterface().AddADUserIntoDB(user));
                // The first name stored first is kept; the changed FirstName is not written.
                Assert.Equal("Ada", factory.GetLogInInterface().IsAuthenticated(user.UserName).FirstName);
            }
        }

        [Fact]
        public void GetAppUserGroupRightBYGroupIDFillsTheGroupAndItsRights()
        {
            using (var factory = db.Factory())
            {
                // The group id comes from a new GUID's hash made non-negative, so it is unlikely
                // to match rights saved by other tests.
                int group = System.Math.Abs(System.Guid.NewGuid().GetHashCode());
                var rights = new System.Data.DataTable();
                rights.Columns.Add("UserGroupID", typeof(int));
                rights.Columns.Add("AppRightID", typeof(int));
                rights.Rows.Add(group, 7);
                rights.Rows.Add(group, 3);
                // Rights are saved for the group before the user is added to it.
                db.Master(m => m.SaveAppUserGroupRights(rights));
                var user = db.AddUser(factory, group);
                var logIn = factory.GetLogInInterface();

                var login = logIn.GetAppUserGroupRightBYGroupID(logIn.IsAuthenticated(user.UserName));

                Assert.Equal(group, login.UserGroupId);
                // Right ids come back as strings in ascending order, even though 7 was saved
                // before 3.
                Assert.Equal(new[] { "3", "7" }, login.ApprightIds);
            }
        }

        [Fact]
        public void AFailingProcedureGivesTheCallerASqlException()
        {
            using (var factory = db.Factory())
            {
                // The user has no UserName, so the add procedure fails.
                var user = new Entities.DomainEntities.User { FirstName = "No name" };

                var error = Assert.Throws<SqlException>(() => factory.GetUserInterface().AddADUserIntoDB(user));
                // The error message names the UserName column.
                Assert.Contains("UserName", error.Message);
            }
        }
    }
}
