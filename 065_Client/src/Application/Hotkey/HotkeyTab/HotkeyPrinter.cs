/*
 * Builds and prints a table of hotkeys. Print asks for a printer through PrintDialog, then
 * BuildFlowDocument takes the FlowDocument template from the resource dictionary and fills in the
 * named title Run. It appends a column header row group and then, for each group name in sorted
 * order, a bold group header row followed by that group's hotkey rows sorted by action name. The
 * document is sized to the dialog's printable area before it is paginated and sent to the printer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telvonex.Core.Contracts;

namespace Client.Application.Hotkey.HotkeyTab;

public class HotkeyPrinter
{
    /// <summary>
    /// Holds the templates. The constructor checks only that the flow document and column header
    /// entries exist, not the named elements inside them.
    /// </summary>
    private readonly ResourceDictionary templateDictionary;

    /// <summary>
    /// Resource keys and element names looked up in the dictionary and in the template's logical
    /// tree. They must match the x:Key and Name values used in the template XAML.
    /// </summary>
    private static readonly string HotkeyflowdocumentTemplate = "HotkeyFlowDocument";
    private static readonly string ColumnHeaderTemplate = "ColumnHeaderTemplate";
    private static readonly string TableElement = "HotKeyTable";
    private static readonly string DocumentTitleElement = "DocumentTitle";

    public HotkeyPrinter(ResourceDictionary templateDictionary)
    {
        Parameter.RequiresNotNull(templateDictionary);
        Parameter.RequiresNotNull(templateDictionary[HotkeyflowdocumentTemplate]);
        Parameter.RequiresNotNull(templateDictionary[ColumnHeaderTemplate]);

        this.templateDictionary = templateDictionary;
    }

    /// <summary>
    /// Nothing is built or printed unless the dialog returns true; cancelling or closing it gives
    /// false and the method ends. A template without the named table also ends silently, because
    /// BuildFlowDocument then returns null.
    /// </summary>
    public void Print(string title, IEnumerable<HotkeyViewModel> hotkeys)
    {
        Parameter.RequiresNotNullOrWhiteSpace(title);
        Parameter.RequiresNotNull(hotkeys);

        var printDialog = new PrintDialog();
        if (printDialog.ShowDialog() == true)
        {
            FlowDocument resource = BuildFlowDocument(title, hotkeys);
            if (resource == null)
            {
                return;
            }
            resource.PageHeight = printDialog.PrintableAreaHeight;
            resource.PageWidth = printDialog.PrintableAreaWidth;
            // Setting the column width to the full printable width keeps the FlowDocument to one
            // column per page instead of splitting the table across several.
            resource.ColumnWidth = printDialog.PrintableAreaWidth;
            printDialog.PrintDocument(((IDocumentPaginatorSource)resource).DocumentPaginator, title);
        }
    }

    private FlowDocument BuildFlowDocument(string title, IEnumerable<HotkeyViewModel> hotkeys)
    {
        var flowDocument = (FlowDocument)templateDictionary[HotkeyflowdocumentTemplate];

        var table = (Table)LogicalTreeHelper.FindLogicalNode(flowDocument, TableElement);

        if (table == null)
        {
            return null;
        }

        // The template must contain a Run with this name; otherwise the lookup yields null and
        // setting its text throws.
        UpdateTextOnRunWithName(flowDocument, DocumentTitleElement, title);
        table.RowGroups.Add(CreateColumnHeaderRow());

        // Group names are sorted and then deduplicated, so groups "View", "Edit", "View" print as
        // "Edit" then "View". Each group header is followed only by the hotkeys whose GroupName
        // matches exactly, and all rows go into the table's first row group.
        foreach (var groupName in hotkeys.Select(h => h.GroupName).OrderBy(g => g).Distinct())
        {
            table.RowGroups[0].Rows.Add(CreateGroupHeaderRow(groupName));
            foreach (TableRow row in CreateHotkeyRows(hotkeys.Where(h => h.GroupName == groupName)))
            {
                table.RowGroups[0].Rows.Add(row);
            }
        }

        return flowDocument;
    }

    private TableRowGroup CreateColumnHeaderRow()
    {
        return (TableRowGroup)templateDictionary[ColumnHeaderTemplate];
    }

    /// <summary>
    /// Produces one five-cell row per hotkey, ordered by action name, with cells in the order
    /// action, keyboard, joystick, keypad, jog.
    /// </summary>
    private static IEnumerable<TableRow> CreateHotkeyRows(IEnumerable<HotkeyViewModel> hotkeys)
    {
        var rows = new List<TableRow>();
        foreach (var h in hotkeys.OrderBy(h => h.ActionName))
        {
            var actionNameCell = new TableCell(new Paragraph(new Run(h.ActionName)));

            var keyboardCell = new TableCell(new Paragraph(new Run(h.KeyboardPattern)));

            var joystickCell = new TableCell(new Paragraph(new Run(h.JoystickPattern)));

            var keypadCell = new TableCell(new Paragraph(new Run(h.KeypadPattern)));

            var jogCell = new TableCell(new Paragraph(new Run(h.JogPattern)));

            var row = new TableRow();
            row.Cells.Add(actionNameCell);
            row.Cells.Add(keyboardCell);
            row.Cells.Add(joystickCell);
            row.Cells.Add(keypadCell);
            row.Cells.Add(jogCell);
            rows.Add(row);
        }

        return rows;
    }

    private static TableRow CreateGroupHeaderRow(string groupName)
    {
        var row = new TableRow();
        var cell = new TableCell(new Paragraph(new Run(groupName))
        {
        })
        {
            // Spanning five columns lets the group name cover the full width of a hotkey row. The
            // 10-unit top padding separates each group from the one above it.
            ColumnSpan = 5,
            FontSize = 14,
            FontWeight = FontWeights.Bold,
            Padding = new Thickness(0, 10, 0, 0)
        };
        row.Cells.Add(cell);

        return row;
    }

    private static void UpdateTextOnRunWithName(DependencyObject obj, string elementName, string runText)
    {
        var runWithName = (Run)LogicalTreeHelper.FindLogicalNode(obj, elementName);
        runWithName.Text = runText;
    }
}
