namespace Server.Common.DatabaseHandling
{
    /// <summary>Where a database of the server is and how to log on to it.</summary>
    public class DatabaseConfiguration
    {
        public DatabaseConfiguration(string filePath, string userName, string password)
        {
            FilePath = filePath;
            UserName = userName;
            Password = password;
        }

        public string FilePath { get; }

        public string UserName { get; }

        public string Password { get; }
    }
}
