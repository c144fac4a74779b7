/*
 * Carries one user's document record, pairing a friendly and a physical file name with the file
 * extension, a FileDataID, and free-text comment and description.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class PersonalDocument
    {
        public int UserID { get; set; }
        public string FriendlyFileName { get; set; }
        public string PhysicalFileName { get; set; }
        public string FileExtension { get; set; }
        public int FileDataID { get; set; }
        public string Comment { get; set; }
        public string Description { get; set; }
    }
}
