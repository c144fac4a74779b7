/*
 * Reads business unit rows through stored procedures, maps each row into a BusinessUnitItem inside
 * an LstBusinessUnitItems wrapper, and writes edited unit details back. Every public method
 * follows the same order: build the @params array, call OpenConnection, run one procedure through
 * the inherited SqlHelper helpers, then call CloseConnection in a finally block. The connection
 * and transaction given to the constructor are kept on the base class for those helpers to use.
 * The three read methods differ only in the procedure they call, the parameter they pass and
 * whether the contact fields are mapped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DAL.Interfaces.BusinessUnit;
using Entities.DomainEntities;
using Entities.ViewModelEntities.BusinessUnit;
using FCL;

namespace DAL.SQL.BusinessUnit
{
    /// <summary>
    /// class defined from IBusinessUnitAccess containing the methods defined in it's interface
    /// </summary>
    public class BusinessUnitAccess : SqlHelper, IBusinessUnitAccess
    {
        #region Variables

        /// <summary>
        /// holds the sqlparameter structure from the .NET framework
        /// </summary>
        private SqlParameter[] @params;

        /// <summary>
        /// object of sqldatareader class from .NET framework
        /// </summary>
        private SqlDataReader reader;

        /// <summary>
        /// object of the dataSet class from .NET framework
        /// </summary>
        private DataSet dataSet;

        /// <summary>
        /// object of the dataTable class from .NET framework
        /// </summary>
        private DataTable datatable;

        #endregion

        /// <summary>
        /// Constructor of the BusinessUnitAccess Class 
        /// </summary>
        public BusinessUnitAccess(IDbConnection connection, IDbTransaction transaction)
        {
            // Stores the caller's connection and transaction on the inherited properties; this
            // class does not create them, so the caller decides how long they live.
            Connection = connection;
            Transaction = transaction;
        }

        #region IBusinessUnitAccess Members

        public LstBusinessUnitItems GetBusinessUnitList()
        {
            DataTable dt = new DataTable();
            // The list is created before the query runs, so a result with zero rows gives back an
            // empty list, never a null one.
            LstBusinessUnitItems lstBUItem = new LstBusinessUnitItems() { LstBusinessUnitItem = new List<BusinessUnitItem>() };
            try
            {
                // The procedure takes no arguments, so an empty parameter array is passed.
                @params = new SqlParameter[] {};
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spGetBusinessUnitDetails, @params);
                // Rows are mapped in the order the procedure returns them. Convert.ToInt32 throws
                // InvalidCastException on a DBNull BusinessUnitID or Status, while ToString on a
                // DBNull text column does not throw.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    lstBUItem.LstBusinessUnitItem.Add(new BusinessUnitItem
                                                          {
                                                              BusinessUnitID = Convert.ToInt32(dt.Rows[i]["BusinessUnitID"]),
                                                              BusinessDescription = dt.Rows[i]["Description"].ToString(),
                                                              Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                                                              BUHeadName = dt.Rows[i]["BUHeadName"].ToString(),
                                                              BUName = dt.Rows[i]["BUName"].ToString()
                                                          });
              }
                // The return value is fixed here, before the finally block closes the connection.
                return lstBUItem;
            }
            finally
            {
                CloseConnection();
            }
        }

        public LstBusinessUnitItems SearchBusinessUnit(string strSearch)
        {
            DataTable dt = new DataTable();
            LstBusinessUnitItems lstBUItem = new LstBusinessUnitItems()
                                                 {
                                                     LstBusinessUnitItem = new List<BusinessUnitItem>()
                                                 };
            try
            {
                // The search text is sent as a parameter value rather than joined into the command
                // text.
                @params = new SqlParameter[]
                              {
                                  new SqlParameter("@Search", strSearch),
                              };
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spSearchBusinessUnits, @params);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Maps the same five columns as GetBusinessUnitList and leaves ContactNo and
                    // EmailID unset.
                    lstBUItem.LstBusinessUnitItem.Add(new BusinessUnitItem
                                                          {
                                                              BusinessUnitID = Convert.ToInt32(dt.Rows[i]["BusinessUnitID"]),
                                                              BusinessDescription = dt.Rows[i]["Description"].ToString(),
                                                              Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                                                              BUHeadName = dt.Rows[i]["BUHeadName"].ToString(),
                                                              BUName = dt.Rows[i]["BUName"].ToString(),
                                                          });
                }
                return lstBUItem;
            }
            finally
            {
                CloseConnection();
            }
        }

        public LstBusinessUnitItems EditBusinessUnitList(int intBusinessID)
        {
            DataTable dt = new DataTable();
            LstBusinessUnitItems lstBUItem = new LstBusinessUnitItems()
                                                 {
                                                     LstBusinessUnitItem = new List<BusinessUnitItem>()
                                                 };
            try
            {
                @params = new SqlParameter[]
                              {
                                  new SqlParameter("@intSearch", intBusinessID),
                              };
                OpenConnection();
                dt = ExecuteDataTable(SqlConstants.spEditBusinessUnit, @params);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Unlike the list and search mappings, this one also fills ContactNo and
                    // EmailID, so an item read here carries every field that UpdateBusinessUnit
                    // sends back.
                    lstBUItem.LstBusinessUnitItem.Add(new BusinessUnitItem
                                                          {
                                                              BusinessUnitID = Convert.ToInt32(dt.Rows[i]["BusinessUnitID"]),
                                                              BusinessDescription = dt.Rows[i]["Description"].ToString(),
                                                              Status = Convert.ToInt32(dt.Rows[i]["Status"]),
                                                              BUHeadName = dt.Rows[i]["BUHeadName"].ToString(),
                                                              BUName = dt.Rows[i]["BUName"].ToString(),
                                                              ContactNo = dt.Rows[i]["ContactNo"].ToString(),
                                                              EmailID = dt.Rows[i]["EmailID"].ToString()
                                                          });
                }
                return lstBUItem;
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// method for updating a BusinessUnit
        /// </summary>
        /// <param name="BusinessUnitItem"> contains the details of the business unit to be updated</param>
        /// <returns>number of rows affected</returns>
        public int UpdateBusinessUnit(BusinessUnitItem BusinessUnitItem)
        {
            int result = 0;
            try
            {
                // Stored procedure parameters are bound by name, so each name here must match the
                // procedure's declared parameter exactly as spelled. The order of the array does
                // not matter.
                @params = new SqlParameter[] {
		            new SqlParameter("@Decsription", BusinessUnitItem.BusinessDescription),
		            new SqlParameter("@BUName", BusinessUnitItem.BUName),
		            new SqlParameter("@BUHeadname", BusinessUnitItem.BUHeadName),
		            new SqlParameter("@BUContacytNo", BusinessUnitItem.ContactNo),
		            new SqlParameter("@BUEmailID", BusinessUnitItem.EmailID),
		            new SqlParameter("@BusinessUnitID",	BusinessUnitItem.BusinessUnitID)
	            };
                OpenConnection();
               
                // The value ExecuteNonQuery returns is passed straight to the caller; unlike the
                // write methods that use an @OutResult parameter, no output parameter is read
                // here.
                result = ExecuteNonQuery(SqlConstants.spUpdateBusinessUnit, @params);
                return result;
            }
            finally
            {
                // Runs after the return value has been computed, and also when building the
                // parameters or executing the procedure throws, so the connection is closed on
                // both paths.
                CloseConnection();
            }
        }

        #endregion
    }
}
