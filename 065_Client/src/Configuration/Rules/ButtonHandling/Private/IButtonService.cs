namespace Client.Configuration.Rules.ButtonHandling.Private
{
    /// <summary>
    /// Responsible for adding handling of system buttons
    /// </summary>
    public interface IButtonService
    {
        /// <summary>
        /// Creates a button discovery task
        /// </summary>
        /// <returns><see cref="FindAllButtonsTask"/></returns>
        FindAllButtonsTask CreateFindAllButtonsTask();
    }
}
