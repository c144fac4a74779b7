/*
 * Data holder of a catalog group's id, name, description and int status, plus a Metadata list that
 * starts null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class CatalogMetadata
    {
        public List<Entities.DomainEntities.Metadata> ListMetadataInCatalog { get; set; }
        public int CatalogGroupID { get; set; }
        public string GroupName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
    }
}
