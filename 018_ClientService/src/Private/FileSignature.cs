/*
 * Decides whether an executable or installer may be run by checking its Authenticode signature in
 * three steps. A signer certificate must be present, WinVerifyTrust must confirm the file content
 * still matches the signature, and the signer's certificate chain must build. Only then is the
 * signer's subject name compared with one fixed publisher name. Every failure is logged and turned
 * into false rather than thrown, so callers only see a yes or no answer.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace ClientService.Private
{
    internal static class FileSignature
    {
        /// <summary>
        /// Returns true only when all checks pass and the signer subject equals TrustedPublisher
        /// exactly.
        /// </summary>
        public static bool IsValidSignature(string filePath)
        {
            EventLogWriter.Debug("Validate: " + filePath);

            X509Certificate2 x509Certificate2;
            try
            {
                // CreateFromSignedFile reads the signer certificate from the embedded signature
                // and throws when the file is unsigned or unreadable, which lands in the catch
                // below.
                x509Certificate2 = new X509Certificate2(X509Certificate.CreateFromSignedFile(filePath));
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                EventLogWriter.Warn("No digital signature found " + e.Message);
                return false;
            }

            // Extracting the certificate does not prove the file is unchanged, so the content is
            // checked against the signature separately before the chain is examined.
            if (!IsFileIntegrityValid(filePath))
            {
                EventLogWriter.Warn("Digital signature does not match file content");
                return false;
            }

            //Check the digital certificate validity chain
            var chainOfTrust = new X509Chain();

            // Revocation is not checked at all, and the flags below ignore unknown revocation
            // status, so missing revocation data does not by itself fail the chain.
            chainOfTrust.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            chainOfTrust.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
            chainOfTrust.ChainPolicy.VerificationFlags = X509VerificationFlags.IgnoreEndRevocationUnknown
                                                         | X509VerificationFlags.IgnoreCtlSignerRevocationUnknown
                                                         | X509VerificationFlags.IgnoreCertificateAuthorityRevocationUnknown
                                                         | X509VerificationFlags.IgnoreRootRevocationUnknown;

            // Build returns false when the chain reports any status; that result is kept and
            // combined with the per-element check below.
            var bIsIntermediateValid = chainOfTrust.Build(x509Certificate2);

            //Check the status of the chain, a chain can be valid even if the authority root (or any base element)
            //is self signed, here we check the chain is not self signed
            EventLogWriter.Debug("Chain error status length: " + chainOfTrust.ChainStatus.Length);
            if (chainOfTrust.ChainStatus.Length != 0)
            {
                EventLogWriter.Warn("Chain error status length: " + chainOfTrust.ChainStatus.Length);

                for (var i = 0; i < chainOfTrust.ChainStatus.Length; i++)
                {
                    EventLogWriter.Warn("Chain status: " + chainOfTrust.ChainStatus[i].Status);
                    EventLogWriter.Warn("Chain status: " + chainOfTrust.ChainStatus[i].StatusInformation);
                }
            }

            // Starts true and turns false as soon as any chain element reports a status, so an
            // empty element list leaves it true.
            var bIsCertSigned = true;

            foreach (var element in chainOfTrust.ChainElements)
            {
                EventLogWriter.Debug("Element issuer name: " + element.Certificate.Issuer);
                EventLogWriter.Debug("Element certificate valid until: " + element.Certificate.NotAfter);

                EventLogWriter.Debug("Element information: " + element.Information);
                EventLogWriter.Debug("Element error status length: " + element.ChainElementStatus.Length);

                if (element.ChainElementStatus.Length != 0)
                {
                    EventLogWriter.Warn("Element error status number" + element.ChainElementStatus.Length);
                    bIsCertSigned = false;

                    for (var index = 0; index < element.ChainElementStatus.Length; index++)
                    {
                        EventLogWriter.Warn("Element status: " + element.ChainElementStatus[index].Status);
                        EventLogWriter.Warn("Element status: " + element.ChainElementStatus[index].StatusInformation);
                    }
                }
            }

            // Passes when either the whole chain built or no element carried an error status;
            // after that, only the publisher name decides.
            if (bIsIntermediateValid || bIsCertSigned)
            {
                // Ordinal string equality on the full distinguished name, so component order,
                // spacing and case must all match TrustedPublisher exactly.
                var isValid = x509Certificate2.SubjectName.Name == TrustedPublisher;

                EventLogWriter.Debug("Is Valid Signature: " + isValid);

                EventLogWriter.Debug("Publisher Information : " + x509Certificate2.SubjectName.Name);
                EventLogWriter.Debug("Valid From: " + x509Certificate2.GetEffectiveDateString());
                EventLogWriter.Debug("Valid To: " + x509Certificate2.GetExpirationDateString());
                EventLogWriter.Debug("Issued By: " + x509Certificate2.Issuer);

                return isValid;
            }

            EventLogWriter.Warn("Chain Not Valid (certificate is probably self-signed or no longer valid)");
            return false;
        }

        /// <summary>
        /// Managed mirror of the native file-info block; the Unicode char set marshals FilePath as
        /// a pointer to a wide string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct WinTrustFileInfo
        {
            public uint CbStruct;
            public string FilePath;
            public IntPtr File;
            public IntPtr KnownSubject;
        }

        /// <summary>
        /// Managed mirror of the native trust-data block, passed by reference, so the field order
        /// must match the native layout.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct WinTrustData
        {
            public uint CbStruct;
            public IntPtr PolicyCallbackData;
            public IntPtr SipClientData;
            public uint UiChoice;
            public uint RevocationChecks;
            public uint UnionChoice;
            public IntPtr FileInfo;
            public uint StateAction;
            public IntPtr StateData;
            public IntPtr UrlReference;
            public uint ProvFlags;
            public uint UiContext;
        }

        [DllImport("wintrust.dll", CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, ref Guid pgActionId, ref WinTrustData pWvtData);

        /// <summary>
        /// Asks WinVerifyTrust whether the file's signature covers its current content; a return of
        /// zero means success and any other code gives false.
        /// </summary>
        private static bool IsFileIntegrityValid(string filePath)
        {
            var fileInfo = new WinTrustFileInfo { CbStruct = (uint)Marshal.SizeOf(typeof(WinTrustFileInfo)), FilePath = filePath };
            // The file info is copied into unmanaged memory because WinTrustData holds it only as
            // a raw pointer.
            var fileInfoPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(WinTrustFileInfo)));
            Marshal.StructureToPtr(fileInfo, fileInfoPtr, false);
            try
            {
                // UI none, revocation none, file union choice, no revocation check by provider
                var data = new WinTrustData
                {
                    CbStruct = (uint)Marshal.SizeOf(typeof(WinTrustData)),
                    UiChoice = 2,
                    RevocationChecks = 0,
                    UnionChoice = 1,
                    FileInfo = fileInfoPtr,
                    ProvFlags = 0x10
                };
                var action = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
                return WinVerifyTrust(IntPtr.Zero, ref action, ref data) == 0;
            }
            finally
            {
                // DestroyStructure frees the unmanaged copy of FilePath made by StructureToPtr
                // before the block itself is released; freeing only the block would leak that
                // string.
                Marshal.DestroyStructure(fileInfoPtr, typeof(WinTrustFileInfo));
                Marshal.FreeHGlobal(fileInfoPtr);
            }
        }

        private static readonly string TrustedPublisher = "CN=Example Publisher Ltd, O=Example Publisher Ltd, L=Exampleville, C=SE";
    }
}
