/*
 * Reads and writes document type records through stored procedures named in SqlConstants, on the
 * connection and transaction handed in by the data access factory. Each method fills the shared
 * @params field, calls OpenConnection, runs one procedure through the inherited helper calls and,
 * in a finally block, closes any reader and calls CloseConnection, so that cleanup runs whether or
 * not the call throws. Saving picks insert or update from the ID, the list method leaves paging
 * and sorting to the procedure, and the lookups map reader columns onto DocumentType objects.
 * Exceptions are not caught here and reach the caller.
 */
#region Directives
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using Entities;
using Entities.DomainEntities;
using FCL;
using DAL.Interfaces;
#endregion

namespace DAL.SQL
{
    /// <summary>
    /// Represents the implementation of IAdminAccess
    /// </summary>
    /// <remarks>
    /// <para>
    /// Conatins methods to execute the following 
    ///   * Document Type Management(save, list, get, delete)
    /// </para>
    /// </remarks>
    public class AdminAccess : SqlHelper, IAdminAccess
    {
        /// <summary>
        /// Replaced by every method before its procedure call, so it holds only the parameters of
        /// the latest call.
        /// </summary>
        private SqlParameter[] @params;
        /// <summary>
        /// Set by the reader-based methods and closed in their finally blocks; it is null until a
        /// reader call first returns one, which those null checks rely on.
        /// </summary>
        private SqlDataReader reader;
        private DataSet dataSet;
        DataTable datatable;

        /// <summary>
        /// Initializes a new instance of the <see cref="AdminAccess"/> class
        /// When implemented in a inherited class, the connection and transaction object needs to be similar to that of AbstractDataAccessFactory
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="transaction">The transaction.</param>
        public AdminAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // The factory passes its Connection and Transaction as they are at creation time, so
            // an object obtained before the factory's BeginTransaction keeps the older transaction
            // value; get the interface after BeginTransaction when it must see that transaction.
            Connection = connection;
            Transaction = transaction;
        }

        public int test()
        {
            return 1;
        }

        /// <summary>
        /// Save Documentt Type
        /// </summary>
        /// <param name="objDocumentType"></param>
        /// <returns></returns>
        public int SaveDocumentType(DocumentType objDocumentType)
        {
            int returnValue = 0;
            try
            {
                // An ID above zero means an existing row: DocumentTypeID 7 sends five parameters,
                // including @UpdatedBy, to the update procedure, while 0 or a negative ID sends
                // four, with @CreatedBy and no ID, to the save procedure.
                if (objDocumentType.DocumentTypeID > 0)
                {
                    @params = new SqlParameter[5];
                    @params[0] = new SqlParameter("@DocumentTypeID", objDocumentType.DocumentTypeID);
                    @params[1] = new SqlParameter("@DocumentTypeName", objDocumentType.DocumentTypeName);
                    @params[2] = new SqlParameter("@Description", objDocumentType.Description);
                    @params[3] = new SqlParameter("@Status", objDocumentType.Status);
                    @params[4] = new SqlParameter("@UpdatedBy", objDocumentType.UpdatedBy);

                    OpenConnection();
                    returnValue = ExecuteNonQuery(SqlConstants.spUpdateDocumentType, @params);
                }
                else
                {
                    @params = new SqlParameter[4];
                    @params[0] = new SqlParameter("@DocumentTypeName", objDocumentType.DocumentTypeName);
                    @params[1] = new SqlParameter("@Description", objDocumentType.Description);
                    @params[2] = new SqlParameter("@Status", objDocumentType.Status);
                    @params[3] = new SqlParameter("@CreatedBy", objDocumentType.CreatedBy);

                    OpenConnection();
                    returnValue = ExecuteNonQuery(SqlConstants.spSaveDocumentType, @params);
                }
            }
            finally
            {
                // Runs after either branch, on success or failure, so CloseConnection is reached
                // before an exception leaves the method.
                CloseConnection();
            }

            return returnValue;
        }

        /// <summary>
        /// Get Document Type
        /// </summary>
        /// <param name="objDocumentType"></param>
        /// <returns></returns>
        public DocumentType GetDocumentTypes(DocumentType objDocumentType)
        {
            try
            {
                // The list on the passed object is replaced rather than appended to, so entries
                // from an earlier call are dropped; the same object comes back with the new list.
                objDocumentType.lstDocumentTypes = new List<DocumentType>();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeID", objDocumentType.DocumentTypeID);

                OpenConnection();
                reader = (SqlDataReader)this.ExecuteReader(SqlConstants.spGetDocumentType, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The Status column is kept as text in StatusName here, while the list and
                        // by-ID methods parse it into the integer Status.
                        objDocumentType.lstDocumentTypes.Add(new DocumentType()
                        {
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            DocumentTypeName = Convert.ToString(reader["DocumentTypeName"]),
                            Description = Convert.ToString(reader["Description"]),
                            StatusName = Convert.ToString(reader["Status"])
                        });
                    }
                }
            }
            finally
            {
                if (reader != null) { reader.Close(); }
                CloseConnection();
            }

            return objDocumentType;
        }

        /// <summary>
        /// Get Document Type List
        /// </summary>
        /// <param name="objDocumentType"></param>
        /// <returns></returns>
        public IList<DocumentType> GetDocumentTypeList(DocumentType objDocumentType)
        {
            try
            {
                IList<DocumentType> lstDocumentType = new List<DocumentType>();

                @params = new SqlParameter[4];
                // Paging and sorting values come from the entity and are handled by the procedure,
                // not here.
                @params[0] = new SqlParameter("@PageIndex", objDocumentType.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objDocumentType.PageSize);
                @params[2] = new SqlParameter("@SortBy", objDocumentType.SortBy);
                // A null SortOrder is sent as DBNull.Value because an ADO.NET parameter whose
                // Value is null is not sent at all, while DBNull sends SQL NULL.
                @params[3] = new SqlParameter("@SortOrder", (objDocumentType.SortOrder != null) ? objDocumentType.SortOrder : (object)DBNull.Value);

                OpenConnection();
                reader = (SqlDataReader)this.ExecuteReader(SqlConstants.spGetDocumentTypeList, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // SrNo and TotalRecords are copied onto every item; any missing column or
                        // DBNull value in an integer or date column makes the conversion throw.
                        lstDocumentType.Add(new DocumentType()
                        {
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            DocumentTypeName = Convert.ToString(reader["DocumentTypeName"]),
                            Description = Convert.ToString(reader["Description"]),
                            Status = Convert.ToInt32(reader["Status"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(reader["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(reader["UpdatedBy"]),
                            SRNo = Convert.ToInt32(reader["SrNo"]),
                            TotalCount = Convert.ToInt32(reader["TotalRecords"])
                        });
                    }
                }
                // An empty result gives an empty list, not null; the finally block still runs
                // before the caller receives it.
                return lstDocumentType;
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
        /// Get Document By Type ID
        /// </summary>
        /// <param name="DocumentTypeID"></param>
        /// <returns></returns>
        public DocumentType GetDocumentTypeByID(int DocumentTypeID)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeID", DocumentTypeID);

                OpenConnection();
                reader = (SqlDataReader)this.ExecuteReader(SqlConstants.spGetDocumentTypeByID, @params);

                // Created before reading, so an ID with no row returns a DocumentType with default
                // values, such as DocumentTypeID 0, rather than null.
                DocumentType objDocumentType = new DocumentType();
                if (reader.HasRows)
                {
                    // Each row overwrites the same object, so if several rows came back only the
                    // last would be kept.
                    while (reader.Read())
                    {
                        objDocumentType.DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]);
                        objDocumentType.DocumentTypeName = Convert.ToString(reader["DocumentTypeName"]);
                        objDocumentType.Description = Convert.ToString(reader["Description"]);
                        objDocumentType.Status = Convert.ToInt32(reader["Status"]);
                        objDocumentType.CreatedOn = Convert.ToDateTime(reader["CreatedOn"]);
                        objDocumentType.CreatedBy = Convert.ToInt32(reader["CreatedBy"]);
                        objDocumentType.UpdatedOn = Convert.ToDateTime(reader["UpdatedOn"]);
                        objDocumentType.UpdatedBy = Convert.ToInt32(reader["UpdatedBy"]);
                    }
                }

                return objDocumentType;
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
        /// Delete Document Type By Document Type ID
        /// </summary>
        /// <param name="DocumentTypeID"></param>
        /// <returns></returns>
        public int DeleteDocumentType(int DocumentTypeID)
        {
            int returnValue = 0;
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeID", DocumentTypeID);
                OpenConnection();

                // Only the ID is sent; the helper's result is returned as is, and a failure
                // propagates after the finally block.
                returnValue = ExecuteNonQuery(SqlConstants.spDeleteDocumentType, @params);
            }
            finally
            {
                CloseConnection();
            }
            return returnValue;
        }
    }
}
