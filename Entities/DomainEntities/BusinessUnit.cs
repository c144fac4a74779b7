/*
 * Data holder for a business unit's id, name, status, description and creator, plus an int array
 * of selected countries that starts null.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class BusinessUnit
    {
        public int BusinessUnitID { get; set; }
        public string BUName { get; set; }
        public int Status { get; set; }
        public string Description { get; set; }
        public int CreatedBy { get; set; }
        public int[] SelectedCountries { get; set; }
    }
}
