/*
 * Search-related data access: search data for one document, business units for a user, all
 * document IDs, distinct metadata, and documents filtered by a user's rights, plus deleting a
 * document's index. Every method follows one pattern: fill the shared parameter array, open the
 * connection, run a stored procedure, then close the connection in a finally block that runs on
 * success and on failure. Queries hand back the raw DataTable, so the columns a caller sees are
 * set by each procedure.
 */
using System.Data;
using System.Data.SqlClient;
using FCL;

namespace DAL.SQL.Test_Search
{
    public class Test_Search : SqlHelper, DAL.Interfaces.Test_Search.ITest_Search
    {
        #region Private Members

        private SqlParameter[] @params;
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;


        #endregion
        #region Constructors and Destructors

        public Test_Search(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        #endregion

        /// <summary>
        /// The parameter is created with an explicit Int type and given its value afterwards, so
        /// its type does not depend on the argument.
        /// </summary>
        public DataTable GETSEARCHDATA(int intDocumentID)
        {
            DataTable dtDocuments = new DataTable();
            try
            {
                @params = new SqlParameter[]{                                                           
                                                new SqlParameter("@DocID", SqlDbType.Int)
                                           };
                @params[0].Value = intDocumentID;


                OpenConnection();

                dtDocuments  = ExecuteDataTable(SqlConstants.USP_GETSEARCHDATA, @params);
                return dtDocuments;
            }
            finally
            {
                CloseConnection();
            }
        }
        /// <summary>
        /// Looks up business units by user ID, with the same typed-parameter pattern as the
        /// search-data call.
        /// </summary>
        public DataTable GetBusinessUnitsList(int intUserID)
        {
            DataTable dtBusinessUnits = new DataTable();
            try
            {
                @params = new SqlParameter[]{                                                           
                                                new SqlParameter("@UserID", SqlDbType.Int)
                                           };
                @params[0].Value = intUserID;


                OpenConnection();

                dtBusinessUnits = ExecuteDataTable(SqlConstants.USP_GETBUSINESSUNITS, @params);
                return dtBusinessUnits;
            }
            finally
            {
                CloseConnection();
            }
            
        }



        /// <summary>
        /// Passes an empty parameter array, so the procedure is called with no arguments.
        /// </summary>
        public DataTable GetAllDocIDs()
        {
            DataTable dtDocIDs = new DataTable();
            
            try
            {
                @params = new SqlParameter[]{
                                               
                                           };


                OpenConnection();

                dtDocIDs = ExecuteDataTable(SqlConstants.USP_GETALLDOCIDS, @params);
                return dtDocIDs ;
            }
            finally
            {
                CloseConnection();
            }
            
        }







        /// <summary>
        /// Like the document ID query, it takes no parameters and returns the table the procedure
        /// builds.
        /// </summary>
        public DataTable GetDistinctMetaData()
        {
            DataTable dtMetaData = new DataTable();
            try
            {
                @params = new SqlParameter[]{
                
                                           };
                OpenConnection();
                dtMetaData = ExecuteDataTable(SqlConstants.usp_GetDistinctMetaData, @params);
                return dtMetaData;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Returns true only when the delete reports at least one affected row; any count of zero
        /// or less gives false, for example 0 when no row matched the ID.
        /// </summary>
        public bool DELETEDOCUMENTINDEX(int intDocumentID)
        {
            bool blnresults = false;
            try
            {
                @params = new SqlParameter[]{                                                           
                                                new SqlParameter("@DocID", SqlDbType.Int)
                                           };
                @params[0].Value = intDocumentID;


                OpenConnection();

                int intResult = ExecuteNonQuery(SqlConstants.USP_DELETEDOC, @params);
                if (intResult > 0)
                {
                    blnresults = true;
                }

                return blnresults;
            }
            finally
            {
                CloseConnection();
            }
            

        }


        /// <summary>
        /// Filters documents for a user by business unit, country, department and document type
        /// names, all sent as NVarChar; how each filter is matched is up to the procedure.
        /// </summary>
        public DataTable GETDOCUMENTONRIGHTS(int intUserID, string strBUName,string strCountryName, string strDepartmentName, string strDocumentTypeName)
        {
            DataTable dtDocuments = new DataTable();
            try
            {
                @params = new SqlParameter[]{                                                           
                                                new SqlParameter("@intUserID", SqlDbType.Int),
                                                new SqlParameter("@BUName",SqlDbType.NVarChar),
                                                new SqlParameter("@CountryName",SqlDbType.NVarChar),
                                                new SqlParameter("@DepartmentName",SqlDbType.NVarChar),
                                                new SqlParameter("@DocumentTypeName",SqlDbType.NVarChar)
                                           };
                @params[0].Value = intUserID;
                @params[1].Value = strBUName;
                @params[2].Value = strCountryName;
                // The filters are filled by position, so the order of the arguments decides which
                // filter gets which value.
                @params[3].Value = strDepartmentName;
                @params[4].Value = strDocumentTypeName;


                OpenConnection();

                dtDocuments = ExecuteDataTable(SqlConstants.USP_GETDOCONRIGHTS, @params);
                return dtDocuments;
            }
            finally
            {
                CloseConnection();
            }
        }
    }
}
