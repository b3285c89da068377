/*
 * Builds the SOAP faults that the service facades throw, with one factory per error kind, each
 * taking a human-readable reason. Every factory checks SoapVersion.IsSoap11 at call time. Under
 * SOAP 1.1 it returns a generic Client fault whose reason text carries the fault kind, built by
 * GetFaultString. Otherwise the reason stays plain and the kind travels as a sender subcode from
 * FaultCodes. The factories return the exception rather than throwing it, so callers write throw
 * CameraStationFaultException.X(...), and every reason text is tagged with the current culture.
 */
namespace Telvonex.CameraStationApi.WebServiceFacades.Error
{
    using System.ServiceModel;
    using Telvonex.CameraStationApi.Components;

    /// <summary>
    /// Static and stateless; the only varying input besides the reason is the SOAP version flag,
    /// read fresh on each call, so the same call yields a different fault shape if that flag
    /// changes.
    /// </summary>
    internal static class CameraStationFaultException
    {
        /// <summary>
        /// Worked example: InvalidCameraToken("camera 7 not found") under SOAP 1.1 yields code
        /// Client and reason FaultCodes.FaultNamespace + "/InvalidCameraToken: camera 7 not found";
        /// otherwise it yields reason "camera 7 not found" with the InvalidCameraToken sender code.
        /// </summary>
        internal static FaultException InvalidCameraToken(string reason)
        {
            // SOAP 1.1 has no fault subcodes, so the specific kind is folded into the reason
            // string and the code is the generic Client one.
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidCameraToken", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            // Without the SOAP 1.1 flag the reason passes through unchanged; a receiver reads the
            // kind from the code's subcode instead.
            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidCameraToken);
        }

        /// <summary>
        /// Same two-branch shape as InvalidCameraToken; the literal given to GetFaultString matches
        /// the FaultCodes field's subcode name, keeping the two SOAP forms aligned.
        /// </summary>
        internal static FaultException InvalidRecordingToken(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidRecordingToken", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidRecordingToken);
        }

        /// <summary>
        /// Each call allocates a new FaultException, while the FaultCode instance it carries is the
        /// shared static from FaultCodes.
        /// </summary>
        internal static FaultException RecordingLocked(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("RecordingLocked", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.RecordingLocked);
        }

        internal static FaultException RecordingInProgress(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("RecordingInProgress", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.RecordingInProgress);
        }

        /// <summary>
        /// Operand and operation faults use distinct codes, InvalidFilterOperand and
        /// InvalidFilterOperation, so receivers can tell them apart.
        /// </summary>
        internal static FaultException InvalidFilterOperand(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidFilterOperand", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidFilterOperand);
        }

        internal static FaultException InvalidFilterOperation(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidFilterOperation", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidFilterOperation);
        }

        /// <summary>
        /// The three source-configuration faults (invalid, unable to create, unable to delete) each
        /// have their own code in FaultNamespace, so create and delete failures are reported apart
        /// from an invalid configuration.
        /// </summary>
        internal static FaultException InvalidSourceConfiguration(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidSourceConfiguration", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidSourceConfiguration);
        }

        internal static FaultException UnableToCreateSourceConfiguration(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("UnableToCreateSourceConfiguration", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.UnableToCreateSourceConfiguration);
        }

        internal static FaultException UnableToDeleteSourceConfiguration(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("UnableToDeleteSourceConfiguration", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.UnableToDeleteSourceConfiguration);
        }

        /// <summary>
        /// FeatureToggleHelper.ThrowIfFeatureToggled throws the fault built here when its flag is
        /// false, passing a reason that names the calling member.
        /// </summary>
        internal static FaultException OperationNotImplemented(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("OperationNotImplemented", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.OperationNotImplemented);
        }

        /// <summary>
        /// As in every factory here, the SOAP 1.1 branch uses ClientFaultCode whatever the kind, so
        /// the reason text is the only place the kind appears there.
        /// </summary>
        internal static FaultException InternalDeviceError(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InternalDeviceError", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InternalDeviceError);
        }

        internal static FaultException ProtocolNotSupported(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("ProtocolNotSupported", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ProtocolNotSupported);
        }

        internal static FaultException InvalidEventToken(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidEventToken", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidEventToken);
        }

        /// <summary>
        /// InvalidIOToken and InvalidIOConfiguration pair up the same way: one kind for a bad
        /// token, another for a bad configuration, both coded in ExtendedFaultNamespace.
        /// </summary>
        internal static FaultException InvalidIOToken(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidIOToken", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidIOToken);
        }

        internal static FaultException InvalidIOConfiguration(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidIOConfiguration", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidIOConfiguration);
        }

        /// <summary>
        /// Kept apart from OperationNotImplemented: each has its own code, this one in the extended
        /// namespace and that one in the base namespace.
        /// </summary>
        internal static FaultException NotSupportedOperation(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("NotSupportedOperation", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.NotSupportedOperation);
        }

        internal static FaultException InvalidBookmarkToken(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("InvalidBookmarkToken", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.InvalidBookmarkToken);
        }

        internal static FaultException CameraConfigurationError(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("CameraConfigurationError", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.CameraConfigurationError);
        }

        /// <summary>
        /// The kind strings are plain literals, so renaming a factory method does not change the
        /// fault; only the literal and the FaultCodes field do.
        /// </summary>
        internal static FaultException UnauthorizedAccess(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("UnauthorizedAccess", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.UnauthorizedAccess);
        }

        /// <summary>
        /// The literal keeps the field's spelling CameraNotAccessable, which is also the subcode
        /// name sent on the wire.
        /// </summary>
        internal static FaultException CameraNotAccessable(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("CameraNotAccessable", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.CameraNotAccessable);
        }

        internal static FaultException LicenseError(string reason)
        {
            if (SoapVersion.IsSoap11)
            {
                return new FaultException(new FaultReason(new FaultReasonText(GetFaultString("LicenseError", reason), System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.ClientFaultCode);
            }

            return new FaultException(new FaultReason(new FaultReasonText(reason, System.Globalization.CultureInfo.CurrentCulture)), FaultCodes.CameraNotAccessable);
        }

        /// <summary>
        /// Joins namespace, kind and reason as "{0}/{1}: {2}"; with kind RecordingLocked and reason
        /// "locked by another user" it gives FaultCodes.FaultNamespace + "/RecordingLocked: locked
        /// by another user". The prefix is always FaultCodes.FaultNamespace, including for kinds
        /// whose sender code sits in ExtendedFaultNamespace.
        /// </summary>
        private static string GetFaultString(string faultType, string reason)
        {
            // CurrentCulture does not change the output because all three arguments are strings,
            // and a null reason formats as an empty string.
            return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}/{1}: {2}", FaultCodes.FaultNamespace, faultType, reason);
        }
    }
}
