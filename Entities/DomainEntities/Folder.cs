/*
 * Data holder of a folder's id and parent id in two forms, plain and Unique-prefixed, plus names
 * and audit user ids.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Folder
    {
        public int ParentFolderID { get; set; }
        public string FavFolderName { get; set; }
        public int CreatedBy { get; set; }
        public int FolderID { get; set; }
        public int UpdatedBy { get; set; }
        public string FolderName { get; set; }
        public int UniqueFolderID { get; set; }
        public int UniqueParentFolderID { get; set; }
    }
}
