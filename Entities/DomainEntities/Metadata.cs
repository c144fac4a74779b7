/*
 * Data holder for one metadata field: id, name, type, status, dropdown id, creator, group fields,
 * a value, file id and extension, and a dropdown value list that starts null.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Metadata
    {
        public int MetadataID { get; set; }
        /// <summary>
        /// IsMondatory is a bool while IsCatalog is an int, so the two flags take different types.
        /// </summary>
        public bool IsMondatory { get; set; }
        public int IsCatalog { get; set; }
        public string MetadataName { get; set; }
        public string MetadataType { get; set; }
        public int Status { get; set; }
        public int DropDownID { get; set; }
        public int CreatedBy { get; set; }
        public List<Entities.DomainEntities.DropdownValueDomainEntity> ListDropDownValue { get; set; }
        public int GroupID { get; set; }
        public string MetadataIdsInGroup { get; set; }
        public string MetadataValue { get; set; }
        public string MetadataFileID { get; set; }
        public string MetadataFileExtension { get; set; }
    }
}
