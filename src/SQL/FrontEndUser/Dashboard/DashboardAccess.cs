/*
 * Reads dashboard data for one front-end user through stored procedures and maps each result row
 * into view-model objects: task lists (plain and sorted in memory), a folder path string,
 * notifications (plain, dashboard and sorted), user comments (whole and paged), alerts, and
 * calendar events with one event's document details. Every query method calls OpenConnection, runs
 * ExecuteDataTable or ExecuteReader from SqlHelper, maps the rows, and calls CloseConnection in a
 * finally block, so the connection is closed on success and failure alike. Most mappers replace
 * NULL columns with a space, an empty string, 0, false or DateTime.MinValue. Where a page count is
 * set, it is a total divided by the PageSize app setting and rounded up. The parameter array and
 * the data reader are instance fields that each method overwrites, so they hold whatever the last
 * call left in them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.FrontEndUser.Dashboard;
using Entities;
using Entities.DomainEntities;
using Entities.ViewModelEntities.FrontEndUser.Notification;
using Entities.ViewModelEntities.FrontEndUser.Task;
using FCL;
using Entities.ViewModelEntities.FrontEndUser.Alert;
using Entities.ViewModelEntities.FrontEndUser.UserComment;

namespace DAL.SQL.FrontEndUser.Dashboard
{
    /// <summary>
    /// Inherits connection handling and the ExecuteDataTable, ExecuteReader and Get...Value helpers
    /// from SqlHelper, and exposes the queries through IDashboardAccess. One instance holds a
    /// single parameter array and a single reader, and every call replaces what the previous call
    /// left in them.
    /// </summary>
    class DashboardAccess : SqlHelper, IDashboardAccess
    {
        /// <summary>
        /// Rebuilt by each query method just before its procedure call and left holding that call's
        /// parameters afterwards. GetFolderName uses a local variable with the same name instead,
        /// so it leaves this field untouched.
        /// </summary>
        private SqlParameter[] @params;
        /// <summary>
        /// Used only by GetUserCommentList and GetCalendarEventInfo. Each assigns it from
        /// ExecuteReader and closes it in finally before CloseConnection.
        /// </summary>
        private SqlDataReader reader;

        DataSet dataSet;
        DataTable datatable;

        /// <summary>
        /// Stores the given connection and transaction on the inherited SqlHelper properties;
        /// nothing is opened here. Opening and closing happen later, inside each query method,
        /// through OpenConnection and CloseConnection.
        /// </summary>
        public DashboardAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        #region User Task 

        /// <summary>
        /// Loads one user's tasks in the order the procedure returns them and maps each row to a
        /// clsTaskDetail. userID goes through int.Parse inside the try, so a null or non-numeric id
        /// fails after OpenConnection and still reaches the finally that closes the connection. Any
        /// failure is rethrown as a plain Exception that holds only the original message, so
        /// callers cannot catch it by its original type.
        /// </summary>
        public TaskViewModelEntity.TaskItems GetTaskItems(string userID)
        {
            TaskViewModelEntity.TaskItems Items = new TaskViewModelEntity.TaskItems();
            // The list exists before the query runs, so a user with no tasks gets an empty list,
            // not null.
            Items.lstTaskDetailNode = new List<TaskViewModelEntity.clsTaskDetail>();
            // This empty table is replaced by the one ExecuteDataTable returns. It only matters if
            // the call throws, and then the method throws too.
            DataTable myTaskTable = new DataTable();
            try
            {
                OpenConnection();
                // spGetTaskDetailData receives two inputs: the parsed user id and a page id fixed
                // at 1. GetSortedTaskItems sends the same pair, so both methods work on the same
                // row set and differ only in ordering.
                this.@params = new SqlParameter[2];
                this.@params[0] = new SqlParameter("@USER_ID ", int.Parse(userID));
                this.@params[1] = new SqlParameter("@PAGE_ID ", 1);

                // The whole result is loaded into memory at this point. All mapping below reads
                // the DataTable, not the live connection.
                myTaskTable = ExecuteDataTable(SqlConstants.spGetTaskDetailData, @params);

                // Counts the rows read so far. Each item's TaskPageCount is worked out from the
                // total, TotalCount, not from this count.
                int rowcounter = 0;
                // No Sort is set on DefaultView here, so rows keep the procedure's order. Text
                // columns fall back to a single space on NULL, ids to 0, dates to
                // DateTime.MinValue and IsCheckedOut to false. TotalCount has no NULL check, and
                // Convert.ToInt32 throws on DBNull.
                foreach (DataRowView drv in myTaskTable.DefaultView)
                {
                    rowcounter++;
                    // Initializer members are assigned in written order, so TaskPageSize parses
                    // PageSize as an int before TaskPageCount parses it as a float. A missing
                    // setting fails on the ToString call, and a value such as 7.5 fails at
                    // int.Parse. Example: TotalCount 41 and PageSize 20 give 41 / 20f = 2.05,
                    // which rounds up to 3. A PageSize of 0 makes the quotient infinity or NaN,
                    // and Convert.ToInt32 then throws OverflowException.
                    Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                    {
                        TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                        TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                        TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                        TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                        TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                        TaskCheckStatus = false,
                        TaskCount = Convert.ToInt32(drv["TotalCount"]),
                        TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                        TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                        TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                        TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                        TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                        TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                        TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                        TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                        TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                        TaskFolderHierarchy = "",
                        TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                        TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                        TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                        TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                        TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                        TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                    });
                }

            }
            catch (Exception exc)
            {
                // Creating a new Exception keeps only the message text; the type and the stack
                // trace of the original are not passed on. The finally block below still runs
                // CloseConnection before the exception leaves the method.
                throw new Exception(exc.Message);
            }

            finally
            {
                // Pairs with the OpenConnection at the top of the try, including when int.Parse on
                // userID throws before any query runs.
                CloseConnection();
            }
            // Reached only when the try completes. With zero rows, Items holds the empty list
            // created at the start.
            return Items;
        }

        /// <summary>
        /// Fetches the same rows as GetTaskItems and orders them in memory with DataView.Sort
        /// before mapping. SortBy picks the column (Title, CreatedOn, CreatedBy, Status,
        /// CheckedOutBy, DueDate, TaskName or UpdatedOn), and SortOrder must parse to 0 for
        /// ascending or 1 for descending. Any other SortBy, or a SortOrder that parses to another
        /// number, matches no branch and returns an empty list without an error.
        /// </summary>
        public TaskViewModelEntity.TaskItems GetSortedTaskItems(string userID, string SortBy, string SortOrder)
        {
            TaskViewModelEntity.TaskItems Items = new TaskViewModelEntity.TaskItems();
            Items.lstTaskDetailNode = new List<TaskViewModelEntity.clsTaskDetail>();
            // Assigned here only so the variable has a value before the try; the procedure call
            // replaces it.
            DataTable myTaskTable = new DataTable();
            try
            {
                OpenConnection();

                // Same user id and fixed page 1 as GetTaskItems. No sort column or direction is
                // sent to the procedure, so ordering comes only from the DataView below.
                this.@params = new SqlParameter[2];
                this.@params[0] = new SqlParameter("@USER_ID ", int.Parse(userID));
                this.@params[1] = new SqlParameter("@PAGE_ID ", 1);

                // The table is fetched before SortBy is examined, so even a SortBy that matches
                // nothing costs a full procedure call.
                myTaskTable = ExecuteDataTable(SqlConstants.spGetTaskDetailData, @params);

                // The branches are separate if statements, not else-if, yet at most one runs: the
                // SortBy names differ between pairs, and 0 and 1 split each pair. Because &&
                // short-circuits, int.Parse(SortOrder) runs only once SortBy matches. SortBy Title
                // with SortOrder abc throws FormatException, which is rewrapped by the catch;
                // SortBy Size with abc returns an empty list.
                if ((SortBy == "Title") && (int.Parse(SortOrder) == 0))
                {
                    // DataView.Sort takes a column name from the result, here DocumentName rather
                    // than the SortBy label Title. A name that is missing from the table makes
                    // this assignment throw. Setting Sort changes only the order of the view, not
                    // the rows stored in the table.
                    myTaskTable.DefaultView.Sort = "DocumentName ASC";

                    // PageCount on each item is the page count of the total, TotalCount. With
                    // PageSize 10 and 23 tasks, every item gets 3.
                    int rowCnt = 0;

                    // Enumerating DefaultView yields DataRowView items in the order just set, so
                    // the list is built already sorted and needs no further sorting.
                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        // This mapping is the same as the one in GetTaskItems field for field,
                        // including the NULL fallbacks and the PageSize-based count. There are
                        // seventeen copies in all, so a change to one has to be repeated in the
                        // others to keep the lists alike.
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }

                }

                // Descending title order. NULL DocumentName values are still DBNull when the view
                // sorts, because the single-space fallback applies only when each row is mapped.
                // The sort therefore sees them as NULL, not as the space they later become.
                if ((SortBy == "Title") && (int.Parse(SortOrder) == 1))
                {
                    // With DESC the greatest DocumentName comes first. String comparison in a
                    // DataView follows the table's CaseSensitive and Locale settings.
                    myTaskTable.DefaultView.Sort = "DocumentName DESC";
                    int rowCnt = 0;
                    // The view now enumerates in descending order. The mapped fields and fallbacks
                    // are the same as in the ascending branch.
                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // CreatedOn descending puts the newest task first. From here on the descending
                // branch of each pair comes before the ascending one; that order has no effect,
                // because only one branch can match.
                if ((SortBy == "CreatedOn") && (int.Parse(SortOrder) == 1))
                {
                    // Sorts on the raw CreatedOn column. A NULL CreatedOn is turned into
                    // DateTime.MinValue only in the mapped item, after its position in the list
                    // has already been fixed.
                    myTaskTable.DefaultView.Sort = "CreatedOn DESC";

                    int rowCnt = 0;
                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // CreatedOn ascending puts the oldest task first.
                if ((SortBy == "CreatedOn") && (int.Parse(SortOrder) == 0))
                {
                    myTaskTable.DefaultView.Sort = "CreatedOn ASC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // SortBy CreatedBy sorts on the UserName column, the same column that is mapped to
                // TaskCreatedBy. The SortBy label and the column name differ here.
                if ((SortBy == "CreatedBy") && (int.Parse(SortOrder) == 1))
                {
                    myTaskTable.DefaultView.Sort = "UserName DESC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // The SortBy text must match CreatedBy exactly, because == on strings is ordinal
                // and case-sensitive, so createdby matches no branch.
                if ((SortBy == "CreatedBy") && (int.Parse(SortOrder) == 0))
                {
                    // UserName ascending, compared under the table's own string rules, as for
                    // titles.
                    myTaskTable.DefaultView.Sort = "UserName ASC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // SortBy Status orders by the TaskStatusName text, not by TASKSTATUSID, so
                // statuses appear alphabetically by name rather than by their numeric id.
                if ((SortBy == "Status") && (int.Parse(SortOrder) == 1))
                {
                    myTaskTable.DefaultView.Sort = "TaskStatusName DESC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // Ascending status name. TaskStatusID is still mapped on each item for callers
                // that need the number.
                if ((SortBy == "Status") && (int.Parse(SortOrder) == 0))
                {
                    myTaskTable.DefaultView.Sort = "TaskStatusName ASC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // CheckedOutBy sorts on the column of the same name. Rows with a NULL value keep
                // DBNull during the sort and show a single space only after mapping.
                if ((SortBy == "CheckedOutBy") && (int.Parse(SortOrder) == 1))
                {
                    myTaskTable.DefaultView.Sort = "CheckedOutBy DESC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // Ascending CheckedOutBy. The same NULL handling applies as in the descending
                // branch.
                if ((SortBy == "CheckedOutBy") && (int.Parse(SortOrder) == 0))
                {
                    myTaskTable.DefaultView.Sort = "CheckedOutBy ASC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // The sort key DueDate and the mapped name DUEDATE differ only in case. A
                // DataTable resolves column names without regard to case when only one column
                // matches.
                if ((SortBy == "DueDate") && (int.Parse(SortOrder) == 1))
                {
                    // Latest due date first. A NULL due date becomes DateTime.MinValue in the
                    // item, but only after the sort has placed it.
                    myTaskTable.DefaultView.Sort = "DueDate DESC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // Earliest due date first.
                if ((SortBy == "DueDate") && (int.Parse(SortOrder) == 0))
                {
                    myTaskTable.DefaultView.Sort = "DueDate ASC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // SortBy TaskName sorts on TASKNAME, the column that is mapped to TaskTaskName,
                // not on DocumentName.
                if ((SortBy == "TaskName") && (int.Parse(SortOrder) == 1))
                {
                    myTaskTable.DefaultView.Sort = "TASKNAME DESC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // Ascending task name.
                if ((SortBy == "TaskName") && (int.Parse(SortOrder) == 0))
                {
                    myTaskTable.DefaultView.Sort = "TASKNAME ASC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }


                // UpdatedOn DESC puts the most recently updated task first. As with DueDate, the
                // sort key and the mapped UPDATEDON differ only in case.
                if ((SortBy == "UpdatedOn") && (int.Parse(SortOrder) == 1))
                {
                    myTaskTable.DefaultView.Sort = "UpdatedOn DESC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }

                // Last of the sixteen branches. A SortBy outside these eight names falls through
                // all of them, and the method returns the empty list.
                if ((SortBy == "UpdatedOn") && (int.Parse(SortOrder) == 0))
                {
                    myTaskTable.DefaultView.Sort = "UpdatedOn ASC";
                    int rowCnt = 0;

                    foreach (DataRowView drv in myTaskTable.DefaultView)
                    {
                        rowCnt++;
                        Items.lstTaskDetailNode.Add(new TaskViewModelEntity.clsTaskDetail()
                        {
                            TaskTitle = Convert.ToString(drv["DocumentName"] != DBNull.Value ? drv["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(drv["CreatedOn"] != DBNull.Value ? drv["CreatedOn"] : DateTime.MinValue), //component for Date Time
                            TaskCreatedBy = Convert.ToString(drv["UserName"] != DBNull.Value ? drv["UserName"] : " "),
                            TaskStatus = Convert.ToString(drv["TaskStatusName"] != DBNull.Value ? drv["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(drv["CheckedOutBy"] != DBNull.Value ? drv["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = Convert.ToInt32(drv["TotalCount"]),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TotalCount"]) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                            TaskBUName = Convert.ToString(drv["BUName"] != DBNull.Value ? drv["BUName"] : " "),
                            TaskCountryName = Convert.ToString(drv["CountryName"] != DBNull.Value ? drv["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(drv["DepartmentName"] != DBNull.Value ? drv["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(drv["DocumentTypeName"] != DBNull.Value ? drv["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(drv["FolderID"] != DBNull.Value ? drv["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(drv["TaskID"] != DBNull.Value ? drv["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(drv["IsCheckedOut"] != DBNull.Value ? drv["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(drv["FILEDATAID"] != DBNull.Value ? drv["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(drv["FILEEXTENSIONID"] != DBNull.Value ? drv["FILEEXTENSIONID"] : "0"),
                            TaskDueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : " "),
                            TaskStatusID = Convert.ToInt32(drv["TASKSTATUSID"] != DBNull.Value ? drv["TASKSTATUSID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue)
                        });
                    }
                }
            }
            catch (Exception exc)
            {
                // Same rewrap as in GetTaskItems. A column name in a Sort string that the table
                // lacks also ends up here, carrying only its message.
                throw new Exception(exc.Message);
            }

            finally
            {
                // Closes the connection whichever branch ran, or when no branch ran at all.
                CloseConnection();
            }

            // Holds the items added by the one matching branch, or the empty list created at the
            // start when no branch matched.
            return Items;

        }

        #endregion

        #region User Task File 

        /// <summary>
        /// Builds a display path for a folder from the rows of spGetFolderHierarchy, using the
        /// first column of each row. The loop walks the rows from last to first and puts &gt;
        /// between names, so rows Leaf, Parent, Root give Root&gt;Parent&gt;Leaf. No rows give an
        /// empty string, and one row gives that name alone. There is no catch block, so errors
        /// reach the caller with their own type once finally has closed the connection.
        /// </summary>
        public string GetFolderName(int folderID)
        {
            try
            {
                OpenConnection();

                // A local SqlParameter with the same name as the field hides this.@params, so this
                // method leaves the shared array as it was.
                SqlParameter @params = new SqlParameter("@FolderID ", folderID);

                DataTable dt = ExecuteDataTable(SqlConstants.spGetFolderHierarchy, @params);
                String folderName = string.Empty;

                // The test i > 0 adds a separator after every name except the one at index 0. That
                // name is appended last, so the path never ends with >.
                for (int i = dt.Rows.Count - 1; i >= 0; i--)
                {
                    if (i > 0)
                        folderName = folderName + Convert.ToString(dt.Rows[i][0]) + ">";
                    else
                        folderName += Convert.ToString(dt.Rows[i][0]);
                }
                // Returning from inside the try still runs the finally block, so CloseConnection
                // happens after folderName is complete.
                return folderName;
            }
            finally
            {
                CloseConnection();
            }
        }

        #endregion

        #region User Notification

        /// <summary>
        /// Loads notifications with spGetNotificationData, passing the user id and counter, sorts
        /// them newest first on APPROVED_REJECTED_PUBLISHED_ON, and maps each row. selectedPage is
        /// not sent to the procedure; it is only copied onto every item. Text columns fall back to
        /// an empty string on NULL here, not the single space used for tasks.
        /// </summary>
        public NotificationViewModelEntity.NotificationItems GetNotificationItems(string userID, int counter, int selectedPage)
        {
            NotificationViewModelEntity.NotificationItems Items = new NotificationViewModelEntity.NotificationItems();
            Items.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            DataTable myNotificationTable = new DataTable();
            try
            {
                OpenConnection();
                this.@params = new SqlParameter[2];
                this.@params[0] = new SqlParameter("@USER_ID", int.Parse(userID));
                this.@params[1] = new SqlParameter("@COUNTER", counter);

                // counter is passed to the procedure unchanged as @COUNTER. It is not used
                // anywhere else in this method.
                myNotificationTable = ExecuteDataTable(SqlConstants.spGetNotificationData, @params);


                // As with tasks, PageCount is computed from the total, TOTALNOTIFICATION.
                int rowcounter = 0;
                // The view is sorted before it is enumerated, so the list comes out newest first.
                // NULL dates are still DBNull at this point and become DateTime.MinValue only when
                // mapped.
                myNotificationTable.DefaultView.Sort = "APPROVED_REJECTED_PUBLISHED_ON DESC";//Sort on Date
                foreach (DataRowView drv in myNotificationTable.DefaultView)
                {
                    rowcounter++;
                    // PageCount checks TOTALNOTIFICATION for NULL, so a NULL total gives
                    // NotificationCount 0 and PageCount 0 instead of throwing. A total of 15 with
                    // PageSize 10 gives 15 / 10f = 1.5, which rounds up to 2.
                    Items.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification()
                    {
                        DocumentName = Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                        NotificationDescription = Convert.ToString(drv["MESSAGE"] != DBNull.Value ? drv["MESSAGE"] : ""),
                        Approved_Rejected_Published_By = Convert.ToString(drv["APPROVED_REJECTED_PUBLISHED_BY"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_BY"] : ""),
                        Approved_Rejected_Published_On = Convert.ToDateTime(drv["APPROVED_REJECTED_PUBLISHED_ON"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_ON"] : DateTime.MinValue),
                        Document_Task_ID = Convert.ToInt32(drv["TASK_DOCUMENT_ID"] != DBNull.Value ? drv["TASK_DOCUMENT_ID"] : 0),
                        NotificationDataType = Convert.ToString(drv["NOTIFICATIONTABLE"] != DBNull.Value ? drv["NOTIFICATIONTABLE"] : ""),
                        MailSent = Convert.ToBoolean(drv["MAILSENTSTATUS"] != DBNull.Value ? drv["MAILSENTSTATUS"] : false),
                        UserID = Convert.ToInt32(drv["USERID"] != DBNull.Value ? drv["USERID"] : 0),
                        EmailID = Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                        NotificationCount = Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0),
                        PageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                        PageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                        SelectedPage = selectedPage
                    });
                }

            }
            catch (Exception exc)
            {
                // Rewraps any failure, including a bad userID or a missing PageSize setting, as a
                // plain Exception that keeps only the message.
                throw new Exception(exc.Message);
            }

            finally
            {
                CloseConnection();
            }
            // With no rows returned, the list is empty and no PageSize parse has run, so a missing
            // setting goes unnoticed in that case.
            return Items;
        }

        public NotificationViewModelEntity.NotificationItems GetDashboardNotificationItems(string userID, int counter, int selectedPage)
        {
            NotificationViewModelEntity.NotificationItems Items = new NotificationViewModelEntity.NotificationItems();
            Items.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            DataTable myNotificationTable = new DataTable();
            try
            {
                OpenConnection();
                this.@params = new SqlParameter[3];
                this.@params[0] = new SqlParameter("@USER_ID", int.Parse(userID));
                this.@params[1] = new SqlParameter("@COUNTER", counter);
                // Created with SqlDbType.Int and no value. The next statement makes it an output
                // parameter so the procedure can write the total into it.
                this.@params[2] = new SqlParameter("@TOTALNOTIFICATION", SqlDbType.Int);
                
                this.@params[2].Direction = ParameterDirection.Output;
                // A SqlCommand fills in output parameters only after its results have been read.
                // For that reason @params[2].Value is read after ExecuteDataTable has returned,
                // inside the loop below.
                myNotificationTable = ExecuteDataTable(SqlConstants.spGetDashboardNotification, @params);

                int rowcounter = 0;
                // The output value is parsed once per row, and not at all when the table is empty.
                // A NULL output makes int.Parse throw, and the catch rewraps that. Example: a
                // total of 37 with PageSize 10 gives every item NotificationCount 37 and PageCount
                // 4.
                foreach (DataRowView drv in myNotificationTable.DefaultView)
                {
                    rowcounter++;
                    // NotificationType has no DBNull check, but Convert.ToString accepts DBNull
                    // without throwing. NotificationDescription, MailSent, UserID and EmailID are
                    // not set by this mapper.
                    Items.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification()
                    {
                        DocumentName = Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                        Approved_Rejected_Published_By = Convert.ToString(drv["USERNAME"] != DBNull.Value ? drv["USERNAME"] : ""),
                        Approved_Rejected_Published_On = Convert.ToDateTime(drv["UPDATEDON"] != DBNull.Value ? drv["UPDATEDON"] : DateTime.MinValue),
                        Document_Task_ID = Convert.ToInt32(drv["DOCUMENTID"] != DBNull.Value ? drv["DOCUMENTID"] : 0),
                        //DashBoard Criteria Values
                        NotificationCount = int.Parse(@params[2].Value.ToString()),
                        PageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString()),
                        PageCount = Convert.ToInt32(Math.Ceiling((int.Parse(@params[2].Value.ToString()) / float.Parse(ConfigurationManager.AppSettings["PageSize"])))),
                        SelectedPage = selectedPage,
                        NotificationType = Convert.ToString(drv["NotificationType"])
                    });
                }

            }
            catch (Exception exc)
            {
                // The original exception type is replaced here, as in the other list methods.
                throw new Exception(exc.Message);
            }

            finally
            {
                CloseConnection();
            }
            return Items;
        }

        public NotificationViewModelEntity.NotificationItems GetSortedNotificationItems(string userID, string SortBy, string SortOrder, int selectedPage)
        {
            NotificationViewModelEntity.NotificationItems Items = new NotificationViewModelEntity.NotificationItems();
            Items.lstNotificationNode = new List<NotificationViewModelEntity.clsNotification>();
            DataTable myNotificationTable = new DataTable();
            try
            {
                OpenConnection();
                // A one-element array: only the user id is passed here.
                this.@params = new SqlParameter[1];
                this.@params[0] = new SqlParameter("@USER_ID", int.Parse(userID));

                myNotificationTable = ExecuteDataTable(SqlConstants.spGetNotificationData, @params);

                // As in the task sorting, && means int.Parse(SortOrder) runs only after SortBy
                // matches. The two Title branches and the two Date branches exclude each other, so
                // at most one fills the list.
                if ((SortBy == "Title") && (int.Parse(SortOrder) == 0))
                {
                    // Title sorts on PHYSICALFILENAME, the column that is mapped to DocumentName.
                    myNotificationTable.DefaultView.Sort = "PHYSICALFILENAME ASC";

                    foreach (DataRowView drv in myNotificationTable.DefaultView)
                    {
                        Items.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification()
                        {
                            DocumentName = Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                            NotificationDescription = Convert.ToString(drv["MESSAGE"] != DBNull.Value ? drv["MESSAGE"] : ""),
                            Approved_Rejected_Published_By = Convert.ToString(drv["APPROVED_REJECTED_PUBLISHED_BY"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_BY"] : ""),
                            Approved_Rejected_Published_On = Convert.ToDateTime(drv["APPROVED_REJECTED_PUBLISHED_ON"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_ON"] : DateTime.MinValue),
                            Document_Task_ID = Convert.ToInt32(drv["TASK_DOCUMENT_ID"] != DBNull.Value ? drv["TASK_DOCUMENT_ID"] : 0),
                            NotificationDataType = Convert.ToString(drv["NOTIFICATIONTABLE"] != DBNull.Value ? drv["NOTIFICATIONTABLE"] : ""),
                            MailSent = Convert.ToBoolean(drv["MAILSENTSTATUS"] != DBNull.Value ? drv["MAILSENTSTATUS"] : false),
                            UserID = Convert.ToInt32(drv["USERID"] != DBNull.Value ? drv["USERID"] : 0),
                            EmailID = Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                            NotificationCount = Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0),
                            SelectedPage = selectedPage
                        });
                    }

                }

                // Descending file name.
                if ((SortBy == "Title") && (int.Parse(SortOrder) == 1))
                {
                    myNotificationTable.DefaultView.Sort = "PHYSICALFILENAME DESC";
                    foreach (DataRowView drv in myNotificationTable.DefaultView)
                    {
                        Items.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification()
                        {
                            DocumentName = Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                            NotificationDescription = Convert.ToString(drv["MESSAGE"] != DBNull.Value ? drv["MESSAGE"] : ""),
                            Approved_Rejected_Published_By = Convert.ToString(drv["APPROVED_REJECTED_PUBLISHED_BY"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_BY"] : ""),
                            Approved_Rejected_Published_On = Convert.ToDateTime(drv["APPROVED_REJECTED_PUBLISHED_ON"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_ON"] : DateTime.MinValue),
                            Document_Task_ID = Convert.ToInt32(drv["TASK_DOCUMENT_ID"] != DBNull.Value ? drv["TASK_DOCUMENT_ID"] : 0),
                            NotificationDataType = Convert.ToString(drv["NOTIFICATIONTABLE"] != DBNull.Value ? drv["NOTIFICATIONTABLE"] : ""),
                            MailSent = Convert.ToBoolean(drv["MAILSENTSTATUS"] != DBNull.Value ? drv["MAILSENTSTATUS"] : false),
                            UserID = Convert.ToInt32(drv["USERID"] != DBNull.Value ? drv["USERID"] : 0),
                            EmailID = Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                            NotificationCount = Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0),
                            SelectedPage = selectedPage
                        });
                    }
                }

                // Date DESC gives the same newest-first order that GetNotificationItems always
                // uses.
                if ((SortBy == "Date") && (int.Parse(SortOrder) == 1))
                {
                    myNotificationTable.DefaultView.Sort = "APPROVED_REJECTED_PUBLISHED_ON DESC";

                    foreach (DataRowView drv in myNotificationTable.DefaultView)
                    {
                        Items.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification()
                        {
                            DocumentName = Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                            NotificationDescription = Convert.ToString(drv["MESSAGE"] != DBNull.Value ? drv["MESSAGE"] : ""),
                            Approved_Rejected_Published_By = Convert.ToString(drv["APPROVED_REJECTED_PUBLISHED_BY"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_BY"] : ""),
                            Approved_Rejected_Published_On = Convert.ToDateTime(drv["APPROVED_REJECTED_PUBLISHED_ON"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_ON"] : DateTime.MinValue),
                            Document_Task_ID = Convert.ToInt32(drv["TASK_DOCUMENT_ID"] != DBNull.Value ? drv["TASK_DOCUMENT_ID"] : 0),
                            NotificationDataType = Convert.ToString(drv["NOTIFICATIONTABLE"] != DBNull.Value ? drv["NOTIFICATIONTABLE"] : ""),
                            MailSent = Convert.ToBoolean(drv["MAILSENTSTATUS"] != DBNull.Value ? drv["MAILSENTSTATUS"] : false),
                            UserID = Convert.ToInt32(drv["USERID"] != DBNull.Value ? drv["USERID"] : 0),
                            EmailID = Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                            NotificationCount = Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0),
                            SelectedPage = selectedPage
                        });
                    }

                }

                // Date ascending puts the oldest notification first. Rows whose date was NULL are
                // still DBNull when the view sorts them.
                if ((SortBy == "Date") && (int.Parse(SortOrder) == 0))
                {
                    myNotificationTable.DefaultView.Sort = "APPROVED_REJECTED_PUBLISHED_ON ASC";
                    foreach (DataRowView drv in myNotificationTable.DefaultView)
                    {
                        Items.lstNotificationNode.Add(new NotificationViewModelEntity.clsNotification()
                        {
                            DocumentName = Convert.ToString(drv["PHYSICALFILENAME"] != DBNull.Value ? drv["PHYSICALFILENAME"] : ""),
                            NotificationDescription = Convert.ToString(drv["MESSAGE"] != DBNull.Value ? drv["MESSAGE"] : ""),
                            Approved_Rejected_Published_By = Convert.ToString(drv["APPROVED_REJECTED_PUBLISHED_BY"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_BY"] : ""),
                            Approved_Rejected_Published_On = Convert.ToDateTime(drv["APPROVED_REJECTED_PUBLISHED_ON"] != DBNull.Value ? drv["APPROVED_REJECTED_PUBLISHED_ON"] : DateTime.MinValue),
                            Document_Task_ID = Convert.ToInt32(drv["TASK_DOCUMENT_ID"] != DBNull.Value ? drv["TASK_DOCUMENT_ID"] : 0),
                            NotificationDataType = Convert.ToString(drv["NOTIFICATIONTABLE"] != DBNull.Value ? drv["NOTIFICATIONTABLE"] : ""),
                            MailSent = Convert.ToBoolean(drv["MAILSENTSTATUS"] != DBNull.Value ? drv["MAILSENTSTATUS"] : false),
                            UserID = Convert.ToInt32(drv["USERID"] != DBNull.Value ? drv["USERID"] : 0),
                            EmailID = Convert.ToString(drv["EMAILID"] != DBNull.Value ? drv["EMAILID"] : ""),
                            NotificationCount = Convert.ToInt32(drv["TOTALNOTIFICATION"] != DBNull.Value ? drv["TOTALNOTIFICATION"] : 0),
                            SelectedPage = selectedPage
                        });
                    }

                }

            }
            catch (Exception exc)
            {
                // Failures from int.Parse on either userID or SortOrder reach the caller here as a
                // plain Exception.
                throw new Exception(exc.Message);
            }

            finally
            {
                CloseConnection();
            }
            // Holds the items of the matching branch, or an empty list.
            return Items;
        }

        #endregion

        # region User Comment
        /// <summary>
        /// Loads every comment row for a user from spGetUserCommentData, in the order the procedure
        /// returns them. No column has a NULL fallback: string columns survive NULL because
        /// ToString on DBNull does not throw, but DateTime.Parse throws on a NULL UPDATEDON and
        /// Convert.ToInt32 throws on a NULL TotalCount.
        /// </summary>
        public UserCommentViewEntityModel.UserCommentItems GetUserCommentItems(string userID)
        {
            UserCommentViewEntityModel.UserCommentItems Items = new UserCommentViewEntityModel.UserCommentItems();
            Items.lstUserCommentNode = new List<UserCommentViewEntityModel.clsUserComment>();
            DataTable myCommentTable = new DataTable();
            try
            {
                OpenConnection();
                this.@params = new SqlParameter[1];
                this.@params[0] = new SqlParameter("@USER_ID ", int.Parse(userID));
                // The whole comment list is read at once. Paging for this list is done by
                // GetUserCommentList, not here.
                myCommentTable = ExecuteDataTable(SqlConstants.spGetUserCommentData, @params);

                foreach (DataRowView drv in myCommentTable.DefaultView)
                {
                    // UPDATEDON goes through ToString and then DateTime.Parse. Both use the
                    // current culture, so the round trip depends on the same culture being in
                    // effect for both calls.
                    Items.lstUserCommentNode.Add(new UserCommentViewEntityModel.clsUserComment()
                    {
                        FileName = drv["PHYSICALFILENAME"].ToString(),
                        UpdatedBy = drv["USERNAME"].ToString(),
                        UpdatedOn = DateTime.Parse(drv["UPDATEDON"].ToString()),
                        UserComment = drv["COMMENT"].ToString(),
                        DocumentID = drv["DOCUMENTID"].ToString(),
                        TotalCount = Convert.ToInt32(drv["TotalCount"])
                    });
                }

            }
            catch (Exception exc)
            {
                // Any failure in the mapping is rewrapped here, keeping only its message.
                throw new Exception(exc.Message);
            }

            finally
            {
                CloseConnection();
            }
            return Items;


        }

        public UserCommentViewEntityModel.clsUserComment GetUserCommentList(UserCommentViewEntityModel.clsUserComment objComment)
        {
            try
            {
                // The list is replaced on entry, so an objComment that is reused never carries
                // items over from an earlier call.
                objComment.lstUserCommentList = new List<UserCommentViewEntityModel.clsUserComment>();
                // Here the parameters are built before OpenConnection, the reverse of the other
                // methods. Nothing in building them depends on the connection.
                this.@params = new SqlParameter[5];
                this.@params[0] = new SqlParameter("@PageIndex", objComment.CurrentPageIndex);
                this.@params[1] = new SqlParameter("@PageSize", objComment.PageSize);
                this.@params[2] = new SqlParameter("@SortBy", objComment.SortBy);
                // A null SortOrder is sent as DBNull.Value, which is how ADO.NET passes SQL NULL.
                // A SqlParameter whose Value is null is treated as not supplied.
                this.@params[3] = new SqlParameter("@SortOrder", (objComment.SortOrder != null) ? objComment.SortOrder : (object)DBNull.Value);
                this.@params[4] = new SqlParameter("@UserID", objComment.UserID);
                OpenConnection();
                // The reader stays open while the rows are mapped. That is why the reader is
                // closed in finally before CloseConnection and not right after this call.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetUserCommentList, @params);
                // With no rows, TotalCount keeps whatever value the caller set, and the list stays
                // empty.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Reassigned on every row, so the last row's TotalRecords is the value
                        // that remains. Each item also carries the same value.
                        objComment.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                        // Unlike GetUserCommentItems, this takes FRIENDLYFILENAME for FileName and
                        // converts UPDATEDON directly with Convert.ToDateTime, with no string
                        // round trip. None of these columns has a NULL check.
                        objComment.lstUserCommentList.Add(new UserCommentViewEntityModel.clsUserComment()
                        {
                            FileName = Convert.ToString(reader["FRIENDLYFILENAME"]),
                            UpdatedBy = Convert.ToString(reader["USERNAME"]),
                            UpdatedOn = Convert.ToDateTime(reader["UPDATEDON"]),
                            UserComment = Convert.ToString(reader["COMMENT"]),
                            DocumentID = Convert.ToString(reader["DocumentID"]),
                            TotalCount = Convert.ToInt32(reader["TotalRecords"])

                        });

                    }

                }
                // Returns the same object that was passed in. The finally block runs before
                // control reaches the caller.
                return objComment;
            }
            finally
            {
                // The null and IsClosed checks cover an exception thrown before ExecuteReader
                // assigned the field; the field may then be null or still hold the reader that an
                // earlier call already closed.
                if (reader != null && !reader.IsClosed) reader.Close();
                CloseConnection();
            }
        }

        # endregion


        #region User Alert

        public AlertViewModelEntity.AlertItems GetAlertItems(string userID, int selectedPage)
        {
            AlertViewModelEntity.AlertItems Items = new AlertViewModelEntity.AlertItems();
            Items.lstAlertNode = new List<AlertViewModelEntity.clsAlert>();
            DataTable myAlertTable = new DataTable();
            try
            {
                OpenConnection();
                this.@params = new SqlParameter[3];
                this.@params[0] = new SqlParameter("@USER_ID ", int.Parse(userID));
                // If the AlertPageSize setting is missing, int.Parse receives null and throws
                // ArgumentNullException, which the catch then rewraps.
                this.@params[1] = new SqlParameter("@DAY_INTERVAL ", int.Parse(ConfigurationManager.AppSettings["AlertPageSize"]));
                // Only a name and SqlDbType.BigInt are given: no value is assigned, Direction
                // keeps its Input default, and nothing reads this parameter afterwards.
                this.@params[2] = new SqlParameter("@COUNTER ", SqlDbType.BigInt);
                myAlertTable = ExecuteDataTable(SqlConstants.spGetAlertData, @params);

                int rowcounter = 0;
                foreach (DataRowView drv in myAlertTable.DefaultView)
                {
                    rowcounter++;
                    // TaskCount is the number of rows this call returned, while TotalAlert below
                    // comes from the ALERTCOUNT column. With 4 rows returned and ALERTCOUNT 12,
                    // TaskCount is 4 and TotalAlert is 12.
                    AlertViewModelEntity.clsAlert alertItem = new AlertViewModelEntity.clsAlert()
                    {
                        TaskName = Convert.ToString(drv["TASKNAME"] != DBNull.Value ? drv["TASKNAME"] : ""),
                        DueDate = Convert.ToDateTime(drv["DUEDATE"] != DBNull.Value ? drv["DUEDATE"] : DateTime.MinValue),
                        Description = Convert.ToString(drv["DESCRIPTION"] != DBNull.Value ? drv["DESCRIPTION"] : ""),
                        TaskID = Convert.ToInt32(drv["TASKID"] != DBNull.Value ? drv["TASKID"] : 0),
                        TaskCount = myAlertTable.Rows.Count
                    };
                    // PageSize has to parse as an int here and as a float on the next statement.
                    // With ALERTCOUNT 12 and PageSize 5, 12 / 5f = 2.4, which rounds up to a
                    // PageCount of 3.
                    alertItem.PageSize = int.Parse(ConfigurationManager.AppSettings["PageSize"].ToString());
                    // The page count of the total, ALERTCOUNT, as in the task lists.
                    alertItem.PageCount = Convert.ToInt32(Math.Ceiling((Convert.ToInt32(drv["ALERTCOUNT"] != DBNull.Value ? drv["ALERTCOUNT"] : 0) / float.Parse(ConfigurationManager.AppSettings["PageSize"]))));
                    alertItem.Selected = selectedPage;
                    alertItem.TotalAlert = Convert.ToInt32(drv["ALERTCOUNT"] != DBNull.Value ? drv["ALERTCOUNT"] : 0);
                    // IsAlert is read as an int, with 0 on NULL, not as a bool.
                    alertItem.IsAlert = Convert.ToInt32(drv["IsAlert"] != DBNull.Value ? drv["IsAlert"] : 0);
                    Items.lstAlertNode.Add(alertItem);
                }
            }
            catch (Exception ex)
            {
                // A failing row stops the loop, and the caller gets only the exception message,
                // with no partial list.
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            return Items;
        }
        #endregion

        #region Health Safety Calendar
        /// <summary>
        /// Get Calendar Details
        /// </summary>
        public List<CalendarEvents> GetCalendarEvents(CalendarEvents objEvent)
        {
            // Returns one CalendarEvents item per row of spGetCalendarEvents for the range between
            // objEvent.startDate and objEvent.endDate. DocumentID becomes id, FriendlyFileName
            // becomes title and ExpiryDate becomes start.
            List<CalendarEvents> objCalEvents = new List<CalendarEvents>();
            DataTable myCalEvents = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[3];
                // @UserID is given only a type, BigInt, and no value, so no user is taken from
                // objEvent.
                @params[0] = new SqlParameter("@UserID",SqlDbType.BigInt);
                // startDate and endDate are passed as they are. SqlParameter infers their database
                // type from the values at run time.
                @params[1] = new SqlParameter("@StartDate", objEvent.startDate);
                @params[2] = new SqlParameter("@EndDate", objEvent.endDate);
                myCalEvents = ExecuteDataTable(SqlConstants.spGetCalendarEvents, @params);
                // Iterates Rows directly rather than DefaultView, so the events keep the order in
                // which the procedure returned them.
                foreach (DataRow dr in myCalEvents.Rows)
                {
                    // start is a date-only string in yyyy-MM-dd form, with no time part. A NULL
                    // ExpiryDate gives an empty string rather than DateTime.MinValue, unlike the
                    // other mappers in this class.
                    objCalEvents.Add(new CalendarEvents()
                    {
                        id = Convert.ToInt32(dr["DocumentID"] != DBNull.Value ? dr["DocumentID"] : 0),
                        title = Convert.ToString(dr["FriendlyFileName"] != DBNull.Value ? dr["FriendlyFileName"] : ""),
                        start = dr["ExpiryDate"] != DBNull.Value ? Convert.ToDateTime(dr["ExpiryDate"]).ToString("yyyy-MM-dd") : ""
                    });
                }
            }
            catch (Exception ex)
            {
                // Failures reach the caller as a plain Exception that keeps only the message.
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }

            // With no rows in the range, an empty list is returned.
            return objCalEvents;
        }


        /// <summary>
        /// Get Calendar Information Details
        /// </summary>
        public AssetDomainEntity GetCalendarEventInfo(int DocumentID)
        {
            // Fills one AssetDomainEntity for DocumentID from spGetCalendarEventInfo through the
            // SqlHelper Get...Value readers. The object is created before the query, so a document
            // with no rows comes back as a blank entity, not null. When several rows come back,
            // each one overwrites the fields and the last row's values remain.
            AssetDomainEntity objAssetDocument = new AssetDomainEntity();
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentID", DocumentID);
                // Uses the shared reader field. The finally block below closes it before the
                // connection.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCalendarEventInfo, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objAssetDocument.BUID = GetIntegerValue(reader, "BUID");
                        objAssetDocument.BUName = GetStringValue(reader, "BUName");
                        objAssetDocument.CountryID = GetIntegerValue(reader, "CountryID");
                        objAssetDocument.CountryName = GetStringValue(reader, "CountryName");
                        objAssetDocument.DepartmentID = GetIntegerValue(reader, "DepartmentID");
                        objAssetDocument.DepartmentName = GetStringValue(reader, "DepartmentName");
                        objAssetDocument.DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID");
                        objAssetDocument.DocumentTypeName = GetStringValue(reader, "DocumentTypeName");
                        objAssetDocument.DocumentID = GetIntegerValue(reader, "DocumentID");
                        // FriendlyFileName fills AssetName and, on the next statement,
                        // DocumentDescription fills CampaignDescription. The property names do not
                        // match the column names.
                        objAssetDocument.AssetName = GetStringValue(reader, "FriendlyFileName");
                        objAssetDocument.CampaignDescription = GetStringValue(reader, "DocumentDescription");
                        objAssetDocument.ImageName = GetStringValue(reader, "ImageName");
                        objAssetDocument.CreatedOn = GetDateTimeValue(reader, "CreatedOn");
                        // AssetID takes FileDataID as a string.
                        objAssetDocument.AssetID =GetStringValue(reader, "FileDataID");
                        // AssetNo is read with GetIntegerValue and then converted with
                        // Convert.ToInt64 before it is assigned.
                        objAssetDocument.AssetNo = Convert.ToInt64(GetIntegerValue(reader, "AssetNo"));

                    }
                }
            }
            catch (Exception ex)
            {
                // Unlike GetUserCommentList, this method rewraps errors, so callers see only a
                // plain Exception with the message.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Closes the reader before the connection, with the same null and IsClosed checks
                // as GetUserCommentList.
                if (reader != null && !reader.IsClosed) reader.Close();
                CloseConnection();
            }
            // Returned after finally has run, whether it is filled or blank.
            return objAssetDocument;
           
        }

        /// <summary>
        /// Calling this only runs CloseConnection through its finally block; the try block contains
        /// no statements.
        /// </summary>
        public void OnTheFly()
        {
            try
            {
                
            }
            finally
            {
                CloseConnection();
            }
        }
        #endregion
    }
}
