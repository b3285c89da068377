/*
 * Long-running job states; StartPending is 0, so a default value reads as pending.
 */
namespace ExternalApi.TelvonexConnectApi.Common.LongRunning.Dtos
{
    public enum JobStatusDto
    {
        StartPending,
        Start,
        Finished,
        FinishedWithError,
        CancelPending,
        Canceled,
    }
}
