/*
 * Immutable license snapshot with value equality over all three fields, so separately created
 * instances with matching values compare and hash alike.
 */
namespace Lannetor.Component.Core.LicensingStatus.Models;

public class LicenseStatusDto
{
	public required bool IsLicensed { get; init; }

	public required DateTime? LicensedUntil { get; init; }

	public required bool IsTrial { get; init; }

	public override string ToString()
	{
		return $"{{IsLicensed: {IsLicensed}, LicensedUntil: {LicensedUntil}, IsTrial: {IsTrial}}}";
	}

	/// <summary>
	/// Returns false for null or any other type. LicensedUntil compares as a nullable DateTime, so
	/// two nulls match.
	/// </summary>
	public override bool Equals(object? obj)
	{
		if (!(obj is LicenseStatusDto licenseStatusDto))
		{
			return false;
		}
		if (IsLicensed == licenseStatusDto.IsLicensed && LicensedUntil == licenseStatusDto.LicensedUntil)
		{
			return IsTrial == licenseStatusDto.IsTrial;
		}
		return false;
	}

	public override int GetHashCode()
	{
		// Combines the same three fields Equals compares, which keeps equal instances at equal
		// hashes.
		return HashCode.Combine(IsLicensed, LicensedUntil, IsTrial);
	}
}
