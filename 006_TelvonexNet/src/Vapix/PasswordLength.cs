/*
 * Two named password length values, eight and sixty-four.
 */
using JetBrains.Annotations;

namespace Telvonex.Net.Vapix
{
    public static class PasswordLength
    {
        public const int Eight = 8;
        public const int SixtyFour = 64;
    }
}
