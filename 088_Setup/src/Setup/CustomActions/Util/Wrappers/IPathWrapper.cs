namespace Setup.CustomActions.Util.Wrappers
{
    internal interface IPathWrapper
    {
        string GetTempFileName();
    }
}
