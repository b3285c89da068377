/*
 * Holds the shared fault namespaces and prebuilt FaultCode values that CameraStationFaultException
 * attaches to its faults. One generic Client code serves SOAP 1.1. For the other path there is one
 * sender code per fault kind, each with a subcode named after the kind in either the base or the
 * extended namespace. The codes are built once during static initialization and reused for every
 * fault.
 */
namespace Telvonex.CameraStationApi.WebServiceFacades.Error
{
    using System.ServiceModel;

    internal static class FaultCodes
    {
        /// <summary>
        /// Static initializers run in textual order, so both namespace strings stay declared above
        /// the codes that read them; moved below, those codes would get a null namespace.
        /// </summary>
        internal static readonly string FaultNamespace = "http://www.telvonex.com/webservice/storage/error";

        internal static readonly string ExtendedFaultNamespace = "http://www.telvonex.com/webservice/camerastation/error";

        /// <summary>
        /// Plain Client code in the SOAP 1.1 envelope namespace; it carries no subcode, so the kind
        /// must travel in the reason text.
        /// </summary>
        internal static FaultCode ClientFaultCode = new FaultCode("Client", "http://schemas.xmlsoap.org/soap/envelope/");

        /// <summary>
        /// CreateSenderFaultCode yields a Sender code with this name and namespace as its subcode.
        /// </summary>
        internal static FaultCode InternalDeviceError = FaultCode.CreateSenderFaultCode("InternalDeviceError", FaultNamespace);

        internal static FaultCode InvalidCameraToken = FaultCode.CreateSenderFaultCode("InvalidCameraToken", FaultNamespace);

        internal static FaultCode InvalidFilterOperand = FaultCode.CreateSenderFaultCode("InvalidFilterOperand", FaultNamespace);

        internal static FaultCode InvalidFilterOperation = FaultCode.CreateSenderFaultCode("InvalidFilterOperation", FaultNamespace);

        internal static FaultCode InvalidRecordingToken = FaultCode.CreateSenderFaultCode("InvalidRecordingToken", FaultNamespace);

        internal static FaultCode InvalidSourceConfiguration = FaultCode.CreateSenderFaultCode("InvalidSourceConfiguration", FaultNamespace);

        internal static FaultCode OperationNotImplemented = FaultCode.CreateSenderFaultCode("OperationNotImplemented", FaultNamespace);

        internal static FaultCode ProtocolNotSupported = FaultCode.CreateSenderFaultCode("ProtocolNotSupported", FaultNamespace);

        internal static FaultCode RecordingInProgress = FaultCode.CreateSenderFaultCode("RecordingInProgress", FaultNamespace);

        internal static FaultCode RecordingLocked = FaultCode.CreateSenderFaultCode("RecordingLocked", FaultNamespace);

        internal static FaultCode UnableToCreateSourceConfiguration = FaultCode.CreateSenderFaultCode("UnableToCreateSourceConfiguration", FaultNamespace);

        internal static FaultCode UnableToDeleteSourceConfiguration = FaultCode.CreateSenderFaultCode("UnableToDeleteSourceConfiguration", FaultNamespace);

        /// <summary>
        /// The codes from here down use the extended namespace; the ones above use the base one.
        /// </summary>
        internal static FaultCode InvalidEventToken = FaultCode.CreateSenderFaultCode("InvalidEventToken", ExtendedFaultNamespace);

        internal static FaultCode InvalidIOToken = FaultCode.CreateSenderFaultCode("InvalidIOToken", ExtendedFaultNamespace);

        internal static FaultCode InvalidIOConfiguration = FaultCode.CreateSenderFaultCode("InvalidIOConfiguration", ExtendedFaultNamespace);

        internal static FaultCode NotSupportedOperation = FaultCode.CreateSenderFaultCode("NotSupportedOperation", ExtendedFaultNamespace);

        internal static FaultCode InvalidBookmarkToken = FaultCode.CreateSenderFaultCode("InvalidBookmarkToken", ExtendedFaultNamespace);

        internal static FaultCode CameraConfigurationError = FaultCode.CreateSenderFaultCode("CameraConfigurationError", ExtendedFaultNamespace);

        internal static FaultCode UnauthorizedAccess = FaultCode.CreateSenderFaultCode("UnauthorizedAccess", ExtendedFaultNamespace);

        internal static FaultCode CameraNotAccessable = FaultCode.CreateSenderFaultCode("CameraNotAccessable", ExtendedFaultNamespace);
    }
}
