/*
 * Data holder of two int ids and two lists, one of its own type, so one instance can carry rows;
 * both lists start null.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class ApplicationUserGroup
    {
        public List<Entities.DomainEntities.ApplicationUserGroup> lstApprightsUserGroup { get; set; }
        public int UserGroupId { get; set; }
        public int ApprightId { get; set; }
        public List<Entities.DomainEntities.ApplicationRight> lstApplicationRight { get; set; }
    }
}
