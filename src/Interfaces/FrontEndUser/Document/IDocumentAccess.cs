/*
 * Declares front-end data access for document, draft and task lists and edits, metadata and image
 * saving, asset search and archiving, campaigns, a download cart, saved searches, comments, audit
 * and the workspace folder hierarchy. Most members take one entity object and return an object of
 * the same type, so a caller sets the fields a call needs on the argument and reads results from
 * the returned object. The rest report their outcome as an int or string, or take plain IDs.
 * Several members receive lists of IDs or addresses packed into a single string, so caller and
 * implementation must agree on that string's format.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using Entities.ViewModelEntities.FrontEndUser.Document;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Admin;
using Entities.ViewModelEntities.FrontEndUser.Task;
using Entities.ViewModelEntities.FrontEndUser.Search;
namespace DAL.Interfaces.FrontEndUser.Document
{
    /// <summary>
    /// Loads and writes that share an entity type, such as GetDocumentMetaDataDetails and
    /// UpdateDocumentInfo on DocumentMetadataDomainEntity, let one object carry data from an edit
    /// screen's load through to its update.
    /// </summary>
    public interface IDocumentAccess
    {
        int test();      
        DocumentItems GetDocumentItems(string userID);
        /// <summary>
        /// SortBy and SortOrder are free strings, so only values the implementation recognises have
        /// an effect; GetDocumentItems is the unsorted form with the same user ID.
        /// </summary>
        DocumentItems GetSortedDocumentItems(string userID, string SortBy, string SortOrder);
        /// <summary>
        /// The request goes in as a DocumentDetails, so any filter fields the caller sets on the
        /// argument travel with the call, and the list comes back on a DocumentDetails.
        /// </summary>
        DocumentDetails GetRecentDocumentList(DocumentDetails objDocument);
        DocumentDetails GetPublishedDocumentList(DocumentDetails objDocument);
        DocumentMetadataDomainEntity GetImagesByAssetID(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        NewDocumentDomainEntity GetDocumentDetailsForEdit(NewDocumentDomainEntity objDocument);
        DocumentMetadataDomainEntity GetDocumentMetaDataDetails(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity);
        DocumentMetadataDomainEntity UpdateDocumentInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        DocumentMetadataDomainEntity SaveDocumentInfoInTask(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        NewDocumentDomainEntity GetDraftDetailsForEdit(NewDocumentDomainEntity objDocumentEntity);
        NewDocumentDomainEntity GetApproversForDraft(NewDocumentDomainEntity objDocumentEntity);
        DocumentMetadataDomainEntity GetDraftMetaDataDetails(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity);
        DocumentMetadataDomainEntity UpdateDraftInfo(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity);
        NewDocumentDomainEntity GetTaskDetailsForEdit(NewDocumentDomainEntity objDocumentEntity);
        DocumentMetadataDomainEntity GetTaskMetaDataDetails(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity);
        NewDocumentDomainEntity GetApproversForTask(NewDocumentDomainEntity objNewDocumentDomainEntity);
        /// <summary>
        /// The int is the only outcome these writes report, and its meaning, such as a row count or
        /// a new ID, is not fixed by the interface.
        /// </summary>
        int SavePersonalDocument(PersonalDocument objDocInfoDomainEntity);
        int DeleteDraftInfo(int DraftID);
        int AssignDraftUser(AssignedDraftUserDomainEntity objDraftUser);
        DocumentMetadataDomainEntity GetDocumentImages(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        NewDocumentDomainEntity GetAssetDetailsByNumber(NewDocumentDomainEntity objDocumentEntity);
        NewDocumentDomainEntity GetDocumentBasicDetails(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity spGetSearchList(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetAllDataByBusinessUnitID(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetAllSupplier(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetAllLanguage(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetAllMaterial(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetDropdownMetaDataList(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetRadioButtonMetaDataList(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetAllDataByCountryID(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetAllDataByDepartmentID(NewDocumentDomainEntity objNewDocumentDomainEntity);
        /// <summary>
        /// Four members share this exact signature: this one, UpdateDocumentInfo,
        /// SaveDocumentInfoInTask and SaveDocumentInfoAsDraft. The caller selects the save path by
        /// which method it calls.
        /// </summary>
        DocumentMetadataDomainEntity SaveDocumentInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity);

        int SaveAssetImages(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        DocumentMetadataDomainEntity LoadDocumentMetaData(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity);
        clsDocument GetPersonalDocumentDetails(clsDocument DocumentDetailEntity);
        string GetFolderPath(int DocumentTypeID, int FolderID);
        DocumentTypeVMEntity GetMetadataInfoByMetadataId(DocumentTypeVMEntity objDocumentTypeVMEntity);
        /// <summary>
        /// The extension arrives as a string and the answer is an int rather than a bool, so
        /// callers compare the returned value instead of testing it as true or false.
        /// </summary>
        int ValidateFileExtension(string ExtensionID);
        NewDocumentDomainEntity GetAllApprovers(NewDocumentDomainEntity objNewDocumentDomainEntity);
        /// <summary>
        /// The business unit, country, department, document type and user identifiers are all passed as
        /// strings, so callers convert numeric IDs before the call.
        /// </summary>
        IList<FolderHierarchy> GetFolderHierarchy(string BUID, string CountryID, string DepartmentID, string DocumentTypeID, string UserID);

        DocumentDetails getCommentsByDocumentId(DocumentDetails DocumentDetailEntity);

      
        DocumentDetails GetDocumentVesionByID(DocumentDetails DocumentDetailEntity);

        DocumentDetails GetDocumentsDetailsById(DocumentDetails DocumentDetailEntity);

        DocumentDetails GetDraftDetailsById(DocumentDetails DocumentDetailEntity);
        DocumentDetails ReadDocumentFromDB(DocumentDetails DocumentDetailEntity);
        DocumentDetails GetTaskVesionByID(DocumentDetails DocumentDetailEntity);
        int SaveDocumentComment(DocumentViewModelEntity DocumentDetailVME);

        DocumentDetails GetImageDetails(DocumentDetails DocumentDetailEntity);
        Hierarchy GetWorkSpaceHierarchy(Hierarchy objHierarchy);
        int CreateHierarchyFolder(Hierarchy objHierarchy);
        int DeleteHierarchyFolder(Hierarchy objHierarchy);
        /// <summary>
        /// The status update returns a string instead of the int used by most other writes here.
        /// </summary>
        string UpdateStatus(DocumentDetails DocumentDetailEntity);


        DocumentDetails GetTaskApprovalLevelDetaisById(DocumentDetails DocumentDetailEntity);

        DocumentMetadataDomainEntity SaveDocumentInfoAsDraft(DocumentMetadataDomainEntity objDocInfoDomainEntity);

        int ReNameBUFolder(Hierarchy objHierachy);

        IList<Hierarchy> GetHierarchies(Hierarchy objHier);

        DocumentDetails GetPersonalDocumentList(DocumentDetails objDocument);

        clsDocument DeletePersonalDocument(clsDocument objDocument);
        AssetDomainEntity GetAllAssets(AssetDomainEntity objAsset);
        AssetDomainEntity AssetSearchCriteria(AssetDomainEntity objAsset);
        /// <summary>
        /// All e-mail addresses travel in the one string emailArray. The asset ID is a string while
        /// the user ID is an int.
        /// </summary>
        int AddExhangeUsers(string AssetId, string emailArray, int UserId);
        AssetDomainEntity AssetSearchInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        /// <summary>
        /// Only taskId is required; documentId and draftId are nullable, so callers pass null for
        /// the IDs they lack. ITaskAccess.GetAccessRight uses defaults of 0 for the same role.
        /// </summary>
        List<AccessRight> GetAccessRightbyDraft(int taskId, int? documentId, int? draftId);
        int AddToCart(AssetDomainEntity objAsset);
        AssetDomainEntity GetCartList(AssetDomainEntity objAsset);
        DocumentMetadataDomainEntity SaveAssetImagesNew(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        string GetOnlineImageSizes(int BUID, int CountryID);
        /// <summary>
        /// The cart items are packed into the ids string, and downLoadType is an int whose accepted
        /// values the signature does not define.
        /// </summary>
        List<AssetDomainEntity> GetCartImagesByIds(string ids, int downLoadType, int UserID);
        int UpdateDraftAccessRights(TaskAccessRight objTask);
        AssetDomainEntity GetCampaignAllAssets(AssetDomainEntity objAsset);
        AssetDomainEntity GetAllCampainAssetList(AssetDomainEntity objAsset);
        NewDocumentDomainEntity GetCampaignBasicDetails(NewDocumentDomainEntity objNewDocumentDomainEntity);
        DocumentMetadataDomainEntity LoadCampaignMetaData(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity);
        DocumentMetadataDomainEntity SaveCampaignInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        NewDocumentDomainEntity GetCampaignBasicDetailsForEdit(NewDocumentDomainEntity objNewDocumentDomainEntity);
        DocumentMetadataDomainEntity SaveCampaignInfoOnEdit(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        AssetDomainEntity GetAllEditCampainAssetList(AssetDomainEntity objAsset);
        AssetDomainEntity GetCampaignDetailsByID(AssetDomainEntity objAsset);
        AssetDomainEntity GetInfoByURL(AssetDomainEntity objAsset);
        int CreatePublicUrl(string PublicUrlImages);
        /// <summary>
        /// These three lookups by business unit, country and department have the same signatures as
        /// GetAllDataByBusinessUnitID, GetAllDataByCountryID and GetAllDataByDepartmentID. They are
        /// separate members, so callers must pick the set their screen expects.
        /// </summary>
        NewDocumentDomainEntity GetDataByBusinessUnitID(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetDataByCountryID(NewDocumentDomainEntity objNewDocumentDomainEntity);
        NewDocumentDomainEntity GetDataByDepartmentID(NewDocumentDomainEntity objNewDocumentDomainEntity);
        DocumentMetadataDomainEntity LoadAssetMetaData(DocumentMetadataDomainEntity objDocumentMetadataDomainEntity);
        AssetDomainEntity ArchivedGetAllAssets(AssetDomainEntity objAsset);
        AssetDomainEntity ArchivedAssetSearchInfo(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        AssetDomainEntity UpdateIsArchived(AssetDomainEntity objAsset);
        NewDocumentDomainEntity GetNextMetaDataDropdown(NewDocumentDomainEntity objNewDocumentDomainEntity);
        /// <summary>
        /// Several cart entries go in one cartIds string, and IsAll is an int flag rather than a
        /// bool.
        /// </summary>
        int DeleteFromCart(string cartIds, int UserId, int IsAll);
        int UpdateCheckOut(int draftId, int userId);
        DocumentMetadataDomainEntity SaveAdvanceSearch(DocumentMetadataDomainEntity objDocInfoDomainEntity);
        SearchList GetUserSearchList(SearchList objSearchList);
        SearchVMEntity GetUserSearchByID(SearchVMEntity objSearch);
        /// <summary>
        /// The existence check returns an int, not a bool.
        /// </summary>
        int IsSearchNameExists(SearchVMEntity objSearch);
        AssetDomainEntity GetAssetListByAssetName(int UserId, string AssetName);
        int SaveDraftAudit(DocumentDetails objDocDomainEntity);
        DocumentDetails GetAuditList(DocumentDetails objDocDomainEntity);
        List<AccessRight> GetUserGroup();
        List<CommentDetails> GetDraftCommentList(DocumentDetails objDoc);
        DocumentMetadataDomainEntity GetAssetMetadataByDocumentID(int DocumentID);
        AssetDomainEntity GetAssetListByAssetID(AssetDomainEntity objAsset);
        AssetDomainEntity GetAssetsImagesByAssetID(AssetDomainEntity objAsset);
        /// <summary>
        /// Takes only the user ID, whereas GetCartList takes and returns an AssetDomainEntity.
        /// </summary>
        AssetDomainEntity GetCartImageList(int UserID);


    }
}
