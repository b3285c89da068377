/*
 * Supplies the folder where the connection information JSON file is kept.
 */
namespace DatabaseManagement.Connection;

public interface IConnectionInfoLocationProvider
{
    string DatabaseConnectionInfoLocation { get; }
}
