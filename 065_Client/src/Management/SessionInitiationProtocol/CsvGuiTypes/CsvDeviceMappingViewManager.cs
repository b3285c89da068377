/*
 * Turns parsed CSV data into a WPF GridView whose column headers each hold a caption and a
 * drop-down for mapping that column to MAC address, IP or host address, or port. The constructor
 * builds, in order, the header combo boxes and columns, one row of cell wrappers per CSV line, the
 * gray-out state and the headers. The headers must come after the combo boxes because each header
 * embeds one. Changes in any combo box reach OnSelectionChanged, which lightens cells of unmapped
 * columns, and the first row too when SkipMappingFirstLine is set. ColumnIndicesForDeviceMapping
 * reads and writes the mapping through the combo boxes' selected indices.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Client.Common.CsvParser;
using Client.Management.SessionInitiationProtocol.TableGuiTypes;
using Client.Properties;

namespace Client.Management.SessionInitiationProtocol.CsvGuiTypes;

/// <summary>
///     Provides a template for how to present <see cref="CsvData" /> in a <see cref="GridView" />.
/// </summary>
internal class CsvDeviceMappingViewManager
{
	private const int DefaultColumnWidth = 140;

	private readonly CsvData csvData;

	/// <summary>
	/// Position of each identification type in every column's drop-down. Index 0 is the '-' entry,
	/// meaning the column is unmapped. The option list in SetupCsvView and the mapping getter and
	/// setter all rely on these numbers.
	/// </summary>
	private readonly Dictionary<DeviceIdentificationType, int> deviceIdentificationTypeDropDownIndex = new()
	{
		{ DeviceIdentificationType.MacAddress, 1 },
		{ DeviceIdentificationType.Address, 2 },
		{ DeviceIdentificationType.Port, 3 }
	};

	private bool skipMappingFirstLine;

	private CsvColumnReferenceType columnReferenceType;

	private ColumnHeadersComboBoxManager columnHeadersComboBoxManager;

	/// <summary>
	/// Above zero while SetupFromCsvData runs, so selection events raised during setup don't call
	/// UpdateGrayOuts; setup calls it itself once the cell rows exist.
	/// </summary>
	private int ongoingSetupFromCsvDataCount;

	/// <summary>
	///     Creates a new instance of the class <see cref="CsvDeviceMappingViewManager" />.
	/// </summary>
	/// <param name="csvData">The CSV data to get file provide a view for.</param>
	public CsvDeviceMappingViewManager(CsvData csvData)
	{
		this.csvData = csvData;
		SetupFromCsvData();
	}

	public GridView CsvView { get; private set; }

	public ObservableCollection<List<CellItemSourceTextGrayOut>> UiTableCellItemSources { get; private set; }

	public CsvColumnReferenceType ColumnReferenceTypeSelected
	{
		get
		{
			return columnReferenceType;
		}
		set
		{
			if (value == columnReferenceType)
			{
				return;
			}
			// The new type must be stored before the headers are rebuilt, because the rebuild
			// reads ColumnReferenceLabels.
			columnReferenceType = value;
			UpdateColumnHeaders();
		}
	}

	public IReadOnlyList<string> ColumnReferenceLabels
	{
		get
		{
			// Gives one caption per column: the cell text of the first CSV line, spreadsheet-style
			// letters, or 1-based numbers in the current culture. For example, column index 2 gets
			// "C" or "3".
			return ColumnReferenceTypeSelected switch
			{
				CsvColumnReferenceType.CsvFirstLine => Enumerable.Range(0, csvData.ColumnCount).Select((int x) => csvData[0, x]).ToList(), 
				CsvColumnReferenceType.Letters => Enumerable.Range(0, csvData.ColumnCount).Select(GetCsvColumnHeaderLetters).ToList(), 
				CsvColumnReferenceType.Numbers => Enumerable.Range(0, csvData.ColumnCount).Select((int x) => (x + 1).ToString(CultureInfo.CurrentCulture)).ToList(), 
				_ => new List<string>(), 
			};
		}
	}

	public bool SkipMappingFirstLine
	{
		get
		{
			return skipMappingFirstLine;
		}
		set
		{
			if (value != skipMappingFirstLine)
			{
				skipMappingFirstLine = value;
				// UpdateGrayOuts needs both the combo boxes and the cell rows, so it is skipped
				// while either is missing.
				if (columnHeadersComboBoxManager != null && UiTableCellItemSources != null)
				{
					UpdateGrayOuts();
				}
			}
		}
	}

	public Dictionary<DeviceIdentificationType, int> ColumnIndicesForDeviceMapping
	{
		get
		{
			Dictionary<DeviceIdentificationType, int> dictionary = new Dictionary<DeviceIdentificationType, int>();
			// Inverts the index table so a selected drop-down index leads back to its type; index
			// 0 ('-') has no entry and is skipped.
			Dictionary<int, DeviceIdentificationType> indexToPropertyMap = deviceIdentificationTypeDropDownIndex.ToDictionary((KeyValuePair<DeviceIdentificationType, int> x) => x.Value, (KeyValuePair<DeviceIdentificationType, int> x) => x.Key);
			List<int> selectionIndices = columnHeadersComboBoxManager.SelectionIndices;
			for (int i = 0; i < selectionIndices.Count; i++)
			{
				if (indexToPropertyMap.TryGetValue(selectionIndices[i], out var value))
				{
					// For example, selections [0, 2, 3] give Address→1 and Port→2.
					dictionary[value] = i;
				}
			}
			return dictionary;
		}
		set
		{
			// A null mapping leaves the current selections untouched.
			if (value == null)
			{
				return;
			}
			ComboBox[] comboBoxes = columnHeadersComboBoxManager.ComboBoxes;
			foreach (ComboBox comboBox in comboBoxes)
			{
				// Every column is reset to '-' first, so only the given mapping remains
				// afterwards.
				comboBox.SelectedIndex = 0;
			}
			foreach (KeyValuePair<DeviceIdentificationType, int> item in value)
			{
				int key = item.Value;
				// Column indices at or beyond the number of CSV columns are ignored.
				if (key < columnHeadersComboBoxManager.ComboBoxes.Length)
				{
					columnHeadersComboBoxManager.ComboBoxes[key].SelectedIndex = deviceIdentificationTypeDropDownIndex[item.Key];
				}
			}
		}
	}

	private void SetupFromCsvData()
	{
		try
		{
			ongoingSetupFromCsvDataCount++;
			SetupCsvView();
			SetupUiTableCellItemSources();
			UpdateGrayOuts();
			// Headers come last: they embed the combo boxes created by SetupCsvView and read a
			// label for every column.
			UpdateColumnHeaders();
		}
		finally
		{
			ongoingSetupFromCsvDataCount--;
		}
	}

	private void SetupCsvView()
	{
		// MAC address and address share group 1, so choosing one in a column clears either of them
		// from other columns. Port has no group, but because it is single-column it is still
		// cleared elsewhere when chosen again.
		Dictionary<int, ComboBoxOption> dictionary = new Dictionary<int, ComboBoxOption>
		{
			{
				deviceIdentificationTypeDropDownIndex[DeviceIdentificationType.MacAddress],
				new ComboBoxOption(Resources.Sip_CsvDeviceMappingOption_MacAddress, 1)
			},
			{
				deviceIdentificationTypeDropDownIndex[DeviceIdentificationType.Address],
				new ComboBoxOption(Resources.Sip_CsvDeviceMappingOption_IpOrHostAddress, 1)
			},
			{
				deviceIdentificationTypeDropDownIndex[DeviceIdentificationType.Port],
				new ComboBoxOption(Resources.Sip_CsvDeviceMappingOption_Port)
			}
		};
		List<ComboBoxOption> comboBoxOptions = new List<ComboBoxOption>
		{
			new ComboBoxOption("-", allowMultipleColumnSelection: true, italic: true),
			dictionary[1],
			dictionary[2],
			dictionary[3]
		};
		// Creates one combo box per CSV column, each offering the four options in index order.
		columnHeadersComboBoxManager = new ColumnHeadersComboBoxManager(csvData.ColumnCount, comboBoxOptions);
		columnHeadersComboBoxManager.SelectionChange += OnSelectionChanged;
		CsvView = new GridView
		{
			AllowsColumnReorder = false,
			ColumnHeaderContainerStyle = new Style(typeof(GridViewColumnHeader))
		};
		for (int i = 0; i < csvData.ColumnCount; i++)
		{
			GridViewColumn column = new GridViewColumn
			{
				Width = 140.0,
				CellTemplate = CellItemSourceTextGrayOut.GetDataTemplateForColumn(i)
			};
			CsvView.Columns.Add(column);
		}
	}

	private void SetupUiTableCellItemSources()
	{
		UiTableCellItemSources = new ObservableCollection<List<CellItemSourceTextGrayOut>>();
		// Every CSV line, including the first, becomes a row; SkipMappingFirstLine only grays it
		// out.
		for (int i = 0; i < csvData.RowCount; i++)
		{
			List<CellItemSourceTextGrayOut> list = new List<CellItemSourceTextGrayOut>();
			for (int j = 0; j < csvData.ColumnCount; j++)
			{
				CellItemSourceTextGrayOut item = new CellItemSourceTextGrayOut(csvData[i, j], textShouldBeLight: false);
				list.Add(item);
			}
			UiTableCellItemSources.Add(list);
		}
	}

	private void OnSelectionChanged(object sender, EventArgs e)
	{
		if (ongoingSetupFromCsvDataCount == 0)
		{
			UpdateGrayOuts();
		}
	}

	private void UpdateColumnHeaders()
	{
		// Fresh header panels are built on each call. The old panel is emptied first because a
		// combo box can have only one parent and must be detached before it joins the new panel.
		for (int i = 0; i < csvData.ColumnCount; i++)
		{
			StackPanel stackPanel = new StackPanel
			{
				Width = 130.0,
				VerticalAlignment = VerticalAlignment.Stretch,
				HorizontalAlignment = HorizontalAlignment.Stretch
			};
			TextBlock textBlock = new TextBlock
			{
				VerticalAlignment = VerticalAlignment.Center,
				HorizontalAlignment = HorizontalAlignment.Center,
				Inlines = 
				{
					new Run(ColumnReferenceLabels[i])
					{
						FontWeight = FontWeights.Bold
					}
				}
			};
			(CsvView.Columns[i].Header as StackPanel)?.Children.Clear();
			stackPanel.Children.Add(textBlock);
			stackPanel.Children.Add(columnHeadersComboBoxManager.ComboBoxes[i]);
			CsvView.Columns[i].Header = stackPanel;
		}
	}

	private void UpdateGrayOuts()
	{
		for (int i = 0; i < columnHeadersComboBoxManager.ComboBoxes.Length; i++)
		{
			// Index 0 is '-', the unmapped choice.
			bool isColumnUnmapped = columnHeadersComboBoxManager.ComboBoxes[i].SelectedIndex == 0;
			for (int j = 0; j < UiTableCellItemSources.Count; j++)
			{
				bool isFirstRow = j == 0;
				// For example, with SkipMappingFirstLine set and column 2 mapped to Port, row 0 of
				// column 2 is light while later rows stay black; every row of an unmapped column
				// is light.
				bool textShouldBeLight = isColumnUnmapped || (isFirstRow && SkipMappingFirstLine);
				UiTableCellItemSources[j][i].TextShouldBeLight = textShouldBeLight;
			}
		}
		// Changing TextShouldBeLight raises no change notification, so the rows are re-added to
		// make the bindings read ColorBrush again.
		SignalCsvItemSourceChange();
	}

	/// <summary>
	///     Gently pokes the bindings of <see cref="UiTableCellItemSources" />'s <see cref="CellItemSourceTextGrayOut" />'s.
	/// </summary>
	private void SignalCsvItemSourceChange()
	{
		// Copying, clearing and re-adding the rows makes the collection raise Reset and Add
		// notifications. The list view then regenerates its rows and re-evaluates the bindings.
		List<List<CellItemSourceTextGrayOut>> list = UiTableCellItemSources.ToList();
		UiTableCellItemSources.Clear();
		foreach (List<CellItemSourceTextGrayOut> item in list)
		{
			UiTableCellItemSources.Add(item);
		}
	}

	private static string GetCsvColumnHeaderLetters(int columnIndex)
	{
		char[] wholeAlphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
		int wholeAlphabetLength = wholeAlphabet.Length;
		string text = "";
		int digit = 0;
		int powerIndex = 1;
		// Builds spreadsheet-style letters from the right. digit is the first index that needs one
		// more letter (26, 702, ...), and subtracting it before dividing gives each position's
		// letter. For example, with 27, 27 % 26 = 1 gives 'B', then (27 − 26) % 676 / 26 = 0 gives
		// 'A', so the result is "AB". Likewise 0 gives "A", 26 gives "AA" and 702 gives "AAA".
		while (digit <= columnIndex)
		{
			int modulo = columnIndex - digit;
			int alphabetIndex = modulo % (powerIndex * wholeAlphabetLength) / powerIndex;
			char letter = wholeAlphabet[alphabetIndex];
			text = letter + text;
			powerIndex *= wholeAlphabetLength;
			digit += powerIndex;
		}
		return text;
	}
}
