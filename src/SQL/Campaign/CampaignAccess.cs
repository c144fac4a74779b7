/*
 * Reads campaign and asset data through stored procedures and maps the returned rows into campaign
 * view models, image lists and asset entities. Each public method builds a new parameter array in
 * the shared @params field and runs a procedure named by a SqlConstants entry through the
 * inherited SqlHelper helpers. It then copies columns by name into entity objects.
 * GetCampaignList, GetCampaignDraftList and GetCampaignDownloadImage load a DataSet and read any
 * output parameters once execution has finished. GetCampaignAllURL and GetCampaignListByStatusID
 * stream through the shared reader field and close both reader and connection in their finally
 * blocks. The connection and transaction are supplied by the caller, so every method runs on
 * whatever connection and transaction the constructor was given.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using FCL;
using Entities;
using Entities.ViewModelEntities;
using Entities.ViewModelEntities.Campaign;
using Entities.ViewModelEntities.Favourite;
using Entities.DomainEntities;
using DAL.Interfaces;
using DAL.Interfaces.Campaign;



namespace DAL.SQL.Campaign
{
    /// <summary>
    /// Campaign data access built on SqlHelper; it holds per-call state in instance fields, so each
    /// call overwrites what the previous one left behind.
    /// </summary>
    class CampaignAccess : SqlHelper, ICampaign
    {
        /// <summary>
        /// Replaced at the start of each method and read again after execution for output values,
        /// so its contents only belong to the call that last assigned it.
        /// </summary>
        private SqlParameter[] @params;
        /// <summary>
        /// Kept as a field so the finally blocks can close it even when mapping throws partway
        /// through the rows.
        /// </summary>
        private SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;
        /// <summary>
        /// Stores the caller's connection and transaction in the inherited properties; this class
        /// creates neither, so commit, rollback and disposal stay with whoever passed them in.
        /// </summary>
        public CampaignAccess(IDbConnection connection, IDbTransaction transaction)
        {
            this.Connection = connection;
            this.Transaction = transaction;
        }
        /// <summary>
        /// Returns the user's campaigns filtered by campaign status and status, together with draft
        /// and published totals that the procedure returns through two output parameters rather
        /// than as rows.
        /// </summary>
        public CampaignViewModelEntity GetCampaignList(CampaignSearchItem objSearchItem)
        {
            CampaignViewModelEntity objCampaignViewModel = new CampaignViewModelEntity();
            List<CampaignBase> lstCampaign = new List<CampaignBase>();
            @params = new SqlParameter[5];
            @params[0] = new SqlParameter("@UserId", objSearchItem.UserId);
            @params[1] = new SqlParameter("@CampaignStatusId", objSearchItem.CampaignStatusID);
            @params[2] = new SqlParameter("@StatusId", objSearchItem.StatusID);
            // Declared BigInt but read back with Convert.ToInt32, so a total above int.MaxValue
            // throws OverflowException, and a DBNull left by the procedure throws
            // InvalidCastException.
            @params[3] = new SqlParameter("@DraftCount", SqlDbType.BigInt);
            @params[3].Direction = ParameterDirection.Output;
            @params[4] = new SqlParameter("@PublishedCount", SqlDbType.BigInt);
            @params[4].Direction = ParameterDirection.Output;
            OpenConnection();
            DataSet objDataSet = this.ExecuteDataSet(SqlConstants.GetCampaignList, @params);
            // With no rows the list stays empty, but the output counts below are still read and
            // assigned.
            if (objDataSet != null && objDataSet.Tables[0] != null && objDataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in objDataSet.Tables[0].Rows)
                {
                    // No column here is checked for DBNull, so a null ID or date, including
                    // PublishedDate, makes Convert throw and aborts the whole call.
                    lstCampaign.Add(new CampaignBase
                    {
                        CampaignID = Convert.ToInt32(dr["CampaignID"]),
                        BUID = Convert.ToInt32(dr["BUID"]),
                        DepartmentID = Convert.ToInt32(dr["DepartmentID"]),
                        DocumentTypeID = Convert.ToInt32(dr["DocumentTypeID"]),
                        CountryID = Convert.ToInt32(dr["CountryID"]),
                        HeroImage = Convert.ToString(dr["HeroImage"]),
                        CalloutImage = Convert.ToString(dr["CalloutImage"]),
                        CreatedOn= Convert.ToDateTime(dr["CreatedOn"]),
                        CampaignName=Convert.ToString(dr["CampaignName"]),
                        PublishedDate = Convert.ToDateTime(dr["PublishedDate"])
                    });



                }

            }
            // Output parameter values are only filled in after ExecuteDataSet has run, which is
            // why they are read at this point and not earlier.
            objCampaignViewModel.DraftCount = Convert.ToInt32(@params[3].Value);
            objCampaignViewModel.PublishedCount = Convert.ToInt32(@params[4].Value);
            objCampaignViewModel.lstCampaign = lstCampaign;
            return objCampaignViewModel;
        }
        /// <summary>
        /// Returns one page of the user's campaigns, sorted and filtered by keyword, with the
        /// procedure's total match count returned through an output parameter for the pager.
        /// </summary>
        public CampaignViewModelEntity GetCampaignDraftList(CampaignSearchItem objSearch)
        {

            CampaignViewModelEntity objCampaignViewModel = new CampaignViewModelEntity();
            List<CampaignBase> lstCampaign = new List<CampaignBase>();
            @params = new SqlParameter[7];
            @params[0] = new SqlParameter("@UserId", objSearch.UserId);
            @params[1] = new SqlParameter("@PageIndex", objSearch.PageIndex);
            @params[2] = new SqlParameter("@PageSize", objSearch.PageSize);
            @params[3] = new SqlParameter("@SortBy", objSearch.SortBy);
            @params[4] = new SqlParameter("@SortOrder", objSearch.SortOrder);
            // Trim is called directly, so SearchKeywords must not be null; an all-space keyword
            // reaches the procedure as an empty string.
            @params[5] = new SqlParameter("@SearchKeyword", objSearch.SearchKeywords.Trim());
            @params[6] = new SqlParameter("@TotalCount", SqlDbType.BigInt);
            @params[6].Direction = ParameterDirection.Output;
            // Unlike GetCampaignList, this method does not call OpenConnection itself.
            DataSet objDataSet = this.ExecuteDataSet(SqlConstants.GetCampaignDraftList, @params);
            if (objDataSet != null && objDataSet.Tables[0] != null && objDataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in objDataSet.Tables[0].Rows)
                {
                    // CalloutImage becomes a relative path "Campaign/{CampaignID}/{file}", for
                    // example CampaignID 42 and "a.png" give "Campaign/42/a.png", while HeroImage
                    // keeps the bare file name. A null PublishedByUserName becomes "" and a null
                    // PublishedDate becomes 1 January 1900. Day and month in "1-1-1900" are both
                    // 1, so either date order parses the same.
                    lstCampaign.Add(new CampaignBase
                    {
                        CampaignID = Convert.ToInt32(dr["CampaignID"]),
                        BUID = Convert.ToInt32(dr["BUID"]),
                        DepartmentID = Convert.ToInt32(dr["DepartmentID"]),
                        DocumentTypeID = Convert.ToInt32(dr["DocumentTypeID"]),
                        CountryID = Convert.ToInt32(dr["CountryID"]),
                        HeroImage = Convert.ToString(dr["HeroImage"]),
                        CalloutImage = "Campaign/" + (Convert.ToInt32(dr["CampaignID"])) + "/" + (Convert.ToString(dr["CalloutImage"])),
                        CreatedOn = Convert.ToDateTime(dr["CreatedOn"]),
                        CampaignName = Convert.ToString(dr["CampaignName"]),
                        PublishedBy = Convert.ToInt32(dr["PublishedById"]),
                        PublishedByUserName = dr["PublishedByUserName"] == DBNull.Value ? "" : Convert.ToString(dr["PublishedByUserName"]),
                        PublishedDate = dr["PublishedDate"] == DBNull.Value ? Convert.ToDateTime("1-1-1900") : Convert.ToDateTime(dr["PublishedDate"]),
                        CampaignStatusName = Convert.ToString(dr["CampaignStatusName"]),
                        CampaignNo = Convert.ToString(dr["CampaignNo"]),
                        CountryName = Convert.ToString(dr["CountryName"]),
                        BUName = Convert.ToString(dr["BUName"]),
                        DepartmentName = Convert.ToString(dr["DepartmentName"]),
                        CreatedByUserName = Convert.ToString(dr["CreatedByUserName"]),
                        CreatedById = Convert.ToInt32(dr["CreatedById"])
                    });
                }
            }
            // The pager echoes the request's paging and sorting values and adds the total taken
            // from the @TotalCount output parameter.
            objCampaignViewModel.Pagger = new Pagger
            {
                TotalRecords = Convert.ToInt32(@params[6].Value),
                PageIndex = objSearch.PageIndex,
                PageSize = objSearch.PageSize,
                SortBy = objSearch.SortBy,
                SortOrder = objSearch.SortOrder,
            };
            objCampaignViewModel.lstCampaign = lstCampaign;
            return objCampaignViewModel;
        }
        /// <summary>
        /// Loads a campaign's name and the high-resolution asset images attached to it. The first
        /// result table holds campaign rows and the second holds image rows.
        /// </summary>
        public CampaignBase GetCampaignDownloadImage(int CampaignID, int UserID)
        {
            CampaignBase objCampaign = new CampaignBase();
            List<CampaignImage> lstAssetImage = new List<CampaignImage>();
            @params = new SqlParameter[2];
            @params[0] = new SqlParameter("@CampaignID", CampaignID);
            @params[1] = new SqlParameter("@UserID", UserID);
            this.OpenConnection();
            DataSet objDataSet = this.ExecuteDataSet(SqlConstants.GetImagesInCampaign, @params);
            if (objDataSet != null && objDataSet.Tables[0] != null && objDataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow drCampaign in objDataSet.Tables[0].Rows)
                {
                    CampaignImage objHeroImage = new CampaignImage();
                    CampaignImage objCallOutImage = new CampaignImage();
                    objHeroImage.CampaignId = drCampaign["CampaignID"] == DBNull.Value ? 0 : Convert.ToInt32(drCampaign["CampaignID"]);
                    objCallOutImage.CampaignId = drCampaign["CampaignID"] == DBNull.Value ? 0 : Convert.ToInt32(drCampaign["CampaignID"]);
                    objHeroImage.ImageName = Convert.ToString(drCampaign["HeroImage"]);
                    objCallOutImage.ImageName = Convert.ToString(drCampaign["CallOutImage"]);
                    objHeroImage.ImagePath = "Campaign/" + Convert.ToInt32(drCampaign["CampaignID"]) + "/" + Convert.ToString(drCampaign["HeroImage"]);
                    objCallOutImage.ImagePath = "Campaign/" + Convert.ToInt32(drCampaign["CampaignID"]) + "/" + Convert.ToString(drCampaign["CallOutImage"]);
                    objCallOutImage.ImageId = 100100;
                    objCallOutImage.ImageId =100101;
                    // Assigned on every campaign row, so if several rows come back, the name from
                    // the last row is the one kept.
                    objCampaign.CampaignName = Convert.ToString(drCampaign["CampaignName"]);
                    // This check sits inside the loop over table 0, so every image row in table 1
                    // is added once for each campaign row; two campaign rows yield each image
                    // twice.
                    if (objDataSet.Tables[1] != null && objDataSet.Tables[1].Rows.Count > 0)
                    {
                        

                        foreach (DataRow dr in objDataSet.Tables[1].Rows)
                        {
                            CampaignImage objCampaignHighresImage = new CampaignImage();
                            objCampaignHighresImage.AssetId = Convert.ToString(dr["AssetID"]);
                            objCampaignHighresImage.Size = Convert.ToString(dr["Size"]);
                            objCampaignHighresImage.ImageName = Convert.ToString(dr["ImageName"]);
                            // Builds the path
                            // BUID/CountryID/DepartmentID/DocumentTypeID/AssetID/ImageName, for
                            // example 1/2/3/4/A10/pic.jpg.
                            objCampaignHighresImage.ImagePath = Convert.ToInt32(dr["BUID"]) + "/" + Convert.ToInt32(dr["CountryID"]) + "/" + Convert.ToInt32(dr["DepartmentID"]) + "/" + Convert.ToInt32(dr["DocumentTypeID"]) + "/" + Convert.ToString(dr["AssetID"]) + "/" + Convert.ToString(dr["ImageName"]);
                            objCampaignHighresImage.AssetName = Convert.ToString(dr["AssetName"]);
                            objCampaignHighresImage.ImageId = Convert.ToInt32(dr["ImageID"]);
                            // The campaign ID comes from the outer campaign row, not the image
                            // row.
                            objCampaignHighresImage.CampaignId = Convert.ToInt32(drCampaign["CampaignID"]);
                            objCampaignHighresImage.Height = Convert.ToInt32(dr["height"]);
                            objCampaignHighresImage.Width = Convert.ToInt32(dr["width"]);
                            objCampaignHighresImage.VersionNo = Convert.ToString(dr["VersionNo"]);
                            // Uses the same prefix as ImagePath, but the last segment is the
                            // version number instead of the file name, for example 1/2/3/4/A10/2.
                            objCampaignHighresImage.AssetImagePath = Convert.ToInt32(dr["BUID"]) + "/" + Convert.ToInt32(dr["CountryID"]) + "/" + Convert.ToInt32(dr["DepartmentID"]) + "/" + Convert.ToInt32(dr["DocumentTypeID"]) + "/" + Convert.ToString(dr["AssetID"]) + "/" + objCampaignHighresImage.VersionNo;
                            lstAssetImage.Add(objCampaignHighresImage);
                        }
                        
                    }
                }

            }
            // Assigned even when no rows matched, so callers get an empty list instead of null.
            objCampaign.lstAssetImage = lstAssetImage;


            return objCampaign;
        }
        /// <summary>
        /// Fills the supplied entity with one page of assets for the given unique campaign name and
        /// returns the same object it was given.
        /// </summary>
        public AssetDomainEntity GetCampaignAllURL(AssetDomainEntity objAsset)
        {
            try
            {
                // Any list already on the entity is discarded, so results never build up across
                // calls.
                objAsset.lstAsset = new List<AssetDomainEntity>();
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@PageIndex", objAsset.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objAsset.PageSize);
                @params[2] = new SqlParameter("@SortBy", objAsset.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objAsset.SortOrder);
                @params[4] = new SqlParameter("@UniqueCampaignName", (objAsset.UniqueCampaignName));

                this.OpenConnection();
                // The cast requires the helper to hand back a SqlDataReader; any other reader type
                // throws InvalidCastException here.
                this.reader = (SqlDataReader)this.ExecuteReader(SqlConstants.spGetAllAssetsByURL, @params);

                if (this.reader.HasRows)
                {
                    while (this.reader.Read())
                    {
                        // Every row carries the same total, so the outer entity ends up with the
                        // last row's value; with no rows, TotalRecords keeps whatever the caller
                        // set.
                        objAsset.TotalRecords = Convert.ToInt32(this.reader["TotalRecords"]);
                        objAsset.lstAsset.Add(new AssetDomainEntity
                        {
                            TotalRecords = Convert.ToInt32(this.reader["TotalRecords"]),
                            BUID = Convert.ToInt32(this.reader["BUID"]),
                            CountryID = Convert.ToInt32(this.reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(this.reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(this.reader["DocumentTypeID"]),
                            AssetName = Convert.ToString(this.reader["AssetName"]),
                            AssetID = Convert.ToString(this.reader["AssetID"]),
                            Type = this.reader["Type"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["Type"]),
                            ImageID = Convert.ToInt32(this.reader["ImageID"]),
                            ImageName = Convert.ToString(this.reader["ImageName"]),
                            ImageSize = this.reader["ImageSize"] == DBNull.Value ? string.Empty : Convert.ToString(this.reader["ImageSize"]),
                            ExtensionID = Convert.ToInt32(this.reader["ExtensionID"]),
                            Extension = this.reader["Extension"] == DBNull.Value ? string.Empty : Convert.ToString(this.reader["Extension"]),
                            DefaultImageID = this.reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["DefaultImageID"]),
                            CreatedOn = Convert.ToDateTime(this.reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(this.reader["CreatedBy"]),
                            UpdatedOn = this.reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(this.reader["UpdatedOn"]),
                            UpdatedBy = this.reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["UpdatedBy"]),
                            DocumentTypeName = this.reader["DocumentTypeName"] == DBNull.Value ? string.Empty : Convert.ToString(this.reader["DocumentTypeName"]),
                            AssetNo = this.reader["AssetNo"] == DBNull.Value ? 0 : Convert.ToInt64(this.reader["AssetNo"]),
                            DocumentID = Convert.ToInt32(this.reader["DocumentID"]),
                            VersionNo = Convert.ToString(this.reader["VersionNo"])
                        });
                    }
                }
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace; the finally block below still runs
                // first.
                throw;
            }
            finally
            {
                // The null and IsClosed checks cover a failure before the reader is assigned, when
                // the field may still hold an earlier call's already-closed reader.
                if (this.reader != null && !this.reader.IsClosed)
                {
                    this.reader.Close();
                }

                // Closes the connection whatever the outcome, so a caller that relies on one open
                // connection across several calls must reopen it afterwards.
                this.CloseConnection();
            }

            return objAsset;
        }
        /// <summary>
        /// Returns a page of campaigns for the user and status, plus a flat list of thumbnail
        /// images from a second result set. Each image is linked to its campaign only through
        /// CampaignId.
        /// </summary>
        public CampaignViewModelEntity GetCampaignListByStatusID(CampaignSearchItem objSearch)
        {
            CampaignViewModelEntity objCampaignViewModel = new CampaignViewModelEntity();
            // Created up front so the campaign list is never null. lstImageAsset, by contrast, is
            // assigned only when the second result set has rows.
            objCampaignViewModel.lstCampaignWithImages = new List<CampaignBase>();

            try
            {
                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@UserId", objSearch.UserId);
                @params[1] = new SqlParameter("@CampaignStatusId", objSearch.CampaignStatusID);
                @params[2] = new SqlParameter("@StatusId", objSearch.StatusID);
                @params[3] = new SqlParameter("@PageIndex", objSearch.PageIndex);
                @params[4] = new SqlParameter("@PageSize", objSearch.PageSize);
                // The @SortBy parameter takes its value from PageSortBy, not from SortBy.
                @params[5] = new SqlParameter("@SortBy", objSearch.PageSortBy);
                @params[6] = new SqlParameter("@SortOrder", objSearch.SortOrder);
                this.OpenConnection();
                this.reader = (SqlDataReader)this.ExecuteReader(SqlConstants.GetCampaignListByStatus, @params);

                if (this.reader.HasRows)
                {
                    while (this.reader.Read())
                    {
                        // None of these columns is checked for DBNull, so a campaign row with a
                        // null ExpirationOn, PublishedDate or PublishedById makes the whole call
                        // throw. CalloutImage gets the same "Campaign/{id}/{file}" prefix as in
                        // the draft list.
                        objCampaignViewModel.lstCampaignWithImages.Add(new CampaignBase
                        {
                            TotalRecords = Convert.ToInt32(this.reader["TotalRecords"]),
                            CampaignID = Convert.ToInt32(this.reader["CampaignID"]),
                            BUID = Convert.ToInt32(this.reader["BUID"]),
                            CountryID = Convert.ToInt32(this.reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(this.reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(this.reader["DocumentTypeID"]),
                            CampaignName = Convert.ToString(this.reader["CampaignName"]),
                            HeroImage = Convert.ToString(this.reader["HeroImage"]),
                            CalloutImage =  "Campaign/" +Convert.ToString( Convert.ToInt32(this.reader["CampaignID"])) + "/" + Convert.ToString(this.reader["CalloutImage"]),
                            PublishedBy = Convert.ToInt32(this.reader["PublishedById"]),
                            PublishedByUserName = Convert.ToString(this.reader["PublishedByUserName"]),
                            CreatedOn =Convert.ToDateTime(this.reader["CreatedOn"]),
                            CreatedBy=Convert.ToInt32(this.reader["CreatedById"]),
                            CreatedByUserName=Convert.ToString(this.reader["CreatedByUserName"]),
                            ExpireDate = Convert.ToDateTime(this.reader["ExpirationOn"]),
                            CampaignStatusName = Convert.ToString(this.reader["CampaignStatusName"]),
                            CampaignStatusID = Convert.ToInt32(this.reader["CampaignStatusID"]),
                            PublishedDate = Convert.ToDateTime(this.reader["PublishedDate"]),
                            CampaignNo = Convert.ToString(this.reader["CampaignNo"])                        
                        });
                    }

                }

                 // Moves the reader to the image result set. This works only after the campaign
                 // rows have been read to the end, because a data reader is forward-only.
                 this.reader.NextResult();

                 if (this.reader.HasRows)
                 {
                     objCampaignViewModel.lstImageAsset = new List<CampaignImage>();

                     while (this.reader.Read())
                     {
                         // ImagePath points at a thumbnail file:
                         // BUID/CountryID/DepartmentID/DocumentTypeID/AssetID/thumbnail_{ImageName},
                         // for example 1/2/3/4/A10/thumbnail_pic.jpg.
                         objCampaignViewModel.lstImageAsset.Add(new CampaignImage
                         {
                             ImageId = Convert.ToInt32(this.reader["ImageID"]),
                             AssetId = Convert.ToString(this.reader["AssetID"]),
                             ImageName = Convert.ToString(this.reader["ImageName"]),
                             Size = Convert.ToString(this.reader["Size"]),
                             Height = Convert.ToInt32(this.reader["Height"]),
                             Width = Convert.ToInt32(this.reader["Width"]),
                             ImagePath = Convert.ToString(this.reader["BUID"]) + "/" + Convert.ToString(this.reader["CountryID"]) + "/" + Convert.ToString(this.reader["DepartmentID"]) + "/" + Convert.ToString(this.reader["DocumentTypeID"]) + "/" + Convert.ToString(this.reader["AssetID"]) + "/thumbnail_" + Convert.ToString(this.reader["ImageName"]),
                             CampaignId=Convert.ToInt32(this.reader["CampaignID"])
                         });
                     }

                 }

            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // As in GetCampaignAllURL, the reader is closed before the connection, and both
                // are released even when mapping throws.
                if (this.reader != null && !this.reader.IsClosed)
                {
                    this.reader.Close();
                }

                this.CloseConnection();
            }
            return objCampaignViewModel;
        }
    }
}
