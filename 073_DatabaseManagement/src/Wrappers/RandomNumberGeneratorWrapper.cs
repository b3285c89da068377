/*
 * Fills a caller's byte array with cryptographically strong random bytes through an interface so
 * the source can be replaced.
 */
using System.Security.Cryptography;

namespace DatabaseManagement.Wrappers;

public interface IRandomNumberGeneratorWrapper
{
    void GetBytes(byte[] salt);
}

internal class RandomNumberGeneratorWrapper : IRandomNumberGeneratorWrapper
{
    public void GetBytes(byte[] salt)
    {
        // A new generator is created for each call and disposed on return; the whole array is
        // filled.
        using var randomNumberGenerator = RandomNumberGenerator.Create();

        randomNumberGenerator.GetBytes(salt);
    }
}
