/*
 * Ties a task, user, document and draft to a list of access-right names; AccessRights stays null
 * until it is assigned.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class TaskAccessRight
    {
        public int TaskId { get; set; }
        public int UserID { get; set; }
        public int DocumentID { get; set; }
        public List<string> AccessRights { get; set; }
        public int DraftID { get; set; }
    }
}
