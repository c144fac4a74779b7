/*
 * Declares data access for admin master data: languages, countries, suppliers, document types and
 * their metadata, departments, business units, approvers, user groups and rights, online image
 * sizes, hierarchies, and catalog metadata and groups. Many list and detail reads take an instance
 * of the type they return, so a caller passes one object in and gets one of that type back. Every
 * save, edit, delete, assign and active/inactive member returns an int rather than the entity.
 */
using Entities;
using Entities.ViewModelEntities.Admin.Language;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin.Country;
using Entities.ViewModelEntities.Admin.Supplier;
using Entities.ViewModelEntities.Admin.MetaData;
using Entities.ViewModelEntities.Admin.Department;
using System.Collections.Generic;
using System.Data;
using Entities.ViewModelEntities.Admin.UserGroup;
using Entities.ViewModelEntities.Admin.OnLineImage;
using Entities.ViewModelEntities.BusinessUnit;

namespace DAL.Interfaces.Admin.Masters
{
    public interface IMasterAccess
    {

        #region Languages
        int SaveLanguage(LanguageDetail Language);
        LstLanguageItems GetLanguageList(LstLanguageItems objLanguageItems);
        LanguageDetail GetLanguage(LanguageDetail Language);
        #endregion Languages

        #region Country
        /// <summary>
        /// function to save the country details
        /// </summary>
        int SaveCountry(CountryDetails Country);
        /// <summary>
        /// function to Get the country list Values
        /// </summary>
        ListCountryItems GetCountryList(ListCountryItems objListCountryItems);
        /// <summary>
        /// function to Get the countryADDEDIT Page Values
        /// </summary>
        CountryDetails GetCountry(CountryDetails country);
        /// <summary>
        /// function to Get assigned Departmentfor Country
        /// </summary>
        IList<DepartmentDetails> GetDepartmentsInCountry(int countryId, bool notIn = false);
        /// <summary>
        /// Function to Get Department details 
        /// </summary>
        IList<DepartmentDetails> GetDepartment(int departmentId, string departmentIds = "");
        #endregion Country

        #region "Supplier"

        int SaveSupplier(Supplier objSupplier);
        ListSuppliers GetSupplierList(ListSuppliers objListSuppliers);
        Supplier GetSupplier(Supplier objSupplier);

        #endregion "Supplier"


        #region MetaData


        /// <summary>
        /// GetDocumentTypes and GetDocumentTypeList have identical signatures, so callers can tell
        /// them apart only by name.
        /// </summary>
        DocumentType GetDocumentTypes(DocumentType objDocumentType);
        DocumentType GetDocumentTypeList(DocumentType objDocumentType);
        DocumentType GetDocumentTypeByID(int DocumentTypeID);
        int SaveDocumentType(DocumentType objDocumentTypeVMEntity);
        int EditDocumentType(DocumentType objDocumentTypeVMEntity);
        int DeleteDocumentType(DocumentType objDocumentType);
        /// <summary>
        /// Default values on interface members are fixed at compile time from this declaration. A
        /// call through IMasterAccess that omits IsActive passes true, whatever default an
        /// implementing class declares.
        /// </summary>
        IList<Metadata> GetMetaDataList(string MetadataIds = "", bool IsActive = true);
        int GetMaxUniqueFolderIDInDocType();
        IList<Folder> GetFoldersInDocType(int DoctypeID);
        IList<Metadata> GetMetadataInDocType(int DoctypeID);
        IList<DocTypeTemplate> GetAllActiveDocTypeTemplates();
        int AssignDocTypeTemplate(DocumentType objDocumentType);
        int SaveDocumentTypeMetadata(Metadata objMetadata);
        Metadata GetDocumentTypeMetadata(int MetadataID);
        /// <summary>
        /// GetMetadataList differs from GetMetaDataList only in the case of "data". C# treats them
        /// as separate members with different parameters and return types.
        /// </summary>
        LstMetaData GetMetadataList(LstMetaData objLstMetadataItems);
        DropDownMaster GetDropDownValues(DropDownMaster objDropDownMaster);
        #endregion MetaData

        #region "Department"
        ListDepartmentItems GetDepartmentList(ListDepartmentItems objDepartment);
        int DeleteDepartment(DepartmentDetails objDepartment);
        DepartmentDetails GetDepartmentByID(int DepartmentID);
        int EditDepartment(DepartmentDetails objDepartment);
        int SaveDepartment(DepartmentDetails objDepartment);
        IList<DocumentType> GetDocTypesInDepartment(int departmentId, bool notIn = false);
        IList<DepartmentTemplate> GetAllActiveDepartmentTemplates();
        int AssignDepartmentTemplate(DepartmentDetails objDepartment);
        /// <summary>
        /// BusinessUnit is written in full because the simple name would first resolve to the
        /// DAL.Interfaces.BusinessUnit namespace, which is checked before the file's using
        /// directives.
        /// </summary>
        IList<Entities.DomainEntities.BusinessUnit> GetBusinessUnits();
        #endregion
        
        #region "BusinessUnit"
        int SaveBusinessUnit(Entities.DomainEntities.BusinessUnit objBU);
        LstBusinessUnitItems GetBusinessUnitList(LstBusinessUnitItems objListBU);
        int ActiveInactiveBusinessUnit(Entities.DomainEntities.BusinessUnit objBU);
        Entities.DomainEntities.BusinessUnit GetBusinessUnit(int BUID);
        IList<CountryDetails> GetCountriesInBusinessUnit(int businessUnitId, bool notIn = false);
        #endregion "BusinessUnit"

        #region "Approvers"
        /// <summary>
        /// notInApprovers defaults to false when the call goes through this interface.
        /// </summary>
        IList<User> GetHierarchyUsers(Approver objApprover, bool notInApprovers = false);
        IList<Approver> GetHierarchyForApprovers(Approver objApprover);
        int SaveAssignedApprovers(Approver objApprover);
        #endregion

        #region "User Group"
        int SaveUserGroup(UserGroup objUserGroup);
        /// <summary>
        /// Unlike GetMetaDataList, isActive defaults to false here, so omitting it passes false.
        /// </summary>
        ListUserGroup GetUserGroupList(ListUserGroup objListUserGroups, bool isActive = false);
        UserGroup GetUserGroup(UserGroup objUserGroup);
        IList<RightsInUserGroup> GetRigthsInUserGroup(int UserGroupID);
        IList<UserGroup> GetAllActiveUserGroup();
        /// <summary>
        /// The rows arrive as a System.Data.DataTable. The signature does not fix its columns, so
        /// the caller and the implementation must agree on the layout.
        /// </summary>
        int SaveAppUserGroupRights(DataTable dtApprights);
        ApplicationUserGroup GetAppUserGroupRightBYGroupID(ApplicationUserGroup objappUserGrouprght);
        ApplicationUserGroup GetAllAppRights(ApplicationUserGroup objappUserGroup);
        #endregion

        #region "OnLineImage"
        /// <summary>
        /// Save and edit of image sizes take the same DataTable and InputParam pair, so the same
        /// column agreement applies to both.
        /// </summary>
        int SaveOnLineImageSizes(DataTable dtOnLineImageSize, InputParam objInput);
        OnLineImageVME GetALLOnLineImagesSize(InputParam objInput);
        OnLineImageVME GetOnlineImageSizeList(CommonSearchItemAdmin objCommonSearch);
        int EditOnLineImageSizes(DataTable dtOnLineImageSize, InputParam objInput);
        /// <summary>
        /// The int result has no meaning fixed by the signature; callers depend on the
        /// implementation's convention.
        /// </summary>
        int CheckOnlineImage(int BUID, int CountryID);
        #endregion
        #region "Hierarchy"
        IList<Hierarchy> GetHierarchies();
        IList<NewHierarchy> GetNewHierarchy();
        #endregion

        #region CatalogMetadata

        int SaveCatalogMetadata(Metadata objMetadata);
        Metadata GetCatalogMetadata(int MetadataID);
        LstMetaData GetCatalogMetadataList(LstMetaData objLstMetadataItems);
        DropDownMaster GetCatalogDropDownValues(DropDownMaster objDropDownMaster);
        /// <summary>
        /// GetCatalogMetaDataList differs from GetCatalogMetadataList only in letter case. It takes
        /// an optional bool and returns a list rather than an LstMetaData.
        /// </summary>
        IList<Metadata> GetCatalogMetaDataList(bool IsActive = true);
        DropDownMaster GetCatalogDropDownValueList(int CatalogDropDownID);
        int ActiveInactiveCatalogMetadata(Metadata objMetadata);

        #endregion

        #region Catalog Group

        int SaveCatalogMetadataGroup(MetaDataAssociation Associations);
        ListCatalogMetadataGroup GetCatalogMetadataGroupList(ListCatalogMetadataGroup objLstMetadataItems);
        CatalogMetadata GetMetadataGroupByID(CatalogMetadata objCatalogMetadata);
        MetaDataAssociation GetMetadataAssociations(MetaDataAssociation objParam);
        int ActiveInactiveCatalogGroup(CatalogMetadata objMetadata);
        IList<Metadata> GetAllCatalogMetadataGroup(string CatalogMetadataIds = null);
        MetaDataAssociation GetGroupCatalogItems(int GroupID, int Sequence);
        MetaDataAssociation GetCatalogItems(MetaDataAssociation objMetaDataAssociation);
        /// <summary>
        /// IsSequenceExists answers with a bool, whereas IsExistsEntityName below returns an int
        /// that callers must interpret by the implementation's convention.
        /// </summary>
        bool IsSequenceExists(string metadataInGroup);
        int IsExistsEntityName(int entityID, EntityType Type, string entityname);

        #endregion
    }
}
