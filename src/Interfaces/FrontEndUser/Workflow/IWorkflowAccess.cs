/*
 * Declares a single parameterless member that returns an int.
 */
namespace DAL.Interfaces.FrontEndUser.Workflow
{
    public interface IWorkflowAccess
    {
        int test();
    }
}
