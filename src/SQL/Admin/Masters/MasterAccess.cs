/*
 * Reads and writes administration master data (languages, countries, departments, suppliers,
 * document types with their folders and metadata, business units, approvers, user groups and
 * rights, online image sizes, and catalog metadata with its groups and associations) through named
 * commands from SqlConstants. Nearly every method follows the same path: it builds @params from
 * the input entity or arguments, calls OpenConnection, runs one command through a SqlHelper
 * execute method, maps the returned rows onto entities, and calls CloseConnection, in most cases
 * from a finally block. Child collections are sent as DataTables in structured parameters. Paged
 * readers fill and return the list object they are given. Each call on an instance reuses the
 * @params and reader fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.Admin.Masters;
using Entities;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin;
using Entities.ViewModelEntities.Admin.Country;
using Entities.ViewModelEntities.Admin.Department;
using Entities.ViewModelEntities.Admin.Language;
using Entities.ViewModelEntities.Admin.MetaData;
using Entities.ViewModelEntities.Admin.OnLineImage;
using Entities.ViewModelEntities.Admin.Supplier;
using Entities.ViewModelEntities.Admin.UserGroup;
using Entities.ViewModelEntities.BusinessUnit;
using FCL;

namespace DAL.SQL.Admin.Masters
{
    using BusinessUnit = Entities.DomainEntities.BusinessUnit;

    /// <summary>
    /// Data-access class for IMasterAccess built on SqlHelper. It gives the base its Connection and
    /// Transaction and uses the base's OpenConnection, CloseConnection, ExecuteNonQuery,
    /// ExecuteReader, ExecuteDataTable, ExecuteDataSet and typed value readers. No method catches
    /// exceptions, so any database or conversion failure reaches the caller, after the connection
    /// is closed wherever a finally block wraps the call.
    /// </summary>
    public class MasterAccess : SqlHelper, IMasterAccess
    {
         /// <summary>
         /// Parameter array that each method replaces with a fresh one before executing.
         /// CheckOnlineImage and SaveCatalogMetadataGroup read output values back from it after
         /// ExecuteNonQuery, so nothing may replace it between that call and the read.
         /// </summary>
         private SqlParameter[] @params = null;
         /// <summary>
         /// Reader shared by the reader-based methods: each one assigns it and closes it in its
         /// finally block. It is null only until the first such call on the instance; after that it
         /// keeps the most recent reader, already closed.
         /// </summary>
         private SqlDataReader reader = null;
         private DataSet dataSet = null;
         private DataTable datatable = null;


        /// <summary>
        /// Passes the caller's connection and transaction to the SqlHelper base. Nothing is opened
        /// here: each method opens and closes the connection around its own command.
        /// </summary>
        public MasterAccess(IDbConnection connection, IDbTransaction transaction)
        {
            this.Connection = connection;
            this.Transaction = transaction;
        }

        /// <summary>
        /// Saves one language through spSaveLanguage and returns ExecuteNonQuery's integer result
        /// unchanged. The ID, name and status are passed through as given, and only the description
        /// is normalised.
        /// </summary>
        public int SaveLanguage(LanguageDetail Language)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@LanguageID", Language.LanguageID);
                @params[1] = new SqlParameter("@LanguageName", Language.LanguageName);
                // A null, empty or whitespace-only description is sent as an empty string, so the
                // command receives '' and not NULL for this field.
                @params[2] = new SqlParameter("@LanguageDescription", string.IsNullOrWhiteSpace(Language.LanguageDescription) ? string.Empty : Language.LanguageDescription);
                // The creator's ID is sent under the name @UserID, so the parameter names here
                // must match what spSaveLanguage declares, not the entity's property names.
                @params[3] = new SqlParameter("@UserID", Language.CreatedBy);
                @params[4] = new SqlParameter("@Status", Language.Status);
                // The connection is opened only after all parameters are built. The finally block
                // below closes it whether ExecuteNonQuery returns or throws.
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveLanguage,@params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Fills one page of languages into the caller's list entity and returns that same
        /// instance. The item list is replaced before the query, so an empty result gives an empty
        /// list. In that case TotalCount keeps whatever value the caller had set, because it is
        /// assigned only when rows come back.
        /// </summary>
        public LstLanguageItems GetLanguageList(LstLanguageItems objLstLanguageItems)
        {
            DataTable dt = new DataTable();
            objLstLanguageItems.LstLanguageItem = new List<LanguageVMEntity>();
            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objLstLanguageItems.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objLstLanguageItems.PageSize);
                @params[2] = new SqlParameter("@SortBy", objLstLanguageItems.SortBy);
                // A null SortOrder is turned into DBNull.Value so the command gets an explicit SQL
                // NULL. A parameter whose Value is a C# null is not sent as SQL NULL by SqlClient.
                @params[3] = new SqlParameter("@SortOrder", objLstLanguageItems.SortOrder ?? (object)DBNull.Value);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetLanguageList, @params);
                // TotalCount comes only from the first row's TotalRecords, so that column has to
                // carry the full match count rather than the page size. For example, a 10-row page
                // can add 10 items while setting TotalCount to 23.
                if (dt.Rows.Count > 0)
                {
                    objLstLanguageItems.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The ID and name are read from columns spelled LangaugeID and
                        // LangaugeName. Status, CreatedOn, CreatedBy, UpdatedOn, UpdatedBy and
                        // SrNo have no NULL guard here, and Convert throws InvalidCastException on
                        // DBNull, so these columns must be non-NULL.
                        objLstLanguageItems.LstLanguageItem.Add(new LanguageVMEntity()
                        {
                            LanguageID = Convert.ToInt32(dt.Rows[i]["LangaugeID"]),
                            LanguageName = dt.Rows[i]["LangaugeName"].ToString(),
                            LanguageDescription = dt.Rows[i]["LanguageDescription"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                // Returning inside the try still runs the finally, so the connection is closed
                // after the list is built and before the caller sees it.
                return objLstLanguageItems;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Loads one language by LanguageID. With no rows, the argument itself is returned
        /// unchanged. With several rows, each one replaces the previous object, so the last row
        /// wins. Only the ID, name, description and status are filled; the audit fields are not.
        /// </summary>
        public LanguageDetail GetLanguage(LanguageDetail objLanguage) 
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@LanguageID", objLanguage.LanguageID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetLanguage, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // A new object is created for each row, so fields of the argument that are
                        // not read here, such as CreatedBy, are not carried over to the result.
                        objLanguage = new LanguageDetail()
                        {
                            LanguageID = Convert.ToInt32(reader["LangaugeID"]),
                            LanguageName = Convert.ToString(reader["LangaugeName"]),
                            LanguageDescription = Convert.ToString(reader["LanguageDescription"]),
                            Status = Convert.ToInt32(reader["Status"])
                        };
                    }
                }
              
            }
            finally 
            {
                // The null check covers an instance whose first reader-based call failed before
                // any reader was assigned to the field.
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }
           
            return objLanguage;
        }

        public int SaveCountry(CountryDetails Country)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@CountryID", Country.CountryID);
                @params[1] = new SqlParameter("@CountryName", Country.CountryName);
                // Blank descriptions become empty strings, following the same rule as
                // SaveLanguage.
                @params[2] = new SqlParameter("@CountryDescription", string.IsNullOrWhiteSpace(Country.CountryDescription) ? string.Empty : Country.CountryDescription);
                @params[3] = new SqlParameter("@UserID", Country.CreatedBy);
                @params[4] = new SqlParameter("@Status", Country.Status);                
                // The columns are created without a type, so DataTable stores the values as
                // strings. Their order, DepartmentID then Status, must match the table type behind
                // @Departments, because SqlClient maps DataTable columns to a table-valued
                // parameter by position.
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("DepartmentID"));
                dt.Columns.Add(new DataColumn("Status"));
                DataRow dr;

                // ListDetartments must not be null, or the foreach throws. An empty list sends an
                // empty table. Each row keeps the department's own Status; for example,
                // departments 4 and 9 with status 1 become rows ("4","1") and ("9","1").
                foreach (DepartmentDetails item in Country.ListDetartments)
                {
                    dr = dt.NewRow();
                    dr["DepartmentID"] = item.DepartmentID;
                    dr["Status"] = item.Status;
                    dt.Rows.Add(dr);
                }

                SqlParameter param = new SqlParameter("@Departments", dt);
                // Structured marks the DataTable value as a table-valued parameter.
                param.SqlDbType = SqlDbType.Structured;
                // The table parameter fills the sixth slot, which stayed empty when the array was
                // sized to 6 and only five scalars were set.
                @params[5] = param;
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveCountry, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Pages countries into the caller's list entity with the same flow as GetLanguageList. The
        /// difference is that NULL audit columns are tolerated here instead of required.
        /// </summary>
        public ListCountryItems GetCountryList(ListCountryItems objLstCountryItems)
        {
            DataTable dt = new DataTable();
            objLstCountryItems.ListCountryItem = new List<CountryVMEntity>();

            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objLstCountryItems.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objLstCountryItems.PageSize);
                @params[2] = new SqlParameter("@SortBy", objLstCountryItems.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objLstCountryItems.SortOrder);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetCountryList, @params);
                if (dt.Rows.Count > 0)
                {
                    // TotalCount is taken from the first row's TotalRecords, the same rule used by
                    // the other paged readers. An empty page leaves it unchanged.
                    objLstCountryItems.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each audit column is checked with IsNull first. A NULL CreatedOn or
                        // UpdatedOn becomes DateTime.MinValue, and a NULL CreatedBy or UpdatedBy
                        // becomes 0, so those values stand for "not set" in the returned items.
                        // ID, name, status and SrNo are still converted without a guard.
                        objLstCountryItems.ListCountryItem.Add(new CountryVMEntity()
                        {
                            CountryID = Convert.ToInt32(dt.Rows[i]["CountryID"]),
                            CountryName = dt.Rows[i]["CountryName"].ToString(),
                            CountryDescription = dt.Rows[i]["CountryDescription"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = dt.Rows[i].IsNull("CreatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = dt.Rows[i].IsNull("CreatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = dt.Rows[i].IsNull("UpdatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = dt.Rows[i].IsNull("UpdatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                return objLstCountryItems;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Loads one country by ID into a new object. It returns null when no row comes back,
        /// unlike GetLanguage and GetSupplier, which return their argument, so callers must handle
        /// null. With several rows, the last one wins.
        /// </summary>
        public CountryDetails GetCountry(CountryDetails objCountry)
        {
            CountryDetails country = null;
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@CountryID", objCountry.CountryID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCountry, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        country = new CountryDetails()
                        {
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            CountryName = Convert.ToString(reader["CountryName"]),
                            CountryDescription = Convert.ToString(reader["CountryDescription"]),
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

            return country;
        }

        public IList<DepartmentDetails> GetDepartmentsInCountry(int countryid, bool notIn = false)
        {
            DataTable dt = new DataTable();
            List<DepartmentDetails> lstDepts = new List<DepartmentDetails>();
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@CountryID", countryid);
                @params[1] = new SqlParameter("@NotIn",notIn?1:0);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetDepartmentInCountry, @params);
              
                if (dt.Rows.Count>0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The description comes from the DepartmentDescription column. NULL audit
                        // values fall back to DateTime.MinValue or 0, as in GetCountryList.
                        lstDepts.Add(new DepartmentDetails()
                        {
                            DepartmentID = Convert.ToInt32(dt.Rows[i]["DepartmentID"]),
                            DepartmentName = dt.Rows[i]["DepartmentName"].ToString(),
                            Description = dt.Rows[i]["DepartmentDescription"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = dt.Rows[i].IsNull("CreatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = dt.Rows[i].IsNull("CreatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = dt.Rows[i].IsNull("UpdatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = dt.Rows[i].IsNull("UpdatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                        });
                    }
                }
                return lstDepts;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Returns a list rather than a single department. Both departmentId and the departmentIds
        /// string are sent, and a null or blank departmentIds goes as an empty string. The string's
        /// format, and how the two inputs combine, are decided by spGetDepartment.
        /// </summary>
        public IList<DepartmentDetails> GetDepartment(int departmentId, string departmentIds = "")
        {
            DataTable dt = new DataTable();
            List<DepartmentDetails> lstDepts = new List<DepartmentDetails>();
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DepartmentID", departmentId);
                @params[1] = new SqlParameter("@DepartmentIDs",string.IsNullOrWhiteSpace(departmentIds)? string.Empty : departmentIds);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetDepartment, @params);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Rows are mapped the same way as in GetDepartmentsInCountry, including
                        // DepartmentDescription feeding Description and the NULL fallbacks for the
                        // audit fields.
                        lstDepts.Add(new DepartmentDetails()
                        {
                            DepartmentID = Convert.ToInt32(dt.Rows[i]["DepartmentID"]),
                            DepartmentName = dt.Rows[i]["DepartmentName"].ToString(),
                            Description = dt.Rows[i]["DepartmentDescription"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = dt.Rows[i].IsNull("CreatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = dt.Rows[i].IsNull("CreatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = dt.Rows[i].IsNull("UpdatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = dt.Rows[i].IsNull("UpdatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),                            
                        });
                    }
                }
                return lstDepts;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Saves a supplier and returns ExecuteNonQuery's result. Description and Address fall back
        /// to empty strings when blank. SupplierName and EmailID are passed exactly as given.
        /// </summary>
        public int SaveSupplier(Supplier objSupplier)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@SupplierID", objSupplier.SupplierID);
                @params[1] = new SqlParameter("@SupplierName", objSupplier.SupplierName);
                @params[2] = new SqlParameter("@Description", string.IsNullOrWhiteSpace(objSupplier.Description) ? string.Empty : objSupplier.Description);
                @params[3] = new SqlParameter("@Address", string.IsNullOrWhiteSpace(objSupplier.Address) ? string.Empty : objSupplier.Address);
                @params[4] = new SqlParameter("@EmailID", objSupplier.EmailID);
                // CreatedBy is sent as @UserID, as in SaveLanguage and SaveCountry.
                @params[5] = new SqlParameter("@UserID", objSupplier.CreatedBy);
                @params[6] = new SqlParameter("@Status", objSupplier.Status);
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveSupplier, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Pages suppliers into the caller's list entity. CreatedOn and UpdatedOn accept NULL and
        /// map it to DateTime.MinValue. CreatedBy and UpdatedBy are converted without a check and
        /// must be non-NULL.
        /// </summary>
        public ListSuppliers GetSupplierList(ListSuppliers objListSuppliers)
        {
            DataTable dt = new DataTable();
            objListSuppliers.Suppliers = new List<SupplierVMEntity>();
            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objListSuppliers.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objListSuppliers.PageSize);
                @params[2] = new SqlParameter("@SortBy", objListSuppliers.SortBy);
                // A null SortOrder is sent as SQL NULL, as in GetLanguageList.
                @params[3] = new SqlParameter("@SortOrder", objListSuppliers.SortOrder ?? (object)DBNull.Value);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetSupplierList, @params);
                if (dt.Rows.Count > 0)
                {
                    objListSuppliers.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objListSuppliers.Suppliers.Add(new SupplierVMEntity()
                        {
                            SupplierID = Convert.ToInt32(dt.Rows[i]["SupplierID"]),
                            SupplierName = dt.Rows[i]["SupplierName"].ToString(),
                            Description = dt.Rows[i]["Description"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            CreatedOn = dt.Rows[i].IsNull("CreatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            UpdatedBy = Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                            UpdatedOn = dt.Rows[i].IsNull("UpdatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                return objListSuppliers;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Loads one supplier by ID, including Address and EmailID. With no rows, the argument is
        /// returned unchanged. With several rows, the last one wins and replaces the whole object.
        /// </summary>
        public Supplier GetSupplier(Supplier objSupplier)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@SupplierID", objSupplier.SupplierID);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetSupplier, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objSupplier = new Supplier()
                        {
                            SupplierID = Convert.ToInt32(reader["SupplierID"]),
                            SupplierName = Convert.ToString(reader["SupplierName"]),
                            Description = Convert.ToString(reader["Description"]),
                            Address = Convert.ToString(reader["Address"]),
                            EmailID = Convert.ToString(reader["EmailID"]),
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

            return objSupplier;
        }

        public int SaveDocumentType(DocumentType objDocumentType)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@DocumentTypeID", objDocumentType.DocumentTypeID);
                @params[1] = new SqlParameter("@DocumentTypeName", objDocumentType.DocumentTypeName);
                // Description is passed as given here, without the empty-string fallback used for
                // languages, countries and suppliers.
                @params[2] = new SqlParameter("@Description", objDocumentType.Description);
                @params[3] = new SqlParameter("@Status", objDocumentType.Status); 
                @params[4] = new SqlParameter("@CreatedBy", objDocumentType.CreatedBy);

                // The columns are typed int, int and string, and their order must match the folder
                // table type, because table-valued parameters are mapped by position.
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("UniqueFolderID",typeof(int)));
                dt.Columns.Add(new DataColumn("UniqueParentFolderID", typeof(int)));
                dt.Columns.Add(new DataColumn("FolderName",typeof(string)));
               

                // A null Folders collection still sends an empty table, so @FoldersInDocumentType
                // is always supplied.
                if (objDocumentType.Folders != null)
                {
                    DataRow dr;
                    foreach (Folder item in objDocumentType.Folders)
                    {
                        // Folders whose name is null, empty or only whitespace are left out of the
                        // table and never reach the command.
                        if (!string.IsNullOrWhiteSpace(item.FolderName))
                        {
                            dr = dt.NewRow();
                            dr["UniqueFolderID"] = item.UniqueFolderID;
                            // A parent of 0 marks a top-level folder and is written as NULL. For
                            // example, folder 5 with parent 0 becomes the row (5, NULL, "A"), and
                            // folder 6 under it becomes (6, 5, "B"). The cast to object lets both
                            // branches of the conditional have the same type.
                            dr["UniqueParentFolderID"] = item.UniqueParentFolderID == 0 ? DBNull.Value : (object)item.UniqueParentFolderID;
                            dr["FolderName"] = item.FolderName;
                            dt.Rows.Add(dr);
                        }
                    }
                }
                SqlParameter param = new SqlParameter("@FoldersInDocumentType", dt);               
                param.SqlDbType = SqlDbType.Structured;
                @params[5] = param;

                #region MetadataInDocumentType
                // The metadata table has three int columns in the order MetadataID, IsRequired,
                // IsCatalog. A null MetadataInfo sends it with no rows.
                DataTable dtmeta = new DataTable();
                dtmeta.Columns.Add(new DataColumn("MetadataID", typeof(int)));
                dtmeta.Columns.Add(new DataColumn("IsRequired", typeof(int)));
                dtmeta.Columns.Add(new DataColumn("IsCatalog", typeof(int)));
                if (objDocumentType.MetadataInfo != null)
                {
                    DataRow drmeta;
                    foreach (Metadata item in objDocumentType.MetadataInfo)
                    {
                        drmeta = dtmeta.NewRow();
                        drmeta["MetadataID"] = item.MetadataID;
                        // The bool IsMondatory is stored as 1 or 0 in the IsRequired column, while
                        // IsCatalog is copied as it is. An entry built by
                        // GetAllCatalogMetadataGroup would go out with its group ID as MetadataID
                        // and IsCatalog set to 1.
                        drmeta["IsRequired"] = item.IsMondatory ? 1 : 0;
                        drmeta["IsCatalog"] = item.IsCatalog;
                        dtmeta.Rows.Add(drmeta);
                    }
                }               
                SqlParameter paramMeta = new SqlParameter("@MetadataInDocumentType", dtmeta);
                paramMeta.SqlDbType = SqlDbType.Structured;
                @params[6] = paramMeta;
                #endregion

                // The connection opens only after both tables are built, so building the tables
                // happens without a connection held open.
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveDocumentType,@params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        public int EditDocumentType(DocumentType objDocumentType)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@DocumentTypeID", objDocumentType.DocumentTypeID);
                @params[1] = new SqlParameter("@DocumentTypeName", objDocumentType.DocumentTypeName);
                @params[2] = new SqlParameter("@Description", objDocumentType.Description);
                @params[3] = new SqlParameter("@Status", objDocumentType.Status);
                @params[4] = new SqlParameter("@UpdatedBy", objDocumentType.UpdatedBy);


                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spUpdateDocumentType, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }    

        /// <summary>
        /// Fills lstDocumentTypes on the argument with every row spGetDocumentType returns for
        /// DocumentTypeID, then returns the argument. The Status column is read as text into
        /// StatusName, and the numeric Status is left untouched.
        /// </summary>
        public DocumentType GetDocumentTypes(DocumentType objDocumentType)
        {
            try
            {
                // The list is replaced first, so an empty result gives an empty list and never
                // entries left over from an earlier call on the same object.
                objDocumentType.lstDocumentTypes = new List<DocumentType>();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeID", objDocumentType.DocumentTypeID);
                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocumentType, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objDocumentType.lstDocumentTypes.Add(new DocumentType()
                        {
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            DocumentTypeName = Convert.ToString(reader["DocumentTypeName"]),
                            Description= Convert.ToString(reader["Description"]),
                            StatusName = Convert.ToString(reader["Status"])
                        });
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

            return objDocumentType;
        }

        /// <summary>
        /// Pages document types through a reader instead of a DataTable. TotalCount is set on the
        /// container and on each item from every row read, so with no rows the container's
        /// TotalCount keeps its earlier value. The audit columns have no NULL guard and must be
        /// present.
        /// </summary>
        public DocumentType GetDocumentTypeList(DocumentType objDocumentType)
        {
           
            try
            {
                objDocumentType.lstDocumentTypes = new List<DocumentType>();
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objDocumentType.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objDocumentType.PageSize);
                @params[2] = new SqlParameter("@SortBy", objDocumentType.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objDocumentType.SortOrder);             
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocumentTypeList, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Every row overwrites the container's TotalCount, so it ends with the
                        // last row's TotalRecords value.
                        objDocumentType.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                        objDocumentType.lstDocumentTypes.Add(new DocumentType()
                        {
                            DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"]),
                            DocumentTypeName = Convert.ToString(reader["DocumentTypeName"]),
                            Description= Convert.ToString(reader["Description"]),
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

            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }

            return objDocumentType;
        }
               
        /// <summary>
        /// Always returns a new DocumentType. With no matching row it keeps its default field
        /// values; with several rows, later rows overwrite earlier ones field by field. CreatedOn,
        /// CreatedBy, UpdatedOn and UpdatedBy must be non-NULL.
        /// </summary>
        public DocumentType GetDocumentTypeByID(int DocumentTypeID)
        {
            try
            {
             
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeID", DocumentTypeID);
                OpenConnection();
               
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocumentTypeByID ,@params);
                    DocumentType objDocumentType = new DocumentType();
                    if (reader.HasRows)
                    {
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
                // The return inside the try still runs the finally, which closes the reader before
                // the connection.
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
        /// Sends the ID together with the Status the object carries. The command decides what
        /// spDeleteDocumentType does with that status. Returns ExecuteNonQuery's result.
        /// </summary>
        public int DeleteDocumentType(DocumentType objDocumentType)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DocumentTypeID", objDocumentType.DocumentTypeID);
                @params[1] = new SqlParameter("@Status", objDocumentType.Status);
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spDeleteDocumentType, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Chooses the command from its inputs. A non-blank MetaDataIds string runs
        /// spGetMetadataByIDs, and IsActive is ignored. Otherwise spGetMetadata runs with IsActive
        /// sent as 1 or 0. The temporary DocumentType is used only to hold the list that is
        /// returned.
        /// </summary>
        public IList<Metadata> GetMetaDataList(string MetaDataIds="", bool IsActive=true)
        {
            DocumentType objDocumentType = new DocumentType();
            objDocumentType.MetadataInfo = new List<Metadata>();
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                // Whitespace-only ids count as blank here, so " " falls through to the IsActive
                // query.
                if (!string.IsNullOrWhiteSpace(MetaDataIds))
                {
                    @params[0] = new SqlParameter("@MetadataIds", MetaDataIds);
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadataByIDs, @params);
                }
                else
                {
                    @params[0] = new SqlParameter("@IsActive", IsActive? 1 : 0);
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadata, @params);
                }
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Only the ID, name, type and status are read, so IsMondatory and
                        // IsCatalog stay at their defaults in the returned items.
                        objDocumentType.MetadataInfo.Add(new Metadata()
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetadataName = Convert.ToString(reader["MetadataName"]),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            Status = Convert.ToInt32(reader["Status"])
                        });
                    }
                }
                return objDocumentType.MetadataInfo;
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
        /// Lists the metadata assigned to one document type, read through the shared reader and
        /// closed in the finally block.
        /// </summary>
        public IList<Metadata> GetMetadataInDocType(int DoctypeID)
        {

            IList<Metadata> lstMetadata = new List<Metadata>();
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeID", DoctypeID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadataInDocType, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // IsRequired is read through Convert.ToBoolean into IsMondatory. This is
                        // the reverse of the 1/0 value SaveDocumentType writes into its own
                        // IsRequired column, and the column must be non-NULL.
                        lstMetadata.Add(new Metadata()
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetadataName = Convert.ToString(reader["MetadataName"]),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            IsMondatory = Convert.ToBoolean(reader["IsRequired"]),                            
                        });
                    }
                }
                return lstMetadata;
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
        /// Lists a document type's folders from a DataTable. Folder names are read as text, and
        /// every ID column is null-guarded.
        /// </summary>
        public IList<Folder> GetFoldersInDocType(int DoctypeID)
        {
            DataTable dt = new DataTable();
            List<Folder> lstFolders = new List<Folder>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeID", DoctypeID);
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetFoldersInDocType, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Every ID column falls back to 0 when NULL. So a top-level folder's NULL
                        // parent comes back as UniqueParentFolderID 0, which is the same value
                        // SaveDocumentType turns into NULL.
                        lstFolders.Add(new Folder()
                        {
                            FolderID = dt.Rows[i].IsNull("FolderID") ? 0 : Convert.ToInt32(dt.Rows[i]["FolderID"]),
                            ParentFolderID = dt.Rows[i].IsNull("ParentFolderID") ? 0 : Convert.ToInt32(dt.Rows[i]["ParentFolderID"]),
                            UniqueFolderID=dt.Rows[i].IsNull("UniqueFolderID") ? 0 : Convert.ToInt32(dt.Rows[i]["UniqueFolderID"]),
                            FolderName = dt.Rows[i]["FolderName"].ToString(),
                            UniqueParentFolderID= dt.Rows[i].IsNull("UniqueParentFolderID") ? 0 : Convert.ToInt32(dt.Rows[i]["UniqueParentFolderID"])                            
                        });
                    }
                }
                return lstFolders;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Lists document type templates by sending the fixed ID -1 to spGetDocTypeTemplate and
        /// collecting every row that comes back. An empty result gives an empty list.
        /// </summary>
        public IList<DocTypeTemplate> GetAllActiveDocTypeTemplates()
        {
            IList<DocTypeTemplate> lstTemplate = new List<DocTypeTemplate>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DocumentTypeTemplateID", -1);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocTypeTemplate, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        lstTemplate.Add(new DocTypeTemplate()
                        {
                            DocTypeTemplateID = Convert.ToInt32(reader["DocumentTypeTemplateID"]),
                            TemplateName = Convert.ToString(reader["TemplateName"]),
                            Description= Convert.ToString(reader["Description"]),
                            Status = Convert.ToInt32(reader["Status"]),
                        });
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

            return lstTemplate;
        }

        /// <summary>
        /// Sends a document type's fields together with DocTypeTemplateID to
        /// spAssignDocumentTypeTemplate and returns ExecuteNonQuery's result. No folder or metadata
        /// tables are built here.
        /// </summary>
        public int AssignDocTypeTemplate(DocumentType objDocumentType)
        {
            int result = 0;
            try
            {             
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@DocumentTypeID", objDocumentType.DocumentTypeID);
                @params[1] = new SqlParameter("@DocumentTypeTemplateID", objDocumentType.DocTypeTemplateID);
                @params[2] = new SqlParameter("@DocumentTypeName", objDocumentType.DocumentTypeName);
                @params[3] = new SqlParameter("@Description", objDocumentType.Description);
                @params[4] = new SqlParameter("@Status", objDocumentType.Status);
                @params[5] = new SqlParameter("@CreatedBy", objDocumentType.CreatedBy);
                
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spAssignDocumentTypeTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Returns the UniqueFolderID of the last row read, or 0 when the command returns no rows.
        /// No parameters are sent. A NULL in that column would make Convert.ToInt32 throw.
        /// </summary>
        public int GetMaxUniqueFolderIDInDocType()
        {
            int uniqueFolderID = 0;
            try
            {              
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMaxUniqueFolderIDInDocType);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        uniqueFolderID = Convert.ToInt32(reader["UniqueFolderID"]);
                    }
                }
                return uniqueFolderID;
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

        public int SaveDocumentTypeMetadata(Metadata objMetadata)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@MetadataID", objMetadata.MetadataID);
                @params[1] = new SqlParameter("@MetadataName", objMetadata.MetadataName);
                @params[2] = new SqlParameter("@MetadataType", objMetadata.MetadataType);
                @params[3] = new SqlParameter("@DropdownID", objMetadata.DropDownID);
                @params[4] = new SqlParameter("@CreatedBy", objMetadata.CreatedBy);
                @params[5] = new SqlParameter("@Status", objMetadata.Status);
                @params[6] = new SqlParameter("@DropdownValues", SqlDbType.Structured);
                // Four untyped columns, stored as strings, whose order DropdownID, Value, Text,
                // Description must match the table type behind @DropdownValues.
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("DropdownID"));
                dt.Columns.Add(new DataColumn("Value"));
                dt.Columns.Add(new DataColumn("Text"));
                dt.Columns.Add(new DataColumn("Description"));
               
                // A null or empty ListDropDownValue sends a table with no rows.
                if (objMetadata.ListDropDownValue != null && objMetadata.ListDropDownValue.Count > 0)
                {
                    
                    DataRow dr;
                    foreach (DropdownValueDomainEntity item in objMetadata.ListDropDownValue)
                    {
                        dr = dt.NewRow();
                        // Every row carries DropdownID 0, and the header's DropDownID travels
                        // separately in @DropdownID. For example, three values give the rows (0,
                        // v1, t1, d1), (0, v2, t2, d2) and (0, v3, t3, d3).
                        dr["DropdownID"] = 0;
                        dr["Value"] = item.Value;
                        dr["Text"] = item.Text;
                        dr["Description"] = item.Description;                                                                                                       
                        dt.Rows.Add(dr);
                    }
                }
                // The table is attached only here, after all rows are added, to the parameter that
                // was created earlier with no value.
                @params[6].Value =   dt ;
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveMetadata, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Loads a metadata definition and its dropdown values from the two result sets of
        /// spGetMetadataByID. With no header row, a blank Metadata is returned, still with an empty
        /// value list.
        /// </summary>
        public Metadata GetDocumentTypeMetadata(int MetadataID)
        {

            Metadata objMetadata = new Metadata();
            
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@MetaDataID", MetadataID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadataByID, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {                       
                        // Each header row replaces the whole object, so the last header row wins
                        // if several come back. DropdownID is read through the base helper
                        // GetIntegerValue rather than Convert.
                        objMetadata = new Metadata()
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetadataName = Convert.ToString(reader["MetadataName"]),
                            DropDownID= GetIntegerValue(reader, "DropdownID"),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            Status = Convert.ToInt32(reader["Status"])
                        };
                    }
                }

                // The list is created before the second result set is read, so it is empty rather
                // than null when there are no values.
                objMetadata.ListDropDownValue = new List<DropdownValueDomainEntity>();

                // NextResult moves to the second result set, so HasRows and Read below refer to
                // it. Only ID, Text and Description are read from it; Value is not.
                reader.NextResult();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objMetadata.ListDropDownValue.Add(new DropdownValueDomainEntity()
                        {
                            DropDownValueID = GetIntegerValue(reader, "DropDownValueID"),
                            Text = GetStringValue(reader, "Text"),
                            Description = GetStringValue(reader, "Description")  
                        });
                    }
                }


                return objMetadata;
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
        /// Loads the image size rows for one business unit and country into a new container with an
        /// empty list.
        /// </summary>
        public OnLineImageVME GetALLOnLineImagesSize(InputParam objInput)
        {
            OnLineImageVME lstOnlinesize = new OnLineImageVME();            
            lstOnlinesize.lstOnlineImageSizes = new List<OnLineImageSizes>();
            try
            {
                OpenConnection();
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@BUID", objInput.BUID);
                @params[1] = new SqlParameter("@CountryID", objInput.CountryID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetALLOnLineImagesSize, @params);

                if (reader.HasRows)
                {
                    OnLineImageSizes objsize = null;
                    while (reader.Read())
                    {
                        objsize = new OnLineImageSizes()
                        {
                            OnlineImageID = Convert.ToInt32(reader["OnlineImageID"]),
                            Height = Convert.ToString(reader["Height"]),
                            Width = Convert.ToString(reader["Width"]),
                            ImgPrefix = Convert.ToString(reader["ImagePrefix"]),
                            BUID = Convert.ToInt32(reader["BUID"]),
                            CountryID = Convert.ToInt32(reader["CountryID"]),
                            BUName = Convert.ToString(reader["BUName"]),
                            CountryName = Convert.ToString(reader["CountryName"]),
                        };

                        // The container's CountryName and BussinessUnit are copied from each row,
                        // so they end with the last row's names and stay at their defaults when no
                        // rows come back.
                        lstOnlinesize.CountryName = objsize.CountryName;
                        lstOnlinesize.BussinessUnit = objsize.BUName;
                        lstOnlinesize.lstOnlineImageSizes.Add(objsize);
                    }                    
                }

                return lstOnlinesize;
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
        /// Pages document metadata definitions into the caller's list entity. A NULL DropdownID
        /// becomes 0, while the audit columns must be non-NULL. A null SortOrder is sent as SQL
        /// NULL.
        /// </summary>
        public LstMetaData GetMetadataList(LstMetaData objLstMetadataItems)
        {
            DataTable dt = new DataTable();
            objLstMetadataItems.ListMetadata = new List<MetaDataVMEntity>();
            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objLstMetadataItems.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objLstMetadataItems.PageSize);
                @params[2] = new SqlParameter("@SortBy", objLstMetadataItems.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objLstMetadataItems.SortOrder ?? (object)DBNull.Value);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetPagedMetadataList, @params);
                if (dt.Rows.Count > 0)
                {
                    objLstMetadataItems.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // MetadataType is read as text, as in GetMetaDataList, so the type labels
                        // are stored as returned by the command.
                        objLstMetadataItems.ListMetadata.Add(new MetaDataVMEntity()
                        {
                            MetadataID = Convert.ToInt32(dt.Rows[i]["MetadataID"]),
                            MetadataName = dt.Rows[i]["MetadataName"].ToString(),
                            MetadataType = dt.Rows[i]["MetadataType"].ToString(),
                            DropDownID = dt.Rows[i].IsNull("DropdownID") ? 0 : Convert.ToInt32(dt.Rows[i]["DropdownID"]),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                return objLstMetadataItems;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Pages the values of one dropdown, identified by DropDownID, into the caller's
        /// DropDownMaster and returns it.
        /// </summary>
        public DropDownMaster GetDropDownValues(DropDownMaster objDropDownMaster)
        {
            DataTable dt = new DataTable();
            objDropDownMaster.Values = new List<DropdownValues>();
            try
            {
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@DropdownID", objDropDownMaster.DropDownID);
                @params[1] = new SqlParameter("@PageIndex", objDropDownMaster.CurrentPageIndex);
                @params[2] = new SqlParameter("@PageSize", objDropDownMaster.PageSize);
                @params[3] = new SqlParameter("@SortBy", objDropDownMaster.SortBy);
                @params[4] = new SqlParameter("@SortOrder", objDropDownMaster.SortOrder ?? (object)DBNull.Value);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetDropdownValue, @params);
                if (dt.Rows.Count > 0)
                {
                    objDropDownMaster.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // DropDownName is taken from every row, so it ends with the last row's
                        // name and stays unchanged when the page is empty.
                        objDropDownMaster.DropDownName = dt.Rows[i]["DropDownName"].ToString();

                        objDropDownMaster.Values.Add(new DropdownValues()
                        {
                            DropDownValueID = Convert.ToInt32(dt.Rows[i]["DropDownValueID"]),
                            
                                                   Text = dt.Rows[i]["Text"].ToString(),
                            
                                                   Description = dt.Rows[i]["Description"].ToString(),
                            
                                                                          SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                return objDropDownMaster;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Pages departments through a reader. TotalCount is set on the container and on each item
        /// from every row read; with no rows, the container keeps its earlier TotalCount.
        /// </summary>
        public ListDepartmentItems GetDepartmentList(ListDepartmentItems objDepartment)
        {
            try
            {
                objDepartment.ListDepatments = new List<DepartmentVMEntity>();
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objDepartment.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objDepartment.PageSize);
                @params[2] = new SqlParameter("@SortBy", objDepartment.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objDepartment.SortOrder);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDepartmentList, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // The description comes from DepartmentDescription, and all the audit
                        // columns must be non-NULL here.
                        objDepartment.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                        objDepartment.ListDepatments.Add( new DepartmentVMEntity()
                        {
                            DepartmentID = Convert.ToInt32(reader["DepartmentID"]),
                            DepartmentName = Convert.ToString(reader["DepartmentName"]),
                            Description = Convert.ToString(reader["DepartmentDescription"]),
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

            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }

            return objDepartment;
        }

        /// <summary>
        /// Sends a department ID and its Status to spDeleteDepartment and returns the result. The
        /// command decides what the status means.
        /// </summary>
        public int DeleteDepartment(DepartmentDetails objDepartment)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DepartmentID", objDepartment.DepartmentID);
                @params[1] = new SqlParameter("@Status", objDepartment.Status);
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spDeleteDepartment, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Always returns a new DepartmentDetails, left at its defaults when no row matches, with
        /// later rows overwriting earlier ones. Description is read from DepartmentDescription, and
        /// the audit columns must be non-NULL.
        /// </summary>
        public DepartmentDetails GetDepartmentByID(int DepartmentID)
        {
            try
            {
               
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DepartmentID", DepartmentID);
                OpenConnection();
                
                    reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDepartmentByID, @params);
                    DepartmentDetails objDepartment = new DepartmentDetails();
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            objDepartment.DepartmentID = Convert.ToInt32(reader["DepartmentID"]);
                            objDepartment.DepartmentName = Convert.ToString(reader["DepartmentName"]);
                            objDepartment.Description = Convert.ToString(reader["DepartmentDescription"]);
                            objDepartment.Status = Convert.ToInt32(reader["Status"]);
                            objDepartment.CreatedOn = Convert.ToDateTime(reader["CreatedOn"]);
                            objDepartment.CreatedBy = Convert.ToInt32(reader["CreatedBy"]);
                            objDepartment.UpdatedOn = Convert.ToDateTime(reader["UpdatedOn"]);
                            objDepartment.UpdatedBy = Convert.ToInt32(reader["UpdatedBy"]);                           
                        }
                    }
                return objDepartment;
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

        public int EditDepartment(DepartmentDetails objDepartment)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@DepartmentID", objDepartment.DepartmentID);
                @params[1] = new SqlParameter("@DepartmentName", objDepartment.DepartmentName);
                @params[2] = new SqlParameter("@Status", objDepartment.Status);
                @params[3] = new SqlParameter("@UpdatedBy", objDepartment.UpdatedBy);
                
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spUpdateDepartment, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }
        
        public int SaveDepartment(DepartmentDetails objDepartment)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@DepartmentID", objDepartment.DepartmentID);
                @params[1] = new SqlParameter("@DepartmentName", objDepartment.DepartmentName);
                @params[2] = new SqlParameter("@Status", objDepartment.Status);
                // IsNullOrEmpty is used here, so a whitespace-only description is sent as it is,
                // unlike the IsNullOrWhiteSpace check in SaveLanguage and SaveSupplier.
                @params[3] = new SqlParameter("@Description", string.IsNullOrEmpty(objDepartment.Description) ? "" : objDepartment.Description );
                @params[4] = new SqlParameter("@CreatedBy", objDepartment.CreatedBy);
                @params[5] = new SqlParameter("@DocumentTypeIDS", SqlDbType.Structured);

                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("DocumentTypeID",typeof(int)));

                // SelectedDocTypes must not be null, because Length is read directly. An empty
                // array leaves the table with no rows; for example, [3, 8] becomes two rows, 3 and
                // 8.
                if (objDepartment.SelectedDocTypes.Length>0)
                {
                    DataRow dr;
                    foreach (int item in objDepartment.SelectedDocTypes)
                    {
                        dr = dt.NewRow();
                        dr["DocumentTypeID"] = item;
                        dt.Rows.Add(dr);
                    }
                }
                // The table becomes the value of the parameter created earlier with only its
                // structured type.
                @params[5].Value = dt;

                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveDepartment, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        public IList<DocumentType> GetDocTypesInDepartment(int departmentId, bool notIn = false)
        {
            DataTable dt = new DataTable();
            List<DocumentType> lstDocumentTypes = new List<DocumentType>();
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@DepartmentID", departmentId);
                @params[1] = new SqlParameter("@NotIn", notIn ? 1 : 0);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetDocTypeInDepartment, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        lstDocumentTypes.Add(new DocumentType()
                        {
                            DocumentTypeID = Convert.ToInt32(dt.Rows[i]["DocumentTypeID"]),
                            DocumentTypeName = dt.Rows[i]["DocumentTypeName"].ToString(),
                            Description = dt.Rows[i]["Description"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = dt.Rows[i].IsNull("CreatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = dt.Rows[i].IsNull("CreatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = dt.Rows[i].IsNull("UpdatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = dt.Rows[i].IsNull("UpdatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                        });
                    }
                }
                return lstDocumentTypes;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Lists department templates by sending the fixed ID -1, the same way
        /// GetAllActiveDocTypeTemplates does for document type templates. Returns an empty list
        /// when no rows come back.
        /// </summary>
        public IList<DepartmentTemplate> GetAllActiveDepartmentTemplates()
        {
            IList<DepartmentTemplate> lstTemplates = new List<DepartmentTemplate>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@DepartmentTemplateID", -1);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDepartmentTemplate, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        lstTemplates.Add(new DepartmentTemplate()
                        {
                            DepartmentTemplateID = Convert.ToInt32(reader["DepartmentTemplateID"]),
                            TemplateName = Convert.ToString(reader["TemplateName"]),
                            Description = Convert.ToString(reader["Description"]),
                            Status = Convert.ToInt32(reader["Status"]),
                        });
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

            return lstTemplates;
        }

        /// <summary>
        /// Sends a department's fields together with its chosen template to
        /// spAssignDepartmentTemplate and returns ExecuteNonQuery's result.
        /// </summary>
        public int AssignDepartmentTemplate(DepartmentDetails objDepartment)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@DepartmentID", objDepartment.DepartmentID);
                // SelectedTemplate must be set, since its Value is read without a check while the
                // parameters are being built, before the connection opens.
                @params[1] = new SqlParameter("@DepartmentTemplateID", objDepartment.SelectedTemplate.Value);
                @params[2] = new SqlParameter("@DepartmentName", objDepartment.DepartmentName);
                @params[3] = new SqlParameter("@Description", string.IsNullOrEmpty(objDepartment.Description) ? "" : objDepartment.Description);
                @params[4] = new SqlParameter("@Status", objDepartment.Status);
                @params[5] = new SqlParameter("@CreatedBy", objDepartment.CreatedBy);

                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spAssignDepartmentTemplate, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        public int SaveBusinessUnit(BusinessUnit objBU)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@BusinessUnitID", objBU.BusinessUnitID);
                @params[1] = new SqlParameter("@BUName", objBU.BUName);               
                @params[2] = new SqlParameter("@Status", objBU.Status);
                @params[3] = new SqlParameter("@Description", string.IsNullOrEmpty(objBU.Description) ? "" : objBU.Description);
                @params[4] = new SqlParameter("@CreatedBy", objBU.CreatedBy);
                @params[5] = new SqlParameter("@CountryIDS", SqlDbType.Structured);

                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("CountryID", typeof(int)));

                // SelectedCountries must not be null. An empty array sends an empty table, and
                // each ID becomes one int row.
                if (objBU.SelectedCountries.Length > 0)
                {
                    DataRow dr;
                    foreach (int item in objBU.SelectedCountries)
                    {
                        dr = dt.NewRow();
                        dr["CountryID"] = item;
                        dt.Rows.Add(dr);
                    }
                }
                @params[5].Value = dt;

                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveBusinessUnit, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Pages business units through a reader. TotalCount on the container and on each item
        /// comes from every row read, and the container keeps its previous TotalCount when no rows
        /// return. The Description column maps to BusinessDescription.
        /// </summary>
        public LstBusinessUnitItems GetBusinessUnitList(LstBusinessUnitItems objListBU)
        {
            try
            {
                objListBU.LstBusinessUnitItem = new List<BusinessUnitItem>();
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objListBU.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objListBU.PageSize);
                @params[2] = new SqlParameter("@SortBy", objListBU.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objListBU.SortOrder);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetBusinessUnitList, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objListBU.TotalCount = Convert.ToInt32(reader["TotalRecords"]);
                        objListBU.LstBusinessUnitItem.Add(new BusinessUnitItem()
                        {
                            BusinessUnitID = Convert.ToInt32(reader["BusinessUnitID"]),
                            BUName = Convert.ToString(reader["BUName"]),
                            BusinessDescription = Convert.ToString(reader["Description"]),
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

            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
                CloseConnection();
            }

            return objListBU;
        }

        /// <summary>
        /// Sends the unit ID, the Status and CreatedBy to spActiveInactiveBusinessUnit and returns
        /// ExecuteNonQuery's result.
        /// </summary>
        public int ActiveInactiveBusinessUnit(BusinessUnit objBU)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@BusinessUnitID", objBU.BusinessUnitID);
                @params[1] = new SqlParameter("@Status", objBU.Status);
                @params[2] = new SqlParameter("@CreatedBy", objBU.CreatedBy);

                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spActiveInactiveBusinessUnit, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        
        /// <summary>
        /// Always returns a new BusinessUnit: it stays at its defaults when no row matches, and
        /// otherwise holds the last row's ID, name, description and status.
        /// </summary>
        public BusinessUnit GetBusinessUnit(int BUID)
        {
            try
            {

                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@BusinessUnitID", BUID);
                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetBusinessUnit, @params);
                BusinessUnit objBu = new BusinessUnit();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {                        

                        objBu.BusinessUnitID = Convert.ToInt32(reader["BusinessUnitID"]);
                        objBu.BUName = Convert.ToString(reader["BUName"]);
                        objBu.Description = Convert.ToString(reader["Description"]);
                        objBu.Status = Convert.ToInt32(reader["Status"]);
                    }
                }
                return objBu;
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

        public IList<CountryDetails> GetCountriesInBusinessUnit(int businessUnitId, bool notIn = false)
        {
            DataTable dt = new DataTable();
            List<CountryDetails> lstCountries = new List<CountryDetails>();
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@BusinessUnitID", businessUnitId);
                @params[1] = new SqlParameter("@NotIn", notIn ? 1 : 0);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetCountriesInBusinessUnit, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        lstCountries.Add(new CountryDetails()
                        {
                            CountryID = Convert.ToInt32(dt.Rows[i]["CountryID"]),
                            CountryName = dt.Rows[i]["CountryName"].ToString(),
                            CountryDescription = dt.Rows[i]["CountryDescription"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = dt.Rows[i].IsNull("CreatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = dt.Rows[i].IsNull("CreatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = dt.Rows[i].IsNull("UpdatedOn") ? DateTime.MinValue : Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = dt.Rows[i].IsNull("UpdatedBy") ? 0 : Convert.ToInt32(dt.Rows[i]["UpdatedBy"])
                        });
                    }
                }
                return lstCountries;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Lists users for a hierarchy position given by business unit, country, department,
        /// document type and folder. notInApprovers is sent as 1 or 0, and only the ID, user name
        /// and first and last names are mapped.
        /// </summary>
        public IList<User> GetHierarchyUsers(Approver objApprover, bool notInApprovers = false)
        {            
            DataTable dt = new DataTable();
            IList<User> lstUsers = new List<User>();
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@BusinessUnitID", objApprover.BusinessUnitID);
                @params[1] = new SqlParameter("@CountryID", objApprover.CountryID);
                @params[2] = new SqlParameter("@DepartmentID", objApprover.DepartmentID);
                // A DocumentTypeID or FolderID of 0 is sent as NULL. For example, a
                // department-level request with both set to 0 sends NULL for both, while
                // BusinessUnitID, CountryID and DepartmentID are sent as given, even when they are
                // 0.
                @params[3] = new SqlParameter("@DocumentTypeID", (objApprover.DocumentTypeID == 0) ? DBNull.Value : (object)objApprover.DocumentTypeID);
                @params[4] = new SqlParameter("@FolderID", (objApprover.FolderID == 0) ? DBNull.Value : (object)objApprover.FolderID);
                @params[5] = new SqlParameter("@NotInApprovers", notInApprovers ? 1 : 0);                
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetHierarchyApprovers, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        lstUsers.Add(new User()
                        {
                            UserID = Convert.ToInt32(dt.Rows[i]["UserID"]),
                            UserName = dt.Rows[i]["UserName"].ToString(),
                            FirstName = dt.Rows[i]["FirstName"].ToString(),
                            LastName = dt.Rows[i]["LastName"].ToString()
                        });
                    }
                }
                return lstUsers;
            }
            finally
            {
                CloseConnection();
            }          
        }

        /// <summary>
        /// Lists the hierarchy positions that spGetHierarchyForApprovers returns. Unlike
        /// GetHierarchyUsers, a zero document type or folder ID is sent here as 0, not NULL.
        /// </summary>
        public IList<Approver> GetHierarchyForApprovers(Approver objApprover)
        {


            DataTable dt = new DataTable();
            IList<Approver> lstApprover = new List<Approver>();
            try
            {
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@BusinessUnitID", objApprover.BusinessUnitID);
                @params[1] = new SqlParameter("@CountryID", objApprover.CountryID);
                @params[2] = new SqlParameter("@DepartmentID", objApprover.DepartmentID);
                @params[3] = new SqlParameter("@DocumentTypeID", objApprover.DocumentTypeID);
                @params[4] = new SqlParameter("@FolderID", objApprover.FolderID);
               

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetHierarchyForApprovers, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each ID is converted through ToString, so a NULL column becomes an empty
                        // string, which Convert.ToInt32 rejects with FormatException. All five
                        // columns must be non-NULL.
                        lstApprover.Add(new Approver()
                        {
                            BusinessUnitID = Convert.ToInt32(dt.Rows[i]["BusinessUnitID"].ToString()),
                            CountryID = Convert.ToInt32(dt.Rows[i]["CountryID"].ToString()),
                            DepartmentID = Convert.ToInt32(dt.Rows[i]["DepartmentID"].ToString()),
                            DocumentTypeID = Convert.ToInt32(dt.Rows[i]["DocumentTypeID"].ToString()),
                            FolderID = Convert.ToInt32(dt.Rows[i]["FolderID"].ToString())
                        });
                        
                    }
                }
                return lstApprover;
            }
            finally
            {
                CloseConnection();
            }

        }

        public int SaveAssignedApprovers(Approver objApprover)
        {
            int result = 0;
            try
            {
                // The array is filled out of order: slot 0 first with CreatedBy, then slots 1 and
                // 2 once their tables are built.
                @params = new SqlParameter[3];
               
                @params[0] = new SqlParameter("@CreatedBy", objApprover.CreatedBy);
                
                // Five int columns whose order must match the hierarchy table type.
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("BusinessUnitID", typeof(int)));
                dt.Columns.Add(new DataColumn("CountryID", typeof(int)));
                dt.Columns.Add(new DataColumn("DepartmentID", typeof(int)));
                dt.Columns.Add(new DataColumn("DocumentTypeID", typeof(int)));
                dt.Columns.Add(new DataColumn("FolderID", typeof(int)));
                

                // A null Hierarchies still sends an empty table. For example, two hierarchies and
                // three approvers become a 2-row and a 3-row table, and spSaveAssignedApprovers
                // decides how the two are combined.
                if (objApprover.Hierarchies != null)
                {
                    DataRow dr;
                    foreach (Hierarchy item in objApprover.Hierarchies)
                    {
                        dr = dt.NewRow();
                        dr["BusinessUnitID"] = item.BusinessUnitID;
                        dr["CountryID"] = item.CountryID;                        
                        dr["DepartmentID"] = item.DepartmentID;
                        dr["DocumentTypeID"] = item.DocumentTypeID;
                        dr["FolderID"] = item.FolderID;
                        dt.Rows.Add(dr);
                    }
                }
                SqlParameter param = new SqlParameter("@ApproverHierarchies", dt);
                param.SqlDbType = SqlDbType.Structured;
                @params[1] = param;
             
                #region Users
                DataTable dtusers = new DataTable();
                dtusers.Columns.Add(new DataColumn("UserID", typeof(int)));

                // A null selectedApprovers sends an empty @Users table rather than leaving the
                // parameter out.
                if (objApprover.selectedApprovers != null)
                {
                    DataRow drusers;
                    foreach (int item in objApprover.selectedApprovers)
                    {
                        drusers = dtusers.NewRow();
                        drusers["UserID"] = item;                        
                        dtusers.Rows.Add(drusers);
                    }
                }
                SqlParameter paramUsers = new SqlParameter("@Users", dtusers);
                paramUsers.SqlDbType = SqlDbType.Structured;
                @params[2] = paramUsers;
                #endregion

                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveAssignedApprovers, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        public int SaveUserGroup(UserGroup objUserGroup)
        {
            int result = 0;
            try
            {

                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@UserGroupID", objUserGroup.UserGroupId);
                @params[1] = new SqlParameter("@Name", objUserGroup.Name);
                @params[2] = new SqlParameter("@Description", string.IsNullOrWhiteSpace( objUserGroup.Description) ? "" : objUserGroup.Description);
                @params[3] = new SqlParameter("@Status", objUserGroup.Status);
                @params[4] = new SqlParameter("@UserID", objUserGroup.CreatedBy);
                @params[5] = new SqlParameter("@RightsInUserGroup", SqlDbType.Structured);
                @params[6] = new SqlParameter("@UserGroupType", objUserGroup.UserGroupType);

                // Eight int columns, in the order the rights table type must declare them.
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("UserGroupID", typeof(int)));
                dt.Columns.Add(new DataColumn("BUID", typeof(int)));
                dt.Columns.Add(new DataColumn("CountryId", typeof(int)));
                dt.Columns.Add(new DataColumn("DepartmentId", typeof(int)));
                dt.Columns.Add(new DataColumn("DocumentTypeId", typeof(int)));
                dt.Columns.Add(new DataColumn("FolderID", typeof(int)));
                dt.Columns.Add(new DataColumn("IsRead", typeof(int)));
                dt.Columns.Add(new DataColumn("IsWrite", typeof(int)));


                if (objUserGroup.UserGroupRights != null)
                {
                    DataRow dr;
                    foreach (RightsInUserGroup item in objUserGroup.UserGroupRights)
                    {

                        dr = dt.NewRow();
                        dr["UserGroupID"] = item.UserGroupId;
                        dr["BUID"] = item.BusinessUnitID;
                        dr["CountryId"] = item.CountryID;
                        // The column was added as DepartmentId. DataRow lookup by name ignores
                        // case when there is no exact match, so this line sets that column.
                        dr["DepartmentID"] = item.DepartmentID;
                        dr["DocumentTypeId"] = item.DocumentTypeID;
                        dr["FolderID"] = item.FolderID;
                        // IsRead and IsWrite are turned into 1 or 0, so a read-only right ends
                        // with (..., 1, 0). A null UserGroupRights sends an empty table.
                        dr["IsRead"] = item.IsRead ? 1 : 0;
                        dr["IsWrite"] = item.IsWrite ? 1 : 0;
                        dt.Rows.Add(dr);
                    }
                }
                @params[5].Value = dt;
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveUserGroup, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Pages user groups with optional search. isActive goes as 1 or 0, and a null SearchBy or
        /// SortOrder goes as SQL NULL. The audit columns must be non-NULL.
        /// </summary>
        public ListUserGroup GetUserGroupList(ListUserGroup objListUserGroup, bool isActive=false)
        {
            DataTable dt = new DataTable();
            objListUserGroup.UserGroups = new List<UserGroupVME>();
            try
            {
                @params = new SqlParameter[6];
                @params[0] = new SqlParameter("@PageIndex", objListUserGroup.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objListUserGroup.PageSize);
                @params[2] = new SqlParameter("@SortBy", objListUserGroup.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objListUserGroup.SortOrder ?? (object)DBNull.Value);
                // Because isActive defaults to false, callers that leave it out send 0.
                @params[4] = new SqlParameter("@IsActive",(isActive)? 1 : 0);
                @params[5] = new SqlParameter("@SearchBy", objListUserGroup.SearchBy ?? (object)DBNull.Value);
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetUserGroupList, @params);
                if (dt.Rows.Count > 0)
                {
                    objListUserGroup.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                          objListUserGroup.UserGroups.Add(new UserGroupVME()
                        {
                            UserGroupId = Convert.ToInt32(dt.Rows[i]["UserGroupID"]),
                            Name = dt.Rows[i]["Name"].ToString(),
                            Description = dt.Rows[i]["Description"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                return objListUserGroup;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Loads one user group, including UserGroupType. The argument is returned unchanged when
        /// no row comes back, and the last row wins when several do.
        /// </summary>
        public UserGroup GetUserGroup(UserGroup objUserGroup)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@UserGroupID", objUserGroup.UserGroupId);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetUserGroup, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objUserGroup = new UserGroup()
                        {
                            UserGroupId = Convert.ToInt32(reader["UserGroupID"]),
                            Name = Convert.ToString(reader["Name"]),
                            Description = Convert.ToString(reader["Description"]),
                            Status = Convert.ToInt32(reader["Status"]),
                            UserGroupType = Convert.ToInt32(reader["UserGroupType"])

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

            return objUserGroup;
        }

        /// <summary>
        /// Lists the rights rows of one user group from a DataTable. UserGroupID and Status must be
        /// non-NULL.
        /// </summary>
        public IList<RightsInUserGroup> GetRigthsInUserGroup(int UserGroupID)
        {

            DataTable dt = new DataTable();
            List<RightsInUserGroup> lstRightsInUserGroup = new List<RightsInUserGroup>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@UserGroupID", UserGroupID);
               
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetRightsInUserGroup, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Each ID falls back to 0 when NULL, and IsRead or IsWrite becomes false
                        // when NULL. For example, a row with FolderID NULL, IsRead 1 and IsWrite
                        // NULL gives FolderID 0, IsRead true and IsWrite false.
                        lstRightsInUserGroup.Add(new RightsInUserGroup()
                        {
                            UserGroupId = Convert.ToInt32(dt.Rows[i]["UserGroupID"]),
                            BusinessUnitID = dt.Rows[i].IsNull("BUID") ? 0 : Convert.ToInt32(dt.Rows[i]["BUID"]),
                            CountryID = dt.Rows[i].IsNull("CountryID") ? 0 : Convert.ToInt32(dt.Rows[i]["CountryID"]),
                            DepartmentID = dt.Rows[i].IsNull("DepartmentID") ? 0 : Convert.ToInt32(dt.Rows[i]["DepartmentID"]),
                            DocumentTypeID = dt.Rows[i].IsNull("DocumentTypeID") ? 0 : Convert.ToInt32(dt.Rows[i]["DocumentTypeID"]),
                            FolderID = dt.Rows[i].IsNull("FolderID") ? 0 : Convert.ToInt32(dt.Rows[i]["FolderID"]),
                            IsRead = !dt.Rows[i].IsNull("IsRead") &&  Convert.ToBoolean(dt.Rows[i]["IsRead"]),
                            IsWrite = !dt.Rows[i].IsNull("IsWrite") && Convert.ToBoolean(dt.Rows[i]["IsWrite"]),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"])
                        });
                    }
                }
                return lstRightsInUserGroup;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Sends UserGroupID -1 to spGetUserGroup, the same command GetUserGroup uses, and reads
        /// the result as a table of group ID, name and type. An empty result gives an empty list.
        /// </summary>
        public IList<UserGroup> GetAllActiveUserGroup()
        {
            DataTable dt = new DataTable();
            List<UserGroup> lstUserGroups = new List<UserGroup>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@UserGroupID", -1);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetUserGroup, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        lstUserGroups.Add(new UserGroup()
                        {
                            UserGroupId = Convert.ToInt32(dt.Rows[i]["UserGroupID"]),                            
                            Name = dt.Rows[i]["Name"].ToString(),
                            UserGroupType = Convert.ToInt32(dt.Rows[i]["UserGroupType"])
                        });
                    }
                }
                return lstUserGroups;
            }
            finally
            {
                CloseConnection();
            }
        }

        public int SaveAppUserGroupRights(DataTable dtApprights)
        {
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@dtAppUserGrouprights_TVP", SqlDbType.Structured);
                @params[0].Value = dtApprights;

                OpenConnection();
                return ExecuteNonQuery(SqlConstants.SP_SaveAppUserGroupRights, @params);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Sends the caller's image size table together with the business unit and country IDs. The
        /// table's column layout is up to the caller. Returns ExecuteNonQuery's result.
        /// </summary>
        public int SaveOnLineImageSizes(DataTable dtOnLineImageSize, InputParam objInput)
        {
            try
            {
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@dtOnLineImagesType",SqlDbType.Structured);
                @params[0].Value = dtOnLineImageSize;
                @params[1] = new SqlParameter("@BUID", objInput.BUID);
                @params[2] = new SqlParameter("@CountryID", objInput.CountryID);
                OpenConnection();
                return ExecuteNonQuery(SqlConstants.spSaveOnLineImageSizes, @params);
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Fills the argument's lstApprightsUserGroup with the app right IDs returned for its
        /// UserGroupId, then returns the argument. Each item holds only the group ID and the right
        /// ID.
        /// </summary>
        public ApplicationUserGroup GetAppUserGroupRightBYGroupID(ApplicationUserGroup objappUserGrouprght)
        {
            objappUserGrouprght.lstApprightsUserGroup = new List<ApplicationUserGroup>();
            DataTable dt = new DataTable();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@UserGroupID", objappUserGrouprght.UserGroupId);
               
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetAppUserGrouprgts, @params);
                if (dt.Rows.Count > 0)
                {   for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objappUserGrouprght.lstApprightsUserGroup.Add(new ApplicationUserGroup()
                        {
                            UserGroupId = Convert.ToInt32(dt.Rows[i]["UserGroupID"]),
                            ApprightId = Convert.ToInt32(dt.Rows[i]["AppRightID"]),
                        });
                    }
                }
                return objappUserGrouprght;
            }
            finally
            {
                CloseConnection();
            }
          
        }
        /// <summary>
        /// Lists every app right into the argument's lstApplicationRight, with IsChecked starting
        /// at 0 on each item.
        /// </summary>
        public ApplicationUserGroup GetAllAppRights(ApplicationUserGroup objappUserGroup)
        {
            objappUserGroup.lstApplicationRight = new List<ApplicationRight>();
            DataTable dt = new DataTable();
            try
            {
                // An empty parameter array means the command is called with no parameters.
                @params = new SqlParameter[0];

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetApprgts, @params);
                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // The name is read from the column apprightsName; DataRow lookup by name
                        // ignores case when there is no exact-case match.
                        objappUserGroup.lstApplicationRight.Add(new ApplicationRight()
                        {
                            ApprightId = Convert.ToInt32(dt.Rows[i]["ApprightId"]),
                            ApprightsName = Convert.ToString(dt.Rows[i]["apprightsName"]),
                            IsChecked = 0
                        });
                    }
                }
                return objappUserGroup;
            }
            finally
            {
                CloseConnection();
            }

        }


        /// <summary>
        /// Lists business units as ID and name only. The ID goes through ToString before
        /// Convert.ToInt32, so it must be non-NULL.
        /// </summary>
        public IList<BusinessUnit> GetBusinessUnits()
        {
            IList<BusinessUnit> lstBU = new List<BusinessUnit>();
            try
            {
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetBusinessUnits);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        BusinessUnit businessUnit = new BusinessUnit();
                        businessUnit.BusinessUnitID = Convert.ToInt32(reader["BusinessUnitID"].ToString());
                        businessUnit.BUName = reader["BUName"].ToString();
                        lstBU.Add(businessUnit);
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
            return lstBU;
        }

        /// <summary>
        /// Reads hierarchy rows, each naming a business unit, country, department, document type
        /// and possibly a folder. A NULL FolderID or ParentFolderID becomes 0 and a NULL FolderName
        /// becomes an empty string; the other IDs must be non-NULL.
        /// </summary>
        public IList<Hierarchy> GetHierarchies()
        {
            IList<Hierarchy> hierarchies = new List<Hierarchy>();
           
            try
            {
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetHierarchiesForAdmin);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Hierarchy hierarchy = new Hierarchy();
                        hierarchy.BusinessUnitID = Convert.ToInt32(reader["BusinessUnitID"].ToString());
                        hierarchy.BusinessUnitName = reader["BUName"].ToString();
                        hierarchy.CountryID = Convert.ToInt32(reader["CountryID"].ToString());
                        hierarchy.CountryName = reader["CountryName"].ToString();
                        hierarchy.DepartmentID = Convert.ToInt32(reader["DepartmentID"].ToString());
                        hierarchy.DepartmentName = reader["DepartmentName"].ToString();
                        hierarchy.DocumentTypeID = Convert.ToInt32(reader["DocumentTypeID"].ToString());
                        hierarchy.DocumentTypeName = reader["DocumentTypeName"].ToString();
                        hierarchy.FolderID = reader["FolderID"] == DBNull.Value ? 0 : Convert.ToInt32(reader["FolderID"].ToString());
                        hierarchy.FolderName = reader["FolderName"] == DBNull.Value ? "" : reader["FolderName"].ToString();

                        // For example, a top-level folder whose ParentFolderID is NULL gets 0, the
                        // same value used for rows with no folder.
                        if (reader["ParentFolderID"] != DBNull.Value)
                        {
                            hierarchy.ParentFolderID = Convert.ToInt32(reader["ParentFolderID"].ToString());
                        }
                        else
                        {
                            hierarchy.ParentFolderID = 0;
                        }
                        hierarchies.Add(hierarchy);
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
            return hierarchies;
        }

        /// <summary>
        /// Reads generic hierarchy nodes made of an ID, name, type and parent ID. ParentID must be
        /// non-NULL, because its empty ToString form would make Convert.ToInt32 throw
        /// FormatException.
        /// </summary>
        public IList<NewHierarchy> GetNewHierarchy()
        {
            IList<NewHierarchy> hierarchies = new List<NewHierarchy>();

            try
            {
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetNewHierarchy);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        NewHierarchy hierarchy = new NewHierarchy();
                        hierarchy.ID = Convert.ToInt32(reader["ID"].ToString());
                        hierarchy.Name = reader["Name"].ToString();
                        hierarchy.Type = reader["Type"].ToString();
                        hierarchy.ParentID = Convert.ToInt32(reader["ParentID"].ToString());
                        hierarchies.Add(hierarchy);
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
            return hierarchies;
        }
        /// <summary>
        /// Pages online image size rows through a DataSet, one item per image size, and returns a
        /// new container.
        /// </summary>
        public OnLineImageVME GetOnlineImageSizeListbkp(CommonSearchItemAdmin objCommonSearch)
        {
            #region Parameters
            OnLineImageVME objReturn = new OnLineImageVME();
            List<OnLineImageSizes> lstOnlineImageSize = new List<OnLineImageSizes>();
            @params = new SqlParameter[5];
            @params[0] = new SqlParameter("@UserID", objCommonSearch.UserID);
            @params[1] = new SqlParameter("@PageSize", objCommonSearch.PageSize);
            @params[2] = new SqlParameter("@PageIndex", objCommonSearch.PageIndex);
            @params[3] = new SqlParameter("@SortOrder", objCommonSearch.SortOrder);
            @params[4] = new SqlParameter("@SortBy", objCommonSearch.SortBy);
            #endregion

            OpenConnection();
            // The local dataSet hides the field of the same name. The connection is closed right
            // after ExecuteDataSet returns and before any row is mapped, because the DataSet
            // already holds the rows in memory.
            DataSet dataSet = ExecuteDataSet(SqlConstants.GetOnlineImageSizeList, @params);
            CloseConnection();

            // Only the first table is read. A null DataSet or an empty first table yields an empty
            // list and leaves TotalRecords and TotalCount unset.
            if (dataSet != null && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow drow in dataSet.Tables[0].Rows)
                {
                    OnLineImageSizes objSize = new OnLineImageSizes();
                    objSize.OnlineImageID = Convert.ToInt32(drow["OnlineImageID"]);
                    objSize.RowNumber = Convert.ToInt32(drow["RowNumber"]);
                    objSize.Height = Convert.ToString(drow["Height"]);
                    objSize.Width = Convert.ToString(drow["Width"]);
                    objSize.ImgPrefix = Convert.ToString(drow["ImagePrefix"]);
                    objSize.BUID = drow["BUID"] != DBNull.Value ? Convert.ToInt32(drow["BUID"]) : 0;
                    objSize.CountryID = drow["CountryID"] != DBNull.Value ? Convert.ToInt32(drow["CountryID"]) : 0;
                    objSize.BUName = Convert.ToString(drow["BUName"]);
                    objSize.CountryName = Convert.ToString(drow["CountryName"]);
                    lstOnlineImageSize.Add(objSize);
                    // Both totals are overwritten on every row, so they end with the last row's
                    // TotalRecords. BUID and CountryID fall back to 0 when NULL.
                    objReturn.TotalRecords = Convert.ToInt32(drow["TotalRecords"]);
                    objReturn.TotalCount = Convert.ToInt32(drow["TotalRecords"]);
                }
            }

            objReturn.lstOnlineImageSizes = lstOnlineImageSize;
            return objReturn;
        }

        /// <summary>
        /// Uses the same paging flow with GetOnlineImageSizeListNew. Its rows carry a CountSize,
        /// stored in OnlineImageCount, in place of the height, width, prefix and image ID.
        /// </summary>
        public OnLineImageVME GetOnlineImageSizeList(CommonSearchItemAdmin objCommonSearch)
        {
            #region Parameters
            OnLineImageVME objReturn = new OnLineImageVME();
            List<OnLineImageSizes> lstOnlineImageSize = new List<OnLineImageSizes>();
            @params = new SqlParameter[5];
            @params[0] = new SqlParameter("@UserID", objCommonSearch.UserID);
            @params[1] = new SqlParameter("@PageSize", objCommonSearch.PageSize);
            @params[2] = new SqlParameter("@PageIndex", objCommonSearch.PageIndex);
            @params[3] = new SqlParameter("@SortOrder", objCommonSearch.SortOrder);
            @params[4] = new SqlParameter("@SortBy", objCommonSearch.SortBy);
            #endregion

            OpenConnection();
            DataSet dataSet = ExecuteDataSet(SqlConstants.GetOnlineImageSizeListNew, @params);
            CloseConnection();

            if (dataSet != null && dataSet.Tables[0] != null && dataSet.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow drow in dataSet.Tables[0].Rows)
                {
                    OnLineImageSizes objSize = new OnLineImageSizes();                    
                    objSize.RowNumber = Convert.ToInt32(drow["RowNumber"]);
                    // CountSize must be non-NULL, while BUID and CountryID below fall back to 0.
                    objSize.OnlineImageCount = Convert.ToInt32(drow["CountSize"]);                    
                    objSize.BUID = drow["BUID"] != DBNull.Value ? Convert.ToInt32(drow["BUID"]) : 0;
                    objSize.CountryID = drow["CountryID"] != DBNull.Value ? Convert.ToInt32(drow["CountryID"]) : 0;
                    objSize.BUName = Convert.ToString(drow["BUName"]);
                    objSize.CountryName = Convert.ToString(drow["CountryName"]);
                    lstOnlineImageSize.Add(objSize);
                    objReturn.TotalRecords = Convert.ToInt32(drow["TotalRecords"]);
                    objReturn.TotalCount = Convert.ToInt32(drow["TotalRecords"]);
                }
            }

            objReturn.lstOnlineImageSizes = lstOnlineImageSize;
            return objReturn;
        }

        /// <summary>
        /// Uses the same parameter layout as SaveOnLineImageSizes but runs spEditOnLineImageSizes,
        /// returning ExecuteNonQuery's result.
        /// </summary>
        public int EditOnLineImageSizes(DataTable dtOnLineImageSize, InputParam objInput)
        {
            try
            {
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@dtOnLineImagesType", SqlDbType.Structured);
                @params[0].Value = dtOnLineImageSize;
                @params[1] = new SqlParameter("@BUID", objInput.BUID);
                @params[2] = new SqlParameter("@CountryID", objInput.CountryID);
                OpenConnection();
                return ExecuteNonQuery(SqlConstants.spEditOnLineImageSizes, @params);
            }
            finally
            {
                CloseConnection();
            }
           
        }

        public int CheckOnlineImage(int BUID, int CountryID)
        {
            int result = 0;
            
            #region Parameters

            @params = new SqlParameter[3];
            @params[0] = new SqlParameter("@BUID", BUID);
            @params[1] = new SqlParameter("@CountryID", CountryID);
            // @Result is declared BigInt, and Convert.ToInt32 narrows it, throwing
            // OverflowException for values outside the int range.
            @params[2] = new SqlParameter("@Result", System.Data.SqlDbType.BigInt);
            @params[2].Direction = ParameterDirection.Output;
           

            #endregion

            try
            {
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spCheckOnlineImage, @params);

                // The output value is read only after ExecuteNonQuery has completed, from the same
                // array passed to it.
                result = Convert.ToInt32(@params[2].Value);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }
        public int SaveCatalogMetadata(Metadata objMetadata)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@CatalogMetadataID", objMetadata.MetadataID);
                @params[1] = new SqlParameter("@MetadataName", objMetadata.MetadataName);
                @params[2] = new SqlParameter("@MetadataType", objMetadata.MetadataType);
                @params[3] = new SqlParameter("@CatalogDropdownID", objMetadata.DropDownID);
                @params[4] = new SqlParameter("@CreatedBy", objMetadata.CreatedBy);
                @params[5] = new SqlParameter("@Status", objMetadata.Status);
                @params[6] = new SqlParameter("@DropdownValues", SqlDbType.Structured);
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("DropdownID"));
                dt.Columns.Add(new DataColumn("Value"));
                dt.Columns.Add(new DataColumn("Text"));
                dt.Columns.Add(new DataColumn("Description"));

                if (objMetadata.ListDropDownValue != null && objMetadata.ListDropDownValue.Count > 0)
                {

                    DataRow dr;
                    foreach (DropdownValueDomainEntity item in objMetadata.ListDropDownValue)
                    {
                        dr = dt.NewRow();
                        dr["DropdownID"] = 0;
                        dr["Value"] = item.Value;
                        dr["Text"] = item.Text;
                        dr["Description"] = item.Description;
                        dt.Rows.Add(dr);
                    }
                }
                @params[6].Value = dt;
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spSaveCatalogMetadata, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Catalog counterpart of GetDocumentTypeMetadata. It reads the header from
        /// CatalogMetadataID and CatalogDropdownID, and the values from CatalogDropDownValueID in
        /// the second result set. The value list is created even when no values come back.
        /// </summary>
        public Metadata GetCatalogMetadata(int MetadataID)
        {

            Metadata objMetadata = new Metadata();

            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@CatalogMetaDataID", MetadataID);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCatalogMetadataByID, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objMetadata = new Metadata()
                        {
                            MetadataID = Convert.ToInt32(reader["CatalogMetadataID"]),
                            MetadataName = Convert.ToString(reader["MetadataName"]),
                            DropDownID = GetIntegerValue(reader, "CatalogDropdownID"),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            Status = Convert.ToInt32(reader["Status"])
                        };
                    }
                }

                objMetadata.ListDropDownValue = new List<DropdownValueDomainEntity>();

                // NextResult moves to the value rows. A missing header row still leaves a blank
                // Metadata holding whatever values follow.
                reader.NextResult();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objMetadata.ListDropDownValue.Add(new DropdownValueDomainEntity()
                        {
                            DropDownValueID = GetIntegerValue(reader, "CatalogDropDownValueID"),
                            Text = GetStringValue(reader, "Text"),
                            Description = GetStringValue(reader, "Description")
                        });
                    }
                }


                return objMetadata;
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
        /// Pages catalog metadata. Besides the usual fields it reads IsAssociated, and a NULL
        /// CatalogDropdownID becomes 0. The other audit columns must be non-NULL.
        /// </summary>
        public LstMetaData GetCatalogMetadataList(LstMetaData objLstMetadataItems)
        {
            DataTable dt = new DataTable();
            objLstMetadataItems.ListMetadata = new List<MetaDataVMEntity>();
            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objLstMetadataItems.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objLstMetadataItems.PageSize);
                @params[2] = new SqlParameter("@SortBy", objLstMetadataItems.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objLstMetadataItems.SortOrder ?? (object)DBNull.Value);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetPagedCatalogMetadataList, @params);
                if (dt.Rows.Count > 0)
                {
                    objLstMetadataItems.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objLstMetadataItems.ListMetadata.Add(new MetaDataVMEntity()
                        {
                            MetadataID = Convert.ToInt32(dt.Rows[i]["CatalogMetadataID"]),
                            MetadataName = dt.Rows[i]["MetadataName"].ToString(),
                            MetadataType = dt.Rows[i]["MetadataType"].ToString(),
                            DropDownID = dt.Rows[i].IsNull("CatalogDropdownID") ? 0 : Convert.ToInt32(dt.Rows[i]["CatalogDropdownID"]),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                            IsAssociated = Convert.ToInt32(dt.Rows[i]["IsAssociated"]),
                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])


                        });
                    }
                }
                return objLstMetadataItems;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Pages one catalog dropdown's values into the caller's DropDownMaster. DropDownName ends
        /// with the last row's name and stays unchanged on an empty page.
        /// </summary>
        public DropDownMaster GetCatalogDropDownValues(DropDownMaster objDropDownMaster)
        {
            DataTable dt = new DataTable();
            objDropDownMaster.Values = new List<DropdownValues>();
            try
            {
                @params = new SqlParameter[5];
                @params[0] = new SqlParameter("@CatalogDropdownID", objDropDownMaster.DropDownID);
                @params[1] = new SqlParameter("@PageIndex", objDropDownMaster.CurrentPageIndex);
                @params[2] = new SqlParameter("@PageSize", objDropDownMaster.PageSize);
                @params[3] = new SqlParameter("@SortBy", objDropDownMaster.SortBy);
                @params[4] = new SqlParameter("@SortOrder", objDropDownMaster.SortOrder ?? (object)DBNull.Value);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetCatalogDropdownValue, @params);
                if (dt.Rows.Count > 0)
                {
                    objDropDownMaster.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objDropDownMaster.DropDownName = dt.Rows[i]["DropDownName"].ToString();

                        objDropDownMaster.Values.Add(new DropdownValues()
                        {
                            DropDownValueID = Convert.ToInt32(dt.Rows[i]["CatalogDropDownValueID"]),

                            Text = dt.Rows[i]["Text"].ToString(),

                            Description = dt.Rows[i]["Description"].ToString(),

                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                return objDropDownMaster;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Lists catalog metadata with IsActive sent as 1 or 0. Unlike GetMetaDataList, there is no
        /// ID filter and only one command.
        /// </summary>
        public IList<Metadata> GetCatalogMetaDataList(bool IsActive = true)
        {
            List<Metadata> lstMetadata = new List<Metadata>();
            try
            {
                OpenConnection();
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@IsActive", IsActive ? 1 : 0);
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetCatalogMetadata, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        lstMetadata.Add(new Metadata()
                        {
                            MetadataID = Convert.ToInt32(reader["MetadataID"]),
                            MetadataName = Convert.ToString(reader["MetadataName"]),
                            MetadataType = Convert.ToString(reader["MetadataType"]),
                            Status = Convert.ToInt32(reader["Status"])
                        });
                    }
                }
                return lstMetadata;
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
        /// Loads all values of one catalog dropdown into a new DropDownMaster, without paging.
        /// DropDownName comes from the last row, and SRNo is not read.
        /// </summary>
        public DropDownMaster GetCatalogDropDownValueList(int CatalogDropDownID)
        {
            DataTable dt = new DataTable();
            DropDownMaster objDropDownMaster = new DropDownMaster();
            objDropDownMaster.Values = new List<DropdownValues>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@CatalogDropdownID", CatalogDropDownID);
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetAllCatalogDropdownValue, @params);

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objDropDownMaster.DropDownName = dt.Rows[i]["DropDownName"].ToString();

                        objDropDownMaster.Values.Add(new DropdownValues()
                        {
                            DropDownValueID = Convert.ToInt32(dt.Rows[i]["CatalogDropDownValueID"]),
                            Text = dt.Rows[i]["Text"].ToString(),
                            Description = dt.Rows[i]["Description"].ToString()
                        });
                    }
                }
                return objDropDownMaster;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Sends a catalog metadata ID and its Status to spActiveInactiveCatalogMetadata and
        /// returns the result.
        /// </summary>
        public int ActiveInactiveCatalogMetadata(Metadata objMetadata)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@CatalogMetadataID", objMetadata.MetadataID);
                @params[1] = new SqlParameter("@Status", objMetadata.Status);
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spActiveInactiveCatalogMetadata, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Lists catalog metadata groups as Metadata items. MetadataID and GroupID both hold the
        /// group ID, MetadataType is "Catalog", IsCatalog is 1, and MetadataIdsInGroup keeps the
        /// group's member string as returned.
        /// </summary>
        public IList<Metadata> GetAllCatalogMetadataGroup(string ids = null)
        {
            DataTable dt = new DataTable();
            IList<Metadata> lstCatalogs = new List<Metadata>();

            try
            {
                OpenConnection();
                // A null or empty ids runs the command with no parameters, and any other string is
                // sent as @CatalogMetadataIds. A whitespace-only string counts as non-empty here.
                if (string.IsNullOrEmpty(ids))
                {
                    dt = ExecuteDataTable(SqlConstants.spGetAllCatalogMetadataGroup);
                }
                else
                {
                    @params = new SqlParameter[1];
                    @params[0] = new SqlParameter("@CatalogMetadataIds", ids);
                    dt = ExecuteDataTable(SqlConstants.spGetAllCatalogMetadataGroup, @params);
                }

                if (dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        lstCatalogs.Add(new Metadata()
                        {
                            MetadataID = Convert.ToInt32(dt.Rows[i]["GroupID"]),
                            GroupID = Convert.ToInt32(dt.Rows[i]["GroupID"]),
                            MetadataName = dt.Rows[i]["GroupName"].ToString(),
                            MetadataType = "Catalog",
                            IsCatalog = 1,
                            MetadataIdsInGroup = dt.Rows[i]["MetadataIdsInGroup"].ToString()
                        });
                    }
                }
                return lstCatalogs;
            }
            finally
            {
                CloseConnection();
            }
        }

        public int SaveCatalogMetadataGroup(MetaDataAssociation objMetadata)
        {
            int result = 0;
            try
            {
                int catId = objMetadata.CatalogGroupID;
                // Seven untyped columns, stored as strings. Every row's ID is the group's own
                // CatalogGroupID, so group 12 with two associations gives two rows that both start
                // with "12".
                DataTable dt = new DataTable();
                dt.Columns.Add(new DataColumn("ID"));
                dt.Columns.Add(new DataColumn("MetadataID1"));
                dt.Columns.Add(new DataColumn("MetadataID2"));
                dt.Columns.Add(new DataColumn("MetadataValueID1"));
                dt.Columns.Add(new DataColumn("MetadataValueID2"));
                dt.Columns.Add(new DataColumn("ParentSequence"));
                dt.Columns.Add(new DataColumn("IsChecked"));
               
                // A null or empty Associations sends an empty table, while the group's own fields
                // are still saved.
                if (objMetadata.Associations != null && objMetadata.Associations.Count > 0)
                {

                    DataRow dr;
                    foreach (Association item in objMetadata.Associations)
                    {
                        dr = dt.NewRow();
                        dr["ID"] = catId;
                        dr["MetadataID1"] = item.MetadataID1;
                        dr["MetadataID2"] = item.MetadataID2;
                        dr["MetadataValueID1"] = item.MetadataValueID1;
                        dr["MetadataValueID2"] = item.MetadataValueID2;
                        dr["ParentSequence"] = item.ParentValueSequence;
                        dr["IsChecked"] = item.IsChecked;
                        dt.Rows.Add(dr);
                    }
                }

                @params = new SqlParameter[7];
                @params[0] = new SqlParameter("@CatalogGroupID", objMetadata.CatalogGroupID);
                @params[1] = new SqlParameter("@GroupName", objMetadata.GroupName);
                @params[2] = new SqlParameter("@Description", objMetadata.Description);
                @params[3] = new SqlParameter("@MetadataInGroup", objMetadata.MetadataInGroup);
                @params[4] = new SqlParameter("@MetadataAssociations", SqlDbType.Structured);
                @params[4].Value = dt;
                @params[5] = new SqlParameter("@Status", objMetadata.Status);
                @params[6] = new SqlParameter("@UserID", objMetadata.UserID);


                // InputOutput sends the incoming ID and lets the command write a value back. If
                // the command leaves it unchanged, the incoming ID is what gets returned.
                @params[0].Direction = ParameterDirection.InputOutput;
                OpenConnection();
                ExecuteNonQuery(SqlConstants.spSaveCatalogGroup, @params);
                // The output is read after ExecuteNonQuery from the array just executed, and then
                // converted to int.
                result = Convert.ToInt32(@params[0].Value);
            }
            finally
            {
                CloseConnection();
            }
            return result;

        }

        /// <summary>
        /// Pages catalog groups into the caller's list entity. A null SortOrder goes as SQL NULL,
        /// and the audit columns must be non-NULL.
        /// </summary>
        public ListCatalogMetadataGroup GetCatalogMetadataGroupList(ListCatalogMetadataGroup objLstMetadataItems)
        {
            DataTable dt = new DataTable();
            objLstMetadataItems.listCatalogMetadataGroup = new List<CatalogMetadataVME>();
            try
            {
                @params = new SqlParameter[4];
                @params[0] = new SqlParameter("@PageIndex", objLstMetadataItems.CurrentPageIndex);
                @params[1] = new SqlParameter("@PageSize", objLstMetadataItems.PageSize);
                @params[2] = new SqlParameter("@SortBy", objLstMetadataItems.SortBy);
                @params[3] = new SqlParameter("@SortOrder", objLstMetadataItems.SortOrder ?? (object)DBNull.Value);

                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetCatalogMetadataGroupList, @params);
                if (dt.Rows.Count > 0)
                {
                    objLstMetadataItems.TotalCount = Convert.ToInt32(dt.Rows[0]["TotalRecords"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objLstMetadataItems.listCatalogMetadataGroup.Add(new CatalogMetadataVME()
                        {
                            CatalogGroupID = Convert.ToInt32(dt.Rows[i]["GroupID"]),
                            GroupName = dt.Rows[i]["GroupName"].ToString(),
                            Description = dt.Rows[i]["Description"].ToString(),
                            Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                            CreatedOn = Convert.ToDateTime(dt.Rows[i]["CreatedOn"]),
                            CreatedBy = Convert.ToInt32(dt.Rows[i]["CreatedBy"]),
                            UpdatedOn = Convert.ToDateTime(dt.Rows[i]["UpdatedOn"]),
                            UpdatedBy = Convert.ToInt32(dt.Rows[i]["UpdatedBy"]),
                            SRNo = Convert.ToInt32(dt.Rows[i]["SrNo"])
                        });
                    }
                }
                return objLstMetadataItems;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Loads a catalog group's header and member metadata from one flat result. The header
        /// fields come from the first row, and each row adds one member. With no rows, the argument
        /// comes back with an empty member list and its header unchanged.
        /// </summary>
        public CatalogMetadata GetMetadataGroupByID(CatalogMetadata objCatalogMetadata)
        {
            DataTable dt = new DataTable();
            objCatalogMetadata.ListMetadataInCatalog = new List<Metadata>();
            try
            {
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@CatalogGroupID", objCatalogMetadata.CatalogGroupID);
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetCatalogGroupById, @params);
                if (dt.Rows.Count > 0)
                {
                    // The header columns are read only from row 0, so they must repeat the same
                    // group on every row for the members to belong to it.
                    objCatalogMetadata.CatalogGroupID = Convert.ToInt32(dt.Rows[0]["GroupID"]);
                    objCatalogMetadata.GroupName = Convert.ToString(dt.Rows[0]["GroupName"]);
                    objCatalogMetadata.Description = Convert.ToString(dt.Rows[0]["Description"]);
                    objCatalogMetadata.Status = Convert.ToInt32(dt.Rows[0]["Status"]);
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        objCatalogMetadata.ListMetadataInCatalog.Add(new Metadata()
                        {
                            MetadataID = Convert.ToInt32(dt.Rows[i]["CatalogMetadataID"]),
                            MetadataName = dt.Rows[i]["MetadataName"].ToString()
                        });
                    }
                }
                return objCatalogMetadata;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Reads the value associations between MetadataID1 and MetadataID2 inside a group from the
        /// first result set, then reads HasCycle from the second. The association list is replaced
        /// first.
        /// </summary>
        public MetaDataAssociation GetMetadataAssociations(MetaDataAssociation objParam)
        {
            DataTable dt = new DataTable();
            objParam.Associations = new List<Association>();
            try
            {
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@CatalogGroupID", objParam.CatalogGroupID);
                @params[1] = new SqlParameter("@MetadataID1", objParam.MetadataID1);
                @params[2] = new SqlParameter("@MetadataID2", objParam.MetadataID2);

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetMetadataAssociations, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objParam.Associations.Add(new Association()
                        {                          

                            MetadataID1 = GetIntegerValue(reader, "MetadataID1"),
                            MetadataID2 = GetIntegerValue(reader, "MetadataID2"),
                            MetadataValueID1= GetIntegerValue(reader, "MetadataValueID1"),
                            MetadataValueID2 = GetIntegerValue (reader, "MetadataValueID2")
                        });
                    }
                }
                // HasCycle keeps its previous value when the second set is empty, and takes the
                // last row's value otherwise.
                reader.NextResult();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objParam.HasCycle = GetIntegerValue(reader, "HasCycle");
                    }
                }
                return objParam;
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
        /// Sends a catalog group ID and Status to spActiveInactiveCatalogGroup and returns the
        /// result.
        /// </summary>
        public int ActiveInactiveCatalogGroup(CatalogMetadata objMetadata)
        {
            int result = 0;
            try
            {
                @params = new SqlParameter[2];
                @params[0] = new SqlParameter("@CatalogGroupID", objMetadata.CatalogGroupID);
                @params[1] = new SqlParameter("@Status", objMetadata.Status);
                OpenConnection();
                result = ExecuteNonQuery(SqlConstants.spActiveInactiveCatalogGroup, @params);
            }
            finally
            {
                CloseConnection();
            }
            return result;
        }

        /// <summary>
        /// Loads the metadata at one Sequence position of a catalog group, plus that metadata's
        /// dropdown values, from a two-table DataSet. The connection is closed before mapping.
        /// Header fields come from the last row of the first table.
        /// </summary>
        public MetaDataAssociation GetGroupCatalogItems(int GroupID, int Sequence)
        {
            MetaDataAssociation objMetadata = new MetaDataAssociation();
          List<Association> lstAssociations = new List<Association>();

            #region Parameters
            @params = new SqlParameter[2];
            @params[0] = new SqlParameter("@GroupID", GroupID);
            @params[1] = new SqlParameter("@Sequence", Sequence);
            #endregion

            OpenConnection();
            DataSet ds = ExecuteDataSet(SqlConstants.GetGroupCatalogItems, @params);
            CloseConnection();
            // A null DataSet leaves the header at its defaults and Associations as an empty list,
            // not null.
            if (ds != null)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        objMetadata.CatalogGroupID = Convert.ToInt32(dr["GroupID"]);
                        objMetadata.CatalogMetadataID = Convert.ToInt32(dr["CatalogMetadataID"]);
                        objMetadata.MetadataName = Convert.ToString(dr["MetadataName"]);
                        objMetadata.MetadataType = Convert.ToString(dr["MetadataType"]);
                        objMetadata.Sequence = Convert.ToInt32(dr["Sequence"]);
                    }
                }
                if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        lstAssociations.Add(new Association()
                        {
                            CatalogDropdownValueID = Convert.ToInt32(dr["CatalogDropdownValueID"]),
                            CatalogDropdownID= Convert.ToInt32(dr["CatalogDropdownID"]),
                            Text= Convert.ToString(dr["Text"]),
                            Value = Convert.ToString(dr["Value"]),
                            Description = Convert.ToString(dr["Description"]),
                        });
                    }                   
                }
            }
            objMetadata.Associations = lstAssociations;
            return objMetadata;
        }

        /// <summary>
        /// Loads the values of one catalog metadata in a group, sending the previous metadata ID,
        /// its chosen value ID and the parent sequence, and writes the result back into the
        /// argument.
        /// </summary>
        public MetaDataAssociation GetCatalogItems(MetaDataAssociation objMetaDataAssociation)
        {
            List<Association> lstAssociations = new List<Association>();

            #region Parameters
            @params = new SqlParameter[5];
            @params[0] = new SqlParameter("@CatalogMetadataId", objMetaDataAssociation.CatalogMetadataID);
            @params[1] = new SqlParameter("@CatalogGroupID", objMetaDataAssociation.CatalogGroupID);
            @params[2] = new SqlParameter("@MetadataID1", objMetaDataAssociation.PrevCatalogMetadataID);
            @params[3] = new SqlParameter("@MetadataValueID", objMetaDataAssociation.CatalogMetadataValueID);
            @params[4] = new SqlParameter("@ParentSequence", objMetaDataAssociation.ParentValueSequence);

            #endregion

            OpenConnection();
            DataSet ds = ExecuteDataSet(SqlConstants.GetCatalogItems, @params);
            CloseConnection();
            if (ds != null)
            {
                if (ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // Header fields are overwritten per row, so the last row of the first
                        // table wins. The ID comes from the MetadataID column.
                        objMetaDataAssociation.CatalogGroupID = Convert.ToInt32(dr["GroupID"]);
                        objMetaDataAssociation.CatalogMetadataID = Convert.ToInt32(dr["MetadataID"]);
                        objMetaDataAssociation.MetadataName = Convert.ToString(dr["MetadataName"]);
                        objMetaDataAssociation.MetadataType = Convert.ToString(dr["MetadataType"]);
                    }
                }
                if (ds.Tables[1] != null && ds.Tables[1].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        // Each value carries IsChecked, the same field SaveCatalogMetadataGroup
                        // sends back in its IsChecked column.
                        lstAssociations.Add(new Association()
                        {
                            CatalogDropdownValueID = Convert.ToInt32(dr["DropdownValueID"]),
                            CatalogDropdownID= Convert.ToInt32(dr["DropdownID"]),
                            Text= Convert.ToString(dr["Text"]),
                            Value = Convert.ToString(dr["Value"]),
                            IsChecked= Convert.ToInt32(dr["IsChecked"])
                        });
                    }
                }
            }
            // Associations is replaced even when the DataSet is null, so the argument never keeps
            // an earlier list.
            objMetaDataAssociation.Associations = lstAssociations;
            return objMetaDataAssociation;
        }

        /// <summary>
        /// Returns true when no row comes back; otherwise it returns the last row's IsExist as read
        /// by GetBooleanValue. The string sent has the same MetadataInGroup form that
        /// SaveCatalogMetadataGroup sends.
        /// </summary>
        public bool IsSequenceExists(string metadataInGroup)
        {
            try
            {
                bool result = true;
                @params = new SqlParameter[1];
                @params[0] = new SqlParameter("@MetadataInGroup", metadataInGroup);
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spCheckMetadataSequence, @params);
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        result= GetBooleanValue(reader,"IsExist");                                                                                                                           
                    }
                }
                return result;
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
        /// Returns the last row's IsExists, or 1 when no row comes back. The EntityType enum is
        /// sent as its integer value, together with the entity's ID and the name to check.
        /// </summary>
        public int IsExistsEntityName(int entityID, EntityType Type, string entityname)
        {
            try
            {
                int result = 1;
                @params = new SqlParameter[3];
                @params[0] = new SqlParameter("@EntityID", entityID);
                @params[1] = new SqlParameter("@EntityType", (int)Type);
                @params[2] = new SqlParameter("@EntityName", entityname);              
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.IsEntityNameExists, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        result=   GetIntegerValue(reader, "IsExists");
                    }
                }
                return result;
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
    }
}
