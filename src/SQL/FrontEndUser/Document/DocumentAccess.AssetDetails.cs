/*
 * Reads asset, image, metadata, draft comment and cart data through stored procedures and maps
 * each row into domain entities. Every method follows the same sequence: fill the shared @params
 * array, call OpenConnection, run ExecuteReader with a SqlConstants procedure name, copy columns
 * into new objects, and call CloseConnection in a finally block. The @params and reader fields are
 * reused by every call, so each call overwrites what the previous one left there, and calls on one
 * instance must not overlap. Columns guarded with a DBNull check fall back to 0, string.Empty or
 * DateTime.MinValue; unguarded columns throw if the procedure returns NULL.
 */
using System;
using System.Data.SqlClient;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.DomainEntities;
using FCL;
using System.Collections.Generic;


namespace DAL.SQL.FrontEndUser.Document
{
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        #region PublicMethods

        /// <summary>
        /// Returns one page of comments for a draft, with paging and sorting done by the procedure
        /// from the five values taken off objDoc.
        /// </summary>
        public List<CommentDetails> GetDraftCommentList(DocumentDetails objDoc)
        {
            // Created before the query so that a draft with no comments yields an empty list
            // rather than null.
            List<CommentDetails> lstComment = new List<CommentDetails>();
            try
            {
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@DraftID", objDoc.DraftID);
                @params[1] = new SqlParameter("@PageIndex", objDoc.CurrentPageIndex);
                @params[2] = new SqlParameter("@PageSize", objDoc.PageSize);
                @params[3] = new SqlParameter("@SortBy", objDoc.SortBy);
                @params[4] = new SqlParameter("@SortOrder", objDoc.SortOrder);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDraftCommentList, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // CommentsID is filled from the AssignedDraftUserID column, and PostedBy
                        // from CommentBy, so the entity names differ from the result-set names.
                        lstComment.Add(new CommentDetails()
                        {
                            CommentsID = Convert.ToInt32(reader["AssignedDraftUserID"]),
                            PostedBy = Convert.ToString(reader["CommentBy"]),
                            Comment = Convert.ToString(reader["Comment"]),
                            CommentGivenTo = Convert.ToString(reader["CommentGivenTo"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"])
                        });
                    }
                }
                // Returned inside the try; the finally block still runs and closes the connection
                // before the caller receives the list.
                return lstComment;
            }
            finally
            {
                CloseConnection();
            }

        }

        /// <summary>
        /// Get Asset MetaData By DocumentID
        /// </summary>
        /// <returns></returns>
        public DocumentMetadataDomainEntity GetAssetMetadataByDocumentID(int DocumentID)
        {
            // Always returns an entity; if no rows come back, DocumentMetaData is an empty list.
            DocumentMetadataDomainEntity domaindet = new DocumentMetadataDomainEntity();
            try
            {
                domaindet.DocumentMetaData = new List<MetadataDetailsDomainEntity>();
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentID", DocumentID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAssetMetaDatabyID, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // GroupID takes the DocumentID column, CtrlValue takes MetadataValue and
                        // IsCatalog takes the integer MetadataFlag; none of these columns is
                        // NULL-checked.
                        domaindet.DocumentMetaData.Add(new MetadataDetailsDomainEntity()
                        {
                            GroupID = Convert.ToInt32(reader["DocumentID"]),
                            MetaDataName = Convert.ToString(reader["MetadataName"]),
                            Metadatatype = Convert.ToString(reader["MetadataType"]),
                            CtrlValue = Convert.ToString(reader["MetadataValue"]),
                            IsCatalog = Convert.ToInt32(reader["MetadataFlag"])
                        });

                    }
                }
            }
            finally
            {
                // Unlike GetDraftCommentList, the reader is closed explicitly before the
                // connection.
                if (reader != null) reader.Close();
                CloseConnection();
            }
            return domaindet;
        }

        /// <summary>
        /// To Get Details of all the images.
        /// </summary>
        /// <returns></returns>
        public AssetDomainEntity GetAssetListByAssetID(AssetDomainEntity objAsset)
        {
            // Adds rows to objAsset.lstAsset without creating it, so the caller must supply an
            // initialised list; any entries already in it are kept, and the new rows are appended
            // after them.
            try
            {
                @params = new SqlParameter[1];
                // The whole AddedAssetList value is sent as one parameter, and the procedure
                // decides which assets it selects.
                @params[0] = new SqlParameter("@AddedAssetList", objAsset.AddedAssetList);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAssetListByAssetID, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Type, ImageSize, Extension, DefaultImageID, UpdatedOn, UpdatedBy,
                        // DocumentTypeName and AssetNo get defaults on NULL, for example UpdatedOn
                        // becomes DateTime.MinValue. ExtensionID is not guarded here, unlike in
                        // GetAssetsImagesByAssetID.
                        objAsset.lstAsset.Add(new AssetDomainEntity()
                        {
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            Type = reader["Type"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Type"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageSize = (reader["ImageSize"] == DBNull.Value ? string.Empty : Convert.ToString(reader["ImageSize"])),
                            ExtensionID = Convert.ToInt32(reader["ExtensionID"]),
                            Extension = (reader["Extension"] == DBNull.Value ? string.Empty : Convert.ToString(reader["Extension"])),
                            DefaultImageID = (reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DefaultImageID"])),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = (reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["UpdatedOn"])),
                            UpdatedBy = (reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(reader["UpdatedBy"])),
                            DocumentTypeName = (reader["DocumentTypeName"] == DBNull.Value ? string.Empty : Convert.ToString(reader["DocumentTypeName"])),
                            AssetNo = (reader["AssetNo"] == DBNull.Value ? 0 : Convert.ToInt64(reader["AssetNo"])),

                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            Status = Convert.ToInt32(reader["Status"])
                        });
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged so the original stack trace reaches the caller; only the
                // finally cleanup is added.
                throw;
            }
            finally
            {
                // The IsClosed check skips closing a reader that is already closed.
                if (reader != null && !reader.IsClosed) reader.Close();
                CloseConnection();
            }
            return objAsset;
        }

        /// <summary>
        /// Get Details of all the images depending on Asset ID.
        /// </summary>
        /// <param name="objAsset"></param>
        /// <returns></returns>
        public AssetDomainEntity GetAssetsImagesByAssetID(AssetDomainEntity objAsset)
        {
            try
            {
                // Any list on the incoming object is replaced, so the result holds only this
                // asset's images.
                objAsset.lstAsset = new List<AssetDomainEntity>();

                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@AssetID", objAsset.AssetID);

                OpenConnection();
                // The procedure returns two result sets: image rows first, then dimension rows
                // read after NextResult.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAssetsImagesByAssetID, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // IsArchived is filled from the IsAdded column, not from an archive flag.
                        objAsset.lstAsset.Add(new AssetDomainEntity()
                        {
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            Type = reader["Type"] == DBNull.Value ? 0 : Convert.ToInt32(reader["Type"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageSize = (reader["ImageSize"] == DBNull.Value ? string.Empty : Convert.ToString(reader["ImageSize"])),
                            ExtensionID = (reader["ExtensionID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["ExtensionID"])),
                            Extension = (reader["Extension"] == DBNull.Value ? string.Empty : Convert.ToString(reader["Extension"])),
                            DefaultImageID = (reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["DefaultImageID"])),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = (reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(reader["UpdatedOn"])),
                            UpdatedBy = (reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(reader["UpdatedBy"])),
                            ImageHeight = Convert.ToInt32(reader["ImageHeight"]),
                            ImageWidth = Convert.ToInt32(reader["ImageWidth"]),
                            ImageCategoryID = Convert.ToInt32(reader["ImageCategoryID"]),
                            VersionNo = GetStringValue(reader, "VersionNo"),
                            IsArchived = Convert.ToInt32(reader["IsAdded"]) //Used for checking if image is not a part of a package and is added in some package.
                        });
                    }
                }
                // Advances to the second result set; the first must be fully read by the loop
                // above before this point.
                reader.NextResult();
                // lstAssetDimension is created only when the second set has rows; otherwise it
                // keeps whatever value the incoming object had.
                if (reader.HasRows)
                {
                    objAsset.lstAssetDimension = new List<AssetDomainEntity>();
                    while (reader.Read())
                    {
                        // In this second set ImageSize and every other column are read without
                        // DBNull checks, and RasterImageId is taken only from here.
                        objAsset.lstAssetDimension.Add(new AssetDomainEntity()
                        {
                            ImageHeight = Convert.ToInt32(reader["ImageHeight"]),
                            ImageWidth = Convert.ToInt32(reader["ImageWidth"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageSize = Convert.ToString(reader["ImageSize"]),
                            RasterImageId = Convert.ToInt32(reader["RasterImageId"]),
                            IsArchived = Convert.ToInt32(reader["IsAdded"]) //Used for checking if image is not a part of a package and is added in some package.
                        });
                    }
                }
            }

            finally
            {
                if (reader != null && !reader.IsClosed) reader.Close();
                CloseConnection();
            }
            return objAsset;
        }

        /// <summary>
        ///  To Get Image in the Cart By UserID..
        /// </summary>
        /// <param name="UserID">User ID.</param>
        /// <returns>Asset Domain Entity Collection.</returns>
        public AssetDomainEntity GetCartImageList(int UserID)
        {
            // Needs no incoming entity; it builds a new container whose lstAsset is empty when the
            // user's cart has no rows.
            try
            {
                AssetDomainEntity objAsset = new AssetDomainEntity();
                objAsset.lstAsset = new List<AssetDomainEntity>();

                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@UserID", UserID);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllCartImageList, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each row becomes one cart entry, and FolderPath is filled from the
                        // Imagepath column.
                        objAsset.lstAsset.Add(new AssetDomainEntity()
                        {
                            CartID = Convert.ToInt32(reader["CartID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            FolderPath = Convert.ToString(reader["Imagepath"])
                        });
                    }
                }
                // The return runs before the finally block, which then closes the connection.
                return objAsset;
            }
            finally
            {
                CloseConnection();
            }
        }

        #endregion
    }
}
