/*
 * Data holder for a document type that also carries a page of its own kind in lstDocumentTypes,
 * with paging, sort and TotalCount members, plus Folder and Metadata lists and a template id.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DocumentType
    {
        public int DocumentTypeID { get; set; }
        public string DocumentTypeName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int UpdatedBy { get; set; }
        public int CreatedBy { get; set; }
        /// <summary>
        /// Self-typed list: each element is a full DocumentType with its own list members, which
        /// start null.
        /// </summary>
        public List<Entities.DomainEntities.DocumentType> lstDocumentTypes { get; set; }
        public string StatusName { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int SRNo { get; set; }
        public int TotalCount { get; set; }
        public List<Entities.DomainEntities.Folder> Folders { get; set; }
        public List<Entities.DomainEntities.Metadata> MetadataInfo { get; set; }
        public int DocTypeTemplateID { get; set; }
    }
}
