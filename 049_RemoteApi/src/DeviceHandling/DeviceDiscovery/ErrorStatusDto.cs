#region Import Directives
using System.Runtime.Serialization;

#endregion

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// Describes DeviceStatus from DeviceDiscovery.
    /// 
    /// Processflow:
    /// 
    /// ErrorStatus 
    /// ->  Invalid Credentials. (CameraDevice is valid. Credentials are not valid) Cameras with different Admin accounts 
    ///     are handled as Devices with unique Credentials
    /// ->  ((NonValid Credentials) AND (Secure Discovery is Failed))
    /// ->  Communication Error (CameraDevice is invalid.)
    /// ->  Firmware (CameraDevice is valid, but Firmware need to be updated)
    /// ->  Incompatible Device
    /// ->  Model Not Supported
    /// ->  Faulty Device
    /// 
    /// LiveCheck Status
    /// ->  TiltOrientation not set.
    /// 
    /// </summary>
    [DataContract]
    public class ErrorStatusDto
    {
        /// <summary>
        /// The constructor for the ErrorStatusDto.
        /// </summary>
        /// <param name="credentialStatus">Established the status of the credentials.</param>
        /// <param name="isCommunicationError">True if there is a communcation error.</param>
        /// <param name="isFirmwareObsolete">True if the firmware is obsolete.</param>
        /// <param name="isIncompatibleDevice">TRue if the device is incompatible.</param>
        /// <param name="isFaultyDevice">True if the device is faulty.</param>
        /// <param name="isTiltOrientationNotSet">True if the tilt orientation is not set.</param>
        /// <param name="isModelNotSupported">TRue if the model is not supported.</param>
        /// <param name="isUnsupportedOnvifDevice">True if the device is not supported</param>
        /// <param name="isCompanionLine">True if the device is a companion line</param>
        public ErrorStatusDto(CredentialStatus credentialStatus, bool isCommunicationError, bool isFirmwareObsolete,
            bool isIncompatibleDevice, bool isFaultyDevice, bool isTiltOrientationNotSet, bool isModelNotSupported, bool isUnsupportedOnvifDevice, bool isCompanionLine )
        {
            // Any CredentialStatus other than Valid makes HasError true. Only Invalid and
            // DigestNotSupported make HasInvalidCredentials true. This class does not derive from
            // Dto, so it carries no ServerId. IsAlreadyDiscovered has no parameter here, so it
            // starts false, and Clone does not copy it.
            CredentialStatus = credentialStatus;
            // Each boolean flag below counts toward HasError, except the tilt orientation flag.
            IsCommunicationError = isCommunicationError;
            IsFirmwareObsolete = isFirmwareObsolete;
            IsIncompatibleDevice = isIncompatibleDevice;
            IsFaultyDevice = isFaultyDevice;
            // Tilt orientation is left out of HasError. It is combined only into IsReadyToUse.
            IsTiltOrientationNotSet = isTiltOrientationNotSet;
            // The parameter order differs from the property order: isModelNotSupported follows
            // isTiltOrientationNotSet. Clone passes values in parameter order, so a new parameter
            // must also be added to Clone.
            IsModelNotSupported = isModelNotSupported;
            // Counts toward HasError, like the device flags above.
            IsUnsupportedOnvifDevice = isUnsupportedOnvifDevice;
            // Counts toward HasError, even though the device itself may respond.
            IsCompanionLine = isCompanionLine;
        }

        #region Properties

        /// <summary>
        /// Established the status of the credentials.
        /// </summary>
        [DataMember]
        public CredentialStatus CredentialStatus { get; set; }
        /// <summary>
        /// True if there are communication errors, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsCommunicationError { get; set; }
        /// <summary>
        /// True if the firmware needs to be updated, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsFirmwareObsolete { get; set; }
        /// <summary>
        /// True if the model is not supported, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsModelNotSupported { get; set; }
        /// <summary>
        /// True if the device is incompatible, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsIncompatibleDevice { get; set; }
        /// <summary>
        /// True if the device is faulty, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsFaultyDevice { get; set; }
        /// <summary>
        /// True if the tilt orientation is not set, false if it is set.
        /// </summary>
        [DataMember]
        public bool IsTiltOrientationNotSet { get; set; }
        /// <summary>
        /// True if the device has already been found via discover, false otherwise.
        /// </summary>
        [DataMember]
        public bool IsAlreadyDiscovered { get; set; }
        /// <summary>
        /// True if the device is an unsupported ONVIF device
        /// </summary>
        [DataMember]
        public bool IsUnsupportedOnvifDevice { get; set; }
        /// <summary>
        /// True if the ONVIF device is a companion line 
        /// </summary>
        [DataMember]
        public bool IsCompanionLine { get; set; }
        /// <summary>
        /// True if any error has been found for the device.
        /// </summary>
        public bool HasError =>  CredentialStatus != CredentialStatus.Valid || IsCommunicationError ||
                    IsFirmwareObsolete || IsIncompatibleDevice || IsModelNotSupported || IsUnsupportedOnvifDevice ||
                    IsFaultyDevice || IsCompanionLine;
        /// <summary>
        /// True if the device has an error or the tilt orientation is not set.
        /// </summary>
        public bool IsReadyToUse => HasError || IsTiltOrientationNotSet;
        /// <summary>
        /// True if the credentials are invalid, false otherwise.
        /// </summary>
        public bool HasInvalidCredentials => CredentialStatus == CredentialStatus.Invalid || CredentialStatus == CredentialStatus.DigestNotSupported;

        // What the newer discovery pages read.
        [DataMember]
        public bool IsUserSetupRequired { get; set; }
        [DataMember]
        public bool IsCertificateError { get; set; }
        [DataMember]
        public bool IsCertificateAuthorityExpired { get; set; }
        [DataMember]
        public bool IsCertificateNameMismatch { get; set; }
        [DataMember]
        public bool IsBruteForceProtectionTriggered { get; set; }
        [DataMember]
        public bool HasUnsupportedVideoCodec { get; set; }
        [DataMember]
        public bool HasUnsupportedAudioCodec { get; set; }
        [DataMember]
        public bool HasUnsupportedOnvifHttpsOption { get; set; }
        /// <summary>
        /// True if the device's HTTPS certificate is not trusted, has an expired authority or another name.
        /// </summary>
        public bool HasTrustErrors => IsCertificateError || IsCertificateAuthorityExpired || IsCertificateNameMismatch;
        public bool IsTrustError => HasTrustErrors;
        #endregion

        /// <summary>
        /// Method for cloning the values from an object to a newly created object.
        /// </summary>
        public ErrorStatusDto Clone() => new ErrorStatusDto(CredentialStatus, IsCommunicationError, IsFirmwareObsolete, IsIncompatibleDevice, IsFaultyDevice,
            IsTiltOrientationNotSet, IsModelNotSupported, IsUnsupportedOnvifDevice, IsCompanionLine);
    }
}
