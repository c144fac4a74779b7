/*
 * Reads and writes user accounts, user rights, user groups, folder and hierarchy rows for
 * administration, mostly by calling stored procedures named in SqlConstants through the inherited
 * SqlHelper execute methods. Each method calls OpenConnection, runs one command, maps any returned
 * rows into entity or view-model objects, and calls CloseConnection in a finally block. The
 * connection and transaction given to the constructor are used by every call. Write operations
 * report their outcome either through an output parameter read back after execution or through the
 * value ExecuteNonQuery returns. The param and reader fields are overwritten by each call, so they
 * only ever describe the latest call.
 */
using System;
using DAL.Interfaces.UserManagement;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data;
using FCL;
using Entities.DomainEntities;
using Entities.ViewModelEntities;
using System.Linq;

namespace DAL.SQL.Admin.Users
{
    public class UserAccess : SqlHelper, IUser
    {

        #region globle parameter
        /// <summary>
        /// Every method that sends parameters builds a new array here before executing, so output
        /// values read back afterwards belong to the command that just ran.
        /// </summary>
        SqlParameter[] param;
        /// <summary>
        /// Holds the reader from the latest reader-based query; UserGetById and GetCustomHirarchy
        /// close it in their finally blocks before closing the connection.
        /// </summary>
        SqlDataReader reader;
        DataSet ds;
        DataTable datatable;

        #endregion
        /// <summary>
        /// Stores the supplied connection and transaction in the inherited properties, and every
        /// method runs its command through them.
        /// </summary>
        public UserAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;

        }
        #region AD Functions
        public int AddADUserIntoDB(User objUser)
        {
            try
            {
                param = new SqlParameter[13];
                param[0] = new SqlParameter("@UserName", objUser.UserName);
                param[1] = new SqlParameter("@FirstName", objUser.FirstName);
                param[2] = new SqlParameter("@LastName", objUser.LastName);
                param[3] = new SqlParameter("@Address", objUser.Address);
                param[4] = new SqlParameter("@PhoneNo", objUser.PhoneNo);
                param[5] = new SqlParameter("@EmailID", objUser.EmailID);
                // New users from this path always start with status 1, whatever objUser.Status
                // holds, and DbType is pinned to Int32 for this and the two id parameters.
                param[6] = new SqlParameter("@Status", 1);
                param[6].DbType = DbType.Int32;
                param[7] = new SqlParameter("@CreatedBy", objUser.CreatedBy);
                param[7].DbType = DbType.Int32;
                param[8] = new SqlParameter("@UserTypeId", objUser.UserTypeId);
                param[8].DbType = DbType.Int32;
                // An output parameter with no input value; the procedure fills it, and it is read
                // back after ExecuteNonQuery returns.
                param[9] = new SqlParameter("@OutResult", SqlDbType.Int);
                param[9].Direction = ParameterDirection.Output;
                param[10] = new SqlParameter("@SelectedDateFormat", objUser.SelectedDateFormat);
                param[11] = new SqlParameter("@UserGroupID", objUser.UserGroupID);
                param[12] = new SqlParameter("@Password", objUser.Password);
                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_AddADUserIntoDB, param);
                // Convert.ToInt32 gives 0 for a null Value but throws InvalidCastException if the
                // procedure leaves @OutResult as DBNull. The return runs before the finally block,
                // so the connection is closed after the value is read.
                return Convert.ToInt32(param[9].Value);


            }
            finally
            {
                CloseConnection();
            }
        }
        #endregion
        /// <summary>
        /// Despite the name, returns the scalar that spAuthenticateUser yields for the user name as
        /// a string (held in objPassword), and leaves any comparison to the caller.
        /// </summary>
        public string IsAuthenticated(string userName)
        {
            try
            {
                param = new SqlParameter[1];
                param[0] = new SqlParameter("@userName", userName);
                OpenConnection();
                object objPassword = ExecuteScalar(SqlConstants.spAuthenticateUser, param);
                // A null scalar means the procedure returned no rows, which becomes an empty
                // string. A DBNull result is not caught here, but DBNull.ToString() also gives an
                // empty string, so both cases reach the caller as "".
                if (objPassword != null)
                {
                    return objPassword.ToString();
                }
                else
                {
                    return "";
                }
            }
            finally
            {
                CloseConnection();
            }
        }

        public List<User> SearchUsers(string sortBy, string Sorder, int PageNo, int pageSize, string UserName, string firstName, string lastName, string email, out double recordCount)
        {
            DataTable dt = new DataTable();
            // This User instance only serves as a holder for the lstUsers list that is returned;
            // its own fields are never filled.
            User objUserList = new User();
            objUserList.lstUsers = new List<User>();
            try
            {
                param = new SqlParameter[9];
                // A null filter is sent as DBNull.Value so the procedure receives SQL NULL,
                // instead of a parameter that has no value set. An empty string is sent as it is
                // and is not treated as null.
                param[0] = new SqlParameter("@UserName", (UserName == null) ? System.DBNull.Value : (object)UserName);
                param[1] = new SqlParameter("@FirstName", (firstName == null) ? System.DBNull.Value : (object)firstName);
                param[2] = new SqlParameter("@LastName", (lastName == null) ? System.DBNull.Value : (object)lastName);
                param[3] = new SqlParameter("@EmailID", (email == null) ? System.DBNull.Value : (object)email);
                param[4] = new SqlParameter("@SortBy", sortBy);
                param[5] = new SqlParameter("@Sorder", Sorder);
                param[6] = new SqlParameter("@PageNo", PageNo);
                param[6].SqlDbType = SqlDbType.Int;
                param[7] = new SqlParameter("@PageSize", pageSize);
                param[7].SqlDbType = SqlDbType.Int;
                param[8] = new SqlParameter("@PageCount", SqlDbType.Int);
                param[8].Direction = ParameterDirection.Output;

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.SP_SearchUser, param);
                // Read right after execution and before the rows are mapped. If the call throws,
                // recordCount is never assigned and the exception propagates instead.
                recordCount = Convert.ToDouble(param[8].Value);
                // Maps each row by column name; the result column "Email" feeds EmailID and
                // "RowNumber" feeds SerialNumber. A DBNull in RowNumber, userID or Status makes
                // Convert.ToInt32 throw.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    objUserList.lstUsers.Add(new User
                    {
                        SerialNumber = Convert.ToInt32(dt.Rows[i]["RowNumber"]),
                        UserID = Convert.ToInt32(dt.Rows[i]["userID"]),
                        UserName = dt.Rows[i]["userName"].ToString(),
                        FirstName = dt.Rows[i]["FirstName"].ToString(),
                        LastName = dt.Rows[i]["LastName"].ToString(),
                        EmailID = dt.Rows[i]["Email"].ToString(),
                        Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                    });
                }
                return objUserList.lstUsers;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Loads one user through SP_GetUserById. If no row comes back, the freshly constructed
        /// User is returned with default values rather than null.
        /// </summary>
        public User UserGetById(int userId)
        {
            User userProperties = new User();
            try
            {
                param = new SqlParameter[1];
                param[0] = new SqlParameter("@UserID", SqlDbType.Int);
                param[0].Value = userId;
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetUserById, param);
                // Only the first row is read; any further rows are ignored.
                if (reader.HasRows)
                {
                    reader.Read();
                    userProperties.UserID = GetIntegerValue(reader, "UserID");
                    userProperties.UserName = GetStringValue(reader, "UserName");
                    userProperties.FirstName = GetStringValue(reader, "FirstName");
                    userProperties.LastName = GetStringValue(reader, "LastName");
                    userProperties.EmailID = GetStringValue(reader, "EmailID");
                    userProperties.StatusForEdit = GetBooleanValue(reader, "Status");
                    userProperties.Address = GetStringValue(reader, "Address");
                    userProperties.PhoneNo = GetStringValue(reader, "PhoneNo");
                    userProperties.SelectedDateFormat= GetStringValue(reader, "SelectedFormat");
                    userProperties.UserGroupID = GetIntegerValue(reader, "UserGroupID");
                    userProperties.UserGroupName = GetStringValue(reader, "GroupName");
                    userProperties.Password = GetStringValue(reader, "Password");

                    // Unlike the helper-based reads above, this column goes straight through
                    // Convert.ToInt32, so a DBNull UserGroupType throws InvalidCastException.
                    userProperties.UserGroupType = Convert.ToInt32(reader["UserGroupType"]);

                }
            }
            finally
            {
                // The reader is closed before CloseConnection, on both the success path and the
                // failure path.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            return userProperties;
        }


        /// <summary>
        /// Returns every row of SP_GetCustomHirarchy, where each row pairs business unit, country,
        /// department and document type ids with their names. An empty result gives an empty list.
        /// </summary>
        public List<CustomHirarchy> GetCustomHirarchy()
        {
            List<CustomHirarchy> objCustomHirarchies = new List<CustomHirarchy>();
            try
            {
                // The procedure takes no arguments, so an empty array is passed rather than null.
                param = new SqlParameter[0];
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetCustomHirarchy, param);
                if (reader.HasRows)
                {
                    CustomHirarchy objCustomHirarchy = null;
                    // One CustomHirarchy is created per row, so the list keeps the row order and
                    // count returned by the procedure.
                    while (reader.Read())
                    {
                        objCustomHirarchy = new CustomHirarchy();

                        objCustomHirarchy.BusinessUnitID = GetIntegerValue(reader, "BusinessUnitID");
                        objCustomHirarchy.BUName = GetStringValue(reader, "BUName");

                        objCustomHirarchy.CountryID = GetIntegerValue(reader, "CountryID");
                        objCustomHirarchy.CountryName = GetStringValue(reader, "CountryName");

                        objCustomHirarchy.DepartmentID = GetIntegerValue(reader, "DepartmentID");
                        objCustomHirarchy.DepartmentName = GetStringValue(reader, "DepartmentName");

                        objCustomHirarchy.DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID");
                        objCustomHirarchy.DocumentTypeName = GetStringValue(reader, "DocumentTypeName");

                        objCustomHirarchies.Add(objCustomHirarchy);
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
            return objCustomHirarchies;
        }

        public int UpdateUserDetails1(User userEntity)
        {
            try
            {
                param = new SqlParameter[10];
                param[0] = new SqlParameter("@UserId", SqlDbType.Int);
                param[0].Value = userEntity.UserID;
                param[1] = new SqlParameter("@Address", SqlDbType.VarChar);
                param[1].Value = userEntity.Address;
                param[2] = new SqlParameter("@PhoneNo", SqlDbType.VarChar);
                param[2].Value = userEntity.PhoneNo;
                param[3] = new SqlParameter("@Status", SqlDbType.Int);
                // The boolean StatusForEdit is stored as the integer 1 or 0, the same encoding
                // that AddADUserIntoDB uses for an active user.
                if (userEntity.StatusForEdit)
                {
                    param[3].Value = 1;
                }
                else
                {
                    param[3].Value = 0;
                }
                param[4] = new SqlParameter("@UpdatedBy", SqlDbType.Int);
                param[4].Value = userEntity.UpdatedBy;
                param[5] = new SqlParameter("@OutResult", SqlDbType.Int);
                param[5].Direction = ParameterDirection.Output;
                param[6] = new SqlParameter("@SelectedDateFormat", SqlDbType.Int);
                param[6].Value = userEntity.SelectedDateFormat;
                param[7] = new SqlParameter("@UserGroupID", userEntity.UserGroupID);
                param[8] = new SqlParameter("@UserName", userEntity.UserName);
                param[9] = new SqlParameter("@EmailID", userEntity.EmailID);                
                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_UpdateUser, param);
                return Convert.ToInt32(param[5].Value);
            }
            finally
            {
                CloseConnection();
            }
        }

        public int UpdateUserDetails(User userEntity)
        {
            try
            {
                param = new SqlParameter[12];
                param[0] = new SqlParameter("@UserId", SqlDbType.Int);
                param[0].Value = userEntity.UserID;
                
                param[1] = new SqlParameter("@Address", SqlDbType.VarChar);
                param[1].Value = userEntity.Address;
                param[2] = new SqlParameter("@PhoneNo", SqlDbType.VarChar);
                param[2].Value = userEntity.PhoneNo;
                param[3] = new SqlParameter("@Status", SqlDbType.Int);
                if (userEntity.StatusForEdit)
                {
                    param[3].Value = 1;
                }
                else
                {
                    param[3].Value = 0;
                }
                param[4] = new SqlParameter("@UpdatedBy", SqlDbType.Int);
                param[4].Value = userEntity.UpdatedBy;
                param[5] = new SqlParameter("@OutResult", SqlDbType.Int);
                param[5].Direction = ParameterDirection.Output;
                param[6] = new SqlParameter("@SelectedDateFormat", SqlDbType.Int);
                param[6].Value = userEntity.SelectedDateFormat;
                param[7] = new SqlParameter("@UserGroupID", userEntity.UserGroupID);
                param[8] = new SqlParameter("@UserName", userEntity.UserName);
                param[9] = new SqlParameter("@FirstName", userEntity.FirstName);
                param[10] = new SqlParameter("@LastName", userEntity.LastName);
                param[11] = new SqlParameter("@EmailID", userEntity.EmailID);
                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_UpdateUserNew, param);
                return Convert.ToInt32(param[5].Value);
            }
            finally
            {
                CloseConnection();
            }
        }


        public int DeleteUser(int userId)
        {
            try
            {
                param = new SqlParameter[2];
                param[0] = new SqlParameter("@userid", SqlDbType.Int);
                param[0].Value = userId;
                param[1] = new SqlParameter("@OutResult", SqlDbType.Int);
                param[1].Direction = ParameterDirection.Output;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_DeleteUser, param);
                return Convert.ToInt32(param[1].Value);
            }
            finally
            {
                CloseConnection();
            }
        }
        /// <summary>
        /// Loads the folder rows of one department from SP_FolderStructure, each with its parent id
        /// and parent name, as a flat list; the parent ids carry any tree shape.
        /// </summary>
        public List<FolderStructure> GetFolderStructure(int DepatId)
        {
           
            List<FolderStructure> objlstFolderStructure = new List<FolderStructure>();
            FolderStructure objFolderStructure;
            DataTable dt = new DataTable();
            try
            {
                param = new SqlParameter[1];
                param[0] = new SqlParameter("@DepartmentID", DepatId);
                param[0].DbType= DbType.Int32;
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.SP_FolderStructure, param);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    objFolderStructure = new FolderStructure();
                    // FolderID, ParentFolderID and DepartmentID go through Convert.ToInt32, so a
                    // DBNull in any of them throws and no partial list is returned.
                    objFolderStructure.FolderID = Convert.ToInt32(dt.Rows[i]["FolderID"]);
                    objFolderStructure.ParentFolderID = Convert.ToInt32(dt.Rows[i]["ParentFolderID"]);
                    // The result column for the folder's own name is "Folder Name", with a space,
                    // unlike the other column names.
                    objFolderStructure.FolderName = dt.Rows[i]["Folder Name"].ToString();
                    objFolderStructure.ParentFolderName = dt.Rows[i]["ParentFolderName"].ToString();
                    objFolderStructure.DepartmentID = Convert.ToInt32(dt.Rows[i]["DepartmentID"]);
                    objlstFolderStructure.Add(objFolderStructure);

                }
                return objlstFolderStructure;
            }
            finally
            {
                CloseConnection();
            }
            
        }
        /// <summary>
        /// Parses Value into pairs and inserts each pair as a row into DynamicControl. Pairs are
        /// separated by '$' and the two fields of a pair by ';'. For example, "a;b$c;d" inserts
        /// (a,b) and then (c,d), while "x;y" takes the single-pair branch.
        /// </summary>
        public string InsertControlValue(string Value)
        {
            string[] values = null;
            string[] valuesArray = null;


            try
            {
                OpenConnection();
                // Any '$' selects the multi-pair branch. A trailing '$' produces an empty segment,
                // which splits to one element, so indexing [1] throws and the catch returns
                // "Error".
                if (Value.Contains('$'))
                {
                    string[] allValues = Value.Split('$');
                    foreach (string str in allValues)
                    {
                        // Only the first two ';' fields are used, so "x;y;z" inserts x and y. A
                        // segment without ';' throws IndexOutOfRangeException. Rows inserted for
                        // earlier segments are not undone by this method.
                        valuesArray = str.Split(';');
                        // Single quotes in each field are doubled so they stay inside the SQL
                        // string literal, for example it's becomes it''s.
                        string SqlQuery = string.Format("Insert into DynamicControl values ('{0}','{1}')", valuesArray[0].Replace("'", "''"), valuesArray[1].Replace("'", "''"));
                        OpenConnection();
                        ExecuteNonQuery(SqlQuery);

                    }
                }

                else
                {
                    values = Value.Split(';');
                    string sqlQuery = string.Format("Insert into DynamicControl values ('{0}','{1}')", values[0].Replace("'", "''"), values[1].Replace("'", "''"));
                    OpenConnection();
                    ExecuteNonQuery(sqlQuery);
                    return "record saved sucessfully";
                }
            }
            catch (Exception)
            {
                // Every exception, including a null Value or a missing ';', becomes the string
                // "Error", and the exception details are discarded.
                return "Error";
            }
            finally
            {
                CloseConnection();
            }
            // Reached only after the multi-pair loop finishes; it returns the same message as the
            // single-pair branch.
            return "record saved sucessfully";
        }
        /// <summary>
        /// Sends the whole DataTable as one table-valued parameter to SP_SaveUserRights and returns
        /// what ExecuteNonQuery reports. The table's columns must match the table type that the
        /// procedure declares.
        /// </summary>
        public int SaveUserRights(DataTable dtrights)
        {
            try
            {
                param = new SqlParameter[1];
                // SqlDbType.Structured is what lets a DataTable be passed as a table-valued
                // parameter.
                param[0] = new SqlParameter("@dtrights_TVP", SqlDbType.Structured);
                param[0].Value = dtrights;
                OpenConnection();
                return ExecuteNonQuery(SqlConstants.SP_SaveUserRights, param);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Returns the rights rows of one user from SP_GetUserRights; no rows gives an empty list.
        /// </summary>
        public IList<UserRights> GetUserRigths(int UserId)
        {
            DataTable dt = new DataTable();
            List<UserRights> objUserRight = new List<UserRights>();
            try
            {
                param = new SqlParameter[1];
                param[0] = new SqlParameter("@UserID", UserId);
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.SP_GetUserRights, param);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Nullable hierarchy ids default to 0 and IsRead/IsWrite to false, so a
                        // row with only a BUID reads as a business-unit-level right. UserId and
                        // Status are not null-checked, and a DBNull in either throws.
                        objUserRight.Add(new UserRights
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
                return objUserRight;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Applies a right template to a user through spAssignRightsFromRightTemplate and returns
        /// the ExecuteNonQuery result. If the call throws, the exception propagates after the
        /// connection is closed, so the initial 0 is not returned in that case.
        /// </summary>
        public int AssignRightsFromRightTemplate(UserRights objUserRight)
        {
            int result = 0;
            try
            {
                param = new SqlParameter[3];
                param[0] = new SqlParameter("@UserID", objUserRight.RightUserId);
                param[1] = new SqlParameter("@RightTemplateID", objUserRight.RightTemplateId);
                param[2] = new SqlParameter("@CreatedBy", objUserRight.CreatedBy);
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spAssignRightsFromRightTemplate, param);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }
    
        /// <summary>
        /// Runs spGetAllUsersForAdmin and builds a UserViewModel holding one page of users plus
        /// paging metadata.
        /// </summary>
        public UserViewModel GetAllUsers(UserSearchItem objSearchItem)
        {
            UserViewModel objUserViewModel = new UserViewModel();
            List<UserManagementViewModelEntities> users = new List<UserManagementViewModelEntities>();
            param = new SqlParameter[10];
            // Search values are passed as they are, without the null-to-DBNull mapping that
            // SearchUsers applies.
            param[0] = new SqlParameter("@UserName",objSearchItem.UserName);
            param[1] = new SqlParameter("@FirstName", objSearchItem.FirstName);
            param[2] = new SqlParameter("@LastName", objSearchItem.LastName);
            param[3] = new SqlParameter("@EmailID",objSearchItem.Email);
            param[4] = new SqlParameter("@SortBy", objSearchItem.SortBy);
            param[5] = new SqlParameter("@SortOrder",objSearchItem.SortOrder);
            param[6] = new SqlParameter("@PageNo",objSearchItem.PageIndex);
            param[7] = new SqlParameter("@PageSize", objSearchItem.PageSize);
            param[8] = new SqlParameter("@UserId", objSearchItem.UserId);
            param[9] = new SqlParameter("@PageCount", SqlDbType.Int);
            param[9].Direction = ParameterDirection.Output;
            // The connection is opened before the try block, so only the execute step is covered
            // by the finally that closes it.
            this.OpenConnection();
            DataSet dsUsers = new DataSet();
            try
            {
                dsUsers = this.ExecuteDataSet(SqlConstants.spGetAllUsersForAdmin, param);
            }
            finally
            {
                CloseConnection();
            }
                
            // The output parameter keeps its value on the client side after CloseConnection, which
            // is why it can be read here. @PageCount becomes TotalRecords.
            objUserViewModel.Pagger.TotalRecords = Convert.ToInt32(param[9].Value);
            if (dsUsers != null && dsUsers.Tables[0] != null && dsUsers.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in dsUsers.Tables[0].Rows)
                {
                    // StatusName is "Active" only when Status is 1; any other value, for example 0
                    // or 2, shows as "Deactive".
                    users.Add(new UserManagementViewModelEntities {
                        SerialNumber= Convert.ToInt32(dr["RowNumber"]),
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

            
            // The request's page index, sort and page size are copied back, so the returned model
            // carries the paging state alongside the rows.
            objUserViewModel.Pagger.PageIndex = objSearchItem.PageIndex;
            objUserViewModel.Pagger.SortBy = objSearchItem.SortBy;
            objUserViewModel.Pagger.SortOrder = objSearchItem.SortOrder;
            objUserViewModel.Pagger.PageSize = objSearchItem.PageSize;

            objUserViewModel.lstVMUsers = users;
            return objUserViewModel;
        }

        public int ChangePassword(int UserId,string password,int updatedby)
        {
            int result = 0;
            param = new SqlParameter[4];
            param[0] = new SqlParameter("@UserId", UserId);
            param[1] = new SqlParameter("@Password", password);
            param[2] = new SqlParameter("@UpdatedBy", updatedby);
            // @Result is declared BigInt, but it is read back through Convert.ToInt32, which
            // throws OverflowException for values outside the int range.
            param[3] = new SqlParameter("@Result", SqlDbType.BigInt);
            param[3].Direction = ParameterDirection.Output;

            OpenConnection();

            try
            {
                ExecuteNonQuery(SqlConstants.ChangePassword, param);
            }
            finally
            {
                CloseConnection();
            }

            // Read after the finally block; if ExecuteNonQuery threw, this line is never reached.
            result = Convert.ToInt32(param[3].Value);

            return result;
        }

        public int ChangePasswordByUser(int UserId, string oldPassword, string newPassword)
        {
            int result = 0;
            param = new SqlParameter[4];
            param[0] = new SqlParameter("@UserId", UserId);
            param[1] = new SqlParameter("@OldPassword", oldPassword);
            param[2] = new SqlParameter("@NewPassword", newPassword);
            param[3] = new SqlParameter("@Result", SqlDbType.BigInt);
            param[3].Direction = ParameterDirection.Output;

            OpenConnection();

            try
            {
                ExecuteNonQuery(SqlConstants.ChangePasswordByUser, param);
            }
            finally
            {
                CloseConnection();
            }

            result =Convert.ToInt32(param[3].Value);

            return result;
        }

        /// <summary>
        /// Returns the user groups that GetUserGroupByUserTypeId yields for one user type. An empty
        /// result gives an empty list.
        /// </summary>
        public IList<UserGroup> GetUserGroupbyUserType(int UserType)
        {
            DataTable dt = new DataTable();
            List<UserGroup> objUserGroup = new List<UserGroup>();
            try
            {
                param = new SqlParameter[1];
                param[0] = new SqlParameter("@UserTypeId", UserType);
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.GetUserGroupByUserTypeId, param);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // UserGroupID and UserGroupType go through Convert.ToInt32, so a DBNull in
                        // either throws, while Name falls back to ToString().
                        objUserGroup.Add(new UserGroup
                        {
                            UserGroupId = Convert.ToInt32(dt.Rows[i]["UserGroupID"]),
                            Name = dt.Rows[i]["Name"].ToString(),
                            UserGroupType = Convert.ToInt32(dt.Rows[i]["UserGroupType"])
                        });
                    }
                }
                return objUserGroup;
            }
            finally
            {
                CloseConnection();
            }
        }

    }   
}
