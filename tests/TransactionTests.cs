using System;
using DAL;
using Xunit;

namespace Tests
{
    public class TransactionTests
    {
        [Fact]
        public void CommitWithoutBeginThrows()
        {
            using (var factory = new SQLDataAccessFactory("Server=127.0.0.1,1;Encrypt=false"))
            {
                var error = Assert.Throws<Exception>(() => factory.CommitTransaction());
                Assert.Equal("Transaction to commit does not exist.", error.Message);
            }
        }
    }
}
