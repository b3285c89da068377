/*
 * Shares one HttpClient whose handler draws credentials from a CredentialCache, and lets callers
 * register credentials per address for basic or digest authentication. AddCredentials builds an
 * absolute URI from protocol and address, then under a lock keeps, replaces or adds the cache
 * entry, so later requests through the same client use it.
 */
namespace HttpClientManagement
{
    using Telvonex.Core.DependencyInjection;
    using System;
    using System.Net;
    using System.Net.Http;

    [SingleInstance]
    public class HttpClientManager : IHttpClientManager
    {
        private readonly CredentialCache credentialCache;
        private readonly object lockObject = new object();

        public HttpClientManager()
        {
            this.credentialCache = new CredentialCache();
            // The handler is given the same cache instance that AddCredentials fills.
            this.HttpClient = new HttpClient(new HttpClientHandler() { Credentials = this.credentialCache });
            // Requests send their body without first waiting for a 100-Continue response.
            this.HttpClient.DefaultRequestHeaders.ExpectContinue = false;
        }

        public HttpClient HttpClient { get; }

        public void AddCredentials(string address, Protocol protocol, PasswordEncryption passwordEncryption, NetworkCredential networkCredential)
        {
            string protocolString = protocol == Protocol.Http ? "http://" : "https://";
            if (!Uri.TryCreate(protocolString + address, UriKind.Absolute, out Uri uri))
            {
                throw new ArgumentException("Uri is not valid: " + protocolString + address);
            }

            string passwordEncryptionString = passwordEncryption == PasswordEncryption.Basic ? "basic" : "digest";

            lock (this.lockObject)
            {
                // An equal credential returns early; a differing one is removed first because
                // CredentialCache.Add rejects a duplicate URI and scheme.
                if (this.credentialCache.GetCredential(uri, passwordEncryptionString) != null)
                {
                    if (CompareCredentials(this.credentialCache.GetCredential(uri, passwordEncryptionString), networkCredential))
                    {
                        return; // Credentials are already set for this Uri
                    }
                    else
                    {
                        this.credentialCache.Remove(uri, passwordEncryptionString);
                        this.credentialCache.Add(uri, passwordEncryptionString, networkCredential);
                    }
                }
                else
                {
                    this.credentialCache.Add(uri, passwordEncryptionString, networkCredential);
                }
            }
        }

        /// <summary>
        /// Domain is not compared, so credentials differing only in domain count as equal.
        /// </summary>
        private static bool CompareCredentials(NetworkCredential credA, NetworkCredential credB)
        {
            return credA.UserName.Equals(credB.UserName, StringComparison.InvariantCulture) && credA.Password.Equals(credB.Password, StringComparison.InvariantCulture);
        }
    }
}
