using System;
using System.Data.SqlClient;
using DAL;
using Entities.DomainEntities;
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
