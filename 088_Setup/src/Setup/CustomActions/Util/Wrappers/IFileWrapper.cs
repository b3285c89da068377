namespace Setup.CustomActions.Util.Wrappers
{
    internal interface IFileWrapper
    {
        void WriteAllText(string path, string contents);
    }
}
