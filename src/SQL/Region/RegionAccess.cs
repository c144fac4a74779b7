/*
 * Region data access on the shared SQL helper; it only stores the connection and transaction
 * passed in and declares no queries of its own.
 */
using System.Data;
using System.Data.SqlClient;
using FCL;
namespace DAL.SQL.Region
{
    public class RegionAccess : SqlHelper, DAL.Interfaces.Region.IRegionAccess
    {
        #region Private Members

        private SqlParameter[] @params;
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;


        #endregion
        #region Constructors and Destructors

        public RegionAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        #endregion
    }
}
