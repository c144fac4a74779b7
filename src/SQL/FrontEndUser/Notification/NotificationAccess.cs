/*
 * Reads and updates notification records for the front end through stored procedures, and maps
 * result rows into notification view-model lists. Each read opens the connection held by the
 * inherited helper, builds its parameters in the shared @params field, runs a named procedure and
 * turns every returned row into one list item. The update methods pass one id or a string of ids,
 * sometimes with a status, and report the outcome as a bool or a ResultSet. Totals come from an
 * output parameter read back after execution or from a per-row column, and page counts combine
 * that total with the PageSize app setting. @params, status and executionID are instance fields
 * that each call overwrites, so their values describe only the latest call.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Entities.ViewModelEntities.Favourite;
using Entities.ViewModelEntities.FrontEndUser.Notification;
using FCL;
using System.Data;
using System.Configuration;

namespace DAL.SQL.FrontEndUser.Notification
{
    /// <summary>
    /// Data-access class for notifications; it inherits connection handling and procedure execution
    /// (OpenConnection, ExecuteDataTable, ExecuteNonQuery and the rest) from SqlHelper and serves
    /// as the SQL implementation of INotificationAccess.
    /// </summary>
    public class NotificationAccess : SqlHelper, DAL.Interfaces.FrontEndUser.Notification.INotificationAccess
    {
        /// <summary>
        /// Parameter array shared by every method; each method replaces it before executing, and
        /// methods with output parameters read results back from the same objects afterwards.
        /// </summary>
        SqlParameter[] @params;
        /// <summary>
        /// Result of the latest bool-returning update, set in both branches and in the catch before
        /// it is returned.
        /// </summary>
        private bool status;
        /// <summary>
        /// Raw value returned by ExecuteNonQuery in the update methods; only -1 counts as success
        /// there.
        /// </summary>
        private int executionID;

        /// <summary>
        /// Stores the caller's connection and transaction on the inherited helper, so every
        /// procedure this instance runs uses that connection and transaction.
        /// </summary>
        public NotificationAccess(System.Data.IDbConnection connection, System.Data.IDbTransaction transaction)
        {
            this.Connection = connection;
            this.Transaction = transaction;
        }
        
        /// <summary>
        /// Loads task notifications from spGetNotificationData, with DBNull columns replaced by an
        /// empty string, 0 or DateTime.MinValue; every item gets the same NotificationCount taken
        /// from the output total.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetTaskNotificationItemsbkp()
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            objNotification.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                // One parameter only: the output total, which the procedure fills and which is
                // read after ExecuteDataTable returns.
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@TOTALNOTIFICATION", SqlDbType.Int);
                @params[0].Direction = System.Data.ParameterDirection.Output;
                // The output value is parsed inside the loop, so an unset output (DBNull, whose
                // ToString is empty) makes int.Parse throw, but only when at least one row came
                // back.
                dt = ExecuteDataTable(SqlConstants.spGetNotificationData, @params);

                int count = 0;
                // Iterates the DefaultView rather than the rows; with no sort set, it returns rows
                // in table order.
                foreach (DataRowView drv in dt.DefaultView)
                {
                    count = count + 1;
                    objNotification.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification
                    {
                        
                        DocumentName = System.Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),                        
                        Approved_Rejected_Published_By = System.Convert.ToString(drv["USERNAME"] != DBNull.Value ? drv["USERNAME"] : ""),
                        Approved_Rejected_Published_On = System.Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue),
                        Document_Task_ID = System.Convert.ToInt32(drv["DOCUMENTID"] != DBNull.Value ? drv["DOCUMENTID"] : 0),
                        EmailID = System.Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                        NotificationCount = int.Parse(@params[0].Value.ToString()),
                       

                    });
                }
            }
            catch (Exception ex)
            {
                // Callers receive a new Exception with the same message, and the finally block
                // still closes the connection whether the read succeeds or fails.
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            return objNotification;
        }

        /// <summary>
        /// Builds task notifications from the first table of spGetNotificationDataNew, converting
        /// each column directly with no DBNull defaults, so a null in a numeric, bool or date
        /// column makes the conversion throw.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetTaskNotificationItems()
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            NotificationViewModelEntity.clsNotification objItem = null;
            List<NotificationViewModelEntity.clsNotification> lstItems = new List<NotificationViewModelEntity.clsNotification>();
            @params = new SqlParameter[1];
           
            // The output total is declared BigInt but later parsed as int, so a total above
            // int.MaxValue throws during parsing.
            @params[0] = new SqlParameter("@TOTALNOTIFICATION", SqlDbType.BigInt);
            @params[0].Direction = System.Data.ParameterDirection.Output;
            
            OpenConnection();
            DataSet ds = ExecuteDataSet(SqlConstants.spGetNotificationDataNew,@params);

            // With no rows, the loop is skipped and the result holds an empty list, not null.
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {
                
                foreach(DataRow dr in ds.Tables[0].Rows)
                {
                    objItem = new NotificationViewModelEntity.clsNotification();
                    objItem.NotificationID = Convert.ToInt32(dr["TaskNotificationID"]);
                    objItem.NotificationType = Convert.ToString(dr["NotificationType"]);
                    // Every item carries the same overall total from the output parameter, not a
                    // count for that row.
                    objItem.NotificationCount = int.Parse(@params[0].Value.ToString());
                    objItem.EmailID = Convert.ToString(dr["EmailID"]);
                    // ToUser and FromUser pair a user id with a display name; TaskDetail adds the
                    // Description column as a third value, and the same Description column also
                    // fills NotificationDescription below.
                    objItem.ToUser = new KeyValue(Convert.ToString(dr["UserID"]), Convert.ToString(dr["ToUserName"]));
                    objItem.FromUser = new KeyValue(Convert.ToString(dr["UpdatedBy"]), Convert.ToString(dr["FromUserName"]));
                    objItem.TaskDetail = new KeyValueDetail(Convert.ToString(dr["TaskID"]), Convert.ToString(dr["TaskName"]),Convert.ToString(dr["Description"]));
                    objItem.MailSent = Convert.ToBoolean(dr["IsEmailSent"]);
                    objItem.Approved_Rejected_Published_On = Convert.ToDateTime(dr["UpdatedOn"]);
                    objItem.DocumentName = Convert.ToString(dr["FriendlyFileName"]);
                    objItem.NotificationDescription = Convert.ToString(dr["Description"]);
                    lstItems.Add(objItem);
                }
            }

            // The list is attached after the loop, so the caller gets an empty list whenever no
            // rows came back.
            objNotification.lstNotificationNode = lstItems;

            return objNotification;
        }

        /// <summary>
        /// Sends one notification id and a status flag to spUpdateTaskNotification and returns true
        /// only when the helper reports -1.
        /// </summary>
        public bool UpdateTaskNotificationItems(int notificationID, bool responseStatus) 
        {
            try
            {
                OpenConnection();
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@NOTIFICATION_ID", notificationID);
                @params[1] = new SqlParameter("@STATUS", responseStatus);
                // executionID takes whatever count the helper returns; the check below treats -1
                // as success and any other value, including a positive row count, as failure.
                executionID = ExecuteNonQuery(SqlConstants.spUpdateTaskNotification, @params);
                // Example: a return of -1 sets status true; a return of 0 or 1 sets it false.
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


        /// <summary>
        /// Loads document notifications for all users from spGetDocumentNotificationData, mapping
        /// eleven columns with defaults for DBNull values.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetDocumentNotificationItems()
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            objNotification.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                // DBNull.Value sends SQL NULL for @USER_ID, so the rows returned depend on how the
                // procedure handles a null user.
                @params[0] = new SqlParameter("@USER_ID", DBNull.Value);
                dt = ExecuteDataTable(SqlConstants.spGetDocumentNotificationData, @params);

                foreach (DataRowView drv in dt.DefaultView)
                {
                    // Row fields use an empty string, 0, false or DateTime.MinValue when the
                    // column is DBNull.
                    objNotification.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification
                    {
                        DocumentName = System.Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                        NotificationDescription = System.Convert.ToString(drv["MESSAGE"] != DBNull.Value ? drv["MESSAGE"] : ""),
                        Approved_Rejected_Published_By = System.Convert.ToString(drv["APPROVED_REJECTED_PUBLISHED_BY"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_BY"] : ""),
                        Approved_Rejected_Published_On = System.Convert.ToDateTime(drv["APPROVED_REJECTED_PUBLISHED_ON"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_ON"] : DateTime.MinValue),
                        Document_Task_ID = System.Convert.ToInt32(drv["TASK_DOCUMENT_ID"] != DBNull.Value ? drv["TASK_DOCUMENT_ID"] : 0),
                        NotificationDataType = System.Convert.ToString(drv["NOTIFICATIONTABLE"] != DBNull.Value ? drv["NOTIFICATIONTABLE"] : ""),
                        MailSent = System.Convert.ToBoolean(drv["MAILSENTSTATUS"] != DBNull.Value ? drv["MAILSENTSTATUS"] : false),
                        UserID = System.Convert.ToInt32(drv["USERID"] != DBNull.Value ? drv["USERID"] : 0),
                        EmailID = System.Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                        NotificationID = System.Convert.ToInt32(drv["TASKNOTIFICATIONID"] != DBNull.Value ? drv["TASKNOTIFICATIONID"] : 0)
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

            return objNotification;
        }

        /// <summary>
        /// Same flow as UpdateTaskNotificationItems but against spUpdateDocumentNotificationData:
        /// true only for a -1 result, false otherwise, and false is also stored before an error is
        /// rethrown.
        /// </summary>
        public bool UpdateDocumentNotificationItems(int notificationID, bool responseStatus) 
        {
            try
            {
                OpenConnection();
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@NOTIFICATION_ID", notificationID);
                @params[1] = new SqlParameter("@STATUS", responseStatus);
                // The id and status are passed unchanged; only the helper's return value decides
                // the bool result.
                executionID = ExecuteNonQuery(SqlConstants.spUpdateDocumentNotificationData, @params);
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


        /// <summary>
        /// Loads one user's dashboard notifications from spGetDashboardNotification, sorts them
        /// newest first and stamps each item with paging values built from the TOTALNOTIFICATION
        /// column and the PageSize app setting.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetNotificationItems(string userID, int counter, int selectedPage)
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            objNotification.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[3];
                // userID must be a numeric string; int.Parse throws on null, empty or non-numeric
                // input before any query runs.
                @params[0] = new SqlParameter("@USER_ID", int.Parse(userID));
                @params[1] = new SqlParameter("@COUNTER", counter);
                // The PageSize app setting must exist and be an integer; a missing key makes
                // ToString throw, and a non-numeric value makes int.Parse throw.
                @params[2] = new SqlParameter("@PAGE_SIZE", int.Parse(ConfigurationManager.AppSettings.Get("PageSize").ToString()));
                dt = ExecuteDataTable(SqlConstants.spGetDashboardNotification, @params);

                int count = 0;
                // Sorting the view by the date column means the output order does not depend on
                // the order the procedure returns rows in; rows with a null date sort according to
                // DataView null ordering.
                dt.DefaultView.Sort = "APPROVED_REJECTED_PUBLISHED_ON DESC";
                foreach (DataRowView drv in dt.DefaultView)
                {
                    count = count + 1;
                    // PageCount is ceiling(total / PageSize) computed in float; example: total 23
                    // and PageSize 10 give 2.3, rounded up to 3; total 0 gives 0.
                    objNotification.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification
                    {
                        DocumentName = System.Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                        NotificationDescription = System.Convert.ToString(drv["MESSAGE"] != DBNull.Value ? drv["MESSAGE"] : ""),
                        Approved_Rejected_Published_By = System.Convert.ToString(drv["APPROVED_REJECTED_PUBLISHED_BY"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_BY"] : ""),
                        Approved_Rejected_Published_On = System.Convert.ToDateTime(drv["APPROVED_REJECTED_PUBLISHED_ON"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_ON"] : DateTime.MinValue),
                        Document_Task_ID = System.Convert.ToInt32(drv["TASK_DOCUMENT_ID"] != DBNull.Value ? drv["TASK_DOCUMENT_ID"] : 0),
                        NotificationDataType = System.Convert.ToString(drv["NOTIFICATIONTABLE"] != DBNull.Value ? drv["NOTIFICATIONTABLE"] : ""),
                        MailSent = System.Convert.ToBoolean(drv["MAILSENTSTATUS"] != DBNull.Value ? drv["MAILSENTSTATUS"] : false),
                        UserID = System.Convert.ToInt32(drv["USERID"] != DBNull.Value ? drv["USERID"] : 0),
                        EmailID = System.Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                        NotificationCount = System.Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0),
                        PageSize = int.Parse(ConfigurationManager.AppSettings.Get("PageSize").ToString()),
                        PageCount = System.Convert.ToInt32(Math.Ceiling((System.Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0) / float.Parse(ConfigurationManager.AppSettings.Get("PageSize"))))),
                        SelectedPage = selectedPage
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

            return objNotification;
        }

        /// <summary>
        /// Loads dashboard notifications through the same procedure as GetNotificationItems, but
        /// takes the total from an output parameter and maps a different column set (USERNAME,
        /// UPDATEDON, DOCUMENTID).
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetNotificationData(string userID, int counter, int selectedPage)
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            objNotification.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            // counter is set to 1 here, so the procedure always receives @COUNTER = 1 whatever the
            // caller passed.
            counter = 1;
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@USER_ID", int.Parse(userID));
                @params[1] = new SqlParameter("@COUNTER", counter);
                // Output total read back inside the loop for both NotificationCount and PageCount;
                // example: output 45 with PageSize 20 gives 2.25, so PageCount is 3.
                @params[2] = new SqlParameter("@TOTALNOTIFICATION", SqlDbType.Int);
                @params[2].Direction = System.Data.ParameterDirection.Output;
                dt = ExecuteDataTable(SqlConstants.spGetDashboardNotification, @params);

                int count = 0;
                // No sort is applied here, so items keep the procedure's row order.
                foreach (DataRowView drv in dt.DefaultView)
                {
                    count = count + 1;
                    objNotification.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification
                    {
                        DocumentName = System.Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),                        
                        Approved_Rejected_Published_By = System.Convert.ToString(drv["USERNAME"] != DBNull.Value ? drv["USERNAME"] : ""),
                        Approved_Rejected_Published_On = System.Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue),
                        Document_Task_ID = System.Convert.ToInt32(drv["DOCUMENTID"] != DBNull.Value ? drv["DOCUMENTID"] : 0),
                        NotificationCount = int.Parse(@params[2].Value.ToString()),
                        PageSize = int.Parse(ConfigurationManager.AppSettings.Get("PageSize").ToString()),
                        PageCount = System.Convert.ToInt32(Math.Ceiling((int.Parse(@params[2].Value.ToString()) / float.Parse(ConfigurationManager.AppSettings.Get("PageSize"))))),
                        SelectedPage = selectedPage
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

            return objNotification;
        }

        /// <summary>
        /// Server-side paged and sorted read: page index, page size, sort column and sort order
        /// from the search item go to spGetNotificationsDataWithSorting, and the total comes back
        /// through an output parameter.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetNotificationData(string userID, CommonSearchItem objSearchItem)
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            objNotification.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            DataTable dt = new DataTable();
            try
            {
                OpenConnection();
                // Six parameters, with the output total last at index 5; the later reads of
                // @params[5] depend on that position.
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@UserId", int.Parse(userID));
                @params[1] = new SqlParameter("@PageIndex", objSearchItem.PageIndex);
                @params[2] = new SqlParameter("@PageSize", objSearchItem.PageSize);
                @params[3] = new SqlParameter("@SortBy", objSearchItem.SortBy);
                @params[4] = new SqlParameter("@SortOrder", objSearchItem.SortOrder);
                @params[5] = new SqlParameter("@TOTALNOTIFICATION", SqlDbType.Int);
                @params[5].Direction = System.Data.ParameterDirection.Output;

                // Each item's PageSize and PageCount are computed from the PageSize app setting,
                // while the Pagger below uses the search item's PageSize.
                dt = ExecuteDataTable(SqlConstants.spGetNotificationsDataWithSorting, @params);

                int count = 0;
                foreach (DataRowView drv in dt.DefaultView)
                {
                    count = count + 1;
                    objNotification.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification
                    {
                        DocumentName = System.Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                        Approved_Rejected_Published_By = System.Convert.ToString(drv["USERNAME"] != DBNull.Value ? drv["USERNAME"] : ""),
                        Approved_Rejected_Published_On = System.Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue),
                        Document_Task_ID = System.Convert.ToInt32(drv["DOCUMENTID"] != DBNull.Value ? drv["DOCUMENTID"] : 0),
                        NotificationCount = int.Parse(@params[5].Value.ToString()),
                        PageSize = int.Parse(ConfigurationManager.AppSettings.Get("PageSize").ToString()),
                        PageCount = System.Convert.ToInt32(Math.Ceiling((int.Parse(@params[5].Value.ToString()) / float.Parse(ConfigurationManager.AppSettings.Get("PageSize"))))),
                        NotificationType = System.Convert.ToString(drv["NotificationType"])
                    });
                }

                // The Pagger is built even when no rows came back, but parsing the output total
                // still requires the procedure to have set it; a DBNull output makes int.Parse
                // throw here.
                objNotification.Pagger = new Pagger { 
                    PageIndex= objSearchItem.PageIndex,
                    PageSize = objSearchItem.PageSize,
                    SortBy = objSearchItem.SortBy,
                    SortOrder = objSearchItem.SortOrder,
                    TotalRecords = int.Parse(@params[5].Value.ToString()),
                };
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            return objNotification;
        }

        /// <summary>
        /// Passes a string of notification ids to spUpdateNotificationTask and returns the Result
        /// column of the first row as ResultSet.Id, with the Updated message.
        /// </summary>
        public ResultSet UpdateNotificationTask(string arrayNotificationIds)
        {
            ResultSet resultSet = new ResultSet();
            @params = new SqlParameter[1];

            @params[0] = new SqlParameter("@ArrayNotificationID", arrayNotificationIds);
            OpenConnection();
            // The helper's reader is cast to SqlDataReader, so it must return that concrete type
            // or the cast throws InvalidCastException.
            SqlDataReader dr = (SqlDataReader)ExecuteReader(SqlConstants.spUpdateNotificationTask, @params);
            if (dr != null)
            {
                // Only the first row is read; if there is none, Id keeps its default value and
                // Message is not set.
                if (dr.Read())
                {
                    resultSet.Id = Convert.ToInt32(dr["Result"]);
                    resultSet.Message = ConstantMessage.Updated;
                }
                // The reader is closed and disposed here when still open, which frees the
                // connection for later commands on this instance.
                if (!dr.IsClosed)
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
            return resultSet;
        }


        /// <summary>
        /// Loads comments waiting for email from GetEmailCommentNotification into
        /// lstNotificationComment; lstNotificationNode is not set by this method.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetCommentNotification()
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            objNotification.lstNotificationComment = new List<NotificationViewModelEntity.CommentNotification>();
            OpenConnection();
            // No parameters are passed; the procedure itself decides which comments are returned.
            DataTable dt = ExecuteDataTable(SqlConstants.GetEmailCommentNotification);
            if (dt != null && dt.Rows.Count > 0)
            {
                
                foreach (DataRow dr in dt.Rows)
                {
                    // Both UpdatedBy and CreatedBy are taken from the CreatedBy column, and
                    // CommentBy joins LastName and FirstName with one space, last name first; a
                    // DBNull name part becomes an empty string, which leaves a leading or trailing
                    // space.
                    objNotification.lstNotificationComment.Add(new NotificationViewModelEntity.CommentNotification
                    {
                        CommentsID = Convert.ToInt32(dr["CommentsID"]),
                        DocumentID = Convert.ToInt32(dr["DocumentID"]),
                        DocumentName = Convert.ToString(dr["DocumentName"]),
                        DocumentDescription = Convert.ToString(dr["DocumentDescription"]),
                        UpdatedOn = Convert.ToDateTime(dr["UpdatedOn"]),
                        UpdatedBy = Convert.ToInt32(dr["CreatedBy"]),
                        IsEmailSent = Convert.ToBoolean(dr["IsEmailSent"]),
                        CreatedBy = Convert.ToInt32(dr["CreatedBy"]),
                        CreatedOn = Convert.ToDateTime(dr["CreatedOn"]),
                        CommentBy = Convert.ToString(dr["LastName"]) + " " + Convert.ToString(dr["FirstName"]),
                        AdminUserName = Convert.ToString(dr["AdminUserName"]),
                        Comment = Convert.ToString(dr["Comment"])
                    });
                }
            }
            return objNotification;
        }

        /// <summary>
        /// Passes a string of comment ids to spUpdateCommentEmailFlag and reports the first row's
        /// Result column, following the same reader pattern as UpdateNotificationTask.
        /// </summary>
        public ResultSet UpdateCommentEmailFlag(string arrCommIds)
        {
            ResultSet resultSet = new ResultSet();
            @params = new SqlParameter[1];

            @params[0] = new SqlParameter("@ArrayCommentID", arrCommIds);
            OpenConnection();
            // As above, Id stays at its default when the procedure returns no row.
            SqlDataReader dr = (SqlDataReader)ExecuteReader(SqlConstants.spUpdateCommentEmailFlag, @params);
            if (dr != null)
            {
                if (dr.Read())
                {
                    resultSet.Id = Convert.ToInt32(dr["Result"]);
                    resultSet.Message = ConstantMessage.Updated;
                }
                if (!dr.IsClosed)
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
            return resultSet;
        }


 
        /// <summary>
        /// Loads document version entries waiting for email from spGetVersionNotificationList,
        /// reusing the comment list type and filling VersionNo and DocumentHistoryID instead of
        /// comment ids.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetVersionNotification()
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            objNotification.lstNotificationComment = new List<NotificationViewModelEntity.CommentNotification>();
            // The procedure is run without an OpenConnection call in this method, so it relies on
            // the connection state the helper has when the call is made.
            DataTable dt = ExecuteDataTable(SqlConstants.spGetVersionNotificationList);
            if (dt != null && dt.Rows.Count > 0)
            {
                
                foreach (DataRow dr in dt.Rows)
                {
                    // CreatedBy comes from the Owner column; columns are converted directly, so a
                    // DBNull in an id, date or flag column throws.
                    objNotification.lstNotificationComment.Add(new NotificationViewModelEntity.CommentNotification
                    {
                        DocumentHistoryID = Convert.ToInt32(dr["DocumentHistoryID"]),
                        DocumentID = Convert.ToInt32(dr["DocumentID"]),
                        DocumentName = Convert.ToString(dr["DocumentName"]),
                        DocumentDescription = Convert.ToString(dr["DocumentDescription"]),
                        UpdatedOn = Convert.ToDateTime(dr["UpdatedOn"]),
                        IsEmailSent = Convert.ToBoolean(dr["IsEmailSent"]),
                        CreatedBy = Convert.ToInt32(dr["Owner"]),
                        AdminUserName = Convert.ToString(dr["AdminUserName"]),
                        Comment = Convert.ToString(dr["Comment"]),
                        VersionNo = Convert.ToString(dr["VersionNo"]),
                    });
                }
            }
            return objNotification;
        }

        public ResultSet UpdateHistoryEmailSentFlag(string historyId)
        {
            ResultSet resultSet = new ResultSet();
            @params = new SqlParameter[2];

            @params[0] = new SqlParameter("@DocumentHistoryID", historyId);
            // Result is declared BigInt but read through Convert.ToInt32, so a value beyond int
            // range throws OverflowException.
            @params[1] = new SqlParameter("@Result", SqlDbType.BigInt);
            @params[1].Direction = ParameterDirection.Output;
            OpenConnection();
            ExecuteNonQuery(SqlConstants.spUpdateVersionEmailSent, @params);
            // The output must be set by the procedure; Convert.ToInt32 on DBNull throws
            // InvalidCastException.
            resultSet.Id = Convert.ToInt32(@params[1].Value);

            return resultSet;
        }

        /// <summary>
        /// Builds email items for assigned drafts from the first table of
        /// spGetAssignedDraftUsersForEmail, storing AssignedDraftUserID in NotificationID so the
        /// same ids can later be passed to UpdateDraftAssignedEmailSentFlag.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetDraftAssignedNotificationItems()
        {
            NotificationViewModelEntity.NotificationItems objNotification = new NotificationViewModelEntity.NotificationItems();
            NotificationViewModelEntity.clsNotification objItem = null;
            List<NotificationViewModelEntity.clsNotification> lstItems = new List<NotificationViewModelEntity.clsNotification>();

            OpenConnection();
            // The procedure takes no parameters, so null is passed in place of a parameter array.
            DataSet ds = ExecuteDataSet(SqlConstants.spGetAssignedDraftUsersForEmail, null);

            // An empty first table leaves the list empty; the list is still attached below.
            if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
            {

                foreach(DataRow dr in ds.Tables[0].Rows)
                {
                    objItem = new NotificationViewModelEntity.clsNotification();
                    objItem.NotificationID = Convert.ToInt32(dr["AssignedDraftUserID"]);
                    objItem.EmailID = Convert.ToString(dr["EmailID"]);
                    objItem.ToUser = new KeyValue(Convert.ToString(dr["AssignedTo"]), Convert.ToString(dr["ToUserName"]));
                    objItem.FromUser = new KeyValue(Convert.ToString(dr["AssignedBy"]), Convert.ToString(dr["FromUserName"]));
                    objItem.MailSent = Convert.ToBoolean(dr["IsMailSent"]);
                    objItem.Approved_Rejected_Published_On = Convert.ToDateTime(dr["CreatedOn"]);
                    objItem.DocumentName = Convert.ToString(dr["FriendlyFileName"]);
                    objItem.NotificationDescription = Convert.ToString(dr["Comment"]);
                    lstItems.Add(objItem);
                }
            }

            objNotification.lstNotificationNode = lstItems;
            return objNotification;
        }

        /// <summary>
        /// Passes a string of assigned-draft ids to spUpdateAssignedDraftEmailStatus and returns
        /// the helper's ExecuteNonQuery result as ResultSet.Id, with no Message set.
        /// </summary>
        public ResultSet UpdateDraftAssignedEmailSentFlag(string AssignedDraftIDs)
        {
            ResultSet resultSet = new ResultSet();

            @params = new SqlParameter[1];

            @params[0] = new SqlParameter("@AssignedDraftUserIDs", AssignedDraftIDs);
            OpenConnection();

            // Id is the raw value from the helper, for example a row count or -1, depending on
            // what the procedure and helper report.
            resultSet.Id = ExecuteNonQuery(SqlConstants.spUpdateAssignedDraftEmailStatus, @params);
            return resultSet;
        }
    }
}
