/*
 * Reads and writes cart, draft access-right and campaign data through stored procedures. It maps
 * result rows onto domain entities and packs request data into table-valued parameters. Each
 * method that touches the database opens a connection, runs a procedure named in SqlConstants and
 * closes the connection in a finally block, so the connection is released even when reading
 * throws. The @params and reader members are not locals, so each call replaces whatever an earlier
 * call left in them. GetAccessRightsTable turns comma-separated access-right strings into a table;
 * UpdateDraftAccessRights sends that table, and the campaign save methods send the same kind of
 * table alongside a metadata table built from colon-separated strings.
 */
#region "NameSpaces"

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.DomainEntities;
using Entities.ViewModelEntities.FrontEndUser.Task;
using FCL;

#endregion

namespace DAL.SQL.FrontEndUser.Document
{
    /// <summary>
    /// Handles SQL operations regarding documents, cart items and campaigns.
    /// </summary>
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        /// <summary>
        /// Gets the Cart list.
        /// </summary>
        /// <param name="objAsset">The object of AssetDomainEntity.</param>
        /// <returns>The object of List in AssetDomainEntity.</returns>
        public AssetDomainEntity GetCartList(AssetDomainEntity objAsset)
        {
            // There is no catch here, so a failed query or a bad column conversion propagates to
            // the caller after the finally block closes the connection.
            try
            {
                // The list is replaced before the query runs, so the caller always gets a fresh
                // list, which stays empty when the procedure returns no rows.
                objAsset.lstAsset = new List<AssetDomainEntity>();

                // The paging and sorting values are passed through unchanged; any paging and
                // ordering happens inside the procedure.
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@PageIndex", objAsset.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objAsset.PageSize);
                @params[2] = new SqlParameter("@SortBy", objAsset.SortBy);
                // A null SortOrder is sent as DBNull.Value so the procedure receives SQL NULL for
                // that argument.
                @params[3] = new SqlParameter("@SortOrder", objAsset.SortOrder == null ? (object)DBNull.Value : objAsset.SortOrder);
                @params[4] = new SqlParameter("@UserID", objAsset.UserID);

                OpenConnection();
                // The reader is stored in the shared reader member, and the loop below reads from
                // it until the rows run out.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllCartItem, @params);

                // Check the availability of the reader object
                if (reader.HasRows)
                {
                    // Each row becomes one cart entry; the columns must be present in the result
                    // set, or the indexer throws.
                    while (reader.Read())
                    {
                        // Every row carries the same TotalRecords value, so the outer entity ends
                        // up with the last row's value. With no rows, TotalCount keeps whatever
                        // the caller had set.
                        objAsset.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                        // The Convert calls require non-null columns; only the fields read through
                        // GetIntegerValue and GetStringValue, and FileSize, go through paths other
                        // than a direct Convert.ToInt32 or Convert.ToDateTime.
                        objAsset.lstAsset.Add(new AssetDomainEntity()
                        {
                            TotalCount = Convert.ToInt32(reader["TotalRecords"]),
                            CartID = Convert.ToInt32(reader["CartID"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            UserID = Convert.ToInt32(reader["UserID"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageSize = Convert.ToString(reader["FileSize"]),
                            Status = Convert.ToInt32(reader["Status"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(reader["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(reader["UpdatedBy"]),
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            BUID = GetIntegerValue(reader, "BUID"),
                            CountryID = GetIntegerValue(reader, "CountryID"),
                            DepartmentID = GetIntegerValue(reader, "DepartmentID"),
                            DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID"),
                            ImageHeight = GetIntegerValue(reader, "height"),
                            ImageWidth = GetIntegerValue(reader, "width"),
                            IsRasterImage = Convert.ToBoolean(reader["IsRasterImage"]),
                            VersionNo = GetStringValue(reader, "VersionNo")
                        });
                    }
                }
            }
            finally
            {
                // Close the connection
                CloseConnection();
            }

            // The same object that was passed in is returned, now holding the page of cart items
            // and the total count.
            return objAsset;
        }

        /// <summary>
        /// Gets the online image sizes.
        /// </summary>
        /// <param name="BUID">The BUID.</param>
        /// <param name="CountryID">The Country ID.</param>
        /// <returns>The image sizes (comma separated).</returns>
        public string GetOnlineImageSizes(int BUID, int CountryID)
        {
            // Starts as an empty string, so the method returns "" when the procedure yields no
            // row.
            string sizes = "";
            try
            {
                OpenConnection();

                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@BUID", BUID);
                @params[1] = new SqlParameter("@CountryID", CountryID);

                // The BUID and CountryID pair selects the stored setting, and only the first row
                // of the result is used.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetOnlineImageSizes, @params);

                // Check the availability of the reader object
                if (reader.HasRows && reader.Read())
                {
                    // Only the first row is read; any further rows are ignored.
                    sizes = GetStringValue(reader, "OnlineImageSizes");
                }
            }
            finally
            {
                // Close the SQL reader object
                if (reader != null)
                {
                    // Closing the reader before the connection releases the result set tied to
                    // that connection.
                    reader.Close();
                }

                CloseConnection();
            }

            // The value is returned as the procedure stored it; it is not split or checked here.
            return sizes;
        }

        /// <summary>
        /// Gets the cart images by ids.
        /// </summary>
        /// <param name="ids">The ids of cart items (comma separated).</param>
        /// <param name="downLoadType">Type of the down load.</param>
        /// <param name="UserID">The User ID.</param>
        /// <returns>The object of List in AssetDomainEntity.</returns>
        public List<AssetDomainEntity> GetCartImagesByIds(string ids, int downLoadType, int UserID)
        {
            try
            {
                // The list is local, so an empty result set returns an empty list rather than
                // null.
                List<AssetDomainEntity> lstAsset = new List<AssetDomainEntity>();

                @params = new SqlParameter[3];
                // All cart ids travel in one string parameter, so splitting the list is left to
                // the procedure.
                @params[0] = new SqlParameter("@CartIds", ids);
                @params[1] = new SqlParameter("@downLoadType", downLoadType);
                @params[2] = new SqlParameter("@UserID", UserID);

                OpenConnection();
                // downLoadType and UserID go to the procedure alongside the ids and can change
                // which rows come back.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCartImageByIDs, @params);

                // Check the availability of the reader object
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // This maps a smaller column set than GetCartList: there are no size,
                        // dimension, raster or audit fields, so those properties keep their
                        // defaults on the returned entities.
                        lstAsset.Add(new AssetDomainEntity()
                        {
                            CartID = Convert.ToInt32(reader["CartID"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            UserID = Convert.ToInt32(reader["UserID"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            Status = Convert.ToInt32(reader["Status"]),
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            BUID = GetIntegerValue(reader, "BUID"),
                            CountryID = GetIntegerValue(reader, "CountryID"),
                            DepartmentID = GetIntegerValue(reader, "DepartmentID"),
                            DocumentTypeID = GetIntegerValue(reader, "DocumentTypeID"),
                            VersionNo = GetStringValue(reader, "VersionNo")
                        });
                    }
                }

                // Returning from inside the try still runs the finally block, so the reader and
                // the connection are closed before the caller receives the list.
                return lstAsset;
            }
            finally
            {
                // Close the SQL reader object
                if (reader != null)
                {
                    reader.Close();
                }

                CloseConnection();
            }
        }      

        /// <summary>
        /// Update Access Rights for Draft
        /// </summary>        
        /// <param name="objTask">The object of TaskAccessRight.</param>
        /// <returns>The Result</returns>
        public int UpdateDraftAccessRights(TaskAccessRight objTask)
        {
            int result = 0;
            // The table is built before the try, so a malformed access-right string throws before
            // any connection is opened.
            DataTable oTable = GetAccessRightsTable(objTask);

            @params = new SqlParameter[3];
            @params[0] = new SqlParameter("@DraftID", objTask.DraftID);
            @params[1] = new SqlParameter("@UserID", objTask.UserID);
            @params[2] = new SqlParameter("@AccessRights", oTable);
            // Marking the parameter Structured sends the DataTable as a table-valued parameter.
            // Its columns line up by position with the database table type, so the column order in
            // GetAccessRightsTable matters.
            @params[2].SqlDbType = SqlDbType.Structured;

            try
            {
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.UpdateDraftAccessRight, @params);

                // Only the first row of the reply is read, and it supplies the outcome code.
                if (reader != null && reader.Read())
                {
                    // A missing row or a NULL result both leave the return value at 0.
                    result = reader["result"] == DBNull.Value ? 0 : Convert.ToInt32(reader["result"]);
                }
            }
            finally
            {
                // Close the SQL reader object
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                CloseConnection();
            }

            return result;
        }

       
        /// <summary>
        /// Gets Access Rights Table
        /// </summary>
        /// <param name="objTask">The object of TaskAccessRight.</param>
        /// <returns>The Access Rights Table.</returns>
        public DataTable GetAccessRightsTable(TaskAccessRight objTask)
        {
            // The columns are created without a data type, so they hold strings. SQL Server
            // converts them to the table type's column types when the table is sent.
            DataTable objTable = new DataTable();
            objTable.Columns.Add(new DataColumn("UserGroupID"));
            objTable.Columns.Add(new DataColumn("IsRead"));
            objTable.Columns.Add(new DataColumn("IsWrite"));
            objTable.Columns.Add(new DataColumn("IsDownload"));
            objTable.Columns.Add(new DataColumn("IsComment"));

            // A null AccessRights list yields an empty table, which is still sent as a valid
            // table-valued parameter with no rows.
            if (objTask.AccessRights != null)
            {
                foreach (string strRow in objTask.AccessRights)
                {
                    // Null entries are skipped rather than producing blank rows.
                    if (strRow != null)
                    {
                        // Each entry must hold at least five comma-separated parts, or the
                        // indexing below throws IndexOutOfRangeException; any parts beyond the
                        // fifth are ignored.
                        string[] arrayRow = strRow.Split(',');
                        DataRow row = objTable.NewRow();
                        // A group id of "0" marks an entry with no group, and it is dropped. For
                        // example, "12,1,0,1,0" becomes a row for group 12 with read and download
                        // set, while "0,1,1,1,1" adds nothing.
                        if (arrayRow[0].ToLower() != "0")
                        {
                            // The values are copied as text with no trimming, so "12, 1" stores "
                            // 1" for IsRead.
                            row["UserGroupID"] = arrayRow[0]; // User Group Id
                            row["IsRead"] = arrayRow[1]; // Is Read
                            row["IsWrite"] = arrayRow[2]; // Is Write
                            row["IsDownload"] = arrayRow[3]; // Is Download
                            row["IsComment"] = arrayRow[4]; // Is Comment
                            objTable.Rows.Add(row);
                        }
                    }
                }
            }

            // The table goes back to the caller unsent; UpdateDraftAccessRights attaches it to the
            // procedure call.
            return objTable;
        }
         /// <summary>
        /// Gets the Campaign's basic details like BUs, Countries etc.
        /// </summary>
        /// <param name="objNewDocumentDomainEntity">The object of NewDocumentDomainEntity.</param>
        /// <returns>The object of NewDocumentDomainEntity.</returns>
        public NewDocumentDomainEntity GetCampaignBasicDetails(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // The four selection ids narrow the lookup lists the procedure returns for the
                // chosen business unit, country, department and document type.
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryID);
                @params[2] = new SqlParameter("@DepartmentID", objNewDocumentDomainEntity.DepartmentID);
                @params[3] = new SqlParameter("@DocumentTypeID", objNewDocumentDomainEntity.DocumentTypeID);
                // This parameter is given a SQL type but no value.
                @params[4] = new SqlParameter("@FolderID", SqlDbType.BigInt);
                @params[5] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);
                OpenConnection();
                // The procedure returns six result sets in a fixed order: business units,
                // countries, departments, document types, folder path and user groups. The reads
                // below must follow that same order.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCampaignBasicDetails, @params);

                if (reader.HasRows)
                {
                    // Each list is created only when its result set has rows, so an empty set
                    // leaves the property as the caller supplied it, possibly null.
                    objNewDocumentDomainEntity.lstBusinessUnit = new List<DictionaryEntry>();
                    while (reader.Read())
                    {                        
                        objNewDocumentDomainEntity.lstBusinessUnit.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["BusinessUnitID"]), Value = Convert.ToString(reader["BUName"]) });
                    }
                }

                // The return value of NextResult is not checked; each step assumes the procedure
                // produced that set.
                reader.NextResult();
                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstCountry = new List<DictionaryEntry>();
                    while (reader.Read())
                    { 
                        objNewDocumentDomainEntity.lstCountry.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["CountryID"]), Value = Convert.ToString(reader["CountryName"]) });
                    }
                }

                reader.NextResult();
                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstDepartment = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstDepartment.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DepartmentID"]), Value = Convert.ToString(reader["DepartmentName"]) });
                    }
                }

                reader.NextResult();
                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();
                    while (reader.Read())
                    { 
                        objNewDocumentDomainEntity.lstDocumentType.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DocumentTypeID"]), Value = Convert.ToString(reader["DocumentTypeName"]) });
                    }
                }

                // The folder path set is not turned into a list. If it has several rows, FilePath
                // keeps the last row's value.
                reader.NextResult();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.FilePath = Convert.ToString(reader["FolderNamePath"]);
                    }
                }

                reader.NextResult();
                if (reader.HasRows)
                {
                    // The user groups are returned as id and name pairs only; the actual rights
                    // for a campaign come from GetCampaignBasicDetailsForEdit.
                    objNewDocumentDomainEntity.lstAccessRight = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstAccessRight.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["UserGroupID"]), Value = Convert.ToString(reader["Name"]) });
                    }
                }

            }
            finally
            {
                // The reader is closed before the connection so the connection is not released
                // while a result set is still open.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }

            return objNewDocumentDomainEntity;
        }

        /// <summary>
        /// Gets the campaign's basic details for editing.
        /// </summary>
        /// <param name="objNewDocumentDomainEntity">The object of NewDocumentDomainEntity.</param>
        /// <returns>The object of NewDocumentDomainEntity.</returns>
        public NewDocumentDomainEntity GetCampaignBasicDetailsForEdit(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                @params = new SqlParameter[1];
                // Only the campaign id is sent, and the procedure derives everything else from it.
                @params[0] = new SqlParameter("@CampaignID", objNewDocumentDomainEntity.ID);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCampaignBasicDetailsForEdit, @params);

                // The first result set holds at most one campaign row. If the id matches nothing,
                // the entity's fields stay unchanged.
                if (reader.HasRows && reader.Read())
                {
                    objNewDocumentDomainEntity.BusinessUnitID = Convert.ToInt32(reader["BUID"]);
                    objNewDocumentDomainEntity.DepartmentID = Convert.ToInt32(reader["DepartmentID"]);
                    objNewDocumentDomainEntity.DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]);
                    objNewDocumentDomainEntity.CountryID = Convert.ToInt32(reader["CountryID"]);
                    objNewDocumentDomainEntity.FriendlyFileName = Convert.ToString(reader["CampaignName"]);
                    objNewDocumentDomainEntity.DocumentDescription = Convert.ToString(reader["CampaignDescription"]);
                    objNewDocumentDomainEntity.FileNameHero = Convert.ToString(reader["HeroImage"]);
                    objNewDocumentDomainEntity.FileNameCallout = Convert.ToString(reader["CalloutImage"]);
                    objNewDocumentDomainEntity.DueDate = Convert.ToDateTime(reader["ExpirationOn"]);
                    // A NULL publish date becomes "". Otherwise the date is turned into short-date
                    // text in the current culture, so 2024-03-05 shows as "3/5/2024" under en-US.
                    objNewDocumentDomainEntity.AutoPublishdate = reader["AutoPublishdate"] == DBNull.Value ? "" : Convert.ToDateTime(reader["AutoPublishdate"]).ToShortDateString();
                }

                reader.NextResult();
                // Unlike the lists below, the business-unit list is always replaced, so it is
                // empty rather than left as it was when the set has no rows.
                objNewDocumentDomainEntity.lstBusinessUnit = new List<DictionaryEntry>();
                if (reader.HasRows)
                {                    
                    while (reader.Read())
                    { 
                        objNewDocumentDomainEntity.lstBusinessUnit.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["BusinessUnitID"]), Value = Convert.ToString(reader["BUName"]) });
                    }
                }

                reader.NextResult();
                // This set lists the groups that can be chosen, while the next set holds the
                // rights already stored for this campaign.
                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstAccessRight = new List<DictionaryEntry>();
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstAccessRight.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["UserGroupID"]), Value = Convert.ToString(reader["Name"]) });
                    }
                }

                reader.NextResult();
                if (reader.HasRows)
                {
                    // The flags are read as integers, so the stored rights keep the same numeric
                    // form the comma strings in GetAccessRightsTable carry.
                    objNewDocumentDomainEntity.AccessRight = new List<AccessRight>();
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.AccessRight.Add(new AccessRight()
                        { 
                            UserGroupID = Convert.ToString(reader["UserGroupID"]),
                            UserGroupName = Convert.ToString(reader["Name"]),
                            IsRead = Convert.ToInt32(reader["IsRead"]),
                            IsWrite = Convert.ToInt32(reader["IsWrite"]),
                            IsDownload = Convert.ToInt32(reader["IsDownload"]),
                            IsComment = Convert.ToInt32(reader["IsComment"])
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

            return objNewDocumentDomainEntity;
        }

        /// <summary>
        /// Loads the meta data.
        /// </summary>
        /// <param name="objDocumentMetadataDomainEntity">The object of DocumentMetadataDomainEntity.</param>
        /// <returns>The object of DocumentMetadataDomainEntity.</returns>
        public DocumentMetadataDomainEntity LoadCampaignMetaData(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity)
        {
            try
            {
                // The list is reset before the query, so a campaign without metadata comes back
                // with an empty list rather than stale entries.
                objDocumentMetadataDomainEntity.DocumentMetaData = new List<MetadataDetailsDomainEntity>();
                OpenConnection();
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@BusinessUnitID", objDocumentMetadataDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@DepartmentID", objDocumentMetadataDomainEntity.DepartmentID);
                @params[2] = new SqlParameter("@CampaignID", objDocumentMetadataDomainEntity.ID);
                                
                // Business unit and department choose which metadata fields apply, and CampaignID
                // supplies the values already saved for them.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spLoadCampaignMetaData, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // IsRequired is read as an integer flag, and MetadataValue is read as text
                        // whatever the field's data type.
                        objDocumentMetadataDomainEntity.DocumentMetaData.Add(new MetadataDetailsDomainEntity()
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetaDataName = Convert.ToString(reader["MetadataName"]),
                            Metadatatype = Convert.ToString(reader["Metadata_DataType"]),
                            IsMandatory = Convert.ToInt32(reader["IsRequired"]),
                            CtrlValue = Convert.ToString(reader["MetadataValue"])
                        });
                    }
                }
            }
            finally
            {
                // Close the SQL reader object
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }

            return objDocumentMetadataDomainEntity;
        }

         /// <summary>
        /// Saves the campaign's Info.
        /// </summary>
        /// <param name="objDocInfoDomainEntity">The object of DocumentMetadataDomainEntity.</param>        
        /// <returns>The object of DocumentMetadataDomainEntity.</returns>
        public DocumentMetadataDomainEntity SaveCampaignInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            try
            {
                #region "Save Document detail and its metadata's values"

                // A blank FileDataID gets a new GUID string, so the returned entity always carries
                // one.
                if (String.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileDataID))
                {
                    objDocInfoDomainEntity.FileDataID = Guid.NewGuid().ToString();
                }


                #region Metadata

                // Metadata
                var oTablefilterValue = new DataTable();
                // As in GetAccessRightsTable, these untyped columns hold strings and are matched
                // by position to the procedure's metadata table type.
                oTablefilterValue.Columns.Add(new DataColumn("MetadataID"));
                oTablefilterValue.Columns.Add(new DataColumn("MetadataValues"));
                oTablefilterValue.Columns.Add(new DataColumn("MetadataValueID"));


                // MetadaInfoOnPagePost must not be null, because foreach over a null sequence
                // throws NullReferenceException.
                foreach (var strRow in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    // Each entry needs at least four colon-separated parts, and the first part is
                    // ignored. For example, "x:7:Blue:31" gives MetadataID "7", value "Blue" and
                    // value id "31"; a value that itself contains ':' would shift the later parts.
                    string[] arrayRow = strRow.Split(':');
                    DataRow row = oTablefilterValue.NewRow();
                    // A value of "Select" in any letter case marks a dropdown left at its prompt,
                    // and the entry is skipped.
                    if (arrayRow[2].ToLower() != "select")
                    {
                        row["MetadataID"] = arrayRow[1]; //Metadata ID
                        row["MetadataValues"] = arrayRow[2];//Metadata Value
                        row["MetadataValueID"] = arrayRow[3];//Metadata Value ID
                        oTablefilterValue.Rows.Add(row);
                    }
                }
                #endregion

                // This is the DocumentMetadataDomainEntity overload of GetAccessRightsTable; its
                // AccessRights list follows the same comma format as a TaskAccessRight's.
                DataTable oTable = GetAccessRightsTable(objDocInfoDomainEntity);

                // The array holds 17 parameters. Index 15 is the output parameter read back after
                // execution, so its position must not change without also changing the read below.
                @params = new SqlParameter[17];
                @params[0] = new SqlParameter("@ActionType", objDocInfoDomainEntity.ActionType);
                @params[1] = new SqlParameter("@BusinessUnitID", objDocInfoDomainEntity.BusinessUnitID);
                @params[2] = new SqlParameter("@CountryID", objDocInfoDomainEntity.CountryID);
                @params[3] = new SqlParameter("@DepartmentID", objDocInfoDomainEntity.DepartmentID);
                @params[4] = new SqlParameter("@DocumentTypeID", objDocInfoDomainEntity.DocumentTypeID);
                // Blank names and descriptions are sent as empty strings rather than null, so the
                // procedure always receives a value.
                @params[5] = new SqlParameter("@CampaignName", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FriendlyFileName) ? "" : objDocInfoDomainEntity.FriendlyFileName);
                @params[6] = new SqlParameter("@Metadata", oTablefilterValue);
                @params[6].SqlDbType = SqlDbType.Structured;
                @params[7] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);
                @params[8] = new SqlParameter("@CampaignDescription", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.DocumentDescription) ? "" : objDocInfoDomainEntity.DocumentDescription);
                @params[9] = new SqlParameter("@ID", objDocInfoDomainEntity.ID);
                @params[10] = new SqlParameter("@AccessRights", oTable);
                @params[10].SqlDbType = SqlDbType.Structured;
                // Blank hero and callout image names fall back to the fixed default file names
                // shown here.
                @params[11] = new SqlParameter("@HeroImage", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.HeroImage) ? "HeroImage.jpg" : objDocInfoDomainEntity.HeroImage);
                @params[12] = new SqlParameter("@CalloutImage", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.CallOutImage) ? "CalloutImage.jpg" : objDocInfoDomainEntity.CallOutImage);
                @params[13] = new SqlParameter("@AssetList", objDocInfoDomainEntity.AssetList);
                @params[14] = new SqlParameter("@ExpirationOn", objDocInfoDomainEntity.TaskDueDateDisplay);
                // Declared as BigInt and marked Output so the procedure can hand back the saved
                // campaign's id.
                @params[15] = new SqlParameter("@Result", SqlDbType.BigInt);
                @params[15].Direction = ParameterDirection.Output;
                @params[16] = new SqlParameter("@AutoPublishdate", objDocInfoDomainEntity.AutoPublishDate);

                OpenConnection();
                ExecuteNonQuery(SqlConstants.spSaveCampaignInfo, @params);
                // The output value is narrowed to int, so an id above Int32.MaxValue throws
                // OverflowException here; on success the entity's ID holds the saved campaign's
                // id.
                objDocInfoDomainEntity.ID = Convert.ToInt32(@params[15].Value);

                #endregion
            }

            catch (Exception ex)
            {
                // The bare throw rethrows the caller's exception with its original stack trace,
                // and the finally block still closes the connection.
                throw;
            }
            finally
            {
                // Close the connection
                CloseConnection();
            }

            return objDocInfoDomainEntity;
        }

       

        /// <summary>
        /// Saves the campaign Info on Edit.
        /// </summary>
        /// <param name="objDocInfoDomainEntity">The object of DocumentMetadataDomainEntity.</param>
        /// <returns>The object of DocumentMetadataDomainEntity.</returns>
        public DocumentMetadataDomainEntity SaveCampaignInfoOnEdit(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            try
            {
                #region "Edit Document detail and its metadata's values"

                // As in SaveCampaignInfo, a blank FileDataID is filled with a new GUID on the
                // returned entity.
                if (String.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileDataID))
                {
                    objDocInfoDomainEntity.FileDataID = Guid.NewGuid().ToString();
                }


                #region Metadata

                // Metadata
                var oTablefilterValue = new DataTable();
                oTablefilterValue.Columns.Add(new DataColumn("MetadataID"));
                oTablefilterValue.Columns.Add(new DataColumn("MetadataValues"));
                oTablefilterValue.Columns.Add(new DataColumn("MetadataValueID"));


                // The metadata and access-right tables are built exactly as in SaveCampaignInfo,
                // with the same colon and comma formats and the same "Select" and "0" skips.
                foreach (var strRow in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    string[] arrayRow = strRow.Split(':');
                    DataRow row = oTablefilterValue.NewRow();
                    if (arrayRow[2].ToLower() != "select")
                    {
                        row["MetadataID"] = arrayRow[1]; //Metadata ID
                        row["MetadataValues"] = arrayRow[2];//Metadata Value
                        row["MetadataValueID"] = arrayRow[3];//Metadata Value ID
                        oTablefilterValue.Rows.Add(row);
                    }
                }
                #endregion

                // This is the same DocumentMetadataDomainEntity overload that SaveCampaignInfo
                // uses.
                DataTable oTable = GetAccessRightsTable(objDocInfoDomainEntity);

                // There are 16 parameters and none is an output, so the edited campaign's ID is
                // sent in @ID and is not read back.
                @params = new SqlParameter[16];
                @params[0] = new SqlParameter("@ActionType", objDocInfoDomainEntity.ActionType);
                @params[1] = new SqlParameter("@BusinessUnitID", objDocInfoDomainEntity.BusinessUnitID);
                @params[2] = new SqlParameter("@CountryID", objDocInfoDomainEntity.CountryID);
                @params[3] = new SqlParameter("@DepartmentID", objDocInfoDomainEntity.DepartmentID);
                @params[4] = new SqlParameter("@DocumentTypeID", objDocInfoDomainEntity.DocumentTypeID);
                @params[5] = new SqlParameter("@CampaignName", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FriendlyFileName) ? "" : objDocInfoDomainEntity.FriendlyFileName);
                @params[6] = new SqlParameter("@Metadata", oTablefilterValue);
                @params[6].SqlDbType = SqlDbType.Structured;
                @params[7] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);
                @params[8] = new SqlParameter("@CampaignDescription", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.DocumentDescription) ? "" : objDocInfoDomainEntity.DocumentDescription);
                @params[9] = new SqlParameter("@ID", objDocInfoDomainEntity.ID);
                @params[10] = new SqlParameter("@AccessRights", oTable);
                @params[10].SqlDbType = SqlDbType.Structured;
                @params[11] = new SqlParameter("@HeroImage", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.HeroImage) ? "HeroImage.jpg" : objDocInfoDomainEntity.HeroImage);
                @params[12] = new SqlParameter("@CalloutImage", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.CallOutImage) ? "CalloutImage.jpg" : objDocInfoDomainEntity.CallOutImage);
                @params[13] = new SqlParameter("@AssetList", objDocInfoDomainEntity.AssetList);
                @params[14] = new SqlParameter("@ExpirationOn", objDocInfoDomainEntity.TaskDueDateDisplay);
                // AutoPublishdate takes the last slot here because the @Result output used in
                // SaveCampaignInfo is absent.
                @params[15] = new SqlParameter("@AutoPublishdate", objDocInfoDomainEntity.AutoPublishDate);

                OpenConnection();
                // No result or output is read, so a failure shows only as an exception from the
                // call.
                ExecuteNonQuery(SqlConstants.spSaveCampaignInfoOnEdit, @params);

                #endregion
            }

            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // Close the connection
                CloseConnection();
            }

            // Apart from a possibly generated FileDataID, the entity is returned as it came in.
            return objDocInfoDomainEntity;
        }
    }
}
