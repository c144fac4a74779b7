/*
 * Saves edited document details and reads document images and draft data through stored procedures
 * named in SqlConstants. UpdateDocumentInfo saves a document directly, and SaveDocumentInfoInTask
 * saves it and routes it into an approval task. GetDocumentImages and GetImagesByAssetID list an
 * asset's images, and the three draft methods load a draft's fields, approvers and metadata for
 * editing. Each method rebuilds the shared @params array, calls OpenConnection, runs one
 * procedure, then copies output parameters or reader rows onto the entity it was given and returns
 * that same instance. CloseConnection sits in a finally block, so the connection is released even
 * when a step throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.DomainEntities;
using FCL;
using System.Collections;
using System.Data.Common;

namespace DAL.SQL.FrontEndUser.Document
{
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        #region Update
        /// <summary>
        /// Update Document Information
        /// </summary>
        public DocumentMetadataDomainEntity UpdateDocumentInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // Builds two table-valued parameters (metadata and access rights) plus two comma lists
            // of images to delete, then runs spUpdateDocumentInfo and copies the new version
            // number back onto the entity.
            try
            {               
                // SQL Server maps a DataTable's columns onto a table type by position, so the
                // order of these six columns must follow the procedure's table type.
                DataTable dtMetaDataValues = new DataTable();
                dtMetaDataValues.Columns.Add(new DataColumn("MetadataID"));
                dtMetaDataValues.Columns.Add(new DataColumn("MetadataValues"));
                dtMetaDataValues.Columns.Add(new DataColumn("MetadataValueID"));
                dtMetaDataValues.Columns.Add(new DataColumn("MetadataSourceType"));
                dtMetaDataValues.Columns.Add(new DataColumn("CatalogGroupID"));
                dtMetaDataValues.Columns.Add(new DataColumn("AssetMetadataLabel"));

                // Each posted entry is a colon-separated string. Part 1 is the metadata ID, part 2
                // the value, part 3 the value ID, part 5 an optional catalog group and part 6 an
                // optional label. Part 4 is never read. For example, "x:12:Red:34" gives
                // MetadataID 12, value "Red" and value ID 34. An entry with fewer than four parts
                // makes the indexing below throw.
                foreach (string strMetaDataValues in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    string[] metaData = strMetaDataValues.Split(':');
                    DataRow drMetaDataValues = dtMetaDataValues.NewRow();
                    drMetaDataValues["MetadataID"] = metaData[1];

                    // The placeholder "select" is matched case-insensitively and saved as an empty
                    // value. The row is still sent, so the procedure sees that the field was
                    // cleared.
                    if (metaData[2].ToLower() != "select")
                    {
                        drMetaDataValues["MetadataValues"] = metaData[2];
                    }
                    else
                    {
                        drMetaDataValues["MetadataValues"] = "";
                    }
                    drMetaDataValues["MetadataValueID"] = metaData[3];
                    // CatalogGroupID is set only when there are at least six parts. Otherwise the
                    // cell stays DBNull. MetadataSourceType is not filled in this loop at all.
                    if (metaData.Length > 5)
                    {
                        drMetaDataValues["CatalogGroupID"] = metaData[5];
                    }
                    // The label needs a seventh part that is also non-empty. A trailing empty part
                    // leaves the cell DBNull.
                    if (metaData.Length > 6 && !string.IsNullOrEmpty(metaData[6]))
                    {
                        drMetaDataValues["AssetMetadataLabel"] = metaData[6];
                    }
                    dtMetaDataValues.Rows.Add(drMetaDataValues);
                }
                // deleteImgIds is a comma list of "id:flag" pairs. Flag "1" marks a raster image,
                // and any other flag marks an asset image. For example, "5:0,7:1,9:0" yields asset
                // IDs "5,9" and raster IDs "7". An entry without a colon makes imgs[1] throw.
                string deleteAssetsImgIdStr = "";
                string deleteRasterImgIdStr = "";
                if (!string.IsNullOrWhiteSpace(objDocInfoDomainEntity.deleteImgIds))
                {
                    // RemoveEmptyEntries drops blanks left by doubled or trailing commas, so
                    // "5:0,,7:1," still gives two entries.
                    string[] deleteImgIdStr = objDocInfoDomainEntity.deleteImgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string assetImgId in deleteImgIdStr)
                    {
                        string[] imgs = assetImgId.Split(':');
                        if (imgs[1].ToLower() != "1")
                        {
                            deleteAssetsImgIdStr = deleteAssetsImgIdStr + "," + imgs[0];
                        }
                        else
                        {
                            deleteRasterImgIdStr = deleteRasterImgIdStr + "," + imgs[0];
                        }
                    }
                    // Every ID is appended with a leading comma, and this strips the first one. A
                    // list that got no IDs stays "" and is sent as an empty string.
                    if (!string.IsNullOrWhiteSpace(deleteAssetsImgIdStr))
                    {
                        deleteAssetsImgIdStr = deleteAssetsImgIdStr.Substring(1);
                    }
                    if (!string.IsNullOrWhiteSpace(deleteRasterImgIdStr))
                    {
                        deleteRasterImgIdStr = deleteRasterImgIdStr.Substring(1);
                    }
                }
               
                // The access-rights table is built from the same entity by GetAccessRightsTable
                // and is passed as the structured @AccessRights parameter.
                DataTable dtGroupIds = GetAccessRightsTable(objDocInfoDomainEntity);
                // The array is sized to exactly the 23 slots filled below, and the output
                // parameter is read back by its index, 22. Adding a parameter means resizing the
                // array and updating that index.
                @params = new SqlParameter[23];

                @params[0] = new SqlParameter("@DocumentID", objDocInfoDomainEntity.ID);
                @params[1] = new SqlParameter("@BusinessUnitID", objDocInfoDomainEntity.BusinessUnitID);
                @params[2] = new SqlParameter("@CountryID", objDocInfoDomainEntity.CountryID);
                @params[3] = new SqlParameter("@DepartmentID", objDocInfoDomainEntity.DepartmentID);

                @params[4] = new SqlParameter("@DocumentTypeID", objDocInfoDomainEntity.DocumentTypeID);
                @params[5] = new SqlParameter("@FolderID", objDocInfoDomainEntity.FolderID);
                // A blank or whitespace-only friendly or physical file name is sent as an empty
                // string, not as null.
                @params[6] = new SqlParameter("@FriendlyFileName", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FriendlyFileName) ? "" : objDocInfoDomainEntity.FriendlyFileName);
                @params[7] = new SqlParameter("@PhysicalFileName", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileName) ? "" : objDocInfoDomainEntity.FileName);

                // Extension, comment and both file sizes are always sent as empty strings. This
                // method never sends the entity's own values for them.
                @params[8] = new SqlParameter("@FileExtension", "");
                @params[9] = new SqlParameter("@FileDataID", objDocInfoDomainEntity.FileDataID);
                @params[10] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);
                @params[11] = new SqlParameter("@DocumentDescription", objDocInfoDomainEntity.DocumentDescription == null ? "" : objDocInfoDomainEntity.DocumentDescription);

                @params[12] = new SqlParameter("@Comment", "");
                @params[13] = new SqlParameter("@FileSize", "");
                @params[14] = new SqlParameter("@FileSizeInKB", "");
                // @TaskID is created with only a SQL type and no value.
                @params[15] = new SqlParameter("@TaskID", SqlDbType.BigInt);

                @params[16] = new SqlParameter("@AssetImgIds", deleteAssetsImgIdStr);
                @params[17] = new SqlParameter("@RasterImgIds", deleteRasterImgIdStr);
                   
                @params[18] = new SqlParameter("@FilesChanged", objDocInfoDomainEntity.FilesChanged);
                // Both tables must be marked Structured so ADO.NET sends them as table-valued
                // parameters rather than trying to convert a DataTable to a scalar.
                @params[19] = new SqlParameter("@AccessRights", dtGroupIds);
                @params[19].SqlDbType = SqlDbType.Structured;

                @params[20] = new SqlParameter("@Metadata", dtMetaDataValues);
                @params[20].SqlDbType = SqlDbType.Structured;

                @params[21] = new SqlParameter("@ExpiryDate", objDocInfoDomainEntity.ExpiryDate);
                // The output parameter needs an explicit size. Without one, an NVarChar output has
                // no room for the returned version text.
                @params[22] = new SqlParameter("@UpdatedVersion", SqlDbType.NVarChar, 50);
                @params[22].Direction = ParameterDirection.Output;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spUpdateDocumentInfo, @params);
                // An output value is only available after ExecuteNonQuery has finished. A NULL
                // from the procedure becomes "" so VersionNo is never DBNull.
                objDocInfoDomainEntity.VersionNo = @params[22].Value == DBNull.Value ? "" : Convert.ToString(@params[22].Value);
            }
            finally
            {
                // CloseConnection runs whether the call succeeded or threw, so a failed update
                // does not keep the connection open.
                CloseConnection();
            }
            return objDocInfoDomainEntity;
        }
        #endregion Update

        #region SaveDocumentInfoInTask
        /// <summary>
        /// Save Document Information in Task
        /// </summary>
        public DocumentMetadataDomainEntity SaveDocumentInfoInTask(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // Like UpdateDocumentInfo, but the document is sent through spUpdateDocumentInfoInTask
            // together with workflow level, approvers for five levels and task fields. A fresh
            // flow GUID is created on every call.
            try
            {                
                // This metadata table has only four columns. Source type and label are not sent
                // for task saves.
                DataTable dtMetaDataValues = new DataTable();
                dtMetaDataValues.Columns.Add(new DataColumn("MetadataID"));
                dtMetaDataValues.Columns.Add(new DataColumn("MetadataValues"));
                dtMetaDataValues.Columns.Add(new DataColumn("MetadataValueID"));
                dtMetaDataValues.Columns.Add(new DataColumn("CatalogGroupID"));

                foreach (string strMetaDataValues in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    string[] metaData = strMetaDataValues.Split(new char[] { ':' });
                    // Entries whose first part is "file" (case-insensitive) are skipped, so file
                    // markers in the posted list never become metadata rows.
                    if (metaData[0].ToLower() != "file" )
                    {
                        DataRow drMetaDataValues = dtMetaDataValues.NewRow();
                        // Unlike UpdateDocumentInfo, a "select" value drops the whole entry. The
                        // row is created but never added, so cleared fields are not sent here.
                        if (metaData[2].ToLower() != "select")
                        {
                            drMetaDataValues["MetadataID"] = metaData[1];
                            drMetaDataValues["MetadataValues"] = metaData[2];
                            drMetaDataValues["MetadataValueID"] = metaData[3];
                            // CatalogGroupID needs at least six parts, as in the update path.
                            // Otherwise the cell stays DBNull.
                            if (metaData.Length > 5)
                            {
                                drMetaDataValues["CatalogGroupID"] = metaData[5];
                            }
                            dtMetaDataValues.Rows.Add(drMetaDataValues);
                        }
                    }
                }
                DataTable dtGroupIds = GetAccessRightsTable(objDocInfoDomainEntity);
                string deleteAssetsImgIdStr = "";
                string deleteRasterImgIdStr = "";
                // Delete IDs are split into asset and raster lists exactly as in
                // UpdateDocumentInfo. For example, "3:1" yields raster "3" and an empty asset
                // list.
                if (!string.IsNullOrWhiteSpace(objDocInfoDomainEntity.deleteImgIds))
                {
                    string[] deleteImgIdStr = objDocInfoDomainEntity.deleteImgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string assetImgId in deleteImgIdStr)
                    {
                        string[] imgs = assetImgId.Split(':');
                        if (imgs[1].ToLower() != "1")
                        {
                            deleteAssetsImgIdStr = deleteAssetsImgIdStr + "," + imgs[0];
                        }
                        else
                        {
                            deleteRasterImgIdStr = deleteRasterImgIdStr + "," + imgs[0];
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(deleteAssetsImgIdStr))
                    {
                        deleteAssetsImgIdStr = deleteAssetsImgIdStr.Substring(1);
                    }
                    if (!string.IsNullOrWhiteSpace(deleteRasterImgIdStr))
                    {
                        deleteRasterImgIdStr = deleteRasterImgIdStr.Substring(1);
                    }
                }
                // There are 28 slots, and the output version is read back from index 27, so the
                // two must move together if parameters change.
                @params = new SqlParameter[28];

                @params[0] = new SqlParameter("@ID", objDocInfoDomainEntity.ID);
                @params[1] = new SqlParameter("@BusinessUnitID", objDocInfoDomainEntity.BusinessUnitID);
                @params[2] = new SqlParameter("@CountryID", objDocInfoDomainEntity.CountryID);
                @params[3] = new SqlParameter("@DepartmentID", objDocInfoDomainEntity.DepartmentID);

                @params[4] = new SqlParameter("@DocumentTypeID", objDocInfoDomainEntity.DocumentTypeID);
                @params[5] = new SqlParameter("@FolderID", objDocInfoDomainEntity.FolderID);
                // The value for @WorkFlowLevelID comes from WorkFlowLabels.
                @params[6] = new SqlParameter("@WorkFlowLevelID", objDocInfoDomainEntity.WorkFlowLabels);
                // A null approver list for any level is sent as an empty string, so the procedure
                // always receives a value for all five levels.
                @params[7] = new SqlParameter("@ArrpoversLevel1", objDocInfoDomainEntity.Label1Approvers == null ? "" : objDocInfoDomainEntity.Label1Approvers);

                @params[8] = new SqlParameter("@ArrpoversLevel2", objDocInfoDomainEntity.Label2Approvers == null ? "" : objDocInfoDomainEntity.Label2Approvers);
                @params[9] = new SqlParameter("@Metadata", dtMetaDataValues);
                @params[9].SqlDbType = SqlDbType.Structured;
                @params[10] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);
                // The physical file name is passed as it is, with no blank-to-empty conversion as
                // in the update path.
                @params[11] = new SqlParameter("@PhysicalFileName", objDocInfoDomainEntity.FileName);

                @params[12] = new SqlParameter("@FriendlyFileName", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FriendlyFileName) ? "" : objDocInfoDomainEntity.FriendlyFileName);
                @params[13] = new SqlParameter("@FileDataID", objDocInfoDomainEntity.FileDataID);
                // A new GUID is generated on each call, so saving the same document twice sends
                // two different flow IDs.
                @params[14] = new SqlParameter("@UniqueFlowID", Guid.NewGuid());
                @params[15] = new SqlParameter("@AccessRights", dtGroupIds);
                @params[15].SqlDbType = SqlDbType.Structured;

                @params[16] = new SqlParameter("@ArrpoversLevel3", objDocInfoDomainEntity.Label3Approvers == null ? "" : objDocInfoDomainEntity.Label3Approvers);
                @params[17] = new SqlParameter("@ArrpoversLevel4", objDocInfoDomainEntity.Label4Approvers == null ? "" : objDocInfoDomainEntity.Label4Approvers);
                @params[18] = new SqlParameter("@ArrpoversLevel5", objDocInfoDomainEntity.Label5Approvers == null ? "" : objDocInfoDomainEntity.Label5Approvers);

                @params[19] = new SqlParameter("@DocumentDescription", objDocInfoDomainEntity.DocumentDescription == null ? "" : objDocInfoDomainEntity.DocumentDescription);
                // TaskDescription is passed without a null check, while TaskName and Comment turn
                // null into "".
                @params[20] = new SqlParameter("@TaskDescription", objDocInfoDomainEntity.TaskDescription);
                @params[21] = new SqlParameter("@TaskName", objDocInfoDomainEntity.TaskName == null ? "" : objDocInfoDomainEntity.TaskName);
                // An unset due date (DateTime.MinValue) is replaced with the current local time.
                // Otherwise the given date is sent unchanged.
                @params[22] = new SqlParameter("@TaskDueDate", objDocInfoDomainEntity.TaskDueDate == DateTime.MinValue ? DateTime.Now : objDocInfoDomainEntity.TaskDueDate);
                @params[23] = new SqlParameter("@Comment", objDocInfoDomainEntity.Comment == null ? "" : objDocInfoDomainEntity.Comment);
                @params[24] = new SqlParameter("@AssetImgIds", deleteAssetsImgIdStr);
                @params[25] = new SqlParameter("@RasterImgIds", deleteRasterImgIdStr);
                @params[26] = new SqlParameter("@ExpiryDate", objDocInfoDomainEntity.ExpiryDate);
                @params[27] = new SqlParameter("@UpdatedVersion", SqlDbType.NVarChar, 50);
                @params[27].Direction = ParameterDirection.Output;

                OpenConnection();
                ExecuteNonQuery(SqlConstants.spUpdateDocumentInfoInTask, @params);
                // The version comes back through the output parameter, and a NULL becomes "".
                objDocInfoDomainEntity.VersionNo = @params[27].Value == DBNull.Value ? "" : Convert.ToString(@params[27].Value);
            }
            finally
            {
                CloseConnection();
            }
            return objDocInfoDomainEntity;
        }
        #endregion SaveDocumentInfoInTask

        #region GetAssetDetails

        #region GetDocumentImages
        /// <summary>
        /// Get Document Images By FileData ID
        /// </summary>
        public DocumentMetadataDomainEntity GetDocumentImages(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // The delete lists are declared outside the try block and built before any database
            // work. A malformed entry therefore throws before a connection is opened.
            string deleteAssetsImgIdStr = "";
            string deleteRasterImgIdStr = "";
            try
            {
                // The same "id:flag" parsing as the save methods. For example, "4:1,8:2" gives
                // raster "4" and asset "8".
                if (!string.IsNullOrWhiteSpace(objDocInfoDomainEntity.deleteImgIds))
                {
                    string[] deleteImgIdStr = objDocInfoDomainEntity.deleteImgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string assetImgId in deleteImgIdStr)
                    {
                        string[] imgs = assetImgId.Split(':');
                        if (imgs[1].ToLower() != "1")
                        {
                            deleteAssetsImgIdStr = deleteAssetsImgIdStr + "," + imgs[0];
                        }
                        else {
                            deleteRasterImgIdStr = deleteRasterImgIdStr + "," + imgs[0];
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(deleteAssetsImgIdStr))
                    {
                        deleteAssetsImgIdStr = deleteAssetsImgIdStr.Substring(1);
                    }
                    if (!string.IsNullOrWhiteSpace(deleteRasterImgIdStr))
                    {
                        deleteRasterImgIdStr = deleteRasterImgIdStr.Substring(1);
                    }
                }

                // The procedure receives the asset ID (taken from FileDataID), both exclusion
                // lists and the version number.
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@AssetID", objDocInfoDomainEntity.FileDataID);
                @params[1] = new SqlParameter("@AssetImageIds", deleteAssetsImgIdStr);
                @params[2] = new SqlParameter("@RasterImageIds", deleteRasterImgIdStr);
                @params[3] = new SqlParameter("@VersionNo", objDocInfoDomainEntity.VersionNo);
                OpenConnection();
                // The reader is stored in the shared reader field.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetUploadedImagesByAssetID, @params);

                // The rows are appended to the entity's existing Files list rather than replacing
                // it. Calling this twice on one entity lists each image twice.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row holds an image ID, a file name read from the ImageName column,
                        // and its version.
                        FileInfoDomain objFileInfoDomain = new FileInfoDomain();
                        objFileInfoDomain.ImageID = GetIntegerValue(reader, "ImageID");
                        objFileInfoDomain.FileName = GetStringValue(reader, "ImageName");
                        objFileInfoDomain.VersionNo = GetStringValue(reader,"VersionNo");
                        objDocInfoDomainEntity.Files.Add(objFileInfoDomain);
                    }
                }                    
            }
            finally
            {
                CloseConnection();
            }
            return objDocInfoDomainEntity;
        }
        #endregion GetDocumentImages

        #region GetImagesByAssetID
        /// <summary>
        /// Get Images By AssetID
        /// </summary>
        public DocumentMetadataDomainEntity GetImagesByAssetID(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // Lists every image of an asset with one parameter and no exclusions. The results are
            // appended to Files in the same way as GetDocumentImages.
            try
            {
                @params = new SqlParameter[1];
                // FileDataID is the value sent as the asset ID, the same mapping GetDocumentImages
                // uses.
                @params[0] = new SqlParameter("@AssetID", objDocInfoDomainEntity.FileDataID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAssetImagesByAssetID, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        FileInfoDomain objFileInfoDomain = new FileInfoDomain();
                        objFileInfoDomain.ImageID = GetIntegerValue(reader, "ImageID");
                        objFileInfoDomain.FileName = GetStringValue(reader, "ImageName");
                        objFileInfoDomain.VersionNo = GetStringValue(reader,"VersionNo");
                        objDocInfoDomainEntity.Files.Add(objFileInfoDomain);
                    }
                }                    
            }
            finally
            {
                CloseConnection();
            }
            return objDocInfoDomainEntity;
        }
        #endregion GetImagesByAssetID
        #endregion GetAssetDetails

        #region GetMetadataDdetails

        #region GetDraftDetailsForEdit

        /// <summary>
        /// Loads one draft for the editing user from two result sets. The first is the draft's own
        /// fields and the second is the business units offered for it. The entity passed in is
        /// filled and returned.
        /// </summary>
        public NewDocumentDomainEntity GetDraftDetailsForEdit(NewDocumentDomainEntity objDocumentEntity)
        {
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DraftID", objDocumentEntity.ID);
                @params[1] = new SqlParameter("@UserID", objDocumentEntity.UserID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDraftDetailsForEdit, @params);


                // Only the first row of the first result set is read. If the draft is not found,
                // the entity keeps the values it came in with.
                if (reader.HasRows && reader.Read())
                {
                    // ID is overwritten with the DraftID column, and BusinessUnitID comes from the
                    // BUID column.
                    objDocumentEntity.ID = GetIntegerValue(reader, "DraftID");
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
                    // MaxAllowedLevel is taken from the ApprovalLevelID column.
                    objDocumentEntity.MaxAllowedLevel = GetIntegerValue(reader, "ApprovalLevelID");
                    objDocumentEntity.DocumentDescription = GetStringValue(reader, "DocumentDescription");
                    objDocumentEntity.Comment = GetStringValue(reader, "Comments");
                    objDocumentEntity.FileSize = GetStringValue(reader, "FileSize");
                    objDocumentEntity.FileSizeInKB = GetDecimalValue(reader, "FileSizeInKB");
                    objDocumentEntity.TaskDescription = GetStringValue(reader, "TaskDescription");
                    objDocumentEntity.AssetNo = GetStringValue(reader, "AssetNo");
                    objDocumentEntity.SearchKeywords = GetStringValue(reader, "SearchKeywords");
                    // The AutoPublishDate column is stored in AutoPublishdateType.
                    objDocumentEntity.AutoPublishdateType = GetDateTimeValue(reader, "AutoPublishDate");
                    objDocumentEntity.AssetName = GetStringValue(reader, "AssetName");
                    // The expiry date becomes a short date string in the current culture, or ""
                    // when NULL. It is text on this entity, while the save methods send ExpiryDate
                    // as a parameter value.
                    objDocumentEntity.ExpiryDate = reader["ExpiryDate"] == DBNull.Value ? "" : Convert.ToDateTime(reader["ExpiryDate"]).ToShortDateString();
                    objDocumentEntity.IsCheckedOut = GetIntegerValue(reader, "IsCheckedOut");
                    // The user name is checked against DBNull directly, so a draft that nobody has
                    // checked out gets "".
                    objDocumentEntity.CheckedOutUserName = reader["CheckedOutUserName"] == DBNull.Value ? "" : reader["CheckedOutUserName"].ToString();
                    // A draft that is not checked out has no CheckedOutBy, which becomes 0.
                    objDocumentEntity.CheckedOutBy = GetIntegerValue(reader, "CheckedOutBy");
                    // A NULL checkout date becomes DateTime.MinValue, which callers can test for
                    // "not checked out".
                    objDocumentEntity.CheckedOutDate = reader["CheckedOutDate"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["CheckedOutDate"]);
                    // Owner is read with Convert.ToInt32 and no DBNull check, so a row must always
                    // carry an owner or this line throws.
                    objDocumentEntity.OwnerID = Convert.ToInt32(reader["Owner"]);
                }
                // Moves to the second result set. This is done even when the first set was empty,
                // because the procedure's result sets come in a fixed order.
                reader.NextResult();
                if (reader.HasRows)
                {
                    // The business unit list is created only when rows exist. With no rows,
                    // lstBusinessUnit keeps whatever value it had before.
                    objDocumentEntity.lstBusinessUnit = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        // Each unit becomes a DictionaryEntry with the ID as an int key and the
                        // name as a string value.
                        objDocumentEntity.lstBusinessUnit.Add(
                            new DictionaryEntry()
                            {
                                Key = Convert.ToInt32(reader["BusinessUnitID"]),
                                Value = Convert.ToString(reader["BUName"])
                            });
                    }
                }
            }
            finally
            {
                // The reader is closed before the connection, and only if one was assigned.
                if (reader != null)
                {
                    reader.Close();
                }

                CloseConnection();
            }
            return objDocumentEntity;
        }

        #endregion GetDraftDetailsForEdit

        #region GetApproversForDraft

        /// <summary>
        /// Reads three result sets in a fixed order. They are all approvers allowed for the draft's
        /// unit, country, department, type and folder; the approvers already chosen, with their
        /// levels; and the draft's task name, due date and description.
        /// </summary>
        public NewDocumentDomainEntity GetApproversForDraft(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@DraftID", objNewDocumentDomainEntity.ID);
                @params[1] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitID);
                @params[2] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryID);
                @params[3] = new SqlParameter("@DepartmentID", objNewDocumentDomainEntity.DepartmentID);
                @params[4] = new SqlParameter("@documentTypeID", objNewDocumentDomainEntity.DocumentTypeID);
                @params[5] = new SqlParameter("@FolderID", objNewDocumentDomainEntity.FolderID);

                // Both lists are replaced before the query, so the caller always gets non-null
                // lists, even empty ones, and never keeps stale approvers.
                objNewDocumentDomainEntity.AllApprovers = new List<NewApproverDomainEntity>();
                objNewDocumentDomainEntity.SelectedApprovers = new List<NewApproverDomainEntity>();
                OpenConnection();
                // The shared reader is replaced by this call.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDraftApproversList, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.AllApprovers.Add(new NewApproverDomainEntity()
                        {
                            ApproverID = Convert.ToInt32(reader["ApproverID"]),
                            Name = Convert.ToString(reader["Name"]),
                        });
                    }
                }

                // The second set holds the approvers already selected. LevelID records which
                // approval level each one belongs to.
                reader.NextResult();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.SelectedApprovers.Add(new NewApproverDomainEntity()
                        {
                            ApproverID = Convert.ToInt32(reader["ApproverID"]),
                            Name = Convert.ToString(reader["Name"]),
                            LevelID = Convert.ToInt32(reader["LevelID"])
                        });
                    }
                }

                // The third set holds task details. If it has several rows, the loop overwrites
                // the fields each time, so the last row wins.
                reader.NextResult();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // A NULL column arrives as DBNull rather than null, and Convert.ToString
                        // turns DBNull into "".
                        objNewDocumentDomainEntity.TaskName = Convert.ToString(reader["TaskName"] == null ? "" : reader["TaskName"]);
                        // The due date is stored as a string in the current culture's default
                        // format, not as a DateTime.
                        objNewDocumentDomainEntity.TaskDueDate = Convert.ToString(reader["DueDate"] == null ? "" : reader["DueDate"]);
                        objNewDocumentDomainEntity.TaskDescription = GetStringValue(reader, "TaskDescription");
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
            return objNewDocumentDomainEntity;
        }
        #endregion GetApproversForDraft

        #region GetDraftMetaDataDetails

        /// <summary>
        /// This method is used to get All MetaData details for particular document with selected values and mandatory fields.
        /// </summary>
        public DocumentMetadataDomainEntity GetDraftMetaDataDetails(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity)
        {
            // Lists every metadata field for the business unit and document type, together with
            // the value this draft has saved. Each row also carries required flag, source type,
            // catalog group, order and a has_next marker.
            try
            {
                // The list is replaced up front, so the result holds only this call's rows and is
                // empty rather than null when the procedure returns nothing.
                objDocumentMetadataDomainEntity.DocumentMetaData = new List<MetadataDetailsDomainEntity>();

                // The connection is opened before the parameters are built. The order does not
                // matter, as long as it happens before ExecuteReader.
                OpenConnection();
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@BusinessUnitID", objDocumentMetadataDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@DocumentTypeID", objDocumentMetadataDomainEntity.DocumentTypeID);
                @params[2] = new SqlParameter("@DraftID", objDocumentMetadataDomainEntity.ID);
                
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDraftMetaDataDetails, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        MetadataDetailsDomainEntity objMetadataDetailsDomainEntity = new MetadataDetailsDomainEntity();
                        // MetadataID, name, type and IsRequired are converted with Convert, so a
                        // NULL in any of these columns would throw. The other columns go through
                        // the reader helper methods.
                        objMetadataDetailsDomainEntity.MetadataID = Convert.ToInt32(reader["MetadataID"]);
                        objMetadataDetailsDomainEntity.MetaDataName = Convert.ToString(reader["MetadataName"]);
                        objMetadataDetailsDomainEntity.Metadatatype = Convert.ToString(reader["MetadataType"]);
                        // IsRequired is kept as an int in IsMandatory, not converted to a bool.
                        objMetadataDetailsDomainEntity.IsMandatory = Convert.ToInt32(reader["IsRequired"]);
                        // The draft's saved value goes into CtrlValue, which feeds the field's
                        // editing control.
                        objMetadataDetailsDomainEntity.CtrlValue = GetStringValue(reader, "MetadataValue");
                        objMetadataDetailsDomainEntity.MetadataSourceType = GetIntegerValue(reader, "MetadataSourceType");
                        objMetadataDetailsDomainEntity.IsCatalog = GetIntegerValue(reader, "IsCatalog");
                        objMetadataDetailsDomainEntity.GroupID = GetIntegerValue(reader, "GroupID");
                        objMetadataDetailsDomainEntity.Sequence = GetIntegerValue(reader, "Sequence");
                        // The has_next column is stored in HasNext as an integer.
                        objMetadataDetailsDomainEntity.HasNext = GetIntegerValue(reader, "has_next");
                        objDocumentMetadataDomainEntity.DocumentMetaData.Add(objMetadataDetailsDomainEntity);
                    }
                }
            }
            finally
            {
                // The reader is closed before the connection, matching the other draft readers.
                if (reader != null)
                {
                    reader.Close();
                }

                CloseConnection();
            }
            return objDocumentMetadataDomainEntity;
        }
        #endregion GetDraftMetaDataDetails

        #endregion GetMetadataDdetails
    }
}
