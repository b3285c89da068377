using System;
using System.Linq;
using CA.Core.Security.Cryptography;
using Xunit;

namespace CA.Core.Tests
{
    public class PasswordGenerationTests
    {
        [Fact]
        public void GeneratedPasswords_DoNotAlwaysEndWithTheFirstRequiredCharacter()
        {
            var service = (IPasswordGenerationService)Activator.CreateInstance(
                typeof(IPasswordGenerationService).Assembly.GetType("CA.Core.Security.Cryptography.Private.PasswordGenerationService", true), true);

            var lastCharacters = Enumerable.Range(0, 50).Select(_ => service.GeneratePasswordWithSetLength().Last()).ToList();

            Assert.Contains(lastCharacters, c => !char.IsUpper(c));
        }
    }
}
