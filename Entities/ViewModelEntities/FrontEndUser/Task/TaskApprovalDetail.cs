/*
 * Holds a level name and a task status as strings, plus the level's integer id.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Task
{
    public class TaskApprovalDetail
    {
        public string ApprovalLevel { get; set; }
        public string TaskStatus { get; set; }
        public int ApprovalLevelID { get; set; }
    }
}
