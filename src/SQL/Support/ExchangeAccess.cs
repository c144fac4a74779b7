/*
 * Loads and updates exchanged-document data for a user through stored procedures run by the
 * inherited SqlHelper. GetExchangeItemList reads a two-table result into the assets shared with
 * the user and those the user shared, plus one pager whose total is the larger of the two tables'
 * counts. Comments on an asset are written by InsertExchangeComments, which returns the
 * procedure's output value, and read back by GetAssetExchangeCommentList.
 * GetExchangeEmailNotification lists exchange email rows and UpdateSentEmailExchange passes a
 * string of exchange ids to an update procedure. Each method builds its parameters, opens the
 * connection and maps rows straight into view-model objects, letting any exception reach the
 * caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using DAL.Interfaces.Exchange;
using Entities.ViewModelEntities.Exchange;
using FCL;
namespace DAL.SQL.Support
{
    /// <summary>
    /// Inherits connection handling from SqlHelper and is used through IExchange; none of its
    /// methods catch exceptions, so conversion or execution failures propagate as raised.
    /// </summary>
    internal class ExchangeAccess : SqlHelper, IExchange
    {
        #region Class Variable Declaration
        /// <summary>
        /// Shared across methods and reassigned by each before use; InsertExchangeComments reads
        /// its output slot back from this field after execution.
        /// </summary>
        private SqlParameter[] @params;
        private SqlDataReader reader;
        private DataSet dataSet;
        private DataTable datatable;
        #endregion
        #region Constructor
        /// <summary>
        /// This is constructor
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="transaction"></param>
        public ExchangeAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // The connection and transaction are supplied by the caller and kept on the inherited
            // properties; this class never creates either.
            this.Connection = connection;
            this.Transaction = transaction;
        }
        #endregion
             /// <summary>
        /// This method is used to get the Exchange Items list for search with different parameter.
        /// </summary>
        /// <param name="objSearchItem">This is a object of ExchangeSearchItem type.</param>
        /// <param name="UserId">This is a object of user id</param>
        /// <returns>It returns an object of ExchangeViewModelEntity type.</returns>
        public ExchangeViewModelEntity GetExchangeItemList(ExchangeSearchItem objSearchItem,int UserId)
        {
            // The result object is returned even when the data set is null, in which case this
            // method sets neither list nor the pager.
            ExchangeViewModelEntity objExchangeRoot = new ExchangeViewModelEntity();
            List<Exchange> objExchangeToYou = new List<Exchange>();
            List<Exchange> objExchangeFromYou = new List<Exchange>();
            // All five values go to the procedure unchanged; nothing is checked here.
            @params = new SqlParameter[5];
            @params[0] = new SqlParameter("@UserId", UserId);
            @params[1] = new SqlParameter("@PageIndex", objSearchItem.PageIndex);
            @params[2] = new SqlParameter("@PageSize", objSearchItem.PageSize);
            @params[3] = new SqlParameter("@SortBy", objSearchItem.SortBy);
            @params[4] = new SqlParameter("@SortOrder", objSearchItem.SortOrder);
            OpenConnection();
            // ExecuteDataSet is used because the two lists arrive as separate result tables of the
            // same procedure.
            DataSet dsExchange = this.ExecuteDataSet(SqlConstants.GetExchangedDocumentsForUserId, @params);

            int totalRecords = 0;
            if (dsExchange != null)
            {
                // Tables are addressed by position, so the procedure must return them in this
                // order; a result with fewer tables makes the indexer throw rather than return
                // null.
                if (dsExchange.Tables[0] !=  null)
                {
                    if(dsExchange.Tables[0].Rows.Count>0)
                    {
                        foreach (DataRow dr in dsExchange.Tables[0].Rows)
                        {
                            // No column is null-guarded: Convert turns DBNull into an empty string
                            // for text fields but throws InvalidCastException for the integer,
                            // double and date fields. IsDraft is true only when the column equals
                            // 1, and CreatedDate is kept both as its string form and as a
                            // DateTime.
                            objExchangeToYou.Add(new Exchange
                            {
                                AssetId = Convert.ToString(dr["AssetID"]),
                                AssetName = Convert.ToString(dr["AssetName"]),
                                AssetDescription = Convert.ToString(dr["AssetDescription"]),
                                BUID = Convert.ToInt32(dr["BUID"]),
                                BUName = Convert.ToString(dr["BUName"]),
                                CountryID = Convert.ToInt32(dr["CountryID"]),
                                CountryName = Convert.ToString(dr["CountryName"]),
                                DocumentTypeID = Convert.ToInt32(dr["DocumentTypeID"]),
                                DocumentTypeName = Convert.ToString(dr["DocumentTypeName"]),
                                DepartmentName = Convert.ToString(dr["DepartmentName"]),
                                DepartmentID = Convert.ToInt32(dr["DepartmentID"]),
                                User = new Entities.ViewModelEntities.Favourite.KeyValue(Convert.ToString(dr["CreatedBy"]), Convert.ToString(dr["CreatedByUserName"])),
                                FileSize = Convert.ToString(dr["FileSize"]),
                                FileSizeInKB = Convert.ToDouble(dr["FileSizeInKB"]),
                                CreatedDateString=Convert.ToString(dr["CreatedDate"]),
                                AssetImageName = Convert.ToString(dr["AssetImageName"]),
                                DocumentID = Convert.ToInt32(dr["DocumentID"]),
                                IsDraft=Convert.ToInt32(dr["IsDraft"])==1?true:false,
                                CreatedOn=Convert.ToDateTime(dr["CreatedDate"])
                                });
                            // TotalRecords is read from the first row of the result table on every
                            // pass, so each row is expected to carry the same total.
                            totalRecords = Convert.ToInt32(dsExchange.Tables[0].Rows[0]["TotalRecords"]);
                        }
                    }
                    // The first result table holds the assets shared with the user, the second
                    // those the user shared with others.
                    objExchangeRoot.AssetListToUser = objExchangeToYou;
                }
                // This check runs even when the first table is empty, so the second list is filled
                // independently of the first. Example: a TotalRecords of 12 in the first table and
                // 30 in the second gives a pager total of 30; 0 and 5 give 5.
                if (dsExchange.Tables[1] != null)
                {
                        if (dsExchange.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow dr in dsExchange.Tables[1].Rows)
                            {
                                // Mapped like the first table, plus SharedWithUser from
                                // ToUserList, which only this table supplies.
                                objExchangeFromYou.Add(new Exchange
                                {
                                    AssetId = Convert.ToString(dr["AssetID"]),
                                    AssetName = Convert.ToString(dr["AssetName"]),
                                    AssetDescription = Convert.ToString(dr["AssetDescription"]),
                                    BUID = Convert.ToInt32(dr["BUID"]),
                                    BUName = Convert.ToString(dr["BUName"]),
                                    CountryID = Convert.ToInt32(dr["CountryID"]),
                                    CountryName = Convert.ToString(dr["CountryName"]),
                                    DocumentTypeID = Convert.ToInt32(dr["DocumentTypeID"]),
                                    DocumentTypeName = Convert.ToString(dr["DocumentTypeName"]),
                                    DepartmentName = Convert.ToString(dr["DepartmentName"]),
                                    DepartmentID = Convert.ToInt32(dr["DepartmentID"]),
                                    User = new Entities.ViewModelEntities.Favourite.KeyValue(Convert.ToString(dr["CreatedBy"]), Convert.ToString(dr["CreatedByUserName"])),
                                    FileSize = Convert.ToString(dr["FileSize"]),
                                    FileSizeInKB = Convert.ToDouble(dr["FileSizeInKB"]),
                                    CreatedDateString = Convert.ToString(dr["CreatedDate"]),
                                    AssetImageName = Convert.ToString(dr["AssetImageName"]),
                                    DocumentID = Convert.ToInt32(dr["DocumentID"]),
                                    IsDraft = Convert.ToInt32(dr["IsDraft"]) == 1 ? true : false,
                                    SharedWithUser = Convert.ToString(dr["ToUserList"]),
                                    CreatedOn=Convert.ToDateTime(dr["CreatedDate"])
                                });
                                // Both lists are paged alike, so the one pager counts the longer of them.
                                totalRecords = Math.Max(totalRecords, Convert.ToInt32(dsExchange.Tables[1].Rows[0]["TotalRecords"]));
                            }
                        }
                    }
                

                // The paging values are copied back from the request, which the procedure applied.
                // Only TotalRecords comes from the database, and it stays 0 when both tables are empty.
                objExchangeRoot.Pagger = new Entities.ViewModelEntities.Favourite.Pagger()
                {
                    PageIndex = objSearchItem.PageIndex,
                    PageSize = objSearchItem.PageSize,
                    SortBy = objSearchItem.SortBy,
                    SortOrder = objSearchItem.SortOrder,
                    TotalRecords = totalRecords
                };
                // Set outside the second table's checks, so it is an empty list rather than null
                // when that table has no rows.
                objExchangeRoot.AssetListFromUser = objExchangeFromYou;
                
            }
            return objExchangeRoot;
        }

        public int InsertExchangeComments(ExchangeCommentDetail objComment)
        {
            int result;
            @params = new SqlParameter[9];
            @params[0] = new SqlParameter("@UserId", objComment.UserID);
            @params[1] = new SqlParameter("@AssetID", objComment.AssetID);
            @params[2] = new SqlParameter("@DraftID", objComment.DraftID);
            @params[3] = new SqlParameter("@Comment", objComment.Comment);
            // The three file fields are typed VarChar and sent as DBNull when null or empty, so
            // the procedure sees a database NULL instead of an empty string.
            @params[4] = new SqlParameter("@UniqueCommentFileName", SqlDbType.VarChar);
            if (string.IsNullOrEmpty(objComment.UniqueCommentFileName))
            {
                @params[4].Value = DBNull.Value;
            }
            else
            {
                @params[4].Value = objComment.UniqueCommentFileName;
            }
            @params[5] = new SqlParameter("@PhysicalCommentFileName", SqlDbType.VarChar);
            if (string.IsNullOrEmpty(objComment.PhysicalCommentFileName))
            {
                @params[5].Value = DBNull.Value;
            }
            else
            {
                @params[5].Value = objComment.PhysicalCommentFileName;
            }

            // FileExtn is a string sent under the @FileExtensionID name.
            @params[6] = new SqlParameter("@FileExtensionID", SqlDbType.VarChar);
            if (string.IsNullOrEmpty(objComment.FileExtn))
            {
                @params[6].Value = DBNull.Value;
            }
            else
            {
                @params[6].Value = objComment.FileExtn;
            }
            // @Result is declared BigInt but read back as Int32; a value outside the int range
            // throws OverflowException, and a DBNull output throws InvalidCastException.
            @params[7] = new SqlParameter("@Result", SqlDbType.BigInt);
            @params[7].Direction = ParameterDirection.Output;

            @params[8] = new SqlParameter("@CheckOutTime", objComment.CheckOutTime);

            OpenConnection();
            ExecuteNonQuery(SqlConstants.InsertExchangeComments, @params);
            // The output is read by its position 7 in the array, so inserting a parameter before
            // it means changing this index too.
            result = Convert.ToInt32(@params[7].Value);
            return result;
        }


        /// <summary>
        /// Returns an empty list, never null, when the procedure yields no table or no rows.
        /// </summary>
        public List<ExchangeEmailNotification> GetExchangeEmailNotification()
        {
            List<ExchangeEmailNotification> objEmail;
            objEmail = new List<ExchangeEmailNotification>();
            OpenConnection();
            // Called without a parameter array, unlike the other procedures here.
            DataTable dtEmailData = ExecuteDataTable(SqlConstants.spGetExchangeEmailData);
            if (dtEmailData != null && dtEmailData.Rows.Count > 0)
            {
                foreach (DataRow dr in dtEmailData.Rows)
                {

                    // ToUserID from the row is stored in UserID, so UserID holds the recipient's
                    // id; a DBNull in ExchangeID, ToUserID or CreatedDate throws
                    // InvalidCastException.
                    objEmail.Add(new ExchangeEmailNotification
                    {
                        ExchangeID = Convert.ToInt32(dr["ExchangeID"]),
                        AssetId = Convert.ToString(dr["AssetID"]),
                        AssetName = Convert.ToString(dr["AssetName"]),
                        FromUserName = Convert.ToString(dr["FromUserName"]),
                        ToUserName = Convert.ToString(dr["ToUserName"]),
                        ToUserFullName = Convert.ToString(dr["ToUserFullName"]),
                        ToEmailId = Convert.ToString(dr["ToEmailId"]),
                        CreatedDate = Convert.ToDateTime(dr["CreatedDate"]),
                        FromUserFullName = Convert.ToString(dr["FromUserFullName"]),
                        UserID = Convert.ToInt32(dr["ToUserID"]),
                        AssetDescription = Convert.ToString(dr["AssetDescription"]),
                    });

                }
            }
            return objEmail;
        }

        /// <summary>
        /// Returns the helper's ExecuteNonQuery result unchanged, unlike
        /// AlertAccess.UpdateAlertMailData, which maps -1 to true.
        /// </summary>
        public int UpdateSentEmailExchange(string exchangeIDs)
        {
            int status = 0;
            @params = new SqlParameter[1];
            // All ids travel in one string parameter; their separator and format are whatever the
            // procedure expects.
            @params[0] = new SqlParameter("@ArrayExchangeID", exchangeIDs);
            OpenConnection();
            status = ExecuteNonQuery(SqlConstants.spUpdateEmailExchange, @params);
            return status;
        }

        /// <summary>
        /// Reads the first table only; a null data set, null table or no rows all give an empty
        /// list.
        /// </summary>
        public List<ExchangeCommentDetail> GetAssetExchangeCommentList(string assetID)
        {
            List<ExchangeCommentDetail> assetExchangeCommentList = new List<Entities.ViewModelEntities.Exchange.ExchangeCommentDetail>();
            @params = new SqlParameter[1];
            @params[0] = new SqlParameter("@AssetID", assetID);
            OpenConnection();
            DataSet dsComments = ExecuteDataSet(SqlConstants.GetExchangeCommentsbyAssetID, @params);
            if (dsComments != null && dsComments.Tables[0] != null && dsComments.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow dr in dsComments.Tables[0].Rows)
                {
                    // CreatedBy and CreatedByUserName become UserID and UserName; DBNull file name
                    // or image path columns become empty strings through Convert.ToString, while a
                    // DBNull CreatedDate or CreatedBy throws.
                    assetExchangeCommentList.Add(new ExchangeCommentDetail
                    {
                        AssetID = Convert.ToString(dr["AssetID"]),
                        Comment = Convert.ToString(dr["Comment"]),
                        CreatedDate = Convert.ToDateTime(dr["CreatedDate"]),
                        UserID = Convert.ToInt32(dr["CreatedBy"]),
                        UserName = Convert.ToString(dr["CreatedByUserName"]),
                        UniqueCommentFileName = Convert.ToString(dr["UniqueCommentFileName"]),
                        PhysicalCommentFileName = Convert.ToString(dr["PhysicalCommentFileName"]),
                        ImagePath = Convert.ToString(dr["ImagePath"])
                    });
                }

            }
            return assetExchangeCommentList;
        }
    }
}
