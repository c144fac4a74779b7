/*
 * Describes one asset exchanged between users: the asset's ID, name and description, its business
 * unit, country, document type and department, the user as a KeyValue, the creation date both as a
 * DateTime and as a string, a draft flag and a shared-with string.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Exchange
{
    public class Exchange
    {
        public string AssetId { get; set; }
        public string AssetName { get; set; }
        public string AssetDescription { get; set; }
        public int BUID { get; set; }
        public string BUName { get; set; }
        public int CountryID { get; set; }
        public string CountryName { get; set; }
        public int DocumentTypeID { get; set; }
        public string DocumentTypeName { get; set; }
        public string DepartmentName { get; set; }
        public int DepartmentID { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue User { get; set; }
        /// <summary>
        /// FileSize and FileSizeInKB are set independently, and nothing in this type derives one
        /// from the other.
        /// </summary>
        public string FileSize { get; set; }
        public double FileSizeInKB { get; set; }
        public string CreatedDateString { get; set; }
        public string AssetImageName { get; set; }
        public int DocumentID { get; set; }
        public bool IsDraft { get; set; }
        public DateTime CreatedOn { get; set; }
        public string SharedWithUser { get; set; }
    }
}
