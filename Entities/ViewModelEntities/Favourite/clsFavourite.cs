/*
 * One favourite entry: a node string, a creation date, an extension held as a KeyValueDetail (null
 * until set), a string DocumentID and a TotalRecords count carried on each entry.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class clsFavourite
    {
        public string FavouriteNode { get; set; }
        public DateTime CreationDate { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValueDetail ExtensionType { get; set; }
        public string DocumentID { get; set; }
        public int TotalRecords { get; set; }
    }
}
