using System;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.Department;
using Entities.DomainEntities;
using FCL;

namespace DAL.SQL.Department
{
    /// <summary>
    /// class defined from IDepartmentAccess containing the methods defined in it's interface
    /// </summary>
    internal class DepartmentAccess : SqlHelper, IDepartmentAccess
    {
        #region Variables

        /// <summary>
        /// holds the sqlparameter structure from the .NET framework
        /// </summary>
        private SqlParameter[] @params;

        /// <summary>
        /// object of sqldatareader class from .NET framework
        /// </summary>
        private SqlDataReader reader;

        /// <summary>
        /// object of the dataSet class from .NET framework
        /// </summary>
        private DataSet dataSet;

        /// <summary>
        /// object of the dataTable class from .NET framework
        /// </summary>
        private DataTable datatable;

        #endregion

        /// <summary>
        /// Constructor of the DepartmentAccess Class 
        /// </summary>
        public DepartmentAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // The connection and transaction come from the caller and are kept on the base helper,
            // so the department insert and delete can share a caller's transaction.
            Connection = connection;
            Transaction = transaction;
        }

        #region Methods

        /// <summary>
        /// Insert details to Department table using stored procedure
        /// </summary>
        /// <param name="department">Entity object containg value to be inserted</param>
        /// <returns>result of the outputresult integer variable</returns>
        public int CreateDepartment(DepartmentDetails department)
        {
            try
            {
                // The array has seven slots and the output parameter is read back from index 6, so
                // that index must stay in step with the slot assigned below.
                @params = new SqlParameter[7];

                @params[0] = new SqlParameter("@BusinessUnitID", SqlDbType.Int);
                @params[0].Value = department.BusinessUnitID;

                @params[2] = new SqlParameter("@DepartmentName", SqlDbType.VarChar);
                @params[2].Value = department.DepartmentName;

                @params[3] = new SqlParameter("@DepartmentDescription", SqlDbType.VarChar);
                @params[3].Value = department.Description;

                @params[4] = new SqlParameter("@Status", SqlDbType.Int);
                @params[4].Value = department.Status;

                @params[5] = new SqlParameter("@CreatedBy", SqlDbType.Int);
                @params[5].Value = department.CreatedBy;

                // The procedure writes its result code into @OutResult. The value is only
                // available after ExecuteNonQuery returns, which is why it is read after the call.
                @params[6] = new SqlParameter("@OutResult", SqlDbType.Int);
                @params[6].Direction = ParameterDirection.Output;

                OpenConnection();
                ExecuteNonQuery(SqlConstants.USP_InsertDepartment, Array.FindAll(@params, p => p != null));
                // If the procedure leaves @OutResult as NULL, Convert.ToInt32 turns DBNull into an
                // exception rather than 0.
                return Convert.ToInt32(@params[6].Value);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Delete a department using stored procedure
        /// </summary>
        /// <param name="DepartmentId">DepartmentId Int</param>
        /// <returns>returns the output variable value</returns>
        public int DeleteDepartment (int DepartmentId)
        {
          try 
	        {	        
		          // Two slots: index 0 holds the ID going in and index 1 holds the result code
		          // coming out. The return value below reads index 1.
		          @params = new SqlParameter[2];
                    @params[0] = new SqlParameter("@DepartmentID", SqlDbType.Int);
                    @params[0].Value = DepartmentId;

                    @params[1] = new SqlParameter("@OutResult", SqlDbType.Int);
                    @params[1].Direction = ParameterDirection.Output;

                    OpenConnection();
                    ExecuteNonQuery(SqlConstants.USP_DeleteDepartment, @params);
                    return Convert.ToInt32(@params[1].Value);
	        }
	        finally
	        {
                CloseConnection();
	        }
        }
        #endregion
    }
}
