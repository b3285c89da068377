/*
 * Phases of a verification run, numbered 0 (Unknown) to 5 (Report).
 */
namespace WindowsClientApi.Services.InstallationVerifier
{
    public enum InstallationVerifierStepType
    {
        Unknown,
        Prepare,
        Deploy,
        Test,
        CleanUp,
        Report
    }
}
