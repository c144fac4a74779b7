/*
 * Describes one stored version of a task's document: its version number and version type as
 * strings, creation time, document name, file data ID and file extension.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class TaskVersion
    {
        public int Id { get; set; }
        public string VersionNo { get; set; }
        public DateTime CreatedOn { get; set; }
        public string DocumentName { get; set; }
        public string FileDataID { get; set; }
        public string VersionType { get; set; }
        public string FileExt { get; set; }
    }
}
