/*
 * Reads campaign assets, campaign details and cascading lookup lists from SQL Server stored
 * procedures, and copies the rows onto the domain entity passed in, which is then returned. Each
 * method puts its parameters into the shared @params member and opens the connection. It runs a
 * procedure through the base helper, converts each row with Convert calls, and closes the reader
 * and then the connection in finally. Because reader and @params live on the instance rather than
 * in locals, calls on one instance must run one at a time. The three GetDataBy methods form a
 * cascade in which the business unit, country and department choices each narrow the next list.
 * CreatePublicUrl instead splits a "path:flag" string into two comma lists and runs a non-query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DAL;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.DomainEntities;
using System.IO;
using System.Data.SqlClient;
using System.Data;

namespace DAL.SQL.FrontEndUser.Document
{
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        #region IResourceAccess Members
        /// <summary>
        /// Method for Retrieve all assets of campaign.
        /// </summary>
        /// <param name="objAsset"></param>
        /// <returns></returns>
        public AssetDomainEntity GetCampaignAllAssets(AssetDomainEntity objAsset)
        {
            // The catch below only rethrows, so a database or conversion error reaches the caller
            // unchanged, and the finally block has already closed the reader and the connection.
            try
            {
                // lstAsset is replaced on every call, so rows from an earlier call on the same
                // entity are dropped, and a campaign with no assets comes back with an empty list
                // rather than null.
                objAsset.lstAsset = new List<AssetDomainEntity>();
                // Paging and sorting are done by the procedure: CurrentPageIndex, PageSize, SortBy
                // and SortOrder are passed through as given, and this method only copies back
                // whatever page of rows it returns.
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@PageIndex", objAsset.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objAsset.PageSize);
                @params[2] = new SqlParameter("@SortBy", objAsset.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objAsset.SortOrder);
                @params[4] = new SqlParameter("@CampaignID", objAsset.CampaignID);

                // The connection is opened inside try, so CloseConnection in finally still runs
                // when opening or executing fails.
                OpenConnection();
                // The procedure's parameter names must match the five names above exactly, since
                // parameters are bound by name rather than by position.
                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.spGetAllAssetsByCompaignID, @params);
                // With no rows the loop is skipped and the parent's TotalRecords keeps whatever
                // value it had on input; it is not reset to 0.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Every row carries the same TotalRecords count for the whole result, so
                        // overwriting it on each row leaves the full total on the parent for the
                        // pager, not the page's own count.
                        objAsset.TotalRecords = Convert.ToInt32(reader["TotalRecords"]);
                        // Only columns wrapped in a DBNull test get a default (0, empty string or
                        // DateTime.MinValue). A NULL in an unguarded numeric or date column such
                        // as BUID, ImageID or CreatedOn makes Convert throw InvalidCastException,
                        // which is rethrown to the caller. Unguarded string columns such as
                        // AssetName or VersionNo become empty strings, because Convert.ToString of
                        // DBNull returns an empty string.
                        objAsset.lstAsset.Add(new AssetDomainEntity()
                        {
                            TotalRecords = Convert.ToInt32(reader["TotalRecords"]),
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            Type =(reader["Type"] == DBNull.Value) ? 0 :Convert.ToInt32(reader["Type"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageSize = (reader["ImageSize"] == DBNull.Value) ? string.Empty :Convert.ToString(reader["ImageSize"]),
                            ExtensionID = Convert.ToInt32(reader["ExtensionID"]),
                            Extension = (reader["Extension"] == DBNull.Value) ? string.Empty :Convert.ToString(reader["Extension"]),
                            DefaultImageID = (reader["DefaultImageID"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["DefaultImageID"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = (reader["UpdatedOn"] == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime((reader["UpdatedOn"])),
                            UpdatedBy = (reader["UpdatedBy"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["UpdatedBy"]),
                            DocumentTypeName = (reader["DocumentTypeName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["DocumentTypeName"]),
                            AssetNo = (reader["AssetNo"] == DBNull.Value) ? 0 : Convert.ToInt64(reader["AssetNo"]),
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            VersionNo=Convert.ToString(reader["VersionNo"])

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // A bare throw keeps the original exception and stack trace; nothing is logged or
                // wrapped here.
                throw;
            }
            finally
            {
                // Because reader is kept on the instance, it may still hold an already closed
                // reader from an earlier call if this call failed before ExecuteReader assigned
                // it; the IsClosed test skips closing it again.
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                CloseConnection();
                
            }
            
            // The same object that was passed in is returned after being filled in place, so the
            // caller's reference already holds the results.
            return objAsset;
        }
        /// <summary>
        /// Method for retrieve all assets for the campaign
        /// </summary>
        /// <param name="objAsset"></param>
        /// <returns></returns>
        public AssetDomainEntity GetAllCampainAssetList(AssetDomainEntity objAsset)
        {
            try
            {
                // The list is created fresh here, so repeated calls on one entity do not pile up
                // rows.
                objAsset.lstAsset = new List<AssetDomainEntity>();
                // No paging parameters are sent, so the procedure returns the whole filtered list,
                // and this method never sets TotalRecords.
                @params = new SqlParameter[8];
                // UserID together with BUID, CountryID and DepartmentID (sent as @DeptID) are
                // passed through as they are; any narrowing by them happens in the procedure.
                @params[0] = new SqlParameter("@UserID", objAsset.UserID);
                @params[1] = new SqlParameter("@SortBy", objAsset.SortBy);
                @params[2] = new SqlParameter("@SortOrder", objAsset.SortOrder);
                @params[3] = new SqlParameter("@BUID", objAsset.BUID);
                @params[4] = new SqlParameter("@CountryID", objAsset.CountryID);
                @params[5] = new SqlParameter("@DeptID", objAsset.DepartmentID);
                // This parameter is created with a type but no value, so the procedure sees it as
                // unset whatever DocumentTypeID the caller holds.
                @params[6] = new SqlParameter("@DocTypeID", SqlDbType.BigInt);
                // AddedAssetList is expected to begin with a separator, as in ",12,15";
                // Substring(1) drops that first character so the procedure receives "12,15". A
                // null or empty list is sent as an empty string.
                @params[7] = new SqlParameter("@AddedAssetList", (string.IsNullOrEmpty(objAsset.AddedAssetList)) ? string.Empty : objAsset.AddedAssetList.Substring(1));

                // Opening happens after every parameter is built, so a failure in Substring above
                // occurs before any connection is opened.
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader("spGetAllCampaignAssetList_adesh", @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Unlike GetCampaignAllAssets, each row here reads an unguarded Status
                        // column and reads neither TotalRecords nor VersionNo. Those two stay at
                        // their defaults on the child entities.
                        objAsset.lstAsset.Add(new AssetDomainEntity()
                        {
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            Type = (reader["Type"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["Type"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageSize = (reader["ImageSize"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["ImageSize"]),
                            ExtensionID = Convert.ToInt32(reader["ExtensionID"]),
                            Extension = (reader["Extension"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["Extension"]),
                            DefaultImageID = (reader["DefaultImageID"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["DefaultImageID"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = (reader["UpdatedOn"] == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime((reader["UpdatedOn"])),
                            UpdatedBy = (reader["UpdatedBy"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["UpdatedBy"]),
                            DocumentTypeName = (reader["DocumentTypeName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["DocumentTypeName"]),
                            AssetNo = (reader["AssetNo"] == DBNull.Value) ? 0 : Convert.ToInt64(reader["AssetNo"]),
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            Status =Convert.ToInt32(reader["Status"])
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows unchanged after the finally block closes the reader and connection.
                throw;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            // Returns the input entity with lstAsset filled.
            return objAsset;
        }

        /// <summary>
        /// Unlike the other list methods, this one does not create lstAsset, so the caller must set
        /// it beforehand; otherwise the first row throws NullReferenceException to the caller.
        /// </summary>
        public AssetDomainEntity GetAllEditCampainAssetList(AssetDomainEntity objAsset)
        {
            try
            {
                // This variant looks up by CampaignID instead of business unit, country,
                // department and the already-added list, and sends no paging parameters.
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@UserID", objAsset.UserID);
                @params[1] = new SqlParameter("@SortBy", objAsset.SortBy);
                @params[2] = new SqlParameter("@SortOrder", objAsset.SortOrder);
                @params[3] = new SqlParameter("@CampaignID", objAsset.CampaignID);
               

                OpenConnection();
                // The procedure is named by a literal here rather than through FCL.SqlConstants,
                // so a rename in the database must be matched in this string.
                reader = (SqlDataReader)ExecuteReader("spGetAllEditCampaignAssetList_adesh", @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Rows are appended to the list the caller supplied, so calling twice with
                        // the same entity and an unchanged list returns each asset twice.
                        objAsset.lstAsset.Add(new AssetDomainEntity()
                        {
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            AssetName = Convert.ToString(reader["AssetName"]),
                            AssetID = Convert.ToString(reader["AssetID"]),
                            Type = (reader["Type"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["Type"]),
                            ImageID = Convert.ToInt32(reader["ImageID"]),
                            ImageName = Convert.ToString(reader["ImageName"]),
                            ImageSize = (reader["ImageSize"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["ImageSize"]),
                            ExtensionID = Convert.ToInt32(reader["ExtensionID"]),
                            Extension = (reader["Extension"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["Extension"]),
                            DefaultImageID = (reader["DefaultImageID"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["DefaultImageID"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = (reader["UpdatedOn"] == DBNull.Value) ? DateTime.MinValue : Convert.ToDateTime((reader["UpdatedOn"])),
                            UpdatedBy = (reader["UpdatedBy"] == DBNull.Value) ? 0 : Convert.ToInt32(reader["UpdatedBy"]),
                            DocumentTypeName = (reader["DocumentTypeName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["DocumentTypeName"]),
                            AssetNo = (reader["AssetNo"] == DBNull.Value) ? 0 : Convert.ToInt64(reader["AssetNo"]),
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            Status = Convert.ToInt32(reader["Status"])
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows unchanged; a NullReferenceException from a missing lstAsset also leaves
                // by this path.
                throw;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            // Returns the caller's entity with its own list extended.
            return objAsset;
        }
        /// <summary>
        /// Method for retrieve campaign details for particular compaign
        /// </summary>
        /// <param name="objAsset"></param>
        /// <returns></returns>
        public AssetDomainEntity GetCampaignDetailsByID(AssetDomainEntity objAsset)
        {
            try
            {

                // lstAsset is reset here even though this method fills only the campaign fields
                // and lstCampaignMetadata.
                objAsset.lstAsset = new List<AssetDomainEntity>();
                // The campaign is looked up by CampaignID alone, with no user filter, unlike
                // GetInfoByURL.
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@CampaignID", objAsset.CampaignID);

                OpenConnection();
                // The reader must stay open across both result sets, because the metadata set is
                // read from the same reader after NextResult.
                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.spGetCompaignByID, @params);
                if (reader.HasRows)
                {
                    // If more than one row comes back, each row overwrites the fields, so the last
                    // row wins.
                    while (reader.Read())
                    {
                        // BUID, CountryID and DepartmentID are read without DBNull checks, so a
                        // NULL in any of them makes Convert throw and the call fails.
                        objAsset.BUID = Convert.ToInt32(reader["BUID"]);
                        objAsset.CountryID = Convert.ToInt32(reader["CountryID"]);
                        objAsset.DepartmentID = Convert.ToInt32(reader["DepartmentID"]);

                        objAsset.BUName = Convert.ToString(reader["BUName"]);
                        objAsset.CountryName = Convert.ToString(reader["CountryName"]);
                        objAsset.DepartmentName = Convert.ToString(reader["DepartmentName"]);
                        objAsset.CampaignName = Convert.ToString(reader["CampaignName"]);
                        // CampaignID is overwritten with the stored value; for a match this is
                        // normally the same number that was sent.
                        objAsset.CampaignID = Convert.ToInt32(reader["CampaignID"]);
                        objAsset.CampaignDescription = (reader["CampaignDescription"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["CampaignDescription"]);
                        // HeroImagePath has no DBNull test, but Convert.ToString of DBNull yields
                        // an empty string, so the result is the same as for the guarded fields
                        // next to it.
                        objAsset.HeroImagePath = Convert.ToString(reader["HeroImagePath"]);
                        objAsset.HeroImageName = (reader["HeroImageName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["HeroImageName"]);
                        objAsset.FolderPath = (reader["FolderPath"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["FolderPath"]);
                        objAsset.FolderID = (reader["FolderID"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["FolderID"]);
                        objAsset.AssetName = (reader["AssetName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["AssetName"]);
                        objAsset.UniqueCampaignName = (reader["UniqueCampaignName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["UniqueCampaignName"]);
                        // IsExpiresOn is read as an integer with no DBNull test, so a NULL here
                        // throws and aborts the whole lookup.
                        objAsset.IsExpiresOn = Convert.ToInt32(reader["IsExpiresOn"]);
                        
                    }
                }

                // The procedure returns two result sets in order: campaign details first, then
                // metadata. NextResult must run between them even when the first set is empty.
                reader.NextResult();

                // After NextResult, HasRows refers to the metadata set, not the campaign set read
                // above.
                if (reader.HasRows)
                {
                    // lstCampaignMetadata is created only when the second set has rows, so callers
                    // must expect null when a campaign has no metadata.
                    objAsset.lstCampaignMetadata = new List<Entities.DomainEntities.Metadata>();
                    while (reader.Read())
                    {
                        // Each metadata row becomes a Metadata entry with its value, type and name
                        // kept as strings; no DBNull tests are applied, so NULL strings become
                        // empty.
                        objAsset.lstCampaignMetadata.Add(new Metadata()
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetadataValue = Convert.ToString(reader["MetadataValue"]),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            MetadataName = Convert.ToString(reader["MetadataName"])
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows unchanged after cleanup.
                throw;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            // Returns the input entity carrying the campaign fields and, when present, its
            // metadata.
            return objAsset;
        }

        /// <summary>
        /// This matches the campaign by its unique name for the given user and fills the same
        /// fields as GetCampaignDetailsByID. If nothing matches, the input values remain as they
        /// were.
        /// </summary>
        public AssetDomainEntity GetInfoByURL(AssetDomainEntity objAsset)
        {
            try
            {

                // Two parameters: the current user and the unique campaign name taken from the
                // URL. CampaignID is not sent, and it is filled from the row when a match is
                // found.
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@UserID", objAsset.UserID);
                @params[1] = new SqlParameter("@UniqueCampaignName", objAsset.UniqueCampaignName);

                OpenConnection();
                // Like GetCampaignDetailsByID, this procedure is read as two result sets, campaign
                // first and metadata second, through the same reader.
                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.GetInfoByURL, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The unguarded integer columns here (BUID, CountryID, DepartmentID,
                        // CampaignID, IsExpiresOn) throw on NULL, exactly as in
                        // GetCampaignDetailsByID.
                        objAsset.BUID = Convert.ToInt32(reader["BUID"]);
                        objAsset.CountryID = Convert.ToInt32(reader["CountryID"]);
                        objAsset.DepartmentID = Convert.ToInt32(reader["DepartmentID"]);

                        objAsset.BUName = Convert.ToString(reader["BUName"]);
                        objAsset.CountryName = Convert.ToString(reader["CountryName"]);
                        objAsset.DepartmentName = Convert.ToString(reader["DepartmentName"]);
                        objAsset.CampaignName = Convert.ToString(reader["CampaignName"]);
                        // This is where the caller learns the numeric CampaignID for a campaign it
                        // knew only by unique name.
                        objAsset.CampaignID = Convert.ToInt32(reader["CampaignID"]);
                        objAsset.CampaignDescription = (reader["CampaignDescription"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["CampaignDescription"]);
                        objAsset.HeroImagePath = Convert.ToString(reader["HeroImagePath"]);
                        objAsset.HeroImageName = (reader["HeroImageName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["HeroImageName"]);
                        objAsset.FolderPath = (reader["FolderPath"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["FolderPath"]);
                        objAsset.FolderID = (reader["FolderID"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["FolderID"]);
                        objAsset.AssetName = (reader["AssetName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["AssetName"]);
                        // UniqueCampaignName is replaced by the stored value, or by an empty
                        // string if that column is NULL, so the caller's original text is not kept
                        // on a match.
                        objAsset.UniqueCampaignName = (reader["UniqueCampaignName"] == DBNull.Value) ? string.Empty : Convert.ToString(reader["UniqueCampaignName"]);
                        objAsset.IsExpiresOn = Convert.ToInt32(reader["IsExpiresOn"]);
                        

                    }
                }

                // The second result set holds the campaign metadata, read the same way as in
                // GetCampaignDetailsByID.
                reader.NextResult();

                // HasRows now reports on the metadata set.
                if (reader.HasRows)
                {
                    // lstCampaignMetadata stays null when no metadata rows come back.
                    objAsset.lstCampaignMetadata = new List<Entities.DomainEntities.Metadata>();
                    while (reader.Read())
                    {
                        // Metadata rows are mapped the same way as in GetCampaignDetailsByID, with
                        // every field converted without DBNull tests.
                        objAsset.lstCampaignMetadata.Add(new Metadata()
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetadataValue = Convert.ToString(reader["MetadataValue"]),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            MetadataName = Convert.ToString(reader["MetadataName"])
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows unchanged after cleanup.
                throw;
            }
            finally
            {
                if (reader != null && !reader.IsClosed)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            // lstAsset is not reset here, unlike GetCampaignDetailsByID, so any list the caller
            // set is returned as it was.
            return objAsset;
        }

        /// <summary>
        /// Creates public URLs for the given asset and raster images.
        /// </summary>
        /// <param name="PublicUrlImages">Key=Path,Value=Asset/Rastor</param>
        public int CreatePublicUrl(string PublicUrlImages)
        {
            // Both lists start empty and are built with a leading comma per entry, which is
            // stripped after the loop.
            string assetUrlList = "";
            string rasterUrlList = "";
            int retValue = 0;
            try
            
            {
                
                // Null, empty or whitespace-only input skips parsing, leaving both lists empty.
                if (!string.IsNullOrWhiteSpace(PublicUrlImages))
                {
                    // RemoveEmptyEntries drops blanks, so "p1:0,,p2:1," yields two entries. A path
                    // that itself contains a comma would be split into separate entries.
                    String[] PublicImageUrlValues = PublicUrlImages.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (var ImageValue in PublicImageUrlValues)
                    {
                        // An entry with no colon has no second element, and tempArray[1] then
                        // throws; this method has no catch, so the error reaches the caller.
                        var tempArray = ImageValue.Split(':');
                        // The flag "1" sends a path to the raster list and any other flag sends it
                        // to the asset list. For example, "p1:0,p2:1,p3:x" gives assetUrlList
                        // ",p1,p3" and rasterUrlList ",p2". Only the first two colon-separated
                        // pieces are used, so "C:\a:1" has path "C" and flag "\a", and goes to the
                        // asset list.
                        if (tempArray[1].ToLower() != "1") //Asset
                        {
                            assetUrlList += "," + tempArray[0];
                        }
                        else
                        {
                            rasterUrlList += "," + tempArray[0];
                        }
                    }
                    // Each list was built with a leading comma, which is removed here.
                    if (!string.IsNullOrWhiteSpace(assetUrlList))
                    {
                        // Continuing the example, ",p1,p3" becomes "p1,p3" and ",p2" becomes "p2"
                        // below; a list that stayed empty is left as an empty string.
                        assetUrlList = assetUrlList.Substring(1);
                    }
                    if (!string.IsNullOrWhiteSpace(rasterUrlList))
                    {
                        rasterUrlList = rasterUrlList.Substring(1);
                    }
                }
                // The procedure runs even when the input is null or blank, and then receives two
                // empty strings.
                @params = new SqlParameter[2];
               
                // Each list is sent as one comma-joined string, so splitting it into paths is left
                // to the procedure.
                @params[0] = new SqlParameter("@AssetPublicUrl", assetUrlList);
                @params[1] = new SqlParameter("@RasterPublicUrl", rasterUrlList);
                // The connection opens only after parsing, so a bad entry throws before any
                // connection is made.
                OpenConnection();
                // The return value is ExecuteNonQuery's result, which is 0 if the query throws,
                // since retValue is never assigned in that case.
                retValue = ExecuteNonQuery(FCL.SqlConstants.spCreatePublicUrl, @params);
            }
            finally
            {
                // There is no catch, so any error propagates after the connection is closed; the
                // reader is not used here.
                CloseConnection();
            }
            // The integer from the helper's ExecuteNonQuery is passed back unchanged.
            return retValue;
        }

        #endregion        

        /// <summary>
        /// This is the first step of the cascade: it resets the country, department and
        /// document-type lists along with both approver levels, then fills only the countries. Each
        /// later step clears only the lists below it.
        /// </summary>
        public NewDocumentDomainEntity GetDataByBusinessUnitID(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // The business unit value is passed whole as one parameter along with the user, so
                // any handling of several IDs in it is left to the procedure.
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitIDs);
                @params[1] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);
                // All three dependent lists are recreated before the query, so even with no rows
                // the caller gets empty lists rather than stale ones.
                objNewDocumentDomainEntity.lstCountry = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.lstDepartment = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();
                // Both approver levels are replaced with new entities holding empty lists, so any
                // approvers chosen earlier are dropped when the business unit changes.
                objNewDocumentDomainEntity.LevelOneApprovers = new ApproverDomainEntity();
                objNewDocumentDomainEntity.LevelOneApprovers.lstAllApprovers = new List<DictionaryEntry> ();
                objNewDocumentDomainEntity.LevelOneApprovers.lstSelectedApprovers = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.LevelTwoApprovers = new ApproverDomainEntity();
                objNewDocumentDomainEntity.LevelTwoApprovers.lstAllApprovers = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.LevelTwoApprovers.lstSelectedApprovers = new List<DictionaryEntry>();
                OpenConnection();
                // The procedure's rows are expected to carry ID and Name columns, which become
                // country entries.
                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.spGetDataByBusinessUnitID, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Key holds a boxed int and Value a string, so code that looks up an entry
                        // must compare Key as an int, not as text.
                        objNewDocumentDomainEntity.lstCountry.Add(new DictionaryEntry()
                        {
                            Key = Convert.ToInt32(reader["ID"]),
                            Value = Convert.ToString(reader["Name"])
                        });
                    }
                }
            }
            finally
            {
                // These three lookup methods and LoadAssetMetaData have no catch, so database
                // errors reach the caller after the reader and connection are closed.
                if (reader != null) { reader.Close(); }
                CloseConnection();
            }
            // Returns the same entity with countries filled and the lower lists and approvers
            // emptied.
            return objNewDocumentDomainEntity;
        }
        /// <summary>
        /// This is the second step of the cascade: it resets departments and document types, then
        /// fills departments for the chosen business units and countries.
        /// </summary>
        public NewDocumentDomainEntity GetDataByCountryID(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // Both the business unit and country selections are sent with the user; the
                // country value is passed whole, like the business unit value.
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitIDs);
                @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryIDs);
                @params[2] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);
                // Departments and document types are cleared, but countries and approvers keep
                // their values from the previous step.
                objNewDocumentDomainEntity.lstDepartment = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();
                OpenConnection();
                // The rows are read as ID and Name pairs, the same shape as the country lookup.
                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.spGetDataByCountryID, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Each department becomes an entry with an int Key and a string Name.
                        objNewDocumentDomainEntity.lstDepartment.Add(new DictionaryEntry()
                        {
                            Key = Convert.ToInt32(reader["ID"]),
                            Value = Convert.ToString(reader["Name"])
                        });
                    }
                }
            }
            finally
            {
                if (reader != null) { reader.Close(); }
                CloseConnection();
            }
            // Returns the entity with departments filled and document types emptied.
            return objNewDocumentDomainEntity;
        }
        /// <summary>
        /// This is the last step of the cascade: it resets and fills only the document types for
        /// the chosen business unit, country and department.
        /// </summary>
        public NewDocumentDomainEntity GetDataByDepartmentID(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // All three upstream selections are sent together with the user, so the document
                // types depend on the whole chain chosen so far.
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitIDs);
                @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryIDs);
                @params[2] = new SqlParameter("@DepartmentID", objNewDocumentDomainEntity.DepartmentIDs);
                @params[3] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);
                // Only document types are cleared; every list above it keeps its value.
                objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.spGetDataByDepartmentID, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The same ID and Name to DictionaryEntry mapping is used as in the two
                        // earlier steps.
                        objNewDocumentDomainEntity.lstDocumentType.Add(new DictionaryEntry()
                        {
                            Key = Convert.ToInt32(reader["ID"]),
                            Value = Convert.ToString(reader["Name"])
                        });
                    }
                }
            }
            finally
            {
                if (reader != null) { reader.Close(); }
                CloseConnection();
            }
            // Returns the entity with document types filled.
            return objNewDocumentDomainEntity;
        }
        

        /// <summary>
        /// Load the asset meta data to the front end user asset upload page.
        /// </summary>
        /// <param name="objDocumentMetadataDomainEntity"></param>
        /// <returns></returns>
        public DocumentMetadataDomainEntity LoadAssetMetaData(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity)
        {
            try
            {
                // The metadata list is recreated before the query, so with no rows the caller gets
                // an empty list.
                objDocumentMetadataDomainEntity.DocumentMetaData = new List<MetadataDetailsDomainEntity>();
                // Here the connection opens before the parameters are built, the reverse of the
                // other methods; parameter setup needs no open connection, so the order does not
                // matter.
                OpenConnection();
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@BusinessUnitID", objDocumentMetadataDomainEntity.BusinessUnitID);
                // Note the mix of a single BusinessUnitID with the plural DocumentTypeIDs; both
                // are passed through as they are.
                @params[1] = new SqlParameter("@DocumentTypeID", objDocumentMetadataDomainEntity.DocumentTypeIDs);
                // The ID of the incoming entity is passed as @TaskID.
                @params[2] = new SqlParameter("@TaskID",objDocumentMetadataDomainEntity.ID);
                // Each row describes one metadata field for the upload page: its ID, name, data
                // type, whether it is required, and its current value.
                reader = (SqlDataReader)ExecuteReader(FCL.SqlConstants.spLoadAssetMetaData, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Column names differ from property names: Metadata_DataType fills
                        // Metadatatype, IsRequired fills IsMandatory as an int, and MetadataValue
                        // fills CtrlValue. A NULL in MetadataID or IsRequired throws.
                        objDocumentMetadataDomainEntity.DocumentMetaData.Add(new MetadataDetailsDomainEntity
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetaDataName = Convert.ToString(reader["MetadataName"]),
                            Metadatatype = Convert.ToString(reader["Metadata_DataType"]),
                            IsMandatory = Convert.ToInt32(reader["IsRequired"]),
                            CtrlValue = Convert.ToString(reader["MetadataValue"]),

                        });
                    }
                }
            }
            finally
            {
                // The reader is closed whenever it is set, even if it was already closed, and the
                // connection is closed after it.
                if (reader != null) { reader.Close(); }
                CloseConnection();
            }
            // Returns the input entity with DocumentMetaData filled.
            return objDocumentMetadataDomainEntity;
        }
    }
}
