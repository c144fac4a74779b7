/*
 * Declares queries that return raw DataTables: one document's search data, all document IDs,
 * distinct metadata, a user's business units, and documents filtered by named hierarchy levels,
 * plus a bool-returning index delete.
 */
using System.Data.SqlClient;

using System.Data;

namespace DAL.Interfaces.Test_Search
{
    public interface ITest_Search
    {
        DataTable GETSEARCHDATA(int intDocumentID);
        DataTable GetAllDocIDs();
        bool DELETEDOCUMENTINDEX(int intDocumentID);
        DataTable GetDistinctMetaData();
        DataTable GetBusinessUnitsList(int intUserID);
        DataTable GETDOCUMENTONRIGHTS(int intUserID, string strBUName, string strCountryName, string strDepartmentName, string strDocumentTypeName);
    }
}
