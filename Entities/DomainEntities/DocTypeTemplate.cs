/*
 * Data holder for a template's id, name, description, status and creator, plus Folder and Metadata
 * lists that both start null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DocTypeTemplate
    {
        public int DocTypeTemplateID { get; set; }
        public string TemplateName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int CreatedBy { get; set; }
        public List<Entities.DomainEntities.Folder> Folders { get; set; }
        public List<Entities.DomainEntities.Metadata> MetadataInfo { get; set; }
    }
}
