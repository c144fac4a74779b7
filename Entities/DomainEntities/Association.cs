/*
 * Data holder of two metadata id pairs, MetadataID1/2 and MetadataValueID1/2, two catalog dropdown
 * ids, an int IsChecked and text, value and description strings.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Association
    {
        public int MetadataID1 { get; set; }
        public int MetadataID2 { get; set; }
        public int MetadataValueID1 { get; set; }
        public int MetadataValueID2 { get; set; }
        /// <summary>
        /// ParentValueSequence is a plain string; any order or separator in it comes from its
        /// producer.
        /// </summary>
        public string ParentValueSequence { get; set; }
        public int IsChecked { get; set; }
        public int CatalogDropdownValueID { get; set; }
        public int CatalogDropdownID { get; set; }
        public string Text { get; set; }
        public string Value { get; set; }
        public string Description { get; set; }
    }
}
