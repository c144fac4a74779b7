/*
 * Records one workflow event on a task. Date is a nullable DateTime, so an event can exist without
 * any date.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class WorkFlowHistory
    {
        public int TaskId { get; set; }
        public string UniqueFlowid { get; set; }
        public string EventType { get; set; }
        public string UserName { get; set; }
        public DateTime? Date { get; set; }
        public string Description { get; set; }
        public string Comments { get; set; }
    }
}
