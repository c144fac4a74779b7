/*
 * Data holder linking an int draft id with an assignee string, an assigner int id and a comment.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class AssignedDraftUserDomainEntity
    {
        public int AssignedDraftUserID { get; set; }
        public int DraftID { get; set; }
        public string AssignedTo { get; set; }
        public int AssingedBy { get; set; }
        public string Comment { get; set; }
    }
}
