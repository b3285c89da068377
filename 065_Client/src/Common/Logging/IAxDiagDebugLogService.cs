/*
 * Lets callers switch AxDiag debug logging on and off.
 */
namespace Client.Common.Logging
{
    public interface IAxDiagDebugLogService
    {
        void EnableAxDiagLogging();

        void DisableAxDiagLogging();
    }
}
