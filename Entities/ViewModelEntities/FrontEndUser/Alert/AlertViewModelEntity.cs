/*
 * Groups two nested classes under an outer class that declares no members of its own, so both are
 * reached as AlertViewModelEntity.AlertItems and AlertViewModelEntity.clsAlert.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Alert
{
    public class AlertViewModelEntity
    {

        /// <summary>
        /// lstAlertNode is null until assigned, and the user, paging, interval and total fields
        /// default to 0.
        /// </summary>
        public class AlertItems
        {
            public List<Entities.ViewModelEntities.FrontEndUser.Alert.AlertViewModelEntity.clsAlert> lstAlertNode { get; set; }
            public int UserID { get; set; }
            public int CurrentPageIndex { get; set; }
            public int PageSize { get; set; }
            public int dayInterval { get; set; }
            public int TotalRecords { get; set; }
        }

        /// <summary>
        /// clsAlert inherits from Entities.EntitiesBase and so also carries what that base
        /// declares; TaskCount, PageCount and TotalAlert sit on each alert, and IsAlert and
        /// Selected are ints, not bools.
        /// </summary>
        public class clsAlert : Entities.EntitiesBase
        {
            public string TaskName { get; set; }
            public DateTime DueDate { get; set; }
            public string Description { get; set; }
            public int TaskID { get; set; }
            public int TaskCount { get; set; }
            public int PageCount { get; set; }
            public int TotalAlert { get; set; }
            public int IsAlert { get; set; }
            public string EmailID { get; set; }
            public int UserID { get; set; }
            public string UserName { get; set; }
            public int Selected { get; set; }
        }
    }
}
