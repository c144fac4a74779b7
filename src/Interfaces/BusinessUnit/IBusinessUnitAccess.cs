/*
 * Declares business-unit listing, text search, edit lookup by int id and update; each read returns
 * LstBusinessUnitItems.
 */
using Entities.ViewModelEntities.BusinessUnit;

namespace DAL.Interfaces.BusinessUnit
{
    public interface IBusinessUnitAccess
    {
        LstBusinessUnitItems GetBusinessUnitList();
        LstBusinessUnitItems SearchBusinessUnit(string strSearch);
        LstBusinessUnitItems EditBusinessUnitList(int intBusinessID);
        int UpdateBusinessUnit(BusinessUnitItem BusinessUnitItem);
    }
}
