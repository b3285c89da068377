/*
 * Hosts the certificate delete window and keeps each list group's expanded or collapsed state for
 * as long as the window lives. Column widths for issuer, subject and expiry come from settings
 * held in a static field, acquired once per type. The Expanded and Collapsed handlers record state
 * by group name, and the Loaded handler applies it again. An expander that is loaded anew
 * therefore keeps the user's last choice.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;

namespace Client.Management.Certificates.Delete
{
  using System.Collections.Generic;

  using Client.Common.RenderWindow;

  /// <summary>
  /// Interaction logic for DeleteDialog.xaml.
  /// </summary>
  public partial class DeleteDialog : ChromeWindow
  {
    private static readonly IDialogSettings settings = DialogSettingsFactory.Acquire<DeleteDialog>(GetColumnSettings);

    /// <summary>
    /// Keyed by the group's Name converted to text, so two groups whose names print the same share
    /// one entry. The dictionary belongs to this window instance and starts empty.
    /// </summary>
    private readonly Dictionary<string, bool> expandedGroups = new Dictionary<string, bool>();

    public DeleteDialog()
    {
      InitializeComponent();
    }

    public static IDialogSettings Settings
    {
      get { return settings; }
    }

    private static DialogSettings GetColumnSettings()
    {
      DialogSettings settings = new DialogSettings();

      settings.Register("IssuedBy", DefaultColumnWidths.CertificateIssuedBy, true);
      settings.Register("IssuedTo", DefaultColumnWidths.CertificateIssuedTo, true);
      settings.Register("ValidTo", DefaultColumnWidths.CertificateValidTo, true);

      return settings;
    }

    private void OnExpanderLoaded(object sender, RoutedEventArgs e)
    {
      var expander = (Expander)sender;
      var group = (CollectionViewGroup)expander.DataContext;
      var groupName = group.Name.ToString();
      // A group that has never been toggled opens expanded by default.
      var isExpanded = true;

      if (expandedGroups.ContainsKey(groupName))
      {
        isExpanded = expandedGroups[groupName];
      }

      expander.IsExpanded = isExpanded;
    }

    private void OnExpanderExpanded(object sender, RoutedEventArgs e)
    {
      this.UpdateExpandedGroups(sender);
    }

    private void OnExpanderCollapsed(object sender, RoutedEventArgs e)
    {
      this.UpdateExpandedGroups(sender);
    }

    private void UpdateExpandedGroups(object sender)
    {
      var expander = (Expander)sender;
      var group = (CollectionViewGroup)expander.DataContext;
      var groupName = group.Name.ToString();

      expandedGroups[groupName] = expander.IsExpanded;
    }
  }
}
