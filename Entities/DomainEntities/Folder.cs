using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Folder
    {
        public int ParentFolderID { get; set; }
        public string FavFolderName { get; set; }
        public string CreatedBy { get; set; }
        public int FolderID { get; set; }
        public string UpdatedBy { get; set; }
        public string FolderName { get; set; }
        public int UniqueFolderID { get; set; }
        public int UniqueParentFolderID { get; set; }
    }
}
