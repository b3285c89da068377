namespace CA.Core.ApplicationSettings
{
    /// <summary>Remote-access (RMR) settings of the client.</summary>
    public interface IRmrSettings
    {
        string GetRmrRoot();

        bool GetIsSraEnableLocal();
    }
}
