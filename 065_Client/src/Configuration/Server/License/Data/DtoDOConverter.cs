/*
 * Translates between the licensing API's transfer objects and the client's WPF data objects in
 * both directions, with one static overload per type pair. Every converter returns null for a null
 * input. Otherwise it copies fields one for one into a new object, with a few rewrites: key
 * license dates are shifted to local time, implicit licenses get display text, and a company state
 * is dropped outside America when sending. License lists and support objects are converted by
 * sending each base license to its key or implicit overload by runtime type. Because the
 * DO-returning overloads share one name, the compile-time type of the argument picks which one
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Video.Licensing;

using Client.Properties;

namespace Client.Configuration.Server.License.Data
{
    public static class DtoDOConverter
    {
        #region "LicenseFormInfo"
        /// <summary>
        /// Copies every form field, including CompanyState as received, and renames the Integrator*
        /// fields to Int*. Setting the name and email properties on the new object runs its change
        /// callbacks. Its installer-same flag is still false at that point, so nothing is mirrored
        /// during this copy.
        /// </summary>
        public static LicenseFormInfoDO ConvertToDO(LicenseFormInfoDto formDto)
        {
            return formDto == null ? null : new LicenseFormInfoDO
            {
                EmailAddress = formDto.EmailAddress,
                FirstName = formDto.FirstName,
                LastName = formDto.LastName,
                JobTitle = formDto.JobTitle,
                CompanyName = formDto.CompanyName,
                CompanyAddress = formDto.CompanyAddress,
                CompanyZipCode = formDto.CompanyZipCode,
                CompanyCity = formDto.CompanyCity,
                CompanyCountry = formDto.CompanyCountry,
                CompanyState = formDto.CompanyState,
                CompanyPhone = formDto.CompanyPhone,
                CompanyFax = formDto.CompanyFax,
                CompanyWebsite = formDto.CompanyWebsite,
                IndustryType = formDto.IndustryType,
                HowLargeCompany = formDto.HowLargeCompany,
                AtCompanyHeadOffice = formDto.AtCompanyHeadOffice,
                UsageBroadcasting = formDto.UsageBroadcasting,
                UsageOther = formDto.UsageOther,
                UsageRemoteMonitoring = formDto.UsageRemoteMonitoring,
                UsageSecuritySurveillance = formDto.UsageSecuritySurveillance,
                AppUsageText = formDto.AppUsageText,
                NumberOfCameras = formDto.NumberOfCameras,
                Permission = formDto.Permission,
                IntCompanyName = formDto.IntegratorCompanyName,
                IntFirstName = formDto.IntegratorFirstName,
                IntLastName = formDto.IntegratorLastName,
                IntEmailAddress = formDto.IntegratorEmailAddress,
            };
        }

        /// <summary>
        /// Builds the object sent to the server from the form. Unlike the opposite direction, this
        /// one filters the state field.
        /// </summary>
        public static LicenseFormInfoDto ConvertToDto(LicenseFormInfoDO formDO)
        {
            if (formDO == null)
                return null;

            // CompanyState is kept only when CountryList.IsAmericaSelected reports true for the
            // chosen country. For any other country it is sent as null, so a state entered while a
            // different country was selected does not reach the server.
            var dto = new LicenseFormInfoDto
                          {
                              EmailAddress = formDO.EmailAddress,
                              FirstName = formDO.FirstName,
                              LastName = formDO.LastName,
                              JobTitle = formDO.JobTitle,
                              CompanyName = formDO.CompanyName,
                              CompanyAddress = formDO.CompanyAddress,
                              CompanyZipCode = formDO.CompanyZipCode,
                              CompanyCity = formDO.CompanyCity,
                              CompanyCountry = formDO.CompanyCountry,
                              CompanyState = (CountryList.IsAmericaSelected(formDO.CompanyCountry) ? formDO.CompanyState : null),
                              CompanyPhone = formDO.CompanyPhone,
                              CompanyFax = formDO.CompanyFax,
                              CompanyWebsite = formDO.CompanyWebsite,
                              IndustryType = formDO.IndustryType,
                              HowLargeCompany = formDO.HowLargeCompany,
                              AtCompanyHeadOffice = formDO.AtCompanyHeadOffice,
                              UsageBroadcasting = formDO.UsageBroadcasting,
                              UsageOther = formDO.UsageOther,
                              UsageRemoteMonitoring = formDO.UsageRemoteMonitoring,
                              UsageSecuritySurveillance = formDO.UsageSecuritySurveillance,
                              AppUsageText = formDO.AppUsageText,
                              NumberOfCameras = formDO.NumberOfCameras,
                              Permission = formDO.Permission,
                              IntegratorCompanyName = formDO.IntCompanyName,
                              IntegratorFirstName = formDO.IntFirstName,
                              IntegratorLastName = formDO.IntLastName,
                              IntegratorEmailAddress = formDO.IntEmailAddress
                          };

            return dto;
        }
        #endregion

        #region "LicenseBaseDto"
        /// <summary>
        /// Dispatches on runtime type, testing KeyLicenseDto before ImplicitLicenseDto, so a
        /// subtype of either takes the first match. Any other concrete type throws
        /// ArgumentException instead of returning a partial object.
        /// </summary>
        public static LicenseBaseDO ConvertToDO(WindowsClientApi.Video.Licensing.LicenseBaseDto licenseDto)
        {
            if (licenseDto == null)
            {
                return null;
            }

                // The cast is what selects the KeyLicenseDto overload. Passing licenseDto uncast
                // would bind back to this method and recurse without end.
                if (licenseDto is KeyLicenseDto)
                    return ConvertToDO((KeyLicenseDto) licenseDto);
            
            if (licenseDto is ImplicitLicenseDto)
                return ConvertToDO((ImplicitLicenseDto) licenseDto);
       
            throw new ArgumentException("Unknown license type");
        }
        #endregion

        #region "KeyLicenseDto"
        /// <summary>
        /// Builds a key license view in which the key string doubles as the display text. The API's
        /// LicenseServerId, LicenseAccessCode and NumberOfVideoChannels land in ServerId,
        /// AccessCode and NumberOfCameras.
        /// </summary>
        public static KeyLicenseDO ConvertToDO(WindowsClientApi.Video.Licensing.KeyLicenseDto licenseDto)
        {
            if (licenseDto == null)
            {
                return null;
            }

            // Both timestamps pass through ToLocalTime, so the DO holds machine-local times and
            // callers must not convert them again. HasInstallationDate is false only for
            // LicenseTypeDto.NVR; every other license type reports an installation date.
            var lic= new KeyLicenseDO
                {
                    LicenseKey = licenseDto.LicenseKey,
                    ServerId = licenseDto.LicenseServerId,
                    AccessCode = licenseDto.LicenseAccessCode,
                    LicenseHasSupport = licenseDto.LicenseHasSupport,
                    LicenseType = licenseDto.LicenseType,
                    ExpiresGraceLocal = licenseDto.ExpiresGraceUtc.ToLocalTime(),
                    LicenseTimestampLocal = licenseDto.LicenseTimestamp.ToLocalTime(),
                    IsGrace = licenseDto.IsGrace,
                    NumberOfCameras = licenseDto.NumberOfVideoChannels,
                    //license wont be activated if licenedby is Nvr. This makes sense as the user should not be able to
                    //extend from the ui, where the installation date thingie is.
                    LicenseDisplayText = licenseDto.LicenseKey,
                    HasInstallationDate = licenseDto.LicenseType != LicenseTypeDto.NVR //installation date is license provider dependant
                };
            return lic;
        }
        #endregion

        #region "ImplicitLicenseDto"

        

        /// <summary>
        /// Fills only the channel count, type and display text, and sets IsImplicitLicense to true.
        /// The key, server, date and grace fields stay at their defaults.
        /// </summary>
        public static ImplicitLicenseDO ConvertToDO(WindowsClientApi.Video.Licensing.ImplicitLicenseDto licenseDto)
        {
            if (licenseDto == null)
            {
                return null;
            }
            return new ImplicitLicenseDO
            {
                NumberOfCameras = licenseDto.NumberOfVideoChannels,
                LicenseType = licenseDto.LicenseType,
                LicenseDisplayText = ConvertToText(licenseDto.ImplicitLicenseType),
                IsImplicitLicense=true
            };
        }

        /// <summary>
        /// Returns the localized resource string for NvrLicense. Every other value falls back to
        /// the enum member name from ToString, which is not localized.
        /// </summary>
        private static string ConvertToText(ImplicitLicenseTypeDto implicitLicenseType)
        {
            if (implicitLicenseType == ImplicitLicenseTypeDto.NvrLicense)
            {
                return Resources.License_Nvr_HardwareLicense;
            }
            return implicitLicenseType.ToString();
        }
        #endregion

        #region "List<LicenseBaseDto>"
        /// <summary>
        /// Returns null for a null list, and otherwise a new List of the same length and order. A
        /// null element becomes a null entry through the dispatcher. An element of an unknown type
        /// throws, and no partial list is returned.
        /// </summary>
        public static IList<LicenseBaseDO> ConvertToDO(IList<LicenseBaseDto> licensesDto)
        {
            if (licensesDto == null)
            {
                return null;
            }

            IList<LicenseBaseDO> licensesDO = new List<LicenseBaseDO>();
            foreach (var licenseDto in licensesDto)
            {
                // licenseDto is statically LicenseBaseDto here, so the dispatching overload is
                // chosen rather than a type-specific one.
                licensesDO.Add(ConvertToDO(licenseDto));
            }
            return licensesDO;
        }
        #endregion

        #region "LicenseStatusDto"
        /// <summary>
        /// Copies the seven status fields one for one. Assigning CameraLicensesLeft on the new DO
        /// runs its change callback, which asks WPF to re-evaluate command availability. The DO
        /// belongs to the thread that runs this conversion.
        /// </summary>
        public static LicenseStatusDO ConvertToDO(LicenseStatusDto licenseStatusDto)
        {
            if (licenseStatusDto == null)
            {
                return null;
            }

            return new LicenseStatusDO
            {
                LicenseMode = licenseStatusDto.LicenseMode,
                LicensedCameraCount = licenseStatusDto.LicensedCameraCount,
                CameraLicensesLeft = licenseStatusDto.CameraLicensesLeft,
                HasLicensesInGraceMode = licenseStatusDto.HasLicensesInGraceMode,
                GraceModeExpiredForAllLicenses = licenseStatusDto.GraceModeExpiredForAllLicenses,
                DemoStatus = licenseStatusDto.DemoStatus,
                DemoDaysLeft = licenseStatusDto.DemoDaysLeft,
                
            };
        }

        /// <summary>
        /// Copies the same seven status fields back into a new DTO. A null DO gives a null DTO.
        /// </summary>
        public static LicenseStatusDto ConvertToDto(LicenseStatusDO licenseStatusDO)
        {
            if(licenseStatusDO==null)
                return null;

            return new LicenseStatusDto
            {
                LicenseMode = licenseStatusDO.LicenseMode,
                LicensedCameraCount = licenseStatusDO.LicensedCameraCount,
                CameraLicensesLeft = licenseStatusDO.CameraLicensesLeft,
                HasLicensesInGraceMode = licenseStatusDO.HasLicensesInGraceMode,
                GraceModeExpiredForAllLicenses = licenseStatusDO.GraceModeExpiredForAllLicenses,
                DemoStatus = licenseStatusDO.DemoStatus,
                DemoDaysLeft = licenseStatusDO.DemoDaysLeft
            };
        }
        #endregion

        #region "LicenseSupportDto"
        /// <summary>
        /// Converts the nested license list through the list overload, so a null list stays null
        /// and an unknown license type throws here too. The DTO's UsableNumberOfLicensedCameras
        /// becomes NumberOfLicensedCameras, while the real count keeps its name.
        /// </summary>
        public static LicenseSupportDO ConvertToDO(LicenseSupportDto licenseSupportDto)
        {
            if (licenseSupportDto == null)
            {
                return null;
            }

            return new LicenseSupportDO
            {
                Licenses = ConvertToDO(licenseSupportDto.Licenses),
                NumberOfLicensedCameras = licenseSupportDto.UsableNumberOfLicensedCameras,
                RealNumberOfLicensedCameras = licenseSupportDto.RealNumberOfLicensedCameras,
            };
        }

        #endregion

        #region "ProxyConfigurationDTO"

        /// <summary>
        /// Copies the five proxy settings field for field. Values pass through exactly as given;
        /// for example, a port of 0 stays 0 and an empty address stays empty.
        /// </summary>
        public static ProxyInformationDO ConvertToDO(ProxyConfigurationDto proxyDto)
        {
           return proxyDto == null ? null : new ProxyInformationDO
            {
                ProxyAddress = proxyDto.ProxyAddress,
                ProxyBypassLocals = proxyDto.ProxyBypassLocals,
                ProxyExceptions = proxyDto.ProxyExceptions,
                ProxyPort = proxyDto.ProxyPort,
                ProxyType = proxyDto.ProxyType
            };

        }

        /// <summary>
        /// Builds the DTO from the proxy DO by the same five-field copy, returning null for a null
        /// DO.
        /// </summary>
        public static ProxyConfigurationDto ConvertToDto(ProxyInformationDO proxyDO)
        {
            if (proxyDO == null)
                return null;

            return new ProxyConfigurationDto
            {
                ProxyAddress = proxyDO.ProxyAddress,
                ProxyBypassLocals = proxyDO.ProxyBypassLocals,
                ProxyExceptions = proxyDO.ProxyExceptions,
                ProxyPort = proxyDO.ProxyPort,
                ProxyType = proxyDO.ProxyType
            };
        }
        #endregion
    }
}
