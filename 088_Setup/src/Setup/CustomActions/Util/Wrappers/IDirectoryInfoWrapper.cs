namespace Setup.CustomActions.Util.Wrappers
{
    internal interface IDirectoryInfoWrapper
    {
        string FullName { get; }
    }
}
