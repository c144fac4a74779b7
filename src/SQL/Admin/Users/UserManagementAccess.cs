/*
 * Runs the user-administration database calls: adding a directory-sourced user, looking up an
 * authentication value, paged user search, reading, updating and deleting one user, listing the
 * business hierarchy and folder tree, inserting dynamic control pairs, and saving, reading and
 * assigning rights. Most public methods build an SqlParameter array in the shared @params field,
 * open the connection held by the SqlHelper base, run one stored procedure, and close the
 * connection in a finally block. Results come either from output parameters read back by array
 * index after execution, or from mapping result rows into entity objects. The @params and reader
 * fields are replaced on every call, so two calls running at once on one instance would share
 * them.
 */
using DAL.Interfaces.UserManagement;
using Entities.DomainEntities;
using Entities.ViewModelEntities;
using FCL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Linq;
using Entities.ViewModelEntities.Favourite;


namespace DAL.SQL.Admin.Users
{
    /// <summary>
    /// The unqualified OpenConnection, CloseConnection, Execute* and Get*Value calls come from the
    /// SqlHelper base, which also holds the Connection and Transaction properties set by the
    /// constructor.
    /// </summary>
    public class UserManagementAccess : SqlHelper, IUserManagementAccess
    {

        /// <summary>
        /// Holds the parameter array of the most recent call; output values are read back from it
        /// by position after the procedure runs, so the index used when reading must match the
        /// index used when building.
        /// </summary>
        SqlParameter[] @params;
        /// <summary>
        /// Shared data reader used by UserGetById and GetCustomHirarchy, each of which closes it in
        /// its finally block before closing the connection.
        /// </summary>
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;

        /// <summary>
        /// Stores the given connection and transaction on the base class; InsertDynamicControl
        /// attaches this Transaction to its own command, so its inserts take part in whatever
        /// transaction, or none, was passed here.
        /// </summary>
        public UserManagementAccess(IDbConnection connection, IDbTransaction transaction)
        {
            this.Connection = connection;
            this.Transaction = transaction;
        }

        /// <summary>
        /// This function is used to Add Session user in Database, if as an AD user is logging for the first time from the AD.
        /// </summary>
        /// <param name="objUser"></param>
        /// <returns></returns>
        public int AddADUserIntoDB(User objUser)
        {
            try
            {
                // Twelve parameters; @Status is fixed at 1 rather than taken from the user, and
                // GetAllUsers later shows status 1 as "Active", so a newly added directory user is
                // stored in that state.
                @params = new SqlParameter[12];
                @params[0] = new SqlParameter("@UserName", objUser.UserName);
                @params[1] = new SqlParameter("@FirstName", objUser.FirstName);
                @params[2] = new SqlParameter("@LastName", objUser.LastName);
                @params[3] = new SqlParameter("@Address", objUser.Address);
                @params[4] = new SqlParameter("@PhoneNo", objUser.PhoneNo);
                @params[5] = new SqlParameter("@EmailID", objUser.EmailID);
                @params[6] = new SqlParameter("@Status", 1);
                @params[6].DbType = DbType.Int32;
                @params[7] = new SqlParameter("@CreatedBy", objUser.CreatedBy);
                @params[7].DbType = DbType.Int32;
                @params[8] = new SqlParameter("@UserTypeId", objUser.UserTypeId);
                @params[8].DbType = DbType.Int32;
                // Output parameter filled by the procedure; its value is what this method returns.
                @params[9] = new SqlParameter("@OutResult", SqlDbType.Int);
                @params[9].Direction = ParameterDirection.Output;
                @params[10] = new SqlParameter("@SelectedDateFormat", objUser.SelectedDateFormat);
                @params[11] = new SqlParameter("@UserGroupID", objUser.UserGroupID);


                OpenConnection();

                ExecuteNonQuery(SqlConstants.SP_AddADUserIntoDB, @params);

                // Read only after ExecuteNonQuery has run; if the procedure never sets @OutResult
                // the value is DBNull and Convert.ToInt32 throws InvalidCastException.
                return Convert.ToInt32(@params[9].Value);
            }
            finally
            {
                // No catch block, so any database error still propagates to the caller after the
                // connection is closed.
                CloseConnection();
            }
        }

        /// <summary>
        /// This function is used to return the authentication value stored for the username passed.
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        public string IsAuthenticated(string userName)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@userName", userName);
                OpenConnection();
                // ExecuteScalar yields the first column of the first row, or null when there is no
                // row.
                object objData = ExecuteScalar(SqlConstants.spAuthenticateUser, @params);
                // Both the no-row case (null) and a SQL NULL (DBNull, whose ToString is empty)
                // come back as an empty string, so callers cannot tell them apart.
                return (objData != null) ? objData.ToString() : "";
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// This function is used to get the list of users based on selected search criteria.
        /// </summary>
        /// <param name="UserName"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public List<User> SearchUsers(string sortBy, string Sorder, int PageNo, int pageSize, string UserName, string firstName, string lastName, string email, out  double recordCount)
        {
            DataTable dt = new DataTable();
            // The User object is only a holder for lstUsers; the list itself is what the method
            // returns.
            User objUser = new User();
            objUser.lstUsers = new List<User>();
            try
            {
                @params = new SqlParameter[9];
                // A null filter is sent as DBNull.Value so the procedure receives SQL NULL for it;
                // an empty string is passed through unchanged and is not treated as missing.
                @params[0] = new SqlParameter("@UserName", UserName != null ? UserName : (object)DBNull.Value);
                @params[1] = new SqlParameter("@FirstName", firstName != null ? firstName : (object)DBNull.Value);
                @params[2] = new SqlParameter("@LastName", lastName != null ? lastName : (object)DBNull.Value);
                @params[3] = new SqlParameter("@EmailID", email != null ? email : (object)DBNull.Value);
                @params[4] = new SqlParameter("@SortBy", sortBy);
                @params[5] = new SqlParameter("@Sorder", Sorder);
                @params[6] = new SqlParameter("@PageNo", PageNo);
                @params[6].SqlDbType = SqlDbType.Int;
                @params[7] = new SqlParameter("@PageSize", pageSize);
                @params[7].SqlDbType = SqlDbType.Int;
                // @PageCount is output-only; after execution it is copied into recordCount as a
                // double.
                @params[8] = new SqlParameter("@PageCount", SqlDbType.Int);
                @params[8].Direction = ParameterDirection.Output;
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.SP_SearchUser, @params);
                // recordCount is set only once the procedure has run, and if ExecuteDataTable
                // throws the exception leaves the method before the out value is used.
                recordCount = Convert.ToDouble(@params[8].Value);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // RowNumber, userID and Status go through Convert.ToInt32, so a NULL in any of
                    // them throws; the string columns use ToString, which turns NULL into an empty
                    // string. Note the source column is Email while the property is EmailID.
                    objUser.lstUsers.Add(new User() { SerialNumber = Convert.ToInt32(dt.Rows[i]["RowNumber"]), UserID = Convert.ToInt32(dt.Rows[i]["userID"]), UserName = dt.Rows[i]["userName"].ToString(), FirstName = dt.Rows[i]["FirstName"].ToString(), LastName = dt.Rows[i]["LastName"].ToString(), EmailID = dt.Rows[i]["Email"].ToString(), Status = Convert.ToInt32(dt.Rows[i]["Status"]) });
                }
                return objUser.lstUsers;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// This function is used to get the details of a user based on his user ID.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public User UserGetById(int userId)
        {
            // Created up front so that when no row matches, a User with default values is returned
            // instead of null.
            User objUser = new User();
            try
            {
                @params = new SqlParameter[1];
                // The parameter type is set explicitly to Int before the value is assigned.
                @params[0] = new SqlParameter("@UserID", SqlDbType.Int);
                @params[0].Value = userId;
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetUserById, @params);
                // Only the first row is read; any further rows for the same id are ignored.
                if (reader.HasRows)
                {
                    reader.Read();
                    objUser.UserID = GetIntegerValue(reader, "UserID");
                    objUser.UserName = GetStringValue(reader, "UserName");
                    objUser.FirstName = GetStringValue(reader, "FirstName");
                    objUser.LastName = GetStringValue(reader, "LastName");
                    objUser.EmailID = GetStringValue(reader, "EmailID");
                    // Status is read as a Boolean into StatusForEdit; UpdateUserDetails turns it
                    // back into 1 or 0 when saving.
                    objUser.StatusForEdit = GetBooleanValue(reader, "Status");
                    objUser.Address = GetStringValue(reader, "Address");
                    objUser.PhoneNo = GetStringValue(reader, "PhoneNo");
                    // The column is SelectedFormat, not SelectedDateFormat.
                    objUser.SelectedDateFormat = GetStringValue(reader, "SelectedFormat");
                    objUser.UserGroupID = GetIntegerValue(reader, "UserGroupID");
                    objUser.UserGroupName = GetStringValue(reader, "GroupName");
                }
            }
            finally
            {
                // The reader is closed before CloseConnection so it has finished with the
                // connection before the connection is released.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            return objUser;
        }

        /// <summary>
        /// Used to Fill the User Rights Grid
        /// </summary>
        /// <returns></returns>
        public List<CustomHirarchy> GetCustomHirarchy()
        {
            List<CustomHirarchy> lstCustomHirarchy = new List<CustomHirarchy>();
            try
            {
                // An empty array: this procedure takes no arguments.
                @params = new SqlParameter[0];
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetCustomHirarchy, @params);
                // When the procedure returns no rows, the method returns an empty list rather than
                // null.
                if (reader.HasRows)
                {

                    CustomHirarchy objCustomHirarchy = null;

                    while (reader.Read())
                    {
                        // A fresh object for every row, so list entries never share one instance.
                        objCustomHirarchy = new CustomHirarchy();


                        objCustomHirarchy.BusinessUnitID = GetIntegerValue(reader, "BusinessUnitID");
                        objCustomHirarchy.BUName = GetStringValue(reader, "BUName");
                        objCustomHirarchy.CountryID = GetIntegerValue(reader, "CountryID");
                        objCustomHirarchy.CountryName = GetStringValue(reader, "CountryName");
                        objCustomHirarchy.DepartmentID = GetIntegerValue(reader, "DepartmentID");
                        objCustomHirarchy.DepartmentName = GetStringValue(reader, "DepartmentName");
                        objCustomHirarchy.DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID");
                        objCustomHirarchy.DocumentTypeName = GetStringValue(reader, "DocumentTypeName");

                        lstCustomHirarchy.Add(objCustomHirarchy);
                    }
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            return lstCustomHirarchy;
        }

        /// <summary>
        /// This function is used to update the user details based on the arguments passed.
        /// </summary>
        /// <param name="userEntity"></param>
        /// <returns></returns>
        public int UpdateUserDetails(User userEntity)
        {
            try
            {
                @params = new SqlParameter[8];
                @params[0] = new SqlParameter("@UserId", SqlDbType.Int);
                @params[0].Value = userEntity.UserID;
                @params[1] = new SqlParameter("@Address", SqlDbType.VarChar);
                @params[1].Value = userEntity.Address;
                @params[2] = new SqlParameter("@PhoneNo", SqlDbType.VarChar);
                @params[2].Value = userEntity.PhoneNo;
                @params[3] = new SqlParameter("@Status", SqlDbType.Int);
                // Maps the Boolean back to the integer the procedure expects: true sends 1, false
                // sends 0. A user loaded by UserGetById with Status 1 therefore round-trips as 1.
                if (userEntity.StatusForEdit == true)
                {
                    @params[3].Value = 1;
                }
                else
                {
                    @params[3].Value = 0;
                }
                @params[4] = new SqlParameter("@UpdatedBy", SqlDbType.Int);
                @params[4].Value = userEntity.UpdatedBy;
                @params[5] = new SqlParameter("@OutResult", SqlDbType.Int);
                @params[5].Direction = ParameterDirection.Output;
                // Declared as Int while UserGetById reads the same value as a string, so
                // SelectedDateFormat must hold a numeric string; a non-numeric value fails to
                // convert when the command runs.
                @params[6] = new SqlParameter("@SelectedDateFormat", SqlDbType.Int);
                @params[6].Value = userEntity.SelectedDateFormat;
                @params[7] = new SqlParameter("@UserGroupID", userEntity.UserGroupID);
                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_UpdateUser, @params);
                // The returned number is the procedure's @OutResult, not the count of affected
                // rows.
                return Convert.ToInt32(@params[5].Value);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// This function is used to delete a user based on his user ID.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public int DeleteUser(int userId)
        {
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@userid", SqlDbType.Int);
                @params[0].Value = userId;
                @params[1] = new SqlParameter("@OutResult", SqlDbType.Int);
                @params[1].Direction = ParameterDirection.Output;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_DeleteUser, @params);
                // As with the update, the result is the @OutResult value set by the procedure
                // rather than a row count.
                return Convert.ToInt32(@params[1].Value);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// This function is used to get the Folder Structure based on the department ID.
        /// </summary>
        /// <param name="DepatId"></param>
        /// <returns></returns>
        public List<FolderStructure> GetFolderStructure(int DepatId)
        {
            List<FolderStructure> lst = new List<FolderStructure>();
            FolderStructure objFolderStructure;
            DataTable dt = new DataTable();
            try
            {
                @params = new SqlParameter[1];
                // The department id is sent as Int32.
                @params[0] = new SqlParameter("@DepartmentID", DepatId);
                @params[0].DbType = DbType.Int32;

                OpenConnection();

                dt = ExecuteDataTable(SqlConstants.SP_FolderStructure, @params);

                // FolderID, ParentFolderID and DepartmentID use Convert.ToInt32, so a NULL in any
                // of them, such as a root folder with no parent, throws; the name columns turn
                // NULL into an empty string.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    objFolderStructure = new FolderStructure();

                    objFolderStructure.FolderID = Convert.ToInt32(dt.Rows[i]["FolderID"]);
                    objFolderStructure.ParentFolderID = Convert.ToInt32(dt.Rows[i]["ParentFolderID"]);
                    // The column name contains a space and must match the procedure's output
                    // exactly.
                    objFolderStructure.FolderName = dt.Rows[i]["Folder Name"].ToString();
                    objFolderStructure.ParentFolderName = dt.Rows[i]["ParentFolderName"].ToString();
                    objFolderStructure.DepartmentID = Convert.ToInt32(dt.Rows[i]["DepartmentID"]);
                    lst.Add(objFolderStructure);
                }

                return lst;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Value holds pairs separated by '$', with the two halves of each pair separated by ';'.
        /// For example, "a;1$b;2" inserts (a,1) then (b,2), and "a;1" inserts one pair. Parts after
        /// a second ';' are ignored.
        /// </summary>
        public string InsertControlValue(string Value)
        {
            string[] controlvalue = null;
            string[] pairValues = null;
            try
            {
                OpenConnection();
                // Any failure inside the try, including a null Value or an item with no ';' (where
                // index 1 is out of range), is caught and turned into the string "Error". Pairs
                // inserted before the failing item have already been executed; for example, "a;1$"
                // inserts (a,1) and then fails on the empty last item.
                if (Value.Contains("$"))
                {
                    string[] splitarray = Value.Split('$');
                    foreach (string item in splitarray)
                    {
                        pairValues = item.Split(';');
                        OpenConnection();
                        InsertDynamicControl(pairValues[0], pairValues[1]);
                    }
                }
                else
                {
                    controlvalue = Value.Split(';');
                    OpenConnection();
                    InsertDynamicControl(controlvalue[0], controlvalue[1]);
                }
            }
            catch (Exception)
            {
                // The return inside catch still runs the finally block, so the connection is
                // closed on this path too.
                return "Error";
            }
            finally
            {
                CloseConnection();
            }
            // Reached only if every pair was inserted without an exception.
            return "record saved sucessfully";
        }

        /// <summary>
        /// Runs a parameterized text command directly on the Connection instead of through the
        /// SqlHelper execute methods, and returns the affected-row count, which InsertControlValue
        /// does not use.
        /// </summary>
        private int InsertDynamicControl(string firstValue, string secondValue)
        {
            using (IDbCommand command = Connection.CreateCommand())
            {
                // There is no column list, so the two values fill the DynamicControl columns in
                // table order; the table must have exactly two insertable columns, in that order.
                command.CommandText = "Insert into DynamicControl values (@Value1, @Value2)";
                command.CommandType = CommandType.Text;
                // Binds the command to the transaction from the constructor, because a command on
                // a connection with an open transaction must reference that transaction.
                command.Transaction = Transaction;

                IDbDataParameter first = command.CreateParameter();
                first.ParameterName = "@Value1";
                first.Value = firstValue;
                command.Parameters.Add(first);

                IDbDataParameter second = command.CreateParameter();
                second.ParameterName = "@Value2";
                second.Value = secondValue;
                command.Parameters.Add(second);

                // The using block disposes the command after execution, whether or not it throws.
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// This function is used to Save User Rights.
        /// </summary>
        /// <param name="dtrights"></param>
        /// <returns></returns>
        public int SaveUserRights(DataTable dtrights)
        {
            try
            {
                @params = new SqlParameter[1];
                // Structured marks a table-valued parameter, so the DataTable's columns must match
                // the procedure's table type in order and in compatible types.
                @params[0] = new SqlParameter("@dtrights_TVP", SqlDbType.Structured);
                @params[0].Value = dtrights;

                OpenConnection();

                // Returns the helper's ExecuteNonQuery result directly; this procedure has no
                // output parameter.
                return ExecuteNonQuery(SqlConstants.SP_SaveUserRights, @params);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// This function is used to Get User Rights
        /// </summary>
        /// <param name="UserId"></param>
        /// <returns></returns>
        public IList<UserRights> GetUserRigths(int UserId)
        {
            DataTable dt = new DataTable();
            List<UserRights> lstUserRigths = new List<UserRights>();
            try
            {
                @params = new SqlParameter[1];
                // The type is inferred from the boxed int, which gives Int.
                @params[0] = new SqlParameter("@UserID", UserId);

                OpenConnection();

                dt = ExecuteDataTable(SqlConstants.SP_GetUserRights, @params);

                // An empty table skips the loop and returns an empty list.
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Nullable id columns become 0 and nullable flags become false, so 0
                        // stands for "not set" in the result. UserId and Status have no NULL check
                        // and throw if NULL. The column BUID feeds BusinessUnitID.
                        lstUserRigths.Add(new UserRights()
                        {
                            UserId = Convert.ToInt32(dt.Rows[i]["UserId"]),
                            BusinessUnitID = dt.Rows[i].IsNull("BUID") ? 0 : Convert.ToInt32(dt.Rows[i]["BUID"]),
                            CountryID = dt.Rows[i].IsNull("CountryID") ? 0 : Convert.ToInt32(dt.Rows[i]["CountryID"]),
                            DepartmentID = dt.Rows[i].IsNull("DepartmentID") ? 0 : Convert.ToInt32(dt.Rows[i]["DepartmentID"]),
                            DocumentTypeID = dt.Rows[i].IsNull("DocumentTypeID") ? 0 : Convert.ToInt32(dt.Rows[i]["DocumentTypeID"]),
                            FolderID = dt.Rows[i].IsNull("FolderID") ? 0 : Convert.ToInt32(dt.Rows[i]["FolderID"]),
                            IsRead = dt.Rows[i].IsNull("IsRead") ? false : Convert.ToBoolean(dt.Rows[i]["IsRead"]),
                            IsWrite = dt.Rows[i].IsNull("IsWrite") ? false : Convert.ToBoolean(dt.Rows[i]["IsWrite"]),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"])
                        });
                    }
                }
                return lstUserRigths;
            }
            finally
            {
                CloseConnection();
            }
        }


        /// <summary>
        /// This function is used to assign User Rights
        /// </summary>
        /// <param name="objUserRight"></param>
        /// <returns></returns>
        public int AssignRightsFromRightTemplate(UserRights objUserRight)
        {
            int count = 0;
            try
            {
                @params = new SqlParameter[3];
                // Uses RightUserId and RightTemplateId from the rights object, not its UserId.
                @params[0] = new SqlParameter("@UserID", objUserRight.RightUserId);
                @params[1] = new SqlParameter("@RightTemplateID", objUserRight.RightTemplateId);
                @params[2] = new SqlParameter("@CreatedBy", objUserRight.CreatedBy);
                OpenConnection();
                // count keeps its initial 0 only as a default; if the call throws, the exception
                // propagates and no value is returned.
                count = ExecuteNonQuery(SqlConstants.spAssignRightsFromRightTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }

            return count;
        }

        /// <summary>
        /// Unlike SearchUsers, null search fields are passed as the parameter value null rather
        /// than DBNull.
        /// </summary>
        public UserViewModel GetAllUsers(UserSearchItem objSearchItem)
        {
            UserViewModel objUserViewModel = new UserViewModel();
            List<UserManagementViewModelEntities> lstVMUsers = new List<UserManagementViewModelEntities>();

            // Parameters are built before the connection is opened; @PageNo receives the search
            // item's PageIndex.
            @params = new SqlParameter[10];
            @params[0] = new SqlParameter("@UserName", objSearchItem.UserName);
            @params[1] = new SqlParameter("@FirstName", objSearchItem.FirstName);
            @params[2] = new SqlParameter("@LastName", objSearchItem.LastName);
            @params[3] = new SqlParameter("@EmailID", objSearchItem.Email);
            @params[4] = new SqlParameter("@SortBy", objSearchItem.SortBy);
            @params[5] = new SqlParameter("@SortOrder", objSearchItem.SortOrder);
            @params[6] = new SqlParameter("@PageNo", objSearchItem.PageIndex);
            @params[7] = new SqlParameter("@PageSize", objSearchItem.PageSize);
            @params[8] = new SqlParameter("@UserId", objSearchItem.UserId);
            @params[9] = new SqlParameter("@PageCount", SqlDbType.Int);
            @params[9].Direction = ParameterDirection.Output;

            OpenConnection();
            DataSet dataSet = new DataSet();
            try
            {
                dataSet = ExecuteDataSet(SqlConstants.GetAllUsers, @params);
            }
            finally
            {
                CloseConnection();
            }
            // Output parameter values stay readable after the connection is closed, so the total
            // record count is taken here, after the finally block.
            objUserViewModel.Pagger.TotalRecords = Convert.ToInt32(@params[9].Value);
            // Rows are mapped only when the first result table exists and has rows; otherwise the
            // model is returned with an empty list.
            if (dataSet != null && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in dataSet.Tables[0].Rows)
                {
                    // The Status value becomes both the numeric Status and the display StatusName:
                    // 1 gives "Active", and any other value, such as 0 or 2, gives "Deactive".
                    lstVMUsers.Add(new UserManagementViewModelEntities()
                    {
                        SerialNumber = Convert.ToInt32(dr["RowNumber"]),
                        UserName = Convert.ToString(dr["UserName"]),
                        UserId = Convert.ToInt32(dr["UserId"]),
                        FirstName = Convert.ToString(dr["FirstName"]),
                        LastName = Convert.ToString(dr["LastName"]),
                        EmailID = Convert.ToString(dr["Email"]),
                        Status = Convert.ToInt32(dr["Status"]),
                        StatusName = Convert.ToInt32(dr["Status"]) == 1 ? "Active" : "Deactive"
                    });
                }
            }
            // The pager echoes the request's page index, size and sort values, so the returned
            // model carries both the query settings and its total.
            objUserViewModel.Pagger.PageIndex = objSearchItem.PageIndex;
            objUserViewModel.Pagger.SortBy = objSearchItem.SortBy;
            objUserViewModel.Pagger.SortOrder = objSearchItem.SortOrder;
            objUserViewModel.Pagger.PageSize = objSearchItem.PageSize;
            objUserViewModel.lstVMUsers = lstVMUsers;
            return objUserViewModel;

        }
    }
}
