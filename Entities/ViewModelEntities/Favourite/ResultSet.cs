/*
 * Pairs an integer Id with a Message string, both settable.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class ResultSet
    {
        public int Id { get; set; }
        public string Message { get; set; }
    }
}
