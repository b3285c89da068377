/*
 * Turns the deserialized update feed into a check result. It first checks the feed's shape, then
 * reads the first version of the product named PribeVo and compares it with the installed version.
 * Only when that version is strictly newer does it build the update details, with "cdn." stripped
 * from the release-notes address. Shape problems and any non-fatal exception during conversion
 * both yield an Error result.
 */
using System;
using System.Linq;
using Telvonex.Core.Logging;
using Client.Configuration.ConnectedServices.PribeVoUpdate.Private.Dtos;

namespace Client.Configuration.ConnectedServices.PribeVoUpdate.Private
{
    internal class UpdateResponseValidationService : IUpdateResponseValidationService
    {
        private const string ProductName = "PribeVo";
        private const string Cdn = "cdn.";

        public SystemUpdateCheckResult ValidateAndConvertToSystemUpdateCheckResult(ProductsDto productsDto, string installedVersion)
        {
            try
            {
                if (IsInvalid(productsDto, out var error))
                {
                    Log.Warn($"Invalid form of {nameof(ProductsDto)}. {error}");
                    return new SystemUpdateCheckResult(SystemUpdateCheckResponse.Error);
                }

                // Cannot fail here, since IsInvalid already confirmed that a product with this
                // name exists.
                var pribeVoProductDto = productsDto.Products.First(v => v.Name == ProductName);

                if (pribeVoProductDto.Versions.Any() == false)
                {
                    Log.Info("No new program version available");
                    return new SystemUpdateCheckResult(SystemUpdateCheckResponse.NoNewVersionAvailable);
                }

                // Only the first listed version is considered; later entries are ignored.
                var newVersionDto = pribeVoProductDto.Versions.First();
                var newVersion = new Version(newVersionDto.Number);
                // The installed version is not validated beforehand, so an unparsable value throws
                // and the catch below turns it into Error.
                var installedVersionUri = new Version(installedVersion);
                // Version compares component by component, and a missing component ranks lower.
                // Example: 2.1.0 against an installed 2.0.9 is newer, while 2.1 against an
                // installed 2.1.0 counts as older and yields NoNewVersionAvailable.
                if (newVersion <= installedVersionUri)
                {
                    Log.Info("The new version is older than the installed. Downgrading is not supported.");
                    return new SystemUpdateCheckResult(SystemUpdateCheckResponse.NoNewVersionAvailable); 
                }

                var installer = new Uri(newVersionDto.Installer);
                var releaseNotes = new Uri(NormalizeReleaseNotesUriString(newVersionDto.ReleaseNotes));
                
                var versionCheckResultInformation = new PribeVoUpdate(newVersionDto.Number, installer, releaseNotes);
                return new SystemUpdateCheckResult(SystemUpdateCheckResponse.NewVersionAvailable, versionCheckResultInformation);
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error($"Invalid form of {nameof(ProductsDto)}. {e}");
                return new SystemUpdateCheckResult(SystemUpdateCheckResponse.Error);
            }
        }

        /// <summary>
        /// Returns true with a reason at the first problem found, in this order: no product list,
        /// no PribeVo product, no version list. For the first version only, it then checks for an
        /// installer or normalized release-notes string that is not a well-formed absolute URI, a
        /// null number, or an unparsable number. An empty version list is valid and later means no
        /// update.
        /// </summary>
        private static bool IsInvalid(ProductsDto productsDto, out string reason)
        {
            var productDtos = productsDto.Products;
            if (productDtos == null)
            {
                reason = "Products is null.";
                return true;
            }

            var productDto = productDtos.FirstOrDefault(x => x.Name == ProductName);
            if (productDto == null)
            {
                reason = "Name is missing.";
                return true;
            }

            var versions = productDto.Versions;
            if (versions == null)
            {
                reason = "Versions is null.";
                return true;
            }

            if (versions.Any())
            {
                var versionDto = versions.First();
                // A null first entry yields null strings, which fail the URI check instead of
                // throwing.
                var installerString = versionDto?.Installer;
                var releaseNotesString = NormalizeReleaseNotesUriString(versionDto?.ReleaseNotes);

                if (Uri.IsWellFormedUriString(installerString, UriKind.Absolute) == false)
                {
                    reason = "The Installer string is not in Uri form."; 
                    return true;
                }

                if (Uri.IsWellFormedUriString(releaseNotesString, UriKind.Absolute) == false)
                {
                    reason = "The ReleaseNotes string is not in Uri form.";
                    return true;
                }

                var versionStringNumber = productDto.Versions.First().Number;

                if (versionStringNumber == null)
                {
                    reason = "Number is null.";
                    return true;
                }

                if (Version.TryParse(versionStringNumber, out _) == false)
                {
                    reason = "Invalid Version format";
                    return true;
                }
            }

            reason = string.Empty;
            return false;
        }

        /// <summary>
        /// Removes every occurrence of "cdn." anywhere in the string, not just in the host; null
        /// passes through as null.
        /// </summary>
        private static string NormalizeReleaseNotesUriString(string releaseNotesString)
        {
            return releaseNotesString?.Replace(Cdn, string.Empty);
        }
    }
}
