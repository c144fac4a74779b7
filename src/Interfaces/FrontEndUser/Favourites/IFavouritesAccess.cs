/*
 * Declares operations on a user's favourite folders and the documents filed in them. Folder writes
 * return a ResultSet, and the bulk calls take document and folder selections packed into strings
 * along with the acting user's ID. The two folder listings return a raw DataSet.
 */
using System.Data.SqlClient;
using System.Data;
using Entities.DomainEntities;
using Entities.ViewModelEntities.Favourite;


namespace DAL.Interfaces.FrontEndUser.Favourites
{
    public interface IFavouritesAccess
    {
        FavouriteItems GetFavouriteItems(string userId);
        FavouriteItems GetSortedFavouriteItems(string userId, string SortBy, string SortOrder);

        FavouriteDocuments GetFavouriteItemList(CommonSearchItem objSearchItem);
        ResultSet CreateNewFavFolder(Folder objFolder, int UserId);
        ResultSet RenameFavFolder(Folder objFolder, int UserId);
        ResultSet DeleteFavFolder(Folder objFolder, int UserId);
        ResultSet DeleteFavFolderDocument(string FavDocumentArray, string FavFolderArray,int UserId);
        ResultSet MoveFavFolderDocument(string FavDocumentArray, string FavFolderArray, int ParentFavFolderId, int UserId);
        DataSet GetAllFavFolder(int UserId);

        /// <summary>
        /// DraftDocumentArray defaults to an empty string, so callers that add only documents and
        /// folders can leave it out.
        /// </summary>
        ResultSet InsertFavFolderDocument(string FavDocumentArray, string FavFolderArray, int ParentFavFolderId, int UserId, string DraftDocumentArray = "");

        FavouriteDocuments GetSubFoldersAndDocuments(CommonSearchItem objSearchItem);
        FavouriteDocuments GetDraftDocumentList(CommonSearchItem objSearchItem);
        ResultSet InsertFolderDocumentToFavourite(string DocumentArray, string FolderArray, int ParentFavFolderId, int UserId);
        DataSet GetAllPopUpFavFolder(int UserId);
        ResultSet DeleteDraftStatus(CommonSearchItem objSearchItem);
    }
}
