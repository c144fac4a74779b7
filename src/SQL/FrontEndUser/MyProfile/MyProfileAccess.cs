using System;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.FrontEndUser.MyProfile;
using Entities.DomainEntities;
using FCL;

namespace DAL.SQL.FrontEndUser.MyProfile
{
    /// <summary>
    /// contains the fucntionlaity required 
    /// for the views under Front End User
    /// </summary>
    public class MyProfileAccess : SqlHelper, IMyProfileAccess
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
        /// Constructor of the MyProfileAccess Class 
        /// </summary>
        public MyProfileAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // The connection and transaction come from the caller and are kept on the base helper,
            // so profile reads and writes run on that connection.
            Connection = connection;
            Transaction = transaction;
        }

        #region Methods

        /// <summary>
        /// Get the details of user by using user id
        /// </summary>
        /// <param name="userId">User_Id of the selected User</param>
        /// <returns>Returns the selected User entity object</returns>
        public User UserGetById(int userId)
        {
            // The User is created up front, so an unknown ID returns an empty User object rather
            // than null. Callers have to check UserID to tell the two cases apart.
            User object_User = new User();

            try
            {
                @params = new SqlParameter[1];
                    @params[0] = new SqlParameter("@UserID", SqlDbType.Int);
                    @params[0].Value = userId;

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetUserById, @params);
                // Only the first row is read. Any further rows for the same ID are ignored.
                if (reader.HasRows)
                {
                    reader.Read();
                    object_User.UserID = GetIntegerValue(reader, "UserID");
                    object_User.UserName = GetStringValue(reader, "UserName");
                    object_User.FirstName = GetStringValue(reader, "FirstName");
                    object_User.LastName = GetStringValue(reader, "LastName");
                    object_User.EmailID = GetStringValue(reader, "EmailID");
                    // The Status column is read as a boolean into StatusForEdit, while the other
                    // columns keep their names.
                    object_User.StatusForEdit = GetBooleanValue(reader, "Status");
                    object_User.Address = GetStringValue(reader, "Address");
                    object_User.PhoneNo = GetStringValue(reader, "PhoneNo");
                    // The date format is read back as a string, but the update below sends it
                    // typed as an integer. A stored value must therefore survive both conversions.
                    object_User.SelectedDateFormat = GetStringValue(reader, "SelectedFormat");
                }
            }
            finally
            {
                // The reader is null if ExecuteReader threw, so it is checked first. It must be
                // closed before the connection for the close to go through cleanly.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            return object_User;
        }

        /// <summary>
        /// Update user details
        /// </summary>
        /// <param name="userEntity">user Entity Object</param>
        /// <returns>return output parameter</returns>
        public int UpdateUserDetails(User userEntity)
        {
            try
            {
                    @params = new SqlParameter[5];
                    @params[0] = new SqlParameter("@UserId", SqlDbType.Int);
                    @params[0].Value = userEntity.UserID;
                    @params[1] = new SqlParameter("@Address", SqlDbType.VarChar);
                    @params[1].Value = userEntity.Address;
                    @params[2] = new SqlParameter("@PhoneNo", SqlDbType.VarChar);
                    @params[2].Value = userEntity.PhoneNo;
                    // The output parameter sits at index 3, between the inputs. The return value
                    // below reads that index, so the two must move together.
                    @params[3] = new SqlParameter("@OutResult", SqlDbType.Int);
                    @params[3].Direction = ParameterDirection.Output;
                    @params[4] = new SqlParameter("@SelectedFormat", SqlDbType.Int);
                    @params[4].Value = userEntity.SelectedDateFormat;
                    OpenConnection();
                    ExecuteNonQuery(SqlConstants.spUpdateMyProfile, @params);

                    // This returns the procedure's result code, not a row count. A NULL in
                    // @OutResult throws rather than returning 0.
                    return Convert.ToInt32(@params[3].Value);
            }
            finally
            {
                CloseConnection();
            }
        }

        #endregion
    }
}
