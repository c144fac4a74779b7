/*
 * Holds a maximum and a current approval id, a task status id, an approver string and comments; it
 * computes nothing from them.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Task
{
    public class TaskInformationByLevel
    {
        public int MaxApprovalId { get; set; }
        public int TaskStatusID { get; set; }
        public int CurrentApprovelId { get; set; }
        public string ApprovedBy { get; set; }
        public string Comments { get; set; }
    }
}
