/*
 * Data holder of a position as five int ids, a creator id, a list of Hierarchy rows and a list of
 * selected int ids; both lists start null until set.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Approver
    {
        public int BusinessUnitID { get; set; }
        public int CountryID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public int FolderID { get; set; }
        public int CreatedBy { get; set; }
        public List<Entities.DomainEntities.Hierarchy> Hierarchies { get; set; }
        public List<int> selectedApprovers { get; set; }
    }
}
