namespace ServiceControl.Certificate.Private
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Org.BouncyCastle.Crypto;
    using Org.BouncyCastle.OpenSsl;
    using Org.BouncyCastle.Pkcs;
    using Org.BouncyCastle.Security;
    using Telvonex.Core.Logging;
    using BcX509Certificate = Org.BouncyCastle.X509.X509Certificate;

    /// <summary>
    /// PEM files are read with BouncyCastle (.NET Framework has no PEM key import) and joined into one PKCS#12 chain.
    /// </summary>
    internal class CertificateFileService : ICertificateFileService
    {
        private const X509KeyStorageFlags StorageFlags = X509KeyStorageFlags.Exportable;

        public CertificateOperationResult TryReadPfxCertificates(string containerPath, string password, out X509Certificate2Collection certificates)
        {
            certificates = null;
            if (!File.Exists(containerPath))
            {
                return CertificateOperationResult.PathNotFound;
            }

            try
            {
                var collection = new X509Certificate2Collection();
                collection.Import(containerPath, password, StorageFlags);
                certificates = collection;
                return CertificateOperationResult.Success;
            }
            catch (CryptographicException e)
            {
                Log.Warn("Could not read {0}: {1}", containerPath, e.Message);
                return CertificateOperationResult.InvalidPassword;
            }
        }

        public CertificateOperationResult TryReadPemCertificates(string certificatePath, string keyPath, string password, out X509Certificate2Collection certificates)
        {
            certificates = null;
            if (!File.Exists(certificatePath) || !File.Exists(keyPath))
            {
                return CertificateOperationResult.PathNotFound;
            }

            try
            {
                var chain = new List<X509CertificateEntry>();
                using (var reader = File.OpenText(certificatePath))
                {
                    var pemReader = new PemReader(reader);
                    object item;
                    while ((item = pemReader.ReadObject()) != null)
                    {
                        if (item is BcX509Certificate certificate)
                        {
                            chain.Add(new X509CertificateEntry(certificate));
                        }
                    }
                }

                AsymmetricKeyParameter privateKey;
                using (var reader = File.OpenText(keyPath))
                {
                    var key = new PemReader(reader, new PasswordFinder(password)).ReadObject();
                    privateKey = key is AsymmetricCipherKeyPair pair ? pair.Private : key as AsymmetricKeyParameter;
                }

                if (chain.Count == 0 || privateKey == null || !privateKey.IsPrivate)
                {
                    return CertificateOperationResult.Unknown;
                }

                var store = new Pkcs12StoreBuilder().Build();
                store.SetKeyEntry("server", new AsymmetricKeyEntry(privateKey), chain.ToArray());
                using (var stream = new MemoryStream())
                {
                    store.Save(stream, Array.Empty<char>(), new SecureRandom());
                    var collection = new X509Certificate2Collection();
                    collection.Import(stream.ToArray(), string.Empty, StorageFlags);
                    certificates = collection;
                }

                return CertificateOperationResult.Success;
            }
            catch (Exception e) when (e is PemException || e is InvalidCipherTextException || e is Org.BouncyCastle.Security.PasswordException || e is IOException)
            {
                Log.Warn("Could not read {0} and {1}: {2}", certificatePath, keyPath, e.Message);
                return CertificateOperationResult.InvalidPassword;
            }
        }

        private sealed class PasswordFinder : IPasswordFinder
        {
            private readonly string password;

            public PasswordFinder(string password)
            {
                this.password = password;
            }

            public char[] GetPassword() => (password ?? string.Empty).ToCharArray();
        }
    }
}
