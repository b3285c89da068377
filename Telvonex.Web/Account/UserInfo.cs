namespace Telvonex.Web.Account
{
    /// <summary>
    /// The signed-in vendor account.
    /// </summary>
    public class UserInfo
    {
        public UserInfo(string email)
        {
            Email = email;
        }

        public string Email { get; }
    }
}
