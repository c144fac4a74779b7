/*
 * Reads alert rows for the front-end user through stored procedures, maps them into
 * AlertViewModelEntity.AlertItems, and passes a status for one notification to an update
 * procedure. GetAlertItems and GetAlertMailData take a caller's AlertItems, replace its
 * lstAlertNode with a fresh list and fill it one row at a time, while GetAlertMail builds a new
 * AlertItems from a parameterless procedure. Each public method opens the connection, runs one
 * procedure through the inherited SqlHelper calls and closes the connection in a finally block.
 * Errors are rethrown as a plain Exception carrying only the original message.
 */
using DAL.Interfaces.FrontEndUser.Alert;
using System;
using System.Data.SqlClient;
using System.Data;
using Entities.ViewModelEntities.FrontEndUser.Alert;
using FCL;
using System.Configuration;

namespace DAL.SQL.FrontEndUser.Alert
{
    internal class AlertAccess : SqlHelper, IAlertAccess
    {
        #region Class Variable Declaration
        /// <summary>
        /// Rebuilt by each method right before its procedure call, so it only holds the parameters
        /// of the latest call on this instance.
        /// </summary>
        private SqlParameter[] @params;
        /// <summary>
        /// Assigned only by GetAlertMailData, whose finally block checks it for null and open state
        /// before closing it.
        /// </summary>
        private SqlDataReader reader;
        private DataSet dataSet;
        private DataTable datatable;
        bool status;
        /// <summary>
        /// Holds the raw return of the last ExecuteNonQuery in UpdateAlertMailData.
        /// </summary>
        int executionID;
        #endregion

        #region Constructor
        /// <summary>
        /// This is constructor.
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        public AlertAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // The connection and transaction come from the caller and are kept on the inherited
            // properties; this class never creates either.
            this.Connection = connection;
            this.Transaction = transaction;
        }
        #endregion

        #region Implimentors
        /// <summary>
        /// This method is used to Get Alert  .
        /// </summary>
        /// <param name="objAlert"></param>
        /// <returns>AlertItems.</returns>
        public AlertViewModelEntity.AlertItems GetAlertItems(AlertViewModelEntity.AlertItems objAlert)
        {
            // The list is replaced, not appended to, so items already on the passed object are
            // dropped even if the query then fails.
            objAlert.lstAlertNode = new System.Collections.Generic.List<AlertViewModelEntity.clsAlert>();
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@USER_ID ", objAlert.UserID);
                // The day interval is taken from the AlertPageSize app setting; a missing or
                // non-numeric value makes int.Parse throw, which the catch rewraps before any
                // query runs.
                @params[1] = new SqlParameter("@DAY_INTERVAL ", int.Parse(ConfigurationManager.AppSettings["AlertPageSize"]));
                @params[2] = new SqlParameter("@COUNTER ", 1);
                @params[3] = new SqlParameter("@PageIndex ", objAlert.CurrentPageIndex);
                @params[4] = new SqlParameter("@PageSize ", objAlert.PageSize);
                dt = this.ExecuteDataTable(SqlConstants.spGetAlertData, @params);

                int count = 0;
                // Each row becomes one clsAlert; DBNull columns fall back to empty strings, zero,
                // or DateTime.MinValue for DUEDATE, so no null reaches the entity.
                foreach (DataRowView dtRow in dt.DefaultView)
                {
                    count = count + 1;
                    
                    // TaskCount is the number of rows on this page, the same for every item, while
                    // TotalAlert is the row's ALERTCOUNT. PageSize here is the app setting, not
                    // the PageSize sent to the procedure. PageCount divides ALERTCOUNT by that
                    // setting as a float and rounds up: 23 alerts with a page size of 10 give 2.3,
                    // so 3 pages.
                    objAlert.lstAlertNode.Add(new AlertViewModelEntity.clsAlert
                    {
                        TaskName = Convert.ToString(dtRow["TASKNAME"] != DBNull.Value ? dtRow["TASKNAME"] : string.Empty),
                        DueDate = Convert.ToDateTime(dtRow["DUEDATE"] != DBNull.Value ? dtRow["DUEDATE"] : DateTime.MinValue),
                        Description = Convert.ToString(dtRow["DESCRIPTION"] != DBNull.Value ? dtRow["DESCRIPTION"] : ""),
                        TaskID = Convert.ToInt32(dtRow["TASKID"] != DBNull.Value ? dtRow["TASKID"] : 0),
                        TaskCount = dt.Rows.Count,
                        PageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                        PageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(dtRow["ALERTCOUNT"] != DBNull.Value ? dtRow["ALERTCOUNT"] : 0) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                        TotalAlert = Convert.ToInt32(dtRow["ALERTCOUNT"] != DBNull.Value ? dtRow["ALERTCOUNT"] : 0),
                        IsAlert=Convert.ToInt32(dtRow["IsAlert"] != DBNull.Value?dtRow["IsAlert"]:0)
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }
            return objAlert;
        }

        public AlertViewModelEntity.AlertItems GetAlertMail()
        {
            // Unlike the other readers this one starts from a new AlertItems, so only lstAlertNode
            // is filled and the paging fields keep their defaults.
            AlertViewModelEntity.AlertItems objAlert = new AlertViewModelEntity.AlertItems();
            objAlert.lstAlertNode = new System.Collections.Generic.List<AlertViewModelEntity.clsAlert>();
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                // The procedure takes no arguments, so an empty parameter array is passed.
                @params = new SqlParameter[0];
                dt = this.ExecuteDataTable(SqlConstants.spGetAlertMail, @params);

                int count = 0;
                foreach (DataRowView dtRow in dt.DefaultView)
                {
                    count = count + 1;

                    // Only the message, email address and task id are mapped, with MESSAGE stored
                    // in Description.
                    objAlert.lstAlertNode.Add(new AlertViewModelEntity.clsAlert
                    {
                        Description = Convert.ToString(dtRow["MESSAGE"] != DBNull.Value ? dtRow["MESSAGE"] : ""),

                        EmailID = Convert.ToString(dtRow["EMAILID"] != DBNull.Value ? dtRow["EMAILID"] : ""),
                        TaskID = Convert.ToInt32(dtRow["TASKID"] != DBNull.Value ? dtRow["TASKID"] : 0),
                    });
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }
            return objAlert;
        }
        /// <summary>
        /// The incoming status is sent to the procedure, then the same variable is reused for the
        /// result, so the returned value does not echo the argument.
        /// </summary>
        public bool UpdateAlertMailData(int TaskID, bool status)
        {
            try
            {
                OpenConnection();
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@NOTIFICATION_ID", TaskID);
                @params[1] = new SqlParameter("@STATUS", status);
                executionID = this.ExecuteNonQuery(SqlConstants.spUpdateTaskNotification, @params);
                // Only a return of -1 from the helper counts as success; any other value,
                // including a positive row count, returns false.
                if (executionID == -1)
                {
                    status = true;
                }
                else
                {
                    status = false;
                }
            }
            catch (Exception ex)
            {
                status = false;
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            return status;
        }

        public AlertViewModelEntity.AlertItems GetAlertMailData(AlertViewModelEntity.AlertItems objAlert)
        {

            objAlert.lstAlertNode = new System.Collections.Generic.List<AlertViewModelEntity.clsAlert>();
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@DAY_INTERVAL ", objAlert.dayInterval);
                @params[1] = new SqlParameter("@PageIndex ", objAlert.CurrentPageIndex);
                @params[2] = new SqlParameter("@PageSize ", objAlert.PageSize);
                // Rows are read forward-only through a data reader instead of a DataTable, which
                // is why the reader is closed in the finally block.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetEmailAlertDataTest, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // TotalRecords is overwritten on every row, so the last row's value wins;
                        // with no rows the caller's previous value is left as it was.
                        objAlert.TotalRecords = Convert.ToInt32(reader["TotalRecords"]);
                        // Only UserEmail, TASKID and TASKNAME are null-guarded; a DBNull in
                        // UserID, DueDate or IsAlert makes Convert throw InvalidCastException,
                        // while a DBNull UserName becomes an empty string.
                        objAlert.lstAlertNode.Add(new AlertViewModelEntity.clsAlert
                        {
                            UserID = Convert.ToInt32(reader["UserID"]),
                            UserName = Convert.ToString(reader["UserName"]),
                            EmailID = Convert.ToString(reader["UserEmail"] != DBNull.Value ? reader["UserEmail"] : string.Empty),
                            TaskID = Convert.ToInt32(reader["TASKID"] != DBNull.Value ? reader["TASKID"] : 0),
                            TaskName = Convert.ToString(reader["TASKNAME"] != DBNull.Value ? reader["TASKNAME"] : string.Empty),
                            DueDate = Convert.ToDateTime(reader["DueDate"]),
                            IsAlert = Convert.ToInt32(reader["IsAlert"])

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                // The reader is closed before the connection; the null and IsClosed checks cover a
                // failure before ExecuteReader returned and a reader already closed by an earlier
                // call.
                if (reader != null && !reader.IsClosed) reader.Close();
                CloseConnection();
            }
            return objAlert;
        }
        #endregion
    }
}
