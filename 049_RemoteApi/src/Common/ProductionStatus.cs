namespace WindowsClientApi.Common
{
  /// <summary>
  ///   How far a feature (tab, page) is in its release: shown to the user as a marker.
  /// </summary>
  public enum ProductionStatus
  {
    Undefined,
    InDevelopment,
    Preview,
    Released,
    Stable,
    Live,
    OnLine,
  }
}
