/*
 * Groups a page of FavDocument and FavoFolder lists with a Pagger and a breadcrumb string. Pagger
 * starts as a new instance, so it is not null unless reassigned, while both lists stay null until
 * set.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class FavouriteDocuments
    {
        public Entities.ViewModelEntities.Favourite.Pagger Pagger { get; set; } = new Entities.ViewModelEntities.Favourite.Pagger();
        public string BreadCrumbString { get; set; }
        public List<Entities.ViewModelEntities.Favourite.FavDocument> FavDocumentList { get; set; }
        public List<Entities.ViewModelEntities.Favourite.FavoFolder> FavFolderList { get; set; }
    }
}
