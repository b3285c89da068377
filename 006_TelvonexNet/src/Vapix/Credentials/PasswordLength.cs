namespace Telvonex.Net.Vapix.Credentials
{
    /// <summary>
    /// Length of password
    /// </summary>
    public static class PasswordLength
    {
        /// <summary>
        /// Password length 8 
        /// </summary>
        public const int Eight = 8;
        /// <summary>
        /// Password length 64 
        /// </summary>
        public const int SixtyFour = 64;
    }
}
