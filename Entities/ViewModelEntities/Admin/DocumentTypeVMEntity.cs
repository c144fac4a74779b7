/*
 * Pairs a list of MetadataDetails, which is null until assigned, with the selected metadata ID,
 * group ID and format, all stored as ints.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin
{
    public class DocumentTypeVMEntity
    {
        public List<Entities.DomainEntities.MetadataDetails> DocumentMetaData { get; set; }
        public int MetaDataID { get; set; }
        public int GroupID { get; set; }
        public int SelectedFormat { get; set; }
    }
}
