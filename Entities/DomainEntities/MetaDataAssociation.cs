/*
 * Data holder for a catalog group and its metadata links: group id, name, description and status,
 * an Association list, two metadata ids, and per-item sequence and value fields.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class MetaDataAssociation
    {
        public int CatalogGroupID { get; set; }
        public List<Entities.DomainEntities.Association> Associations { get; set; }
        public string GroupName { get; set; }
        public string Description { get; set; }
        public string MetadataInGroup { get; set; }
        public int Status { get; set; }
        public int UserID { get; set; }
        public int MetadataID1 { get; set; }
        public int MetadataID2 { get; set; }
        /// <summary>
        /// HasCycle is an int, not a bool, so any integer can be stored.
        /// </summary>
        public int HasCycle { get; set; }
        public int CatalogMetadataID { get; set; }
        public string MetadataName { get; set; }
        public string MetadataType { get; set; }
        public int Sequence { get; set; }
        /// <summary>
        /// PrevCatalogMetadataID sits beside Sequence as a separate int; neither is checked against
        /// the other.
        /// </summary>
        public int PrevCatalogMetadataID { get; set; }
        public int CatalogMetadataValueID { get; set; }
        public string ParentValueSequence { get; set; }
    }
}
