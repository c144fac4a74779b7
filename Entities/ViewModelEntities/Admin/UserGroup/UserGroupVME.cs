/*
 * Holds one user group row: name, description, int status, creation and update audit fields, and
 * an SRNo whose value comes from the code that fills it.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.UserGroup
{
    public class UserGroupVME
    {
        public int UserGroupId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
    }
}
