/*
 * Forwards to Path.GetTempFileName, which creates an empty file and returns its path.
 */
namespace Setup.CustomActions.Util.Wrappers
{
    internal class PathWrapper : IPathWrapper
    {
        public string GetTempFileName()
        {
            return System.IO.Path.GetTempFileName();
        }
    }
}
