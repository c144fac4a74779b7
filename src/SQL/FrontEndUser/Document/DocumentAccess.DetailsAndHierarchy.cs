/*
 * Loads and changes document records through stored procedures: document and draft details, stored
 * file bytes, workspace hierarchy levels, approval history, edit data and metadata definitions,
 * plus folder creation, deletion and draft saving. Every method follows one pattern: fill the
 * instance field @params, call OpenConnection, run ExecuteReader or ExecuteScalar, copy columns
 * into the entity that was passed in, then close the reader and connection in a finally block.
 * @params and reader are instance state shared by all these methods, so calls on one instance
 * overlapping would replace each other's parameters and reader. Where a procedure has an output
 * parameter, its value is read only after the reader is closed, because ADO.NET fills output
 * parameters only once the reader is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Entities.DomainEntities;
using FCL;
using System.Data;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.ViewModelEntities.Exchange;
namespace DAL.SQL.FrontEndUser.Document
{
    using BusinessUnit = Entities.DomainEntities.BusinessUnit;

    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        #region GetDocumentDetailsByID

        /// <summary>
        /// /// <param name="DocumentDetailEntity"></param>
        /// <returns>DocumentDetailEntity</returns>
        public DocumentDetails GetDocumentsDetailsById(DocumentDetails DocumentDetailEntity)
        {
            // Fills the caller's entity in place and returns it. MetadataInfo is reset first, so a
            // document with no rows comes back with an empty metadata list and its other fields
            // unchanged from the input.
            DocumentDetailEntity.MetadataInfo = new List<Metadata>();
            try
            {
                //access data from sql data base
                //Entity Class that handles details of Document
                @params = new SqlParameter[4];
                // Only DocumentID, VersionNo and UserId are read from the input; everything else
                // on the entity is overwritten from the first row.
                @params[0] = new SqlParameter("@DocumentID", SqlDbType.Int);
                @params[0].Value = DocumentDetailEntity.DocumentID;
                @params[1] = new SqlParameter("@Version", SqlDbType.VarChar);
                // A null VersionNo is sent as SQL NULL, because a parameter whose Value is left
                // null is treated by ADO.NET as not supplied rather than as NULL.
                if (DocumentDetailEntity.VersionNo == null)
                    @params[1].Value = DBNull.Value;
                else
                    @params[1].Value = DocumentDetailEntity.VersionNo;

                @params[2] = new SqlParameter("@UserID", SqlDbType.Int);
                @params[3] = new SqlParameter("@FolderHirarchy", SqlDbType.VarChar, 500);

                @params[2].Value = DocumentDetailEntity.UserId;
                // @FolderHirarchy is filled by the procedure and is read back in the finally
                // block, after the reader is closed.
                @params[3].Direction = ParameterDirection.Output;


                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetDocumentDetailsById, @params);

                Metadata objmetaData = null;
                // The procedure returns one row per metadata entry, and each row repeats the
                // document columns. The first row supplies the document fields and the first
                // metadata item. Later rows add only metadata. For example, three rows give
                // MetadataInfo three items, and the document fields come from row one.
                if (reader.HasRows)
                {
                    objmetaData = new Metadata();
                    // Reads the first row. HasRows was checked above, so this row exists.
                    reader.Read();
                    DocumentDetailEntity.DocumentID = GetIntegerValue(reader, "DocumentID");
                    DocumentDetailEntity.TaskID = GetIntegerValue(reader, "TaskID");
                    DocumentDetailEntity.DocumentName = GetStringValue(reader, "DocumentName");
                    DocumentDetailEntity.PhysicalFileName = GetStringValue(reader, "PhysicalFileName");
                    DocumentDetailEntity.DocumentComment = GetStringValue(reader, "Comments");
                    DocumentDetailEntity.ImagePath = GetStringValue(reader, "ImagePath");
                    DocumentDetailEntity.DocumentDescription = GetStringValue(reader, "DocumentDescription");
                    DocumentDetailEntity.BU = new BusinessUnit();
                    DocumentDetailEntity.BU.BUName = GetStringValue(reader, "BUName");
                    DocumentDetailEntity.Department = new DepartmentDetails();
                    DocumentDetailEntity.Department.DepartmentName = GetStringValue(reader, "DepartmentName");
                    DocumentDetailEntity.DocType = new DocumentType();
                    DocumentDetailEntity.DocType.DocumentTypeName = GetStringValue(reader, "DocumentTypeName");
                    DocumentDetailEntity.FileDataID = GetStringValue(reader, "FileDataID");
                    DocumentDetailEntity.CreatedOn = GetDateTimeValue(reader, "CreatedOn");
                    DocumentDetailEntity.UpdatedOn = GetDateTimeValue(reader, "UpdatedOn");
                    DocumentDetailEntity.FileExtn = GetStringValue(reader, "FileExtension");
                    DocumentDetailEntity.FileSize = GetStringValue(reader, "FileSize");
                    DocumentDetailEntity.PublishedBy = GetStringValue(reader, "PublishedBy");
                    DocumentDetailEntity.Country = new CountryDetails();
                    DocumentDetailEntity.Country.CountryName = GetStringValue(reader, "CountryName");
                    // VersionNo is replaced by the stored value, so a caller that passed null gets
                    // back the version the procedure actually returned.
                    DocumentDetailEntity.VersionNo = GetStringValue(reader, "VersionNo");
                    DocumentDetailEntity.Owner = GetStringValue(reader, "Owner");
                    DocumentDetailEntity.OwnerId = GetIntegerValue(reader, "OwnerId");
                    DocumentDetailEntity.HighestVersion = GetStringValue(reader, "HighestVersion");
                    DocumentDetailEntity.BusinessUnitId = GetStringValue(reader, "BusinessUnitID");
                    DocumentDetailEntity.CountryID = GetStringValue(reader, "CountryID");
                    DocumentDetailEntity.DepartmentID = GetStringValue(reader, "DepartmentID");
                    DocumentDetailEntity.DocumentTypeID = GetStringValue(reader, "DocumentTypeID");
                    DocumentDetailEntity.UserGroupID = GetIntegerValue(reader, "UserGroupID");
                    DocumentDetailEntity.UserGroupID = GetIntegerValue(reader, "UserGroupID");
                    DocumentDetailEntity.IsRead = GetIntegerValue(reader, "IsRead");
                    DocumentDetailEntity.IsWrite = GetIntegerValue(reader, "IsWrite");
                    DocumentDetailEntity.IsDownLoad = GetIntegerValue(reader, "IsDownLoad");
                    DocumentDetailEntity.IsComment = GetIntegerValue(reader, "IsComment");
                    DocumentDetailEntity.IsArchived = GetIntegerValue(reader, "IsArchived");
                    // Status is taken from the IsActive column.
                    DocumentDetailEntity.Status = GetIntegerValue(reader, "IsActive");
                    DocumentDetailEntity.SearchKeyword = GetStringValue(reader, "SearchKeywords");
                    DocumentDetailEntity.IsDocumentApprover = GetIntegerValue(reader, "IsDocumentApprover");
                    // The metadata columns of the first row become the first item of MetadataInfo.
                    objmetaData.MetadataName = GetStringValue(reader, "MetadataName");
                    objmetaData.MetadataType = GetStringValue(reader, "MetadataType");
                    objmetaData.MetadataValue = GetStringValue(reader, "MetadataValue");
                    objmetaData.MetadataFileID = GetStringValue(reader, "MetadataFileID");
                    objmetaData.MetadataFileExtension = GetStringValue(reader, "MetadataFileExtension");
                    DocumentDetailEntity.MetadataInfo.Add(objmetaData);
                    if (reader.HasRows)
                    {
                        // Each further row adds one more Metadata item. The document-level columns
                        // in these rows are ignored.
                        while (reader.Read())
                        {
                            objmetaData = new Metadata();
                            objmetaData.MetadataName = GetStringValue(reader, "MetadataName");
                            objmetaData.MetadataType = GetStringValue(reader, "MetadataType");
                            objmetaData.MetadataValue = GetStringValue(reader, "MetadataValue");
                            objmetaData.MetadataFileID = GetStringValue(reader, "MetadataFileID");
                            objmetaData.MetadataFileExtension = GetStringValue(reader, "MetadataFileExtension");
                            DocumentDetailEntity.MetadataInfo.Add(objmetaData);
                        }
                    }



                }
            }
            finally
            {
                // Runs on success and on failure alike. The reader must be closed before the
                // output parameter is read below.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
                // Convert.ToString turns a null output value into an empty string, so
                // FolderHirarchy is never null after this line, even if the procedure did not run.
                DocumentDetailEntity.FolderHirarchy = Convert.ToString(@params[3].Value);
            }
            return DocumentDetailEntity;
        }
        #endregion  GetDocumentDetailsByID


        #region GetDraftDdetailsByID

        /// <summary>
        /// /// <param name="DocumentDetailEntity"></param>
        /// <returns>DocumentDetailEntity</returns>
        public DocumentDetails GetDraftDetailsById(DocumentDetails DocumentDetailEntity)
        {
            // Works like GetDocumentsDetailsById but is keyed by DraftID. It also reads a second
            // result set of comments. The comment list is created empty, so a draft with no
            // comments gets an empty list rather than null.
            DocumentDetailEntity.MetadataInfo = new List<Metadata>();
            List<ExchangeCommentDetail> lstComment = new List<ExchangeCommentDetail>();
            try
            {
                //access data from sql data base
                //Entity Class that handles details of Document
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DraftID", SqlDbType.Int);
                @params[0].Value = DocumentDetailEntity.DraftID;
                @params[1] = new SqlParameter("@FolderHirarchy", SqlDbType.VarChar, 500);
                // @FolderHirarchy is an output parameter again and is copied to the entity in the
                // finally block.
                @params[1].Direction = ParameterDirection.Output;

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetDraftDetailsById, @params);

                Metadata objmetaData = null;
                // When the first result set is empty, neither the document fields nor the comment
                // result set are read.
                if (reader.HasRows)
                {
                    objmetaData = new Metadata();
                    reader.Read();
                    // The first row supplies the draft fields and the first metadata item. Later
                    // rows in this result set add metadata only.
                    DocumentDetailEntity.DraftID = GetIntegerValue(reader, "DraftID");
                    DocumentDetailEntity.DocumentName = GetStringValue(reader, "DocumentName");
                    DocumentDetailEntity.DocumentDescription = GetStringValue(reader, "DocumentDescription");
                    DocumentDetailEntity.BU = new BusinessUnit();
                    DocumentDetailEntity.BU.BUName = GetStringValue(reader, "BUName");
                    DocumentDetailEntity.Department = new DepartmentDetails();
                    DocumentDetailEntity.Department.DepartmentName = GetStringValue(reader, "DepartmentName");
                    DocumentDetailEntity.DocType = new DocumentType();
                    DocumentDetailEntity.DocType.DocumentTypeName = GetStringValue(reader, "DocumentTypeName");
                    DocumentDetailEntity.FileDataID = GetStringValue(reader, "FileDataID");
                    DocumentDetailEntity.CreatedOn = GetDateTimeValue(reader, "CreatedOn");
                    DocumentDetailEntity.FileExtn = GetStringValue(reader, "FileExtension");
                    DocumentDetailEntity.Country = new CountryDetails();
                    DocumentDetailEntity.Country.CountryName = GetStringValue(reader, "CountryName");
                    DocumentDetailEntity.Owner = GetStringValue(reader, "Owner");
                    objmetaData.MetadataName = GetStringValue(reader, "MetadataName");
                    objmetaData.MetadataValue = GetStringValue(reader, "MetadataValue");
                    objmetaData.MetadataType = GetStringValue(reader, "MetadataType");
                    // The business unit id is read from the BUID column here, while
                    // GetDocumentsDetailsById reads BusinessUnitID.
                    DocumentDetailEntity.BusinessUnitId = GetStringValue(reader, "BUID");
                    DocumentDetailEntity.CountryID = GetStringValue(reader, "CountryID");
                    DocumentDetailEntity.DepartmentID = GetStringValue(reader, "DepartmentID");
                    DocumentDetailEntity.DocumentTypeID = GetStringValue(reader, "DocumentTypeID");
                    DocumentDetailEntity.AutoPublishDateDateType = GetDateTimeValue(reader, "AutoPublishDate");
                    // A NULL ExpiryDate becomes an empty string. Any other value is formatted with
                    // DateTime.ToString, so the text follows the current thread culture.
                    DocumentDetailEntity.ExpiryDate = reader["ExpiryDate"] == DBNull.Value ? "" : Convert.ToDateTime(reader["ExpiryDate"]).ToString();
                    DocumentDetailEntity.AssignedTo = GetStringValue(reader, "AssignedTo");
                    DocumentDetailEntity.MetadataInfo.Add(objmetaData);
                    if (reader.HasRows)
                    {
                        // Each further row of the first result set adds one Metadata item. Only
                        // the name, value and type are read for drafts.
                        while (reader.Read())
                        {
                            objmetaData = new Metadata();
                            objmetaData.MetadataName = GetStringValue(reader, "MetadataName");
                            objmetaData.MetadataValue = GetStringValue(reader, "MetadataValue");
                            objmetaData.MetadataType = GetStringValue(reader, "MetadataType");
                            DocumentDetailEntity.MetadataInfo.Add(objmetaData);
                        }
                    }
                    // Moves to the second result set, which holds the comments attached to the
                    // draft.
                    reader.NextResult();

                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each comment row maps to one ExchangeCommentDetail. CreatedBy
                            // becomes UserID. Convert.ToDateTime and Convert.ToInt32 throw on a
                            // NULL CreatedDate or CreatedBy, so those columns are expected to be
                            // filled.
                            lstComment.Add(new ExchangeCommentDetail
                            {
                                AssetID = Convert.ToString(reader["AssetID"]),
                                Comment = Convert.ToString(reader["Comment"]),
                                CreatedDate = Convert.ToDateTime(reader["CreatedDate"]),
                                UserID = Convert.ToInt32(reader["CreatedBy"]),
                                UserName = Convert.ToString(reader["CreatedByUserName"])
                            });
                        }
                    }
                }

                // Assigned only when no exception occurred. When the draft has no rows, this is
                // still the empty list created at the start.
                DocumentDetailEntity.lstExchangeComment = lstComment;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
                // A null output value, when the procedure was never reached, becomes an empty string.
                DocumentDetailEntity.FolderHirarchy = Convert.ToString(@params[1].Value);
            }
            return DocumentDetailEntity;
        }
        #endregion  GetDraftDetailsByID


        #region "Read document from DB"
        /// <summary>
        /// Loads the stored file content for DocumentID into fileData and returns the same entity.
        /// When no row is found, fileData keeps whatever value it had on input.
        /// </summary>
        public DocumentDetails ReadDocumentFromDB(DocumentDetails DocumentDetailEntity)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@Id", SqlDbType.Int);
                @params[0].Value = DocumentDetailEntity.DocumentID;
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_ReadDocumentFromDB, @params);

                // Only the first row is read. Any further rows are ignored.
                if (reader.HasRows)
                {
                    reader.Read();
                    DocumentDetailEntity.fileData = GetBinaryValue(reader, "fileData");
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
            return DocumentDetailEntity;
        }
        #endregion

        #region Hierarchy

        /// <summary>
        /// To get WorkSpace Hierarchy
        /// </summary>
        /// <param name="objHierarchy"></param>
        /// <returns></returns>
        public Hierarchy GetWorkSpaceHierarchy(Hierarchy objHierarchy)
        {
            // Returns the entity untouched, without touching the database, unless EntityName is
            // non-empty and EntityID is positive. Otherwise it loads one page of children for the
            // named level into lstHierarchy, sets TotalCount, and for folder levels also sets
            // IsRead and IsWrite.
            if (!string.IsNullOrEmpty(objHierarchy.EntityName) && objHierarchy.EntityID > 0)
            {
                // A new list on each call means repeated calls with the same entity do not
                // accumulate children.
                objHierarchy.lstHierarchy = new List<Hierarchy>();
                try
                {
                    OpenConnection();
                    // TypeHirarchy and TypeID are underscore-separated lists matched by position:
                    // name k becomes the parameter name for id k. ParamNames needs at least as
                    // many parts as ids used, up to five. A non-numeric id makes Convert.ToInt32
                    // throw a FormatException.
                    string[] ParamNames = objHierarchy.TypeHirarchy.Split('_');
                    string[] TypeIDs = objHierarchy.TypeID.Split('_');

                    int i = 0;
                    // At most five id parameters are sent, followed by five paging and user
                    // parameters. Six or more ids therefore need exactly ten slots. Otherwise the
                    // array is the id count plus five.
                    if (TypeIDs.Length > 4)
                    {
                        @params = null;
                        @params = new SqlParameter[10];
                    }
                    else
                    {
                        @params = null;
                        @params = new SqlParameter[TypeIDs.Length + 5];
                    }
                    // The first four ids map by position. When a fifth id exists, the loop pairs
                    // the fifth name with the last id, skips any ids in between, and sets i to 5
                    // before breaking. For example, TypeID "1_2_3_4_5_6" sends 1, 2, 3, 4 and 6,
                    // so the trailing parameters fill slots 5 to 9.
                    for (i = 0; i < TypeIDs.Length; i++)
                    {
                        if (i < 4)
                            @params[i] = new SqlParameter("@" + ParamNames[i], Convert.ToInt32(TypeIDs[i]));
                        else if (i == 4)
                        {
                            Int32 EntityID = Convert.ToInt32(TypeIDs[TypeIDs.Length - 1]);
                            @params[4] = new SqlParameter("@" + ParamNames[4], EntityID);
                            i = i + 1;
                            break;
                        }
                    }

                    // i now equals the number of id parameters. For example, with TypeHirarchy
                    // "X_Y_Z" and TypeID "3_7_12", i is 3, @PageIndex to @UserID fill slots 3 to
                    // 7, and the array has 8 entries.
                    @params[i] = new SqlParameter("@PageIndex", objHierarchy.CurrentPageIndex);
                    @params[i + 1] = new SqlParameter("@PageSize", objHierarchy.PageSize);
                    @params[i + 2] = new SqlParameter("@SortBy", objHierarchy.SortBy);
                    @params[i + 3] = new SqlParameter("@SortOrder", objHierarchy.SortOrder);
                    @params[i + 4] = new SqlParameter("@UserID", objHierarchy.UserID);
                    // childEntityType labels each returned row for the three upper levels: a
                    // BusinessUnit lists Countries, a Country lists Departments, and a Department
                    // lists DocumentTypes.
                    string childEntityType = "";

                    if (objHierarchy.EntityName == "BusinessUnit")
                    {
                        childEntityType = "Country";
                        reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllCountryByBUID, @params);
                    }
                    else if (objHierarchy.EntityName == "Country")
                    {
                        childEntityType = "Department";
                        reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllDepartmentByCountryID, @params);
                    }
                    else if (objHierarchy.EntityName == "Department")
                    {
                        childEntityType = "DocumentType";
                        reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllDocTypeByDeptID, @params);
                    }
                    else if (objHierarchy.EntityName == "DocumentType")
                    {
                        // DocumentType, Parent and SubFolder are folder levels. Their rows carry
                        // file columns and are followed by a rights result set. Type is set only
                        // for DocumentType and Parent.
                        objHierarchy.Type = "DocumentType";
                        try
                        {
                            reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllFoldersByDocTypeIDTest, @params);
                        }
                        catch (Exception ex)
                        {
                            throw;
                        }

                    }
                    else if (objHierarchy.EntityName == "Parent")
                    {
                        objHierarchy.Type = "Parent";
                        reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllFoldersByFolderIDTest, @params);
                    }
                    else if (objHierarchy.EntityName == "SubFolder")
                    {
                        // SubFolder runs the same procedure as Parent but leaves objHierarchy.Type
                        // as it was.
                        reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllFoldersByFolderIDTest, @params);
                    }

                    if (reader.HasRows)
                    {
                        // Each row becomes one child Hierarchy. TotalCount is overwritten on every
                        // row, so it ends up holding the last row's TotalRecords. With no rows,
                        // TotalCount keeps its input value.
                        while (reader.Read())
                        {
                            Hierarchy objHierarchys = new Hierarchy();
                            objHierarchy.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                            // Rows from the three upper levels are all labelled with the single
                            // child type chosen above. Rows from folder levels are labelled per
                            // row by their ExtensionType.
                            if (objHierarchy.EntityName != "DocumentType" && objHierarchy.EntityName != "Parent" && objHierarchy.EntityName != "SubFolder")
                            {
                                objHierarchys.EntityType = childEntityType;
                            }
                            else
                            {
                                // A blank or whitespace ExtensionType becomes a null EntityType.
                                objHierarchys.EntityType = string.IsNullOrWhiteSpace(reader["ExtensionType"].ToString()) ? null : reader["ExtensionType"].ToString();
                                objHierarchys.DepartmentName = GetStringValue(reader, "DepartmentName");
                                objHierarchys.DocumentTypeName = GetStringValue(reader, "DocumentTypeName");
                                objHierarchys.FileDataID = GetStringValue(reader, "FileDataID");

                                objHierarchys.ImagePath = reader["ImagePath"] == DBNull.Value ? String.Empty : reader["ImagePath"].ToString();
                                objHierarchys.FileExtensionID = GetIntegerValue(reader, "FileExtensionID");
                                objHierarchys.DocumentDescription = reader["DocumentDescription"] == DBNull.Value ? String.Empty : reader["DocumentDescription"].ToString();
                                objHierarchys.FileSize = reader["FileSize"] == DBNull.Value ? String.Empty : reader["FileSize"].ToString();
                                objHierarchys.PhysicalFileName = reader["PhysicalFileName"] == DBNull.Value ? String.Empty : reader["PhysicalFileName"].ToString();
                                // NULL IsReadRight becomes 0. NULLs in ImagePath,
                                // DocumentDescription, FileSize and PhysicalFileName become empty
                                // strings.
                                objHierarchys.IsReadRight = reader["IsReadRight"] == System.DBNull.Value ? 0 : Convert.ToInt32(reader["IsReadRight"]);
                            }
                            // These columns are read for every level. Convert.ToInt32 and
                            // Convert.ToDateTime throw on NULL EntityID, CreatedBy, CreatedOn or
                            // UpdatedBy. A NULL UpdatedOn becomes DateTime.MinValue.
                            objHierarchys.EntityID = Convert.ToInt32(reader["EntityID"]);
                            objHierarchys.EntityName = Convert.ToString(reader["EntityName"]);
                            objHierarchys.CreatedBy = Convert.ToInt32(reader["CreatedBy"]);
                            objHierarchys.CreatedOn = Convert.ToDateTime(reader["CreatedOn"]);
                            objHierarchys.UpdatedBy = Convert.ToInt32(reader["UpdatedBy"]);
                            objHierarchys.UpdatedOn = (reader["UpdatedOn"] == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime(reader["UpdatedOn"]);
                            objHierarchys.ImagePath = reader["ImagePath"] == DBNull.Value ? String.Empty : reader["ImagePath"].ToString();

                            objHierarchy.lstHierarchy.Add(objHierarchys);
                        }
                    }

                    // IsWrite is reset before the rights result set is read, so the upper levels
                    // and folders with no rights row both report 0. IsRead is left unchanged in
                    // those cases.
                    objHierarchy.IsWrite = 0;

                    // Only the folder-level procedures return a second result set, holding the
                    // caller's rights on the folder.
                    if (objHierarchy.EntityName != "BusinessUnit" && objHierarchy.EntityName != "Country" && objHierarchy.EntityName != "Department")
                    {
                        reader.NextResult();
                        if (reader.HasRows)
                        {
                            // When several rights rows come back, the last row's values win. A
                            // NULL IsWrite or IsRead becomes 0.
                            while (reader.Read())
                            {
                                objHierarchy.IsWrite = reader["IsWrite"] == System.DBNull.Value ? 0 : Convert.ToInt32(reader["IsWrite"]);
                                objHierarchy.IsRead = reader["IsRead"] == System.DBNull.Value ? 0 : Convert.ToInt32(reader["IsRead"]);
                            }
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

                // The same entity that was passed in is returned, now filled.
                return objHierarchy;

            }

            return objHierarchy;
        }


        /// <summary>
        /// To Create Hierarchy Folder
        /// </summary>
        /// <param name="objHierarchy"></param>
        /// <returns></returns>
        public int CreateHierarchyFolder(Hierarchy objHierarchy)
        {
            // Returns 0 without opening a connection when FolderName is null or empty. Otherwise
            // it returns the procedure's scalar result converted to int.
            int result = 0;
            try
            {
                if (!String.IsNullOrEmpty(objHierarchy.FolderName))
                {
                    OpenConnection();
                    @params = new SqlParameter[7];
                    // The @DocumentID parameter is given the entity's DocumentTypeID value.
                    @params[0] = new SqlParameter("@DocumentID", objHierarchy.DocumentTypeID);
                    @params[1] = new SqlParameter("@FolderID", objHierarchy.FolderID);
                    @params[2] = new SqlParameter("@FolderName", objHierarchy.FolderName);
                    @params[3] = new SqlParameter("@UserID", objHierarchy.CreatedBy);
                    @params[4] = new SqlParameter("@BusinessUnitID", objHierarchy.BusinessUnitID);
                    @params[5] = new SqlParameter("@CountryID", objHierarchy.CountryID);
                    @params[6] = new SqlParameter("@DepartmentID", objHierarchy.DepartmentID);
                    // ExecuteScalar is used, so reader is not assigned by this method. The finally
                    // block closes whatever reader the field currently holds.
                    result = Convert.ToInt32(ExecuteScalar(SqlConstants.spInsertFolderInDocumentType, @params));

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

            return result;
        }


        /// <summary>
        /// To Delete Hierarchy Folder
        /// </summary>
        /// <param name="objHierarchy"></param>
        /// <returns></returns>
        public int DeleteHierarchyFolder(Hierarchy objHierarchy)
        {
            // Runs the delete only when at least one of FolderArray or DocArray is non-empty. The
            // other one is passed through as it is. Otherwise it returns 0 and makes no database
            // call.
            int result = 0;
            try
            {
                if (!String.IsNullOrEmpty(objHierarchy.FolderArray) || !String.IsNullOrEmpty(objHierarchy.DocArray))
                {
                    OpenConnection();
                    @params = new SqlParameter[3];
                    @params[0] = new SqlParameter("@FolderArray", objHierarchy.FolderArray);
                    @params[1] = new SqlParameter("@DocArray", objHierarchy.DocArray);
                    // The acting user is taken from UpdatedBy.
                    @params[2] = new SqlParameter("@UserId", objHierarchy.UpdatedBy);
                    // The scalar result is returned as an int. It stays 0 when the guard above
                    // skips the call.
                    result = Convert.ToInt32(ExecuteScalar(SqlConstants.spDeleteFolderInDocType, @params));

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

            return result;
        }

        #endregion


        #region "GetTaskApprovalLevelDetaisById"
        /// <summary>
        /// /// <param name="DocumentDetailEntity"></param>
        /// <returns>DocumentDetailEntity</returns>
        public DocumentDetails GetTaskApprovalLevelDetaisById(DocumentDetails DocumentDetailEntity)
        {
            // Loads the approval and workflow history of DocumentID as a list of WorkFlowHistory,
            // one per row. The list is recreated first, so a document without history returns an
            // empty list.
            DocumentDetailEntity.lstWorkflowhistory = new List<WorkFlowHistory>();
            try
            {
                //access data from sql data base
                //Entity Class that handles details of Document
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentID", SqlDbType.Int);
                @params[0].Value = DocumentDetailEntity.DocumentID;
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetTaskApprovalLevelByDocumentId, @params);

                WorkFlowHistory objWorkFlowHistory = null;
                if (reader.HasRows)
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each row becomes one history entry, added in the order the procedure
                            // returns the rows.
                            objWorkFlowHistory = new WorkFlowHistory();
                            objWorkFlowHistory.TaskId = GetIntegerValue(reader, "TaskId");
                            objWorkFlowHistory.UniqueFlowid = GetStringValue(reader, "UniqueFlowid");
                            objWorkFlowHistory.EventType = GetStringValue(reader, "EventType");
                            // UserName is filled from the UserId column.
                            objWorkFlowHistory.UserName = GetStringValue(reader, "UserId");
                            objWorkFlowHistory.Date = GetDateTimeValue(reader, "Date");
                            objWorkFlowHistory.Description = GetStringValue(reader, "Description");
                            objWorkFlowHistory.Comments = GetStringValue(reader, "Comments");
                            DocumentDetailEntity.lstWorkflowhistory.Add(objWorkFlowHistory);

                        }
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
            return DocumentDetailEntity;
        }

        #endregion 

        #region New Document creation
        /// <summary>
        /// Sends the file names, extension and FileDataID to the draft-saving procedure. The scalar
        /// result is discarded, so the entity is returned unchanged. No reader is opened, so only
        /// the connection is closed.
        /// </summary>
        public DocumentMetadataDomainEntity SaveDocumentInfoAsDraft(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PhysicalFileName", objDocInfoDomainEntity.FileName);
                @params[1] = new SqlParameter("@FriendlyFileName", objDocInfoDomainEntity.FriendlyFileName);
                @params[2] = new SqlParameter("@FileExtensionID", objDocInfoDomainEntity.FileExt);
                @params[3] = new SqlParameter("@FileDataID", objDocInfoDomainEntity.FileDataID);

                OpenConnection();
                ExecuteScalar(SqlConstants.spSaveDocumentInDraft, @params);

            }
            finally
            {

                CloseConnection();

            }
            return objDocInfoDomainEntity;
        }
        /// <summary>
        /// /// <param name="objDocumentDomainEntity"></param>
        /// <returns>New Document Entity</returns>
        public NewDocumentDomainEntity GetDocumentDetailsForEdit(NewDocumentDomainEntity objDocumentEntity)
        {

            // Fills the edit fields of the entity from the first row for ID and UserID. When there
            // is no row, the entity is returned exactly as it was passed in.
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DocumentID", objDocumentEntity.ID);
                @params[1] = new SqlParameter("@UserID", objDocumentEntity.UserID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocumentForEdit, @params);

                // Read is checked as well as HasRows, so the mapping runs only once a row is
                // positioned. Any further rows are ignored.
                if (reader.HasRows && reader.Read())
                {
                    // ID is overwritten with the stored DocumentID, and the hierarchy ids come
                    // from the same row.
                    objDocumentEntity.ID = GetIntegerValue(reader, "DocumentID");
                    objDocumentEntity.BusinessUnitID = GetIntegerValue(reader, "BUID");
                    objDocumentEntity.CountryID = GetIntegerValue(reader, "CountryID");
                    objDocumentEntity.DepartmentID = GetIntegerValue(reader, "DepartmentID");
                    objDocumentEntity.DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID");
                    objDocumentEntity.FolderID = GetIntegerValue(reader, "FolderID");
                    objDocumentEntity.FileDataID = GetStringValue(reader, "FileDataID");
                    objDocumentEntity.FriendlyFileName = GetStringValue(reader, "FriendlyFileName");
                    objDocumentEntity.FileName = GetStringValue(reader, "PhysicalFileName");
                    objDocumentEntity.FileExtensionID = GetIntegerValue(reader, "FileExtensionID");
                    objDocumentEntity.FileExtension = GetStringValue(reader, "FileExtension");
                    objDocumentEntity.PathHierarchy = GetStringValue(reader, "PathHierarchy");
                    objDocumentEntity.VersionNo = GetStringValue(reader, "VersionNo");
                    objDocumentEntity.DocumentDescription = GetStringValue(reader, "DocumentDescription");
                    // A NULL ExpiryDate becomes an empty string. Otherwise only the date part is
                    // kept, formatted as a short date in the current culture.
                    objDocumentEntity.ExpiryDate = reader["ExpiryDate"] == DBNull.Value ? "" : Convert.ToDateTime(reader["ExpiryDate"]).ToShortDateString();
                    // Convert.ToInt32 throws on DBNull, so IsApprover must be non-null for a row
                    // to map.
                    objDocumentEntity.IsApprover = Convert.ToInt32(reader["IsApprover"]);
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
            return objDocumentEntity;
        }

        /// <summary>
        /// /// <param name="objDocumentMetadataDomainEntity"></param>
        /// <returns>DocumentMetadataDomainEntity</returns>
        public DocumentMetadataDomainEntity GetDocumentMetaDataDetails(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity)
        {
            // The list is recreated before the connection opens, so it is empty rather than stale
            // when nothing is found or the call fails.
            try
            {
                objDocumentMetadataDomainEntity.DocumentMetaData = new List<MetadataDetailsDomainEntity>();
                OpenConnection();
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@BusinessUnitID", objDocumentMetadataDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@DocumentTypeID", objDocumentMetadataDomainEntity.DocumentTypeID);
                // The procedure is keyed by business unit, document type and document ID. Each
                // returned row describes one metadata field.
                @params[2] = new SqlParameter("@DocumentID", objDocumentMetadataDomainEntity.ID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocumentMetaDataDetails, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // One MetadataDetailsDomainEntity is added per row. MetadataID and
                        // IsRequired go through Convert.ToInt32, which throws on NULL.
                        // Convert.ToString turns a NULL name, type or value into an empty string.
                        // The last four fields use the GetIntegerValue helper.
                        objDocumentMetadataDomainEntity.DocumentMetaData.Add(
                                new MetadataDetailsDomainEntity
                                {
                                    MetadataID = Convert.ToInt32(reader["MetadataID"]),
                                    MetaDataName = Convert.ToString(reader["MetadataName"]),
                                    Metadatatype = Convert.ToString(reader["MetadataType"]),
                                    IsMandatory = Convert.ToInt32(reader["IsRequired"]),
                                    CtrlValue = Convert.ToString(reader["MetadataValue"]),
                                    IsCatalog = GetIntegerValue(reader, "IsCatalog"),
                                    GroupID = GetIntegerValue(reader, "GroupID"),
                                    Sequence = GetIntegerValue(reader, "Sequence"),
                                    HasNext = GetIntegerValue(reader, "has_next")
                                });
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
            return objDocumentMetadataDomainEntity;
        }
        #endregion
    }
}
