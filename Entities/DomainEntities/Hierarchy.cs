/*
 * Data holder that is both a hierarchy row and a page of them. It has ids and names for business
 * unit, country, department, document type and folder, a generic EntityName and EntityID pair,
 * file details, access ints, and lstHierarchy of this same class with paging and sort members. No
 * member has logic; lstHierarchy starts null.
 */
using System;
using System.Collections.Generic;

namespace Entities.DomainEntities
{
    public class Hierarchy
    {
        public int BusinessUnitID { get; set; }
        public int CountryID { get; set; }
        public int DepartmentID { get; set; }
        public int DocumentTypeID { get; set; }
        public int FolderID { get; set; }
        public string BusinessUnitName { get; set; }
        public string CountryName { get; set; }
        public string DepartmentName { get; set; }
        public string DocumentTypeName { get; set; }
        public string FolderName { get; set; }
        public int ParentFolderID { get; set; }
        public string EntityName { get; set; }
        public int EntityID { get; set; }
        public List<Entities.DomainEntities.Hierarchy> lstHierarchy { get; set; }
        /// <summary>
        /// TypeHirarchy, TypeID, Type and EntityType are all strings and independent of each other.
        /// </summary>
        public string TypeHirarchy { get; set; }
        public string TypeID { get; set; }
        public int CurrentPageIndex { get; set; }
        public int PageSize { get; set; }
        public string SortBy { get; set; }
        public string SortOrder { get; set; }
        public int UserID { get; set; }
        public string Type { get; set; }
        public int TotalCount { get; set; }
        public string EntityType { get; set; }
        public string FileDataID { get; set; }
        public string ImagePath { get; set; }
        public int FileExtensionID { get; set; }
        public string DocumentDescription { get; set; }
        public string FileSize { get; set; }
        public string PhysicalFileName { get; set; }
        /// <summary>
        /// IsReadRight, IsRead and IsWrite are separate ints; none is derived from another.
        /// </summary>
        public int IsReadRight { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public int UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
        public int IsWrite { get; set; }
        public int IsRead { get; set; }
        /// <summary>
        /// FolderArray and DocArray are strings, not arrays, so any list they carry is encoded
        /// text.
        /// </summary>
        public string FolderArray { get; set; }
        public string DocArray { get; set; }
    }
}
