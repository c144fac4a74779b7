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

        /// <summary>
        /// Adds a user with a new unique name through IUser.AddADUserIntoDB and returns it.
        /// </summary>
        public User AddUser(SQLDataAccessFactory factory, int userGroupId = 0)
        {
            var user = new User
            {
                UserName = "user" + Guid.NewGuid().ToString("N"),
                FirstName = "Ada",
                LastName = "Lovelace",
                EmailID = "ada@example.org",
                CreatedBy = 1,
                UserTypeId = 2,
                SelectedDateFormat = "3",
                UserGroupID = userGroupId,
                Password = "secret"
            };
            user.UserID = factory.GetUserInterface().AddADUserIntoDB(user);
            return user;
        }

        /// <summary>Calls one master job on a factory of its own (some jobs leave their reader open).</summary>
        public T Master<T>(Func<IMasterAccess, T> job)
        {
            using (var factory = Factory()) return job(factory.GetMasterInterface());
        }

        // Master rows made through IMasterAccess's saves, each returning the new row's id (found
        // by its name, which the caller makes unique).

        /// <summary>A document type with the folders named: the first a root, the others in it.</summary>
        public int SaveDocumentType(string name, params string[] folders)
        {
            int top = Master(m => m.GetMaxUniqueFolderIDInDocType());
            Master(m => m.SaveDocumentType(new DocumentType
            {
                DocumentTypeName = name, Description = "about " + name, Status = 1, CreatedBy = 1,
                Folders = folders.Select((f, i) => new Folder { UniqueFolderID = top + 1 + i, UniqueParentFolderID = i == 0 ? 0 : top + 1, FolderName = f }).ToList()
            }));
            return Master(m => m.GetDocumentTypes(new DocumentType())).lstDocumentTypes.Single(t => t.DocumentTypeName == name).DocumentTypeID;
        }

        public int SaveMetadata(string name, string type)
        {
            Master(m => m.SaveDocumentTypeMetadata(new Metadata { MetadataName = name, MetadataType = type, Status = 1, CreatedBy = 1 }));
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

        /// <summary>
        /// Runs SQL text through the stand-in, for rows that no job of the library writes.
        /// </summary>
        public void Execute(string sql, params SqlParameter[] parameters)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.AddRange(parameters);
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        public void Dispose() => server.Stop();
    }

    [CollectionDefinition("Database")]
    public class DatabaseCollection : ICollectionFixture<Database>
    {
    }
}
