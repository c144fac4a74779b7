using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using DAL;
using DAL.Interfaces.Admin.Masters;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.Country;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the stand-in for SQL Server in-process, on a free port, against the MariaDB that
    /// db/start.sh started; every test class in the collection shares it.
    /// </summary>
    public class Database : IDisposable
    {
        private readonly TdsServer.Server server;

        public Database()
        {
            server = new TdsServer.Server("127.0.0.1", 0, "127.0.0.1", 3306);
            server.Start();
            var database = Environment.GetEnvironmentVariable("BACKEND_DATABASE") ?? "backend";
            ConnectionString = $"Server=127.0.0.1,{server.Port};Database={database};User Id=backend;Password=backend;Encrypt=false";
        }

        public string ConnectionString { get; }

        public SQLDataAccessFactory Factory() => new SQLDataAccessFactory(ConnectionString);

        /// <summary>A factory whose database does not exist, so every call fails on the server.</summary>
        public SQLDataAccessFactory Missing() => new SQLDataAccessFactory(ConnectionString.Replace("Database=", "Database=missing_"));

        /// <summary>The state of the factory's one connection, which a job outside a transaction leaves closed.</summary>
        public static System.Data.ConnectionState State(SQLDataAccessFactory factory) =>
            ((System.Data.IDbConnection)typeof(AbstractDataAccessFactory).GetProperty("Connection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(factory)).State;

        /// <summary>
        /// Adds a user "firstName Lovelace" with a new unique name through IUser.AddADUserIntoDB and returns it; its
        /// e-mail is firstName@example.org in lower case or, with ownEmail, its user name @example.org.
        /// </summary>
        public User AddUser(SQLDataAccessFactory factory, int userGroupId = 0, bool ownEmail = false, string firstName = "Ada")
        {
            string name = "user" + Guid.NewGuid().ToString("N");
            var user = new User
            {
                UserName = name,
                FirstName = firstName,
                LastName = "Lovelace",
                EmailID = (ownEmail ? name : firstName.ToLower()) + "@example.org",
                CreatedBy = 1,
                UserTypeId = 2,
                SelectedDateFormat = "3",
                UserGroupID = userGroupId,
                Password = "secret"
            };
            user.UserID = factory.GetUserInterface().AddADUserIntoDB(user);
            return user;
        }

        /// <summary>Calls one master job on a factory of its own.</summary>
        public T Master<T>(Func<IMasterAccess, T> job)
        {
            using (var factory = Factory()) return job(factory.GetMasterInterface());
        }

        // Master rows made through IMasterAccess's saves, each returning the new row's id (found
        // by its name, which the caller makes unique).

        /// <summary>A document type with the folders named (the first a root, the others in it) and the metadata given
        /// (MetadataID, IsMondatory, IsCatalog).</summary>
        public int SaveDocumentType(string name, params string[] folders) => SaveDocumentType(name, new Metadata[0], folders);

        public int SaveDocumentType(string name, IEnumerable<Metadata> metadata, params string[] folders)
        {
            int top = Master(m => m.GetMaxUniqueFolderIDInDocType());
            Master(m => m.SaveDocumentType(new DocumentType
            {
                DocumentTypeName = name, Description = "about " + name, Status = 1, CreatedBy = 1, MetadataInfo = metadata.ToList(),
                Folders = folders.Select((f, i) => new Folder { UniqueFolderID = top + 1 + i, UniqueParentFolderID = i == 0 ? 0 : top + 1, FolderName = f }).ToList()
            }));
            return Master(m => m.GetDocumentTypes(new DocumentType())).lstDocumentTypes.Single(t => t.DocumentTypeName == name).DocumentTypeID;
        }

        /// <summary>A metadata field with the dropdown values given (their Value 10, 11, ...).</summary>
        public int SaveMetadata(string name, string type, params string[] values)
        {
            Master(m => m.SaveDocumentTypeMetadata(new Metadata { MetadataName = name, MetadataType = type, Status = 1, CreatedBy = 1,
                ListDropDownValue = values.Select((v, i) => new DropdownValueDomainEntity { Value = (10 + i).ToString(), Text = v }).ToList() }));
            return Master(m => m.GetMetaDataList(null, false)).Single(x => x.MetadataName == name).MetadataID;
        }

        public int SaveDepartment(string name, params int[] docTypes)
        {
            Master(m => m.SaveDepartment(new DepartmentDetails { DepartmentName = name, Description = "about " + name, Status = 1, CreatedBy = 1, SelectedDocTypes = docTypes }));
            return Master(m => m.GetDepartment(0)).Single(d => d.DepartmentName == name).DepartmentID;
        }

        public int SaveCountry(string name, params int[] departments)
        {
            Master(m => m.SaveCountry(new CountryDetails
            {
                CountryName = name, CountryDescription = "desc", Status = 1, CreatedBy = 1,
                ListDetartments = departments.Select(d => new DepartmentDetails { DepartmentID = d, Status = 1 }).ToList()
            }));
            return Master(m => m.GetCountryList(new ListCountryItems { CurrentPageIndex = 1, PageSize = 0 })).ListCountryItem.Single(c => c.CountryName == name).CountryID;
        }

        public int SaveBusinessUnit(string name, params int[] countries)
        {
            Master(m => m.SaveBusinessUnit(new BusinessUnit { BUName = name, Description = "about " + name, Status = 1, CreatedBy = 1, SelectedCountries = countries }));
            return Master(m => m.GetBusinessUnits()).Single(b => b.BUName == name).BusinessUnitID;
        }

        public int SaveUserGroup(string name, params RightsInUserGroup[] rights)
        {
            Master(m => m.SaveUserGroup(new UserGroup { Name = name, Status = 1, CreatedBy = 1, UserGroupType = 2, UserGroupRights = rights.ToList() }));
            return Master(m => m.GetAllActiveUserGroup()).Single(g => g.Name == name).UserGroupId;
        }

        /// <summary>The masters a document is filed under, saved with unique names: a document type "Type tag" with the metadata given
        /// with a folder Top and its sub-folder Sub, "Dept tag", "Country tag", "BU tag" and user group "Group tag".</summary>
        public class Place
        {
            public string Tag = Guid.NewGuid().ToString("N").Substring(0, 10);
            public int BU, Country, Department, DocType, Top, Sub, Group;
        }

        /// <summary>Fills p (Top the first folder, Sub the second); folders Top and Sub unless named.</summary>
        public T NewPlace<T>(T p, Metadata[] metadata, params string[] folders) where T : Place
        {
            if (folders.Length == 0) folders = new[] { "Top", "Sub" };
            p.DocType = SaveDocumentType("Type " + p.Tag, metadata, folders);
            var ids = Master(m => m.GetFoldersInDocType(p.DocType)).ToDictionary(f => f.FolderName, f => f.FolderID);
            (p.Top, p.Sub) = (ids[folders[0]], folders.Length > 1 ? ids[folders[1]] : 0);
            p.Department = SaveDepartment("Dept " + p.Tag, p.DocType);
            p.Country = SaveCountry("Country " + p.Tag, p.Department);
            p.BU = SaveBusinessUnit("BU " + p.Tag, p.Country);
            p.Group = SaveUserGroup("Group " + p.Tag);
            return p;
        }

        /// <summary>The table of SaveUserRights: UserID, BUID, CountryID, DepartmentID, DocumentTypeID, FolderID, IsRead, IsWrite.</summary>
        public static System.Data.DataTable Rights(params int[][] rows)
        {
            var table = new System.Data.DataTable();
            foreach (var name in new[] { "UserID", "BUID", "CountryID", "DepartmentID", "DocumentTypeID", "FolderID", "IsRead", "IsWrite" })
                table.Columns.Add(name, typeof(int));
            foreach (var row in rows) table.Rows.Add(row.Cast<object>().ToArray());
            return table;
        }

        /// <summary>The table SaveOnLineImageSizes and EditOnLineImageSizes take.</summary>
        public static System.Data.DataTable Sizes(params (int Id, string Height, string Width, string Prefix)[] sizes)
        {
            var table = new System.Data.DataTable();
            table.Columns.Add("OnlineImageID", typeof(int));
            table.Columns.Add("Height");
            table.Columns.Add("Width");
            table.Columns.Add("ImagePrefix");
            foreach (var s in sizes) table.Rows.Add(s.Id, s.Height, s.Width, s.Prefix);
            return table;
        }

        /// <summary>The first value of a SELECT run through the stand-in, values as @p0, @p1, ...</summary>
        public object Scalar(string sql, params object[] values)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        public int Id(string sql, params object[] values) => Convert.ToInt32(Scalar(sql, values));

        /// <summary>Runs SQL text through the stand-in, for rows that no job of the library writes.</summary>
        public void Execute(string sql, params object[] values) => Scalar(sql, values);

        public void Dispose() => server.Stop();
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<Database>
    {
    }
}
