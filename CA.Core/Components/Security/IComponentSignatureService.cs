using System.IO;
using Org.BouncyCastle.Crypto.Parameters;

namespace CA.Core.Components.Security
{
    /// <summary>
    /// Checks the signature of a component file's content against the publisher's public key.
    /// </summary>
    public interface IComponentSignatureService
    {
        /// <summary>
        /// True only when <paramref name="signature"/> is a valid signature of the whole
        /// <paramref name="content"/> made with the private key of <paramref name="publicKey"/>.
        /// </summary>
        bool HasExpectedSignature(byte[] signature, Stream content, RsaKeyParameters publicKey);
    }
}
