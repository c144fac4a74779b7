/*
 * Plain data holder of an int id, a name and an int IsChecked whose range is unchecked.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class ApplicationRight
    {
        public int ApprightId { get; set; }
        public string ApprightsName { get; set; }
        public int IsChecked { get; set; }
    }
}
