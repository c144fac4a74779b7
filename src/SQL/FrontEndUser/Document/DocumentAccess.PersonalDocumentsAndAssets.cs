/*
 * Reads and writes personal documents, business-unit folder hierarchies, asset images, access
 * rights and cart entries through stored procedures, mapping result rows and output parameters
 * onto entity objects. The database methods follow one sequence: fill the shared @params array,
 * call OpenConnection, run a single ExecuteReader, ExecuteNonQuery, ExecuteScalar or
 * ExecuteDataSet call, map the results, then in a finally block close the reader where one is used
 * and call CloseConnection. @params and reader are shared members rather than locals, so
 * concurrent calls that use the same members would overwrite each other's parameters and reader.
 * Several methods fill and return the same entity they receive. GetAccessRightsTable is the only
 * method that builds its result in memory without touching the database.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.ViewModelEntities.FrontEndUser.Document;
using FCL;
using System.Data;
using Entities.DomainEntities;

namespace DAL.SQL.FrontEndUser.Document
{
    partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        #region Public functions


        /// <summary>
        /// Rename BU Folder Name
        /// </summary>
        /// <param name="objHierarchy"></param>
        /// <returns></returns>
        public int ReNameBUFolder(Hierarchy objHierarchy)
        {
            // Stays 0 when the guard below rejects the input, so a skipped rename returns 0
            // without any database call.
            int returnValue = 0;
            try
            {
                // A rename runs only with a non-empty FolderName and a positive FolderID; for
                // example FolderID 0 or FolderName "" skips the procedure entirely, though the
                // finally block still calls CloseConnection.
                if (!String.IsNullOrEmpty(objHierarchy.FolderName) && objHierarchy.FolderID>0)
                {
                    OpenConnection();
                    @params = new SqlParameter[3];
                    @params[0] = new SqlParameter("@FolderID", objHierarchy.FolderID);
                    @params[1] = new SqlParameter("@FolderName", objHierarchy.FolderName);
                    // The acting user is sent as @UserID, and its value comes from UpdatedBy
                    // rather than from a UserID property.
                    @params[2] = new SqlParameter("@UserID", objHierarchy.UpdatedBy);

                    // The method returns exactly what ExecuteNonQuery reports for the update
                    // procedure.
                    returnValue = ExecuteNonQuery(SqlConstants.spUpdateBUListFolderName, @params);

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

            return returnValue;
        }
        #endregion




        void getDateUTC()
        {
            OpenConnection();           
            @params[1] = new SqlParameter("@UserName", "");
            var returnValue = (DateTime)ExecuteScalar("testDate1", @params);
        }

        #region Public function

        /// <summary>
        /// Loads every folder-hierarchy row for objHier.UserID, which is the only property read
        /// from the argument, and returns a new list instead of filling objHier.
        /// </summary>
        public IList<Hierarchy> GetHierarchies(Hierarchy objHier)
        {
            IList<Hierarchy> lstFolderHierarchy = new List<Hierarchy>();
            
            @params = new SqlParameter[1];
            @params[0] = new SqlParameter("@UserID", objHier.UserID);           

            try
            {
                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetHierarchies, @params);
                // With no rows the loop is skipped and an empty list, never null, is returned.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Hierarchy objHierarchy = new Hierarchy();
                        // Each row becomes one flat Hierarchy that carries business unit, country,
                        // department, document type and folder together; the ID columns go through
                        // ToString before Convert.ToInt32, so they are parsed as text.
                        objHierarchy.BusinessUnitID = Convert.ToInt32(reader["BusinessUnitID"].ToString());
                        objHierarchy.BusinessUnitName = reader["BUName"].ToString();
                        objHierarchy.CountryID = Convert.ToInt32(reader["CountryID"].ToString());
                        objHierarchy.CountryName = reader["CountryName"].ToString();
                        objHierarchy.DepartmentID = Convert.ToInt32(reader["DepartmentID"].ToString());
                        objHierarchy.DepartmentName = reader["DepartmentName"].ToString();
                        objHierarchy.DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"].ToString());
                        objHierarchy.DocumentTypeName = reader["DocumentTypeName"].ToString();
                        // Only the folder columns have DBNull defaults: a row without a folder
                        // gets FolderID 0 and FolderName "", and a folder without a parent gets
                        // ParentFolderID 0, so 0 marks both cases for callers.
                        objHierarchy.FolderID = reader["FolderID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["FolderID"].ToString());
                        objHierarchy.FolderName = reader["FolderName"] == DBNull.Value ? "" : reader["FolderName"].ToString();
                        if (reader["ParentFolderID"] != DBNull.Value)
                        {
                            objHierarchy.ParentFolderID = Convert.ToInt32(reader["ParentFolderID"].ToString());
                        }
                        else
                        {
                            objHierarchy.ParentFolderID = 0;
                        }
                        lstFolderHierarchy.Add(objHierarchy);
                    }
                }
            }
            finally
            {
                // The reader is closed before the connection, and only when it exists and is still
                // open.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                CloseConnection();
            }


            return lstFolderHierarchy;
        

        }


        /// <summary>
        /// Fills objDocument.lstDocuments with one page of the user's personal documents, using
        /// CurrentPageIndex, PageSize, SortBy and SortOrder from the same object, and returns that
        /// object.
        /// </summary>
        public DocumentDetails GetPersonalDocumentList(DocumentDetails objDocument)
        {
            try
            {
                // The list is replaced on every call, so rows from an earlier page never
                // accumulate.
                objDocument.lstDocuments = new List<DocumentDetails>();
                @params = new SqlParameter[5];

                @params[0] = new SqlParameter("@PageIndex", objDocument.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objDocument.PageSize);
                @params[2] = new SqlParameter("@SortBy", objDocument.SortBy);
                // A null SortOrder is sent as DBNull.Value, meaning SQL NULL; a plain null Value
                // would make ADO.NET treat the parameter as not supplied at all.
                @params[3] = new SqlParameter("@SortOrder", (objDocument.SortOrder != null) ? (object)objDocument.SortOrder : DBNull.Value);
                @params[4] = new SqlParameter("@UserID", objDocument.UserId);
               
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllPersonalDocuement, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row carries TotalRecords, and the parent's TotalCount is
                        // overwritten row by row, so it ends with the last row's value; with no
                        // rows it keeps whatever it held on entry.
                        objDocument.TotalCount = Convert.ToInt32(reader["TotalRecords"]);

                        // Each child also gets TotalCount and its RowNumber as SRNo; only
                        // ImagePath and FileSize have explicit DBNull checks, while the date and
                        // integer columns are converted directly.
                        objDocument.lstDocuments.Add(new DocumentDetails
                        {
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            DocumentName = Convert.ToString(reader["DocumentName"]),
                            DocumentDescription = Convert.ToString(reader["Description"]),
                            DocumentComment = Convert.ToString(reader["Comments"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            UpdatedOn = Convert.ToDateTime(reader["UpdatedOn"]),
                            SRNo = Convert.ToInt32(reader["RowNumber"]),
                            TotalCount = Convert.ToInt32(reader["TotalRecords"]),
                            FileDataID = Convert.ToString(reader["FileDataID"]),
                            FileExtn = Convert.ToString(reader["ExtensionType"]),
                            PhysicalFileName = Convert.ToString(reader["PhysicalFileName"]),
                            Status = Convert.ToInt32(reader["StatusID"]),
                            ImagePath = reader["ImagePath"] == DBNull.Value ? string.Empty : reader["ImagePath"].ToString(),
                            FileSize = reader["FileSize"]==DBNull.Value?string.Empty:reader["FileSize"].ToString()
                        });
                    }
                }
                // The return sits inside try, so the finally block calls CloseConnection after the
                // result has been chosen.
                return objDocument;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Refreshes the passed entity in place from the details procedure, keyed only by its
        /// DocumentID, and returns the same instance.
        /// </summary>
        public clsDocument GetPersonalDocumentDetails(clsDocument DocumentDetailEntity)
        {
            try
            {

                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentID", DocumentDetailEntity.DocumentID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetPersonalDocumentDetails, @params);


                if (reader.HasRows)
                {
                    // Only the first row is read; if the procedure returns no row, every property
                    // keeps its incoming value.
                    if (reader.Read())
                    {
                        // The detail columns differ from the list query: the ID comes from
                        // PersonalDocumentID and the name from FriendlyFileName, and DocumentID is
                        // overwritten with the value read back.
                        DocumentDetailEntity.DocumentID = Convert.ToInt32(reader["PersonalDocumentID"]);
                        DocumentDetailEntity.DocumentName = Convert.ToString(reader["FriendlyFileName"]);
                        DocumentDetailEntity.DocumentDescription = Convert.ToString(reader["Description"]);
                        DocumentDetailEntity.DocumentComment = Convert.ToString(reader["Comment"]);
                        DocumentDetailEntity.CreatedOn = Convert.ToDateTime(reader["CreatedOn"]);
                        DocumentDetailEntity.ExtensionType = Convert.ToString(reader["FileExtensionType"]);
                        DocumentDetailEntity.FileDataID = Convert.ToString(reader["FileDataID"]);
                        DocumentDetailEntity.PhysicalFileName = Convert.ToString(reader["PhysicalFileName"]);
                        DocumentDetailEntity.ImagePath = reader["ImagePath"] == DBNull.Value ? string.Empty : reader["ImagePath"].ToString();
                    }
                }
                return DocumentDetailEntity;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                CloseConnection();
            }
        }



        /// <summary>
        /// Runs the delete procedure and returns the argument object unchanged; whatever
        /// ExecuteNonQuery reports is discarded.
        /// </summary>
        public clsDocument DeletePersonalDocument(clsDocument objDocument)
        {
            try
            {


                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@UserID", SqlDbType.Int);
                @params[0].Value = objDocument.DocumentID;

                // @DocumentIDs is declared as VarChar with size 1000, which caps how much of the
                // assigned string is sent.
                @params[1] = new SqlParameter("@DocumentIDs", SqlDbType.VarChar, 1000);
                @params[1].Value = objDocument.DocumentComment;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spDeletePersonalDocument, @params);              
            }
            finally
            {
                CloseConnection();
            }

            return objDocument;
        }

        /// <summary>
        /// Turns the AccessRights strings into a five-column DataTable without touching the
        /// database; each string is read as "groupId,read,write,download,comment" in that
        /// positional order.
        /// </summary>
        public DataTable GetAccessRightsTable(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // The columns are added without a type, so they default to string and every cell holds
            // the text produced by the split.
            DataTable dtAccessRights = new DataTable();
            dtAccessRights.Columns.Add(new DataColumn("UserGroupID"));
            dtAccessRights.Columns.Add(new DataColumn("IsRead"));
            dtAccessRights.Columns.Add(new DataColumn("IsWrite"));
            dtAccessRights.Columns.Add(new DataColumn("IsDownload"));
            dtAccessRights.Columns.Add(new DataColumn("IsComment"));
            // A null AccessRights list yields the empty five-column table, not null.
            if (objDocInfoDomainEntity.AccessRights != null)
            {

                foreach (string s in objDocInfoDomainEntity.AccessRights)
                {
                    // Null, empty and whitespace-only entries are skipped.
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        // Example: "12,1,0,1,0" becomes a row with UserGroupID 12, IsRead 1,
                        // IsWrite 0, IsDownload 1 and IsComment 0; a string with fewer than five
                        // parts throws IndexOutOfRangeException at the first missing index.
                        string[] newAccessRight = s.Split(',');
                        DataRow dr = dtAccessRights.NewRow();
                        // Entries whose group ID is "0", such as "0,1,1,1,1", are dropped; NewRow
                        // only creates a detached row, and only Rows.Add attaches it, so a skipped
                        // row never appears in the table.
                        if (newAccessRight[0].ToLower() != "0")
                        {
                            dr["UserGroupID"] = newAccessRight[0];
                            dr["IsRead"] = newAccessRight[1];
                            dr["IsWrite"] = newAccessRight[2];
                            dr["IsDownload"] = newAccessRight[3];
                            dr["IsComment"] = newAccessRight[4];
                            dtAccessRights.Rows.Add(dr);
                        }
                    }
                }
            }
            return dtAccessRights;
        }


        /// <summary>
        /// Fills DocumentDetailEntity.lstImageDetail with the image records for a document, file
        /// and optional version, and returns the same entity.
        /// </summary>
        public DocumentDetails GetImageDetails(DocumentDetails DocumentDetailEntity)
        {

            // The list is assigned before the try, so even if the query fails the entity already
            // holds an empty list rather than stale data.
            DocumentDetailEntity.lstImageDetail = new List<ImageDetails>();
            try
            {

                @params = new SqlParameter[3];

                @params[0] = new SqlParameter("@DocId", SqlDbType.Int);
                @params[0].Value = (DocumentDetailEntity.DocumentID);
                @params[1] = new SqlParameter("@FileDataID", DocumentDetailEntity.FileDataID);
                @params[2] = new SqlParameter("@VersionNo", SqlDbType.VarChar, 10);

                // When VersionNo is null, the parameter's Value is left unset, which ADO.NET
                // treats as not supplied rather than as SQL NULL; the outcome then depends on how
                // the procedure declares @VersionNo.
                if (DocumentDetailEntity.VersionNo != null)
                    @params[2].Value = DocumentDetailEntity.VersionNo;

                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.SP_GetImageDetailsBYDocid, @params);

                if (reader.HasRows)
                {
                    ImageDetails objDetails = null;
                    while (reader.Read())
                    {

                        objDetails = new ImageDetails();

                        // Columns are read through the GetStringValue and GetIntegerValue helpers,
                        // and height and width are kept as strings.
                        objDetails.AssetID = GetStringValue(reader, "AssetID");
                        objDetails.AssetName = GetStringValue(reader, "AssetName");
                        objDetails.ImageID = GetIntegerValue(reader, "ImageID");
                        objDetails.ImageName = GetStringValue(reader, "ImageName");
                        objDetails.Extension = GetStringValue(reader, "Extension");
                        objDetails.ImageSize = GetStringValue(reader, "ImageSize");
                        objDetails.ContentType = GetStringValue(reader, "ContentType");
                        objDetails.DefaultImageId = GetIntegerValue(reader, "DefaultImageId");
                        objDetails.Height = GetStringValue(reader, "height");
                        objDetails.Width = GetStringValue(reader, "width");
                        objDetails.ImageCategoryID = GetIntegerValue(reader, "ImageCategoryID");
                        objDetails.ImageCategory = GetStringValue(reader, "ImageCategory");
                        objDetails.ThumbnailImage = GetStringValue(reader, "ThumbnailImage");
                        objDetails.Type = GetIntegerValue(reader, "Type");
                        objDetails.PublicUrlCreated = GetIntegerValue(reader, "PublicUrlCreated");

                        DocumentDetailEntity.lstImageDetail.Add(objDetails);
                      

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

        /// <summary>
        /// Loads one page of assets for a user into objAsset.lstAsset, filtered by business unit,
        /// country, department, document type and archive flag, and returns objAsset.
        /// </summary>
        public AssetDomainEntity GetAllAssets(AssetDomainEntity objAsset)
        {
            try
            {

                try
                {
                    objAsset.lstAsset = new List<AssetDomainEntity>();


                    // The ten parameters are bound by name; the plural BusinessUnitIDs,
                    // CountryIDs, DepartmentIDs and DocumentTypeIDs properties are passed to
                    // @BUID, @CountryID, @DeptID and @DocTypeID.
                    @params = new SqlParameter[10];
                    @params[0] = new SqlParameter("@UserID", objAsset.UserID);
                    @params[1] = new SqlParameter("@PageIndex", objAsset.CurrentPageIndex);
                    @params[2] = new SqlParameter("@PageSize", objAsset.PageSize);
                    @params[3] = new SqlParameter("@SortBy", objAsset.SortBy);
                    @params[4] = new SqlParameter("@SortOrder", objAsset.SortOrder);
                    @params[5] = new SqlParameter("@BUID", objAsset.BusinessUnitIDs);
                    @params[6] = new SqlParameter("@CountryID", objAsset.CountryIDs);
                    @params[7] = new SqlParameter("@DeptID", objAsset.DepartmentIDs);
                    @params[8] = new SqlParameter("@DocTypeID", objAsset.DocumentTypeIDs);
                    @params[9] = new SqlParameter("@IsArchived", objAsset.IsArchived);
                    
                    OpenConnection();                  
                    // The procedure is named by a literal string here rather than by a
                    // SqlConstants entry, so renaming it means editing this line.
                    reader = (SqlDataReader)ExecuteReader("spGetAllAssets_Valdetix", @params);
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // As with the document list, the parent's TotalRecords ends with the
                            // last row's value and stays unchanged when no rows come back.
                            objAsset.TotalRecords = Convert.ToInt32(reader["TotalRecords"]);
                            // Nullable columns map to neutral defaults: 0 for Type, ExtensionID,
                            // DefaultImageID, UpdatedBy and AssetNo; string.Empty for image name,
                            // size, extension and document type name; and DateTime.MinValue for
                            // UpdatedOn. The other integer columns are converted directly, and
                            // Convert.ToInt32 throws InvalidCastException on DBNull.
                            objAsset.lstAsset.Add(new AssetDomainEntity
                            {
                                TotalRecords = Convert.ToInt32(reader["TotalRecords"]),
                                BUID = Convert.ToInt32(reader["BUID"]),
                                CountryID = Convert.ToInt32(reader["CountryID"]),
                                DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                                DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),

                                AssetName = Convert.ToString(reader["AssetName"]),
                                AssetID = Convert.ToString(reader["AssetID"]),
                                Type = reader["Type"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Type"]),
                                ImageID = Convert.ToInt32(reader["ImageID"]),
                                ImageName = reader["ImageName"] == DBNull.Value ? string.Empty : Convert.ToString(reader["ImageName"]),
                                ImageSize = reader["ImageSize"] == DBNull.Value ? string.Empty : Convert.ToString(reader["ImageSize"]),
                                ExtensionID = reader["ExtensionID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ExtensionID"]),
                                Extension = reader["Extension"] == DBNull.Value ? string.Empty : Convert.ToString(reader["Extension"]),
                                DefaultImageID = reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DefaultImageID"]),
                                CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                                CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                                UpdatedOn = reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["UpdatedOn"]),
                                UpdatedBy  = reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(reader["UpdatedBy"]),
                                DocumentTypeName = reader["DocumentTypeName"] == DBNull.Value ? string.Empty : Convert.ToString(reader["DocumentTypeName"]),
                                AssetNo=  reader["AssetNo"] == DBNull.Value ? 0 : Convert.ToInt64(reader["AssetNo"]),
                                DocumentID = Convert.ToInt32(reader["DocumentID"]),
                                IsDownload = Convert.ToInt32(reader["IsDownLoad"]),
                                IsArchived = Convert.ToInt32(reader["IsArchived"]),
                                IsActive = Convert.ToInt32(reader["IsActive"]),

                            });
                        }
                    }
                  


                }
                catch (Exception ex)
                {
                    throw;
                }
            }
            finally
            {
                //Close connection
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                CloseConnection();
            }

            return objAsset;
        }

        /// <summary>
        /// Method to update document status Approve/Reject
        /// </summary>
        /// <param name="DocumentDetailEntity"></param>
        /// <returns></returns>
        public string UpdateStatus(DocumentDetails DocumentDetailEntity)
        {

            // Runs the status procedure for one document and user and returns the text the
            // procedure places in the output @Result, which is declared as VarChar(5).
            try
            {

                @params = new SqlParameter[3];

                @params[0] = new SqlParameter("@Documentd", SqlDbType.Int);
                @params[0].Value = (DocumentDetailEntity.DocumentID);

                @params[1] = new SqlParameter("@UserID", SqlDbType.Int);
                @params[1].Value = (DocumentDetailEntity.UserId);

                @params[2] = new SqlParameter("@Result", SqlDbType.VarChar, 5);
                // @Result is an output parameter, and its Value is filled only once
                // ExecuteNonQuery completes, which is why it is read afterwards.
                @params[2].Direction = ParameterDirection.Output;                

                OpenConnection();
                ExecuteNonQuery(SqlConstants.SP_UpdateStatusBYDocId, @params);

                // If the procedure leaves @Result as NULL, the Value is DBNull and
                // Convert.ToString returns an empty string.
                return Convert.ToString(@params[2].Value);
            }
            finally
            {


                CloseConnection();
            }


        }

        /// <summary>
        /// Looks up one asset's images for a user within a business unit, country, department and
        /// document type, reading two result sets from one procedure call.
        /// </summary>
        public AssetDomainEntity AssetSearchCriteria(AssetDomainEntity objAsset)
        {
            try
            {
                // lstAsset is reset here, but lstAssetDimension is replaced only when the second
                // result set has rows; otherwise it keeps its earlier value.
                objAsset.lstAsset = new List<AssetDomainEntity>();
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@UserID", objAsset.UserID);
                @params[1] = new SqlParameter("@BUID", objAsset.BUID);
                @params[2] = new SqlParameter("@CountryID", objAsset.CountryID);
                @params[3] = new SqlParameter("@DeptID", objAsset.DepartmentID);
                @params[4] = new SqlParameter("@DocTypeID", objAsset.DocumentTypeID);
                @params[5] = new SqlParameter("@AssetID", objAsset.AssetID);
                OpenConnection();              
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAssetsImages, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The first result set holds the asset's image rows, including height,
                        // width, category and VersionNo; unlike GetAllAssets, ImageName is not
                        // DBNull-checked, and ImageHeight, ImageWidth and ImageCategoryID have no
                        // DBNull defaults.
                        objAsset.TotalRecords = Convert.ToInt32(reader["TotalRecords"]);
                        objAsset.lstAsset.Add(new AssetDomainEntity
                        {
                            TotalRecords = Convert.ToInt32(reader["TotalRecords"]),
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),

                            AssetName = Convert.ToString(reader["AssetName"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            Type = reader["Type"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Type"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageSize = reader["ImageSize"] == DBNull.Value ? string.Empty : Convert.ToString(reader["ImageSize"]),
                            ExtensionID = reader["ExtensionID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ExtensionID"]),
                            Extension = reader["Extension"] == DBNull.Value ? string.Empty : Convert.ToString(reader["Extension"]),
                            DefaultImageID = reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DefaultImageID"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["UpdatedOn"]),
                            UpdatedBy = reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(reader["UpdatedBy"]),
                            ImageHeight = Convert.ToInt32(reader["ImageHeight"]),
                            ImageWidth = Convert.ToInt32(reader["ImageWidth"]),
                            ImageCategoryID = Convert.ToInt32(reader["ImageCategoryID"]),
                            VersionNo = GetStringValue(reader, "VersionNo"),

                        });
                    }
                }

                // NextResult moves the same reader to the second result set, so it must follow the
                // first loop; its boolean result is not checked, and HasRows below then describes
                // that second set.
                reader.NextResult();
                if (reader.HasRows)
                {
                    objAsset.lstAssetDimension = new List<AssetDomainEntity>();
                    while (reader.Read())
                    {
                        // Each dimension row pairs an image ID with its height, width, name, size
                        // and RasterImageId.
                        objAsset.lstAssetDimension.Add(new AssetDomainEntity
                        {
                            ImageHeight = Convert.ToInt32(reader["ImageHeight"]),
                            ImageWidth = Convert.ToInt32(reader["ImageWidth"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageSize = Convert.ToString(reader["ImageSize"]),
                            RasterImageId = Convert.ToInt32(reader["RasterImageId"])

                        });
                    }
                }
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                CloseConnection();
            }

            return objAsset;
        }

        public int AddExhangeUsers(string AssetId, string emailArray, int UserId)
        {
            int result = 0;

            @params = new SqlParameter[4];

            @params[0] = new SqlParameter("@FromUserID", UserId);
            @params[1] = new SqlParameter("@ToEmailIds", emailArray);
            @params[2] = new SqlParameter("@AssetID", AssetId);
            @params[3] = new SqlParameter("@Result", UserId);
            @params[3].Direction = ParameterDirection.Output;
            try
            {
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spAddExchangeUsers, @params);
                // The output value exists only after ExecuteNonQuery completes; a NULL output
                // would make Convert.ToInt32 throw InvalidCastException.
                result = Convert.ToInt32(@params[3].Value);
            }
            finally
            {
                CloseConnection();
            }
            return result;

        }

        /// <summary>
        /// Reads the user-group rights for a task, optionally narrowed by document and draft, from
        /// the first table of a DataSet.
        /// </summary>
        public List<AccessRight> GetAccessRightbyDraft(int taskId, int? documentId, int? draftId)
        {
            List<AccessRight> _AccessRights = new List<AccessRight>();
            @params = new SqlParameter[3];
            @params[0] = new SqlParameter("@TaskId", SqlDbType.BigInt) { Value = taskId };
            // A null documentId or draftId is sent as DBNull.Value, so the procedure receives an
            // explicit SQL NULL rather than an omitted parameter; non-null values are passed as
            // boxed ints.
            @params[1] = new SqlParameter("@DocumentId", SqlDbType.BigInt) { Value = documentId != null ? (object)documentId : DBNull.Value };
            @params[2] = new SqlParameter("@DraftId", draftId != null ? (object)draftId : DBNull.Value);
            try
            {
                OpenConnection();
                DataSet dsRights = ExecuteDataSet(SqlConstants.GetUserGroupRightsByTaskId, @params);
                // A null DataSet, a DataSet with no tables or an empty first table all produce an
                // empty list, and any further tables are ignored.
                if (dsRights != null && dsRights.Tables.Count > 0 && dsRights.Tables[0] != null && dsRights.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in dsRights.Tables[0].Rows)
                    {
                        // UserGroupID stays a string, and NULL flag columns become 0, so a group
                        // with no stored value for a flag ends up with 0 for it.
                        _AccessRights.Add(new AccessRight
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
            }
            finally
            {
                CloseConnection();
            }
            return _AccessRights;
        }

        ///<summary>
        /// Add to cart
        /// </summary>
        /// <param name="objAsset"></param>
        /// <returns></returns>
        public int AddToCart(AssetDomainEntity objAsset)
        {
            // Adds the selected images and raster images of one asset to the user's cart and
            // returns the procedure's @InsertImageCount output.
            int result = 0;
            try
            {
                // lstAsset is replaced with an empty list, and this method never fills it.
                objAsset.lstAsset = new List<AssetDomainEntity>();


                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@UserID", objAsset.UserID);
                @params[1] = new SqlParameter("@AssetID", objAsset.AssetID);
                @params[2] = new SqlParameter("@ImageIDList", objAsset.ImageIDList);
                // The same UserID is sent as the owning user, creator and updater.
                @params[3] = new SqlParameter("@CreatedBy", objAsset.UserID);
                @params[4] = new SqlParameter("@UpdatedBy", objAsset.UserID);
                @params[5] = new SqlParameter("@RasterIDList", objAsset.RasterIDList);
                @params[6] = new SqlParameter("@InsertImageCount", SqlDbType.BigInt); ;
                @params[6].Direction = ParameterDirection.Output;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spInsertCartNew, @params);
                // @InsertImageCount is declared as BigInt, so its Value is a long; Convert.ToInt32
                // throws OverflowException above int.MaxValue and InvalidCastException if the
                // output is NULL.
                result = Convert.ToInt32(@params[6].Value);
                
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                //Close connection
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }

                CloseConnection();
            }
            return result;
        }
        #endregion







    }
}
