/*
 * Bus message carrying the required current license status and an optional earlier one.
 */
using Lannetor.Component.Core.LicensingStatus.Models;

namespace Lannetor.Component.Core.LicensingStatus.Messages;

public class LicenseStatusMessage
{
	public required LicenseStatusDto LicenseStatus { get; set; }

	public LicenseStatusDto? LicenseStatusBefore { get; set; }
}
