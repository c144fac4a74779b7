/*
 * Reads a front-end user's documents, folder trees and metadata choices from the database through
 * the SqlHelper base, and maps each row into entity objects. The data methods share one pattern:
 * fill the shared Params array, call OpenConnection, run one command named in SqlConstants, copy
 * the rows out, and call CloseConnection in a finally block. Each command runs either as a
 * DataTable through ExecuteDataTable or as a SqlDataReader through ExecuteReader. The Params and
 * reader fields are shared by all methods and overwritten on every call, so one instance must not
 * serve overlapping calls. Where IDs arrive as strings, int.Parse turns them into integers before
 * the query runs, so a non-numeric ID fails before any data is read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.FrontEndUser.Document;
using Entities.DomainEntities;
using FCL;
using Entities.ViewModelEntities.FrontEndUser.Document;
using Entities;

namespace DAL.SQL.FrontEndUser.Document
{
    using BusinessUnit = Entities.DomainEntities.BusinessUnit;

    /// <summary>
    /// Summary description for DocumentAccess
    /// </summary>
    internal partial class DocumentAccess : SqlHelper, IDocumentAccess
    {
        /// <summary>
        /// The parameter array that each method rebuilds before its query. Because it is a field,
        /// the next call on this instance overwrites it.
        /// </summary>
        SqlParameter[] Params;
        SqlParameter[] @params;
        /// <summary>
        /// Holds the reader from the most recent ExecuteReader call. The folder and metadata
        /// methods close it in their finally blocks before CloseConnection.
        /// </summary>
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;

        /// <summary>
        /// Keeps the caller's connection and transaction. Each method below opens and closes that
        /// connection for its own call through OpenConnection and CloseConnection.
        /// </summary>
        public DocumentAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }

        public int test()
        {
            return 1;
        }
        /// <summary>
        /// Get DocumentItems
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public DocumentItems GetDocumentItems(string userID)
        {
            // The container starts with an empty list, so a query with no rows returns an empty
            // lstDocumentNode rather than null.
            DocumentItems lstDocument = new DocumentItems();
            lstDocument.lstDocumentNode = new List<clsDocument>();
            DataTable dt;

            try
            {
                // Asks for 30 rows per page. GetSortedDocumentItems asks for 5.
                int pageSize = 30;
                OpenConnection();
                Params = new SqlParameter[2];
                // int.Parse throws for an empty or non-numeric userID, and also for a null one.
                // The catch below rewraps that exception.
                Params[0] = new SqlParameter("@UserID", int.Parse(userID));
                Params[1] = new SqlParameter("@PageSize", pageSize);
                // The whole result is loaded into a DataTable so it can be re-sorted in memory
                // through DefaultView before mapping.
                dt = ExecuteDataTable(SqlConstants.GetAllPublishedAssets, Params);
                // Puts the most recently updated rows first. Enumerating DefaultView yields rows
                // in this order, whatever order the query returned them in.
                dt.DefaultView.Sort = "UPDATEDON DESC";
                {
                    foreach (DataRowView dr in dt.DefaultView)
                    {
                        {
                            // Maps one row. A null DocumentId becomes 0, a null ExtensionType or
                            // FileDataID becomes a single space, and null image and asset columns
                            // become an empty string. CreatedOn, UpdatedOn and TotalRecords have
                            // no null guard. A null date turns into an empty string that
                            // DateTime.Parse rejects, and Convert.ToInt32 rejects DBNull, so one
                            // such row fails the whole call.
                            clsDocument objDocument = new clsDocument();                            
                            objDocument.DocumentName = dr["DocumentName"].ToString();
                            objDocument.CreationDate = DateTime.Parse(dr["CreatedOn"].ToString());
                            objDocument.DocumentID = Convert.ToInt32(dr["DocumentId"] != System.DBNull.Value ? dr["DocumentId"] : 0);
                            objDocument.ExtensionType = Convert.ToString(dr["ExtensionType"] != System.DBNull.Value ? dr["ExtensionType"] : " ");
                            objDocument.FileDataID = Convert.ToString(dr["FileDataID"] != System.DBNull.Value ? dr["FileDataID"] : " ");
                            objDocument.UpdatedOn = DateTime.Parse(dr["UpdatedOn"].ToString());
                            objDocument.ImagePath = Convert.ToString(dr["ImagePath"] != DBNull.Value ? dr["ImagePath"] : string.Empty);
                            objDocument.TotalRecords = Convert.ToInt32(dr["TotalRecords"]);
                            objDocument.ImagePath1 = Convert.ToString(dr["ImagePath1"] != DBNull.Value ? dr["ImagePath1"] : string.Empty);
                            objDocument.AssetName = Convert.ToString(dr["AssetName"] != DBNull.Value ? dr["AssetName"] : string.Empty);
                            objDocument.AssetImagePath = Convert.ToString(dr["AssetImagePath"] != DBNull.Value ? dr["AssetImagePath"] : string.Empty);
                            objDocument.AssetImageName = Convert.ToString(dr["AssetImageName"] != DBNull.Value ? dr["AssetImageName"] : string.Empty);
                            objDocument.AssetImageExt = Convert.ToString(dr["AssetImageExt"] != DBNull.Value ? dr["AssetImageExt"] : string.Empty);
                            // AssetOwnerName is filled from the CreatedByUserName column.
                            objDocument.AssetOwnerName = Convert.ToString(dr["CreatedByUserName"] != DBNull.Value ? dr["CreatedByUserName"] : string.Empty);
                            lstDocument.lstDocumentNode.Add(objDocument);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows as a plain Exception that carries only the message. Callers cannot
                // catch by the original type, such as FormatException or SqlException, and no
                // inner exception is attached.
                throw new Exception(ex.Message);
            }
            finally
            {

                // Runs whether mapping succeeded or threw, so the connection opened above is
                // released in both cases.
                CloseConnection();
            }
            return lstDocument;
        }

        public int ValidateFileExtension(string ExtensionID)
        {
            // Returned unchanged as 0 when the query yields no rows.
            int isValid = 0;
            // OpenConnection sits before the try, so if opening fails, neither the catch nor the
            // finally block runs.
            OpenConnection();
            try
            {
                Params = new SqlParameter[1];
                Params[0] = new SqlParameter("@ExtensionID", ExtensionID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spValidateFileExtension, Params);
                if (reader.HasRows)
                {
                    // When several rows come back, each one overwrites isValid, so the last row's
                    // IsValid decides the result.
                    while (reader.Read())
                    {
                        isValid = Convert.ToInt32(reader["IsValid"]);
                    }
                }
            }
            catch (Exception ex)
            {
                // Uses the same rewrap as GetDocumentItems, so only the message survives.
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }
            return isValid;
        }

        public DocumentItems GetSortedDocumentItems(string userID, string SortBy, string SortOrder)
        {
            DocumentItems lstDocument = new DocumentItems();
            lstDocument.lstDocumentNode = new List<clsDocument>();
            DataTable dt;
            try
            {
                OpenConnection();
                Params = new SqlParameter[2];
                Params[0] = new SqlParameter("@UserID", int.Parse(userID));
                // Asks for 5 rows per page from the GetAllPublishedDocuments command.
                // GetRecentDocumentList and GetPublishedDocumentList also call this command, with
                // paging and sort parameters of their own.
                Params[1] = new SqlParameter("@PageSize", 5);
                dt = ExecuteDataTable(SqlConstants.GetAllPublishedDocuments, Params);
                {
                    {

                        // Exactly four SortBy/SortOrder pairs are handled: Title 0 sorts by name
                        // ascending, Title 1 by name descending, Date 1 puts the newest update
                        // first and Date 0 the oldest first. Any other pair falls through every
                        // branch and returns an empty list, although the query has already run.
                        // Because && short-circuits, int.Parse(SortOrder) runs only once SortBy
                        // matches. So SortBy "Size" with SortOrder "x" returns empty, while SortBy
                        // "Title" with "x" throws FormatException.
                        if (SortBy == "Title" && int.Parse(SortOrder) == 0)
                        {
                            dt.DefaultView.Sort = "DOCUMENTNAME ASC";
                            foreach (DataRowView dr in dt.DefaultView)
                            {
                                // Maps fewer fields than GetDocumentItems: FileDataID and the
                                // asset columns keep their defaults. The null guards are the same,
                                // so a null CreatedOn, UpdatedOn or TotalRecords still fails the
                                // call.
                                lstDocument.lstDocumentNode.Add(new clsDocument
                                {
                                    DocumentName = dr["DocumentName"].ToString(),
                                    CreationDate = DateTime.Parse(dr["CreatedOn"].ToString()),
                                    DocumentID = Convert.ToInt32(dr["DocumentId"] != System.DBNull.Value ? dr["DocumentId"] : 0),
                                    ExtensionType = Convert.ToString(dr["ExtensionType"] != System.DBNull.Value ? dr["ExtensionType"] : " "),
                                    UpdatedOn = DateTime.Parse(dr["UpdatedOn"].ToString()),
                                    ImagePath = Convert.ToString(dr["ImagePath"] != DBNull.Value ? dr["ImagePath"] : string.Empty),
                                    TotalRecords = Convert.ToInt32(dr["TotalRecords"])
                                });
                            }

                        }
                        else if (SortBy == "Title" && int.Parse(SortOrder) == 1)
                        {
                            // Uses the same mapping as the ascending branch; only the sort
                            // expression differs.
                            dt.DefaultView.Sort = "DOCUMENTNAME DESC";
                            foreach (DataRowView dr in dt.DefaultView)
                            {
                                lstDocument.lstDocumentNode.Add(new clsDocument
                                {
                                    DocumentName = dr["DocumentName"].ToString(),
                                    CreationDate = DateTime.Parse(dr["CreatedOn"].ToString()),
                                    DocumentID = Convert.ToInt32(dr["DocumentId"] != System.DBNull.Value ? dr["DocumentId"] : 0),
                                    ExtensionType = Convert.ToString(dr["ExtensionType"] != System.DBNull.Value ? dr["ExtensionType"] : " "),
                                    UpdatedOn = DateTime.Parse(dr["UpdatedOn"].ToString()),
                                    ImagePath = Convert.ToString(dr["ImagePath"] != DBNull.Value ? dr["ImagePath"] : string.Empty),
                                    TotalRecords = Convert.ToInt32(dr["TotalRecords"])
                                });

                            }


                        }
                        else if (SortBy == "Date" && int.Parse(SortOrder) == 1)
                        {
                            // Date order sorts on UpdatedOn, not CreatedOn. Here 1 means
                            // descending, as it does for Title 1.
                            dt.DefaultView.Sort = "UpdatedOn DESC";
                            foreach (DataRowView dr in dt.DefaultView)
                            {
                                lstDocument.lstDocumentNode.Add(new clsDocument
                                {
                                    DocumentName = dr["DocumentName"].ToString(),
                                    CreationDate = DateTime.Parse(dr["CreatedOn"].ToString()),
                                    DocumentID = Convert.ToInt32(dr["DocumentId"] != System.DBNull.Value ? dr["DocumentId"] : 0),
                                    ExtensionType = Convert.ToString(dr["ExtensionType"] != System.DBNull.Value ? dr["ExtensionType"] : " "),
                                    UpdatedOn = DateTime.Parse(dr["UpdatedOn"].ToString()),
                                    ImagePath = Convert.ToString(dr["ImagePath"] != DBNull.Value ? dr["ImagePath"] : string.Empty),
                                    TotalRecords = Convert.ToInt32(dr["TotalRecords"])
                                });
                            }

                        }
                        else if (SortBy == "Date" && int.Parse(SortOrder) == 0)
                        {
                            // Puts the oldest update first.
                            dt.DefaultView.Sort = "UpdatedOn ASC";
                            foreach (DataRowView dr in dt.DefaultView)
                            {
                                lstDocument.lstDocumentNode.Add(new clsDocument
                                {
                                    DocumentName = dr["DocumentName"].ToString(),
                                    CreationDate = DateTime.Parse(dr["CreatedOn"].ToString()),
                                    DocumentID = Convert.ToInt32(dr["DocumentId"] != System.DBNull.Value ? dr["DocumentId"] : 0),
                                    ExtensionType = Convert.ToString(dr["ExtensionType"] != System.DBNull.Value ? dr["ExtensionType"] : " "),
                                    UpdatedOn = DateTime.Parse(dr["UpdatedOn"].ToString()),
                                    ImagePath = Convert.ToString(dr["ImagePath"] != DBNull.Value ? dr["ImagePath"] : string.Empty),
                                    TotalRecords = Convert.ToInt32(dr["TotalRecords"])
                                });
                            }

                        }

                    }
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                CloseConnection();
            }
            return lstDocument;
        }

        public IList<FolderHierarchy> GetFolderHierarchy(string BUID, string CountryID, string DepartmentID, string DocumentTypeID, string UserID)
        {
            IList<FolderHierarchy> FolderHierarchies = new List<FolderHierarchy>();
            try
            {
                OpenConnection();
                Params = new SqlParameter[5];
                // Each of the five string IDs is parsed before the query. With no catch block
                // here, a FormatException from a bad ID reaches the caller unchanged, and the
                // finally block still closes the connection.
                Params[0] = new SqlParameter("@BusinessUnitID", int.Parse(BUID));
                Params[1] = new SqlParameter("@CountryID", int.Parse(CountryID));
                Params[2] = new SqlParameter("@DepartmentID", int.Parse(DepartmentID));
                Params[3] = new SqlParameter("@DocumentTypeID", int.Parse(DocumentTypeID));
                Params[4] = new SqlParameter("@UserID", int.Parse(UserID));
                // Rows are read forward-only and appended in the order the command returns them.
                // No sorting or tree building happens here, so callers link children to parents
                // through ParentFolderID.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetFolderHierarchies, Params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        FolderHierarchy objFolderHierarchy = new FolderHierarchy();
                        // IDs pass through ToString before Convert.ToInt32. A null DocumentTypeID
                        // or FolderID therefore becomes an empty string and throws
                        // FormatException.
                        objFolderHierarchy.DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"].ToString());
                        objFolderHierarchy.DocumentTypeName = reader["DocumentTypeName"].ToString();
                        objFolderHierarchy.FolderID = Convert.ToInt32(reader["FolderID"].ToString());
                        objFolderHierarchy.FolderName = reader["FolderName"].ToString();
                        // A null ParentFolderID is stored as 0, so 0 stands for "no parent" in the
                        // returned list.
                        if (reader["ParentFolderID"] != System.DBNull.Value)
                        {
                            objFolderHierarchy.ParentFolderID = Convert.ToInt32(reader["ParentFolderID"].ToString());
                        }
                        else
                        {
                            objFolderHierarchy.ParentFolderID = 0;
                        }

                        FolderHierarchies.Add(objFolderHierarchy);
                    }
                }
            }
            finally
            {
                // The reader is closed before CloseConnection, because a SqlDataReader keeps its
                // connection busy until it is closed.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
            return FolderHierarchies;
        }

        public NewDocumentDomainEntity GetDropdownMetaDataList(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // The caller's entity is filled in place and returned. lstMetaData is replaced on
                // every call, so items from an earlier call never carry over.
                objNewDocumentDomainEntity.lstMetaData = new List<DictionaryEntry>();
                OpenConnection();
                // A positive CatalogGroupID selects the catalog path, which reads two result sets.
                // Zero or a negative value selects the plain metadata path, which reads one.
                if (objNewDocumentDomainEntity.CatalogGroupID > 0)
                {
                    Params = new SqlParameter[4];
                    Params[0] = new SqlParameter("@GroupID", objNewDocumentDomainEntity.CatalogGroupID);
                    Params[1] = new SqlParameter("@CatalogMetadataID", objNewDocumentDomainEntity.ID);
                    // The entity's FolderID is sent as @IsFirst and its MetadataID as
                    // @MetadataValueID1. The command sees only these parameter names.
                    Params[2] = new SqlParameter("@IsFirst", objNewDocumentDomainEntity.FolderID);
                    Params[3] = new SqlParameter("@MetadataValueID1", objNewDocumentDomainEntity.MetadataID);
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCatalogMetadataList, Params);
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            // Each dropdown item is stored with the integer DropdownValueID as Key
                            // and the Text as Value. GetRadioButtonMetaDataList stores them the
                            // other way round.
                            objNewDocumentDomainEntity.lstMetaData.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DropdownValueID"]), Value = Convert.ToString(reader["Text"]) });
                        }
                    }
                    // Moves to the second result set, which carries HasNext. If it returns several
                    // rows, the last one wins.
                    reader.NextResult();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objNewDocumentDomainEntity.HasNext = GetIntegerValue(reader, "HasNext");
                        }
                    }
                }
                else
                {
                    // This path sends MetadataType Dropdown and reads a single result set, so
                    // HasNext keeps whatever value the caller's entity already had.
                    Params = new SqlParameter[2];
                    Params[0] = new SqlParameter("@MetadataID", objNewDocumentDomainEntity.ID);
                    Params[1] = new SqlParameter("@MetadataType", (int)MetadataTypes.Dropdown);
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadataList, Params);
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objNewDocumentDomainEntity.lstMetaData.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DropdownValueID"]), Value = Convert.ToString(reader["Text"]) });
                        }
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
            return objNewDocumentDomainEntity;
        }
        public NewDocumentDomainEntity GetNextMetaDataDropdown(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                objNewDocumentDomainEntity.lstMetaData = new List<DictionaryEntry>();
                OpenConnection();
                // Runs the same catalog lookup as the positive-CatalogGroupID path of
                // GetDropdownMetaDataList, but without @IsFirst. Only the item list is read, and
                // HasNext is left untouched.
                Params = new SqlParameter[3];
                Params[0] = new SqlParameter("@GroupID", objNewDocumentDomainEntity.CatalogGroupID);
                Params[1] = new SqlParameter("@CatalogMetadataID", objNewDocumentDomainEntity.ID);
                Params[2] = new SqlParameter("@MetadataValueID1", objNewDocumentDomainEntity.MetadataID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCatalogMetaDataDropdown, Params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstMetaData.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DropdownValueID"]), Value = Convert.ToString(reader["Text"]) });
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
            return objNewDocumentDomainEntity;
        }

        public NewDocumentDomainEntity GetRadioButtonMetaDataList(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                objNewDocumentDomainEntity.lstMetaData = new List<DictionaryEntry>();
                OpenConnection();
                Params = new SqlParameter[2];
                Params[0] = new SqlParameter("@MetadataID", objNewDocumentDomainEntity.ID);
                // Queries the same command as the dropdown path of GetDropdownMetaDataList, but
                // with MetadataType Checkbox.
                Params[1] = new SqlParameter("@MetadataType", (int)MetadataTypes.Checkbox);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadataList, Params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Key and Value are reversed compared with the dropdown readers: Key is
                        // the Text string and Value is the integer Value column. Callers must cast
                        // accordingly.
                        objNewDocumentDomainEntity.lstMetaData.Add(new DictionaryEntry { Key = Convert.ToString(reader["Text"]), Value = Convert.ToInt32(reader["Value"]) });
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

            return objNewDocumentDomainEntity;
        }

        public DocumentDetails GetRecentDocumentList(DocumentDetails objDocument)
        {
            try
            {
                // The caller's DocumentDetails serves as both request and response. Paging and
                // sort settings are read from it, and the page of rows is written into its
                // lstDocuments.
                objDocument.lstDocuments = new List<DocumentDetails>();
                Params = new SqlParameter[5];
                Params[0] = new SqlParameter("@PageIndex", objDocument.CurrentPageIndex);
                Params[1] = new SqlParameter("@PageSize", objDocument.PageSize);
                Params[2] = new SqlParameter("@SortBy", objDocument.SortBy);
                // A null SortOrder is sent as DBNull.Value, because a SqlParameter whose Value is
                // null is not sent to the server at all.
                Params[3] = new SqlParameter("@SortOrder", (objDocument.SortOrder != null) ? (object)objDocument.SortOrder : DBNull.Value);
                Params[4] = new SqlParameter("@UserID", objDocument.UserId);
                // The parameters are built before OpenConnection. The return below sits inside the
                // try, and the finally block still closes the connection after it.
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.GetAllPublishedDocuments, Params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // TotalRecords repeats on every row, so the container's TotalCount ends at
                        // the last row's value. With no rows, it keeps whatever the caller set.
                        objDocument.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                        // Each row becomes a child DocumentDetails with nested business unit,
                        // country, department, type and folder objects, and only FolderID of the
                        // folder is filled. SRNo comes from the SrNo column. Convert.ToString
                        // turns DBNull into an empty string, but Convert.ToInt32 and
                        // Convert.ToDateTime throw on DBNull, so every numeric and date column
                        // must be non-null.
                        objDocument.lstDocuments.Add(new DocumentDetails
                        {
                            BU = new BusinessUnit
                            {
                                BusinessUnitID = Convert.ToInt32(reader["BUID"]),
                                BUName = Convert.ToString(reader["BUName"]),
                            },
                            Country = new CountryDetails
                            {
                                CountryID = Convert.ToInt32(reader["CountryID"]),
                                CountryName = Convert.ToString(reader["CountryName"]),
                            },
                            Department = new DepartmentDetails
                            {
                                DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                                DepartmentName = Convert.ToString(reader["DepartmentName"]),
                            },
                            DocType = new DocumentType
                            {
                                DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                                DocumentTypeName = Convert.ToString(reader["DocumentTypeName"]),
                            },
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            Documentname = Convert.ToString(reader["DocumentName"]),
                            flders = new Folder
                            {
                                FolderID = Convert.ToInt32(reader["FolderID"]),
                            },
                            FolderIDPath = Convert.ToString(reader["FolderIDPath"]),
                            FolderNamePath = Convert.ToString(reader["FolderNamePath"]),
                            Status = Convert.ToInt32(reader["Status"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(reader["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(reader["UpdatedBy"]),
                            SRNo = Convert.ToInt32(reader["SrNo"]),
                            TotalCount = Convert.ToInt32(reader["TotalRecords"]),
                            IsDraft = Convert.ToInt32(reader["IsDraft"]),
                            FileDataID = Convert.ToString(reader["FileDataID"]),
                            FileExtn = Convert.ToString(reader["ExtensionType"]),
                            ImagePath = GetStringValue(reader, "ImagePath"),
                            SeletedFormat = Convert.ToInt32(reader["SelectedFormat"])
                        });
                    }
                }
                return objDocument;
            }
            finally
            {

                CloseConnection();
            }
        }

        public DocumentDetails GetPublishedDocumentList(DocumentDetails objDocument)
        {
            try
            {
                // Takes the same request as GetRecentDocumentList and runs the same command. The
                // row mapping differs in SRNo, which is read from the RowNumber column, and in
                // three extra text fields.
                objDocument.lstDocuments = new List<DocumentDetails>();
                Params = new SqlParameter[5];
                Params[0] = new SqlParameter("@PageIndex", objDocument.CurrentPageIndex);
                Params[1] = new SqlParameter("@PageSize", objDocument.PageSize);
                Params[2] = new SqlParameter("@SortBy", objDocument.SortBy);
                Params[3] = new SqlParameter("@SortOrder", (objDocument.SortOrder != null) ? (object)objDocument.SortOrder : DBNull.Value);
                Params[4] = new SqlParameter("@UserID", objDocument.UserId);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.GetAllPublishedDocuments, Params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objDocument.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                        // Description, FileSize and PhysicalFileName are guarded, so a null
                        // becomes an empty string, and FileSize is kept as text. SeletedFormat is
                        // not read here and keeps its default.
                        objDocument.lstDocuments.Add(new DocumentDetails
                        {
                            BU = new BusinessUnit
                            {
                                BusinessUnitID = Convert.ToInt32(reader["BUID"]),
                                BUName = Convert.ToString(reader["BUName"]),
                            },
                            Country = new CountryDetails
                            {
                                CountryID = Convert.ToInt32(reader["CountryID"]),
                                CountryName = Convert.ToString(reader["CountryName"]),
                            },
                            Department = new DepartmentDetails
                            {
                                DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                                DepartmentName = Convert.ToString(reader["DepartmentName"]),
                            },
                            DocType = new DocumentType
                            {
                                DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                                DocumentTypeName = Convert.ToString(reader["DocumentTypeName"]),
                            },
                            DocumentID = Convert.ToInt32(reader["DocumentID"]),
                            Documentname = Convert.ToString(reader["DocumentName"]),
                            flders = new Folder
                            {
                                FolderID = Convert.ToInt32(reader["FolderID"]),
                            },
                            FolderIDPath = Convert.ToString(reader["FolderIDPath"]),
                            FolderNamePath = Convert.ToString(reader["FolderNamePath"]),
                            Status = Convert.ToInt32(reader["Status"]),
                            CreatedOn = Convert.ToDateTime(reader["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(reader["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(reader["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(reader["UpdatedBy"]),
                            SRNo = Convert.ToInt32(reader["RowNumber"]),
                            TotalCount = Convert.ToInt32(reader["TotalRecords"]),
                            IsDraft = Convert.ToInt32(reader["IsDraft"]),
                            FileDataID = Convert.ToString(reader["FileDataID"]),
                            FileExtn = Convert.ToString(reader["ExtensionType"]),
                            ImagePath = GetStringValue(reader, "ImagePath"),
                            DocumentDescription = (reader["Description"] == DBNull.Value ? string.Empty : reader["Description"].ToString()),
                            FileSize = (reader["FileSize"] == DBNull.Value ? string.Empty : reader["FileSize"].ToString()),
                            PhysicalFileName = (reader["PhysicalFileName"] == DBNull.Value ? string.Empty : reader["PhysicalFileName"].ToString())
                        });
                    }
                }
                return objDocument;
            }
            finally
            {

                CloseConnection();
            }
        }

        /// <summary>
        /// To get folder path
        /// </summary>
        /// <param name="DocumentTypeID"></param>
        /// <param name="FolderID"></param>
        /// <returns></returns>
        public string GetFolderPath(int DocumentTypeID, int FolderID)
        {
            // Returned as an empty string when no row matches.
            string FolderPath = "";

            try
            {

                // The slots are filled out of order, index 1 and then index 0, and each
                // SqlParameter carries its own name. DocumentTypeID is sent under the name
                // @DocumentID.
                Params = new SqlParameter[2];
                Params[1] = new SqlParameter("@FolderID", FolderID);
                Params[0] = new SqlParameter("@DocumentID", DocumentTypeID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetFolderPath, Params);
                if (reader.HasRows)
                {
                    // When several rows come back, the last FolderNamePath read is returned.
                    while (reader.Read())
                    {
                        FolderPath = reader["FolderNamePath"].ToString();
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
            return FolderPath;
        }

    }
}
