/*
 * Holds one country row with its name, description, int status, creation and update audit fields,
 * and an SRNo int whose value comes from whatever code fills the row.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.Country
{
    public class CountryVMEntity
    {
        public int CountryID { get; set; }
        public string CountryName { get; set; }
        public string CountryDescription { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
    }
}
