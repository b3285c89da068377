namespace Setup.SendTelemetry.Wrappers;

internal interface IFileWrapper
{
    bool Exists(string path);
}
