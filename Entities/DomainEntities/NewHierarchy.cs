/*
 * Holds one named, typed node that refers to another node through ParentID, an int that defaults
 * to 0.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class NewHierarchy
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
        public int ParentID { get; set; }
    }
}
