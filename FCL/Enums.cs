namespace FCL
{
    /// <summary>
    /// Kinds of metadata field, sent to the procedures as their number.
    /// </summary>
    public enum MetadataTypes
    {
        Dropdown = 1,
        Checkbox = 2
    }
}

namespace FCL.Enums
{
    /// <summary>
    /// Categories of an uploaded image, stored as ImageCategoryID.
    /// </summary>
    public enum ImageCategory
    {
        File = 1
    }
}
