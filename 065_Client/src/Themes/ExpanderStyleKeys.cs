#region Telvonex Using Directives

using System.Resources;

#endregion

namespace Client.Themes
{
  /// <summary>
  /// Static class that holds string keys which is used by XAML for loading
  /// the expander style identified.
  /// </summary>
  public static class ExpanderStyleKeys
  {
    /// <summary>
    /// Style for an expander that looks like a group box
    /// </summary>
    public static string ExpanderAsGroupBoxStyle { get { return "ExpanderAsGroupBoxStyle"; } }
  }
}
