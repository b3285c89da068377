/*
 * Holds the title, overall result, description and embedded result view model for a task result
 * dialog. Each value is set once in the constructor and never changed, and none of the arguments
 * is checked.
 */
using Telvonex.UI.Mvvm;

namespace Client.Application.Tasks.Private.TaskList
{
    public class TaskResultDialogParameters
    {
        public TaskResultDialogParameters(string title, TaskMainResult mainResult, string description, ViewModelBase taskResultControlViewModel)
        {
            this.Title = title;
            this.MainResult = mainResult;
            this.Description = description;
            this.TaskResultControlViewModel = taskResultControlViewModel;
        }

        public string Title { get; private set; }

        public TaskMainResult MainResult { get; private set; }

        public string Description { get; private set; }

        public ViewModelBase TaskResultControlViewModel { get; private set; }
    }
}
