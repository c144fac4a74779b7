/*
 * Event data with DateTime start and end plus a separate string start that is not kept in step
 * with startDate.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class CalendarEvents
    {
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public int id { get; set; }
        public string title { get; set; }
        public string start { get; set; }
    }
}
