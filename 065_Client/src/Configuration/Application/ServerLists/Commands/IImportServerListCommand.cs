/*
 * A WPF command whose import can also be awaited directly, yielding a bool result.
 */
using System.Threading.Tasks;
using System.Windows.Input;

namespace Client.Configuration.Application.ServerLists.Commands
{
    public interface IImportServerListCommand : ICommand
    {
        Task<bool> ImportServerListAsync();
    }
}
