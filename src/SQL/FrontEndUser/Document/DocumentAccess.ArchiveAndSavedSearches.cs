/*
 * Data access for front-end asset archiving, saved searches, carts, draft audits and user groups,
 * run as stored procedures through the SqlHelper base. Every method follows one sequence: build a
 * fresh SqlParameter array in the shared params field, call OpenConnection, run a procedure
 * through ExecuteReader, ExecuteNonQuery, ExecuteDataTable or ExecuteDataSet, map the result into
 * entities, and call CloseConnection in a finally block. Because params and reader are instance
 * fields that each method reassigns, a later call replaces the earlier call's parameters and
 * reader on the same instance. Exceptions from the database or from row mapping reach the caller,
 * and the connection is still closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entities.DomainEntities;
using Entities.ViewModelEntities.FrontEndUser.Search;
using System.Data.SqlClient;
using System.Data;
using DAL.Interfaces.FrontEndUser.Document;
using Entities;
using FCL;
using DAL.Interfaces.FrontEndUser;

namespace DAL.SQL.FrontEndUser.Document
{
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        /// <summary>
        /// Runs the asset search for one user with paging and fixed sorting, and returns the
        /// matching assets together with the total count.
        /// </summary>
        public AssetDomainEntity ArchivedAssetSearchInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // The result object is created and its list emptied up front, so a search with no rows
            // returns an empty list rather than null, and TotalRecords keeps its initial value.
            AssetDomainEntity objAsset = new AssetDomainEntity();
            objAsset.lstAsset = new List<AssetDomainEntity>();

            try
            {
                // Rows of this table are the metadata filters, sent below as a table-valued
                // parameter; the three column names and their order must match what the procedure
                // expects.
                DataTable dtMetadataValues = new DataTable();
                dtMetadataValues.Columns.Add(new DataColumn("MetadataID"));
                dtMetadataValues.Columns.Add(new DataColumn("MetadataValues"));
                dtMetadataValues.Columns.Add(new DataColumn("MetadataValueID"));

                // Each entry is a colon-separated string whose parts 1, 2 and 3 become the ID,
                // value and value ID; part 0 is ignored. For example "m:5:Red:12" becomes the row
                // (5, Red, 12). An entry with fewer than four parts throws
                // IndexOutOfRangeException before any query runs.
                foreach (string t in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    string[] metadataSplit = t.Split(':');
                    // Entries whose value is empty are skipped, so filters the user left blank
                    // don't reach the query.
                    if (metadataSplit[2].ToLower() != string.Empty)
                    {
                        DataRow newRow = dtMetadataValues.NewRow();
                        // The "select" value of an unchosen dropdown, matched in any case because
                        // of ToLower, is skipped too; the row created above is then simply never
                        // added.
                        if (metadataSplit[2].ToLower() != "select")
                        {
                            newRow["MetadataID"] = metadataSplit[1];
                            newRow["MetadataValues"] = metadataSplit[2];
                            newRow["MetadataValueID"] = metadataSplit[3];
                            dtMetadataValues.Rows.Add(newRow);
                        }
                    }
                }

                // Thirteen parameters are filled by index, so adding one means growing this size
                // and keeping every index unique.
                this.@params = new SqlParameter[13];
                this.@params[0] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);

                this.@params[1] = new SqlParameter("@PageIndex", objDocInfoDomainEntity.CurrentPageIndex);
                this.@params[2] = new SqlParameter("@PageSize", objDocInfoDomainEntity.PageSize);
                // Sorting is fixed to newest update first here, unlike ArchivedGetAllAssets, which
                // takes the sort from the caller.
                this.@params[3] = new SqlParameter("@SortBy", "UpdatedOn");
                this.@params[4] = new SqlParameter("@SortOrder", "DESC");

                // A value of exactly "0" is sent as an empty string; any other value, such as
                // "3,7", passes through unchanged. The same mapping applies to the country,
                // department and document-type IDs on the next lines.
                this.@params[5] = new SqlParameter("@BUID", objDocInfoDomainEntity.BusinessUnitIDs == "0" ? "" : objDocInfoDomainEntity.BusinessUnitIDs);
                this.@params[6] = new SqlParameter("@CountryID", objDocInfoDomainEntity.CountryIDs == "0" ? "" : objDocInfoDomainEntity.CountryIDs);
                this.@params[7] = new SqlParameter("@DeptID", objDocInfoDomainEntity.DepartmentIDs == "0" ? "" : objDocInfoDomainEntity.DepartmentIDs);
                this.@params[8] = new SqlParameter("@DocTypeID", objDocInfoDomainEntity.DocumentTypeIDs == "0" ? "" : objDocInfoDomainEntity.DocumentTypeIDs);

                this.@params[9] = new SqlParameter("@Metadata", dtMetadataValues);
                // Setting Structured makes ADO.NET send the DataTable as a table-valued parameter
                // rather than try to convert it to a scalar.
                this.@params[9].SqlDbType = SqlDbType.Structured;

                this.@params[10] = new SqlParameter("@SearchKeywords", objDocInfoDomainEntity.SearchKeywords);
                // Two archive flags are sent: IsArchived from the entity and AdvIsArchived for the
                // advanced search.
                this.@params[11] = new SqlParameter("@IsArchived", objDocInfoDomainEntity.IsArchived);
                this.@params[12] = new SqlParameter("@IsAdvArchived", objDocInfoDomainEntity.AdvIsArchived);


                // The connection is opened only after all parameters are built, so a parsing
                // failure above never opens it; the finally block closes it either way.
                this.OpenConnection();

                // The result is kept in the shared reader field; CloseConnection in finally is
                // this method's only cleanup, while other methods here also close the reader
                // explicitly.
                this.reader = (SqlDataReader)ExecuteReader(SqlConstants.spSearchAllAssets, @params);

                {
                    if (this.reader.HasRows == true)
                    {
                        while (this.reader.Read())
                        {
                            // Every row carries the overall total, so the outer TotalRecords is
                            // overwritten on each read and ends with the last row's value. With
                            // paging, that is the full match count, not the page size.
                            objAsset.TotalRecords = Convert.ToInt32(this.reader["TotalRecords"]);

                            // Columns read without a DBNull check, such as BUID, ImageID or
                            // CreatedOn, throw InvalidCastException if the row holds NULL, while
                            // Convert.ToString turns a NULL AssetName or ImageName into an empty
                            // string. Columns guarded by a ternary default to 0, empty string or
                            // DateTime.MinValue.
                            objAsset.lstAsset.Add(
                                            new AssetDomainEntity()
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
                                                ImageSize = this.reader["ImageSize"] == DBNull.Value ? String.Empty : Convert.ToString(this.reader["ImageSize"]),
                                                ExtensionID = Convert.ToInt32(this.reader["ExtensionID"]),
                                                Extension = this.reader["Extension"] == DBNull.Value ? String.Empty : Convert.ToString(this.reader["Extension"]),
                                                DefaultImageID = this.reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["DefaultImageID"]),
                                                CreatedOn = Convert.ToDateTime(this.reader["CreatedOn"]),
                                                CreatedBy = Convert.ToInt32(this.reader["CreatedBy"]),
                                                UpdatedOn = this.reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(this.reader["UpdatedOn"]),
                                                UpdatedBy = this.reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["UpdatedBy"]),
                                                DocumentTypeName = this.reader["DocumentTypeName"] == DBNull.Value ? String.Empty : Convert.ToString(this.reader["DocumentTypeName"]),
                                                AssetNo = this.reader["AssetNo"] == DBNull.Value ? 0 : Convert.ToInt64(this.reader["AssetNo"]),
                                                DocumentID = Convert.ToInt32(this.reader["DocumentID"]),
                                                IsDownload = Convert.ToInt32(this.reader["IsDownload"]),
                                                IsArchived = Convert.ToInt32(this.reader["IsArchived"])
                                            }
                                        );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrowing with a bare throw keeps the original stack trace, and the finally
                // block still closes the connection.
                throw;
            }
            finally
            {
                CloseConnection();
            }

            return objAsset;
        }

        /// <summary>
        /// Lists assets for a user with the caller's own paging, sort and filter values passed
        /// straight through, without the "0" to empty mapping or the metadata and keyword filters
        /// of the search above. The incoming object is reused: its list is replaced, its
        /// TotalRecords is set, and the same instance is returned.
        /// </summary>
        public AssetDomainEntity ArchivedGetAllAssets(AssetDomainEntity objAsset)
        {
            try
            {
                // Resetting the list first means results from an earlier call on this object are
                // discarded, not appended to.
                objAsset.lstAsset = new List<AssetDomainEntity>();

                this.@params = new SqlParameter[10];
                this.@params[0] = new SqlParameter("@UserID", objAsset.UserID);
                this.@params[1] = new SqlParameter("@PageIndex", objAsset.CurrentPageIndex);
                this.@params[2] = new SqlParameter("@PageSize", objAsset.PageSize);
                this.@params[3] = new SqlParameter("@SortBy", objAsset.SortBy);
                this.@params[4] = new SqlParameter("@SortOrder", objAsset.SortOrder);

                this.@params[5] = new SqlParameter("@BUID", objAsset.BusinessUnitIDs);

                this.@params[6] = new SqlParameter("@CountryID", objAsset.CountryIDs);


                this.@params[7] = new SqlParameter("@DeptID", objAsset.DepartmentIDs);

                this.@params[8] = new SqlParameter("@DocTypeID", objAsset.DocumentTypeIDs);

                this.@params[9] = new SqlParameter("@IsArchived", objAsset.IsArchived);

                this.OpenConnection();
                // This procedure is named by a string literal rather than a SqlConstants member,
                // so renaming it on the server means editing this line.
                this.reader = (SqlDataReader)ExecuteReader("spGetAllAssets_Dev", @params);

                if (this.reader.HasRows == true)
                {
                    while (this.reader.Read())
                    {
                        // As in the search, the total repeats on every row and the last read wins;
                        // zero rows leave TotalRecords as the caller set it.
                        objAsset.TotalRecords = Convert.ToInt32(this.reader["TotalRecords"]);

                        // This mapping guards ImageName and ExtensionID against NULL, which the
                        // search mapping does not, and it reads the download flag from a column
                        // spelled IsDownLoad; the SqlDataReader name lookup falls back to a
                        // case-insensitive match.
                        objAsset.lstAsset.Add(
                                        new AssetDomainEntity()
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
                                            ImageName = this.reader["ImageName"] == DBNull.Value ? String.Empty : Convert.ToString(this.reader["ImageName"]),
                                            ImageSize = this.reader["ImageSize"] == DBNull.Value ? string.Empty : Convert.ToString(this.reader["ImageSize"]),
                                            ExtensionID = this.reader["ExtensionID"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["ExtensionID"]),
                                            Extension = this.reader["Extension"] == DBNull.Value ? String.Empty : Convert.ToString(this.reader["Extension"]),
                                            DefaultImageID = this.reader["DefaultImageID"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["DefaultImageID"]),
                                            CreatedOn = Convert.ToDateTime(this.reader["CreatedOn"]),
                                            CreatedBy = Convert.ToInt32(this.reader["CreatedBy"]),
                                            UpdatedOn = this.reader["UpdatedOn"] == DBNull.Value ? DateTime.MinValue : Convert.ToDateTime(this.reader["UpdatedOn"]),
                                            UpdatedBy = this.reader["UpdatedBy"] == DBNull.Value ? 0 : Convert.ToInt32(this.reader["UpdatedBy"]),
                                            DocumentTypeName = this.reader["DocumentTypeName"] == DBNull.Value ? String.Empty : Convert.ToString(this.reader["DocumentTypeName"]),
                                            AssetNo = this.reader["AssetNo"] == DBNull.Value ? 0 : Convert.ToInt64(this.reader["AssetNo"]),
                                            DocumentID = Convert.ToInt32(this.reader["DocumentID"]),
                                            IsDownload = Convert.ToInt32(this.reader["IsDownLoad"]),
                                            IsArchived = Convert.ToInt32(this.reader["IsArchived"])
                                        }

                                 );

                    }

                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                // The reader is closed before the connection, and only when one was created and is
                // still open, so a failure before ExecuteReader doesn't cause a
                // NullReferenceException here.
                if (this.reader != null && this.reader.IsClosed == false)
                {
                    this.reader.Close();
                }

                this.CloseConnection();
            }

            return objAsset;
        }


        /// <summary>
        /// Sets the archive flag of one document for a user and returns the caller's object with an
        /// emptied asset list.
        /// </summary>
        public AssetDomainEntity UpdateIsArchived(AssetDomainEntity objAsset)
        {
            try
            {
                objAsset.lstAsset = new List<AssetDomainEntity>();

                this.@params = new SqlParameter[3];
                this.@params[0] = new SqlParameter("@IsArchived", objAsset.IsArchived);
                this.@params[1] = new SqlParameter("@DocumentID", objAsset.DocumentID);
                this.@params[2] = new SqlParameter("@UserID", objAsset.UserID);

                this.OpenConnection();
                // IsArchived is overwritten with the return value of ExecuteNonQuery, so after the
                // call it holds the helper's result instead of the flag that was sent.
                objAsset.IsArchived = ExecuteNonQuery(SqlConstants.spUpdateArchive, this.@params);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                this.CloseConnection();
            }
            return objAsset;
        }

        /// <summary>
        /// To delete the item from cart
        /// </summary>
        public int DeleteFromCart(string cartIds, int UserId, int IsAll)
        {
            // The result stays 0 only until the output parameter is read; an exception skips that
            // read and propagates, since there is no catch.
            int result = 0;
            try
            {
                // CartIds is passed as one string, and IsAll is passed through unchanged; how
                // either is interpreted is decided by the procedure.
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@CartIds", cartIds);
                @params[1] = new SqlParameter("@UserId", UserId);
                @params[2] = new SqlParameter("@IsAll", IsAll);
                // Result is declared as a BigInt output parameter, so its Value is available only
                // after ExecuteNonQuery returns.
                @params[3] = new SqlParameter("@Result", SqlDbType.BigInt);
                @params[3].Direction = ParameterDirection.Output;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spDeleteFromCart, @params);
                // Converting the BigInt output to int throws OverflowException for values beyond
                // the Int32 range and InvalidCastException if the procedure leaves it NULL.
                result = Convert.ToInt32(@params[3].Value);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// To update the draft isCheckout flag
        /// </summary>
        public int UpdateCheckOut(int draftId, int userId)
        {
            int result = 0;
            try
            {
                // Follows the same output-parameter pattern as DeleteFromCart: the draft and user
                // IDs go in and the BigInt Result is read back after execution.
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@DraftID", draftId);
                @params[1] = new SqlParameter("@UserID", userId);
                @params[2] = new SqlParameter("@Result", SqlDbType.BigInt);
                @params[2].Direction = ParameterDirection.Output;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spUpdateIsCheckout, @params);
                // The output is read from index 2, which must stay in step with where Result is
                // declared above.
                result = Convert.ToInt32(@params[2].Value);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Stores the user's advanced search criteria, including every metadata entry, through one
        /// procedure call and returns the same entity without changes.
        /// </summary>
        public DocumentMetadataDomainEntity SaveAdvanceSearch(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {

            try
            {
                // This table has five columns, but the loop fills only three; MetadataSourceType
                // and CatalogGroupID are left as DBNull in every row.
                DataTable dtMetadataValues = new DataTable();
                dtMetadataValues.Columns.Add(new DataColumn("MetadataID"));
                dtMetadataValues.Columns.Add(new DataColumn("MetadataValues"));
                dtMetadataValues.Columns.Add(new DataColumn("MetadataValueID"));
                dtMetadataValues.Columns.Add(new DataColumn("MetadataSourceType"));
                dtMetadataValues.Columns.Add(new DataColumn("CatalogGroupID"));

                // Unlike the search, no entry is skipped: "select" in any case is stored as an
                // empty value, and empty values are kept. For example "m:5:Select:0" becomes the
                // row (5, "", 0). Entries still need at least four colon-separated parts.
                foreach (string t in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    string[] metadataSplit = t.Split(':');
                    DataRow newRow = dtMetadataValues.NewRow();
                    newRow["MetadataID"] = metadataSplit[1];
                    if (metadataSplit[2].ToLower() == "select")
                    {
                        newRow["MetadataValues"] = "";
                    }
                    else
                    {
                        newRow["MetadataValues"] = metadataSplit[2];
                    }
                    newRow["MetadataValueID"] = metadataSplit[3];
                    dtMetadataValues.Rows.Add(newRow);
                }

                this.@params = new SqlParameter[10];

                this.@params[0] = new SqlParameter("@BusinessUnitID", objDocInfoDomainEntity.BusinessUnitID);
                this.@params[1] = new SqlParameter("@CountryID", objDocInfoDomainEntity.CountryID);
                this.@params[2] = new SqlParameter("@DepartmentID", objDocInfoDomainEntity.DepartmentID);
                this.@params[3] = new SqlParameter("@DocumentTypeID", objDocInfoDomainEntity.DocumentTypeID);
                this.@params[4] = new SqlParameter("@IsArchived", objDocInfoDomainEntity.IsArchived);
                // A blank or whitespace-only name is sent as an empty string rather than null.
                this.@params[5] = new SqlParameter("@SearchName", String.IsNullOrWhiteSpace(objDocInfoDomainEntity.FriendlyFileName) ? "" : objDocInfoDomainEntity.FriendlyFileName);
                this.@params[6] = new SqlParameter("@Keyword", objDocInfoDomainEntity.SearchKeywords);
                // A missing FileDataID is sent as SQL NULL, so the procedure receives no search
                // ID; otherwise the given ID is sent.
                if (string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileDataID))
                {
                    this.@params[7] = new SqlParameter("@SearchID", DBNull.Value);
                }
                else
                {
                    this.@params[7] = new SqlParameter("@SearchID", objDocInfoDomainEntity.FileDataID);
                }
                this.@params[8] = new SqlParameter("@Metadata", dtMetadataValues);
                // The metadata table travels as a table-valued parameter, as in the search method.
                this.@params[8].SqlDbType = SqlDbType.Structured;
                this.@params[9] = new SqlParameter("@UserID", objDocInfoDomainEntity.UserID);

                this.OpenConnection();

                this.ExecuteNonQuery(SqlConstants.spSaveAdvanceSearch, @params);
            }
            finally
            {
                this.CloseConnection();
            }

            return objDocInfoDomainEntity;
        }

        /// <summary>
        /// Pages through the saved searches whose creator matches CreatedBy and fills ListSearch
        /// and TotalCount on the object passed in.
        /// </summary>
        public SearchList GetUserSearchList(SearchList objSearchList)
        {
            DataTable dtSearchList;
            // ListSearch is replaced before the query, so an empty result leaves an empty list and
            // TotalCount unchanged.
            objSearchList.ListSearch = new List<SearchVMEntity>();
            try
            {
                this.@params = new SqlParameter[5];
                this.@params[0] = new SqlParameter("@UserID", objSearchList.CreatedBy);
                this.@params[1] = new SqlParameter("@PageIndex", objSearchList.CurrentPageIndex);
                this.@params[2] = new SqlParameter("@PageSize", objSearchList.PageSize);
                this.@params[3] = new SqlParameter("@SortBy", objSearchList.SortBy);
                // A null SortOrder is sent as DBNull, which passes SQL NULL to the procedure.
                this.@params[4] = new SqlParameter("@SortOrder", objSearchList.SortOrder != null ? objSearchList.SortOrder : (object)DBNull.Value);


                this.OpenConnection();
                // ExecuteDataTable returns the rows as a DataTable, so unlike the reader-based
                // methods nothing stays open once it returns.
                dtSearchList = ExecuteDataTable(SqlConstants.spGetUserSearchList, @params);
                if (dtSearchList.Rows.Count > 0)
                {
                    // The total is taken from the first row only, since each row repeats it.
                    objSearchList.TotalCount = Convert.ToInt32(dtSearchList.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dtSearchList.Rows.Count; i++)
                    {
                        objSearchList.ListSearch.Add(
                            new SearchVMEntity()
                            {
                                SearchID = dtSearchList.Rows[i]["SearchID"].ToString(),
                                SearchName = dtSearchList.Rows[i]["SearchName"].ToString(),
                                Status = Convert.ToInt32(dtSearchList.Rows[i]["Status"]),
                                CreatedOn = Convert.ToDateTime(dtSearchList.Rows[i]["CreatedOn"]),
                                CreatedBy = Convert.ToInt32(dtSearchList.Rows[i]["CreatedBy"]),
                                UpdatedOn = Convert.ToDateTime(dtSearchList.Rows[i]["UpdatedOn"]),
                                UpdatedBy = Convert.ToInt32(dtSearchList.Rows[i]["UpdatedBy"]),
                                SRNo = Convert.ToInt32(dtSearchList.Rows[i]["SrNo"])
                            });
                    }
                }
                // The return inside try still runs the finally block, so the connection is closed
                // before the caller gets the object.
                return objSearchList;
            }
            finally
            {

                this.CloseConnection();
            }
        }

        /// <summary>
        /// Loads one saved search by its ID into the object passed in; if no row comes back, the
        /// object is returned as it was.
        /// </summary>
        public SearchVMEntity GetUserSearchByID(SearchVMEntity objSearch)
        {

            try
            {

                this.@params = new SqlParameter[1];
                this.@params[0] = new SqlParameter("@SearchID", objSearch.SearchID);
                this.OpenConnection();
                this.reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetUserSearchById, @params);

                if (this.reader.HasRows == true)
                {
                    // Each row overwrites the same fields, so if several rows come back the last
                    // one wins.
                    while (this.reader.Read())
                    {
                        objSearch.SearchName = GetStringValue(this.reader, "SearchName");
                        objSearch.BUID = GetIntegerValue(this.reader, "BUID");
                        objSearch.CountryID = GetIntegerValue(this.reader, "CountryID");
                        objSearch.DepartmentID = GetIntegerValue(this.reader, "DepartmentID");
                        objSearch.DocumentTypeID = GetIntegerValue(this.reader, "DocumentTypeID"); ;
                        objSearch.SearchID = GetStringValue(this.reader, "SearchID");
                        objSearch.Keyword = GetStringValue(this.reader, "Keyword");
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (this.reader != null && this.reader.IsClosed == false)
                {
                    this.reader.Close();
                }

                this.CloseConnection();
            }

            return objSearch;
        }

        /// <summary>
        /// Only the name is sent to the procedure, and whatever scope the duplicate check covers is
        /// decided by the procedure.
        /// </summary>
        public int IsSearchNameExists(SearchVMEntity objSearch)
        {
            int Count = 0;
            try
            {

                this.@params = new SqlParameter[1];
                this.@params[0] = new SqlParameter("@SearchName", objSearch.SearchName);
                this.OpenConnection();
                this.reader = (SqlDataReader)ExecuteReader(SqlConstants.spCheckUserSearchName, @params);

                if (this.reader.HasRows == true)
                {
                    while (this.reader.Read())
                    {
                        // The count from the last row read is returned; with no rows the method
                        // returns 0.
                        Count = GetIntegerValue(this.reader, "Count");
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                if (this.reader != null && this.reader.IsClosed == false)
                {
                    this.reader.Close();
                }

                this.CloseConnection();
            }

            return Count;
        }
        /// <summary>
        /// Method to save the draft audit
        /// </summary>
        public int SaveDraftAudit(DocumentDetails objDocDomainEntity)
        {
            int result = 0;
            try
            {
                // The creator is sent as the user ID, and ActionList is passed through as given.
                this.@params = new SqlParameter[4];
                this.@params[0] = new SqlParameter("@DraftID", objDocDomainEntity.DraftID);
                this.@params[1] = new SqlParameter("@UserID", objDocDomainEntity.CreatedBy);
                this.@params[2] = new SqlParameter("@ActionList", objDocDomainEntity.ActionList);
                // The timing list is declared as an Xml parameter, so its value must be
                // well-formed XML or the server rejects the call.
                this.@params[3] = new SqlParameter("@ActionTimeList", SqlDbType.Xml);
                this.@params[3].Value = objDocDomainEntity.ActionTimeList;

                this.OpenConnection();
                // The helper's ExecuteNonQuery result is returned as is.
                result = ExecuteNonQuery(SqlConstants.spSaveDraftAudit, this.@params);
            }
            finally
            {
                this.CloseConnection();
            }

            return result;
        }

        /// <summary>
        /// Reads the audit trail of one draft into lstDocuments on the object passed in and sets
        /// TotalCount from the rows.
        /// </summary>
        public DocumentDetails GetAuditList(DocumentDetails objDocDomainEntity)
        {
            try
            {
                // The list is replaced first, so an audit with no entries yields an empty list.
                objDocDomainEntity.lstDocuments = new List<DocumentDetails>();

                this.@params = new SqlParameter[1];
                this.@params[0] = new SqlParameter("@DraftID", objDocDomainEntity.DraftID);
                this.OpenConnection();
                this.reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDraftAuditList, @params);

                if (this.reader.HasRows == true)
                {
                    while (this.reader.Read())
                    {
                        // Each row repeats the total, so TotalCount ends with the last row's
                        // value; with no rows it keeps the caller's value.
                        objDocDomainEntity.TotalCount = Convert.ToInt32(this.reader["TotalRecords"]);

                        // Column names differ from property names here: Action fills ActionTypeID,
                        // CommentGivenTo fills OwnerID and CommentedUserName fills AssignedTo.
                        // Only the integer and date columns throw on NULL.
                        objDocDomainEntity.lstDocuments.Add(
                            new DocumentDetails()
                            {
                                TotalCount = Convert.ToInt32(this.reader["TotalRecords"]),
                                DraftID = Convert.ToInt32(this.reader["DraftID"]),
                                ActionTypeID = Convert.ToInt32(this.reader["Action"]),
                                UserName = Convert.ToString(this.reader["UserName"]),
                                UserId = Convert.ToInt32(this.reader["UserID"]),
                                CreatedOn = Convert.ToDateTime(this.reader["CreatedOn"]),
                                UniqueGroupAuditID = Convert.ToInt32(this.reader["UniqueGroupAuditID"]),
                                fileName = Convert.ToString(this.reader["FileName"]),
                                DocumentComment = Convert.ToString(this.reader["Comment"]),
                                OwnerID = Convert.ToInt32(this.reader["CommentGivenTo"]),
                                AssignedTo = Convert.ToString(this.reader["CommentedUserName"])
                            }

                         );

                    }

                }
            }
            finally
            {
                this.CloseConnection();
            }
            return objDocDomainEntity;
        }

        /// <summary>
        /// Looks up a user's assets by name through ExecuteDataSet and maps only the first table of
        /// the result.
        /// </summary>
        public AssetDomainEntity GetAssetListByAssetName(int UserId, string AssetName)
        {
            AssetDomainEntity objAsset = new AssetDomainEntity();
            try
            {
                this.@params = new SqlParameter[2];
                this.@params[0] = new SqlParameter("@UserID", UserId);
                this.@params[1] = new SqlParameter("@AssetName", AssetName);
                this.OpenConnection();
                DataSet ds = ExecuteDataSet(SqlConstants.GetAssetsByAssetName, @params);
                // lstAsset is assigned only when the first table has rows, so with no match it is
                // left as the new entity initialised it.
                if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    objAsset.lstAsset = new List<AssetDomainEntity>();
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // This mapping also reads BUName and CountryName, which the other asset
                        // mappings don't, and sets no TotalRecords, CreatedOn or UpdatedOn.
                        objAsset.lstAsset.Add(
                            new AssetDomainEntity()
                            {
                                BUID = Convert.ToInt32(dr["BUID"]),
                                CountryID = Convert.ToInt32(dr["CountryID"]),
                                DepartmentID = Convert.ToInt32(dr["DepartmentID"]),
                                DocumentTypeID = Convert.ToInt32(dr["DocumentTypeID"]),
                                AssetName = Convert.ToString(dr["AssetName"]),
                                AssetID = Convert.ToString(dr["AssetID"]),
                                Type = dr["Type"] == DBNull.Value ? 0 : Convert.ToInt32(dr["Type"]),
                                ImageID = Convert.ToInt32(dr["ImageID"]),
                                ImageName = dr["ImageName"] == DBNull.Value ? String.Empty : Convert.ToString(dr["ImageName"]),
                                ExtensionID = dr["ExtensionID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["ExtensionID"]),
                                Extension = dr["Extension"] == DBNull.Value ? String.Empty : Convert.ToString(dr["Extension"]),
                                DocumentTypeName = dr["DocumentTypeName"] == DBNull.Value ? String.Empty : Convert.ToString(dr["DocumentTypeName"]),
                                AssetNo = dr["AssetNo"] == DBNull.Value ? 0 : Convert.ToInt64(dr["AssetNo"]),
                                DocumentID = Convert.ToInt32(dr["DocumentID"]),
                                BUName = Convert.ToString(dr["BUName"]),
                                CountryName = Convert.ToString(dr["CountryName"])
                            }
                           );
                    }
                }
            }
            finally
            {
                this.CloseConnection();
            }
            return objAsset;
        }

        /// <summary>
        /// Lists every user group with no parameters; an empty table returns an empty list, never
        /// null.
        /// </summary>
        public List<AccessRight> GetUserGroup()
        {
            List<AccessRight> result = new List<AccessRight>();
            try
            {
                this.OpenConnection();
                DataTable dt = ExecuteDataTable(SqlConstants.GetAllUserGroup);
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // The group ID is converted to a string, so callers compare it as text
                        // rather than as a number.
                        result.Add(
                            new AccessRight()
                            {
                                UserGroupName = Convert.ToString(dr["Name"]),
                                UserGroupID = Convert.ToString(dr["UserGroupID"])
                            }
                           );
                    }
                }
            }
            finally
            {
                this.CloseConnection();
            }
            return result;
        }
    }
}
