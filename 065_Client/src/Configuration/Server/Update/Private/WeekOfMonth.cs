namespace Client.Configuration.Server.Update.Private;

/// <summary>
/// Which week of a month applies; Every is the default value.
/// </summary>
internal enum WeekOfMonth
{
    Every, First, Second, Third, Fourth,
}
