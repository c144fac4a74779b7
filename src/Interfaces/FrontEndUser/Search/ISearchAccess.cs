/*
 * Declares a single parameterless member that returns an int.
 */
namespace DAL.Interfaces.FrontEndUser.Search
{
    public interface ISearchAccess
    {
        int test();
    }
}
