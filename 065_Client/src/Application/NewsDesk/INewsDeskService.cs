namespace Client.Application.NewsDesk
{
    /// <summary>
    /// Managed news desk
    /// </summary>
    public interface INewsDeskService
    {
        /// <summary>
        /// Open the news desk page
        /// </summary>
        /// <param name="topic">id of the section to display</param>
        void OpenNewsDeskTab(string topic = null);
    }
}
