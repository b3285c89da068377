using System.Collections.Generic;

namespace ExternalApi.AcsApi.Common.UserHandling.Dtos
{
    /// <summary>
    /// Contains a securityId
    /// </summary>
    public class SecurityIdentifierDto
    {
        /// <summary>
        /// Nulls become an empty string and an empty list, so the properties are never null.
        /// </summary>
        public SecurityIdentifierDto(string userSid = null, IReadOnlyList<string> groupSids = null)
        {
            UserSid = userSid ?? string.Empty;
            GroupSids = groupSids ?? new List<string>();
        }

        /// <summary>
        /// Gets the user SID.
        /// </summary>
        public string UserSid { get; }

        /// <summary>
        /// Gets a list of group SIDs for the user.
        /// </summary>
        public IReadOnlyList<string> GroupSids { get; }
    }
}
