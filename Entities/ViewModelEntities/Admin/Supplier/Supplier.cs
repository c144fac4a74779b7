/*
 * Holds a supplier's editable data, namely name, description, address, email, creator and status,
 * without the audit dates that SupplierVMEntity carries.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Supplier
{
    public class Supplier
    {
        public int SupplierID { get; set; }
        public string SupplierName { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string EmailID { get; set; }
        public int CreatedBy { get; set; }
        public int Status { get; set; }
    }
}
