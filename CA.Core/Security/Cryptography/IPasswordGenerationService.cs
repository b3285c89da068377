namespace CA.Core.Security.Cryptography
{
    /// <summary>Generates random passwords.</summary>
    public interface IPasswordGenerationService
    {
        string GeneratePasswordWithMinimumLength(int minimumRequiredLength = 32, int minimumRequiredUniqueChars = 5, PasswordOptions options = default(PasswordOptions));
        string GeneratePasswordWithSetLength(int length = 8, PasswordOptions options = null);
    }
}
