using System.IO;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

namespace CA.Core.Components.Security.Private
{
    /// <summary>
    /// Checks an RSA signature (SHA-256, PKCS#1) of the whole content against the publisher's public key.
    /// </summary>
    internal class ComponentSignatureService : IComponentSignatureService
    {
        private const string SignatureAlgorithm = "SHA-256withRSA";
        private const int BufferSize = 81920;

        public bool HasExpectedSignature(byte[] signature, Stream content, RsaKeyParameters publicKey)
        {
            if (signature == null)
            {
                return false;
            }

            var signer = SignerUtilities.GetSigner(SignatureAlgorithm);
            signer.Init(false, publicKey);

            var buffer = new byte[BufferSize];
            int read;
            while ((read = content.Read(buffer, 0, buffer.Length)) > 0)
            {
                signer.BlockUpdate(buffer, 0, read);
            }

            return signer.VerifySignature(signature);
        }
    }
}
