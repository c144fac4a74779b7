/*
 * Workflow data access on the shared SQL helper: it keeps the caller's connection and transaction
 * and offers one test method.
 */
using System.Data;
using System.Data.SqlClient;
using FCL;


namespace DAL.SQL.FrontEndUser.Workflow
{
    class WorkflowAccess : SqlHelper, DAL.Interfaces.FrontEndUser.Workflow.IWorkflowAccess
    {
        #region Private Members

        private SqlParameter[] @params;
        SqlDataReader reader;
        DataSet dataSet;
        DataTable datatable;


        #endregion
        #region Constructors and Destructors

        public WorkflowAccess(IDbConnection connection, IDbTransaction transaction)
        {
            Connection = connection;
            Transaction = transaction;
        }
        #endregion

        /// <summary>
        /// Returns the constant 1 and issues no database command.
        /// </summary>
        public int test()
        {
            return 1;
        }
    }
}
