/*
 * Parameterless delegate whose Task yields a bool save result.
 */
namespace Client.Configuration.Cameras.Record.UI.ScheduledExport
{
    using System.Threading.Tasks;

    public delegate Task<bool> SaveResultCallback();
}
