/*
 * Holds an int PageSize and a DateTime CreatedOn, which default to 0 and DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace Entities
{
    public class EntitiesBase
    {
        public int PageSize { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
