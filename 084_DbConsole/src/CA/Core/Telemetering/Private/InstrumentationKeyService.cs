/*
 * Supplies the telemetry instrumentation key for a deployment environment by choosing one of three
 * stored encrypted values and decrypting it with AES. Encrypt and TryDecrypt are inverses of each
 * other. Both take key and IV from BuildEncryptionKey, use PKCS7 padding and UTF-16 text, and
 * store the result as Base64. GetInstrumentationKey turns a failed decryption into an assertion
 * failure, whereas TryDecrypt itself only logs and returns false.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.Environments;

namespace CA.Core.Telemetering.Private;

[SingleInstance]
internal class InstrumentationKeyService : IInstrumentationKeyService {
    private const string EncryptionSalt = "<encryption-salt>";

    private const string AcsInsightsDevInstrumentationKey = "<encrypted-dev-instrumentation-key>";
    private const string AcsInsightsTestInstrumentationKey = "<encrypted-test-instrumentation-key>";
    private const string AcsInsightsProdInstrumentationKey = "<encrypted-prod-instrumentation-key>";

    public string GetInstrumentationKey(DeploymentEnvironment deploymentEnvironment) {
        if (TryDecrypt(GetEncryptedInstrumentationKey(deploymentEnvironment), out string? instrumentationKey)) {
            return instrumentationKey;
        }

        throw Asserter.FailException(
            $"The instrumentation key for the current deployment environment: " +
            $"\"{deploymentEnvironment}\" could not be decrypted.");
    }

    internal string? Encrypt(string? text) {
        if (string.IsNullOrEmpty(text)) {
            return text;
        }

        using Aes aes = Aes.Create();
        aes.Padding = PaddingMode.PKCS7;

        (byte[] key, byte[] vector) = BuildEncryptionKey();
        ICryptoTransform encryptor = aes.CreateEncryptor(key, vector);

        using MemoryStream memoryStream = new();
        using CryptoStream cryptoStream = new(memoryStream, encryptor, CryptoStreamMode.Write);
        // Disposing the writer in its own block also disposes the CryptoStream, which flushes the
        // final padded block before the bytes are read. MemoryStream.ToArray still works after the
        // stream is closed.
        using (StreamWriter stringWriter = new(cryptoStream, Encoding.Unicode)) {
            stringWriter.Write(text);
        }

        return Convert.ToBase64String(memoryStream.ToArray());
    }

    internal bool TryDecrypt(string? text, [NotNullWhen(true)] out string? decryptedText) {
        // Null or empty input is returned unchanged and counts as success, the same way Encrypt
        // passes it through.
        if (string.IsNullOrEmpty(text)) {
            decryptedText = text;
            return true;
        }

        try {
            using Aes aes = Aes.Create();
            aes.Padding = PaddingMode.PKCS7;

            (byte[] key, byte[] vector) = BuildEncryptionKey();
            ICryptoTransform decryptor = aes.CreateDecryptor(key, vector);

            using MemoryStream memoryStream = new(Convert.FromBase64String(text));
            using CryptoStream cryptoStream = new(memoryStream, decryptor, CryptoStreamMode.Read);
            using StreamReader stringReader = new(cryptoStream, Encoding.Unicode);

            decryptedText = stringReader.ReadToEnd();
            return true;
        }
        catch (Exception ex) when (ex.IsNotFatal()) {
            Log.Info($"Unable to decrypt string: {ex}");
            decryptedText = default;
            return false;
        }
    }

    private static string GetEncryptedInstrumentationKey(DeploymentEnvironment deploymentEnvironment) {
        // Each branch logs which environment's key was chosen before returning it, and an unknown
        // enum value raises an assertion failure.
        switch (deploymentEnvironment) {
            case DeploymentEnvironment.Production:
                Log.Info("Using Production telemetry key");
                return AcsInsightsProdInstrumentationKey;
            case DeploymentEnvironment.Development:
                Log.Info("Using Dev telemetry key");
                return AcsInsightsDevInstrumentationKey;
            case DeploymentEnvironment.Test:
                Log.Info("Using test telemetry key");
                return AcsInsightsTestInstrumentationKey;
            default:
                throw Asserter.FailException($"{deploymentEnvironment} has unexpected state");
        }
    }

    /// <summary>
    /// Derives a 32-byte AES-256 key and a 16-byte IV from one PBKDF2 stream using 1000 iterations
    /// and SHA-1. The salt is the SHA-256 hash of the password length written as decimal ASCII, so
    /// it depends only on that length. The two GetBytes calls read consecutive output, so they must
    /// stay in the order key, then vector.
    /// </summary>
    private static (byte[] key, byte[] vector) BuildEncryptionKey() {
        string password = GetSecret(
            "<encoded-secret>"
        ) + EncryptionSalt;

        byte[] salt = SHA256.HashData(Encoding.ASCII.GetBytes(password.Length.ToString(CultureInfo.InvariantCulture)));
        Rfc2898DeriveBytes deriveBytes = new(password, salt, 1000, HashAlgorithmName.SHA1);

        return (deriveBytes.GetBytes(32), deriveBytes.GetBytes(16));
    }

    /// <summary>
    /// Outside a copy run, a digit sets how many of the following characters are copied, and any
    /// other character is skipped. Inside a run, every character is copied, digits included. Trace
    /// for 'x2aby1c': x is skipped, 2 copies a and b, y is skipped, 1 copies c, giving 'abc'.
    /// </summary>
    private static string GetSecret(string body) {
        string secret = string.Empty;
        int skip = 0;

        foreach (char c in body) {
            if (skip > 0) {
                secret += c;
                skip--;
            } else if (int.TryParse(c.ToString(), out int result)) {
                skip += result;
            }
        }

        return secret;
    }
}
