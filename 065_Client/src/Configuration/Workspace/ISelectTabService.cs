namespace Client.Configuration.Workspace
{
    /// <summary>
    /// Brings the configuration workspace forward with its servers page showing the overview.
    /// </summary>
    public interface ISelectTabService
    {
        void SelectServersTab();
    }
}
