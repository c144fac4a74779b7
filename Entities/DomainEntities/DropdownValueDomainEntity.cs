/*
 * Data holder of one dropdown entry: value, text and description strings plus an int id.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DropdownValueDomainEntity
    {
        public string Value { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public int DropDownValueID { get; set; }
    }
}
