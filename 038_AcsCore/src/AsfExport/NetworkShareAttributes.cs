/*
 * Holds a username and password as read-only values set once by the constructor.
 */
namespace AcsCore.AsfExport
{
    public class NetworkShareAttributes
    {
        public NetworkShareAttributes(string username, string password)
        {
            this.Password = password;
            this.Username = username;
        }

        public string Password { get; }

        public string Username { get; }
    }
}
