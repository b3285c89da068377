namespace Server.VideoSourceHandling.Recording
{
    /// <summary>
    /// Runs filter threads; left out of the server's assembly scan by the program.
    /// </summary>
    public sealed class FilterThreadRunnerService
    {
    }
}
