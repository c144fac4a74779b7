/*
 * Holds a business unit id and a country id as ints.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class InputParam
    {
        public int BUID { get; set; }
        public int CountryID { get; set; }
    }
}
