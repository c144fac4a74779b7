/*
 * Data holder for a template's id, name, description, status and creator; document type ids travel
 * as one string, not an array.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DepartmentTemplate
    {
        public int DepartmentTemplateID { get; set; }
        public string TemplateName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int CreatedBy { get; set; }
        public string DocTypeIDs { get; set; }
    }
}
