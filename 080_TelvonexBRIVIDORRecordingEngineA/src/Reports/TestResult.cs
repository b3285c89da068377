/*
 * Outcome of a test run, written as the result attribute.
 */
namespace Telvonex.Brividor.RecordingEngineAmp.Reports
{
    public enum TestResult
    {
        Unknown,
        Passed,
        Failed,
        Cancelled
    }
}
