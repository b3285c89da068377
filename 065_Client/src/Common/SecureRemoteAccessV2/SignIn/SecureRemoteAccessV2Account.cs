/*
 * Holds the cached SRA v2 sign-in values. Valid requires a non-null SID and a non-empty
 * organization name and ID before the account is used or saved.
 */
using CA.Core.Security.Cryptography;
using static Client.Common.SecureRemoteAccessV2.Private.EncryptedStringHelper;

namespace Client.Common.SecureRemoteAccessV2.SignIn
{
	internal class SecureRemoteAccessV2Account
	{
		public EncryptedString SolmeBexSid { get; set; }
		public string OrganizationName { get; set; }
		public string OrganizationId { get; set; }

		public bool Valid()
		{
			return !HoldsNull(SolmeBexSid) && !string.IsNullOrEmpty(OrganizationName) && !string.IsNullOrEmpty(OrganizationId);
		}
	}
}
