/*
 * Support-ticket data access: adding a ticket with its optional file details, listing tickets page
 * by page, loading one ticket with its replies, and posting a reply. Each method fills the shared
 * parameter array, opens the connection, runs a stored procedure and maps the result columns onto
 * view-model objects with Convert calls. The detail and reply calls expect two result tables, the
 * ticket first and its replies second, and map both with the same column names.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FCL;
using Entities.ViewModelEntities.Support;
using Entities.ViewModelEntities.Favourite;
using Entities.DomainEntities;

namespace DAL.SQL.Support
{
    class SupportAccess : SqlHelper, DAL.Interfaces.Support.ISupport
    {
        #region Private Members

        private SqlParameter[] @params;
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;


        #endregion
        #region Constructors and Destructors

        public SupportAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        #endregion

        /// <summary>
        /// Returns a ResultSet whose Id is the first row's Result column and whose Message is the
        /// Added constant; if no row comes back, the ResultSet is returned as freshly constructed.
        /// </summary>
        public ResultSet AddSupportItem(Entities.DomainEntities.Support objSupport, int UserId)
        {
            ResultSet result = new ResultSet();
            // Parameter names must match the procedure's; the file name, extension ID and
            // extension type go in the same call as the subject, description and audit fields.
            @params = new SqlParameter[]{
                                      new SqlParameter("@UserId", UserId),
                                      new SqlParameter("@SubjectName", objSupport.SubjectName),
                                      new SqlParameter("@Description", objSupport.Description),
                                      new SqlParameter("@CreatedBy", objSupport.CreatedBy),
                                      new SqlParameter("@CreatedDate", objSupport.CreatedOn),
                                      new SqlParameter("@UpdatedBy", objSupport.UpdatedBy),
                                      new SqlParameter("@UpdatedDate",  objSupport.UpdatedOn),
                                      new SqlParameter("@FileDataId",  objSupport.FileDataId),
                                      new SqlParameter("@FileName",  objSupport.FileName),
                                      new SqlParameter("@FileExtensionId",  objSupport.FileExtensionId),
                                      new SqlParameter("@FileExtension",  objSupport.FileExtensionType)
                                  };
            OpenConnection();
            // This local reader hides the class-level reader field, so the field is left untouched
            // here.
            SqlDataReader reader = (SqlDataReader)ExecuteReader(SqlConstants.AddSupportItem, @params);
            if (reader != null)
            {
                // Only the first row is read; any further rows are ignored.
                if (reader.Read() && reader["Result"] != null)
                {
                    result.Id = Convert.ToInt32(reader["Result"]);
                    result.Message=ConstantMessage.Added;

                }
                // Closing the reader frees the connection; without MARS, SQL Server refuses a new
                // command on a connection while a reader is still open on it.
                if (!reader.IsClosed)
                {
                    reader.Close();
                }                
            }
            return result;
        }
        /// <summary>
        /// Returns one entry per row of the first result table, in the order the procedure returns
        /// them; a table with no rows gives an empty list. Sorting and paging values go straight to
        /// the procedure, which also supplies TotalRecords and RowNumber on each row.
        /// </summary>
        public List<Entities.ViewModelEntities.Support.Support> GetSupportItemList(Entities.ViewModelEntities.Support.SupportSearchItem objSearchItem, int UserId)
        {
            List<Entities.ViewModelEntities.Support.Support> SupportList = new List<Entities.ViewModelEntities.Support.Support>();
            @params = new SqlParameter[]{
                                      new SqlParameter("@UserId", UserId),
                                      new SqlParameter("@UserName", objSearchItem.UserName),
                                      new SqlParameter("@SupportId",objSearchItem.SupportId),
                                      new SqlParameter("@SortBy", objSearchItem.SortBy),
                                      new SqlParameter("@SortOrder", objSearchItem.SortOrder),
                                      new SqlParameter("@PageIndex", objSearchItem.PageIndex),
                                      new SqlParameter("@PageSize", objSearchItem.PageSize)};
            OpenConnection();
            DataSet ds = ExecuteDataSet(SqlConstants.GetSupportItemList, @params);
            // These nested checks let a null data set or a first table with no rows fall through
            // to the empty list.
            if (ds != null)
            {
                if (ds.Tables[0] != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            // TotalRecords and SRNo are copied from each row as given; the file
                            // extension becomes an ID, type and image path triple and the user an
                            // ID and name pair. This query's extension column is named
                            // ExtensionType, unlike FileExtensionType in the detail and reply
                            // queries.
                            SupportList.Add(new Entities.ViewModelEntities.Support.Support
                            {
                                TotalRecords = Convert.ToInt32(row["TotalRecords"]),
                                SubjectName = Convert.ToString(row["SubjectName"]),
                                CreatedOn = Convert.ToDateTime(row["CreatedDate"]),
                                CreatedBy = Convert.ToInt32(row["CreatedBy"]),
                                UpdatedOn = Convert.ToDateTime(row["UpdatedDate"]),
                                UpdatedBy = Convert.ToInt32(row["UpdatedBy"]),
                                FileExtensionType = new KeyValueDetail(Convert.ToString(row["FileExtensionId"]), Convert.ToString(row["ExtensionType"]), Convert.ToString(row["ImagePath"])),
                                FileName = Convert.ToString(row["FileName"]),
                                FileDataId = Convert.ToString(row["FileDataId"]),
                                Description = Convert.ToString(row["Description"]),
                                SRNo = Convert.ToInt32(row["RowNumber"]),
                                User = new KeyValue(Convert.ToString(row["UserId"]), Convert.ToString(row["UserName"])),
                                SupportId = Convert.ToInt32(row["SupportId"])
                            });
                        }

                    }
                }
            }
            return SupportList;
        }

        /// <summary>
        /// Loads one ticket and its replies: the first row of the first table fills the ticket
        /// fields, and each row of the second table becomes a reply. With no ticket row the
        /// returned object keeps its default values; ReplyList is set whenever the data set is not
        /// null, even to an empty list.
        /// </summary>
        public Entities.ViewModelEntities.Support.Support GetSupportDetail(int SupportId, int UserId)
        {
            Entities.ViewModelEntities.Support.Support Support = new Entities.ViewModelEntities.Support.Support();
            List<SupportReply> SupportReplyList = new List<SupportReply>();
            @params = new SqlParameter[]{
                                      new SqlParameter("@SupportId", SupportId),
                                      new SqlParameter("@UserId", UserId)
                                    };
            OpenConnection();
            DataSet ds = ExecuteDataSet(SqlConstants.GetSupportRequestDetail, @params);            
            if (ds != null)
            {
                if (ds.Tables[0] != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {                       
                        // Only the first row is used; any further rows in this table are ignored.
                        DataRow row = ds.Tables[0].Rows[0];
                        // Convert.ToString accepts a database null, but Convert.ToInt32 and
                        // Convert.ToDateTime throw on one, so the ID, audit, date and status
                        // columns must not be null in the result.
                        Support.SupportId = Convert.ToInt32(row["SupportId"]);
                        Support.SubjectName = Convert.ToString(row["SubjectName"]);
                        Support.Description = Convert.ToString(row["Description"]);
                        Support.FileDataId = Convert.ToString(row["FileDataId"]);
                        Support.FileName = Convert.ToString(row["FileName"]);
                        Support.FileExtensionType = new KeyValueDetail(Convert.ToString(row["FileExtensionId"]), Convert.ToString(row["FileExtensionType"]), Convert.ToString(row["ImagePath"]));
                        Support.CreatedBy = Convert.ToInt32(row["CreatedBy"]);
                        Support.UpdatedBy = Convert.ToInt32(row["UpdatedBy"]);
                        Support.CreatedOn = Convert.ToDateTime(row["CreatedDate"]);
                        Support.UpdatedOn = Convert.ToDateTime(row["UpdatedDate"]);
                        Support.Status = Convert.ToInt32(row["Status"]);
                        Support.User = new KeyValue(Convert.ToString(row["UserId"]), Convert.ToString(row["UserName"]));
                    }
                }
                // Tables[1] is indexed directly, so the procedure must return at least two result
                // tables; with only one, this line throws.
                if (ds.Tables[1] != null)
                {
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[1].Rows)
                        {
                            // Reply text comes from the SupportReply column, and the replying user
                            // is kept as an ID and name pair.
                            SupportReplyList.Add(new SupportReply
                            {
                                SupportId = Convert.ToInt32(row["SupportId"]),
                                SupportReplyId = Convert.ToInt32(row["SupportReplyId"]),
                                ReplyText = Convert.ToString(row["SupportReply"]),
                                UserDetail = new KeyValue(Convert.ToString(row["UserId"]), Convert.ToString(row["UserName"])),
                                CreatedBy = Convert.ToInt32(row["CreatedBy"]),
                                UpdatedBy = Convert.ToInt32(row["UpdatedBy"]),
                                CreatedOn = Convert.ToDateTime(row["CreatedDate"]),
                                UpdatedOn = Convert.ToDateTime(row["UpdatedDate"]),
                                Status = Convert.ToInt32(row["Status"])
                            });
                        }
                    }
                }
                Support.ReplyList = SupportReplyList;
            }            
            return Support;

        }
        /// <summary>
        /// Sends the reply text for the ticket in one call and maps the returned tables the same
        /// way as the detail call, so the caller gets back the ticket and the reply list that the
        /// procedure returns. Unlike the detail mapping, the ticket's User is not filled here and
        /// keeps its default.
        /// </summary>
        public Entities.ViewModelEntities.Support.Support ReplySupportItem(int SupportId, int UserId, string ReplyText)
        {
            Entities.ViewModelEntities.Support.Support Support = new Entities.ViewModelEntities.Support.Support();
            List<SupportReply> SupportReplyList = new List<SupportReply>();
            @params = new SqlParameter[]{
                                      new SqlParameter("@UserId", UserId),
                                      new SqlParameter("@SupportId", SupportId),
                                      new SqlParameter("@ReplyText", ReplyText)
                                    };
            OpenConnection();
            DataSet ds = ExecuteDataSet(SqlConstants.spReplySupportItem, @params);
            if (ds != null)
            {
                if (ds.Tables[0] != null)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // This mapping mirrors GetSupportDetail column for column, apart from the
                        // user fields, so a column rename in either procedure's output must be
                        // made in both methods.
                        DataRow row = ds.Tables[0].Rows[0];
                        Support.SupportId = Convert.ToInt32(row["SupportId"]);
                        Support.SubjectName = Convert.ToString(row["SubjectName"]);
                        Support.Description = Convert.ToString(row["Description"]);
                        Support.FileDataId = Convert.ToString(row["FileDataId"]);
                        Support.FileName = Convert.ToString(row["FileName"]);
                        Support.FileExtensionType = new KeyValueDetail(Convert.ToString(row["FileExtensionId"]), Convert.ToString(row["FileExtensionType"]), Convert.ToString(row["ImagePath"]));
                        Support.CreatedBy = Convert.ToInt32(row["CreatedBy"]);
                        Support.UpdatedBy = Convert.ToInt32(row["UpdatedBy"]);
                        Support.CreatedOn = Convert.ToDateTime(row["CreatedDate"]);
                        Support.UpdatedOn = Convert.ToDateTime(row["UpdatedDate"]);
                        Support.Status = Convert.ToInt32(row["Status"]);
                    }
                }
                // As in the detail call, a second result table is required.
                if (ds.Tables[1] != null)
                {
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        foreach (DataRow row in ds.Tables[1].Rows)
                        {
                            SupportReplyList.Add(new SupportReply
                            {
                                SupportId = Convert.ToInt32(row["SupportId"]),
                                SupportReplyId = Convert.ToInt32(row["SupportReplyId"]),
                                ReplyText = Convert.ToString(row["SupportReply"]),
                                UserDetail = new KeyValue(Convert.ToString(row["UserId"]), Convert.ToString(row["UserName"])),
                                CreatedBy = Convert.ToInt32(row["CreatedBy"]),
                                UpdatedBy = Convert.ToInt32(row["UpdatedBy"]),
                                CreatedOn = Convert.ToDateTime(row["CreatedDate"]),
                                UpdatedOn = Convert.ToDateTime(row["UpdatedDate"]),
                                Status = Convert.ToInt32(row["Status"])
                            });
                        }
                    }
                }
                Support.ReplyList = SupportReplyList;
            }
            return Support;
        }
    }
}
