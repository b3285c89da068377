/*
 * Prints the hotkey list as a FlowDocument assembled from templates in a resource dictionary. The
 * constructor requires all three templates to be present. Print shows the system print dialog and
 * builds the document only if the user confirms, then sizes it to the printable area. Each
 * workspace gets a group header row group, a column header row group and one row per hotkey, with
 * hotkeys sorted by action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Telvonex.Core.Contracts;
using Client.Application.Hotkeys.Private.Data;

namespace Client.Application.Hotkeys.Private.UI
{
  public class HotkeyPrinter
  {
    /// <summary>
    /// Resource keys looked up in the template dictionary.
    /// </summary>
    private static readonly string HotkeyFlowDocumentTemplate = "HotkeyFlowDocument";
    private static readonly string ColumnHeaderTemplate = "ColumnHeaderTemplate";
    private static readonly string GroupTableRowGroupTemplate = "GroupTableRowGroupTemplate";

    /// <summary>
    /// Element names located inside the templates through the logical tree.
    /// </summary>
    private static readonly string GroupNameElement = "GroupName";
    private static readonly string TableElement = "HotKeyTable";
    private static readonly string DocumentTitleElement = "DocumentTitle";
    private readonly ResourceDictionary templateDictionary;

    public HotkeyPrinter(ResourceDictionary templateDictionary)
    {
      Parameter.RequiresNotNull(templateDictionary);
      // Checking the templates up front makes a missing template fail when the printer is
      // constructed rather than partway through printing.
      Parameter.RequiresNotNull(templateDictionary[HotkeyFlowDocumentTemplate]);
      Parameter.RequiresNotNull(templateDictionary[ColumnHeaderTemplate]);
      Parameter.RequiresNotNull(templateDictionary[GroupTableRowGroupTemplate]);

      this.templateDictionary = templateDictionary;
    }

    public void Print(string title, IEnumerable<HotkeyDisplayDO> hotkeys)
    {
      Parameter.RequiresNotNullOrWhiteSpace(title);
      Parameter.RequiresNotNull(hotkeys);

      var dialog = new PrintDialog();
      // ShowDialog returns bool?, so cancelling or closing the dialog (false or null) prints
      // nothing.
      if (dialog.ShowDialog() == true)
      {
        var document = BuildFlowDocument(title, hotkeys);
        document.PageHeight = dialog.PrintableAreaHeight;
        document.PageWidth = dialog.PrintableAreaWidth;
        // Setting the column width to the full printable width keeps the content in a single
        // column instead of letting FlowDocument split the page into several columns.
        document.ColumnWidth = dialog.PrintableAreaWidth;
        dialog.PrintDocument(((IDocumentPaginatorSource)document).DocumentPaginator, title);
      }
    }

    private FlowDocument BuildFlowDocument(string title, IEnumerable<HotkeyDisplayDO> hotkeys)
    {
      FlowDocument document = (FlowDocument) this.templateDictionary[HotkeyFlowDocumentTemplate];
      // The target table and the title run are found by element name inside the template document.
      Table table = (Table)LogicalTreeHelper.FindLogicalNode(document, TableElement);
      UpdateTextOnRunWithName(document, DocumentTitleElement, title);

      // Workspaces are ordered by name, and CreateHotkeyRows orders the rows within each workspace
      // by Action. With two workspaces, six row groups are added after the template's own content.
      var groups = hotkeys.GroupBy(h => h.Workspace)
        .OrderBy(g => g.Key);
      foreach (var group in groups)
      {
        table.RowGroups.Add(CreateGroupHeaderRow(group.Key));
        table.RowGroups.Add(CreateColumnHeaderRow());
        table.RowGroups.Add(CreateHotkeyRows(group));
      }
      return document;
    }

    private TableRowGroup CreateColumnHeaderRow()
    {
      return (TableRowGroup) this.templateDictionary[ColumnHeaderTemplate];
    }

    private static TableRowGroup CreateHotkeyRows(IGrouping<string, HotkeyDisplayDO> groups)
    {
      var rowGroup = new TableRowGroup();
      foreach (var hotkey in groups.OrderBy(h => h.Action))
      {
        // The cells are added in the order action, keyboard, joystick, keypad, jog shuttle, which
        // fixes the printed column order.
        var action = new TableCell(new Paragraph(new Run(hotkey.Action)));
        var keyboard = new TableCell(new Paragraph(new Run(hotkey.KeyboardHotkey)));
        var joystick = new TableCell(new Paragraph(new Run(hotkey.JoystickHotkey)));
        var keypad = new TableCell(new Paragraph(new Run(hotkey.KeypadHotkey)));
        var jogShuttle = new TableCell(new Paragraph(new Run(hotkey.JogShuttleHotkey)));

        var row = new TableRow();
        row.Cells.Add(action);
        row.Cells.Add(keyboard);
        row.Cells.Add(joystick);
        row.Cells.Add(keypad);
        row.Cells.Add(jogShuttle);
        rowGroup.Rows.Add(row);
      }
      return rowGroup;
    }

    private TableRowGroup CreateGroupHeaderRow(string groupName)
    {
      var group = (TableRowGroup) this.templateDictionary[GroupTableRowGroupTemplate];
      UpdateTextOnRunWithName(group, GroupNameElement, groupName);
      return group;
    }

    private static void UpdateTextOnRunWithName(DependencyObject obj, string elementName, string runText)
    {
      // The named element must be a Run. If no element has that name, FindLogicalNode returns null
      // and setting Text throws.
      var run = (Run)LogicalTreeHelper.FindLogicalNode(obj, elementName);
      run.Text = runText;
    }
  }
}
