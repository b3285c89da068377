namespace Client.Configuration.Server.General;

/// <summary>
/// A boolean that can also be Unknown, which is the default value.
/// </summary>
internal enum TriStateBoolean
{
    Unknown, True, False,
}
