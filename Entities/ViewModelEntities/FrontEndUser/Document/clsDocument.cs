/*
 * Flat record for one document row that mixes document fields, asset fields and a TotalRecords
 * count carried on each row; it does no work of its own.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.FrontEndUser.Document
{
    public class clsDocument
    {
        public string DocumentName { get; set; }
        public DateTime CreationDate { get; set; }
        public int DocumentID { get; set; }
        public string ExtensionType { get; set; }
        /// <summary>
        /// FileDataID is a string while DocumentID above is an int.
        /// </summary>
        public string FileDataID { get; set; }
        public DateTime UpdatedOn { get; set; }
        public string ImagePath { get; set; }
        public int TotalRecords { get; set; }
        /// <summary>
        /// ImagePath1 is a separate string from ImagePath; neither is derived from the other.
        /// </summary>
        public string ImagePath1 { get; set; }
        public string AssetName { get; set; }
        public string AssetImagePath { get; set; }
        public string AssetImageName { get; set; }
        public string AssetImageExt { get; set; }
        public string AssetOwnerName { get; set; }
        public string DocumentDescription { get; set; }
        public string DocumentComment { get; set; }
        /// <summary>
        /// CreatedOn is a second creation-time field beside CreationDate; both stay
        /// DateTime.MinValue if never set.
        /// </summary>
        public DateTime CreatedOn { get; set; }
        public string PhysicalFileName { get; set; }
    }
}
