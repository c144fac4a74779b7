/*
 * Holds a caller-supplied database connection and transaction for front-end search access, and
 * offers one method that returns a fixed value.
 */
using System.Data;
using System.Data.SqlClient;

namespace DAL.SQL.FrontEndUser.Search 
{
    class SearchAccess : SqlHelper, Interfaces.FrontEndUser.Search.ISearchAccess
    {
        SqlParameter[] @params;
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;

        /// <summary>
        /// Both objects come from the caller and are only assigned to inherited properties; nothing
        /// is opened here.
        /// </summary>
        public SearchAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        /// <summary>
        /// Returns the constant 1 whatever the state.
        /// </summary>
        public int test() 
        {
            return 1;
        }
    }
}
