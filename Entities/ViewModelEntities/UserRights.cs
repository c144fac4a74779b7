/*
 * One rights record for a user: business unit, country, department and document type ids and a
 * folder id, read and write flags as bools, a status, and separate RightUserId, RightTemplateId
 * and creator ids.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities
{
    public class UserRights
    {
        public int UserId { get; set; }
        public int BusinessUnitID { get; set; }
        public int CountryID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public int FolderID { get; set; }
        public bool IsRead { get; set; }
        public bool IsWrite { get; set; }
        public int Status { get; set; }
        public int RightUserId { get; set; }
        public int RightTemplateId { get; set; }
        public int CreatedBy { get; set; }
    }
}
