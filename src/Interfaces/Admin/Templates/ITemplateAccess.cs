/*
 * Declares data access for admin templates: right templates, document-type templates with their
 * metadata and folders, and department templates with their document types. Save and
 * active/inactive members return an int, and list and detail reads take an instance of the type
 * they return.
 */
using System.Collections.Generic;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.DepartmentTemplate;
using Entities.ViewModelEntities.Admin.DocTypeTemplate;
using Entities.ViewModelEntities.Admin.RightTemplate;

namespace DAL.Interfaces.Admin.Templates
{
    public interface ITemplateAccess
    {
        #region RightTemplate
        int SaveRightTemplate(RightTemplate objRightsTemplate);
        /// <summary>
        /// isActive defaults to false for calls made through this interface, regardless of any
        /// default in an implementing class.
        /// </summary>
        ListRightTemplate GetRightTemplateList(ListRightTemplate objListRights, bool isActive = false);
        RightTemplate GetRightTemplate(RightTemplate objRightTemplate);
        IList<RightsInRightTemplate> GetRigthsInRightTemplate(int RightTemplateID);
        #endregion

        #region "DocTypeTemplate"
        int SaveDocTypeTemplate(DocTypeTemplate objDocTypeTemplate);
        int ActiveInactiveDocTypeTemplate(DocTypeTemplate objDocTypeTemplate);
        ListDocTypeTemplate GetDocTypeTemplateList(ListDocTypeTemplate objListTemplates, bool isActive = false);
        DocTypeTemplate GetDocTypeTemplate(DocTypeTemplate objDocTypeTemplate);
        IList<Metadata> GetMetaDataInDocTypeTemplate(int DoctypeTemplateID);
        IList<Folder> GetFoldersInDocTypeTemplate(int DoctypeTemplateID);
        #endregion
        #region "DepartmentTemplate"

        int SaveDepartmentTemplate(DepartmentTemplate objDeptTemplate);
        ListDepartmentTemplate GetDeptTemplateList(ListDepartmentTemplate objListDeptTemplates);
        DepartmentTemplate GetDeptTemplate(DepartmentTemplate objDeptTemplate);
        /// <summary>
        /// NotIn defaults to false when omitted through this interface.
        /// </summary>
        IList<DocumentType> GetDocTypesInDeptTemplate(int DeptTemplateID, bool NotIn = false);
        int ActiveInactiveDepartmentTemplate(DepartmentTemplate objTemplate);
        #endregion
    }
}
