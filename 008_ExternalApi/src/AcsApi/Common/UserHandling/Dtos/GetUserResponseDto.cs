namespace ExternalApi.AcsApi.Common.UserHandling.Dtos
{
    /// <summary>
    /// Contains the account information of the user currently logged in.
    /// </summary>
    public class GetUserResponseDto
    {
        /// <summary>
        /// Both names are stored as given.
        /// </summary>
        public GetUserResponseDto(string userName, string computerName)
        {
            UserName = userName;
            ComputerName = computerName;
        }

        /// <summary>
        /// Gets the name of the currently logged in user.
        /// </summary>
        public string UserName { get; }

        /// <summary>
        /// Gets the name of the computer the requesting user is on.
        /// </summary>
        public string ComputerName { get; }
    }
}
