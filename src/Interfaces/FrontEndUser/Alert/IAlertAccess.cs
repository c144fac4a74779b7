/*
 * Declares alert reads and an update. Every read returns AlertViewModelEntity.AlertItems, and the
 * update takes a task id and a status and returns a bool.
 */
using Entities.ViewModelEntities.FrontEndUser.Alert;


namespace DAL.Interfaces.FrontEndUser.Alert
{
    public interface IAlertAccess
    {
        AlertViewModelEntity.AlertItems GetAlertItems(AlertViewModelEntity.AlertItems objAlert);
        AlertViewModelEntity.AlertItems GetAlertMail();
        bool UpdateAlertMailData(int TaskID,bool status);
        AlertViewModelEntity.AlertItems GetAlertMailData(AlertViewModelEntity.AlertItems objAlert);
    }
}
