/*
 * Data holder of one folder row: its id, name, parent id and parent name, and a department id.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class FolderStructure
    {
        public int FolderID { get; set; }
        public int ParentFolderID { get; set; }
        public string FolderName { get; set; }
        public string ParentFolderName { get; set; }
        public int DepartmentID { get; set; }
    }
}
