/*
 * Data holder for a country's id, name, description, status and audit fields, plus a nested
 * DepartmentDetails list that starts null.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class CountryDetails
    {
        public int CountryID { get; set; }
        public string CountryName { get; set; }
        public string CountryDescription { get; set; }
        public int CreatedBy { get; set; }
        public int Status { get; set; }
        public List<Entities.DomainEntities.DepartmentDetails> ListDetartments { get; set; }
        /// <summary>
        /// CreatedOn and UpdatedOn are non-nullable, so unset values read as DateTime.MinValue.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
    }
}
