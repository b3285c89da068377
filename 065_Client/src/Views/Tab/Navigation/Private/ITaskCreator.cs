/*
 * Declares ordered drop positions and an abstraction that runs an action as an awaitable task.
 */
namespace Client.Views.Tab.Navigation.Private;

/// <summary>
/// The explicit values 0 to 3 fix the order Before, MiddleBefore, MiddleAfter, After.
/// </summary>
internal enum DropPosition
{
    Before = 0,
    MiddleBefore = 1,
    MiddleAfter = 2,
    After = 3
}

internal interface ITaskCreator
{
    Task RunAsync(Action action);
}
