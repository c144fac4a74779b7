/*
 * Moves three kinds of admin templates (rights, document-type and department templates) between
 * entity objects and stored procedures whose names come from SqlConstants. Each method fills the
 * shared @params array, calls OpenConnection, runs ExecuteNonQuery, ExecuteDataTable or
 * ExecuteReader from the SqlHelper base, maps the result, and calls CloseConnection in a finally
 * block so the connection is released even when the query or a conversion throws. Save methods
 * pack child collections into DataTables sent as table-valued parameters. Reads are split into a
 * header read per template and separate calls for its rights, folders, metadata or document types.
 * Paged list methods fill the caller's list object in place and return that same object.
 */
using DAL.Interfaces.Admin.Templates;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.DepartmentTemplate;
using Entities.ViewModelEntities.Admin.DocTypeTemplate;
using Entities.ViewModelEntities.Admin.RightTemplate;
using FCL;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAL.SQL.Admin.Templates
{
    /// <summary>
    /// Relies on the Connection and Transaction set by the constructor. No method here catches
    /// exceptions, so errors from SqlHelper or from converting a column reach the caller after the
    /// finally block has closed the connection.
    /// </summary>
    public class TemplateAccess : SqlHelper, ITemplateAccess
    {
        /// <summary>
        /// Shared by every method and rebuilt at the start of each one, so its contents only
        /// describe the call in progress; no method reads an array left by another.
        /// </summary>
        private SqlParameter[] @params;
        /// <summary>
        /// Holds the reader of the latest reader-based read so that the finally blocks can close it
        /// whether or not reading finished.
        /// </summary>
        private SqlDataReader reader;
        private DataSet dataSet;
        private DataTable datatable;

        /// <summary>
        /// Stores the connection and transaction on the base class so later OpenConnection and
        /// Execute calls use them; nothing in this class begins, commits or rolls back the
        /// transaction.
        /// </summary>
        public TemplateAccess(IDbConnection connection, IDbTransaction transaction)
        {
            this.Connection = connection;
            this.Transaction = transaction;
        }

        #region Rights Template 

        /// <summary>
        /// Sends a rights template header and all of its rights rows in one stored-procedure call,
        /// and returns whatever ExecuteNonQuery reports.
        /// </summary>
        public int SaveRightTemplate(RightTemplate objRightsTemplate)
        {
            int returnValue = 0;

            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@RightsTemplateID", objRightsTemplate.RightTemplateId);
                @params[1] = new SqlParameter("@TemplateName", objRightsTemplate.TemplateName);
                // Blank or whitespace-only descriptions go out as an empty string, so @Description
                // never carries null; for example "   " becomes "".
                @params[2] = new SqlParameter("@Description", (string.IsNullOrWhiteSpace(objRightsTemplate.Description)) ? "" : objRightsTemplate.Description);
                @params[3] = new SqlParameter("@Status", objRightsTemplate.Status);
                // @UserID is filled from CreatedBy; the other two save methods name this parameter
                // @CreatedBy.
                @params[4] = new SqlParameter("@UserID", objRightsTemplate.CreatedBy);
                // Declared as Structured here and given its DataTable value only after the table
                // has been filled below.
                @params[5] = new SqlParameter("@RightsTemplate", SqlDbType.Structured);

                // A DataTable sent as a table-valued parameter is matched to the table type by
                // column position, so the order and int types of these nine columns must stay in
                // step with what the procedure expects.
                var dataTable = new DataTable();
                dataTable.Columns.Add(new DataColumn("RightsTemplateID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("RightsID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("BUID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("CountryId", typeof(int)));
                dataTable.Columns.Add(new DataColumn("DepartmentId", typeof(int)));
                dataTable.Columns.Add(new DataColumn("DocumentTypeId", typeof(int)));
                dataTable.Columns.Add(new DataColumn("FolderID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("IsRead", typeof(int)));
                dataTable.Columns.Add(new DataColumn("IsWrite", typeof(int)));

                // A null TemplateRights still sends the empty table rather than leaving the
                // parameter without a value.
                if (objRightsTemplate.TemplateRights != null)
                {
                    foreach (RightsInRightTemplate r in objRightsTemplate.TemplateRights)
                    {
                        var dataRow = dataTable.NewRow();
                        dataRow["RightsTemplateID"] = r.RightTemplateId;
                        dataRow["RightsID"] = r.RightId;
                        dataRow["BUID"] = r.BusinessUnitID;
                        dataRow["CountryId"] = r.CountryID;
                        // The column was added as "DepartmentId"; DataRow lookup falls back to a
                        // case-insensitive match when no exact match exists, so this writes that
                        // column.
                        dataRow["DepartmentID"] = r.DepartmentID;
                        dataRow["DocumentTypeId"] = r.DocumentTypeID;
                        dataRow["FolderID"] = r.FolderID;
                        // Booleans go out as 1 or 0 because IsRead and IsWrite were declared as
                        // int columns.
                        dataRow["IsRead"] = (r.IsRead) ? 1 : 0;
                        dataRow["IsWrite"] = (r.IsWrite) ? 1 : 0;

                        dataTable.Rows.Add(dataRow);
                    }
                }

                @params[5].Value = dataTable;

                // The connection opens only after all parameters are built, so an exception while
                // building them happens before it opens; the finally block runs in either case.
                OpenConnection();
                returnValue = ExecuteNonQuery(SqlConstants.spSaveRightTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }

            return returnValue;
        }

        /// <summary>
        /// Fills one page of rights templates into the object passed in and returns that same
        /// object.
        /// </summary>
        public ListRightTemplate GetRightTemplateList(ListRightTemplate objListRights, bool isActive = false)
        {
            var dataTable = new DataTable();
            // The list is replaced before the query runs, so earlier entries are dropped even if
            // the query then fails.
            objListRights.RightTemplates = new List<RightTemplateVME>();

            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@PageIndex", objListRights.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objListRights.PageSize);
                @params[2] = new SqlParameter("@SortBy", objListRights.SortBy);
                // A null SortOrder or SearchBy is sent as DBNull.Value because ADO.NET treats a
                // parameter whose Value is null as not supplied rather than as SQL NULL; SortBy is
                // passed unchanged.
                @params[3] = new SqlParameter("@SortOrder", (objListRights.SortOrder != null) ? (object)objListRights.SortOrder : DBNull.Value);
                // isActive is sent as 1 or 0; the default false sends 0.
                @params[4] = new SqlParameter("@IsActive", (isActive) ? 1 : 0);
                @params[5] = new SqlParameter("@SearchBy", (objListRights.SearchBy != null) ? (object)objListRights.SearchBy : DBNull.Value);

                OpenConnection();
                dataTable = ExecuteDataTable(SqlConstants.spGetRightTemplateList, @params);

                if (dataTable.Rows.Count > 0)
                {
                    // TotalRecords is read from the first row only and taken as the count across
                    // all pages; if it reports 47 while the page holds 10 rows, TotalCount becomes
                    // 47 and RightTemplates gets 10 entries. With no rows, TotalCount keeps the
                    // value the caller set.
                    objListRights.TotalCount = Convert.ToInt32(dataTable.Rows[0]["TotalRecords"]);

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // No column here is null-checked: a NULL in an int or date column such as
                        // UpdatedOn makes Convert throw InvalidCastException and the whole call
                        // fails, while TemplateName and Description use ToString, which turns NULL
                        // into an empty string.
                        objListRights.RightTemplates.Add(new RightTemplateVME
                        {
                            RightTemplateId = Convert.ToInt32(dataTable.Rows[i]["RightsTemplateId"]),
                            TemplateName = dataTable.Rows[i]["TemplateName"].ToString(),
                            Description = dataTable.Rows[i]["Description"].ToString(),

                            Status = Convert.ToInt32(dataTable.Rows[i]["Status"]),

                            CreatedOn = Convert.ToDateTime(dataTable.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dataTable.Rows[i]["CreatedBy"]),

                            UpdatedOn = Convert.ToDateTime(dataTable.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dataTable.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dataTable.Rows[i]["SrNo"])
                        });
                    }
                }

                // Returning inside try still runs the finally block, so the connection is closed
                // before the caller gets the object.
                return objListRights;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Reads the header fields of one rights template by its id; its rights rows are loaded
        /// separately by GetRigthsInRightTemplate.
        /// </summary>
        public RightTemplate GetRightTemplate(RightTemplate objRightTemplate)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@RightTemplateID", objRightTemplate.RightTemplateId);

                OpenConnection();
                // The cast requires ExecuteReader to hand back a SqlDataReader and throws
                // InvalidCastException for any other reader type.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetRightTemplate, @params);

                // With no row the caller's object is returned unchanged; if several rows come
                // back, each replaces the previous object and the last one wins.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // A new object is built rather than updating the one passed in, so
                        // properties the caller had set, such as TemplateRights or CreatedBy, are
                        // not carried over.
                        objRightTemplate = new RightTemplate
                        {
                            RightTemplateId = Convert.ToInt32(reader["RightsTemplateID"]),
                            TemplateName = Convert.ToString(reader["TemplateName"]),
                            Description = Convert.ToString(reader["Description"]),

                            Status = Convert.ToInt32(reader["Status"])
                        };
                    }
                }
            }
            finally
            {
                // Closes the reader, when one is held, before CloseConnection runs.
                if (reader != null)
                {
                    reader.Close();
                }

                CloseConnection();
            }

            return objRightTemplate;
        }

        /// <summary>
        /// Loads the individual rights rows of one rights template, with the same fields
        /// SaveRightTemplate sends.
        /// </summary>
        public IList<RightsInRightTemplate> GetRigthsInRightTemplate(int RightTemplateID)
        {
            DataTable dataTable = new DataTable();
            List<RightsInRightTemplate> RightsInTemplate = new List<RightsInRightTemplate>();

            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@RightTemplateID", RightTemplateID);

                OpenConnection();
                dataTable = ExecuteDataTable(SqlConstants.spGetRightsInRightTemplate, @params);

                if (dataTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // Nullable id columns become 0 and nullable flags false, so a row with
                        // FolderID NULL yields FolderID 0. RightTemplateId and Status have no
                        // check and must be non-null. Convert.ToBoolean maps any nonzero number to
                        // true, which matches the 1/0 written on save.
                        RightsInTemplate.Add(new RightsInRightTemplate
                        {
                            RightTemplateId = Convert.ToInt32(dataTable.Rows[i]["RightTemplateId"]),
                            RightId = (dataTable.Rows[i].IsNull("RightsID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["RightsID"]),
                            BusinessUnitID = (dataTable.Rows[i].IsNull("BUID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["BUID"]),
                            CountryID = (dataTable.Rows[i].IsNull("CountryID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["CountryID"]),
                            DepartmentID = (dataTable.Rows[i].IsNull("DepartmentID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["DepartmentID"]),
                            DocumentTypeID = (dataTable.Rows[i].IsNull("DocumentTypeID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["DocumentTypeID"]),
                            FolderID = (dataTable.Rows[i].IsNull("FolderID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["FolderID"]),
                            IsRead = (dataTable.Rows[i].IsNull("IsRead")) ? false : Convert.ToBoolean(dataTable.Rows[i]["IsRead"]),
                            IsWrite = (dataTable.Rows[i].IsNull("IsWrite")) ? false : Convert.ToBoolean(dataTable.Rows[i]["IsWrite"]),
                            Status = Convert.ToInt32(dataTable.Rows[i]["Status"])
                        });
                    }
                }

                return RightsInTemplate;
            }
            finally
            {
                CloseConnection();
            }
        }

        #endregion

        #region Document type Template
        /// <summary>
        /// Saves a document-type template together with its folder tree and its metadata list in
        /// one stored-procedure call.
        /// </summary>
        public int SaveDocTypeTemplate(DocTypeTemplate objTemplate)
        {
            int returnValue = 0;

            try
            {
                //Row Template
                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@DocumentTypeTemplateID", objTemplate.DocTypeTemplateID);
                @params[1] = new SqlParameter("@TemplateName", objTemplate.TemplateName);
                // Description is passed as given, without the blank-to-empty rewrite the other two
                // save methods apply.
                @params[2] = new SqlParameter("@Description", objTemplate.Description);
                @params[3] = new SqlParameter("@Status", objTemplate.Status);
                @params[4] = new SqlParameter("@CreatedBy", objTemplate.CreatedBy);


                // The folder tree is flattened into rows that point to their parent through
                // UniqueParentFolderID.
                var dataTable = new DataTable();
                dataTable.Columns.Add(new DataColumn("UniqueFolderID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("UniqueParentFolderID", typeof(int)));
                dataTable.Columns.Add(new DataColumn("FolderName", typeof(string)));
                if (objTemplate.Folders != null)
                {
                    foreach (Folder folder in objTemplate.Folders)
                    {

                        // Folders whose name is null, empty or whitespace are left out entirely,
                        // ids included.
                        if (!string.IsNullOrWhiteSpace(folder.FolderName))
                        {
                            var dataRow = dataTable.NewRow();
                            dataRow["UniqueFolderID"] = folder.UniqueFolderID;
                            // A parent id of 0 marks a top-level folder and is sent as NULL, so a
                            // folder with id 5, parent 0 and name "Invoices" becomes the row 5,
                            // NULL, "Invoices"; GetFoldersInDocTypeTemplate maps NULL back to 0.
                            dataRow["UniqueParentFolderID"] = (folder.UniqueParentFolderID == 0) ? (object)DBNull.Value : folder.UniqueParentFolderID;
                            dataRow["FolderName"] = folder.FolderName;
                            dataTable.Rows.Add(dataRow);
                        }
                    }

                }

                // Sent as a table-valued parameter even when no folder qualified, in which case
                // the table has no rows.
                @params[5] = new SqlParameter("@FoldersInDocumentTypeTemplate", dataTable) { SqlDbType = SqlDbType.Structured };


                //Row MetadataInDocumentTypeTemplate
                var metadataTable = new DataTable();
                // Metadata rows carry the required flag as 1 or 0, taken from IsMondatory.
                metadataTable.Columns.Add(new DataColumn("MetadataID", typeof(int)));
                metadataTable.Columns.Add(new DataColumn("IsRequired", typeof(int)));
                metadataTable.Columns.Add(new DataColumn("IsCatalog", typeof(int)));

                if (objTemplate.MetadataInfo != null)
                {
                    foreach (Metadata metadata in objTemplate.MetadataInfo)
                    {
                        var dataRow = metadataTable.NewRow();
                        dataRow["MetadataID"] = metadata.MetadataID;
                        dataRow["IsRequired"] = (metadata.IsMondatory) ? 1 : 0;
                        dataRow["IsCatalog"] = metadata.IsCatalog;
                        metadataTable.Rows.Add(dataRow);
                    }

                }

                // Like the folder table, this is sent even when MetadataInfo is null, then with no
                // rows.
                @params[6] = new SqlParameter("@MetadataInDocumentTypeTemplate", metadataTable) { SqlDbType = SqlDbType.Structured };


                OpenConnection();
                returnValue = ExecuteNonQuery(SqlConstants.spSaveDocTypeTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }

            return returnValue;
        }

        /// <summary>
        /// Changes a document-type template's status by sending only its id, the Status value and
        /// CreatedBy; no other property of the object is read.
        /// </summary>
        public int ActiveInactiveDocTypeTemplate(DocTypeTemplate objTemplate)
        {
            int returnValue = 0;

            try
            {
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@DocumentTypeTemplateID", objTemplate.DocTypeTemplateID);
                @params[1] = new SqlParameter("@Status", objTemplate.Status);
                @params[2] = new SqlParameter("@CreatedBy", objTemplate.CreatedBy);

                OpenConnection();
                returnValue = ExecuteNonQuery(SqlConstants.spActiveInactiveDocumentTypeTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }

            return returnValue;
        }

        /// <summary>
        /// Follows the same paging rules as GetRightTemplateList: the list on the object is
        /// replaced, and TotalCount comes from the first row's TotalRecords or stays as set when no
        /// rows return.
        /// </summary>
        public ListDocTypeTemplate GetDocTypeTemplateList(ListDocTypeTemplate objListTemplates, bool isActive = false)
        {
            var dataTable = new DataTable();
            objListTemplates.DocTypeTemplates = new List<DocTypeTemplateVME>();

            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@PageIndex", objListTemplates.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objListTemplates.PageSize);
                @params[2] = new SqlParameter("@SortBy", objListTemplates.SortBy);
                @params[3] = new SqlParameter("@SortOrder", (objListTemplates.SortOrder != null) ? (object)objListTemplates.SortOrder : DBNull.Value);
                @params[4] = new SqlParameter("@SearchBy", (objListTemplates.SearchBy != null) ? (object)objListTemplates.SearchBy : DBNull.Value);
                @params[5] = new SqlParameter("@IsActive", (isActive) ? 1 : 0);

                OpenConnection();
                dataTable = ExecuteDataTable(SqlConstants.spGetDocumentTypeTemplateList, @params);

                if (dataTable.Rows.Count > 0)
                {
                    objListTemplates.TotalCount = Convert.ToInt32(dataTable.Rows[0]["TotalRecords"]);

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // As in the rights list, ids, status and dates are converted without null
                        // checks, while a NULL Description becomes an empty string.
                        objListTemplates.DocTypeTemplates.Add(new DocTypeTemplateVME
                        {
                            DocTypeTemplateID = Convert.ToInt32(dataTable.Rows[i]["DocumentTypeTemplateID"]),
                            TemplateName = dataTable.Rows[i]["TemplateName"].ToString(),
                            Description = dataTable.Rows[i]["Description"].ToString(),

                            Status = Convert.ToInt32(dataTable.Rows[i]["Status"]),

                            CreatedOn = Convert.ToDateTime(dataTable.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dataTable.Rows[i]["CreatedBy"]),

                            UpdatedOn = Convert.ToDateTime(dataTable.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dataTable.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dataTable.Rows[i]["SrNo"])
                        });
                    }
                }

                return objListTemplates;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Follows the single-row pattern of GetRightTemplate: with no row the passed object comes
        /// back as is, otherwise a new DocTypeTemplate holding only the header fields of the last
        /// row read; folders and metadata come from the two methods below.
        /// </summary>
        public DocTypeTemplate GetDocTypeTemplate(DocTypeTemplate objTemplate)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeTemplateID", objTemplate.DocTypeTemplateID);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocTypeTemplate, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objTemplate = new DocTypeTemplate()
                        {
                            DocTypeTemplateID = Convert.ToInt32(reader["DocumentTypeTemplateID"]),
                            TemplateName = Convert.ToString(reader["TemplateName"]),
                            Description = Convert.ToString(reader["Description"]),

                            Status = Convert.ToInt32(reader["Status"])
                        };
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

            return objTemplate;
        }

        /// <summary>
        /// Reads the metadata attached to a document-type template through a data reader instead of
        /// a DataTable.
        /// </summary>
        public IList<Metadata> GetMetaDataInDocTypeTemplate(int DoctypeTemplateID)
        {
            IList<Metadata> Metadatainfo = new List<Metadata>();
            try
            {
                // Here the connection opens before the parameters are built; the parameters exist
                // before ExecuteReader runs either way, so the result does not depend on this
                // order.
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeTemplateID", DoctypeTemplateID);

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadataInDocTypeTemplate, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // None of the four columns is null-checked, so each must be non-null.
                        // IsRequired is read back into IsMondatory, mirroring SaveDocTypeTemplate,
                        // but IsCatalog is not read back.
                        Metadatainfo.Add(new Metadata
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetadataName = Convert.ToString(reader["MetadataName"]),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            IsMondatory = Convert.ToBoolean(reader["IsRequired"])
                        });
                    }
                }
                // The finally block runs before this value leaves the method, closing the reader
                // first and then the connection.
                return (Metadatainfo);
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
        /// Returns the template's folders as a flat list in which each folder points to its parent
        /// through UniqueParentFolderID.
        /// </summary>
        public IList<Folder> GetFoldersInDocTypeTemplate(int DoctypeTemplateID)
        {
            DataTable dataTable = new DataTable();
            List<Folder> folderList = new List<Folder>();

            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeTemplateID", DoctypeTemplateID);
                OpenConnection();
                dataTable = ExecuteDataTable(SqlConstants.spGetFoldersInDocTypeTemplate, @params);

                if (dataTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // NULL ids come back as 0, so a top-level folder saved with a NULL parent
                        // reads back with UniqueParentFolderID 0, the value SaveDocTypeTemplate
                        // turns into NULL. A NULL FolderName becomes an empty string.
                        folderList.Add(new Folder
                        {
                            UniqueFolderID = (dataTable.Rows[i].IsNull("UniqueFolderID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["UniqueFolderID"]),
                            FolderName = dataTable.Rows[i]["FolderName"].ToString(),
                            UniqueParentFolderID = (dataTable.Rows[i].IsNull("UniqueParentFolderID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["UniqueParentFolderID"])
                        });
                    }
                }

                return folderList;
            }
            finally
            {
                CloseConnection();
            }
        }
        #endregion

        #region Department Template
        /// <summary>
        /// Saves a department template and the document types it includes, which arrive as a
        /// comma-separated id string.
        /// </summary>
        public int SaveDepartmentTemplate(DepartmentTemplate objDeptTemplate)
        {
            int returnValue = 0;

            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@DepartmentTemplateID", objDeptTemplate.DepartmentTemplateID);
                @params[1] = new SqlParameter("@TemplateName", objDeptTemplate.TemplateName);
                // Blank descriptions are normalised to an empty string, as in SaveRightTemplate.
                @params[2] = new SqlParameter("@Description", (string.IsNullOrWhiteSpace(objDeptTemplate.Description)) ? "" : objDeptTemplate.Description);

                @params[3] = new SqlParameter("@Status", objDeptTemplate.Status);
                @params[4] = new SqlParameter("@CreatedBy", objDeptTemplate.CreatedBy);

                @params[5] = new SqlParameter("@DocumentTypeIDS", SqlDbType.Structured);

                var dataTable = new DataTable();
                dataTable.Columns.Add(new DataColumn("DocumentTypeID", typeof(int)));
                // DocTypeIDs must be non-null, or Split throws before any SQL runs. Empty pieces
                // are dropped, so "4,,7," gives "4" and "7" and two rows; an empty string gives no
                // rows, and the empty table is still sent.
                var IDs = objDeptTemplate.DocTypeIDs.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (IDs.Length > 0)
                {
                    foreach (string id in IDs)
                    {
                        var dataRow = dataTable.NewRow();
                        // A non-numeric piece such as "x" makes Convert.ToInt32 throw
                        // FormatException, which aborts the save before the connection opens;
                        // surrounding spaces as in " 7" are accepted. Duplicates such as "4,4"
                        // produce two identical rows, since nothing here removes them.
                        dataRow["DocumentTypeID"] = Convert.ToInt32(id);
                        dataTable.Rows.Add(dataRow);
                    }
                }
                @params[5].Value = dataTable;

                OpenConnection();
                returnValue = ExecuteNonQuery(SqlConstants.spSaveDepartmentTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }

            return returnValue;
        }

        public ListDepartmentTemplate GetDeptTemplateList(ListDepartmentTemplate objListDeptTemplates)
        {
            var dataTable = new DataTable();
            objListDeptTemplates.Templates = new List<DepartmentTemplateVME>();

            try
            {
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@PageIndex", objListDeptTemplates.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objListDeptTemplates.PageSize);
                @params[2] = new SqlParameter("@SortBy", objListDeptTemplates.SortBy);
                @params[3] = new SqlParameter("@SortOrder", (objListDeptTemplates.SortOrder != null) ? (object)objListDeptTemplates.SortOrder : DBNull.Value);
                @params[4] = new SqlParameter("@SearchBy", (objListDeptTemplates.SearchBy != null) ? (object)objListDeptTemplates.SearchBy : DBNull.Value);

                OpenConnection();
                dataTable = ExecuteDataTable(SqlConstants.spGetDepartmentTemplateList, @params);

                if (dataTable.Rows.Count > 0)
                {
                    objListDeptTemplates.TotalCount = Convert.ToInt32(dataTable.Rows[0]["TotalRecords"]);

                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        objListDeptTemplates.Templates.Add(new DepartmentTemplateVME
                        {
                            DepartmentTemplateID = Convert.ToInt32(dataTable.Rows[i]["DepartmentTemplateId"]),
                            TemplateName = dataTable.Rows[i]["TemplateName"].ToString(),
                            Description = dataTable.Rows[i]["Description"].ToString(),

                            Status = Convert.ToInt32(dataTable.Rows[i]["Status"]),

                            CreatedOn = Convert.ToDateTime(dataTable.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dataTable.Rows[i]["CreatedBy"]),

                            UpdatedOn = Convert.ToDateTime(dataTable.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dataTable.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dataTable.Rows[i]["SrNo"])
                        });
                    }
                }

                return objListDeptTemplates;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Follows the same single-row pattern: with no row the passed object is returned
        /// unchanged, otherwise a new DepartmentTemplate holding only the header fields of the last
        /// row read.
        /// </summary>
        public DepartmentTemplate GetDeptTemplate(DepartmentTemplate objDeptTemplate)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DepartmentTemplateID", objDeptTemplate.DepartmentTemplateID);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDepartmentTemplate, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objDeptTemplate = new DepartmentTemplate
                        {
                            DepartmentTemplateID = Convert.ToInt32(reader["DepartmentTemplateID"]),
                            TemplateName = Convert.ToString(reader["TemplateName"]),
                            Description = Convert.ToString(reader["Description"]),

                            Status = Convert.ToInt32(reader["Status"])
                        };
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

            return objDeptTemplate;
        }

        public IList<DocumentType> GetDocTypesInDeptTemplate(int DeptTemplateID, bool NotIn = false)
        {
            DataTable dataTable = new DataTable();
            List<DocumentType> docTypeList = new List<DocumentType>();

            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DepartmentTemplateID", DeptTemplateID);
                @params[1] = new SqlParameter("@NotIn", (NotIn) ? 1 : 0);
                OpenConnection();
                dataTable = ExecuteDataTable(SqlConstants.spGetDocTypeInDepartmentTemplate, @params);

                if (dataTable.Rows.Count > 0)
                {
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        // A NULL DocumentTypeID becomes 0 and a NULL DocumentTypeName an empty
                        // string.
                        docTypeList.Add(new DocumentType
                        {
                            DocumentTypeID = (dataTable.Rows[i].IsNull("DocumentTypeID")) ? 0 : Convert.ToInt32(dataTable.Rows[i]["DocumentTypeID"]),
                            DocumentTypeName = dataTable.Rows[i]["DocumentTypeName"].ToString()
                        });
                    }
                }

                return docTypeList;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Changes a department template's status by sending its id, the Status value and
        /// CreatedBy; no other property of the object is read.
        /// </summary>
        public int ActiveInactiveDepartmentTemplate(DepartmentTemplate objTemplate)
        {
            int returnValue = 0;

            try
            {
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@DepartmentTemplateID", objTemplate.DepartmentTemplateID);
                @params[1] = new SqlParameter("@Status", objTemplate.Status);
                @params[2] = new SqlParameter("@CreatedBy", objTemplate.CreatedBy);

                OpenConnection();
                returnValue = ExecuteNonQuery(SqlConstants.spActiveInactiveDepartmentTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }

            return returnValue;
        }
        #endregion
    }
}
