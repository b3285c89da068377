namespace Client.Application.Notifications
{
    /// <summary>
    /// One pop-up notification: a title and a message.
    /// </summary>
    public class Notification
    {
        public Notification(string title, string message)
        {
            Title = title;
            Message = message;
        }

        public string Title { get; }

        public string Message { get; }
    }
}
