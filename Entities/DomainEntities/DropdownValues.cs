/*
 * Data holder of a dropdown entry's int id, text, description and SRNo int.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DropdownValues
    {
        public int DropDownValueID { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
        public int SRNo { get; set; }
    }
}
