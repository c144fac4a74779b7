/*
 * Data holder of an approver's int id, display name and int level.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class NewApproverDomainEntity
    {
        public int ApproverID { get; set; }
        public string Name { get; set; }
        public int LevelID { get; set; }
    }
}
