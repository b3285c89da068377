namespace ServiceControl.Help
{
    /// <summary>
    /// Opens the help: F1 anywhere, or a topic (ServiceControlHelpService).
    /// </summary>
    public interface IServiceControlHelpService
    {
        void RegisterHelpCommandHandler();
        void ShowHelpTopic(string topic);
    }
}
