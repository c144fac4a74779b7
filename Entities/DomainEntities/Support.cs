/*
 * Holds one support entry: a subject and description, who created and last updated it and when,
 * and the ID, name and extension details of an attached file.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Support
    {
        public string SubjectName { get; set; }
        public string Description { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int FileDataId { get; set; }
        public string FileName { get; set; }
        public int FileExtensionId { get; set; }
        public string FileExtensionType { get; set; }
    }
}
