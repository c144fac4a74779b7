/*
 * Checks the factory's transaction calls. Committing with no transaction begun throws. A
 * rolled-back insert leaves no user while a committed one stays. Terminating the connection
 * mid-transaction discards the insert and ends the transaction.
 */
using System;
using DAL;
using Xunit;

namespace Tests
{
    [Collection("Database")]
    public class TransactionTests
    {
        private readonly Database db;

        public TransactionTests(Database db)
        {
            this.db = db;
        }

        [Fact]
        public void CommitWithoutBeginThrows()
        {
            // This factory is built straight from a connection string rather than the shared
            // fixture. No BeginTransaction precedes the commit, so the call must fail with the
            // message checked below.
            using (var factory = new SQLDataAccessFactory("Server=127.0.0.1,1;Encrypt=false"))
            {
                var error = Assert.Throws<Exception>(() => factory.CommitTransaction());
                Assert.Equal("Transaction to commit does not exist.", error.Message);
            }
        }

        [Fact]
        public void RollbackUndoesAWriteAndCommitKeepsIt()
        {
            using (var factory = db.Factory())
            {
                factory.BeginTransaction();
                var rolledBack = db.AddUser(factory);
                factory.RollbackTransaction();

                factory.BeginTransaction();
                var committed = db.AddUser(factory);
                factory.CommitTransaction();

                var logIn = factory.GetLogInInterface();
                // GetUserID answers 0 for a user name with no row, which shows the rolled-back
                // insert is gone.
                Assert.Equal(0, logIn.GetUserID(rolledBack.UserName));
                Assert.Equal(committed.UserID, logIn.GetUserID(committed.UserName));
                Assert.False(factory.IsTransactionStarted);

                // An error path's TerminateConnection rolls the transaction back and ends it.
                factory.BeginTransaction();
                var terminated = db.AddUser(factory);
                // TerminateConnection is non-public, so it is reached by reflection on
                // AbstractDataAccessFactory.
                typeof(AbstractDataAccessFactory).GetMethod("TerminateConnection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(factory, null);
                Assert.Equal("Transaction to Rollback does not exist.", Assert.Throws<Exception>(() => factory.RollbackTransaction()).Message);
                Assert.Equal(0, logIn.GetUserID(terminated.UserName));
            }
        }
    }
}
