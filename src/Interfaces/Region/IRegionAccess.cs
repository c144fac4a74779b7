namespace DAL.Interfaces.Region
{
    /// <summary>
    /// Region data access; it declares no queries yet.
    /// </summary>
    public interface IRegionAccess
    {
    }
}
