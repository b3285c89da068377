using System.Security.Cryptography;
using System.Text;
using DatabaseManagement.Wrappers;

namespace DatabaseManagement.Security;

/// <summary>
/// A password as PostgreSQL stores it for scram-sha-256 (RFC 5802/7677):
/// "SCRAM-SHA-256$4096:salt$StoredKey:ServerKey", all base64.
/// </summary>
public sealed class ScramSHA256Hash
{
    private const int Iterations = 4096;
    private const int SaltLength = 16;

    private readonly string value;

    private ScramSHA256Hash(string value)
    {
        this.value = value;
    }

    public static ScramSHA256Hash Create(string password, IRandomNumberGeneratorWrapper randomNumberGenerator)
    {
        var salt = new byte[SaltLength];
        randomNumberGenerator.GetBytes(salt);

        var saltedPassword = Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, Iterations, HashAlgorithmName.SHA256, 32);
        var clientKey = HMACSHA256.HashData(saltedPassword, Encoding.ASCII.GetBytes("Client Key"));
        var storedKey = SHA256.HashData(clientKey);
        var serverKey = HMACSHA256.HashData(saltedPassword, Encoding.ASCII.GetBytes("Server Key"));

        return new ScramSHA256Hash(FormattableString.Invariant(
            $"SCRAM-SHA-256${Iterations}:{Convert.ToBase64String(salt)}${Convert.ToBase64String(storedKey)}:{Convert.ToBase64String(serverKey)}"));
    }

    public override string ToString() => value;
}
