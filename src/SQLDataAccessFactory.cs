using System;
#region Directives
using System.Data.SqlClient;
using DAL.Interfaces;
using DAL.SQL;
using DAL.Interfaces.FrontEndUser.MyProfile;
using DAL.Interfaces.FrontEndUser.Alert;
using DAL.Interfaces.FrontEndUser;
#endregion

namespace DAL
{
    /// <summary>
    /// Represents the SQLDataAccessFactory class
    /// </summary>
    /// <remarks>
    ///This is a concrete implementation class for DataAccess Layer     
    /// </remarks>
    public class SQLDataAccessFactory : AbstractDataAccessFactory
    {
        #region Constructor


        /// <summary>
        /// Initializes a new instance of the <see cref="SQLDataAccessFactory"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public SQLDataAccessFactory(string connectionString)
        {
            // The connection is created here but not opened. It is opened on demand by
            // OpenConnection or BeginTransaction.
            Connection = new SqlConnection(connectionString);
        }
        #endregion Constructor
        /// <summary>
        /// Implements the Pattern for Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Adds nothing of its own; the base class releases the shared connection and
            // transaction.
            base.Dispose(disposing); 
        }


        /// <summary>
        /// Gets the Alert access interface.
        /// </summary>
        /// <returns>Interface Object</returns>
        public override IAlertAccess GetAlertInterface()
        {
            // Every getter creates a new access object that shares this factory's single
            // connection and the transaction current at call time. Get the interface after
            // BeginTransaction if its work should be transactional.
            return new SQL.FrontEndUser.Alert.AlertAccess(Connection, Transaction);
        }

        /// <summary>
        /// Gets the MyProfile access interface.
        /// </summary>
        /// <returns>Interface Object</returns>
        public override IMyProfileAccess GetMyProfileInterface()
        {
            return new SQL.FrontEndUser.MyProfile.MyProfileAccess(Connection, Transaction);
        }

        #region Gets Interface
        /// <summary>
        /// Document-type administration shares the same connection and transaction as the other
        /// access objects.
        /// </summary>
        public override IAdminAccess GetAdminInterface()
        {
            return new AdminAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Admin-->Business Unit 
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.BusinessUnit.IBusinessUnitAccess GetBusinessUnitInterface()
        {
            return new SQL.BusinessUnit.BusinessUnitAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Admin-->User
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.UserManagement.IUserManagementAccess GetUserManagementInterface()
        {
            return new SQL.Admin.Users.UserManagementAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Admin-->Region
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.Region.IRegionAccess GetRegionInterface()
        {
            return new SQL.Region.RegionAccess(Connection, Transaction);
        }
        /// <summary>
        /// Get interface for Admin-->Department
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.Department.IDepartmentAccess GetDeparmentInterface()
        {
            return new SQL.Department.DepartmentAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Admin-->Master
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.Admin.Masters.IMasterAccess GetMasterInterface()
        {
            return new SQL.Admin.Masters.MasterAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Admin-->Templates
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.Admin.Templates.ITemplateAccess GetTemplateInterface()
        {
            return new SQL.Admin.Templates.TemplateAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Admin-->Support
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.Support.ISupport GetSupportInterface()
        {
            return new SQL.Support.SupportAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for FrontEndUser-->Notification
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.FrontEndUser.Notification.INotificationAccess GetNotificationInterface()
        {
            return new SQL.FrontEndUser.Notification.NotificationAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for FrontEndUser-->Dashboard
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.FrontEndUser.Dashboard.IDashboardAccess GetDashboardInterface()
        {
            return new SQL.FrontEndUser.Dashboard.DashboardAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for FrontEndUser-->Task
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.FrontEndUser.Task.ITaskAccess GetTaskInterface()
        {
            return new SQL.FrontEndUser.Task.TaskAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for FrontEndUser-->Document
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.FrontEndUser.Document.IDocumentAccess GetDocumentInterface()
        {
            return new SQL.FrontEndUser.Document.DocumentAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for FrontEndUser-->Favourite
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.FrontEndUser.Favourites.IFavouritesAccess GetFavouritesInterface()
        {
            // The implementation lives in the SQL.Favourite namespace, not under FrontEndUser like
            // the interface.
            return new SQL.Favourite.FavouriteAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for FrontEndUser-->Search
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.FrontEndUser.Search.ISearchAccess GetSearchInterface()
        {
            return new SQL.FrontEndUser.Search.SearchAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for FrontEndUser-->Workflow
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.FrontEndUser.Workflow.IWorkflowAccess GetWorkflowInterface()
        {
            return new SQL.FrontEndUser.Workflow.WorkflowAccess(Connection, Transaction);
        }


        /// <summary>
        /// Get interface for FrontEndUser
        /// </summary>
        /// <returns>Interface Object</returns>
        public override IFrontEndUserAccess GetFrontEndUserInterface()
        {
            // Returns a new FrontEndUserAccess on each call. No instance is cached, so state held
            // in its fields is not shared between calls.
            return new SQL.FrontEndUser.FrontEndUserAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Exchange
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.Exchange.IExchange GetExchangeInterface()
        {
            // The exchange implementation lives in the SQL.Support namespace.
            return new SQL.Support.ExchangeAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for Campaign
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.Campaign.ICampaign GetCampaignInterface()
        {
            return new SQL.Campaign.CampaignAccess(Connection, Transaction);
        }

        /// <summary>
        /// Get interface for LogIn
        /// </summary>
        /// <returns>Interface Object</returns>
        public override Interfaces.LogIn.ILogInAccess GetLogInInterface()
        {
            return new SQL.LogIn.LogInAccess(Connection, Transaction);
        }

        /// <summary>
        /// Getting the Test_Search access
        /// </summary>
        /// <returns></returns>
        public override Interfaces.Test_Search.ITest_Search GetTest_SearchInterface()
        {
            // Fully qualified because the class name matches its namespace name.
            return new DAL.SQL.Test_Search.Test_Search(Connection, Transaction);
        }

        public override Interfaces.UserManagement.IUser GetUserInterface()
        {
            // Same sharing rule as the other getters: the current connection and transaction are
            // passed at construction.
            return new SQL.Admin.Users.UserAccess(Connection, Transaction);
        }

        #endregion Gets Interface
    }
}
