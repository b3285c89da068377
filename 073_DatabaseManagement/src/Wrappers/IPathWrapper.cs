/*
 * Supplies a temporary file name through an interface.
 */
namespace DatabaseManagement.Wrappers;

public interface IPathWrapper
{
    string GetTempFileName();
}
