namespace ExternalApi.AcsApi.Common.UserSearch.Dtos
{
    /// <summary>
    ///  Contains user account information about the computer that the service is running on.
    /// </summary>
    public class GetConnectedAccountResponseDto
    {
        /// <summary>
        /// All values are stored as given; isMemberOfDomain is not derived from defaultDomain.
        /// </summary>
        public GetConnectedAccountResponseDto(string defaultDomain, string serviceUser, bool isMemberOfDomain)
        {
            DefaultDomain = defaultDomain;
            ServiceUser = serviceUser;
            IsMemberOfDomain = isMemberOfDomain;
        }

        /// <summary>
        /// Gets the name of the domain the computer is a part of.
        /// </summary>
        public string DefaultDomain { get; }
        
        /// <summary>
        /// Gets the service user name.
        /// </summary>
        public string ServiceUser { get; }
        
        /// <summary>
        /// Gets a value indicating whether the computer is a member of a domain.
        /// </summary>
        public bool IsMemberOfDomain { get; }
    }
}
