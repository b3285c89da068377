/*
 * License plate images are saved from an encoded string and occurrence time, returning a Uri or
 * null, and read back by id and time as bytes or null. A date drives directory cleanup.
 */
namespace Telvonex.Vehicle.Data.Service.LicensePlate;

public interface ILicensePlateImageService
{
    Task<Uri?> TrySaveLicensePlateImageAsync(string encodedImage, DateTime occurrenceTime, CancellationToken ct);
    Task<byte[]?> TryGetLicensePlateImageAsync(Guid imageId, DateTime occurrenceTime, CancellationToken ct);
    Task CleanUpLicensePlateImageDirectoriesAsync(DateTime currentDate, CancellationToken ct);
}
