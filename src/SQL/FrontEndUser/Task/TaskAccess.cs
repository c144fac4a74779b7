/*
 * Reads and updates tasks, drafts, comments, images, versions, approval steps and group access
 * rights through stored procedures, and maps the results into view-model and domain objects. Most
 * methods follow one sequence: rebuild the shared _params array, call OpenConnection, run a
 * procedure through the inherited SqlHelper calls, copy columns into objects, then call
 * CloseConnection in finally. _params, _reader, _dataSet and _dataTableActiveTask are instance
 * fields that each call overwrites, so one instance must serve one call at a time. Several methods
 * take a TaskDetail or TaskItems, replace one of its lists, and return that same object. Output
 * parameters are read only after the procedure call has returned and any reader has been closed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Entities.ViewModelEntities.FrontEndUser.Task;
using Entities.DomainEntities;
using FCL;
using DAL.Interfaces.FrontEndUser.Task;
using Entities;
using System.Configuration;
using TaskItems = Entities.ViewModelEntities.FrontEndUser.Task.TaskViewModelEntity.TaskItems;
using clsTaskDetail = Entities.ViewModelEntities.FrontEndUser.Task.TaskViewModelEntity.clsTaskDetail;

namespace DAL.SQL.FrontEndUser.Task
{
    /// <summary>
    /// This class has no access modifier, so it is internal to its assembly. It inherits the
    /// connection and execution helpers from SqlHelper and implements ITaskAccess. Only the
    /// list-building methods CheckOutTask, GetTaskDetail, sortTaskDetail and
    /// GetAssignedDraftUserList catch and rewrap exceptions. All the other methods use try/finally
    /// only, so a database exception reaches their callers with its original type.
    /// </summary>
    class TaskAccess : SqlHelper, ITaskAccess
    {
        /// <summary>
        /// The methods rebuild this array before each procedure call. Some also read it back
        /// afterwards for output values: getTaskByTaskId, GetTaskInfoLevelwise and
        /// UpdateIsCheckedOut. If another call on the same instance ran between the execute and
        /// those reads, it would replace the array, and the outputs would come from the wrong call.
        /// </summary>
        private SqlParameter[] _params;
        /// <summary>
        /// This field holds the open SqlDataReader between ExecuteReader and the finally block. In
        /// the methods that use it, the finally block closes the reader before anything else reads
        /// outputs or calls CloseConnection. After that, the field still refers to the last reader,
        /// now closed.
        /// </summary>
        private SqlDataReader _reader = null;
        /// <summary>
        /// This field receives the multi-table result of the paged list procedures in GetTaskDetail
        /// and GetAssignedDraftUserList. Both methods read only Tables[0] from it.
        /// </summary>
        private DataSet _dataSet;
        /// <summary>
        /// Only GetApproversForEmail uses this field, and it replaces the table on every call.
        /// Between calls it therefore holds the last approver table fetched.
        /// </summary>
        private DataTable _dataTableActiveTask;

        /// <summary>
        /// The caller supplies both the connection and the transaction. Nothing in this class
        /// creates a connection or starts a transaction. The constructor only stores what it is
        /// given on the inherited properties, before any helper call can run.
        /// </summary>
        public TaskAccess(IDbConnection connection, IDbTransaction transaction)
        {
            this.Connection = connection;
            this.Transaction = transaction;
        }

        #region Get Check Out Data
        /// <summary>
        /// Gets the check out data.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="CheckedTask">The checked task.</param>
        /// <returns></returns>
        public string CheckOutTask(string userID, string CheckedTask)
        {
            // The result is the first cell of the first row returned by the checked-out procedure,
            // as a string. It is an empty string when no rows come back. A DBNull in that cell
            // also becomes an empty string, because DBNull.ToString returns "". Callers therefore
            // cannot tell a null value from a missing row.
            string returnResult = string.Empty;
            DataTable dtCheckOut = new DataTable();
            try
            {
                // Example: for "T-42", the first '-' is at index 1, so Remove(0, 2) leaves "42"
                // and @TASK_ID is 42. With no '-' at all, IndexOf returns -1 and Remove(0, 0)
                // keeps the whole string, so a bare "42" also works. A null CheckedTask throws
                // NullReferenceException on this line, and the catch below rewraps it.
                _params = new SqlParameter[2];
                // The task id is the part after the first '-'. A non-numeric remainder throws
                // FormatException before any database call is made.
                _params[0] = new SqlParameter("@TASK_ID", int.Parse(CheckedTask.Remove(0, CheckedTask.IndexOf('-') + 1)));
                // userID must also be an integer string. "abc", "" or null makes int.Parse throw,
                // and this happens before OpenConnection. The catch below still turns the error
                // into a plain Exception, and the finally block still calls CloseConnection.
                _params[1] = new SqlParameter("@USER_ID", int.Parse(userID));

                OpenConnection();
                // Only the first cell of the returned table is looked at. Any further columns or
                // rows the procedure returns have no effect on the result.
                dtCheckOut = ExecuteDataTable(SqlConstants.spGetCheckedOutData, _params);
                if (dtCheckOut.Rows.Count != 0)
                {
                    // The value is read by position, not by column name, so the procedure's first
                    // column must stay the one callers expect. Reordering the procedure's select
                    // list would silently change what this method returns.
                    returnResult = dtCheckOut.Rows[0][0].ToString();
                }
                else
                {
                    returnResult = "";
                }
            }
            catch (Exception exp)
            {
                // Rethrowing as new Exception(exp.Message) keeps only the message text. The
                // original exception type, its inner exception and its stack trace are not passed
                // on. Callers cannot use catch clauses to tell a FormatException from a
                // SqlException; they only have the message.
                throw new Exception(exp.Message);
            }
            finally
            {
                // finally runs on every path, including the rethrow above and the normal return.
                // CloseConnection is therefore called before either the exception or the result
                // reaches the caller.
                CloseConnection();
            }

            return returnResult;
        }

        /// <summary>
        /// Gets the task detail.
        /// </summary>
        /// <param name="objTaskDetail">The object task detail.</param>
        /// <returns></returns>
        public TaskItems GetTaskDetail(Entities.ViewModelEntities.FrontEndUser.Task.TaskViewModelEntity.TaskItems objTaskDetail)
        {
            // The method fills the TaskItems it receives. The list is replaced with a fresh one,
            // so any items the caller had put there are dropped. TotalRecord and one clsTaskDetail
            // per returned row are then written back. Paging, searching and sorting all happen
            // inside the procedure through the five parameters below; this method only maps the
            // page that comes back.
            objTaskDetail.lstTaskDetailNode = new List<clsTaskDetail>();
            DataTable objDataTable = new DataTable();
            try
            {
                OpenConnection();
                // The parameters are built after OpenConnection here, whereas CheckOutTask builds
                // them first. The order makes no difference, because constructing SqlParameter
                // objects does not touch the database until ExecuteDataSet runs.
                _params = new SqlParameter[5];
                _params[0] = new SqlParameter("@UserID", objTaskDetail.UserID);
                _params[1] = new SqlParameter("@PageNo", objTaskDetail.PageNo);
                _params[2] = new SqlParameter("@PageSize", objTaskDetail.PageSize);
                // SearchKeyword and SortBy are passed through unchanged. Filtering and ordering
                // happen inside the procedure. sortTaskDetail, by contrast, loads everything and
                // sorts in memory with a DataView.
                _params[3] = new SqlParameter("@SearchKeyword", objTaskDetail.SearchKeyword);
                _params[4] = new SqlParameter("@SortBy", objTaskDetail.SortBy);
                _dataSet = ExecuteDataSet(SqlConstants.spGetTaskDetailDataNew, _params);
                // TotalRecord comes from the TotalCount column of the first row, so the procedure
                // must repeat the overall match count on the rows of the page. Example: 45
                // matching tasks with a page size of 10 gives 10 rows, each carrying TotalCount
                // 45, so TotalRecord becomes 45. An empty first table gives 0.
                if (_dataSet.Tables[0].Rows.Count > 0)
                {
                    objTaskDetail.TotalRecord = Convert.ToInt32(_dataSet.Tables[0].Rows[0]["TotalCount"]);
                }
                else
                {
                    objTaskDetail.TotalRecord = 0;
                }
                // Only Tables[0] is used, and any further tables the procedure returns are
                // ignored. Both this line and the Rows check above assume that at least one table
                // came back.
                objDataTable = _dataSet.Tables[0];
                int index = 0;

                // No Sort is set on this DefaultView, so enumerating it gives the rows in the
                // order the procedure returned them. That order is what the caller sees in
                // lstTaskDetailNode.
                foreach (DataRowView dataRowView in objDataTable.DefaultView)
                {
                    index++;
                    clsTaskDetail obTaskDetail = new clsTaskDetail();
                    // A null text column becomes a single space, not an empty string. Callers that
                    // test for empty will therefore not treat these values as empty. A null date
                    // becomes DateTime.MinValue, which callers must check for if they format
                    // dates.
                    obTaskDetail.TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " ");
                    obTaskDetail.TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue);
                    obTaskDetail.TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " ");
                    obTaskDetail.TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " ");
                    obTaskDetail.TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " ");
                    // TaskCheckStatus starts as false for every row. Nothing in this method reads
                    // a check state from the data.
                    obTaskDetail.TaskCheckStatus = false;
                    // This column has no DBNull guard, so every row must carry a non-null
                    // TotalCount. Convert.ToInt32 on DBNull throws InvalidCastException, which
                    // ends the whole mapping and leaves through the catch as a plain Exception.
                    obTaskDetail.TaskCount = Convert.ToInt32(dataRowView["TotalCount"]);
                    // The page size comes from the TaskPageSize app setting, not from the
                    // objTaskDetail.PageSize sent to the procedure. The key must exist, since
                    // ToString on a missing key's null throws, and must hold an integer for
                    // int.Parse. Example for the page count that follows: a TaskCount of 45 with
                    // setting "10" gives 45 / 10f = 4.5, rounded up to 5. A count of 40 gives 4,
                    // and 0 gives 0. float.Parse reads the setting with the current culture.
                    obTaskDetail.TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString());
                    // The total divided by the page size, rounded up, is the number of pages.
                    // Float division is used so the ceiling works.
                    obTaskDetail.TaskPageCount = Convert.ToInt32(Math.Ceiling((obTaskDetail.TaskCount / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"]))));
                    obTaskDetail.TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " ");
                    obTaskDetail.TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " ");
                    obTaskDetail.TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " ");
                    obTaskDetail.TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " ");
                    // FolderID and TaskID fall back to the string "0", which Convert.ToInt32
                    // parses to 0. A task with a null id therefore looks to callers like a task
                    // with id 0.
                    obTaskDetail.TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0");
                    obTaskDetail.TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0");
                    // IsCheckedOut must hold a value that Convert.ToBoolean accepts, such as a bit
                    // column or the text "True"/"False". A null value reads as false.
                    obTaskDetail.TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false);
                    // TaskFolderHierarchy and TaskFileExtensionID are always set to empty strings
                    // in this method. GetFolderName builds a hierarchy string separately.
                    // sortTaskDetail fills TaskFileExtensionID from the FILEEXTENSIONID column, so
                    // the two list methods differ on this field.
                    obTaskDetail.TaskFolderHierarchy = "";
                    obTaskDetail.TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " ");
                    obTaskDetail.TaskFileExtensionID = "";
                    obTaskDetail.TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue);
                    obTaskDetail.TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " ");
                    // TaskStatusID falls back to the integer 0, whereas FolderID and TaskID above
                    // fall back to the string "0". Both give 0 after Convert.ToInt32.
                    obTaskDetail.TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0);
                    obTaskDetail.TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue);
                    obTaskDetail.PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " ");

                    // The five fields from here on have no DBNull guard. A null DefaultImageName
                    // becomes an empty string, because Convert.ToString of DBNull returns "". A
                    // null BUID, CountryID, DepartmentID or DocumentTypeID makes Convert.ToInt32
                    // throw InvalidCastException, which aborts the whole list, not just this row.
                    obTaskDetail.DefaultImageName = Convert.ToString(dataRowView["DefaultImageName"]);
                    obTaskDetail.BUID = Convert.ToInt32(dataRowView["BUID"]);
                    obTaskDetail.CountryID = Convert.ToInt32(dataRowView["CountryID"]);
                    obTaskDetail.DepartmentID = Convert.ToInt32(dataRowView["DepartmentID"]);
                    obTaskDetail.DocumentTypeID = Convert.ToInt32(dataRowView["DocumentTypeID"]);
                    // Items are appended in the order of the view, giving one entry per row of
                    // Tables[0].
                    objTaskDetail.lstTaskDetailNode.Add(obTaskDetail);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            finally
            {
                // CloseConnection also runs when mapping a row threw partway through, so a bad row
                // still leads to the connection being closed.
                CloseConnection();
            }
            // The return value is the same object that was passed in, now carrying the page of
            // items and TotalRecord.
            return objTaskDetail;
        }

        /// <summary>
        /// Builds a breadcrumb such as "Root&gt;Sub&gt;Leaf" from the hierarchy rows, walking them
        /// from last to first. Row 0 ends the string and gets no trailing '&gt;'. No rows gives an
        /// empty string.
        /// </summary>
        public string GetFolderName(int folderID)
        {
            // This method has no catch block, so a database exception reaches the caller with its
            // original type, unlike the list methods that rewrap. The finally block still calls
            // CloseConnection.
            try
            {
                OpenConnection();
                _params = new SqlParameter[1];
                _params[0] = new SqlParameter("@FolderID ", folderID);
                // Only column 0 of each row is used. A DBNull there becomes an empty segment.
                // Example: with three rows whose middle name is null, the loop appends "Root>",
                // then ">" for the null middle row, then "Leaf", giving "Root>>Leaf".
                DataTable dtFoldetHierarchy = ExecuteDataTable(SqlConstants.spGetFolderHierarchy, _params);
                string FolderHierarchy = string.Empty;
                // With a single row, the loop runs once with i = 0, and the result is just that
                // row's name with no separator.
                for (int i = dtFoldetHierarchy.Rows.Count - 1; i >= 0; i--)
                {
                    if (i > 0)
                    {
                        FolderHierarchy = FolderHierarchy + dtFoldetHierarchy.Rows[i][0].ToString() + ">";
                    }
                    else
                    {
                        FolderHierarchy = FolderHierarchy + dtFoldetHierarchy.Rows[i][0].ToString();
                    }
                }
                // Returning from inside try still runs the finally block, so CloseConnection has
                // been called before the caller receives the string.
                return FolderHierarchy;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// This method loads all of a user's tasks with one procedure call and then sorts them in
        /// memory with DataView.Sort. GetTaskDetail, by contrast, asks the procedure for one sorted
        /// page. SortBy selects the column, SortOrder "0" means ascending and "1" means descending.
        /// Any other combination returns an empty list even when rows were loaded: an unknown or
        /// null SortBy, or an order such as "2".
        /// </summary>
        public TaskItems sortTaskDetail(string userID, string SortBy, string SortOrder, int selectedPage)
        {
            // A new TaskItems is created here, so nothing from the caller is reused. TotalRecord
            // is never set and keeps its default value.
            TaskItems objTaskDetail = new TaskItems();
            objTaskDetail.lstTaskDetailNode = new List<clsTaskDetail>();
            DataTable objDataTable = new DataTable();
            try
            {
                OpenConnection();
                _params = new SqlParameter[2];
                // userID must parse as an integer. Otherwise FormatException is thrown before the
                // procedure runs, and the catch at the end of the method rewraps it.
                _params[0] = new SqlParameter("@USER_ID ", int.Parse(userID));
                // Only the type is set for @PAGE_ID, and no Value is assigned. selectedPage is
                // therefore not sent to the procedure; it reaches the items only through the
                // Selected property.
                _params[1] = new SqlParameter("@PAGE_ID ", SqlDbType.BigInt);
                // The full result is held in objDataTable. Every branch below sets a sort on its
                // DefaultView and then reads from that view.
                objDataTable = ExecuteDataTable(SqlConstants.spGetTaskDetailData, _params);
                // Each branch sets the sort and then maps rows in the same way. A field change
                // must be made in all sixteen branches.
                if (SortBy == "Title" && int.Parse(SortOrder) == 0)
                {
                    // Because && stops at a false left side, int.Parse(SortOrder) only runs after
                    // SortBy has matched a name. A non-numeric SortOrder such as "asc" therefore
                    // throws FormatException for a known SortBy and is never parsed for an unknown
                    // one. Title sorts on the DocumentName column.
                    objDataTable.DefaultView.Sort = "DocumentName ASC";
                    int index = 0;
                    // Enumerating the DefaultView applies the sort just set. objDataTable.Rows
                    // keeps its original order and is used only for the row count.
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        // Every item gets the same TaskCount and TaskPageCount, both taken from
                        // the number of loaded rows. Example: 23 rows with TaskPageSize "10" gives
                        // 23 / 10f = 2.3, rounded up to 3. TaskFileExtensionID falls back to 0,
                        // which Convert.ToString turns into "0". Selected copies selectedPage onto
                        // every item.
                        index++;
                        // Here TaskCount is the number of rows loaded and not a server TotalCount.
                        // A null CreatedOn, DueDate or UpdatedOn reads as DateTime.MinValue.
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }

                }
                else if (SortBy == "Title" && int.Parse(SortOrder) == 1)
                {
                    // The descending Title branch differs from the one above only in the Sort
                    // string. The mapping below repeats it field for field, including Selected.
                    objDataTable.DefaultView.Sort = "DocumentName DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "CreatedOn" && int.Parse(SortOrder) == 1)
                {
                    // From here on, each column's descending branch comes before its ascending
                    // one. Every column needs two branches, one for each SortOrder value, and the
                    // mapping is repeated in each.
                    objDataTable.DefaultView.Sort = "CreatedOn DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "CreatedOn" && int.Parse(SortOrder) == 0)
                {
                    // The sort uses the raw CreatedOn column, so rows with a null CreatedOn are
                    // placed by DataView's handling of DBNull. The mapped TaskCretedOn then shows
                    // those rows as DateTime.MinValue.
                    objDataTable.DefaultView.Sort = "CreatedOn ASC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "CreatedBy" && int.Parse(SortOrder) == 1)
                {
                    // The SortBy key is not always the column name. "CreatedBy" sorts on UserName,
                    // "Title" on DocumentName and "Status" on TaskStatusName. UserName is also the
                    // column mapped to TaskCreatedBy.
                    objDataTable.DefaultView.Sort = "UserName DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "CreatedBy" && int.Parse(SortOrder) == 0)
                {
                    // This is the ascending form of the UserName sort. The mapping below is the
                    // same as in the other branches.
                    objDataTable.DefaultView.Sort = "UserName ASC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "Status" && int.Parse(SortOrder) == 1)
                {
                    // Status sorts on the status name text, not on TaskStatusID, so the order is
                    // alphabetical by name rather than by status number.
                    objDataTable.DefaultView.Sort = "TaskStatusName DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "Status" && int.Parse(SortOrder) == 0)
                {
                    // Ascending by TaskStatusName. For example, the names "Approved", "Pending"
                    // and "Rejected" come out in that order.
                    objDataTable.DefaultView.Sort = "TaskStatusName ASC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "CheckedOutBy" && int.Parse(SortOrder) == 1)
                {
                    // CheckedOutBy is sorted on the raw column, before the null-to-space mapping.
                    // Tasks that nobody has checked out are therefore placed by their DBNull
                    // value, not by the single space they show after mapping.
                    objDataTable.DefaultView.Sort = "CheckedOutBy DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "CheckedOutBy" && int.Parse(SortOrder) == 0)
                {
                    // This is the ascending form of the CheckedOutBy sort, on the same raw column.
                    objDataTable.DefaultView.Sort = "CheckedOutBy ASC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "DueDate" && int.Parse(SortOrder) == 1)
                {
                    // The sort uses "DueDate" while the mapping reads "DUEDATE". DataTable column
                    // lookup ignores case unless two columns differ only in case, so both names
                    // refer to the same column.
                    objDataTable.DefaultView.Sort = "DueDate DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "DueDate" && int.Parse(SortOrder) == 0)
                {
                    // Ascending due date, so the earliest due date comes first. A null due date is
                    // placed by its DBNull value, not by the DateTime.MinValue it shows after
                    // mapping.
                    objDataTable.DefaultView.Sort = "DueDate ASC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "TaskName" && int.Parse(SortOrder) == 1)
                {
                    // The same case-insensitive column lookup applies here: "TASKNAME" in the sort
                    // and "TaskName" in the mapping name one column.
                    objDataTable.DefaultView.Sort = "TASKNAME DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "TaskName" && int.Parse(SortOrder) == 0)
                {
                    // Ascending by task name, with the same column lookup as the descending branch
                    // above.
                    objDataTable.DefaultView.Sort = "TASKNAME ASC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),
                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "UpdatedOn" && int.Parse(SortOrder) == 1)
                {
                    // Most recently updated tasks come first.
                    objDataTable.DefaultView.Sort = "UpdatedOn DESC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),

                            Selected = selectedPage
                        });
                    }
                }
                else if (SortBy == "UpdatedOn" && int.Parse(SortOrder) == 0)
                {
                    // Oldest updates come first. This is the last branch; a pair that matches none
                    // of the branches leaves the list empty.
                    objDataTable.DefaultView.Sort = "UpdatedOn ASC";
                    int index = 0;
                    foreach (DataRowView dataRowView in objDataTable.DefaultView)
                    {
                        index++;
                        objTaskDetail.lstTaskDetailNode.Add(new clsTaskDetail
                        {
                            TaskTitle = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " "),
                            TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue),
                            TaskCreatedBy = Convert.ToString(dataRowView["UserName"] != DBNull.Value ? dataRowView["UserName"] : " "),
                            TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " "),
                            TaskCheckedOutBy = Convert.ToString(dataRowView["CheckedOutBy"] != DBNull.Value ? dataRowView["CheckedOutBy"] : " "),
                            TaskCheckStatus = false,
                            TaskCount = (objDataTable.Rows.Count),
                            TaskPageSize = int.Parse(ConfigurationManager.AppSettings["TaskPageSize"].ToString()),
                            TaskPageCount = Convert.ToInt32(Math.Ceiling((objDataTable.Rows.Count / float.Parse(ConfigurationManager.AppSettings["TaskPageSize"])))),
                            TaskBUName = Convert.ToString(dataRowView["BUName"] != DBNull.Value ? dataRowView["BUName"] : " "),
                            TaskCountryName = Convert.ToString(dataRowView["CountryName"] != DBNull.Value ? dataRowView["CountryName"] : " "),
                            TaskDepartmentName = Convert.ToString(dataRowView["DepartmentName"] != DBNull.Value ? dataRowView["DepartmentName"] : " "),
                            TaskDocumentTypeName = Convert.ToString(dataRowView["DocumentTypeName"] != DBNull.Value ? dataRowView["DocumentTypeName"] : " "),
                            TaskFolderID = Convert.ToInt32(dataRowView["FolderID"] != DBNull.Value ? dataRowView["FolderID"] : "0"),
                            TaskTaskID = Convert.ToInt32(dataRowView["TaskID"] != DBNull.Value ? dataRowView["TaskID"] : "0"),
                            TaskIsCheckedOut = Convert.ToBoolean(dataRowView["IsCheckedOut"] != DBNull.Value ? dataRowView["IsCheckedOut"] : false),
                            TaskFolderHierarchy = "",
                            TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " "),
                            TaskFileExtensionID = Convert.ToString(dataRowView["FILEEXTENSIONID"] != DBNull.Value ? dataRowView["FILEEXTENSIONID"] : 0),
                            TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue),
                            TaskTaskName = Convert.ToString(dataRowView["TaskName"] != DBNull.Value ? dataRowView["TaskName"] : " "),
                            TaskStatusID = Convert.ToInt32(dataRowView["TaskStatusID"] != DBNull.Value ? dataRowView["TaskStatusID"] : 0),
                            TaskUpdatedOn = Convert.ToDateTime(dataRowView["UpdatedOn"] != DBNull.Value ? dataRowView["UpdatedOn"] : DateTime.MinValue),
                            PhysicalFileName = Convert.ToString(dataRowView["PhysicalFileName"] != DBNull.Value ? dataRowView["PhysicalFileName"] : " "),

                            Selected = selectedPage
                        });
                    }
                }


            }
            catch (Exception exp)
            {
                // Everything thrown in the try block ends up here and leaves as a plain Exception
                // carrying only the original message. That includes the SortOrder parse error, a
                // missing TaskPageSize key and any column conversion error.
                throw new Exception(exp.Message);
            }
            finally
            {
                CloseConnection();
            }
            // When SortBy and SortOrder matched no branch, the method returns here with an empty
            // list.
            return objTaskDetail;
        }

        /// <summary>
        /// Gets the task by task id.
        /// </summary>
        /// <param name="TaskEntity">The task entity.</param>
        /// <returns></returns>
        public TaskDetail getTaskByTaskId(TaskDetail TaskEntity)
        {
            // The method fills the passed TaskDetail from two result sets: first the task itself,
            // with one row per metadata item, then its group access rights. Two output parameters
            // are copied in finally. MetadataInfo is replaced up front, so calling this twice on
            // one entity does not duplicate metadata.
            TaskEntity.MetadataInfo = new List<Metadata>();
            try
            {
                _params = new SqlParameter[3];
                // @TaskID is typed as Int explicitly. The same TaskID property is overwritten
                // below from the TaskID column of the first row.
                _params[0] = new SqlParameter("@TaskID", SqlDbType.Int);
                _params[0].Value = TaskEntity.TaskID;
                // @OutResult and @FolderHirarchy are output-only. Their values become available
                // once the reader is closed, which is why they are copied in finally rather than
                // right after the call.
                _params[1] = new SqlParameter("@OutResult", SqlDbType.Int);
                _params[1].Direction = ParameterDirection.Output;
                // A variable-length output parameter needs a size. The 500 set here bounds how
                // much of the folder path can come back.
                _params[2] = new SqlParameter("@FolderHirarchy", SqlDbType.VarChar, 500);
                _params[2].Direction = ParameterDirection.Output;
                OpenConnection();
                // The procedure name here is a string literal rather than a SqlConstants entry.
                // Renaming the procedure means changing this literal as well.
                _reader = (SqlDataReader)ExecuteReader("spGetTaskDetailsById_ForHighstVersion", _params);
                // When the first result set is empty, no task field is overwritten and
                // MetadataInfo stays an empty list. The access rights are still read afterwards.
                if (_reader.HasRows)
                {
                    Metadata objMeta = null;
                    // The first Read loads the task columns and the first metadata item from the
                    // same row. Every later row adds only a metadata item, so task columns are
                    // taken from row one alone.
                    objMeta = new Metadata();
                    _reader.Read();
                    // The inherited GetIntegerValue, GetStringValue and GetDateTimeValue helpers
                    // read a named column from the current row. Column names must match the
                    // procedure's select list exactly as spelled here, for example "Ischeckedout"
                    // and "documentDescription".
                    TaskEntity.TaskID = GetIntegerValue(_reader, "TaskID");
                    TaskEntity.VersionNo = GetStringValue(_reader, "VersionNo");
                    TaskEntity.BusinessUnitName = GetStringValue(_reader, "BUName");
                    TaskEntity.BusinessUnitId = GetStringValue(_reader, "BUID");
                    TaskEntity.CountryName = GetStringValue(_reader, "CountryName");
                    TaskEntity.CountryID = GetStringValue(_reader, "CountryID");
                    TaskEntity.DepartmentName = GetStringValue(_reader, "DepartmentName");
                    TaskEntity.DepartmentID = GetStringValue(_reader, "DepartmentID");
                    TaskEntity.DocumentDescription = GetStringValue(_reader, "documentDescription");
                    TaskEntity.DocumentTypeName = GetStringValue(_reader, "DocumentTypeName");
                    TaskEntity.DocumentTypeID = GetStringValue(_reader, "DocumentTypeID");
                    TaskEntity.DocumentName = GetStringValue(_reader, "DocumentName");
                    TaskEntity.TaskName = GetStringValue(_reader, "TaskName");
                    TaskEntity.DueDate = GetDateTimeValue(_reader, "DueDate");
                    TaskEntity.AssetName = GetStringValue(_reader, "AssetName");
                    TaskEntity.TaskDescription = GetStringValue(_reader, "TaskDescription");
                    TaskEntity.FileDataID = GetStringValue(_reader, "FileDataID");
                    TaskEntity.FileName = GetStringValue(_reader, "FileName");
                    TaskEntity.FileSize = GetStringValue(_reader, "FileSize");
                    TaskEntity.PhysicalFileName = GetStringValue(_reader, "PhysicalFileName");
                    TaskEntity.CreatedOn = GetDateTimeValue(_reader, "CreatedOn");
                    TaskEntity.Owner = GetStringValue(_reader, "Owner");
                    TaskEntity.OwnerId = GetIntegerValue(_reader, "OwnerId");
                    TaskEntity.StatusName = GetStringValue(_reader, "TaskStatus");
                    // IsCheckedOut is read as an integer here, while GetTaskDetail and
                    // sortTaskDetail read a column of the same name as a boolean.
                    TaskEntity.IsCheckedOut = GetIntegerValue(_reader, "Ischeckedout");
                    TaskEntity.CheckedOutBy = GetStringValue(_reader, "CheckedOutBy");
                    TaskEntity.CheckedOutID = GetIntegerValue(_reader, "CheckedOutById");
                    TaskEntity.AutoPublishDateDateType = GetDateTimeValue(_reader, "AutoPublishDate");
                    // ExpiryDate is stored as text. A null becomes "". Otherwise
                    // DateTime.ToString() formats the value with the current thread culture, so
                    // code that parses it back must use the same culture.
                    TaskEntity.ExpiryDate = _reader["ExpiryDate"] == DBNull.Value ? "" : Convert.ToDateTime(_reader["ExpiryDate"]).ToString();
                    TaskEntity.HighestVersion = GetStringValue(_reader, "HighestVersion");
                    // These three metadata columns belong to the first row. Before the loop below
                    // moves on, they become the first entry in MetadataInfo.
                    objMeta.MetadataName = GetStringValue(_reader, "MetadataName");
                    objMeta.MetadataType = GetStringValue(_reader, "MetadataType");
                    objMeta.MetadataValue = GetStringValue(_reader, "MetadataValue");
                    TaskEntity.MetadataInfo.Add(objMeta);
                    // Only the first row is checked for a metadata file. When its MetadataFileName
                    // is not blank, a second entry named "Document" is added right after the first
                    // metadata item, carrying the file id and extension. Rows read in the loop
                    // below never add such an entry.
                    if (!string.IsNullOrWhiteSpace(GetStringValue(_reader, "MetadataFileName")))
                    {
                        TaskEntity.MetadataInfo.Add(new Metadata
                        {
                            MetadataName = "Document",
                            MetadataValue = GetStringValue(_reader, "MetadataFileName"),
                            MetadataFileID = GetStringValue(_reader, "MetadataFileID"),
                            MetadataFileExtension = GetStringValue(_reader, "MetadataFileExtension"),
                            MetadataType = GetStringValue(_reader, "MetadataType")
                        });
                    }

                    // The loop continues from row two. Example: three metadata rows with a file on
                    // row one give MetadataInfo = [row-one item, "Document" entry, row-two item,
                    // row-three item].
                    while (_reader.Read())
                    {
                        objMeta = new Metadata();
                        objMeta.MetadataName = GetStringValue(_reader, "MetadataName");
                        objMeta.MetadataType = GetStringValue(_reader, "MetadataType");
                        objMeta.MetadataValue = GetStringValue(_reader, "MetadataValue");
                        TaskEntity.MetadataInfo.Add(objMeta);
                    }
                }

                // NextResult moves to the access-rights result set whether or not the first set
                // had rows. The procedure must therefore always return both sets, in this order.
                _reader.NextResult();
                // lstAccessRight is assigned even when the second set is empty, so callers get an
                // empty list rather than null.
                var lstAccessRights = new List<AccessRight>();

                if (_reader.HasRows)
                {
                    while (_reader.Read())
                    {
                        // UserGroupID and Name go through Convert.ToString, so a null becomes "".
                        // Each of the four flags maps DBNull to 0 and otherwise keeps the stored
                        // integer.
                        lstAccessRights.Add(new AccessRight
                        {
                            UserGroupID = Convert.ToString((_reader["UserGroupID"])),
                            UserGroupName = Convert.ToString((_reader["Name"])),
                            IsComment = _reader["IsComment"] == DBNull.Value ? 0 : Convert.ToInt32(_reader["IsComment"]),
                            IsRead = _reader["IsRead"] == DBNull.Value ? 0 : Convert.ToInt32(_reader["IsRead"]),
                            IsDownload = _reader["IsDownload"] == DBNull.Value ? 0 : Convert.ToInt32(_reader["IsDownload"]),
                            IsWrite = _reader["IsWrite"] == DBNull.Value ? 0 : Convert.ToInt32(_reader["IsWrite"])
                        });
                    }
                }

                TaskEntity.lstAccessRight = lstAccessRights;
            }

            finally
            {
                // The reader is closed before CloseConnection and before the output parameters are
                // read below.
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
                // Reads the outputs even when an exception is being thrown; an output that was
                // never filled reads as 0 or an empty string.
                TaskEntity.IsApprovedOrRejected = Convert.ToInt32(_params[1].Value);
                // Convert.ToString turns a null output into an empty string. An empty
                // FolderHirarchy therefore covers both a null path and an empty one.
                TaskEntity.FolderHirarchy = Convert.ToString(_params[2].Value);
            }
            // The return value is the same instance that was passed in, with task fields,
            // metadata, rights and both outputs filled.
            return TaskEntity;
        }
        #endregion

        public TaskDetail getCommentsByDocumentId(TaskDetail TaskDetailEntity)
        {
            // The method replaces Comments with one CommentDetails per row for DocumentId. Unlike
            // getCommentsByTaskId, it reads the text from a column named Comment, sets CommentsID,
            // and leaves the file and image fields unset.
            TaskDetailEntity.Comments = new List<CommentDetails>();
            try
            {
                _params = new SqlParameter[1];
                _params[0] = new SqlParameter("@DocumentID", SqlDbType.Int);
                // DocumentId is sent as an Int, taken from the entity as it stands.
                _params[0].Value = TaskDetailEntity.DocumentId;
                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetCommentsByDocumentId, _params);
                // With no rows, Comments stays the empty list created above.
                if (_reader.HasRows)
                {
                    CommentDetails objCommentList = null;
                    while (_reader.Read())
                    {
                        objCommentList = new CommentDetails();
                        objCommentList.CommentsID = GetIntegerValue(_reader, "CommentsID");
                        objCommentList.Comment = GetStringValue(_reader, "Comment");
                        objCommentList.CreatedOn = GetDateTimeValue(_reader, "CreatedOn");
                        // PostedBy is filled from the CreatedBy column.
                        objCommentList.PostedBy = GetStringValue(_reader, "CreatedBy");
                        TaskDetailEntity.Comments.Add(objCommentList);
                    }
                }
            }
            finally
            {
                // There is no catch block here. Errors reach the caller with their original type
                // after the reader is closed and CloseConnection has been called.
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
            }

            return TaskDetailEntity;
        }

        public TaskDetail getCommentsByTaskId(TaskDetail TaskDetailEntity)
        {
            // This is the same pattern keyed on TaskID. Here the text column is Comments (plural),
            // and three extra file and image fields are copied. CommentsID is not set, so it keeps
            // its default.
            TaskDetailEntity.Comments = new List<CommentDetails>();
            try
            {
                _params = new SqlParameter[1];
                _params[0] = new SqlParameter("@TaskID", SqlDbType.Int);
                _params[0].Value = TaskDetailEntity.TaskID;
                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetCommentsByTaskId, _params);
                if (_reader.HasRows)
                {
                    CommentDetails objCommentList = null;
                    while (_reader.Read())
                    {
                        objCommentList = new CommentDetails();
                        objCommentList.Comment = GetStringValue(_reader, "Comments");
                        objCommentList.CreatedOn = GetDateTimeValue(_reader, "CreatedOn");
                        objCommentList.PostedBy = GetStringValue(_reader, "CreatedBy");
                        // UniqueCommentFileName and PhysicalCommentFileName match the two file
                        // names that UpdateTaskStatus sends along with a comment.
                        objCommentList.UniqueCommentFileName = GetStringValue(_reader, "UniqueCommentFileName");
                        objCommentList.PhysicalCommentFileName = GetStringValue(_reader, "PhysicalCommentFileName");
                        objCommentList.ImagePath = GetStringValue(_reader, "ImagePath");
                        TaskDetailEntity.Comments.Add(objCommentList);
                    }
                }
            }
            finally
            {
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
            }

            return TaskDetailEntity;
        }

        public TaskDetail GetImageDetails(TaskDetail TaskDetailEntity)
        {
            // The method replaces lstImageDetail with the images returned for the task and
            // version, and every row becomes one ImageDetails entry.
            TaskDetailEntity.lstImageDetail = new List<ImageDetails>();
            try
            {
                _params = new SqlParameter[2];
                _params[0] = new SqlParameter("@TaskID", SqlDbType.Int);
                _params[0].Value = TaskDetailEntity.TaskID;
                // This VarChar parameter has size 10. For variable-length input, SqlClient sends
                // at most Size characters, so a longer VersionNo is cut to its first 10.
                _params[1] = new SqlParameter("@VersionNo", SqlDbType.VarChar, 10);
                // Only null is turned into DBNull. An empty string is sent as an empty string,
                // which the procedure receives as a different value from NULL.
                if (TaskDetailEntity.VersionNo == null)
                {
                    _params[1].Value = System.DBNull.Value;
                }
                else
                {
                    _params[1].Value = TaskDetailEntity.VersionNo;
                }

                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetImageDetails, _params);
                if (_reader.HasRows)
                {
                    ImageDetails objImgDetails = null;
                    while (_reader.Read())
                    {
                        objImgDetails = new ImageDetails();
                        objImgDetails.AssetID = GetStringValue(_reader, "AssetID");
                        objImgDetails.AssetName = GetStringValue(_reader, "AssetName");
                        objImgDetails.ImageID = GetIntegerValue(_reader, "ImageID");
                        objImgDetails.ImageName = GetStringValue(_reader, "ImageName");
                        objImgDetails.Extension = GetStringValue(_reader, "Extension");
                        objImgDetails.ImageSize = GetStringValue(_reader, "ImageSize");
                        objImgDetails.ContentType = GetStringValue(_reader, "ContentType");
                        objImgDetails.DefaultImageId = GetIntegerValue(_reader, "DefaultImageId");
                        // Height and Width come from lower-case columns and are kept as strings,
                        // not numbers.
                        objImgDetails.Height = GetStringValue(_reader, "height");
                        objImgDetails.Width = GetStringValue(_reader, "width");
                        objImgDetails.ThumbnailImage = GetStringValue(_reader, "ThumbnailImage");

                        TaskDetailEntity.lstImageDetail.Add(objImgDetails);
                    }
                }
            }
            finally
            {
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
            }
            return TaskDetailEntity;
        }

        public TaskDetail GetTaskApprovalLevelDetaisById(TaskDetail TaskDetailEntity)
        {
            // Two separate procedure calls fill two lists, each call with its own open, read and
            // close. If the first call throws, its finally runs and the exception leaves the
            // method, so lstCurrentTaskFlow stays the empty list set here.
            TaskDetailEntity.lstWorkflowhistory = new List<WorkFlowHistory>();
            TaskDetailEntity.lstCurrentTaskFlow = new List<TaskApprovalDetail>();

            #region Task work flow history
            try
            {
                // _params is rebuilt for each of the two calls, even though both take the same
                // single @TaskID.
                _params = new SqlParameter[1];
                _params[0] = new SqlParameter("@TaskID", SqlDbType.Int);
                _params[0].Value = TaskDetailEntity.TaskID;
                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetTaskApprovalLevelByTaskId, _params);
                WorkFlowHistory objWorkflowhistory = null;
                if (_reader.HasRows)
                {
                    while (_reader.Read())
                    {
                        objWorkflowhistory = new WorkFlowHistory();
                        objWorkflowhistory.TaskId = GetIntegerValue(_reader, "TaskId");
                        objWorkflowhistory.UniqueFlowid = GetStringValue(_reader, "UniqueFlowid");
                        objWorkflowhistory.EventType = GetStringValue(_reader, "EventType");
                        // UserName is filled from a column named UserId and read as a string.
                        objWorkflowhistory.UserName = GetStringValue(_reader, "UserId");
                        // This date is nullable. GetOrdinal finds the column position and IsDBNull
                        // chooses between the value and null. The other dates in this class go
                        // through GetDateTimeValue instead.
                        int index = _reader.GetOrdinal("Date");
                        if (!_reader.IsDBNull(index))
                        {
                            objWorkflowhistory.Date = _reader.GetDateTime(index);
                        }
                        else
                        {
                            objWorkflowhistory.Date = null;
                        }
                        objWorkflowhistory.Description = GetStringValue(_reader, "Description");
                        objWorkflowhistory.Comments = GetStringValue(_reader, "Comments");
                        TaskDetailEntity.lstWorkflowhistory.Add(objWorkflowhistory);
                    }
                }
            }

            finally
            {
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
            }
            #endregion
            #region Current task flow
            try
            {
                // The second call needs a fresh reader. The first one was closed in the finally
                // above, and SqlClient allows only one open reader per connection unless Multiple
                // Active Result Sets is enabled.
                _params = new SqlParameter[1];
                _params[0] = new SqlParameter("@TaskID", SqlDbType.Int);
                _params[0].Value = TaskDetailEntity.TaskID;
                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetTaskCurrentFlow, _params);
                TaskApprovalDetail objTaskApprovalDetail = null;
                if (_reader.HasRows)
                {
                    while (_reader.Read())
                    {
                        objTaskApprovalDetail = new TaskApprovalDetail();
                        // ApprovalLevel holds the level name and ApprovalLevelID its number.
                        // TaskStatus holds the status name text.
                        objTaskApprovalDetail.ApprovalLevel = GetStringValue(_reader, "ApprovalLevelName");
                        objTaskApprovalDetail.TaskStatus = GetStringValue(_reader, "TaskStatusName");
                        objTaskApprovalDetail.ApprovalLevelID = GetIntegerValue(_reader, "ApprovalLevelID");
                        TaskDetailEntity.lstCurrentTaskFlow.Add(objTaskApprovalDetail);
                    }
                }
            }
            finally
            {
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
            }
            #endregion

            return TaskDetailEntity;
        }

        public TaskDetail GetTaskVesionByID(TaskDetail TaskDetailEntity)
        {
            // The method replaces lstTaskVersion with one TaskVersion per row returned for the
            // task.
            TaskDetailEntity.lstTaskVersion = new List<TaskVersion>();
            try
            {
                _params = new SqlParameter[2];
                _params[0] = new SqlParameter("@TaskId", SqlDbType.Int);
                _params[0].Value = TaskDetailEntity.TaskID;

                _params[1] = new SqlParameter("@DocumentID", SqlDbType.Int);
                // @DocumentID is sent as 0 on every call, so only TaskID varies between calls.
                _params[1].Value = 0;

                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetTaskVersionByTaskId, _params);
                if (_reader.HasRows)
                {
                    TaskVersion objTaskVersion = null;
                    while (_reader.Read())
                    {
                        objTaskVersion = new TaskVersion();
                        objTaskVersion.Id = GetIntegerValue(_reader, "Id");
                        objTaskVersion.VersionNo = GetStringValue(_reader, "VersionNo");
                        objTaskVersion.CreatedOn = GetDateTimeValue(_reader, "CreatedOn");
                        objTaskVersion.DocumentName = GetStringValue(_reader, "DocumentName");
                        objTaskVersion.FileDataID = GetStringValue(_reader, "FileDataId");
                        // VersionType is filled from a column named Type.
                        objTaskVersion.VersionType = GetStringValue(_reader, "Type");
                        TaskDetailEntity.lstTaskVersion.Add(objTaskVersion);
                    }
                }
            }

            finally
            {
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
            }
            return TaskDetailEntity;
        }

        public TaskDetail GetTaskInfoLevelwise(TaskDetail TaskDetailEntity)
        {
            // The method reads one TaskInformationByLevel per row, plus five approver strings, one
            // per approval level, returned through output parameters. The number of levels is
            // fixed at five by this parameter list; a sixth level would need another output
            // parameter and another property.
            TaskDetailEntity.lstTaskInformationByLevel = new List<TaskInformationByLevel>();
            try
            {
                _params = new SqlParameter[6];
                _params[0] = new SqlParameter("@TaskId", SqlDbType.Int);
                _params[0].Value = TaskDetailEntity.TaskID;
                // Each approver output is VarChar(1000), so up to 1000 characters of approver text
                // can come back for each level.
                _params[1] = new SqlParameter("@ApproversOnLevel1", SqlDbType.VarChar, 1000);
                _params[1].Direction = ParameterDirection.Output;
                _params[2] = new SqlParameter("@ApproversOnLevel2", SqlDbType.VarChar, 1000);
                _params[2].Direction = ParameterDirection.Output;
                _params[3] = new SqlParameter("@ApproversOnLevel3", SqlDbType.VarChar, 1000);
                _params[3].Direction = ParameterDirection.Output;
                _params[4] = new SqlParameter("@ApproversOnLevel4", SqlDbType.VarChar, 1000);
                _params[4].Direction = ParameterDirection.Output;
                _params[5] = new SqlParameter("@ApproversOnLevel5", SqlDbType.VarChar, 1000);
                _params[5].Direction = ParameterDirection.Output;
                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetTaskInfoLevelwise, _params);
                if (_reader.HasRows)
                {
                    TaskInformationByLevel objTaskInfobyLevel = null;
                    while (_reader.Read())
                    {
                        objTaskInfobyLevel = new TaskInformationByLevel();
                        objTaskInfobyLevel.MaxApprovalId = GetIntegerValue(_reader, "MaxApprovalId");
                        objTaskInfobyLevel.TaskStatusID = GetIntegerValue(_reader, "TaskStatusID");
                        objTaskInfobyLevel.CurrentApprovelId = GetIntegerValue(_reader, "CurrentApprovelId");
                        objTaskInfobyLevel.ApprovedBy = GetStringValue(_reader, "ApprovedBy");
                        objTaskInfobyLevel.Comments = GetStringValue(_reader, "Comments");
                        TaskDetailEntity.lstTaskInformationByLevel.Add(objTaskInfobyLevel);
                    }
                }
            }
            finally
            {
                if (_reader != null)
                    _reader.Close();
                // The outputs are read after the reader has been closed, which is when SqlClient
                // fills them in. An output that was never filled reads as an empty string.
                TaskDetailEntity.Level1Approvers = Convert.ToString(_params[1].Value);
                TaskDetailEntity.Level2Approvers = Convert.ToString(_params[2].Value);
                TaskDetailEntity.Level3Approvers = Convert.ToString(_params[3].Value);
                TaskDetailEntity.Level4Approvers = Convert.ToString(_params[4].Value);
                TaskDetailEntity.Level5Approvers = Convert.ToString(_params[5].Value);
                // CloseConnection runs after the outputs are copied here, whereas getTaskByTaskId
                // calls it before copying. In both methods the reader is already closed when the
                // outputs are read.
                CloseConnection();
            }
            return TaskDetailEntity;
        }

        /// <summary>
        /// The method sends one approval action for a task, with an optional comment and comment
        /// file, and returns the helper's ExecuteNonQuery result. A null or empty optional string
        /// is sent as DBNull, so the procedure receives NULL rather than ''.
        /// </summary>
        public int UpdateTaskStatus(TaskViewModelEntity TaskDetailVME)
        {
            try
            {
                _params = new SqlParameter[7];
                _params[0] = new SqlParameter("@TaskId", SqlDbType.Int);
                _params[0].Value = TaskDetailVME.TaskID;
                _params[1] = new SqlParameter("@UserId", SqlDbType.Int);
                _params[1].Value = TaskDetailVME.UserId;
                // @Action is filled from SubmitedBy. No size is given for this or the following
                // VarChar parameters, so SqlClient infers each size from the value's length.
                _params[2] = new SqlParameter("@Action", SqlDbType.VarChar);
                _params[2].Value = TaskDetailVME.SubmitedBy;
                _params[3] = new SqlParameter("@Comment", SqlDbType.VarChar);
                if (string.IsNullOrEmpty(TaskDetailVME.PostComment))
                {
                    _params[3].Value = System.DBNull.Value;
                }
                else
                {
                    _params[3].Value = TaskDetailVME.PostComment;
                }
                _params[4] = new SqlParameter("@UniqueCommentFileName", SqlDbType.VarChar);
                if (string.IsNullOrEmpty(TaskDetailVME.UniqueCommentFileName))
                {
                    _params[4].Value = System.DBNull.Value;
                }
                else
                {
                    _params[4].Value = TaskDetailVME.UniqueCommentFileName;
                }
                _params[5] = new SqlParameter("@PhysicalCommentFileName", SqlDbType.VarChar);
                if (string.IsNullOrEmpty(TaskDetailVME.PhysicalCommentFileName))
                {
                    _params[5].Value = System.DBNull.Value;
                }
                else
                {
                    _params[5].Value = TaskDetailVME.PhysicalCommentFileName;
                }
                // @FileExtensionID receives the FileExtension string and is typed as VarChar.
                _params[6] = new SqlParameter("@FileExtensionID", SqlDbType.VarChar);
                if (string.IsNullOrEmpty(TaskDetailVME.FileExtension))
                {
                    _params[6].Value = System.DBNull.Value;
                }
                else
                {
                    _params[6].Value = TaskDetailVME.FileExtension;
                }
                OpenConnection();
                // Returning from inside try still runs the finally block, so CloseConnection is
                // called before the result reaches the caller.
                return ExecuteNonQuery(SqlConstants.SP_ApproveTaskByTaskId, _params);
            }
            finally
            {

                CloseConnection();
            }
        }

        public string UpdateIsCheckedOut(TaskDetail TaskDetailEntity)
        {
            try
            {

                _params = new SqlParameter[3];
                _params[0] = new SqlParameter("@TaskId", SqlDbType.Int);
                _params[0].Value = TaskDetailEntity.TaskID;
                _params[1] = new SqlParameter("@userid", SqlDbType.Int);
                _params[1].Value = TaskDetailEntity.CheckedOutID;
                // Size 100 is the most text @Result can carry back.
                _params[2] = new SqlParameter("@Result", SqlDbType.VarChar,100);
                _params[2].Direction = ParameterDirection.Output;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_UpdateIscheckedOutByTaskId, _params);
                // No reader is involved, so the output value is already set when ExecuteNonQuery
                // returns. It is read before finally calls CloseConnection.
                return Convert.ToString(_params[2].Value);
            }
            finally
            {
                CloseConnection();
            }

        }

        /// <summary>
        /// The method passes a task id and a publisher to SP_InsertIntotbldocuments and returns the
        /// helper's ExecuteNonQuery result. There is no catch block, so errors leave with their
        /// original type.
        /// </summary>
        public int InsertintotblDocuments(TaskViewModelEntity TaskDetailVME)
        {
            try
            {
                _params = new SqlParameter[2];
                _params[0] = new SqlParameter("@TaskId", SqlDbType.Int);
                _params[0].Value = TaskDetailVME.TaskID;
                _params[1] = new SqlParameter("@publishedBy", SqlDbType.VarChar);
                // PublishedBy goes into a VarChar parameter with no size, so its length sets the
                // size sent.
                _params[1].Value = TaskDetailVME.PublishedBy;
                OpenConnection();
                return ExecuteNonQuery(SqlConstants.SP_InsertIntotbldocuments, _params);
            }
            finally
            {
                CloseConnection();
            }

        }

        /// <summary>
        /// The method fetches approver mail rows with no parameters and turns each row into an
        /// EmailApprover. The return statement sits inside try, so the list is returned after
        /// CloseConnection has been called in finally.
        /// </summary>
        public IList<EmailApprover> GetApproversForEmail()
        {
            _dataTableActiveTask = new DataTable();
            IList<EmailApprover> ListApprover = new List<EmailApprover>();
            try
            {
                OpenConnection();
                // This overload of ExecuteDataTable takes only the procedure name, with no
                // parameter array.
                _dataTableActiveTask = ExecuteDataTable(SqlConstants.spGetApproversForEmail);
                #region
                // The Count check only skips the loop. An empty table still returns an empty,
                // non-null list.
                if (_dataTableActiveTask.Rows.Count > 0)
                {
                    for (int i = 0; i < _dataTableActiveTask.Rows.Count; i++)
                    {
                        // TaskBucketID and TaskID must be non-null integers, because
                        // Convert.ToInt32 on DBNull throws. The text columns use ToString, which
                        // turns null into "". AssignedOn is kept as text; for a datetime column it
                        // is formatted with the current culture.
                        ListApprover.Add(new EmailApprover
                        {
                            TaskBucketID = Convert.ToInt32(_dataTableActiveTask.Rows[i]["TaskBucketID"]),
                            TaskID = Convert.ToInt32(_dataTableActiveTask.Rows[i]["TaskID"]),
                            AssignedTo = _dataTableActiveTask.Rows[i]["AssignedTo"].ToString(),
                            ApproverEmail = _dataTableActiveTask.Rows[i]["EmailID"].ToString(),
                            AssignedBy = _dataTableActiveTask.Rows[i]["AssignedBy"].ToString(),
                            AssignedOn = _dataTableActiveTask.Rows[i]["AssignedOn"].ToString()

                        });
                    }
                }
                return ListApprover;
                #endregion
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// The method sends one TaskBucketID, the same id that GetApproversForEmail reads, and
        /// returns the helper's ExecuteNonQuery result.
        /// </summary>
        public int SetApproverMailStatus(EmailApprover Approver)
        {
            try
            {
                _params = new SqlParameter[1];
                // No SqlDbType is given here, so the parameter type is inferred from the value of
                // Approver.TaskBucketID.
                _params[0] = new SqlParameter("@TaskBucketID", Approver.TaskBucketID);
                OpenConnection();
                return ExecuteNonQuery(SqlConstants.spSetApproverMailStatus, _params);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Replaces a task's group rights with the table-valued parameter built below and returns
        /// the procedure's "result" column, or 0 when there is no row.
        /// </summary>
        public int UpdateTaskAccessRights(TaskAccessRight objTask)
        {
            // result stays 0 when the reader is null or returns no row. A DBNull in the result
            // column also gives 0.
            int result = 0;
            SqlDataReader objSqlDataReader = null;
            try
            {
                // The table is built before any parameter or connection work. A malformed rights
                // string therefore throws before the database is touched.
                DataTable dt = GetAccessRightsTable(objTask);
                _params = new SqlParameter[4];
                _params[0] = new SqlParameter("@TaskID", objTask.TaskId);
                _params[1] = new SqlParameter("@UserID", objTask.UserID);
                // The DataTable is sent as a table-valued parameter. SqlClient maps its columns to
                // the table type by position, not by name, so the column order set in
                // GetAccessRightsTable must match the type's column order.
                _params[2] = new SqlParameter("@AccessRights", dt);
                // SqlDbType must be Structured for a DataTable value to be sent as a table-valued
                // parameter.
                _params[2].SqlDbType = SqlDbType.Structured;
                _params[3] = new SqlParameter("@DocumentID", objTask.DocumentID);
                OpenConnection();
                // A reader is used only to fetch one row containing the result column. Any further
                // rows or result sets are ignored.
                objSqlDataReader = (SqlDataReader)ExecuteReader(SqlConstants.UpdateTaskAccessRight, _params);
                if (objSqlDataReader != null && objSqlDataReader.Read())
                {
                    result = (objSqlDataReader["result"] == DBNull.Value) ? 0 : Convert.ToInt32(objSqlDataReader["result"]);
                }
                return result;
            }
            finally
            {
                // This method uses its own local reader rather than the shared _reader field, and
                // checks IsClosed before closing it.
                if (objSqlDataReader != null && !objSqlDataReader.IsClosed) objSqlDataReader.Close();
                CloseConnection();
            }
        }

        /// <summary>
        /// Each comma-separated rights string becomes one row with five columns, in the order
        /// UserGroupID, IsRead, IsWrite, IsDownload, IsComment. No column type is set, so every
        /// column is a string column and each value is stored as text.
        /// </summary>
        public DataTable GetAccessRightsTable(TaskAccessRight objTask)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(new DataColumn("UserGroupID"));
            dt.Columns.Add(new DataColumn("IsRead"));
            dt.Columns.Add(new DataColumn("IsWrite"));
            dt.Columns.Add(new DataColumn("IsDownload"));
            dt.Columns.Add(new DataColumn("IsComment"));
            // A null AccessRights list gives a table that has the five columns and no rows.
            if (objTask.AccessRights != null)
            {
                foreach (var item in objTask.AccessRights)
                {
                    // Null entries in the list are skipped without adding a row.
                    if (item != null)
                    {
                        // Example: "12,1,0,1,0" gives UserGroupID "12", IsRead "1", IsWrite "0",
                        // IsDownload "1" and IsComment "0". A string with fewer than five parts
                        // throws IndexOutOfRangeException at the first missing index. Parts beyond
                        // the fifth are ignored.
                        string[] ids = item.Split(',');

                        // NewRow is called for every entry, but the row is added to the table only
                        // when the group id is not "0".
                        DataRow dr = dt.NewRow();
                        // Entries whose first part is exactly "0" are left out. ToLower does not
                        // change digits, so "00" or " 0" with a space are not equal to "0" and are
                        // kept.
                        if (ids[0].ToLower() != "0")
                        {
                            dr["UserGroupID"] = ids[0];
                            dr["IsRead"] = ids[1];
                            dr["IsWrite"] = ids[2];
                            dr["IsDownload"] = ids[3];
                            dr["IsComment"] = ids[4];
                            dt.Rows.Add(dr);
                        }
                    }
                }
            }
            return dt;
        }

        /// <summary>
        /// Loads the group rights for a task, document or draft. Unused ids default to 0. Returns
        /// an empty list when the first table is missing or has no rows.
        /// </summary>
        public List<AccessRight> GetAccessRight(int taskId, int documentId = 0, int draftId = 0)
        {
            // The method returns one AccessRight per row of the first table. The Name column maps
            // to UserGroupName, and each null flag becomes 0.
            List<AccessRight> lstTaskAccessRight = new List<AccessRight>();
            try
            {
                _params = new SqlParameter[3];
                _params[0] = new SqlParameter("@TaskId", taskId);
                _params[1] = new SqlParameter("@DocumentId", documentId);
                _params[2] = new SqlParameter("@DraftId", draftId);
                OpenConnection();
                // ExecuteDataSet returns every result set, but only Tables[0] is read.
                DataSet dataSet = ExecuteDataSet(SqlConstants.GetUserGroupRightsByTaskId, _params);
                // This check covers a null DataSet, a DataSet with no tables, and a first table
                // with no rows. Each of these gives an empty list instead of an exception.
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dataSet.Tables[0].Rows)
                    {
                        lstTaskAccessRight.Add(new AccessRight
                        {
                            UserGroupName = Convert.ToString(dr["Name"]),
                            UserGroupID = Convert.ToString(dr["UserGroupID"]),
                            IsComment = dr["IsComment"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsComment"]),
                            IsRead = dr["IsRead"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsRead"]),
                            IsWrite = dr["IsWrite"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsWrite"]),
                            IsDownload = dr["IsDownload"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsDownload"])
                        });
                    }
                }
                return lstTaskAccessRight;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// The method runs a parameterless procedure and maps each row to an AutoPublishTaskEntity.
        /// Each entity carries TaskID and Type as integers, the same two values that
        /// AutoPublishTask takes.
        /// </summary>
        public IList<AutoPublishTaskEntity> GetTaskListForPublish()
        {
            IList<AutoPublishTaskEntity> lstTaskDetails = new List<AutoPublishTaskEntity>();
            try
            {
                OpenConnection();
                _reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetApprovedTaskForPublish);
                if (_reader.HasRows)
                {
                    AutoPublishTaskEntity objAutoPublishTaskEntity = null;
                    while (_reader.Read())
                    {
                        objAutoPublishTaskEntity = new AutoPublishTaskEntity();
                        objAutoPublishTaskEntity.TaskID = GetIntegerValue(_reader, "TaskID");
                        // The BUID column fills BusinessUnitID.
                        objAutoPublishTaskEntity.BusinessUnitID = GetIntegerValue(_reader, "BUID");
                        objAutoPublishTaskEntity.CountryID = GetIntegerValue(_reader, "CountryID");
                        objAutoPublishTaskEntity.DepartmentID = GetIntegerValue(_reader, "DepartmentID");
                        objAutoPublishTaskEntity.DocumentTypeID = GetIntegerValue(_reader, "DocumentTypeID");
                        objAutoPublishTaskEntity.FileDataID = GetStringValue(_reader, "FileDataID");
                        objAutoPublishTaskEntity.ImageID = GetIntegerValue(_reader, "ImageID");
                        objAutoPublishTaskEntity.ImageName = GetStringValue(_reader, "ImageName");
                        objAutoPublishTaskEntity.RasterImageID = GetIntegerValue(_reader, "RasterImageID");
                        objAutoPublishTaskEntity.VersionNo = GetStringValue(_reader, "VersionNo");
                        objAutoPublishTaskEntity.Type = GetIntegerValue(_reader, "Type");
                        lstTaskDetails.Add(objAutoPublishTaskEntity);
                    }
                }
            }
            finally
            {
                if (_reader != null)
                    _reader.Close();
                CloseConnection();
            }
            return lstTaskDetails;
        }

        public int AutoPublishTask(int TaskID, int type)
        {
            // i is returned only after ExecuteNonQuery has run. Any exception leaves the method
            // after finally, so a returned 0 is the helper's own result.
            int i = 0;
            try
            {
                _params = new SqlParameter[2];
                _params[0] = new SqlParameter("@TaskId", TaskID);
                // @Type is sent as an int inferred from the type argument.
                _params[1] = new SqlParameter("@Type", type);
                OpenConnection();
                i = ExecuteNonQuery(SqlConstants.spAutoPublishTask, _params);
            }
            finally
            {
                CloseConnection();
            }
            return i;
        }

        #region Get Task Detail for Draft document

        /// <summary>
        /// Gets the drafts assigned to the user.
        /// </summary>
        /// <param name="objTaskDetail">The object task detail.</param>
        /// <returns></returns>
        public TaskItems GetAssignedDraftUserList(Entities.ViewModelEntities.FrontEndUser.Task.TaskViewModelEntity.TaskItems objTaskDetail)
        {
            // This follows the same paged pattern as GetTaskDetail, but for drafts. The procedure
            // pages, searches and sorts, and this method maps fewer fields. The passed TaskItems
            // is reused and its list replaced.
            objTaskDetail.lstTaskDetailNode = new List<clsTaskDetail>();
            DataTable objDataTable = new DataTable();
            try
            {
                OpenConnection();
                _params = new SqlParameter[5];
                _params[0] = new SqlParameter("@UserID", objTaskDetail.UserID);
                _params[1] = new SqlParameter("@PageNo", objTaskDetail.PageNo);
                _params[2] = new SqlParameter("@PageSize", objTaskDetail.PageSize);
                _params[3] = new SqlParameter("@SearchKeyword", objTaskDetail.SearchKeyword);
                _params[4] = new SqlParameter("@SortBy", objTaskDetail.SortBy);
                _dataSet = ExecuteDataSet(SqlConstants.spGetAssignedDraftList, _params);
                // TotalRecord comes from TotalCount on the first row, as in GetTaskDetail.
                // TaskCount, TaskPageCount and TaskStatusID are not set for drafts.
                if (_dataSet.Tables[0].Rows.Count > 0)
                {
                    objTaskDetail.TotalRecord = Convert.ToInt32(_dataSet.Tables[0].Rows[0]["TotalCount"]);
                }
                else
                {
                    objTaskDetail.TotalRecord = 0;
                }
                objDataTable = _dataSet.Tables[0];
                int index = 0;

                foreach (DataRowView dataRowView in objDataTable.DefaultView)
                {
                    index++;
                    clsTaskDetail obTaskDetail = new clsTaskDetail();

                    // DocumentName goes into TaskTaskName here, whereas GetTaskDetail puts it in
                    // TaskTitle. TaskTitle stays unset for drafts.
                    obTaskDetail.TaskTaskName = Convert.ToString(dataRowView["DocumentName"] != DBNull.Value ? dataRowView["DocumentName"] : " ");
                    // A null CreatedOn reads as DateTime.MinValue.
                    obTaskDetail.TaskCretedOn = Convert.ToDateTime(dataRowView["CreatedOn"] != DBNull.Value ? dataRowView["CreatedOn"] : DateTime.MinValue);
                    // The creator comes from a column named Createdby, not from UserName as it
                    // does for tasks.
                    obTaskDetail.TaskCreatedBy = Convert.ToString(dataRowView["Createdby"] != DBNull.Value ? dataRowView["Createdby"] : " ");
                    obTaskDetail.TaskStatus = Convert.ToString(dataRowView["TaskStatusName"] != DBNull.Value ? dataRowView["TaskStatusName"] : " ");
                    // DraftID is stored in TaskTaskID, so for drafts this field holds a draft id.
                    // A null id reads as 0 from the string "0".
                    obTaskDetail.TaskTaskID = Convert.ToInt32(dataRowView["DraftID"] != DBNull.Value ? dataRowView["DraftID"] : "0");
                    obTaskDetail.TaskFileDataID = Convert.ToString(dataRowView["FILEDATAID"] != DBNull.Value ? dataRowView["FILEDATAID"] : " ");
                    obTaskDetail.TaskDueDate = Convert.ToDateTime(dataRowView["DUEDATE"] != DBNull.Value ? dataRowView["DUEDATE"] : DateTime.MinValue);
                    // UPDATEDON is written in upper case. DataRowView column lookup ignores case
                    // unless two columns differ only in case, so this matches a column named
                    // UpdatedOn.
                    obTaskDetail.TaskUpdatedOn = Convert.ToDateTime(dataRowView["UPDATEDON"] != DBNull.Value ? dataRowView["UPDATEDON"] : DateTime.MinValue);
                    // As in GetTaskDetail, the four id columns must be non-null. DefaultImageName
                    // becomes "" when it is null.
                    obTaskDetail.DefaultImageName = Convert.ToString(dataRowView["DefaultImageName"]);
                    obTaskDetail.BUID = Convert.ToInt32(dataRowView["BUID"]);
                    obTaskDetail.CountryID = Convert.ToInt32(dataRowView["CountryID"]);
                    obTaskDetail.DepartmentID = Convert.ToInt32(dataRowView["DepartmentID"]);
                    obTaskDetail.DocumentTypeID = Convert.ToInt32(dataRowView["DocumentTypeID"]);

                    objTaskDetail.lstTaskDetailNode.Add(obTaskDetail);
                }
            }
            catch (Exception exp)
            {
                throw new Exception(exp.Message);
            }
            finally
            {
                CloseConnection();
            }
            // The return value is the same TaskItems that was passed in, holding the draft page
            // and TotalRecord.
            return objTaskDetail;
        }

        #endregion
    }
}
