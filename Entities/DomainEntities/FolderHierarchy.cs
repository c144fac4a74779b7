/*
 * Data holder linking a document type's id and name to one folder's id, name and parent folder id.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class FolderHierarchy
    {
        public int DocumentTypeID { get; set; }
        public string DocumentTypeName { get; set; }
        public int FolderID { get; set; }
        public string FolderName { get; set; }
        public int ParentFolderID { get; set; }
    }
}
