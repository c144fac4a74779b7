/*
 * Describes a right template with its name, description, status and creator, and carries its
 * rights as RightsInRightTemplate rows in a list that is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Entities.ViewModelEntities.Admin.RightTemplate
{
    public class RightTemplate
    {
        public int RightTemplateId { get; set; }
        public string TemplateName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int CreatedBy { get; set; }
        public List<Entities.DomainEntities.RightsInRightTemplate> TemplateRights { get; set; }
    }
}
