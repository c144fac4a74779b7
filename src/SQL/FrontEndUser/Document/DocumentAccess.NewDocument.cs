/*
 * Loads lookup lists for document entry and search screens from stored procedures, and saves a
 * document's details in one stored-procedure call. Each read method takes a
 * NewDocumentDomainEntity, runs one procedure with IDs taken from it, and fills that same entity's
 * DictionaryEntry lists (integer key, display name) before returning it. The read methods share
 * the @params and reader fields, and SaveDocumentInfo shares @params; every method reassigns the
 * fields it uses, so they hold whichever call ran last. Each call opens the connection itself and
 * closes it in a finally block. SaveDocumentInfo parses colon-delimited strings from the entity
 * into DataTables and comma lists, sends them with its scalar fields, and copies the procedure's
 * return value and an output flag back onto the entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using FCL;
using Entities.DomainEntities;

namespace DAL.SQL.FrontEndUser.Document
{
    internal partial class DocumentAccess : SqlHelper, Interfaces.FrontEndUser.Document.IDocumentAccess
    {
        /// <summary>
        /// This is used to fetch basic document details
        /// </summary>
        public NewDocumentDomainEntity GetDocumentBasicDetails(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            // Fills five lists from the five result sets of spGetDocumentBasicDetails, in the
            // order the procedure returns them: business units, countries, departments, document
            // types and access rights. Each NextResult call moves to the next set, so reordering
            // these blocks would send rows to the wrong list or fail on column names that are not
            // in that set.
            try
            {
                @params = new SqlParameter[6];

                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryID);
                @params[2] = new SqlParameter("@DepartmentID", objNewDocumentDomainEntity.DepartmentID);
                @params[3] = new SqlParameter("@DocumentTypeID", objNewDocumentDomainEntity.DocumentTypeID);
                // Unlike the other parameters, @FolderID gets only a BigInt type here and no value
                // from the entity.
                @params[4] = new SqlParameter("@FolderID", SqlDbType.BigInt);
                @params[5] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);

                // The connection is opened before the reader is created, and the finally block
                // closes both, even when a column read throws.
                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetDocumentBasicDetails, @params);

                // A list is created only when its result set has rows. For an empty set the
                // property keeps whatever the incoming entity held, which may be null or values
                // from an earlier call.
                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstBusinessUnit = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        // Keys go through Convert.ToInt32, which throws for a DBNull ID, while
                        // Convert.ToString turns a DBNull name into an empty string.
                        objNewDocumentDomainEntity.lstBusinessUnit.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["BusinessUnitID"]), Value = Convert.ToString(reader["BUName"]) });
                    }
                }

                // Advances to the second result set, which holds countries.
                reader.NextResult();

                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstCountry = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstCountry.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["CountryID"]), Value = Convert.ToString(reader["CountryName"]) });
                    }
                }

                reader.NextResult();

                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstDepartment = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstDepartment.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DepartmentID"]), Value = Convert.ToString(reader["DepartmentName"]) });
                    }
                }

                reader.NextResult();

                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstDocumentType.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DocumentTypeID"]), Value = Convert.ToString(reader["DocumentTypeName"]) });
                    }
                }

                reader.NextResult();

                // The fifth set is keyed by UserGroupID with the group's Name, so lstAccessRight
                // holds user groups rather than individual users.
                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstAccessRight = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstAccessRight.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["UserGroupID"]), Value = Convert.ToString(reader["Name"]) });
                    }
                }

            }
            finally
            {
                // The null check covers a failure in ExecuteReader or earlier, in which case the
                // reader field may not hold a reader from this call.
                if (reader != null)
                {
                    reader.Close();
                }

                CloseConnection();
            }

            // The entity passed in is returned after being changed in place, so the caller's
            // reference already shows the new lists.
            return objNewDocumentDomainEntity;
        }
        /// <summary>
        /// This is used to fetch basic details related to front end used advanced search
        /// </summary>
        public NewDocumentDomainEntity spGetSearchList(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            // Follows the same result-set order as GetDocumentBasicDetails for the first four
            // lists, but sends only the user ID. The fifth set supplies a folder path instead of
            // access rights.
            try
            {
                @params = new SqlParameter[1];

                @params[0] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);

                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAdvancedSearchList, @params);

                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstBusinessUnit = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstBusinessUnit.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["BusinessUnitID"]), Value = Convert.ToString(reader["BUName"]) });
                    }
                }

                reader.NextResult();

                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstCountry = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstCountry.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["CountryID"]), Value = Convert.ToString(reader["CountryName"]) });
                    }
                }

                reader.NextResult();

                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstDepartment = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstDepartment.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DepartmentID"]), Value = Convert.ToString(reader["DepartmentName"]) });
                    }
                }

                reader.NextResult();

                if (reader.HasRows)
                {
                    objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();

                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstDocumentType.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["DocumentTypeID"]), Value = Convert.ToString(reader["DocumentTypeName"]) });
                    }
                }

                reader.NextResult();

                if (reader.HasRows)
                {
                    // Each row overwrites FilePath, so when several rows come back the last one's
                    // FolderNamePath remains. With no rows, FilePath is left unchanged.
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.FilePath = Convert.ToString(reader["FolderNamePath"]);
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
        /// <summary>
        /// This is used to fetch All data by business unit
        /// </summary>
        public NewDocumentDomainEntity GetAllDataByBusinessUnitID(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                @params = new SqlParameter[2];

                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);

                // All dependent lists and both approver holders are replaced before the query.
                // Callers therefore get empty, non-null collections in place of stale values, even
                // for the lists that nothing below fills.
                objNewDocumentDomainEntity.lstCountry = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.lstDepartment = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.LevelOneApprovers = new ApproverDomainEntity();
                objNewDocumentDomainEntity.LevelOneApprovers.lstAllApprovers = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.LevelOneApprovers.lstSelectedApprovers = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.LevelTwoApprovers = new ApproverDomainEntity();
                objNewDocumentDomainEntity.LevelTwoApprovers.lstAllApprovers = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.LevelTwoApprovers.lstSelectedApprovers = new List<DictionaryEntry>();
                
                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllDataByBusinessUnitID, @params);

                // Only the first result set is read, and its generic ID and Name columns go into
                // lstCountry. The department, document type and approver lists reset above stay
                // empty in this method.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstCountry.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["ID"]), Value = Convert.ToString(reader["Name"]) });
                    }
                }
            }
            finally {

                // The reader is closed before the connection, matching the order used in the other
                // read methods.
                if (reader != null)
                {
                    reader.Close();
                }

                CloseConnection();
            }

            return objNewDocumentDomainEntity;
        }
        /// <summary>
        /// This is use to get all supplier
        /// </summary>
        public NewDocumentDomainEntity GetAllSupplier(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // The list is created before the query, so an empty result gives an empty list
                // rather than a null or stale one.
                objNewDocumentDomainEntity.lstSuppliers = new List<DictionaryEntry>();

                OpenConnection();

                // Uses the overload of ExecuteReader that takes no parameters, since the supplier
                // list does not depend on the entity's IDs.
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllSupplier);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstSuppliers.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["SupplierID"]), Value = Convert.ToString(reader["SupplierName"]) });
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
        /// <summary>
        /// This is use to get all language
        /// </summary>
        public NewDocumentDomainEntity GetAllLanguage(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                // Reset before querying, so the returned list holds only rows from this call.
                objNewDocumentDomainEntity.lstLanguage = new List<DictionaryEntry>();

                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllLanguage);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Reads the columns LangaugeID and LangaugeName exactly as spelled. They
                        // must match the names in the procedure's output, or the indexer throws.
                        objNewDocumentDomainEntity.lstLanguage.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["LangaugeID"]), Value = Convert.ToString(reader["LangaugeName"]) });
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
        /// <summary>
        /// This is use to get all material
        /// </summary>
        public NewDocumentDomainEntity GetAllMaterial(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                objNewDocumentDomainEntity.lstMaterial = new List<DictionaryEntry>();

                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllMaterial);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Materials come back with generic ID and Name columns rather than
                        // material-specific names.
                        objNewDocumentDomainEntity.lstMaterial.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["ID"]), Value = Convert.ToString(reader["Name"]) });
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
        /// <summary>
        /// This is used to fetch All data by country id
        /// </summary>
        public NewDocumentDomainEntity GetAllDataByCountryID(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                @params = new SqlParameter[3];

                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryID);
                @params[2] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);

                // Both lists are reset, but only lstDepartment is filled below; lstDocumentType is
                // returned empty by this method.
                objNewDocumentDomainEntity.lstDepartment = new List<DictionaryEntry>();
                objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();

                OpenConnection();

                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllDataByCountryID, @params);

                // Business unit, country and user together narrow the departments returned in the
                // ID and Name columns.
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        objNewDocumentDomainEntity.lstDepartment.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["ID"]), Value = Convert.ToString(reader["Name"]) });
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
        /// <summary>
        /// This is used to fetch All data by department id
        /// </summary>
        public NewDocumentDomainEntity GetAllDataByDepartmentID(NewDocumentDomainEntity objNewDocumentDomainEntity)
        {
            try
            {
                @params = new SqlParameter[4];

                @params[0] = new SqlParameter("@BusinessUnitID", objNewDocumentDomainEntity.BusinessUnitID);
                @params[1] = new SqlParameter("@CountryID", objNewDocumentDomainEntity.CountryID);
                @params[2] = new SqlParameter("@DepartmentID", objNewDocumentDomainEntity.DepartmentID);
                @params[3] = new SqlParameter("@UserID", objNewDocumentDomainEntity.UserID);

                // Reset before the query so that a department with no document types gives an
                // empty list rather than the previous department's types.
                objNewDocumentDomainEntity.lstDocumentType = new List<DictionaryEntry>();

                OpenConnection();
                reader = (SqlDataReader)ExecuteReader(SqlConstants.spGetAllDataByDepartmentID, @params);

                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        // Keys come from the ID column and names from the Name column, the same
                        // shape the other cascade methods use.
                        objNewDocumentDomainEntity.lstDocumentType.Add(new DictionaryEntry { Key = Convert.ToInt32(reader["ID"]), Value = Convert.ToString(reader["Name"]) });
                    }
                }
            }
            finally {

                if (reader != null)
                {
                    reader.Close();
                }

                CloseConnection();
            }

            return objNewDocumentDomainEntity;
        }

        #region Save Document

        public DocumentMetadataDomainEntity SaveDocumentInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity)
        {
            // Holds whatever ExecuteNonQuery returns, which is copied to the entity's output
            // field.
            int output = 0;            
            try
            {

                // A blank or whitespace FileDataID is replaced with a new GUID string, so the
                // procedure always receives one. The value is written to the entity, so the caller
                // sees the generated ID.
                if (string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileDataID))
                {
                    objDocInfoDomainEntity.FileDataID = System.Guid.NewGuid().ToString();
                }

                // A fresh GUID on every call is sent as @UniqueFlowID. It is not stored on the
                // entity, so the caller cannot read it back.
                Guid UniqueFlowID = Guid.NewGuid();


                // These DataTables are sent as structured (table-valued) parameters, which map
                // DataTable columns by position. Their column count and order must match the table
                // types the procedure declares.
                DataTable dtMetadata = new DataTable();
                dtMetadata.Columns.Add(new DataColumn("MetadataID"));
                dtMetadata.Columns.Add(new DataColumn("MetadataValues"));
                dtMetadata.Columns.Add(new DataColumn("MetadataValueID"));
                dtMetadata.Columns.Add(new DataColumn("MetadataSourceType"));
                dtMetadata.Columns.Add(new DataColumn("CatalogGroupID"));
                dtMetadata.Columns.Add(new DataColumn("AssetMetadataLabel"));

                DataTable dtUserMetadata = new DataTable();
                dtUserMetadata.Columns.Add(new DataColumn("MetadataID"));
                dtUserMetadata.Columns.Add(new DataColumn("MetadataValues"));
                dtUserMetadata.Columns.Add(new DataColumn("MetadataValueID"));
                dtUserMetadata.Columns.Add(new DataColumn("CatalogGroupID"));
                dtUserMetadata.Columns.Add(new DataColumn("AssetMetadataLabel"));

                DataTable dtFileMetadata = new DataTable();
                dtFileMetadata.Columns.Add(new DataColumn("MetadataID"));
                dtFileMetadata.Columns.Add(new DataColumn("FileName"));
                dtFileMetadata.Columns.Add(new DataColumn("FileID"));
                dtFileMetadata.Columns.Add(new DataColumn("FileExtension"));
                dtFileMetadata.Columns.Add(new DataColumn("FileSize"));

                // No rows are added to this table in this method, so @ImagesInAsset is always sent
                // empty.
                DataTable dtImgesInAsset = new DataTable();
                dtImgesInAsset.Columns.Add(new DataColumn("FileName"));
                dtImgesInAsset.Columns.Add(new DataColumn("FileSize"));
                dtImgesInAsset.Columns.Add(new DataColumn("FileExtension"));
                dtImgesInAsset.Columns.Add(new DataColumn("IsDefault"));
                dtImgesInAsset.Columns.Add(new DataColumn("Height"));
                dtImgesInAsset.Columns.Add(new DataColumn("Width"));
                dtImgesInAsset.Columns.Add(new DataColumn("FileCategory"));
                dtImgesInAsset.Columns.Add(new DataColumn("IsActive"));
                dtImgesInAsset.Columns.Add(new DataColumn("VersionNo"));

                string[] arrMetadataAndValue;

                // Each entry has the form
                // kind:MetadataID:value:valueID[:sourceType[:catalogGroupID[:label]]]. For
                // example, "text:12:Blue:40:2:5:Colour" gives MetadataID 12, value Blue, valueID
                // 40, source type 2, catalog group 5 and label Colour. A value must not contain a
                // colon, since every colon starts a new field.
                foreach (string MetadataValues in objDocInfoDomainEntity.MetadaInfoOnPagePost)
                {
                    arrMetadataAndValue = MetadataValues.Split(':');

                    // The kind is compared in lowercase, so "File" and "FILE" also route the entry
                    // to the file table.
                    if (arrMetadataAndValue[0].ToLower() != "file")
                    {
                        DataRow dr = dtMetadata.NewRow();
                        dr["MetadataID"] = arrMetadataAndValue[1];

                        // A value of "select" in any letter case is stored as an empty string.
                        if (arrMetadataAndValue[2].ToLower() == "select")
                        {
                            dr["MetadataValues"] = "";
                        }
                        else
                        {
                            dr["MetadataValues"] = arrMetadataAndValue[2];
                        }
                        dr["MetadataValueID"] = arrMetadataAndValue[3];

                        // The trailing fields are optional. When a piece is absent, its cell stays
                        // DBNull in the new row.
                        if (arrMetadataAndValue.Length > 4)
                        {
                            dr["MetadataSourceType"] = arrMetadataAndValue[4];
                        }
                        if (arrMetadataAndValue.Length > 5)
                        {
                            dr["CatalogGroupID"] = arrMetadataAndValue[5];
                        }
                        // A label is set only when its piece exists and is not empty, so a
                        // trailing empty label also leaves DBNull.
                        if (arrMetadataAndValue.Length > 6 && !string.IsNullOrEmpty(arrMetadataAndValue[6]))
                        {
                            dr["AssetMetadataLabel"] = arrMetadataAndValue[6];
                        }

                        dtMetadata.Rows.Add(dr);
                    }
                    else
                    {
                        // File entries need six pieces,
                        // file:MetadataID:FileName:FileID:Extension:Size. For example,
                        // "file:7:report.pdf:abc:pdf:1024" fills all five columns.
                        DataRow dr = dtFileMetadata.NewRow();
                        dr["MetadataID"] = arrMetadataAndValue[1];
                        dr["FileName"] = arrMetadataAndValue[2];
                        dr["FileID"] = arrMetadataAndValue[3];
                        dr["FileExtension"] = arrMetadataAndValue[4];
                        dr["FileSize"] = arrMetadataAndValue[5];
                        dtFileMetadata.Rows.Add(dr);
                    }
                }

                // User metadata has no source-type piece, so the catalog group is read from index
                // 4 and the label from index 5, one position earlier than in the loop above.
                foreach (string UserMetadataValues in objDocInfoDomainEntity.UserMetadataInfo)
                {
                    arrMetadataAndValue = UserMetadataValues.Split(':');

                    // Entries whose kind is "file" are skipped entirely here; no file table is
                    // filled from user metadata.
                    if (arrMetadataAndValue[0].ToLower() != "file")
                    {
                        DataRow dr = dtUserMetadata.NewRow();

                        // An entry with an empty value is dropped. Its row is created but never
                        // added, and its valueID piece is not read.
                        if (arrMetadataAndValue[2] != "")
                        {
                            dr["MetadataID"] = arrMetadataAndValue[1];

                            if (arrMetadataAndValue[2].ToLower() == "select")
                            {
                                dr["MetadataValues"] = "";
                            }
                            else
                            {
                                dr["MetadataValues"] = arrMetadataAndValue[2];
                            }
                            dr["MetadataValueID"] = arrMetadataAndValue[3];

                            if (arrMetadataAndValue.Length > 4)
                            {
                                dr["CatalogGroupID"] = arrMetadataAndValue[4];
                            }

                            if (arrMetadataAndValue.Length > 5)
                            {
                                dr["AssetMetadataLabel"] = arrMetadataAndValue[5];
                            }
                            dtUserMetadata.Rows.Add(dr);

                        }
                    }
                }

                // deleteImgIds is a comma list of id:flag pairs. For example, "10:0,11:1,12:0"
                // gives deleteAssetImgIds "10,12" and deleteRasterImgIds "11". Empty entries from
                // doubled commas are removed by RemoveEmptyEntries.
                string deleteAssetImgIds = "";
                string deleteRasterImgIds = "";
                if (!string.IsNullOrWhiteSpace(objDocInfoDomainEntity.deleteImgIds)) {
                    string[] deleteImgIds = objDocInfoDomainEntity.deleteImgIds.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string fileId in deleteImgIds) {
                        arrMetadataAndValue = fileId.Split(':');
                        // Only a flag of exactly "1" sends an ID to the raster list; any other
                        // flag goes to the asset list. An entry without a colon throws when index
                        // 1 is read.
                        if(arrMetadataAndValue[1].ToLower()!="1")
                        {
                            deleteAssetImgIds = deleteAssetImgIds + "," + arrMetadataAndValue[0];
                        }
                        else
                        {
                            deleteRasterImgIds = deleteRasterImgIds + "," + arrMetadataAndValue[0];
                        }
                        
                    }

                    if (!string.IsNullOrWhiteSpace(deleteAssetImgIds))
                    {
                        // Each ID was appended with a leading comma, so the first character is
                        // dropped to leave a plain comma-separated list.
                        deleteAssetImgIds = deleteAssetImgIds.Substring(1);
                    }

                    if (!string.IsNullOrWhiteSpace(deleteRasterImgIds))
                    {
                        deleteRasterImgIds = deleteRasterImgIds.Substring(1);
                    }
                }

                string images = "";
                string rasterimages = "";
                // PublicUrlImages uses the same value:flag pairs and the same split on "1". Only
                // the text before an entry's first colon is kept.
                if (!string.IsNullOrWhiteSpace(objDocInfoDomainEntity.PublicUrlImages))
                {

                    string[] urls = objDocInfoDomainEntity.PublicUrlImages.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string url in urls)
                    {
                        
                        arrMetadataAndValue = url.Split(':');
                        if (arrMetadataAndValue[1].ToLower() != "1")
                        {
                            images = images + "," + arrMetadataAndValue[0];
                        }
                        else
                        {
                            rasterimages = rasterimages + "," + arrMetadataAndValue[0];
                        }
                    }
                
                if (!string.IsNullOrWhiteSpace(images))
                {
                    // Drops the leading comma left by the append loop. When a list got no entries
                    // it stays an empty string and is sent that way.
                    images = images.Substring(1);
                }

                if (!string.IsNullOrWhiteSpace(rasterimages))
                {
                    rasterimages = rasterimages.Substring(1);
                }
                }

                // The access-rights table is built from the entity by GetAccessRightsTable and
                // sent as the @AccessRights structured parameter.
                DataTable dt = GetAccessRightsTable(objDocInfoDomainEntity);

                // Several text fields are changed from null to "" before sending, while others
                // such as FriendlyFileName, TaskDescription, SearchKeywords and the date and draft
                // fields pass through as they are. FileName fills both @FileName and
                // @PhysicalFileName. Parameter positions matter, because @IsAuthorise is read back
                // by index after execution.
                @params = new SqlParameter[] 
			    { 
                    new SqlParameter ("@ActionType", objDocInfoDomainEntity.ActionType),
                    new SqlParameter ("@BusinessUnitID", objDocInfoDomainEntity.BusinessUnitID),
				    new SqlParameter ("@CountryID", objDocInfoDomainEntity.CountryID ),
                    new SqlParameter ("@DepartmentID", objDocInfoDomainEntity.DepartmentID),
                    new SqlParameter ("@DocumentTypeID", objDocInfoDomainEntity.DocumentTypeID),
                    new SqlParameter("@FolderID", objDocInfoDomainEntity.FolderID),
                    new SqlParameter("@FileName", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileName)?"":objDocInfoDomainEntity.FileName),
                    new SqlParameter("@WorkFlowLevelID", objDocInfoDomainEntity.WorkFlowLabels),
                    new SqlParameter("@ArrpoversLevel1", objDocInfoDomainEntity.Label1Approvers==null?"":objDocInfoDomainEntity.Label1Approvers ),
                    new SqlParameter("@ArrpoversLevel2", objDocInfoDomainEntity.Label2Approvers==null?"":objDocInfoDomainEntity.Label2Approvers),
                    new SqlParameter ("@Metadata", dtMetadata)
                    {
                        SqlDbType = SqlDbType.Structured
                    },
                    new SqlParameter ("@UserID", objDocInfoDomainEntity.UserID),
                    new SqlParameter("@PhysicalFileName", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileName)?"":objDocInfoDomainEntity.FileName),  
                    new SqlParameter("@FriendlyFileName", objDocInfoDomainEntity.FriendlyFileName),
                    new SqlParameter("@FileExt", string.IsNullOrWhiteSpace(objDocInfoDomainEntity.FileExt)?"":objDocInfoDomainEntity.FileExt),
                    new SqlParameter("@FileDataID", objDocInfoDomainEntity.FileDataID),
                    new SqlParameter("@Comment", objDocInfoDomainEntity.Comment==null?"":objDocInfoDomainEntity.Comment),
				    new SqlParameter("@DocumentDescription",objDocInfoDomainEntity.DocumentDescription==null?"":objDocInfoDomainEntity.DocumentDescription),
                    new SqlParameter("@TaskName",objDocInfoDomainEntity.TaskName==null?"":objDocInfoDomainEntity.TaskName ),
    			    new SqlParameter("@TaskDueDate", objDocInfoDomainEntity.TaskDueDateDisplay),
                    new SqlParameter("@ID",objDocInfoDomainEntity.ID),
                    new SqlParameter("@UniqueFlowID", UniqueFlowID),
                    new SqlParameter("@FileSize",objDocInfoDomainEntity.FileSize),
                    new SqlParameter("@FileSizeInKB",objDocInfoDomainEntity.FileSizeInKB ),
                    new SqlParameter ("@FileMetadata", dtFileMetadata)
                    {
                        SqlDbType = SqlDbType.Structured
                    },
                    new SqlParameter("@AccessRights", dt) { SqlDbType = SqlDbType.Structured }, 
                    new SqlParameter("@ImagesInAsset", dtImgesInAsset) { SqlDbType = SqlDbType.Structured }, 
                    new SqlParameter("@ArrpoversLevel3", objDocInfoDomainEntity.Label3Approvers==null ?"":objDocInfoDomainEntity.Label3Approvers ),
                    new SqlParameter("@ArrpoversLevel4", objDocInfoDomainEntity.Label4Approvers==null?"":objDocInfoDomainEntity.Label4Approvers ),
                    new SqlParameter("@ArrpoversLevel5", objDocInfoDomainEntity.Label5Approvers==null? "":objDocInfoDomainEntity.Label5Approvers ),
                    new SqlParameter("@AssetImgIds", deleteAssetImgIds),
                    new SqlParameter("@RasterImgIds", deleteRasterImgIds),
                    new SqlParameter("@IsAuthorise", DbType.Int32) {Direction = ParameterDirection.Output },
                    new SqlParameter("@TaskDescription", objDocInfoDomainEntity.TaskDescription),
                    new SqlParameter("@AssetPublicUrl", images),
                    new SqlParameter("@RasterPublicUrl", rasterimages),
                    new SqlParameter("@SearchKeywords", objDocInfoDomainEntity.SearchKeywords),
                    new SqlParameter("@UserMetadata", dtUserMetadata)
                    {
                        SqlDbType = SqlDbType.Structured
                    },
                    new SqlParameter("@AutoPublishDate", objDocInfoDomainEntity.AutoPublishDate ),
                    new SqlParameter("@ExpiryDate", objDocInfoDomainEntity.ExpiryDate ),
                    new SqlParameter("@DraftUsers", objDocInfoDomainEntity.DraftUsers ),
                    new SqlParameter("@AssignedDraftUser", objDocInfoDomainEntity.AssingedDraftUser ),
                    new SqlParameter("@DraftUserComment", objDocInfoDomainEntity.DraftUserComment)
			}; 

                // The connection opens only after all parsing is done, so malformed input throws
                // without opening one.
                OpenConnection();

                // ExecuteNonQuery runs the save; the output parameter is populated once this
                // returns.
                output = ExecuteNonQuery(SqlConstants.spSaveDocumentInfo, @params);
                objDocInfoDomainEntity.output = output;
                // Index 32 is the @IsAuthorise output parameter, and a DBNull result becomes 0.
                // Adding or removing a parameter before it in the array shifts this index.
                objDocInfoDomainEntity.IsAuthorise = @params[32].Value == DBNull.Value ? 0 : Convert.ToInt32(@params[32].Value);

            }
            finally
            {
                // No reader is used in this method, so only the connection needs closing, even
                // when the call throws.
                CloseConnection();
            }

            // Returns the same entity with FileDataID, output and IsAuthorise set by this call.
            return objDocInfoDomainEntity;
        }

        #endregion
    }
}
