/*
 * Fixed message texts kept as const fields of a static class. Being const, each text is copied
 * into any assembly that uses it when that assembly is compiled, so after a text changes those
 * assemblies must be rebuilt to show it.
 */
namespace FCL
{
    /// <summary>
    /// Messages that the data-access layer returns to its callers in a result's Message.
    /// </summary>
    public static class ConstantMessage
    {
        public const string Added = "Added successfully.";
        public const string Updated = "Updated successfully.";
        public const string Deleted = "Deleted successfully.";
        public const string Moved = "Moved successfully.";
        public const string AlreadyExists = "Already exists.";
        public const string Error = "An error occurred.";
        public const string AddedToFavourites = "Added to favourites.";
        public const string FavFolderDoesNotExist = "The favourite folder does not exist.";
        public const string FolderCreated = "Folder created successfully.";
        public const string FolderRenamed = "Folder renamed successfully.";
        public const string FolderDeleted = "Folder deleted successfully.";
    }
}
