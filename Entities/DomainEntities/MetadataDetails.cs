/*
 * Data holder of a metadata field's id, name, type string, group, Sequence, an int HasNext and a
 * selected format int.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class MetadataDetails
    {
        public int MetadataID { get; set; }
        public string MetaDataName { get; set; }
        public string Metadatatype { get; set; }
        public int GroupID { get; set; }
        public int Sequence { get; set; }
        public int HasNext { get; set; }
        public int SelectedFormat { get; set; }
    }
}
