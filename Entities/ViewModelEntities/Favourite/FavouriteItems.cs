/*
 * Wraps a list of clsFavourite entries; the list is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class FavouriteItems
    {
        public List<Entities.ViewModelEntities.Favourite.clsFavourite> lstFavouriteNode { get; set; }
    }
}
