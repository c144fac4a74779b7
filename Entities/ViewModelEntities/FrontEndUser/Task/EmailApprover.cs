/*
 * Carries a task bucket id and a task id with the assignee, approver email and assigner;
 * AssignedOn is held as a string, not a DateTime.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Task
{
    public class EmailApprover
    {
        public int TaskBucketID { get; set; }
        public int TaskID { get; set; }
        public string AssignedTo { get; set; }
        public string ApproverEmail { get; set; }
        public string AssignedBy { get; set; }
        public string AssignedOn { get; set; }
    }
}
