/*
 * Runs two user queries for the front end through stored procedures, on the connection and
 * transaction given by the factory. Both methods put their parameters in the shared @params field,
 * fill a DataSet through the inherited helper, and copy the rows of its first table into
 * UserManagementViewModelEntities items held in a UserViewModel. GetAllUsers also fills the pager
 * from the request and from an output parameter; GetDraftUserDetails sends five IDs of a draft. An
 * empty first table yields an empty user list rather than null.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Entities;
using Entities.DomainEntities;
using FCL;
using DAL.Interfaces.FrontEndUser;
using Entities.ViewModelEntities;
#endregion

namespace DAL.SQL.FrontEndUser
{
    /// <summary>
    /// Represents the implementation of IFrontEndUserAccess
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conatins methods to execute the following 
    ///   * User search
    ///   * Draft user details
    /// </para>
    /// </remarks>
    internal class FrontEndUserAccess : SqlHelper, IFrontEndUserAccess
    {
        /// <summary>
        /// Overwritten by each method; GetAllUsers reads its output slot after the call, so nothing
        /// may replace the array in between.
        /// </summary>
        private SqlParameter[] @params;
        private SqlDataReader reader;
        private DataSet dataSet;
        DataTable datatable;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrontEndUserAccess"/> class
        /// When implemented in a inherited class, the connection and transaction object needs to be similar to that of AbstractDataAccessFactory
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="transaction">The transaction.</param>
        public FrontEndUserAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // Stores the factory's connection and transaction as they are now; a transaction begun
            // on the factory later is not seen here.
            Connection = connection;
            Transaction = transaction;
        }

        public int test()
        {
            return 1;
        }
        /// <summary>
        /// To Get user list
        /// </summary>
        /// <param name="objSearchItem"></param>
        /// <returns></returns>
        public UserViewModel GetAllUsers(UserSearchItem objSearchItem)
        {
            var objNewUsers = new UserViewModel();
            var lstSysUsers = new List<UserManagementViewModelEntities>();
            // The caller's PageSize is overwritten with 1000 on the passed object itself, so 1000
            // is sent to the procedure, echoed into the pager and left on objSearchItem
            // afterwards.
            objSearchItem.PageSize = 1000;
            @params = new SqlParameter[12];
            @params[0] = new SqlParameter("@UserName", objSearchItem.UserName);
            @params[1] = new SqlParameter("@FirstName", objSearchItem.FirstName);
            @params[2] = new SqlParameter("@LastName", objSearchItem.LastName);
            @params[3] = new SqlParameter("@EmailID", objSearchItem.Email);
            @params[4] = new SqlParameter("@SortBy", objSearchItem.SortBy);
            @params[5] = new SqlParameter("@SortOrder", objSearchItem.SortOrder);
            @params[6] = new SqlParameter("@PageNo", objSearchItem.PageIndex);
            @params[7] = new SqlParameter("@PageSize", objSearchItem.PageSize);
            @params[8] = new SqlParameter("@UserId", objSearchItem.UserId);
            // An output parameter with no input value; the procedure writes it and the value is
            // read after execution into Pagger.TotalRecords.
            @params[9] = new SqlParameter("@PageCount", SqlDbType.Int);
            @params[9].Direction = ParameterDirection.Output;
            @params[10] = new SqlParameter("@DocID", objSearchItem.DocID);
            @params[11] = new SqlParameter("@AssetType", objSearchItem.AssetType);
            OpenConnection();
            var ds = new DataSet();
            try
            {
                // OpenConnection is called before the try, and the finally calls CloseConnection
                // even when the procedure throws.
                ds = ExecuteDataSet(SqlConstants.GetAllUsers, @params);
            }
            finally
            {
                CloseConnection();
            }
            // Read only after execution, once the output value is filled in; a null Value converts
            // to 0, while DBNull throws.
            objNewUsers.Pagger.TotalRecords = Convert.ToInt32(@params[9].Value);
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dataRow in ds.Tables[0].Rows)
                {
                    // StatusName follows Status: 1 gives "Active", any other value, such as 0 or
                    // 2, gives "Deactive".
                    lstSysUsers.Add(new UserManagementViewModelEntities
                    {
                        SerialNumber = Convert.ToInt32(dataRow["RowNumber"]),                        
                        UserName = Convert.ToString(dataRow["UserName"]),
                        UserId = Convert.ToInt32(dataRow["UserId"]),
                        FirstName = Convert.ToString(dataRow["FirstName"]),
                        LastName = Convert.ToString(dataRow["LastName"]),
                        EmailID = Convert.ToString(dataRow["Email"]),
                        Status = Convert.ToInt32(dataRow["Status"]),
                        StatusName = Convert.ToInt32(dataRow["Status"]) == 1 ? "Active" : "Deactive"

                    });
                }
            }
            // The pager echoes the request's index and sort settings, so PageSize here is always
            // the 1000 set above.
            objNewUsers.Pagger.PageIndex = objSearchItem.PageIndex;
            objNewUsers.Pagger.SortBy = objSearchItem.SortBy;
            objNewUsers.Pagger.SortOrder = objSearchItem.SortOrder;
            objNewUsers.Pagger.PageSize = objSearchItem.PageSize;

            objNewUsers.lstVMUsers = lstSysUsers;

            return objNewUsers;
        }

        

        /// <summary>
        /// To Get user Details of Draft Users
        /// </summary>
        /// <param name="objNewDocumentDomainEntity"></param>
        /// <returns></returns>
        public UserViewModel GetDraftUserDetails(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            var objNewUsers = new UserViewModel();
            var lstSysUsers = new List<UserManagementViewModelEntities>();
            @params = new SqlParameter[5];
            @params[0] = new SqlParameter("@BUID", objNewDocumentDomainEntity.BusinessUnitID);
            @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryID);
            @params[2] = new SqlParameter("@DepartmentID", objNewDocumentDomainEntity.DepartmentID);
            @params[3] = new SqlParameter("@DocumentTypeID", objNewDocumentDomainEntity.DocumentTypeID);
            @params[4] = new SqlParameter("@DraftID", objNewDocumentDomainEntity.ID);
            OpenConnection();
            var ds = new DataSet();
            ds = ExecuteDataSet(SqlConstants.spGetDraftUserDetails, @params);            
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dataRow in ds.Tables[0].Rows)
                {
                    // Email comes from the EmailID column here, not Email as in GetAllUsers;
                    // IsDraft is set from the input's draft ID, not the row, so every item carries
                    // the same value.
                    lstSysUsers.Add(new UserManagementViewModelEntities
                    {
                        UserName = Convert.ToString(dataRow["UserName"]),
                        UserId = Convert.ToInt32(dataRow["UserId"]),
                        FirstName = Convert.ToString(dataRow["FirstName"]),
                        LastName = Convert.ToString(dataRow["LastName"]),
                        EmailID = Convert.ToString(dataRow["EmailID"]),
                        IsAssigned = Convert.ToInt32(dataRow["IsAssigned"]),
                        IsDraft = objNewDocumentDomainEntity.ID
                    });
                }
            }

            // No pager values are set here, only the user list, which is empty when no rows came
            // back.
            objNewUsers.lstVMUsers = lstSysUsers;

            return objNewUsers;
        }

    }
}
