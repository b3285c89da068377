/*
 * A logging contract with one method per severity, typed by the category class.
 */
namespace SmartSearchCore
{
    public interface ILogger<T>
    {
        void LogDebug(string message);
        void LogInformation(string message);
        void LogWarning(string message);
        void LogError(string message);
    }
}
