/*
 * Reads and writes drafts, tasks, personal documents and asset lookups, with each public method
 * calling one stored procedure through the SqlHelper base. Every method follows the same sequence:
 * assign the class-level @params array, call OpenConnection, execute, and then close the reader
 * (if one was used) and the connection in a finally block. Exceptions are not caught, so they
 * reach the caller after cleanup. Because @params and reader are single shared members, one call
 * must finish before another starts on the same instance. For that reason GetTaskDetailsForEdit
 * calls GetEntityImageDetails only after its own finally block has run.
 */
#region NameSpace

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.DomainEntities;
using FCL;

#endregion

namespace DAL.SQL.FrontEndUser.Document
{
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {

        /// <summary>
        /// Turns the page-post strings into three table-valued parameters, splits the deleted-image
        /// and public-URL lists into asset and raster id strings, and runs spUpdateDraftInfo. The
        /// entity is returned as it was passed in, and nothing produced by the procedure is read
        /// back into it.
        /// </summary>
        public DocumentMetadataDomainEntity UpdateDraftInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            try
            {
                //Added for Metadata 

                DataTable metadata = new DataTable();
                // A DataTable passed as a structured parameter binds to the SQL table type by
                // column position, so these columns must stay in this order and match the type the
                // procedure declares.
                metadata.Columns.Add(new DataColumn("MetadataID"));
                metadata.Columns.Add(new DataColumn("MetadataValues"));
                metadata.Columns.Add(new DataColumn("MetadataValueID"));
                metadata.Columns.Add(new DataColumn("MetadataSourceType"));

                metadata.Columns.Add(new DataColumn("CatalogGroupID"));

                metadata.Columns.Add(new DataColumn("AssetMetadataLabel"));


                // Holds entries whose first segment is "file". Each row describes one uploaded
                // file attached to a metadata field.
                DataTable Filemetadata = new DataTable();
                Filemetadata.Columns.Add(new DataColumn("MetadataID"));
                Filemetadata.Columns.Add(new DataColumn("FileName"));
                Filemetadata.Columns.Add(new DataColumn("FileID"));
                Filemetadata.Columns.Add(new DataColumn("FileExtension"));
                Filemetadata.Columns.Add(new DataColumn("FileSize"));


                //User metadata
                DataTable userMetadata = new DataTable();
                // User metadata has no MetadataSourceType column, so from the fourth column onward
                // its positions differ from the metadata table above.
                userMetadata.Columns.Add(new DataColumn("MetadataID"));
                userMetadata.Columns.Add(new DataColumn("MetadataValues"));
                userMetadata.Columns.Add(new DataColumn("MetadataValueID"));

                userMetadata.Columns.Add(new DataColumn("CatalogGroupID"));

                userMetadata.Columns.Add(new DataColumn("AssetMetadataLabel"));

                // Each entry is colon-separated: type:MetadataID:value:valueID:sourceType,
                // optionally followed by :catalogGroup:label. For example,
                // "text:12:Blue:0:1:5:Color" gives MetadataID 12, value Blue, value id 0, source
                // type 1, group 5 and label Color. A non-file entry with fewer than three
                // segments, or with a non-empty value and fewer than five segments, throws
                // IndexOutOfRangeException.
                foreach (string metaData in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    string[] strCtrlDetails = metaData.Split(':');

                    // The type segment is compared case-insensitively, so "File" and "FILE" also
                    // take the file branch.
                    if (strCtrlDetails[0].ToLower() != "file")
                    {
                        DataRow row = metadata.NewRow();

                        // An entry with an empty value is skipped. The row is created but never
                        // added, so the field is left out of the table entirely.
                        if (strCtrlDetails[2] != "")
                        {
                            row["MetadataID"] = strCtrlDetails[1];
                            // "select" in any letter case is stored as an empty value, so it is
                            // treated as "nothing chosen" rather than as literal text.
                            if (strCtrlDetails[2].ToLower() == "select")
                                row["MetadataValues"] = "";
                            else
                                row["MetadataValues"] = strCtrlDetails[2];
                            row["MetadataValueID"] = strCtrlDetails[3];
                            row["MetadataSourceType"] = strCtrlDetails[4];
                            // The catalog group and label segments are optional. If they are
                            // missing, the columns stay DBNull. The label is only set when it is
                            // present and non-empty.
                            if (strCtrlDetails.Length > 5)
                                row["CatalogGroupID"] = strCtrlDetails[5];
                            if (strCtrlDetails.Length > 6 && !string.IsNullOrEmpty(strCtrlDetails[6]))
                                row["AssetMetadataLabel"] = strCtrlDetails[6];
                            metadata.Rows.Add(row);
                        }
                    }
                    else  //Filemetadata
                    {
                        // A file entry must have six segments,
                        // file:MetadataID:FileName:FileID:Extension:Size. A shorter entry throws
                        // IndexOutOfRangeException at the first missing index.
                        DataRow row = Filemetadata.NewRow();
                        row["MetadataID"] = strCtrlDetails[1];
                        row["FileName"] = strCtrlDetails[2];
                        row["FileID"] = strCtrlDetails[3];
                        row["FileExtension"] = strCtrlDetails[4];
                        row["FileSize"] = strCtrlDetails[5];

                        Filemetadata.Rows.Add(row);
                    }
                }

                // User metadata uses type:MetadataID:value:valueID, optionally followed by
                // :catalogGroup:label. File-type entries here are ignored rather than added to the
                // file table. Unlike the page metadata, a present but empty label is still stored.
                foreach (string userMetaData in objDocInfoDomainEntity.UserMetadataInfo)
                {
                    string[] strUserMetadata = userMetaData.Split(':');

                    if (strUserMetadata[0].ToLower() != "file")
                    {

                        DataRow row = userMetadata.NewRow();

                        // As with page metadata, entries with an empty value are dropped, and
                        // "select" is stored as an empty value.
                        if (strUserMetadata[2] != "")
                        {
                            row["MetadataID"] = strUserMetadata[1];
                            if (strUserMetadata[2].ToLower() == "select")
                                row["MetadataValues"] = "";
                            else
                                row["MetadataValues"] = strUserMetadata[2];
                            row["MetadataValueID"] = strUserMetadata[3];
                            if (strUserMetadata.Length > 4)
                                row["CatalogGroupID"] = strUserMetadata[4];
                            if (strUserMetadata.Length > 5)
                                row["AssetMetadataLabel"] = strUserMetadata[5];
                            userMetadata.Rows.Add(row);
                        }
                    }
                }



                // Get image ids

                string strAssetIds = "";
                string strRasterIds = "";
                // deleteImgIds is a comma list of id:flag pairs. A flag of "1" puts the id in the
                // raster list, and any other flag puts it in the asset list. For example,
                // "10:0,11:1,12:0" gives strAssetIds "10,12" and strRasterIds "11". An item
                // without a colon throws IndexOutOfRangeException.
                if (!string.IsNullOrWhiteSpace(objDocInfoDomainEntity.deleteImgIds))
                {
                    string[] strDeletedImgIds = objDocInfoDomainEntity.deleteImgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string str in strDeletedImgIds)
                    {
                        string[] strValues = str.Split(':');
                        if (strValues[1].ToLower() != "1")
                            strAssetIds = strAssetIds + "," + strValues[0];
                        else
                            strRasterIds = strRasterIds + "," + strValues[0];
                    }
                    // Each id was appended with a leading comma, so the first character is
                    // removed, turning ",10,12" into "10,12". An empty list stays "".
                    if (!string.IsNullOrWhiteSpace(strAssetIds))
                        strAssetIds = strAssetIds.Substring(1);
                    if (!string.IsNullOrWhiteSpace(strRasterIds))
                        strRasterIds = strRasterIds.Substring(1);
                }

                //Get publicURL ids
                string strAssetPublicIds = "";
                string strRasterPublicIds = "";
                // Public URL images use the same id:flag format and the same split into asset and
                // raster lists as the deleted images above.
                if (!string.IsNullOrWhiteSpace(objDocInfoDomainEntity.PublicUrlImages))
                {
                    string[] PublicURLIds = objDocInfoDomainEntity.PublicUrlImages.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string str in PublicURLIds)
                    {
                        string[] strValues = str.Split(':');
                        if (strValues[1].ToLower() != "1")
                            strAssetPublicIds = strAssetPublicIds + "," + strValues[0];
                        else
                            strRasterPublicIds = strRasterPublicIds + "," + strValues[0];
                    }
                    if (!string.IsNullOrWhiteSpace(strAssetPublicIds))
                        strAssetPublicIds = strAssetPublicIds.Substring(1);
                    if (!string.IsNullOrWhiteSpace(strRasterPublicIds))
                        strRasterPublicIds = strRasterPublicIds.Substring(1);
                }


                // The access-rights table comes from the class's GetAccessRightsTable helper. It
                // is built before the parameter array because the array refers to it.
                DataTable dtAccessRights = GetAccessRightsTable(objDocInfoDomainEntity);
                // The parameter names must match the procedure's declared names exactly, spelling
                // included. Several string values are turned into "" when they are null or blank,
                // while other fields such as TaskDescription, SearchKeywords and DraftUsers are
                // passed through unchanged. The workflow-level parameter takes its value from
                // WorkFlowLabels.
                @params = new[]    {                 
                                new SqlParameter("@ID",objDocInfoDomainEntity.ID),
                                new SqlParameter("@BusinessUnitID", objDocInfoDomainEntity.BusinessUnitID),
                                new SqlParameter("@CountryID", objDocInfoDomainEntity.CountryID),
                                new SqlParameter("@DepartmentID", objDocInfoDomainEntity.DepartmentID),                               
                                new SqlParameter("@DocumentTypeID", objDocInfoDomainEntity.DocumentTypeID),
                               new SqlParameter("@FolderID", objDocInfoDomainEntity.FolderID),
                               new SqlParameter("@WorkFlowLevelID", objDocInfoDomainEntity.WorkFlowLabels),
                               new SqlParameter("@ArrpoversLevel1", (objDocInfoDomainEntity.Label1Approvers == null ? "" : objDocInfoDomainEntity.Label1Approvers)),
                               new SqlParameter("@ArrpoversLevel2",  (objDocInfoDomainEntity.Label2Approvers == null ? "" : objDocInfoDomainEntity.Label2Approvers)),
                               new SqlParameter("@Metadata", metadata) { SqlDbType = SqlDbType.Structured },
					           new SqlParameter("@UserID",objDocInfoDomainEntity.UserID), 
                               new SqlParameter("@PhysicalFileName",string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileName)?"":objDocInfoDomainEntity.FileName),
                               new SqlParameter("@FriendlyFileName",objDocInfoDomainEntity.FriendlyFileName),
                               new SqlParameter("@FileExtensionID",objDocInfoDomainEntity.FileExtensionID),
                                new SqlParameter("@FileDataID",objDocInfoDomainEntity.FileDataID),
                               new SqlParameter("@FileExtension",string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileExt)?"":objDocInfoDomainEntity.FileExt),
                               new SqlParameter("@TaskName",string.IsNullOrWhiteSpace(objDocInfoDomainEntity.TaskName)?"":objDocInfoDomainEntity.TaskName),
                                new SqlParameter("@Comment",objDocInfoDomainEntity.Comment==null?"":objDocInfoDomainEntity.Comment),
                                new SqlParameter("@DocumentDescription",objDocInfoDomainEntity.DocumentDescription==null?"":objDocInfoDomainEntity.DocumentDescription),
                                 new SqlParameter("@TaskDueDate",string.IsNullOrWhiteSpace(objDocInfoDomainEntity.TaskDueDateDisplay)?"":objDocInfoDomainEntity.TaskDueDateDisplay),
                                 new SqlParameter("@FileSize",string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileSize)?"":objDocInfoDomainEntity.FileSize),
                                 new SqlParameter("@FileSizeInKB",objDocInfoDomainEntity.FileSizeInKB),
                                new SqlParameter("@FileMetadata", Filemetadata) { SqlDbType = SqlDbType.Structured },
                                new SqlParameter("@ArrpoversLevel3",  (objDocInfoDomainEntity.Label3Approvers == null ? "" : objDocInfoDomainEntity.Label3Approvers)),
                               new SqlParameter("@ArrpoversLevel4",  (objDocInfoDomainEntity.Label4Approvers == null ? "" : objDocInfoDomainEntity.Label4Approvers)),
                               new SqlParameter("@ArrpoversLevel5",  (objDocInfoDomainEntity.Label5Approvers == null ? "" : objDocInfoDomainEntity.Label5Approvers)),
                               new SqlParameter("@AccessRights",dtAccessRights) { SqlDbType = SqlDbType.Structured },
                               new SqlParameter("@AssetImgIds",strAssetIds),
                               new SqlParameter("@RasterImgIds",strRasterIds),
                               new SqlParameter("@TaskDescription",objDocInfoDomainEntity.TaskDescription),
                               new SqlParameter("@AssetPublicUrl",strAssetPublicIds),
                               new SqlParameter("@RasterPublicUrl",strRasterPublicIds),
                               new SqlParameter("@SearchKeywords",objDocInfoDomainEntity.SearchKeywords),
                               new SqlParameter("@UserMetadata", userMetadata) { SqlDbType = SqlDbType.Structured },
                               new SqlParameter("@AutoPublishDate", objDocInfoDomainEntity.AutoPublishDate),
                                new SqlParameter("@ExpiryDate", objDocInfoDomainEntity.ExpiryDate),
                                new SqlParameter("@DraftUsers", objDocInfoDomainEntity.DraftUsers),
                                new SqlParameter("@AssignedDraftUser",objDocInfoDomainEntity.AssingedDraftUser) 
                               };

                // The connection is opened only after all parsing has finished, so malformed input
                // throws before any database work starts. CloseConnection still runs in the
                // finally block.
                OpenConnection();
                ExecuteNonQuery(FCL.SqlConstants.spUpdateDraftInfo, @params);
            }
            finally
            {
                CloseConnection();
            }
            return objDocInfoDomainEntity;

        }

        /// <summary>
        /// Deletes one draft by id and returns whatever the helper's ExecuteNonQuery reports. The
        /// result stays 0 only if no value is assigned, and an exception propagates instead of
        /// returning.
        /// </summary>
        public int DeleteDraftInfo(int DraftID)
        {
            int result = 0;
            try
            {
                @params = new[]{
					new SqlParameter("@DraftID", DraftID)
					
				};
                OpenConnection();
                result = ExecuteNonQuery(FCL.SqlConstants.spDeleteDraftInfoByID, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }
        /// <summary>
        /// Records who assigned a draft to whom, with a comment, via spAssignDraftUser, and returns
        /// the helper's ExecuteNonQuery result.
        /// </summary>
        public int AssignDraftUser(AssignedDraftUserDomainEntity objDraftUser)
        {
            var result = 0;

            try
            {
                @params = new[]
				{
					new SqlParameter("@AssignedDraftUserID", objDraftUser.AssignedDraftUserID),
					new SqlParameter("@DraftID", objDraftUser.DraftID),
					new SqlParameter("@AssignedTo", objDraftUser.AssignedTo),
                    new SqlParameter("@AssignedBy",  objDraftUser.AssingedBy),
					new SqlParameter("@Comment", objDraftUser.Comment)
				};
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spAssignDraftUser, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Fills the entity for the task edit screen from the first row of spGetTaskDetailsForEdit,
        /// then loads the task's images. If there is no row, every field keeps the value the caller
        /// passed in, including ID.
        /// </summary>
        public NewDocumentDomainEntity GetTaskDetailsForEdit(NewDocumentDomainEntity objDocumentEntity)
        {
            try
            {
                @params = new[]{                   
                       new SqlParameter("@TaskID", objDocumentEntity.ID)
                     };
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetTaskDetailsForEdit, @params);

                // Only the first row is read, and any further rows are ignored.
                if ((reader.HasRows && reader.Read()))
                {

                    // ID is overwritten with the returned TaskID, and that value is the one used
                    // for the image lookup after the finally block.
                    objDocumentEntity.ID = GetIntegerValue(reader, "TaskID");
                    objDocumentEntity.BusinessUnitID = GetIntegerValue(reader, "BUID");
                    objDocumentEntity.CountryID = GetIntegerValue(reader, "CountryID");
                    objDocumentEntity.DepartmentID = GetIntegerValue(reader, "DepartmentID");
                    objDocumentEntity.DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID");
                    objDocumentEntity.FolderID = GetIntegerValue(reader, "FolderID");
                    objDocumentEntity.FileDataID = GetStringValue(reader, "FileDataID");
                    objDocumentEntity.FriendlyFileName = GetStringValue(reader, "FriendlyFileName");
                    objDocumentEntity.TaskName = GetStringValue(reader, "TaskName");

                    objDocumentEntity.FileName = GetStringValue(reader, "PhysicalFileName");
                    objDocumentEntity.FileExtensionID = GetIntegerValue(reader, "FileExtensionID");
                    objDocumentEntity.FileExtension = GetStringValue(reader, "FileExtension");
                    objDocumentEntity.PathHierarchy = GetStringValue(reader, "PathHierarchy");
                    objDocumentEntity.MaxAllowedLevel = GetIntegerValue(reader, "ApprovalLevelID");
                   
                    objDocumentEntity.DocumentDescription = GetStringValue(reader, "DocumentDescription");
                    objDocumentEntity.Comment = GetStringValue(reader, "Comments");                   


                    objDocumentEntity.Owner = GetStringValue(reader, "Owner");
                    objDocumentEntity.VersionNo = GetStringValue(reader, "VersionNo");
                    objDocumentEntity.CreatedOn = GetDateTimeValue(reader, "CreatedOn");
                    objDocumentEntity.DueDate = GetDateTimeValue(reader, "DueDate");
                    objDocumentEntity.FileSize = GetStringValue(reader, "FileSize");
                    objDocumentEntity.FileSizeInKB = GetDecimalValue(reader, "FileSizeInKB");
                    objDocumentEntity.TaskDescription = GetStringValue(reader, "TaskDescription");
                    objDocumentEntity.AssetNo = GetStringValue(reader, "AssetNo");
                    objDocumentEntity.VersionNo = GetStringValue(reader, "VersionNo");
                    // A stored date becomes a short date string in the current thread's culture,
                    // and a database NULL becomes "". The caller therefore receives display text,
                    // not a DateTime.
                    objDocumentEntity.AutoPublishdate = reader["AutoPublishDate"] ==DBNull.Value ? "" : Convert.ToDateTime(reader["AutoPublishDate"]).ToShortDateString();                   
                    objDocumentEntity.SearchKeywords = GetStringValue(reader, "SearchKeywords");
                    objDocumentEntity.ExpiryDate = reader["ExpiryDate"] == DBNull.Value ? "" : Convert.ToDateTime(reader["ExpiryDate"]).ToShortDateString();
                    
                }
            }
            finally
            {
                // The reader is closed before the connection, and only if ExecuteReader got far
                // enough to assign it.
                if (reader != null)
                    reader.Close();

                CloseConnection();
            }


            // This call must come after the finally block. GetEntityImageDetails reassigns the
            // shared @params and reader and opens and closes its own connection, so running it
            // while this method's reader was still open would overwrite that reader. Type code 2
            // is passed as given.
            objDocumentEntity.Files = GetEntityImageDetails(objDocumentEntity.ID, 2).ToList();


            return objDocumentEntity;
        }
        //added for task metadata
        public DocumentMetadataDomainEntity GetTaskMetaDataDetails(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity)
        {
            try
            {
                // The list is replaced before the query, so any earlier contents are discarded,
                // and the caller gets an empty list rather than null when no rows come back.
                objDocumentMetadataDomainEntity.DocumentMetaData = new List<MetadataDetailsDomainEntity>();
                OpenConnection();

                // The metadata is selected by business unit, document type and task id. The
                // connection is already open at this point, and the order does not matter because
                // the parameters only take effect at ExecuteReader.
                @params = new[]{                
                     new SqlParameter("@BusinessUnitID", objDocumentMetadataDomainEntity.BusinessUnitID),
                     new SqlParameter("@DocumentTypeID", objDocumentMetadataDomainEntity.DocumentTypeID),
                     new SqlParameter("@TaskID", objDocumentMetadataDomainEntity.ID)                
                };

                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.spGetTaskMetaDataDetails, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {

                        // Convert.ToInt32 throws on a DBNull in MetadataID, IsRequired or
                        // MetadataSourceType, so those columns must never be NULL.
                        // Convert.ToString turns a DBNull name, type or value into "". The
                        // remaining integers go through GetIntegerValue.
                        objDocumentMetadataDomainEntity.DocumentMetaData.Add(new MetadataDetailsDomainEntity
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetaDataName = Convert.ToString(reader["MetadataName"]),
                            Metadatatype = Convert.ToString(reader["MetadataType"]),
                            IsMandatory = Convert.ToInt32(reader["IsRequired"]),
                            CtrlValue = Convert.ToString(reader["MetadataValue"]),
                            MetadataSourceType = Convert.ToInt32(reader["MetadataSourceType"]),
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
                    reader.Close();

                CloseConnection();
            }


            return objDocumentMetadataDomainEntity;

        }


        /// <summary>
        /// Reads three result sets from spGetTaskApproversList in a fixed order: every eligible
        /// approver, the approvers already chosen with their level, and the task's name, due date
        /// and description.
        /// </summary>
        public NewDocumentDomainEntity GetApproversForTask(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                @params = new[]
				                   {
					                  new SqlParameter("@TaskID",objNewDocumentDomainEntity.ID),
					                  new SqlParameter("@BusinessUnitID",objNewDocumentDomainEntity.BusinessUnitID),
					                  new SqlParameter("@CountryID",objNewDocumentDomainEntity.CountryID),
					                  new SqlParameter("@DepartmentID",objNewDocumentDomainEntity.DepartmentID),
					                  new SqlParameter("@documentTypeID",objNewDocumentDomainEntity.DocumentTypeID),
					                  new SqlParameter("@FolderID",objNewDocumentDomainEntity.FolderID)
				                 };
                // Both lists are recreated before the query, so earlier contents are dropped, and
                // the caller gets empty lists when a result set is empty.
                objNewDocumentDomainEntity.AllApprovers = new List<NewApproverDomainEntity>();
                objNewDocumentDomainEntity.SelectedApprovers = new List<NewApproverDomainEntity>();

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetTaskApproversList, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.AllApprovers.Add(new NewApproverDomainEntity
                        {
                            ApproverID = Convert.ToInt32(reader["ApproverID"]),
                            Name = Convert.ToString(reader["Name"])
                        });
                    }

                }
                // NextResult moves on to the selected-approvers set. The procedure must return its
                // sets in exactly this order, or the columns read below will not be found.
                reader.NextResult();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each selected approver carries a LevelID, so the caller can place it at
                        // its approval level. A NULL level throws InvalidCastException in
                        // Convert.ToInt32.
                        objNewDocumentDomainEntity.SelectedApprovers.Add(new NewApproverDomainEntity
                        {
                            ApproverID = Convert.ToInt32(reader["ApproverID"]),
                            Name = Convert.ToString(reader["Name"]),
                            LevelID = Convert.ToInt32(reader["LevelID"]),
                        });
                    }

                }

                // Moves on to the third set, which carries the task header fields.
                reader.NextResult();

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // These assignments run inside the loop, so if the third set has several
                        // rows, the last row's values remain. The due date is kept as the string
                        // form of whatever the column returns.
                        objNewDocumentDomainEntity.TaskName = Convert.ToString(reader["TaskName"] == null ? "" : reader["TaskName"]);
                        objNewDocumentDomainEntity.TaskDueDate = Convert.ToString(reader["DueDate"] == null ? "" : reader["DueDate"]);
                        objNewDocumentDomainEntity.TaskDescription = GetStringValue(reader, "TaskDescription");
                    }

                }

            }
            finally
            {
                if (reader != null)
                    reader.Close();

                CloseConnection();
            }

            return objNewDocumentDomainEntity;
        }

        /// <summary>
        /// Get Image information along the specified type and unique id
        /// </summary>
        /// <param name="ID">Unique ID</param>
        /// <param name="Type">Type</param>
        /// <returns>List of file information</returns>
        public IList<FileInfoDomain> GetEntityImageDetails(int ID, int Type)
        {
            // The list is created before the try block, so a task with no images yields an empty
            // list rather than null.
            IList<FileInfoDomain> lstFiles = new List<FileInfoDomain>();
            try
            {
                // This method overwrites the shared @params and reader and opens and closes its
                // own connection, so it must not be called while another method in this class
                // holds an open reader.
                @params = new[]{
					new SqlParameter("@ID",ID),
                    new SqlParameter("@Type",Type)
				};
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetImagesByTypeAndID, @params);
                if (reader.HasRows)
                {
                    FileInfoDomain objFile;
                    while (reader.Read())
                    {
                        objFile = new FileInfoDomain();
                        objFile.FileName = GetStringValue(reader, "ImageName");
                        objFile.Size = GetStringValue(reader, "ImageSize");
                        // The DefaultImageId column is read as a boolean to mark the default image
                        // in the list.
                        objFile.IsDefault = GetBooleanValue(reader, "DefaultImageId");
                        objFile.FileExtension = GetStringValue(reader, "Extension");
                        // Height and width are read as decimals and narrowed to float, so values
                        // beyond float precision are rounded.
                        objFile.Height = (float)GetDecimalValue(reader, "height");
                        objFile.Width = (float)GetDecimalValue(reader, "width");
                        lstFiles.Add(objFile);
                    }
                }
            }
            finally
            {
                if (reader != null)
                    reader.Close();

                CloseConnection();
            }
            return lstFiles;
        }


        /// <summary>
        /// Saves a document into the user's personal area via spSavePersonalDocument. A blank
        /// friendly name and a null comment or description are sent as "", while the physical name,
        /// extension and file data id are passed as given. Returns the helper's ExecuteNonQuery
        /// result.
        /// </summary>
        public int SavePersonalDocument(PersonalDocument objDocInfoDomainEntity)
        {
            int result = 0;
            try
            {

                @params = new[]
				{
					new SqlParameter("@UserID", objDocInfoDomainEntity.UserID),
                    new SqlParameter("@FriendlyFileName",string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FriendlyFileName)?"":objDocInfoDomainEntity.FriendlyFileName),
					new SqlParameter("@PhysicalFileName", objDocInfoDomainEntity.PhysicalFileName),
					new SqlParameter("@FileExtension", objDocInfoDomainEntity.FileExtension),
					new SqlParameter("@FileDataID", objDocInfoDomainEntity.FileDataID),
					new SqlParameter("@Comment",objDocInfoDomainEntity.Comment==null?"":objDocInfoDomainEntity.Comment),
					new SqlParameter("@Description", objDocInfoDomainEntity.Description==null?"":objDocInfoDomainEntity.Description)
				};

                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSavePersonalDocument, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;

        }



        /// <summary>
        /// Looks up an asset by number for the given user and reads six result sets in a fixed
        /// order: the asset row, then business units, countries, departments, document types, and
        /// user groups for access rights.
        /// </summary>
        public NewDocumentDomainEntity GetAssetDetailsByNumber(NewDocumentDomainEntity objDocumentEntity)
        {
            try
            {
                @params = new[]{        
                     new SqlParameter("@AssetNo", objDocumentEntity.AssetNo),
                     new SqlParameter("@UserID", objDocumentEntity.UserID)
                     };
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAssetDetailByNumber, @params);

                // When the asset set is empty, IsRow is set to -1 so the caller can tell that no
                // asset matched. The other fields keep whatever the caller passed in.
                if (reader.HasRows)
                {
                    // Only the first asset row is used.
                    if ((reader.Read()))
                    {
                        objDocumentEntity.ID = GetIntegerValue(reader, "ID");
                        objDocumentEntity.BusinessUnitID = GetIntegerValue(reader, "BUID");
                        objDocumentEntity.CountryID = GetIntegerValue(reader, "CountryID");
                        objDocumentEntity.DepartmentID = GetIntegerValue(reader, "DepartmentID");
                        objDocumentEntity.DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID");
                        objDocumentEntity.FolderID = GetIntegerValue(reader, "FolderID");
                        objDocumentEntity.FriendlyFileName = GetStringValue(reader, "FriendlyFileName");
                       
                        objDocumentEntity.FileName = GetStringValue(reader, "PhysicalFileName");                                          
                        objDocumentEntity.PathHierarchy = GetStringValue(reader, "PathHierarchy");                       

                        objDocumentEntity.DocumentDescription = GetStringValue(reader, "DocumentDescription");
                        objDocumentEntity.Comment = GetStringValue(reader, "Comments");               
                        // Type is returned alongside the asset's classification fields, and the
                        // caller can use it to decide how to treat the asset.
                        objDocumentEntity.Type = GetIntegerValue(reader, "Type");         
                        objDocumentEntity.SearchKeywords = GetStringValue(reader, "SearchKeywords");
                                        
                    }
                }
                else
                {
                    objDocumentEntity.IsRow = -1;// return when no data found 
                }

                // NextResult is called even when no asset was found, so the lookup lists still
                // load as long as the procedure returns their sets.
                reader.NextResult();
             
                if (reader.HasRows)
                {
                    // Each lookup list is created only when its result set has rows. For an empty
                    // set, the property keeps whatever value it already had, which may be null.
                    objDocumentEntity.lstBusinessUnit = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        // Each DictionaryEntry pairs a boxed int id with a display name.
                        // Convert.ToInt32 throws InvalidCastException if the id column is NULL.
                        objDocumentEntity.lstBusinessUnit.Add(new DictionaryEntry
                        {
                            Key = Convert.ToInt32(reader["BusinessUnitID"]),
                            Value = Convert.ToString(reader["BUName"])
                        });
                    }
                }
                reader.NextResult();
                if (reader.HasRows)
                {
                    objDocumentEntity.lstCountry = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        objDocumentEntity.lstCountry.Add(new DictionaryEntry
                        {
                            Key = Convert.ToInt32(reader["CountryID"]),
                            Value = Convert.ToString(reader["CountryName"])
                        });
                    }
                }
                reader.NextResult();
                if (reader.HasRows)
                {
                    objDocumentEntity.lstDepartment = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        objDocumentEntity.lstDepartment.Add(new DictionaryEntry
                        {
                            Key = Convert.ToInt32(reader["DepartmentID"]),
                            Value = Convert.ToString(reader["DepartmentName"])
                        });
                    }
                }
                reader.NextResult();
                if (reader.HasRows)
                {
                    objDocumentEntity.lstDocumentType = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        objDocumentEntity.lstDocumentType.Add(new DictionaryEntry
                        {
                            Key = Convert.ToInt32(reader["DocumentTypeID"]),
                            Value = Convert.ToString(reader["DocumentTypeName"])
                        });
                    }
                }
                // The final set fills the access-right choices with user-group ids and names, in
                // the same key/value form as the other lookups.
                reader.NextResult();
                if (reader.HasRows)
                {
                    objDocumentEntity.lstAccessRight = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        objDocumentEntity.lstAccessRight.Add(new DictionaryEntry
                        {
                            Key = Convert.ToInt32(reader["UserGroupID"]),
                            Value = Convert.ToString(reader["Name"])
                        });
                    }
                }
               
            }
            finally
            {
                // The reader is closed before the connection, matching the cleanup order used by
                // the other reader methods in this class.
                if (reader != null)
                    reader.Close();

                CloseConnection();
            }

            return objDocumentEntity;
        }
    }
}
