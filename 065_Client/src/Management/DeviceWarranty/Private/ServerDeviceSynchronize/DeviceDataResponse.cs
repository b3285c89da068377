/*
 * Holds one device's warranty data from a synchronize response; the decoder builds one per device
 * entry, and the constructor copies each argument into a get-only property without checks.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Client.Management.DeviceWarranty.Private.ServerDeviceSynchronize;

[SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "This method is a candidate for publication, thus no A_ prefix")]
internal class DeviceDataResponse
{
	public DeviceDataResponse(string serial, DateTime? warrantyStartDate, DateTime? warrantyExpireDate,
		bool warrantyExtended, int warrantyYears, bool warrantyRmaReplacement, bool warrantyNoInfo)
	{
		Serial = serial;
		WarrantyStartDate = warrantyStartDate;
		WarrantyExpireDate = warrantyExpireDate;
		WarrantyExtended = warrantyExtended;
		WarrantyYears = warrantyYears;
		WarrantyRmaReplacement = warrantyRmaReplacement;
		WarrantyNoInfo = warrantyNoInfo;
	}

	public string Serial { get; }
	/// <summary>
	/// Nullable, yet the decoder passes non-nullable dates, so a date absent from the JSON arrives
	/// as default(DateTime), not null.
	/// </summary>
	public DateTime? WarrantyStartDate { get; }
	public DateTime? WarrantyExpireDate { get; }
	public bool WarrantyExtended { get; }
	public int WarrantyYears { get; }
	public bool WarrantyRmaReplacement { get; }
	public bool WarrantyNoInfo { get; }
}
