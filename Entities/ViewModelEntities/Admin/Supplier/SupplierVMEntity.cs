/*
 * Holds one supplier row with name, description and int status, who created and updated it and
 * when, and an SRNo value supplied by the filling code.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Supplier
{
    public class SupplierVMEntity
    {
        public int SupplierID { get; set; }
        public string SupplierName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int SRNo { get; set; }
    }
}
