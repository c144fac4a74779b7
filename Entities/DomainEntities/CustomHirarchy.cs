/*
 * Flat data holder pairing each of four levels, business unit, country, department and document
 * type, with its int id and string name.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class CustomHirarchy
    {
        public int BusinessUnitID { get; set; }
        public string BUName { get; set; }
        public int CountryID { get; set; }
        public string CountryName { get; set; }
        public int DepartmentID { get; set; }
        public string DepartmentName { get; set; }
        public int DocumentTypeID { get; set; }
        public string DocumentTypeName { get; set; }
    }
}
