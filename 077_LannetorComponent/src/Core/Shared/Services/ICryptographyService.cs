/*
 * Encrypts a string to a string form and decrypts it back.
 */
namespace Lannetor.Component.Core.Shared.Services;

public interface ICryptographyService
{
    string Encrypt(string plainText);

    string Decrypt(string encryptedData);
}
