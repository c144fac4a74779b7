/*
 * Describes one row of a favourites listing, which can stand for a folder or a document. It holds
 * the favourite folder, folder, document, business unit, document type, department, file extension
 * and file detail as KeyValue or KeyValueDetail objects, together with file data, creator and
 * updater, due date, draft status, country, asset number and assignment.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Favourite
{
    public class FavDocument
    {
        public int RowNumber { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValueDetail FavouriteFolder { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue Folder { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue Document { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue BussinessUnit { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
        /// <summary>
        /// IsFolder and IsAssigned are ints while IsFavFolder and IsFavDoc are bools, so code that
        /// reads them has to use the matching type for each flag.
        /// </summary>
        public int IsFolder { get; set; }
        public bool IsFavFolder { get; set; }
        public int ParentFolderId { get; set; }
        public bool IsFavDoc { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue DocumentType { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue Department { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValueDetail FileExtension { get; set; }
        public Entities.ViewModelEntities.Favourite.KeyValue FileDetail { get; set; }
        /// <summary>
        /// DocumentId is a string held apart from the Document KeyValue, and nothing in this type
        /// keeps the two in step.
        /// </summary>
        public string DocumentId { get; set; }
        public string FileSize { get; set; }
        public string DocumentDescription { get; set; }
        public string PhysicalFileName { get; set; }
        public int CreatedBy { get; set; }
        public string CreatedByName { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime DueDate { get; set; }
        public int DraftStatus { get; set; }
        public string DefaultImageName { get; set; }
        public int CountryId { get; set; }
        public string AssetNumber { get; set; }
        public int IsAssigned { get; set; }
    }
}
