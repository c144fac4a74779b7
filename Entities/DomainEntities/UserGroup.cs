/*
 * Describes a user group with its type, description, status and creator, and carries the group's
 * rights as a list of RightsInUserGroup that is null until set.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class UserGroup
    {
        public int UserGroupId { get; set; }
        public string Name { get; set; }
        public int UserGroupType { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int CreatedBy { get; set; }
        public List<Entities.DomainEntities.RightsInUserGroup> UserGroupRights { get; set; }
    }
}
