/*
 * Holds two Exchange lists, assets to the user and from the user, together with a Pagger; both
 * lists are null until they are set.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Exchange
{
    public class ExchangeViewModelEntity
    {
        public List<Entities.ViewModelEntities.Exchange.Exchange> AssetListToUser { get; set; }
        public Entities.ViewModelEntities.Favourite.Pagger Pagger { get; set; }
        public List<Entities.ViewModelEntities.Exchange.Exchange> AssetListFromUser { get; set; }
    }
}
