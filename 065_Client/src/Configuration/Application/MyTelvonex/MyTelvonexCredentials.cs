/*
 * Immutable pair of user name and password, set once in the constructor and only read afterwards.
 */
namespace Client.Configuration.Application.MyTelvonex
{
    public class MyTelvonexCredentials 
    {
        public MyTelvonexCredentials(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; }
        public string Password { get; }
    }
}
