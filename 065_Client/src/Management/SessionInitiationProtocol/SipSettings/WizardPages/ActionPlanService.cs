/*
 * Builds the rows shown on the SIP configuration wizard's action page. Each row holds device
 * identification strings, a message saying what will happen, and the SIP settings to apply, or
 * null when nothing will be done. When a CSV is loaded, there is one row per CSV row, matched to
 * device cache entries through the CsvManager. Rows that cannot be matched to exactly one device
 * get a no-action message. Otherwise each parameter comes from its input state: no change gives
 * null, same-for-all gives the wizard value, and individual gives the row's CSV cell. Without a
 * CSV, there is one row per selected device, and individual inputs are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Client.Management.SessionInitiationProtocol.CsvHandling;
using Client.Management.SessionInitiationProtocol.ParameterInputGuiTypes;
using WindowsClientApi.Common;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.SessionInitiationProtocol;
using Client.Management.DeviceManagement.List.DeviceList;

namespace Client.Management.SessionInitiationProtocol.SipSettings.WizardPages;

public static class ActionPlanService
{
	/// <summary>
	/// The exclusion flag only matters in the CSV case; without a CSV, only selected devices are
	/// listed anyway.
	/// </summary>
	public static List<ActionPageRow> GetActionPageRows(SipConfigurationWizardState wizardState, bool excludeDevicesNotSelectedChecked)
	{
		if (wizardState.CsvManager != null)
		{
			return GetActionPageRowsCsvCase(wizardState, excludeDevicesNotSelectedChecked);
		}
		else
		{
			return GetActionPageRowsNoCsvCase(wizardState);
		}
	}

	private static List<ActionPageRow> GetActionPageRowsCsvCase(SipConfigurationWizardState wizardState, bool excludeDevicesNotSelectedChecked)
	{
		var rows = new List<ActionPageRow>();
		// Index 1 is the first row read when the first line is skipped, so with RowCount 5 the
		// rows come from indices 1 to 4, giving 4 action rows.
		for (int rowIndexCsv = wizardState.CsvManager.SkipMappingFirstLineInCsvFile ? 1 : 0; rowIndexCsv < wizardState.CsvManager.CsvData.RowCount; rowIndexCsv++)
		{
			var row = GetActionPageRowCsvCase(wizardState, excludeDevicesNotSelectedChecked, rowIndexCsv);
			rows.Add(row);
		}

		return rows;
	}

	private static ActionPageRow GetActionPageRowCsvCase(SipConfigurationWizardState wizardState, bool excludeDevicesNotSelectedChecked, int rowIndexCsv)
	{
		// The device id is looked up before the checks, but its result is only consulted after the
		// match-count checks. A row with no match would also fail this lookup, yet it gets the
		// more specific message below.
		var tryGetDeviceIdResult = TryGetDeviceId(wizardState, rowIndexCsv, out var deviceId);
		DeviceSipSettings deviceSipSettings;
		string actionMessage;
		// The order of these checks decides which message wins when several apply. For example, a
		// row matching two devices reports multiple devices, not a duplicate CSV row.
		if (NoDeviceMatchesCsvRow(wizardState.CsvManager, rowIndexCsv))
		{
			actionMessage = Resources.Sip_NoActionNoDeviceMatchesThisCsvRow;
			deviceSipSettings = null;
		}
		else if (MultipleDevicesMatchCsvRow(wizardState.CsvManager, rowIndexCsv))
		{
			actionMessage = Resources.Sip_NoActionMultipleDevicesMatchesThisCsvRow;
			deviceSipSettings = null;
		}
		else if (MultipleCsvRowsMatchesSameDevice(wizardState.CsvManager, rowIndexCsv))
		{
			// A device claimed by two CSV rows gets no action from either row, so neither row's
			// values overwrite the other's.
			actionMessage = Resources.Sip_NoActionMultipleCsvRowsMatchesThisDevice;
			deviceSipSettings = null;
		}
		else if (!tryGetDeviceIdResult)
		{
			actionMessage = Resources.Sip_NoActionOtherError;
			deviceSipSettings = null;
		}
		else if (excludeDevicesNotSelectedChecked && !DeviceIsSelected(wizardState, deviceId))
		{
			// Reaching here means exactly one device matched and its id was found, so deviceId is
			// set. This check only rejects it when exclusion of unselected devices was requested.
			actionMessage = Resources.Sip_NoActionDeviceIsNotSelected;
			deviceSipSettings = null;
		}
		else
		{
			var inputStates = wizardState.InputStates;
			var csvData = wizardState.CsvManager.CsvData;
			try
			{
				// Every getter reads this same CSV row. A cell that fails to parse surfaces as a
				// CsvCellParseException, caught below, so one bad cell turns the whole row into a
				// no-action row.
				var sipSettingsParameters = new SipSettingsParameters(
					GetParameterValue(inputStates.SipEnable, csvData, rowIndexCsv),
					GetParameterValue(inputStates.AllowIncomingCalls, csvData, rowIndexCsv),
					GetParameterValue(inputStates.CallingTimeout, csvData, rowIndexCsv),
					GetParameterValue(inputStates.IncomingCallingTimeout, csvData, rowIndexCsv),
					GetParameterValue(inputStates.MaxCallDuration, csvData, rowIndexCsv),
					GetParameterValue(inputStates.SipPort, csvData, rowIndexCsv),
					GetParameterValue(inputStates.TlsPort, csvData, rowIndexCsv),
					GetParameterValue(inputStates.RtpStartPort, csvData, rowIndexCsv),
					GetParameterValue(inputStates.IceEnable, csvData, rowIndexCsv),
					GetParameterValue(inputStates.TurnEnable, csvData, rowIndexCsv),
					GetParameterValue(inputStates.TurnServerAddress, csvData, rowIndexCsv),
					GetParameterValue(inputStates.TurnUserName, csvData, rowIndexCsv),
					GetParameterValue(inputStates.TurnPassword, csvData, rowIndexCsv),
					GetParameterValue(inputStates.StunEnable, csvData, rowIndexCsv),
					GetParameterValue(inputStates.StunServerAddress, csvData, rowIndexCsv),
					GetParameterValue(inputStates.AudioDirection, csvData, rowIndexCsv),
					GetParameterValue(inputStates.DtmfPayloadType, csvData, rowIndexCsv)
				);

				// NonNullCount counts the parameters to change; zero happens, for example, when
				// every input is set to no change.
				if (sipSettingsParameters.NonNullCount == 0)
				{
					actionMessage = Resources.Sip_NothingChosenToBeUpdated;
					deviceSipSettings = null;
				}
				else
				{
					// The count fills the message, so three chosen parameters produce the update
					// text with 3 in it.
					actionMessage = string.Format(CultureInfo.CurrentCulture, Resources.Sip_UpdateXParameters, sipSettingsParameters.NonNullCount);
					deviceSipSettings = new DeviceSipSettings(deviceId.ServerId, deviceId.Id, sipSettingsParameters);
				}
			}
			catch (ArgumentException)
			{
				// Any ArgumentException thrown within this block becomes the generic error message
				// for this row, not an exception for the caller.
				actionMessage = Resources.Sip_NoActionOtherError;
				deviceSipSettings = null;
			}
			catch (CsvCellParseException ex)
			{
				var csvColumnReferenceLabels = wizardState?.CsvManager?.CsvColumnReferenceLabels;
				// The column is named by the CSV's reference label when its index falls inside the
				// label list; otherwise the 1-based column number is shown. For example, index 4
				// with only three labels shows "5".
				var csvColumnReferenceLabel = csvColumnReferenceLabels != null && ex.Column < csvColumnReferenceLabels.Count ? wizardState.CsvManager.CsvColumnReferenceLabels[ex.Column] : (ex.Column + 1).ToString(CultureInfo.CurrentCulture);
				// The row is shown 1-based, so index 2 appears as "3".
				var rowReferenceLabel = (ex.Row + 1).ToString(CultureInfo.CurrentCulture);
				// Content of 40 or more characters is cut to its first 37 plus "...", making
				// exactly 40 characters. A 39-character cell is shown whole.
				var csvCellContentShort = ex.CsvCellContent.Length < 40 ? ex.CsvCellContent : ex.CsvCellContent.Substring(0, 37) + "...";
				actionMessage = string.Format(CultureInfo.CurrentCulture, Resources.Sip_ContentOfCsvRowAndColCannotBeUsed, csvCellContentShort, rowReferenceLabel, csvColumnReferenceLabel);
				deviceSipSettings = null;
			}
		}

		// The identification strings are taken for every row, whatever its outcome, so that each
		// action row can be traced back to its CSV row.
		var csvIdentificationStringsUnsorted = wizardState.CsvManager.GetDeviceIdentificationStrings(rowIndexCsv);

		return new ActionPageRow(csvIdentificationStringsUnsorted, actionMessage, deviceSipSettings);
	}

	private static List<ActionPageRow> GetActionPageRowsNoCsvCase(SipConfigurationWizardState wizardState)
	{
		var rows = new List<ActionPageRow>();
		// Only selected devices get rows here, so unselected ones are never listed in this mode.
		foreach (var device in wizardState.DeviceCache.Devices.SelectedDevices)
		{
			// The same identification keys as the CSV case are built from the device itself; the
			// port uses invariant culture so its digits don't vary with locale.
			var csvIdentificationStringsUnsorted = new Dictionary<DeviceIdentificationType, string>
			{
				[DeviceIdentificationType.Address] = device.Address.ToString(),
				[DeviceIdentificationType.MacAddress] = device.MacAddress,
				[DeviceIdentificationType.Port] = device.Port.ToString(CultureInfo.InvariantCulture),
			};

			ActionPageRow newRow;
			try
			{
				// These overloads take no CSV data, so inputs set to individual values yield null
				// and leave those parameters unchanged.
				var inputStates = wizardState.InputStates;
				var sipSettingsParameters = new SipSettingsParameters(
					GetParameterValue(inputStates.SipEnable),
					GetParameterValue(inputStates.AllowIncomingCalls),
					GetParameterValue(inputStates.CallingTimeout),
					GetParameterValue(inputStates.IncomingCallingTimeout),
					GetParameterValue(inputStates.MaxCallDuration),
					GetParameterValue(inputStates.SipPort),
					GetParameterValue(inputStates.TlsPort),
					GetParameterValue(inputStates.RtpStartPort),
					GetParameterValue(inputStates.IceEnable),
					GetParameterValue(inputStates.TurnEnable),
					GetParameterValue(inputStates.TurnServerAddress),
					GetParameterValue(inputStates.TurnUserName),
					GetParameterValue(inputStates.TurnPassword),
					GetParameterValue(inputStates.StunEnable),
					GetParameterValue(inputStates.StunServerAddress),
					GetParameterValue(inputStates.AudioDirection),
					GetParameterValue(inputStates.DtmfPayloadType));

				var deviceId = device.DeviceId;
				var deviceSipSettings = new DeviceSipSettings(deviceId.ServerId, deviceId.Id, sipSettingsParameters);
				var actionMessage = sipSettingsParameters.NonNullCount > 0 ? string.Format(CultureInfo.CurrentCulture, Resources.Sip_UpdateXParameters, sipSettingsParameters.NonNullCount) : Resources.Sip_NothingChosenToBeUpdated;

				// Settings are attached only when at least one parameter is set, matching the CSV
				// case, where nothing-to-update rows carry null.
				newRow = new ActionPageRow(csvIdentificationStringsUnsorted, actionMessage, deviceSipSettings.SipSettingsParameters.NonNullCount > 0 ? deviceSipSettings : null);
			}
			catch (ArgumentException)
			{
				// The two-argument constructor is used here, so this row carries no settings.
				newRow = new ActionPageRow(csvIdentificationStringsUnsorted, Resources.Sip_NoActionOtherError);
			}

			rows.Add(newRow);
		}

		return rows;
	}

	private static bool TryGetDeviceId(SipConfigurationWizardState wizardState, int rowIndex, out IdDto? deviceId)
	{
		// The first matching cache index is used. With several matches this still returns true,
		// but the caller has already turned such rows into no-action rows.
		var devices = wizardState.CsvManager.GetDeviceCacheIndices(rowIndex);
		if (0 < devices.Count)
		{
			deviceId = wizardState.DeviceCache.Devices[devices[0]].DeviceId;
			return true;
		}
		else
		{
			deviceId = null;
			return false;
		}
	}

	private static bool NoDeviceMatchesCsvRow(CsvManager csvManager, int rowIndexCsv)
	{
		// Each of these helpers queries the CSV-to-device mapping again rather than sharing one
		// lookup.
		var devices = csvManager.GetDeviceCacheIndices(rowIndexCsv);
		return devices.Count < 1;
	}

	private static bool MultipleDevicesMatchCsvRow(CsvManager csvManager, int rowIndexCsv)
	{
		var devices = csvManager.GetDeviceCacheIndices(rowIndexCsv);
		return 1 < devices.Count;
	}

	private static bool MultipleCsvRowsMatchesSameDevice(CsvManager csvManager, int rowIndexCsv)
	{
		var devices = csvManager.GetDeviceCacheIndices(rowIndexCsv);
		if (0 < devices.Count)
		{
			// The mapping is followed back from the row's first device to all CSV rows that match
			// it. More than one such row means the device is claimed twice.
			var csvRowIndices = csvManager.GetCsvRowIndices(devices[0]);
			return 1 < csvRowIndices.Count;
		}
		else
		{
			return false;
		}
	}

	private static bool DeviceIsSelected(SipConfigurationWizardState wizardState, IdDto deviceId)
	{
		// Contains compares ids with the default equality of IdDto.
		var deviceIds = wizardState.DeviceCache.Devices.SelectedDevices.Select(x => x.DeviceId);
		return deviceIds.Contains(deviceId);
	}

	/// <summary>
	/// This functions are overloaded with different types. By having the input type read only, the
	/// risk of mixing up the correct and wrong functions regards input types is decreased.
	/// </summary>
	private static bool? GetParameterValue(ParameterInputStateBool optionalInputState, Client.Common.CsvParser.CsvData? csvData, int rowIndexCsv)
	{
		// A ParameterParseException is rethrown as a CsvCellParseException carrying the row, the
		// column (0 when none is set) and the offending text, which the caller uses to build its
		// message. An individual input whose cell lookup returns null yields null, meaning no
		// change.
		try
		{
			return optionalInputState.ValueInputSource switch
			{
				ParameterInputSourceType.NoChange => null,
				ParameterInputSourceType.SameForAll => optionalInputState.ValueForAll,
				ParameterInputSourceType.Individual => GetCsvCellContent(csvData, rowIndexCsv, optionalInputState.CsvColumnIndexToUse) is string value ? ParameterParse.ToBool(value) : null,
				_ => null,
			};
		}
		catch (ParameterParseException ex)
		{
			throw new CsvCellParseException(rowIndexCsv, optionalInputState.CsvColumnIndexToUse.GetValueOrDefault(), ex.ValueString);
		}
	}

	/// <summary>
	/// In the CSV-free variants, individual input has no cell to read, so it maps to null like no
	/// change.
	/// </summary>
	private static bool? GetParameterValue(ParameterInputStateBool optionalInputState)
	{
		return optionalInputState.ValueInputSource switch
		{
			ParameterInputSourceType.NoChange => null,
			ParameterInputSourceType.SameForAll => optionalInputState.ValueForAll,
			ParameterInputSourceType.Individual => null,
			_ => null,
		};
	}

	private static int? GetParameterValue(ParameterInputStateInt optionalInputState, Client.Common.CsvParser.CsvData? csvData, int rowIndexCsv)
	{
		try
		{
			return optionalInputState.ValueInputSource switch
			{
				ParameterInputSourceType.NoChange => null,
				ParameterInputSourceType.SameForAll => optionalInputState.ValueForAll,
				ParameterInputSourceType.Individual => GetCsvCellContent(csvData, rowIndexCsv, optionalInputState.CsvColumnIndexToUse) is string value ? ParameterParse.ToInt(value) : null,
				_ => null,
			};
		}
		catch (ParameterParseException ex)
		{
			throw new CsvCellParseException(rowIndexCsv, optionalInputState.CsvColumnIndexToUse.GetValueOrDefault(), ex.ValueString);
		}
	}

	private static int? GetParameterValue(ParameterInputStateInt optionalInputState)
	{
		return optionalInputState.ValueInputSource switch
		{
			ParameterInputSourceType.NoChange => null,
			ParameterInputSourceType.SameForAll => optionalInputState.ValueForAll,
			ParameterInputSourceType.Individual => null,
			_ => null,
		};
	}

	private static string? GetParameterValue(ParameterInputStateString optionalInputState, Client.Common.CsvParser.CsvData? csvData, int rowIndexCsv)
	{
		try
		{
			// Cell text is passed through without parsing, so a string parameter takes the cell
			// exactly as it is.
			return optionalInputState.ValueInputSource switch
			{
				ParameterInputSourceType.NoChange => null,
				ParameterInputSourceType.SameForAll => optionalInputState.ValueForAll,
				ParameterInputSourceType.Individual => GetCsvCellContent(csvData, rowIndexCsv, optionalInputState.CsvColumnIndexToUse),
				_ => null,
			};
		}
		catch (ParameterParseException ex)
		{
			throw new CsvCellParseException(rowIndexCsv, optionalInputState.CsvColumnIndexToUse.GetValueOrDefault(), ex.ValueString);
		}
	}

	private static string? GetParameterValue(ParameterInputStateString optionalInputState)
	{
		return optionalInputState.ValueInputSource switch
		{
			ParameterInputSourceType.NoChange => null,
			ParameterInputSourceType.SameForAll => optionalInputState.ValueForAll,
			ParameterInputSourceType.Individual => null,
			_ => null,
		};
	}

	private static StreamDirection? GetParameterValue(ParameterInputStateDropDown optionalInputState, Client.Common.CsvParser.CsvData? csvData, int rowIndexCsv)
	{
		try
		{
			// For same-for-all, the selected combo box index is translated to a StreamDirection by
			// StreamDirectionComboBoxItemsOrder, so the mapping depends on the order of the combo
			// box items.
			return optionalInputState.ValueInputSource switch
			{
				ParameterInputSourceType.NoChange => null,
				ParameterInputSourceType.SameForAll => StreamDirectionComboBoxItemsOrder.GetStreamDirection(optionalInputState.IndexForAll),
				ParameterInputSourceType.Individual => GetCsvCellContent(csvData, rowIndexCsv, optionalInputState.CsvColumnIndexToUse) is string value ? ParameterParse.ToStreamDirection(value) : null,
				_ => null,
			};
		}
		catch (ParameterParseException ex)
		{
			throw new CsvCellParseException(rowIndexCsv, optionalInputState.CsvColumnIndexToUse.GetValueOrDefault(), ex.ValueString);
		}
	}

	private static StreamDirection? GetParameterValue(ParameterInputStateDropDown optionalInputState)
	{
		return optionalInputState.ValueInputSource switch
		{
			ParameterInputSourceType.NoChange => null,
			ParameterInputSourceType.SameForAll => StreamDirectionComboBoxItemsOrder.GetStreamDirection(optionalInputState.IndexForAll),
			ParameterInputSourceType.Individual => null,
			_ => null,
		};
	}

	private static MaxCallDuration? GetParameterValue(ParameterInputStateIntAndCheckBox optionalInputState, Client.Common.CsvParser.CsvData? csvData, int rowIndexCsv)
	{
		try
		{
			// When the checkbox is checked, a duration of 0 is passed and the number is ignored.
			// For example, checked with 120 gives MaxCallDuration(0), while unchecked gives
			// MaxCallDuration(120).
			return optionalInputState.ValueInputSource switch
			{
				ParameterInputSourceType.NoChange => null,
				ParameterInputSourceType.SameForAll => new MaxCallDuration(optionalInputState.ValueForAllCheckboxChecked ? 0 : optionalInputState.ValueForAllInt),
				ParameterInputSourceType.Individual => GetCsvCellContent(csvData, rowIndexCsv, optionalInputState.CsvColumnIndexToUse) is string value ? ParameterParse.ToMaxCallDuration(value) : null,
				_ => null,
			};
		}
		catch (ParameterParseException ex)
		{
			throw new CsvCellParseException(rowIndexCsv, optionalInputState.CsvColumnIndexToUse.GetValueOrDefault(), ex.ValueString);
		}
	}

	private static MaxCallDuration? GetParameterValue(ParameterInputStateIntAndCheckBox optionalInputState)
	{
		return optionalInputState.ValueInputSource switch
		{
			ParameterInputSourceType.NoChange => null,
			ParameterInputSourceType.SameForAll => new MaxCallDuration(optionalInputState.ValueForAllCheckboxChecked ? 0 : optionalInputState.ValueForAllInt),
			ParameterInputSourceType.Individual => null,
			_ => null,
		};
	}

	private static string? GetCsvCellContent(Client.Common.CsvParser.CsvData? csvData, int? rowIndex, int? columnIndex)
	{
		// Returns null when either index is missing, which happens when an individual input has no
		// column assigned. Otherwise the data is indexed as row first, then column.
		return rowIndex != null && columnIndex != null ? csvData[rowIndex.Value, columnIndex.Value] : null;
	}
}
