/*
 * Declares one department delete keyed by int id, returning an int.
 */
namespace DAL.Interfaces.Department
{
    public interface IDepartmentAccess
    {
        int DeleteDepartment(int DepartmentId);
    }
}
