/*
 * Data holder for one metadata field and its control value: id, name, type, int flags, group,
 * Sequence, HasNext and an int source type.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class MetadataDetailsDomainEntity
    {
        public int MetadataID { get; set; }
        public string MetaDataName { get; set; }
        public string Metadatatype { get; set; }
        public int IsMandatory { get; set; }
        public string CtrlValue { get; set; }
        public int IsCatalog { get; set; }
        public int GroupID { get; set; }
        public int Sequence { get; set; }
        public int HasNext { get; set; }
        public int MetadataSourceType { get; set; }
    }
}
