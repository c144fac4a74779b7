/*
 * Holds one department row with its name, description, status and audit fields. Besides SRNo it
 * carries its own TotalCount, so a count can travel on each row as well as on ListDepartmentItems.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Department
{
    public class DepartmentVMEntity
    {
        public int DepartmentID { get; set; }
        public string DepartmentName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
        public int TotalCount { get; set; }
    }
}
