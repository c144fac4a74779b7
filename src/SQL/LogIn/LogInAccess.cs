/*
 * Reads login data through stored procedures: authentication details for a user name, the numeric
 * ID for a user name, and the group and application-right IDs for a user. Each method fills the
 * shared parameter array, opens the connection, runs its procedure and closes the connection in a
 * finally block, so the connection is released whether the call succeeds or throws. The connection
 * and transaction come from the caller through the constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using FCL;

namespace DAL.SQL.LogIn
{
    public class LogInAccess:SqlHelper, DAL.Interfaces.LogIn.ILogInAccess
    {
        #region Private Members

        private SqlParameter[] @params;
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;


        #endregion
        #region Constructors and Destructors

        public LogInAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        #endregion

        /// <summary>
        /// With no matching row the Login comes back with default field values; if several rows
        /// come back, each row overwrites the fields, so the last row's values are returned.
        /// </summary>
        public Entities.DomainEntities.Login IsAuthenticated(string userName)
        {
            try
            {
                @params = new SqlParameter[]{
                                      new SqlParameter("@userName",userName)
                                  };
                Entities.DomainEntities.Login login = new Entities.DomainEntities.Login();
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spAuthenticateUser, @params);
                if (reader.HasRows) 
                {
                    while (reader.Read()) 
                    {
                        login.UserID = Convert.ToInt32(reader["Userid"]);
                        login.UserTypeId = Convert.ToInt32(reader["UserTypeId"]);
                        login.Password = GetStringValue(reader, "Password");
                        login.SelectedFormat = Convert.ToInt32(reader["SelectedFormat"]);
                        login.FirstName =Convert.ToString(reader["FirstName"]);
                        login.LastName =Convert.ToString(reader["LastName"]);
                    }
                }
                return login;
            }
            finally
            {
                CloseConnection();
            }
        }

        public int GetUserID(string userName)
        {
            int intUserID = 0;

            try
            {
                @params = new SqlParameter[]
                              {
                                      new SqlParameter("@USER_NAME", userName)
                              };
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAuthenticatedUserID, @params);

                // Reads the first column of every row: with no rows the result stays 0, with
                // several rows the last one wins, and int.Parse throws if the column text is not
                // an integer.
                while (reader.Read())
                {
                    intUserID = int.Parse(reader[0].ToString());
                }
                return intUserID;
            }
            catch (Exception e)
            {

                // Any failure is rethrown as a plain Exception that carries only the original
                // message.
                throw new Exception(e.Message);
            }
            finally
            {
                CloseConnection();
            }         
        }

        /// <summary>
        /// Fills the passed-in user object in place and returns it: with rows, UserGroupId comes
        /// from the first row and ApprightIds gets one entry per row, so three rows give a
        /// three-element array; with no rows the object comes back unchanged.
        /// </summary>
        public Entities.DomainEntities.Login GetAppUserGroupRightBYGroupID(Entities.DomainEntities.Login objUser)
        {
            DataTable dt = new DataTable();
            try
            {
                @params = new SqlParameter[]
                              {
                              new SqlParameter("@UserID",objUser.UserID)
                              };
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetApplicatingtsByUserid, @params);
                if (dt.Rows.Count > 0)
                {
                    objUser.ApprightIds = new string[dt.Rows.Count];
                    objUser.UserGroupId = Convert.ToInt32(dt.Rows[0]["UserGroupId"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objUser.ApprightIds[i] = dt.Rows[i]["AppRightID"].ToString();
                    }
                }
                return objUser;

            }
            finally
            {
                CloseConnection();
            }
        }        
    }
}
