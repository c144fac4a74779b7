#region Directives
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using FCL;
using DAL.Interfaces;
using DAL.SQL;
using DAL.Interfaces.FrontEndUser.MyProfile;
using DAL.Interfaces.FrontEndUser.Alert;
using DAL.Interfaces.FrontEndUser;
#endregion

namespace DAL
{
    /// <summary>
    /// Represents the Abstract class for DataAccess Layer
    /// </summary>
    /// <remarks>
    /// Dispose Method of the class is defined according to Microsoft specification
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx"/>
    /// </remarks>
    public abstract class AbstractDataAccessFactory : IDisposable
    {
        /// <summary>
        /// Owned by the factory. Every access object gets these same references when it is created.
        /// </summary>
        private IDbTransaction mTransaction;
        private IDbConnection mConnection;
        /// <summary>
        /// Set only by BeginTransaction and cleared by Commit or Rollback. It stays false if the
        /// provider rejects transactions.
        /// </summary>
        private bool mIsTransactionStarted = false;

        public abstract IAdminAccess GetAdminInterface();
        public abstract IAlertAccess GetAlertInterface();
        public abstract IMyProfileAccess GetMyProfileInterface();
        public abstract IFrontEndUserAccess GetFrontEndUserInterface();
        public abstract Interfaces.FrontEndUser.Notification.INotificationAccess GetNotificationInterface();
        public abstract Interfaces.BusinessUnit.IBusinessUnitAccess GetBusinessUnitInterface();
        public abstract Interfaces.UserManagement.IUserManagementAccess GetUserManagementInterface();
        public abstract Interfaces.Region.IRegionAccess GetRegionInterface();
        public abstract Interfaces.Department.IDepartmentAccess GetDeparmentInterface();
        public abstract Interfaces.Admin.Masters.IMasterAccess GetMasterInterface();
        public abstract Interfaces.Admin.Templates.ITemplateAccess GetTemplateInterface();
        public abstract Interfaces.Test_Search.ITest_Search GetTest_SearchInterface();
        public abstract Interfaces.FrontEndUser.Dashboard.IDashboardAccess GetDashboardInterface();
        public abstract Interfaces.FrontEndUser.Task.ITaskAccess GetTaskInterface();
        public abstract Interfaces.FrontEndUser.Document.IDocumentAccess GetDocumentInterface();
        public abstract Interfaces.FrontEndUser.Favourites.IFavouritesAccess GetFavouritesInterface();
        public abstract Interfaces.FrontEndUser.Search.ISearchAccess GetSearchInterface();
        public abstract Interfaces.FrontEndUser.Workflow.IWorkflowAccess GetWorkflowInterface();
        public abstract Interfaces.LogIn.ILogInAccess GetLogInInterface();
        public abstract Interfaces.Support.ISupport GetSupportInterface();
        public abstract Interfaces.Exchange.IExchange GetExchangeInterface();
        public abstract Interfaces.Campaign.ICampaign GetCampaignInterface();

        /// <summary>
        /// Gets User interface from concrete implementation class
        /// </summary>
        /// <returns></returns>
        public abstract Interfaces.UserManagement.IUser GetUserInterface();               

        /// <summary>
        /// Gets or sets a value indicating whether DAL layer is working within a transaction.
        /// </summary>
        /// <value>
        /// <c>true</c> if DAL layer is working within a transaction; otherwise, <c>false</c>.
        /// </value>
        public bool IsTransactionStarted
        {
            get { return mIsTransactionStarted; }
            set { mIsTransactionStarted = value; }
        }

        /// <summary>
        /// Protected Transaction Variable
        /// </summary>
        protected IDbTransaction Transaction
        {
            get { return mTransaction; }
            set { mTransaction = value; }
        }
        /// <summary>
        /// Protected Connection Variable
        /// </summary>
        protected IDbConnection Connection
        {
            get { return mConnection; }
            set { mConnection = value; }
        }

        /// <summary>
        /// Reuseable function to open the active Connection.
        /// This method checks for already opened Connection and Opens only if connection is not opened.
        /// </summary>
        protected void OpenConnection()
        {
            try
            {
                // A null connection is silently ignored. Opening a connection that is already open
                // would throw, so the state is checked first.
                if (mConnection != null)
                {
                    if (mConnection.State != ConnectionState.Open)
                    {
                        mConnection.Open();
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Reuseable function to close the active Connection.
        /// This method checks for opened Connection checks for any initited Transaction and Closes only if connection is opened and there is no active transaction.
        /// </summary>
        protected void CloseConnection()
        {
            try
            {
                if (mConnection != null)
                {
                    if (mConnection.State == ConnectionState.Open)
                    {
                        // While a transaction is active the connection stays open, because closing
                        // it would end the transaction. CommitTransaction and RollbackTransaction
                        // clear mTransaction first for this reason.
                        if (mTransaction == null)
                        {
                            mConnection.Close();
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }

        /// <summary>
        /// Reuseable function to terminate the active Connection.
        /// This method checks for opened Connection checks for any initited transaction and Terminates the Connection.This method in generally called in the catch block of every method
        /// </summary>
        protected void TerminateConnection()
        {
            try
            {
                if (mConnection != null)
                {
                    if (mConnection.State == ConnectionState.Open)
                    {
                        // The rollback must happen before Close, while the connection is still
                        // open; the ended transaction is then cleared, as in RollbackTransaction.
                        if (mTransaction != null)
                        {
                            mTransaction.Rollback();
                            mTransaction = null;
                            mIsTransactionStarted = false;
                        }
                        mConnection.Close();
                    }
                }
            }
            catch (Exception exp)
            {
                throw exp;
            }
        }


        /// <summary>
        /// Creates and Initiates the transaction.
        /// </summary>
        public void BeginTransaction()
        {
            // The connection must be open before BeginTransaction can be called on it.
            OpenConnection();
            try
            {
                // Access objects copy Transaction in their constructors, so BeginTransaction must
                // be called before getting an interface that should take part in the transaction.
                // Objects created earlier keep a null transaction.
                mTransaction = mConnection.BeginTransaction();
                mIsTransactionStarted = true;
            }
            catch (NotSupportedException)
            {
            }
        }

        /// <summary>
        /// Commits the Tranasaction.
        /// Checks for currently active transaction, closes the connection and sets a Transaction started flag to false.
        /// </summary>
        public void CommitTransaction()
        {
            try
            {
                if (mTransaction != null)
                {
                    mTransaction.Commit();
                    // Cleared before CloseConnection, which skips closing while mTransaction is
                    // non-null. Without this step the connection would stay open after the commit.
                    mTransaction = null;
                    mIsTransactionStarted = false;
                    CloseConnection();
                }
                else
                {
                    // This exception is not a NotSupportedException, so it reaches the caller.
                    // Committing twice therefore throws on the second call.
                    throw new Exception("Transaction to commit does not exist.");
                }
            }
            catch (NotSupportedException)
            {
            }
        }

        /// <summary>
        /// Rollback the transaction.
        /// Checks for currently active transaction, rollbacks the transaction and sets a Transaction started flag to false.
        /// </summary>
        public void RollbackTransaction()
        {
            try
            {
                if (mTransaction != null)
                {
                    mTransaction.Rollback();
                    // Cleared before CloseConnection for the same reason as in CommitTransaction.
                    mTransaction = null;
                    mIsTransactionStarted = false;
                    CloseConnection();
                }
                else
                {
                    throw new Exception("Transaction to Rollback does not exist.");
                }
            }
            catch (NotSupportedException)
            {
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Implements the Pattern for Dispose
        /// <seealso cref="http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx"/>
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless. Managed objects are released only
            // when disposing is true, that is, from Dispose() rather than from a finalizer.
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (mTransaction != null)
                    {
                        // The transaction is disposed before its connection.
                        mTransaction.Dispose();
                    }
                    mConnection.Dispose();
                }
            }
            this.disposedValue = true;
        }
        #region " IDisposable Support "
        // Do not change or add Overridable to these methods.
        // Put cleanup code in Dispose(ByVal disposing As Boolean) above.

        /// <summary>
        /// The bool to determine is dispose is already called for that particular object
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Dispose the resources of the current object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Everything is already released, so finalization is not needed.
            GC.SuppressFinalize(this);
        }

        #endregion

        #endregion

    }
}
