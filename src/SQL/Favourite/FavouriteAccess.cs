/*
 * Reads and changes a user's favourite folders, favourite documents and draft documents by running
 * stored procedures through the inherited SqlHelper calls. Each method first rebuilds the shared
 * @params array, then calls OpenConnection, then runs the procedure named in SqlConstants. Listing
 * methods turn the returned tables into FavouriteDocuments or FavouriteItems view models and echo
 * the request's paging values back. Change methods read the first row's "Result" integer into a
 * ResultSet and pick a ConstantMessage from its value. Only GetFavouriteItems and
 * GetSortedFavouriteItems call CloseConnection themselves, in a finally block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;



using Entities.DomainEntities;
using Entities.ViewModelEntities.Favourite;
using FCL;

namespace DAL.SQL.Favourite
{
    /// <summary>
    /// Access class for Favourite 
    /// </summary>
    public class FavouriteAccess : SqlHelper, DAL.Interfaces.FrontEndUser.Favourites.IFavouritesAccess
    {
        #region Declarations

        /// <summary>
        /// Shared by every method and replaced at the start of each call, so its contents only ever
        /// describe the most recent call on this instance.
        /// </summary>
        private SqlParameter[] @params = null;
        private SqlDataReader reader = null;
        private DataSet dataSet = null;
        private DataTable datatable = null;

        #endregion
        #region Constructors
        /// <summary>
        /// FavouriteAccess constructor. It is used to set property values to base class
        /// </summary>
        /// <param name="connection">Database connection</param>
        /// <param name="transaction">Database transaction</param>
        public FavouriteAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // These land on the base SqlHelper, and every later OpenConnection and Execute call in
            // this class works against this connection and transaction.
            this.Connection = connection;
            this.Transaction = transaction;
        }
        #endregion
        #region Methods

        #region Get-Favourites-Details

        /// <summary>
        /// Runs spGetFavouriteItemListMain and expects up to three result tables: rows of folders
        /// and documents, then favourite folders, then a breadcrumb. Each table is reached by
        /// index, so the returned DataSet must hold at least three tables; the null and row-count
        /// checks only cover tables that exist but are empty. When no DataSet comes back, the
        /// caller still gets empty lists and the echoed paging values.
        /// </summary>
        public FavouriteDocuments GetFavouriteItemList(CommonSearchItem objSearchItem)
        {
            FavouriteDocuments favouriteDocs = new FavouriteDocuments();
            List<FavDocument> lstDocuments = new List<FavDocument>();
            List<FavoFolder> lstFolders = new List<FavoFolder>();
            @params = new SqlParameter[6];
            @params[0] = new SqlParameter("@UserId", objSearchItem.UserId);
            @params[1] = new SqlParameter("@PageIndex", objSearchItem.PageIndex);
            @params[2] = new SqlParameter("@PageSize", objSearchItem.PageSize);
            @params[3] = new SqlParameter("@SortBy", objSearchItem.SortBy);
            @params[4] = new SqlParameter("@SortOrder", objSearchItem.SortOrder);
            // The request's FolderId is sent as @ParentFolderId, which picks the level of the
            // favourites tree to list.
            @params[5] = new SqlParameter("@ParentFolderId", objSearchItem.FolderId);
            OpenConnection();
            DataSet dsFavDocs = ExecuteDataSet(SqlConstants.spGetFavouriteItemListMain, @params);
            if (dsFavDocs != null)
            {
                //Set Folders->Docs
                if (dsFavDocs.Tables[0] != null && dsFavDocs.Tables[0].Rows.Count > 0)
                {
                    // RowNumber, CreatedOn, UpdatedOn, IsFolder, IsFavouriteFolder, IsFavouriteDoc
                    // and TotalRecords go through Convert.ToInt32 or Convert.ToDateTime without a
                    // DBNull check, and that throws InvalidCastException on DBNull, so the
                    // procedure must fill them on every row. The key/value columns go through
                    // ToString or Convert.ToString instead, which turn DBNull into an empty
                    // string.
                    foreach (DataRow dr in dsFavDocs.Tables[0].Rows)
                    {
                        // A NULL ParentFavFolderID shows up twice in different forms: it is an
                        // empty string as the third part of FavouriteFolder, and 0 as
                        // ParentFolderId.
                        lstDocuments.Add(new FavDocument() 
                        {
                            RowNumber = Convert.ToInt32(dr["RowNumber"]),
                            FavouriteFolder = new KeyValueDetail(dr["FavFolderID"].ToString(), dr["FavFolderName"].ToString(), dr["ParentFavFolderID"].ToString()),
                            Folder = new KeyValue(dr["FolderId"].ToString(), dr["FolderName"].ToString()),
                            Document = new KeyValue(dr["FavouritesID"].ToString(), dr["DocumentName"].ToString()),
                            BussinessUnit = new KeyValue(dr["BUID"].ToString(), dr["BUName"].ToString()),
                            CreatedDate = Convert.ToDateTime(dr["CreatedOn"]),
                            UpdatedDate = Convert.ToDateTime(dr["UpdatedOn"]),
                            IsFolder = Convert.ToInt32(dr["IsFolder"]),
                            IsFavFolder = Convert.ToInt32(dr["IsFavouriteFolder"]) == 1 ? true : false,
                            ParentFolderId = dr["ParentFavFolderID"] != DBNull.Value ? Convert.ToInt32(dr["ParentFavFolderID"]) : 0,
                            IsFavDoc = Convert.ToInt32(dr["IsFavouriteDoc"]) == 1 ? true : false,
                            DocumentType = new KeyValue(dr["DocumentTypeID"].ToString(), dr["DocumentTypeName"].ToString()),
                            Department = new KeyValue(dr["DepartmentID"].ToString(), dr["DepartmentName"].ToString()),
                            FileExtension = new KeyValueDetail(Convert.ToString(dr["FileExtensionID"]), Convert.ToString(dr["FileExtensionType"]), Convert.ToString(dr["FileExtImage"])),
                            FileDetail = new KeyValue(Convert.ToString(dr["FileDataID"]), Convert.ToString(dr["FileName"])),
                            DocumentId = Convert.ToString(dr["DocumentID"]),
                            FileSize = Convert.ToString(dr["FileSize"]),
                            DocumentDescription = Convert.ToString(dr["DocumentDescription"]),
                            PhysicalFileName = Convert.ToString(dr["PhysicalFileName"])
                        });
                        // Overwritten on every row, so the value from the last row is the one
                        // kept. With no rows it keeps whatever FavouriteDocuments starts with.
                        // Pagger is never created here, so the FavouriteDocuments constructor must
                        // supply it.
                        favouriteDocs.Pagger.TotalRecords = Convert.ToInt32(dr["TotalRecords"]);
                    }
                }
                // Set favourite folders
                if (dsFavDocs.Tables[1] != null && dsFavDocs.Tables[1].Rows.Count > 0)
                {
                    // Favourite folders are read defensively. A NULL FavFolderID or
                    // ParentFavFolderID becomes 0, and a NULL name becomes "", so for example a
                    // root folder with a NULL parent is reported with parent 0.
                    foreach (DataRow dr in dsFavDocs.Tables[1].Rows)
                    {
                        lstFolders.Add(new FavoFolder() 
                        {
                            FavFolderID = dr["FavFolderID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FavFolderID"]),
                            FavFolderName = dr["FavFolderName"] == DBNull.Value ? "" : Convert.ToString(dr["FavFolderName"]),
                            ParentFavFolderID = dr["ParentFavFolderID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["ParentFavFolderID"])
                        });
                    }
                }
                //Get Bread crumb string
                if (dsFavDocs.Tables[2] != null && dsFavDocs.Tables[2].Rows.Count > 0)
                {
                    // Only the first row's "Result" column is used. Any further rows in the
                    // breadcrumb table are ignored.
                    favouriteDocs.BreadCrumbString = Convert.ToString(dsFavDocs.Tables[2].Rows[0]["Result"]);
                }

            }
            // The lists are assigned even when the DataSet was null, so callers get empty lists
            // rather than null. The paging fields below copy the request, not values read from the
            // database.
            favouriteDocs.FavDocumentList = lstDocuments;
            favouriteDocs.FavFolderList = lstFolders;
            favouriteDocs.Pagger.PageIndex = objSearchItem.PageIndex;
            favouriteDocs.Pagger.PageSize = objSearchItem.PageSize;
            favouriteDocs.Pagger.SortBy = objSearchItem.SortBy;
            favouriteDocs.Pagger.SortOrder = objSearchItem.SortOrder;
            return favouriteDocs;
        }

        #endregion

        #region Create-New-Favourite-Folder

        /// <summary>
        /// Create new favourite folder
        /// </summary>
        /// <param name="objFolder">Object containing folder details</param>
        /// <returns>Result set</returns>
        public ResultSet CreateNewFavFolder(Folder objFolder, int UserId)
        {
            // The procedure's Result decides the outcome: a positive value means created, 0 means
            // the name already exists, and a negative value is an error. If the reader is null or
            // has no row, the ResultSet comes back as constructed, with no message set.
            ResultSet objResultSet = new ResultSet();
            @params = new SqlParameter[4];
            @params[0] = new SqlParameter("@UserId", UserId);
            @params[1] = new SqlParameter("@ParentFavFolderId", objFolder.ParentFolderID);
            @params[2] = new SqlParameter("@FavFolderName", objFolder.FavFolderName);
            @params[3] = new SqlParameter("@CreatedBy", objFolder.CreatedBy);
            OpenConnection();
            // This local reader hides the class field of the same name. It is closed below only
            // when this method reaches that point normally.
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.spInsertNewFavFolder, @params);
            if (reader != null)
            {
                if (reader.Read())
                {
                    // The SqlDataReader indexer yields DBNull.Value rather than null for a SQL
                    // NULL, so this test passes in that case and Convert.ToInt32 then throws
                    // InvalidCastException. The procedure must return an integer Result.
                    if (reader["Result"] != null)
                    {
                        objResultSet.Id = Convert.ToInt32(reader["Result"]);
                        if (objResultSet.Id > 0)
                        {
                            objResultSet.Message = ConstantMessage.FolderCreated;
                        }
                        else if (objResultSet.Id == 0)
                        {
                            objResultSet.Message = ConstantMessage.AlreadyExists;
                        }
                        else
                        {
                            objResultSet.Message = ConstantMessage.Error;
                        }
                    }
                }
                // Closing and disposing releases the reader; while a SqlDataReader is open, its
                // connection cannot run another command unless multiple active result sets are
                // enabled.
                if (!reader.IsClosed)
                {
                    reader.Close(); reader.Dispose();
                }
            }
            return objResultSet;
        }
        #endregion

        #region Rename-Favourite-Folder
        /// <summary>
        /// Rename favourite folder
        /// </summary>
        /// <param name="objFolder">Object containing folder details</param>
        /// <returns>Result set</returns>
        public ResultSet RenameFavFolder(Folder objFolder, int UserId)
        {
            // Uses the same read-one-Result pattern as folder creation, but a 0 here means the
            // favourite folder was not found rather than a duplicate name.
            ResultSet objResultSet = new ResultSet();
            @params = new SqlParameter[4];
            @params[0] = new SqlParameter("@UserId", UserId);
            // The folder's FolderID is sent as @FavFolderId, and UpdatedBy goes as @ModifiedBy.
            // ParentFolderID is not sent, so renaming never moves a folder.
            @params[1] = new SqlParameter("@FavFolderId", objFolder.FolderID);
            @params[2] = new SqlParameter("@FavFolderName", objFolder.FavFolderName);
            @params[3] = new SqlParameter("@ModifiedBy", objFolder.UpdatedBy);
            OpenConnection();
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.spRenameFavFolder, @params);
            if (reader != null)
            {
                if (reader.Read())
                {
                    if (reader["Result"] != null)
                    {
                        objResultSet.Id = Convert.ToInt32(reader["Result"]);
                        if (objResultSet.Id > 0)
                        {
                            objResultSet.Message = ConstantMessage.FolderRenamed;
                        }
                        else if (objResultSet.Id == 0)
                        {
                            objResultSet.Message = ConstantMessage.FavFolderDoesNotExist;
                        }
                        else
                        {
                            objResultSet.Message = ConstantMessage.Error;
                        }
                    }
                }
                if (!reader.IsClosed)
                {
                    reader.Close(); reader.Dispose();
                }
            }
            return objResultSet;
        }
        #endregion

        #region Delete-Favourite-Folder
        /// <summary>
        /// Delete favourite folder
        /// </summary>
        /// <param name="objFolder">Object containing folder details</param>
        /// <returns>Result set</returns>
        public ResultSet DeleteFavFolder(Folder objFolder, int UserId)
        {
            // Deletes one favourite folder by its FolderID for the given user. Unlike create and
            // rename, success here is exactly 1, not any positive value.
            ResultSet objResultSet = new ResultSet();
            @params = new SqlParameter[2];
            @params[0] = new SqlParameter("@UserId", UserId);
            @params[1] = new SqlParameter("@FavFolderId", objFolder.FolderID);
            OpenConnection();
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.spDeleteFavFolder, @params);
            if (reader != null)
            {
                if (reader.Read())
                {
                    if (reader["Result"] != null)
                    {
                        objResultSet.Id = Convert.ToInt32(reader["Result"]);
                        // For example, a Result of 1 gives FolderDeleted, 0 gives
                        // FavFolderDoesNotExist, and 2 or -1 both fall through to Error.
                        if (objResultSet.Id == 1)
                        {
                            objResultSet.Message = ConstantMessage.FolderDeleted;
                        }
                        else if (objResultSet.Id == 0)
                        {
                            objResultSet.Message = ConstantMessage.FavFolderDoesNotExist;
                        }
                        else
                        {
                            objResultSet.Message = ConstantMessage.Error;
                        }

                    }
                }
                if (!reader.IsClosed)
                {
                    reader.Close(); reader.Dispose();
                }
            }
            return objResultSet;
        }
        #endregion

        #region Delete-Favourite-Folder-Document
        /// <summary>
        /// Delete favourite folder and document
        /// </summary>
        /// <param name="FavDocumentArray">Document array</param>
        /// <param name="FavFolderArray">Folder array</param>
        /// <returns>Result set</returns>
        public ResultSet DeleteFavFolderDocument(string FavDocumentArray, string FavFolderArray, int UserId)
        {
            // The two ID lists are passed to the procedure as plain strings; the procedure alone
            // decides how they are split. Only a Result of exactly 1 counts as success, and every
            // other integer gives the generic Error message.
            ResultSet objResultSet = new ResultSet();
            @params = new SqlParameter[3];
            @params[0] = new SqlParameter("@UserId", UserId);
            // The folder list goes as @FavouriteFolder and the document list as @FavDocument. The
            // method's own parameters are ordered document first, so callers must not swap them.
            @params[1] = new SqlParameter("@FavouriteFolder", FavFolderArray);
            @params[2] = new SqlParameter("@FavDocument", FavDocumentArray);
            OpenConnection();
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.spDeleteFavFolderDocument, @params);
            if (reader != null)
            {
                if (reader.Read())
                {
                    if (reader["Result"] != null)
                    {
                        objResultSet.Id = Convert.ToInt32(reader["Result"]);
                        if (objResultSet.Id == 1)
                        {
                            objResultSet.Message = ConstantMessage.Deleted;
                        }
                        else
                        {
                            objResultSet.Message = ConstantMessage.Error;
                        }
                    }
                }
                if (!reader.IsClosed)
                {
                    reader.Close(); reader.Dispose();
                }
            }
            return objResultSet;
        }
        #endregion

        #region Move-Favourite-Folder-Document
        /// <summary>
        /// Move favourite folder and document
        /// </summary>
        /// <param name="FavDocumentArray">Document array</param>
        /// <param name="FavFolderArray">Folder array</param>
        /// <returns>Result set</returns>
        public ResultSet MoveFavFolderDocument(string FavDocumentArray, string FavFolderArray, int ParentFavFolderId, int UserId)
        {
            // Moves the listed favourite documents and folders under ParentFavFolderId. The result
            // mapping is the same as for bulk delete: 1 means Moved, and anything else is Error.
            ResultSet objResultSet = new ResultSet();
            @params = new SqlParameter[4];
            @params[0] = new SqlParameter("@UserId", UserId);
            @params[1] = new SqlParameter("@FavDocument", FavDocumentArray);
            @params[2] = new SqlParameter("@FavouriteFolder", FavFolderArray);
            @params[3] = new SqlParameter("@ParentFavFolderId", ParentFavFolderId);
            OpenConnection();
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.spMoveFavFolderDocument, @params);
            if (reader != null)
            {
                if (reader.Read())
                {
                    if (reader["Result"] != null)
                    {
                        objResultSet.Id = Convert.ToInt32(reader["Result"]);
                        if (objResultSet.Id == 1)
                        {
                            objResultSet.Message = ConstantMessage.Moved;
                        }
                        else
                        {
                            objResultSet.Message = ConstantMessage.Error;
                        }
                    }
                }
                if (!reader.IsClosed)
                {
                    reader.Close(); reader.Dispose();
                }
            }
            return objResultSet;
        }
        #endregion

        #region Get-All-Favourite-Folders
        /// <summary>
        /// Get all favourite folders
        /// </summary>
        /// <param name="UserId">User Id</param>
        /// <returns>Dataset of folder</returns>
        public DataSet GetAllFavFolder(int UserId)
        {
            // Returns the procedure's DataSet unchanged, or whatever ExecuteDataSet yields.
            // Interpreting its tables is left to the caller.
            @params = new SqlParameter[1];
            @params[0] = new SqlParameter("@UserId", UserId);
            OpenConnection();
            return ExecuteDataSet(SqlConstants.spGetAllFavFolder, @params);
        }
        #endregion

        #region Get-All-Popup-Fav-Folder

        /// <summary>
        /// Get all favourite folders
        /// </summary>
        /// <param name="UserId">User Id</param>
        /// <returns>Dataset of folder</returns>
        public DataSet GetAllPopUpFavFolder(int UserId)
        {
            // Takes the same single @UserId parameter as GetAllFavFolder but runs a different
            // procedure constant. The raw DataSet is again passed straight back.
            @params = new SqlParameter[1];
            @params[0] = new SqlParameter("@UserId", UserId);
            OpenConnection();
            return ExecuteDataSet(SqlConstants.GetAllPopFavFolders, @params);
        }

        #endregion

        #region Insert-Favourites

        /// <summary>
        /// Insert Favourite document to favourites
        /// </summary>
        /// <param name="DocumentArray">List of Documents</param>
        /// <param name="FolderArray">List of folders</param>
        /// <param name="ParentFavFolderId">Parent Fav Folder Id</param>
        /// <param name="UserId">User Id</param>
        /// <returns>Result set</returns>
        public ResultSet InsertFavFolderDocument(string DocumentArray, string FolderArray, int ParentFavFolderId, int UserId, string DraftDocumentArray)
        {
            // Adds documents, folders and draft documents to the favourites under
            // ParentFavFolderId. A Result of 1 gives AddedToFavourites, and any other integer
            // gives Error.
            ResultSet objResultSet = new ResultSet();

            @params = new SqlParameter[5];
            @params[0] = new SqlParameter("@UserId", UserId);
            @params[1] = new SqlParameter("@FolderArray", FolderArray);
            @params[2] = new SqlParameter("@DocumentArray", DocumentArray);
            @params[3] = new SqlParameter("@ParentFavFolderId", ParentFavFolderId);
            // This draft list is the only parameter that separates this method from
            // InsertFolderDocumentToFavourite below, which calls a different procedure without it.
            @params[4] = new SqlParameter("@DraftDocumentArray", DraftDocumentArray);
            OpenConnection();
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.spInsertFavFolderDocument, @params);
            if (reader != null)
            {
                if (reader.Read())
                {
                    if (reader["Result"] != null)
                    {
                        objResultSet.Id = Convert.ToInt32(reader["Result"]);
                        if (objResultSet.Id == 1)
                        {
                            objResultSet.Message = ConstantMessage.AddedToFavourites;
                        }
                        else
                        {
                            objResultSet.Message = ConstantMessage.Error;
                        }
                    }
                }
                if (!reader.IsClosed)
                {
                    reader.Close(); reader.Dispose();
                }
            }
            return objResultSet;
        }


        /// <summary>
        /// The same add-to-favourites flow without a draft list, run against
        /// spInsertFoldersAndDocsToFavourite. The Result-to-message mapping is identical: 1 means
        /// added, and anything else is Error.
        /// </summary>
        public ResultSet InsertFolderDocumentToFavourite(string DocumentArray, string FolderArray, int ParentFavFolderId, int UserId)
        {
            ResultSet objResultSet = new ResultSet();

            @params = new SqlParameter[4];
            @params[0] = new SqlParameter("@UserId", UserId);
            @params[1] = new SqlParameter("@FolderArray", FolderArray);
            @params[2] = new SqlParameter("@DocumentArray", DocumentArray);
            @params[3] = new SqlParameter("@ParentFavFolderId", ParentFavFolderId);
            OpenConnection();
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.spInsertFoldersAndDocsToFavourite, @params);
            if (reader != null)
            {
                if (reader.Read())
                {
                    if (reader["Result"] != null)
                    {
                        objResultSet.Id = Convert.ToInt32(reader["Result"]);
                        if (objResultSet.Id == 1)
                        {
                            objResultSet.Message = ConstantMessage.AddedToFavourites;
                        }
                        else
                        {
                            objResultSet.Message = ConstantMessage.Error;
                        }
                    }
                }
                if (!reader.IsClosed)
                {
                    reader.Close(); reader.Dispose();
                }
            }
            return objResultSet;
        }

        #endregion  

        #region Get-SubFolders-And-Documents


        public FavouriteDocuments GetSubFoldersAndDocuments(CommonSearchItem objSearchItem)
        {
            FavouriteDocuments favouriteDocs = new FavouriteDocuments();
            List<FavDocument> lstDocuments = new List<FavDocument>();
            List<FavoFolder> lstFolders = new List<FavoFolder>();
            @params = new SqlParameter[7];
            @params[0] = new SqlParameter("@UserId", objSearchItem.UserId);
            @params[1] = new SqlParameter("@PageIndex", objSearchItem.PageIndex);
            @params[2] = new SqlParameter("@PageSize", objSearchItem.PageSize);
            @params[3] = new SqlParameter("@SortBy", objSearchItem.SortBy);
            @params[4] = new SqlParameter("@SortOrder", objSearchItem.SortOrder);
            @params[5] = new SqlParameter("@ParentFolderId", objSearchItem.FolderId);
            @params[6] = new SqlParameter("@FavFolderId", objSearchItem.FavFolderId);
            OpenConnection();

            DataSet dsFavDocs = ExecuteDataSet(SqlConstants.spGetSubFoldersAndDocumentsMain, @params);
            if (dsFavDocs != null)
            {
                //Set Folders->Docs
                if (dsFavDocs.Tables[0] != null && dsFavDocs.Tables[0].Rows.Count > 0)
                {
                    // The row mapping matches GetFavouriteItemList, except that FileDetail takes
                    // its name from FriendlyFileName rather than FileName. The same non-null
                    // requirement applies to the converted date, flag and number columns.
                    foreach (DataRow dr in dsFavDocs.Tables[0].Rows)
                    {
                        lstDocuments.Add(new FavDocument() 
                        {
                            RowNumber = Convert.ToInt32(dr["RowNumber"]),
                            FavouriteFolder = new KeyValueDetail(dr["FavFolderID"].ToString(), dr["FavFolderName"].ToString(), dr["ParentFavFolderID"].ToString()),
                            Folder = new KeyValue(dr["FolderId"].ToString(), dr["FolderName"].ToString()),
                            Document = new KeyValue(dr["FavouritesID"].ToString(), dr["DocumentName"].ToString()),
                            BussinessUnit = new KeyValue(dr["BUID"].ToString(), dr["BUName"].ToString()),
                            CreatedDate = Convert.ToDateTime(dr["CreatedOn"]),
                            UpdatedDate = Convert.ToDateTime(dr["UpdatedOn"]),
                            IsFolder = Convert.ToInt32(dr["IsFolder"]),
                            IsFavFolder = Convert.ToInt32(dr["IsFavouriteFolder"]) == 1 ? true : false,
                            ParentFolderId = dr["ParentFavFolderID"] != DBNull.Value ? Convert.ToInt32(dr["ParentFavFolderID"]) : 0,
                            IsFavDoc = Convert.ToInt32(dr["IsFavouriteDoc"]) == 1 ? true : false,
                            Department = new KeyValue(dr["DepartmentID"].ToString(), dr["DepartmentName"].ToString()),
                            DocumentType = new KeyValue(Convert.ToString(dr["DocumentTypeID"]), Convert.ToString(dr["DocumentTypeName"])),
                            FileExtension = new KeyValueDetail(Convert.ToString(dr["FileExtensionId"]), Convert.ToString(dr["FileExtensionType"]), Convert.ToString(dr["FileExtImage"])),
                            FileDetail = new KeyValue(Convert.ToString(dr["FileDataId"]), Convert.ToString(dr["FriendlyFileName"])),
                            DocumentId = Convert.ToString(dr["DocumentID"]),
                            FileSize = Convert.ToString(dr["FileSize"]),
                            DocumentDescription = Convert.ToString(dr["DocumentDescription"]),
                            PhysicalFileName = Convert.ToString(dr["PhysicalFileName"])
                        });
                        // As in the top-level listing, the last row's TotalRecords wins.
                        favouriteDocs.Pagger.TotalRecords = Convert.ToInt32(dr["TotalRecords"]);
                    }
                }
                //Get Breadcrumb string
                if (dsFavDocs.Tables[1] != null && dsFavDocs.Tables[1].Rows.Count > 0)
                {
                    // The breadcrumb is read by position, from column 0 of the first row, not by
                    // the "Result" name.
                    favouriteDocs.BreadCrumbString = Convert.ToString(dsFavDocs.Tables[1].Rows[0][0]);
                }
            }
            favouriteDocs.FavDocumentList = lstDocuments;
            // No favourite-folder table is read here, so FavFolderList is always an empty list
            // from this method.
            favouriteDocs.FavFolderList = lstFolders;
            favouriteDocs.Pagger.PageIndex = objSearchItem.PageIndex;
            favouriteDocs.Pagger.PageSize = objSearchItem.PageSize;
            favouriteDocs.Pagger.SortBy = objSearchItem.SortBy;
            favouriteDocs.Pagger.SortOrder = objSearchItem.SortOrder;
            return favouriteDocs;
        }

        #endregion

        #region Get-Favourite-Items

        /// <summary>
        /// Loads every favourite item for the user from spGetFavouriteItems. Rows are read in the
        /// order the procedure returns them, because DefaultView has no sort applied.
        /// </summary>
        public FavouriteItems GetFavouriteItems(string userId)
        {
            FavouriteItems objFavouriteItems = new FavouriteItems();
            objFavouriteItems.lstFavouriteNode = new List<clsFavourite>();
            DataTable dtFavourites = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                // int.Parse runs inside the try, so a non-numeric userId also ends in the generic
                // exception thrown from the catch below. The parameter name here is @USER_ID, not
                // @UserId as elsewhere in the class.
                @params[0] = new SqlParameter("@USER_ID", int.Parse(userId));
                dtFavourites = ExecuteDataTable(SqlConstants.spGetFavouriteItems, @params);
                foreach (DataRowView dr in dtFavourites.DefaultView)
                {
                    // Columns are mostly read by position: 0 is the node text, 1 the creation
                    // date, 3 the document ID, and 4, 2 and 5 in that order make the extension
                    // detail. Only TotalCount is read by name. DateTime.Parse on the string form
                    // depends on the current culture.
                    objFavouriteItems.lstFavouriteNode.Add(new clsFavourite
                    {
                        FavouriteNode = dr[0].ToString(),
                        CreationDate = DateTime.Parse(dr[1].ToString()),
                        ExtensionType = new KeyValueDetail(dr[4].ToString(),dr[2].ToString(),dr[5].ToString()),
                        DocumentID = dr[3].ToString(),
                        TotalRecords = Convert.ToInt32(dr["TotalCount"])
                    });
                }
            }
            catch (Exception ex)
            {
                // Callers receive a plain Exception that carries only the original message, so the
                // original exception type and stack trace are not available to them.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs on both the success and the exception path, so the connection opened above
                // is closed either way.
                CloseConnection();
            }
            return objFavouriteItems;
        }

        /// <summary>
        /// Loads the same rows as GetFavouriteItems, then orders them through DefaultView.Sort.
        /// Only four combinations fill the list: "Favourites" or "Date" with SortOrder "0"
        /// (ascending) or "1" (descending). Any other pair returns an empty list.
        /// </summary>
        public FavouriteItems GetSortedFavouriteItems(string userId,string SortBy,string SortOrder)
        {
            FavouriteItems objFavouriteItems = new FavouriteItems();
            objFavouriteItems.lstFavouriteNode= new List<clsFavourite>();
            DataTable dtFavourites = new DataTable();
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@USER_ID", int.Parse(userId));
                OpenConnection();
                dtFavourites = ExecuteDataTable(SqlConstants.spGetFavouriteItems, @params);
                // Because && short-circuits, int.Parse(SortOrder) only runs once SortBy matches.
                // So SortBy "Name" with SortOrder "abc" returns an empty list without throwing,
                // while SortBy "Date" with SortOrder "abc" throws FormatException, which is
                // rewrapped below.
                if (SortBy=="Favourites" && int.Parse(SortOrder)==0)
                {
                    // "Favourites" sorts on the DOCUMENTNAME column, so the table must contain a
                    // column by that name for the view to sort.
                    dtFavourites.DefaultView.Sort = "DOCUMENTNAME ASC";
                    foreach (DataRowView dr in dtFavourites.DefaultView)
                    {
                        objFavouriteItems.lstFavouriteNode.Add(new clsFavourite
                        {
                            FavouriteNode = dr[0].ToString(),
                            CreationDate = DateTime.Parse(dr[1].ToString()),
                            ExtensionType = new KeyValueDetail(dr[4].ToString(),dr[2].ToString(),dr[5].ToString()),
                            DocumentID = dr[3].ToString(),
                            TotalRecords = Convert.ToInt32(dr["TotalCount"])
                        });
                    }
                }
                else if(SortBy == "Favourites" && int.Parse(SortOrder) == 1)
                {
                    dtFavourites.DefaultView.Sort = "DOCUMENTNAME DESC";
                    foreach (DataRowView dr in dtFavourites.DefaultView)
                    {
                        objFavouriteItems.lstFavouriteNode.Add(new clsFavourite
                        {
                            FavouriteNode = dr[0].ToString(),
                            CreationDate = DateTime.Parse(dr[1].ToString()),
                            ExtensionType = new KeyValueDetail(dr[4].ToString(),dr[2].ToString(),dr[5].ToString()),
                            DocumentID = dr[3].ToString(),
                            TotalRecords = Convert.ToInt32(dr["TotalCount"])
                        });
                    }
                }
                else if(SortBy == "Date" && int.Parse(SortOrder) == 1)
                {
                    // For example, SortBy "Date" with SortOrder "1" lands here, and the newest
                    // UPDATEDON comes first.
                    dtFavourites.DefaultView.Sort = "UPDATEDON DESC";
                    foreach (DataRowView dr in dtFavourites.DefaultView)
                    {
                        objFavouriteItems.lstFavouriteNode.Add(new clsFavourite
                        {
                            FavouriteNode = dr[0].ToString(),
                            CreationDate = DateTime.Parse(dr[1].ToString()),
                            ExtensionType = new KeyValueDetail(dr[4].ToString(),dr[2].ToString(),dr[5].ToString()),
                            DocumentID = dr[3].ToString(),
                            TotalRecords = Convert.ToInt32(dr["TotalCount"])
                        });
                    }
                }
                else if (SortBy == "Date" && int.Parse(SortOrder) == 0)
                {
                    dtFavourites.DefaultView.Sort = "UPDATEDON ASC";
                    foreach (DataRowView dr in dtFavourites.DefaultView)
                    {
                        objFavouriteItems.lstFavouriteNode.Add(new clsFavourite
                        {
                            FavouriteNode = dr[0].ToString(),
                            CreationDate = DateTime.Parse(dr[1].ToString()),
                            ExtensionType = new KeyValueDetail(dr[4].ToString(),dr[2].ToString(),dr[5].ToString()),
                            DocumentID = dr[3].ToString(),
                            TotalRecords = Convert.ToInt32(dr["TotalCount"])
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
                // The connection is closed on every path, including the empty-list paths for
                // unmatched sort values.
                CloseConnection();
            }
            return objFavouriteItems;
        }

        #endregion
        #region Draft-Document
        /// <summary>
        /// Get Draft Item List
        /// </summary>
        /// <param name="objSearchItem">Search parameter</param>
        /// <returns>FavouriteDocuments</returns>
        public FavouriteDocuments GetDraftDocumentList(CommonSearchItem objSearchItem)
        {
            // Lists the user's draft documents through spGetDraftItemList, filtered by a search
            // keyword. Unlike the favourites listings, it builds its own Pagger and replaces the
            // one on FavouriteDocuments, and it never sets FavFolderList.
            FavouriteDocuments favouriteDocs = new FavouriteDocuments();
            List<FavDocument> lstDocuments = new List<FavDocument>();
            Pagger objPagger = new Pagger();
            @params = new SqlParameter[6];
            @params[0] = new SqlParameter("@UserId", objSearchItem.UserId);
            @params[1] = new SqlParameter("@PageIndex", objSearchItem.PageIndex);
            @params[2] = new SqlParameter("@PageSize", objSearchItem.PageSize);
            @params[3] = new SqlParameter("@SortBy", objSearchItem.SortBy);
            @params[4] = new SqlParameter("@SortOrder", objSearchItem.SortOrder);
            // SearchKeyword is trimmed before the query, so it must not be null, or a
            // NullReferenceException is thrown before any database call.
            @params[5] = new SqlParameter("@SearchKeyword", objSearchItem.SearchKeyword.Trim());
            OpenConnection();

            DataSet dsFavDocs = ExecuteDataSet(SqlConstants.spGetDraftItemList, @params);
            // Only table 0 is touched. A non-null DataSet with no tables would fail on this index,
            // and an empty table leaves the list empty with TotalRecords at the new Pagger's
            // default.
            if (dsFavDocs != null && dsFavDocs.Tables[0].Rows.Count > 0)
            {
                // CreatedBy, UpdatedBy, DueDate, Status, CountryID, IsAssigned and the dates are
                // converted without DBNull checks, so they must be filled on every row.
                // DocumentDescription, FileSize and PhysicalFileName are checked and become
                // string.Empty when NULL. DraftID fills both the Document key and DocumentId.
                foreach (DataRow dr in dsFavDocs.Tables[0].Rows)
                {
                    ////SET DraftDocument
                    lstDocuments.Add(new FavDocument() 
                    {
                        RowNumber = Convert.ToInt32(dr["RowNumber"]),
                        Document = new KeyValue(dr["DraftID"].ToString(), dr["DocumentName"].ToString()),
                        DocumentType = new KeyValue(dr["DocumentTypeID"].ToString(), dr["DocumentTypeName"].ToString()),
                        Department = new KeyValue(dr["DepartmentID"].ToString(), dr["DepartmentName"].ToString()),
                        BussinessUnit = new KeyValue(dr["BUID"].ToString(), dr["BUName"].ToString()),
                        CreatedBy = Convert.ToInt32(dr["CreatedBy"]),
                        CreatedByName = Convert.ToString(dr["UserName"]),
                        UpdatedBy = Convert.ToInt32(dr["UpdatedBy"]),
                        CreatedDate = Convert.ToDateTime(dr["CreatedOn"]),
                        UpdatedDate = Convert.ToDateTime(dr["UpdatedOn"]),
                        DueDate = Convert.ToDateTime(dr["DueDate"]),
                        FileExtension = new KeyValueDetail(dr["FileExtensionId"].ToString(), dr["FileExtensionType"].ToString(), Convert.ToString(dr["FileExtImage"])),
                        FileDetail = new KeyValue(Convert.ToString(dr["FileDataId"]), Convert.ToString(dr["FriendlyFileName"])),
                        DocumentId = Convert.ToString(dr["DraftID"]),
                        DraftStatus = Convert.ToInt32(dr["Status"]),
                        DocumentDescription = dr["DocumentDescription"] == DBNull.Value ? string.Empty : Convert.ToString(dr["DocumentDescription"]),
                        FileSize = dr["FileSize"] == DBNull.Value ? string.Empty : Convert.ToString(dr["FileSize"]),
                        PhysicalFileName = dr["PhysicalFileName"] == DBNull.Value ? string.Empty : Convert.ToString(dr["PhysicalFileName"]),
                        DefaultImageName = Convert.ToString(dr["DefaultImageName"]),
                        CountryId = Convert.ToInt32(dr["CountryID"]),
                         AssetNumber = Convert.ToString(dr["AssetNumber"]),
                        IsAssigned = Convert.ToInt32(dr["IsAssigned"])
                    });
                    //Get Pagger doc count
                    objPagger.TotalRecords = Convert.ToInt32(dr["TotalRecords"]);
                }
            }
            // These paging values echo the request, so they are set even when no rows were
            // returned.
            objPagger.SortOrder = objSearchItem.SortOrder;
            objPagger.SortBy = objSearchItem.SortBy;
            objPagger.PageIndex = objSearchItem.PageIndex;
            objPagger.PageSize = objSearchItem.PageSize;
            favouriteDocs.FavDocumentList = lstDocuments;
            favouriteDocs.Pagger = objPagger;
            return favouriteDocs;
        }
        #endregion

        #region Delete Draft
        /// <summary>
        /// Delete Draft Document
        /// </summary>
        /// <param name="objSearchItem">Search parameter</param>
        /// <returns>ResultSet</returns>
        public ResultSet DeleteDraftStatus(CommonSearchItem objSearchItem)
        {
            // Sends the draft ID, the requested status and the user to spDeleteDraftStatus.
            // Whatever the helper's ExecuteNonQuery returns is stored as Id, and Message is never
            // set.
            int count=0;
            ResultSet objResult = new ResultSet();
            @params = new SqlParameter[3];           
            @params[0] = new SqlParameter("@DraftID", objSearchItem.DraftID);
            @params[1] = new SqlParameter("@Status", objSearchItem.DraftStatus);
            @params[2] = new SqlParameter("@UserId", objSearchItem.UserId);
            OpenConnection();
            count = ExecuteNonQuery(SqlConstants.spDeleteDraftStatus, @params);
            objResult.Id = count;
            return objResult;
        }
        #endregion
        #endregion
    }
}
