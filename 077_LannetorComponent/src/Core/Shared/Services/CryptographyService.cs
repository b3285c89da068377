/*
 * Encrypts and decrypts strings with ASP.NET Core data protection through one protector per
 * instance.
 */
using Microsoft.AspNetCore.DataProtection;

namespace Lannetor.Component.Core.Shared.Services;

public class CryptographyService : ICryptographyService
{
    private readonly IDataProtector protector;

    public CryptographyService(IDataProtectionProvider provider)
    {
        // Unprotect only accepts data protected under this same purpose string.
        protector = provider.CreateProtector("CryptographyService");
    }

    public string Encrypt(string plainText)
    {
        return protector.Protect(plainText);
    }

    public string Decrypt(string encryptedData)
    {
        return protector.Unprotect(encryptedData);
    }
}
