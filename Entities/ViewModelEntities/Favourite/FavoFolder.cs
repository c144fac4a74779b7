/*
 * Plain data holder for a folder's id, name and parent folder id; ids left unset stay 0.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class FavoFolder
    {
        public int FavFolderID { get; set; }
        public string FavFolderName { get; set; }
        public int ParentFavFolderID { get; set; }
    }
}
