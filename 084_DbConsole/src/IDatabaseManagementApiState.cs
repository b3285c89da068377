/*
 * Reports whether the database management API is available.
 */
namespace DbConsole
{
    internal interface IDatabaseManagementApiState
    {
        bool IsAvailable();
    }
}
