/*
 * Data holder for a department's ids, name, description, status and audit fields, with a selected
 * document type int array that starts null.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class DepartmentDetails
    {
        public int BusinessUnitID { get; set; }
        public string DepartmentName { get; set; }
        public string Description { get; set; }
        public int Status { get; set; }
        public int CreatedBy { get; set; }
        public int DepartmentID { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public int[] SelectedDocTypes { get; set; }
        /// <summary>
        /// SelectedTemplate is a nullable int, so "no template" stays distinct from an id of zero.
        /// </summary>
        public int? SelectedTemplate { get; set; }
    }
}
