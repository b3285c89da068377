/*
 * Per-class settings read by the generator: Prohibit drops a class, and Require forces one
 * character from it.
 */
namespace CA.Core.Security.Cryptography
{
	public class PasswordOptions
	{
		public CharacterOption Digit { get; set; }
		public CharacterOption Lowercase { get; set; }
		public CharacterOption Uppercase { get; set; }
		public CharacterOption NonAlphanumeric { get; set; }
	}
}
