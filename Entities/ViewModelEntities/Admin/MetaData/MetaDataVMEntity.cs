/*
 * Holds one metadata field row: its name, its type as a string, a DropDownID, status, audit fields
 * and SRNo, plus an int IsAssociated whose values are whatever the filling code stores.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.MetaData
{
    public class MetaDataVMEntity
    {
        public int MetadataID { get; set; }
        public string MetadataName { get; set; }
        public string MetadataType { get; set; }
        public int DropDownID { get; set; }
        public int Status { get; set; }
        public DateTime CreatedOn { get; set; }
        public int CreatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int SRNo { get; set; }
        public int IsAssociated { get; set; }
    }
}
