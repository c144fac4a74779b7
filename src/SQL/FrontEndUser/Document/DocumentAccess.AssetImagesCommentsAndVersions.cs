/*
 * Reads and writes asset search results, uploaded images, metadata definitions, approvers,
 * comments and version history by calling stored procedures. Each result row is mapped onto the
 * entity the caller passed in, or onto a new one. Every method follows the same order: fill the
 * shared @params array, call OpenConnection, run a procedure through the SqlHelper ExecuteReader,
 * ExecuteNonQuery or ExecuteDataSet helpers, copy the results, then call CloseConnection in a
 * finally block. The @params array and the reader field are shared members that each method
 * overwrites, so they only ever hold the values of the current call. Search metadata and image
 * file lists reach the database as structured table-valued parameters built from DataTables, whose
 * column names and order set the row shape sent to the procedures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.FrontEndUser.Document;
using Entities;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin;
using Entities.ViewModelEntities.FrontEndUser.Document;
using FCL;
using FCL.Enums;
using System.Collections;

namespace DAL.SQL.FrontEndUser.Document
{
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        #region =============== Public Methods ===============

        /// <summary>
        /// Method to get all the meta information of an asset
        /// </summary>
        /// <param name="objDocInfoDomainEntity"></param>
        /// <returns></returns>
        public AssetDomainEntity AssetSearchInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // The returned wrapper holds the page of assets in lstAsset and a TotalRecords copied
            // from the rows. With no rows, the list comes back empty and TotalRecords keeps its
            // default.
            var lstDocInfo = new AssetDomainEntity();
            lstDocInfo.lstAsset = new List<AssetDomainEntity>();
            try
            {
                // This table becomes the structured @Metadata parameter for spSearchAllAssets. Its
                // three columns, in this order, are the row shape sent.
                var dt = new DataTable();
                dt.Columns.Add(new DataColumn("MetadataID"));
                dt.Columns.Add(new DataColumn("MetadataValues"));
                dt.Columns.Add(new DataColumn("MetadataValueID"));
                // Each posted entry is split on ':' and positions 1, 2 and 3 are read as metadata
                // ID, selected text and value ID, so every entry must hold at least four parts; a
                // shorter entry throws IndexOutOfRangeException, which reaches the caller.
                foreach (string item in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    // Worked example: the entry "a:12:Red:45" yields MetadataID 12, MetadataValues
                    // "Red" and MetadataValueID 45. The text before the first colon is never read.
                    string[] MetaDataInfoOnPostback = item.Split(':');
                    // Entries whose selected text is empty are dropped without creating anything.
                    if (MetaDataInfoOnPostback[2].ToLower() != string.Empty)
                    {
                        // NewRow only creates a detached row, so a row built here but not added
                        // (when the text is "select" in any casing) is simply discarded.
                        DataRow dr = dt.NewRow();
                        //If selectedText is "Select" then don't save this in Sp.
                        if (MetaDataInfoOnPostback[2].ToLower() != "select")
                        {
                            dr["MetadataID"] = MetaDataInfoOnPostback[1];
                            dr["MetadataValues"] = MetaDataInfoOnPostback[2];
                            dr["MetadataValueID"] = MetaDataInfoOnPostback[3];
                            dt.Rows.Add(dr);
                        }
                    }
                }
                // When every entry was skipped, one placeholder row with zero IDs and an empty
                // value is sent instead, so @Metadata always carries at least one row.
                if (dt.Rows.Count == 0)
                {
                    var dr = dt.NewRow();
                    dr["MetadataID"] = 0;
                    dr["MetadataValues"] = "";
                    dr["MetadataValueID"] = 0;
                    dt.Rows.Add(dr);
                }
                // Thirteen parameters in total. Sorting is fixed to UpdatedOn descending, and
                // paging comes from CurrentPageIndex and PageSize, so a caller cannot pick another
                // order.
                @params = new SqlParameter[13];
                @params[0] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);
                @params[1] = new SqlParameter("@PageIndex", objDocInfoDomainEntity.CurrentPageIndex);
                @params[2] = new SqlParameter("@PageSize", objDocInfoDomainEntity.PageSize);
                @params[3] = new SqlParameter("@SortBy", "UpdatedOn");
                @params[4] = new SqlParameter("@SortOrder", "DESC");
                // A filter string equal to "0" is sent as an empty string, and any other value is
                // sent as given: "0" becomes "" while "7" stays "7". The same rule is applied to
                // the country, department and document type filters below.
                @params[5] = new SqlParameter("@BUID",
                    (objDocInfoDomainEntity.BusinessUnitIDs == "0" ? "" : objDocInfoDomainEntity.BusinessUnitIDs));
                @params[6] = new SqlParameter("@CountryID", (objDocInfoDomainEntity.CountryIDs == "0" ? "" : objDocInfoDomainEntity.CountryIDs));
                @params[7] = new SqlParameter("@DeptID",
                    (objDocInfoDomainEntity.DepartmentIDs == "0" ? "" : objDocInfoDomainEntity.DepartmentIDs));
                @params[8] = new SqlParameter("@DocTypeID",
                    (objDocInfoDomainEntity.DocumentTypeIDs == "0" ? "" : objDocInfoDomainEntity.DocumentTypeIDs));
                @params[9] = new SqlParameter("@Metadata", dt);
                // Setting the type to Structured makes ADO.NET send the DataTable as a
                // table-valued parameter instead of a scalar value.
                @params[9].SqlDbType = SqlDbType.Structured;
                // Null or empty keywords are both sent as an empty string, so this parameter
                // always has a non-null value.
                @params[10] = new SqlParameter("@SearchKeywords",
                    (string.IsNullOrEmpty(objDocInfoDomainEntity.SearchKeywords)
                        ? ""
                        : objDocInfoDomainEntity.SearchKeywords));
                @params[11] = new SqlParameter("@IsArchived", objDocInfoDomainEntity.IsArchived);
                @params[12] = new SqlParameter("@IsAdvArchived", objDocInfoDomainEntity.AdvIsArchived);
                OpenConnection();
                // Each row returned by the search procedure is read with a TotalRecords column
                // next to the asset fields.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spSearchAllAssets, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // This is overwritten on every row, so the wrapper ends up with the last
                        // row's count, while each item also keeps its own copy.
                        lstDocInfo.TotalRecords = Convert.ToInt32(reader["TotalRecords"]);
                        // Integer and date columns read with a plain Convert call must not be
                        // NULL, because Convert.ToInt32 and Convert.ToDateTime throw on DBNull.
                        // The checked columns fall back to 0, an empty string or DateTime.MinValue
                        // instead.
                        lstDocInfo.lstAsset.Add(new AssetDomainEntity
                        {
                            TotalRecords = Convert.ToInt32(reader["TotalRecords"]),
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            Type = (reader["Type"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Type"])),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageSize = (reader["ImageSize"] == DBNull.Value ? string.Empty: Convert.ToString(reader["ImageSize"])),
                            ExtensionID = (reader["ExtensionID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ExtensionID"])),
                            Extension = (reader["Extension"] == DBNull.Value ? string.Empty : Convert.ToString(reader["Extension"])),
                            DefaultImageID = (reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DefaultImageID"])),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = (reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["UpdatedOn"])),
                            UpdatedBy = (reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(reader["UpdatedBy"])),
                            DocumentTypeName = (reader["DocumentTypeName"] == DBNull.Value ? string.Empty : Convert.ToString(reader["DocumentTypeName"])),
                            AssetNo = (reader["AssetNo"] == DBNull.Value ? 0 : Convert.ToInt64(reader["AssetNo"])),
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            IsDownload = Convert.ToInt32(reader["IsDownload"]),
                            IsArchived = Convert.ToInt32(reader["IsArchived"]),
                            IsActive = Convert.ToInt32(reader["IsActive"])
                        });
                    }
                }
            }
            catch (Exception)
            {
                // The exception is rethrown unchanged after the finally block runs, so the caller
                // sees the original failure and the connection is still closed.
                throw;
            }
            finally
            {
                CloseConnection();
            }
            return lstDocInfo;
        }

        /// <summary>
        /// Method to add new web images in an asset
        /// </summary>
        /// <param name="objDocInfoDomainEntity"></param>
        /// <returns></returns>
        public int SaveAssetImages(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            var intCount = 0;
            try
            {
                // Rows of this table are sent as the structured @ImagesInAsset parameter to
                // spSaveRasterImagesInAssets. The nine columns define the row shape.
                var dt = new DataTable();
                dt.Columns.Add(new DataColumn("FileName"));
                dt.Columns.Add(new DataColumn("ParentImageId"));
                dt.Columns.Add(new DataColumn("OnlineImageID"));
                dt.Columns.Add(new DataColumn("Height"));
                dt.Columns.Add(new DataColumn("Width"));
                dt.Columns.Add(new DataColumn("FileSize"));
                dt.Columns.Add(new DataColumn("FileExtension"));
                dt.Columns.Add(new DataColumn("VersionNo"));
                dt.Columns.Add(new DataColumn("IsActive"));
                foreach (FileInfoDomain oFile in objDocInfoDomainEntity.RasterImages)
                {
                    // Only raster images whose category equals ImageCategory.File are saved, and
                    // other categories in RasterImages are skipped. When none match, an empty
                    // table is still sent.
                    if (oFile.ImageCategory == Convert.ToInt32(ImageCategory.File))
                    {
                        DataRow dr = dt.NewRow();
                        // The new file name comes from NewImageName, while the image's own ImageID
                        // goes into the ParentImageId column.
                        dr["FileName"] = oFile.NewImageName;
                        dr["ParentImageId"] = oFile.ImageID;
                        dr["OnlineImageID"] = oFile.OnlineImageID;
                        dr["Height"] = oFile.Height;
                        dr["Width"] = oFile.Width;
                        dr["FileSize"] = oFile.Size;
                        dr["FileExtension"] = oFile.FileExtension;
                        dr["VersionNo"] = oFile.VersionNo;
                        dr["IsActive"] = oFile.IsActive;
                        dt.Rows.Add(dr);
                    }
                }
                // There is no catch block, so a failure reaches the caller after the finally block
                // closes the connection.
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);
                @params[1] = new SqlParameter("@ImagesInAsset", dt);
                @params[1].SqlDbType = SqlDbType.Structured;
                OpenConnection();
                // The method returns whatever the SqlHelper ExecuteNonQuery gives back for this
                // procedure.
                intCount = ExecuteNonQuery(SqlConstants.spSaveRasterImagesInAssets, @params);
            }
            finally
            {
                CloseConnection();
            }
            return intCount;
        }

        /// <summary>
        /// Method to add new web images in an asset(new)
        /// </summary>
        /// <param name="objDocInfoDomainEntity"></param>
        /// <returns></returns>
        public DocumentMetadataDomainEntity SaveAssetImagesNew(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            try
            {
                // Unlike SaveAssetImages, every entry of Files is sent whatever its category, and
                // the category travels in the FileCategory column.
                var dt = new DataTable();
                dt.Columns.Add(new DataColumn("FileName"));
                dt.Columns.Add(new DataColumn("FileSize"));
                dt.Columns.Add(new DataColumn("FileExtension"));
                dt.Columns.Add(new DataColumn("IsDefault"));
                dt.Columns.Add(new DataColumn("Height"));
                dt.Columns.Add(new DataColumn("Width"));
                dt.Columns.Add(new DataColumn("FileCategory"));
                dt.Columns.Add(new DataColumn("IsActive"));
                dt.Columns.Add(new DataColumn("VersionNo"));
                foreach (FileInfoDomain oFile in objDocInfoDomainEntity.Files)
                {
                    DataRow dr = dt.NewRow();
                    dr["FileName"] = oFile.FileName;
                    dr["FileSize"] = oFile.Size;
                    dr["FileExtension"] = oFile.FileExtension;
                    // A DataColumn created with only a name holds strings, so the boolean is
                    // turned into 1 or 0 here rather than stored as True or False text.
                    dr["IsDefault"] = oFile.IsDefault ? 1 : 0;
                    dr["Height"] = oFile.Height;
                    dr["Width"] = oFile.Width;
                    dr["FileCategory"] = oFile.ImageCategory;
                    dr["IsActive"] = oFile.IsActive;
                    // Null, empty and whitespace version numbers are all normalised to an empty
                    // string.
                    dr["VersionNo"] = string.IsNullOrWhiteSpace(oFile.VersionNo) ? "" : oFile.VersionNo;
                    dt.Rows.Add(dr);
                }
                @params = new SqlParameter[3];
                // FileDataID serves as the asset key and is passed as @AssetID.
                @params[0] = new SqlParameter("@AssetID", objDocInfoDomainEntity.FileDataID);
                @params[1] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);
                @params[2] = new SqlParameter("@ImagesInAsset", dt);
                @params[2].SqlDbType = SqlDbType.Structured;
                OpenConnection();
                // The first table of the returned DataSet holds the newly created image rows, and
                // these are mapped back onto the entity below.
                DataSet ds = ExecuteDataSet(SqlConstants.spSaveImagesInAssetsNew, @params);
                // Getting ImageIds for newly added images
                if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        if (row != null)
                        {
                            // Each returned row becomes a new FileInfoDomain. Null-checked columns
                            // default to 0 or an empty string.
                            var file = new FileInfoDomain();
                            file.ImageID = row["ImageID"] == DBNull.Value
                            ? 0 : Convert.ToInt32(row["ImageID"]);
                            // ImageName has no DBNull check; Convert.ToString turns a DBNull value
                            // into an empty string.
                            file.ImageName = Convert.ToString(row["ImageName"]);
                            file.OriginalImageHeight = row["OriginalImageHeight"] == DBNull.Value
                                ? 0 : Convert.ToInt32(row["OriginalImageHeight"]);
                            file.OriginalImageWidth = row["OriginalImageWidth"] == DBNull.Value
                                ? 0 : Convert.ToInt32(row["OriginalImageWidth"]);
                            file.ImageCategory = row["ImageCategoryID"] == DBNull.Value
                                ? 0 : Convert.ToInt32(row["ImageCategoryID"]);
                            file.Height = row["Height"] == DBNull.Value
                                ? 0 : Convert.ToInt32(row["Height"]);
                            file.Width = row["Width"] == DBNull.Value
                                ? 0 : Convert.ToInt32(row["Width"]);
                            file.OnlineImageID = row["OnlineImageID"] == DBNull.Value
                                ? 0 : Convert.ToInt32(row["OnlineImageID"]);
                            file.ImagePreFix = row["ImagePreFix"] == DBNull.Value
                                ? string.Empty : Convert.ToString(row["ImagePreFix"]);
                            file.VersionNo = row["VersionNo"] == DBNull.Value
                                ? string.Empty : Convert.ToString(row["VersionNo"]);
                    
                            // New images are appended to the caller's RasterImages, so that list
                            // must already exist, and any entries it held before are kept.
                            objDocInfoDomainEntity.RasterImages.Add(file);
                        }
                    }
                }
            }
            finally
            {
                CloseConnection();
            }
            // The caller's own entity is returned, now also carrying the saved images with their
            // database IDs.
            return objDocInfoDomainEntity;
        }

        /// <summary>
        /// Method to get MetaData info for Normal+AssetPage Load/Asset Search
        /// </summary>
        /// <param name="objDocumentMetadataDomainEntity"></param>
        /// <returns></returns>
        public DocumentMetadataDomainEntity LoadDocumentMetaData(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity)
        {
            try
            {
                // The list is replaced on every call, so metadata from an earlier load never
                // carries over.
                objDocumentMetadataDomainEntity.DocumentMetaData = new List<MetadataDetailsDomainEntity>();
                // The connection is opened before the branch, and both branches are closed by the
                // same finally block.
                OpenConnection();
                // An ID of -99 selects the search procedure, which takes an extra @SearchID. Any
                // other ID goes to spLoadDocumentMetaData with three parameters. Both branches map
                // the same columns into MetadataDetailsDomainEntity.
                if (objDocumentMetadataDomainEntity.ID == -99)
                {
                    @params = new SqlParameter[4];
                    @params[0] = new SqlParameter("@BusinessUnitID", objDocumentMetadataDomainEntity.BusinessUnitID);
                    @params[1] = new SqlParameter("@DocumentTypeID", objDocumentMetadataDomainEntity.DocumentTypeID);
                    // ID is still passed as @TaskID in this branch, so the search procedure
                    // receives -99 there.
                    @params[2] = new SqlParameter("@TaskID", objDocumentMetadataDomainEntity.ID);
                    // A null, empty or whitespace FileDataID is sent as SQL NULL rather than as
                    // text.
                    if (string.IsNullOrWhiteSpace(objDocumentMetadataDomainEntity.FileDataID))
                    {
                        @params[3] = new SqlParameter("@SearchID", DBNull.Value);
                    }
                    else
                    {
                        @params[3] = new SqlParameter("@SearchID", objDocumentMetadataDomainEntity.FileDataID);
                    }
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spLoadDocumentMetaDataForSearch, @params);
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // IsCatalog and GroupID are read through the GetIntegerValue helper.
                            // The other integer columns use Convert.ToInt32, which throws if the
                            // column is NULL. HasNext comes from the has_next column.
                            objDocumentMetadataDomainEntity.DocumentMetaData.Add(new MetadataDetailsDomainEntity
                            {
                                MetadataID = Convert.ToInt32(reader["MetadataID"]),
                                MetaDataName = Convert.ToString(reader["MetadataName"]),
                                Metadatatype = Convert.ToString(reader["Metadata_DataType"]),
                                IsMandatory = Convert.ToInt32(reader["IsRequired"]),
                                CtrlValue = Convert.ToString(reader["MetadataValue"]),
                                IsCatalog = GetIntegerValue(reader, "IsCatalog"),
                                GroupID = GetIntegerValue(reader, "GroupID"),
                                Sequence = Convert.ToInt32(reader["Sequence"]),
                                HasNext = Convert.ToInt32(reader["has_next"])
                            });
                        }
                    }
                }
                else
                {
                    @params = new SqlParameter[3];
                    @params[0] = new SqlParameter("@BusinessUnitID", objDocumentMetadataDomainEntity.BusinessUnitID);
                    @params[1] = new SqlParameter("@DocumentTypeID", objDocumentMetadataDomainEntity.DocumentTypeID);
                    @params[2] = new SqlParameter("@TaskID", objDocumentMetadataDomainEntity.ID);
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spLoadDocumentMetaData, @params);
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objDocumentMetadataDomainEntity.DocumentMetaData.Add(new MetadataDetailsDomainEntity
                            {
                                MetadataID = Convert.ToInt32(reader["MetadataID"]),
                                MetaDataName = Convert.ToString(reader["MetadataName"]),
                                Metadatatype = Convert.ToString(reader["Metadata_DataType"]),
                                IsMandatory = Convert.ToInt32(reader["IsRequired"]),
                                CtrlValue = Convert.ToString(reader["MetadataValue"]),
                                IsCatalog = GetIntegerValue(reader, "IsCatalog"),
                                GroupID = GetIntegerValue(reader,"GroupID"),
                                Sequence = Convert.ToInt32(reader["Sequence"]),
                                HasNext = Convert.ToInt32(reader["has_next"])
                            });
                        }
                    }
                }
            }
            finally
            {
                // The reader is closed before the connection. The null check keeps the finally
                // block from failing when no reader has been assigned.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            return objDocumentMetadataDomainEntity;
        }

        /// <summary>
        /// Method to get Metadata Info by MetadataID
        /// </summary>
        /// <param name="objDocumentTypeVMEntity"></param>
        /// <returns></returns>
        public DocumentTypeVMEntity GetMetadataInfoByMetadataId(DocumentTypeVMEntity objDocumentTypeVMEntity)
        {
            try
            {
                // The list is rebuilt on each call, so only rows for the requested metadata and
                // group are returned.
                objDocumentTypeVMEntity.DocumentMetaData = new List<MetadataDetails>();
                OpenConnection();
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@metadataId", objDocumentTypeVMEntity.MetaDataID);
                @params[1] = new SqlParameter("@GroupID", objDocumentTypeVMEntity.GroupID);
                // This procedure name is passed as a literal string rather than through
                // SqlConstants.
                reader = (SqlDataReader)ExecuteReader("spLoadDocumentMetaData_ForAsset", @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The type column here is MetadataType, not Metadata_DataType as in
                        // LoadDocumentMetaData, and GroupID uses Convert.ToInt32. SelectedFormat
                        // is not read from the database; it is copied from the request onto every
                        // row.
                        objDocumentTypeVMEntity.DocumentMetaData.Add(new MetadataDetails
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetaDataName = Convert.ToString(reader["MetadataName"]),
                            Metadatatype = Convert.ToString(reader["MetadataType"]),
                            GroupID = Convert.ToInt32(reader["GroupID"]),
                            Sequence = Convert.ToInt32(reader["Sequence"]),
                            HasNext = Convert.ToInt32(reader["has_next"]),
                            SelectedFormat = objDocumentTypeVMEntity.SelectedFormat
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
            return objDocumentTypeVMEntity;
        }
     
        /// <summary>
        /// Return all approvers for specified Business unit+Country+Department+Documenttype+Folderid->Add new document page + Upload new version
        /// </summary>
        /// <param name="objNewDocumentDomainEntity"></param>
        /// <returns></returns>
        public NewDocumentDomainEntity GetAllApprovers(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // Six values from the entity, including FolderID and UserID, are passed as given
                // to select the approvers.
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryID);
                @params[2] = new SqlParameter("@DepartmentID", objNewDocumentDomainEntity.DepartmentID);
                @params[3] = new SqlParameter("@documentTypeID", objNewDocumentDomainEntity.DocumentTypeID);
                @params[4] = new SqlParameter("@FolderID", objNewDocumentDomainEntity.FolderID);
                @params[5] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);
                // Both level lists are recreated before the query, so they exist and are empty
                // when no approver is returned.
                objNewDocumentDomainEntity.LevelOneApprovers = new ApproverDomainEntity();
                objNewDocumentDomainEntity.LevelOneApprovers.lstAllApprovers = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.LevelTwoApprovers = new ApproverDomainEntity();
                objNewDocumentDomainEntity.LevelTwoApprovers.lstAllApprovers = new List<DictionaryEntry>();
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllApprovers, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each approver row is added to both level lists as two separate
                        // DictionaryEntry values with the same ID key and name, so both levels
                        // offer the same candidates.
                        objNewDocumentDomainEntity.LevelOneApprovers.lstAllApprovers.Add(new DictionaryEntry
                        {
                            Key = Convert.ToInt32(reader["ApproverID"]),
                            Value = Convert.ToString(reader["Name"])
                        });
                        objNewDocumentDomainEntity.LevelTwoApprovers.lstAllApprovers.Add(new DictionaryEntry
                        {
                            Key = Convert.ToInt32(reader["ApproverID"]),
                            Value = Convert.ToString(reader["Name"])
                        });
                    }
                }
                // The procedure returns two result sets. NextResult moves from the approvers to
                // the set carrying MaxAllowedLevel, so the approver loop must finish before this
                // call.
                reader.NextResult();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // If several rows come back, the last one wins. With no rows,
                        // MaxAllowedLevel keeps whatever value the entity already had.
                        objNewDocumentDomainEntity.MaxAllowedLevel = Convert.ToInt32(reader["MaxAllowedLevel"]);
                    }
                }
                // WorkFlowLevels copies MaxAllowedLevel when it is zero or more and falls back to
                // 1 otherwise: 2 gives 2, 0 gives 0, and -1 gives 1.
                if (objNewDocumentDomainEntity.MaxAllowedLevel > -1)
                {
                    objNewDocumentDomainEntity.WorkFlowLevels = objNewDocumentDomainEntity.MaxAllowedLevel;
                }
                else
                {
                    objNewDocumentDomainEntity.WorkFlowLevels = 1;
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
        /// Method is use for Get comments of an asset
        /// </summary>

        /// <param name="DocumentDetailEntity"></param>
        /// <returns>DocumentDetailEntity</returns>
        public DocumentDetails getCommentsByDocumentId(DocumentDetails DocumentDetailEntity)
        {
            // The list is replaced before the try, so the entity's earlier comments are discarded
            // even if the query then fails.
            DocumentDetailEntity.Comments = new List<CommentDetails>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentID", SqlDbType.Int);
                @params[0].Value = DocumentDetailEntity.DocumentID;
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetCommentsByDocumentId, @params);
                if (reader.HasRows)
                {
                    // A new CommentDetails is created for each row, so every list entry is a
                    // separate object.
                    CommentDetails CommentDetailsEntity = null;
                    while (reader.Read())
                    {
                        CommentDetailsEntity = new CommentDetails();
                        CommentDetailsEntity.Comment = GetStringValue(reader, "Comment");
                        CommentDetailsEntity.CreatedOn = GetDateTimeValue(reader, "CreatedOn");
                        // PostedBy takes the CreatedBy column as text.
                        CommentDetailsEntity.PostedBy = GetStringValue(reader, "CreatedBy");
                        CommentDetailsEntity.UniqueCommentFileName = GetStringValue(reader, "UniqueCommentFileName");
                        CommentDetailsEntity.PhysicalCommentFileName = GetStringValue(reader, "PhysicalCommentFileName");
                        CommentDetailsEntity.ImagePath = GetStringValue(reader, "ImagePath");
                        DocumentDetailEntity.Comments.Add(CommentDetailsEntity);
                    }
                }
                // Returning inside the try still runs the finally block, so the reader and
                // connection are closed before the caller receives the entity.
                return DocumentDetailEntity;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
        }

        /// <summary>
        /// save comments against document
        /// </summary>

        /// <param name="DocumentDetailVME"></param>
        /// <returns>integer</returns>
        public int SaveDocumentComment(DocumentViewModelEntity DocumentDetailVME)
        {
            int id = -1;
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@DocumentID", SqlDbType.Int);
                @params[0].Value = DocumentDetailVME.DocumentID;
                // The comment text is sent as a VarChar parameter declared with size 1000.
                @params[1] = new SqlParameter("@comment", SqlDbType.VarChar, 1000);
                @params[1].Value = DocumentDetailVME.PostComment;
                @params[2] = new SqlParameter("@UserId", SqlDbType.Int);
                // The author of the comment is taken from UpdatedBy.
                @params[2].Value = DocumentDetailVME.UpdatedBy;
                // This field and the two after it are sent as SQL NULL when null or empty and as
                // text otherwise. For example, a FileExtn of "" becomes NULL while "pdf" is sent
                // as "pdf".
                @params[3] = new SqlParameter("@UniqueCommentFileName", SqlDbType.VarChar);
                if (string.IsNullOrEmpty(DocumentDetailVME.UniqueCommentFileName))
                {
                    @params[3].Value = DBNull.Value;
                }
                else
                {
                    @params[3].Value = DocumentDetailVME.UniqueCommentFileName;
                }
                @params[4] = new SqlParameter("@PhysicalCommentFileName", SqlDbType.VarChar);
                if (string.IsNullOrEmpty(DocumentDetailVME.PhysicalCommentFileName))
                {
                    @params[4].Value = DBNull.Value;
                }
                else
                {
                    @params[4].Value = DocumentDetailVME.PhysicalCommentFileName;
                }
                // The extension text goes into a parameter named @FileExtensionID, typed as
                // VarChar.
                @params[5] = new SqlParameter("@FileExtensionID", SqlDbType.VarChar);
                if (string.IsNullOrEmpty(DocumentDetailVME.FileExtn))
                {
                    @params[5].Value = DBNull.Value;
                }
                else
                {
                    @params[5].Value = DocumentDetailVME.FileExtn;
                }
                OpenConnection();
                // The ExecuteNonQuery result is returned directly. There is no catch block, so
                // failures propagate after the connection closes.
                id = ExecuteNonQuery(SqlConstants.SP_SaveCommentsByDocumentId, @params);
                return id;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Method is use for Get Document Version details by id
        /// </summary>
        /// <param name="DocumentDetailEntity"></param>
        /// <returns>DocumentDetailEntity</returns>
        public DocumentDetails GetDocumentVesionByID(DocumentDetails DocumentDetailEntity)
        {
            // The Documents list is replaced before querying. Each version row becomes its own
            // DocumentDetails inside that list, while the outer entity stays the caller's
            // instance.
            DocumentDetailEntity.Documents = new List<DocumentDetails>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentID", SqlDbType.Int);
                @params[0].Value = DocumentDetailEntity.DocumentID;
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetVersionByDocumentId, @params);
                if (reader.HasRows)
                {
                    DocumentDetails DocumentDetailsEntity = null;
                    while (reader.Read())
                    {
                        DocumentDetailsEntity = new DocumentDetails();
                        DocumentDetailsEntity.VersionNo = GetStringValue(reader, "VersionNo");
                        DocumentDetailsEntity.CreatedOn = GetDateTimeValue(reader, "CreatedOn");
                        DocumentDetailsEntity.DocumentName = GetStringValue(reader, "DocumentName");
                        // The FileDataId column is read as a string, matching the string
                        // FileDataID used elsewhere in this class.
                        DocumentDetailsEntity.FileDataID = GetStringValue(reader, "FileDataId");
                        DocumentDetailsEntity.FileExtn = GetStringValue(reader, "FileExtn");
                        DocumentDetailEntity.Documents.Add(DocumentDetailsEntity);
                    }
                }
                return DocumentDetailEntity;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
        }

        /// <summary>
        /// Method is use for Get Task Version details by taskId
        /// </summary>
        /// <param name="DocumentDetailEntity"></param>
        /// <returns>DocumentDetailEntity</returns>
        public DocumentDetails GetTaskVesionByID(DocumentDetails DocumentDetailEntity)
        {
            // The task version list is replaced before querying, so results from an earlier call
            // never remain.
            DocumentDetailEntity.lstTaskVersion = new List<TaskVersion>();
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@TaskId", SqlDbType.Int);
                @params[0].Value = DocumentDetailEntity.TaskID;
                @params[1] = new SqlParameter("@DocumentID", SqlDbType.Int);
                // The document ID is sent only when no task is given. TaskID 0 with DocumentID 57
                // sends @TaskId 0 and @DocumentID 57, while TaskID 12 sends @TaskId 12 and
                // @DocumentID 0, so the procedure receives one key or the other.
                if (DocumentDetailEntity.TaskID == 0)
                {
                    @params[1].Value = DocumentDetailEntity.DocumentID;
                }
                else
                {
                    @params[1].Value = 0;
                }
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetTaskVersionByTaskId, @params);
                if (reader.HasRows)
                {
                    TaskVersion TaskVersionEntity = null;
                    while (reader.Read())
                    {
                        TaskVersionEntity = new TaskVersion();
                        TaskVersionEntity.Id = GetIntegerValue(reader, "Id");
                        TaskVersionEntity.VersionNo = GetStringValue(reader, "VersionNo");
                        TaskVersionEntity.CreatedOn = GetDateTimeValue(reader, "CreatedOn");
                        TaskVersionEntity.DocumentName = GetStringValue(reader, "DocumentName");
                        TaskVersionEntity.FileDataID = GetStringValue(reader, "FileDataId");
                        // The FileExtn column maps to FileExt, and the next line keeps the Type
                        // column as text in VersionType.
                        TaskVersionEntity.FileExt = GetStringValue(reader, "FileExtn");
                        TaskVersionEntity.VersionType = GetStringValue(reader, "Type");
                        DocumentDetailEntity.lstTaskVersion.Add(TaskVersionEntity);
                    }
                }
                // As in the other readers, returning inside the try still closes the reader and
                // connection in the finally block first.
                return DocumentDetailEntity;
            }
            catch
            {
                throw;
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
        }

        #endregion
    }
}
