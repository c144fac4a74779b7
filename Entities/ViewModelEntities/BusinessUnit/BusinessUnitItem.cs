/*
 * Holds one business unit row: unit name and description, head name, contact number and email,
 * status, audit fields, SRNo, and a per-row TotalCount like DepartmentVMEntity's. The two DateTime
 * fields default to DateTime.MinValue when a row leaves them unset.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.BusinessUnit
{
    public class BusinessUnitItem
    {
        public int BusinessUnitID { get; set; }
        public string BusinessDescription { get; set; }
        public int Status { get; set; }
        public string BUHeadName { get; set; }
        public string BUName { get; set; }
        public string ContactNo { get; set; }
        public string EmailID { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
        public int TotalCount { get; set; }
    }
}
