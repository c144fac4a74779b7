/*
 * Declares the data-access contract for document types: fetch one or a filtered list, fetch one by
 * numeric ID, save, and delete, with save and delete returning integer results.
 */
using System.Collections.Generic;
using Entities.DomainEntities;

namespace DAL.Interfaces
{
    public interface IAdminAccess
    {
        int test();

        #region "DocumentType"
        DocumentType GetDocumentTypes(DocumentType objDocumentType);
        IList<DocumentType> GetDocumentTypeList(DocumentType objDocumentType);
        DocumentType GetDocumentTypeByID(int DocumentTypeID);
        int SaveDocumentType(DocumentType objDocumentType);
        int DeleteDocumentType(int DocumentTypeID);
        #endregion
    }
}
