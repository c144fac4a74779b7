using System;
using DAL;
using Entities.DomainEntities;

namespace Example
{
    /// <summary>
    /// Adds a user through the library, logs it in and prints what came back.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string connectionString = args.Length > 0 ? args[0]
                : "Server=127.0.0.1,1433;Database=backend;User Id=backend;Password=backend;Encrypt=false";

            // The using block disposes the factory after both calls, and also when either of them
            // throws.
            using (var factory = new SQLDataAccessFactory(connectionString))
            {
                var user = new User
                {
                    UserName = "jsmith",
                    FirstName = "John",
                    LastName = "Smith",
                    EmailID = "jsmith@example.org",
                    UserTypeId = 1,
                    SelectedDateFormat = "1",
                    Password = "secret"
                };
                int userId = factory.GetUserInterface().AddADUserIntoDB(user);
                Console.WriteLine($"Added user {user.UserName} with id {userId}");

                // Only the user name is passed here; the password comparison is done in the
                // printout below.
                Login login = factory.GetLogInInterface().IsAuthenticated(user.UserName);
                Console.WriteLine($"Logged in {login.FirstName} {login.LastName} (id {login.UserID}), password {(login.Password == user.Password ? "matches" : "does not match")}");
            }
        }
    }
}
