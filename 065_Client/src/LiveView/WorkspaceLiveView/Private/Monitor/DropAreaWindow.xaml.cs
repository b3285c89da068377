using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Client.Common.DragAndDrop;
using Client.LiveView.Views.UI;

namespace Client.LiveView.WorkspaceLiveView.Private.Monitor
{
    public partial class DropAreaWindow
    {
        /// <summary>
        /// Window shown on a free screen while a view is dragged, acting as a drop target.
        /// </summary>
        public DropAreaWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the dropped view to the view model's DropViewCommand as the DropCommandParameters it
        /// expects; a dragged view frame is passed on as the view drop data of its layout item.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            var viewModel = DataContext as DropAreaWindowViewModel;
            if (viewModel == null)
            {
                return;
            }

            var viewDropData = e.Data.GetData(typeof(ViewDropData)) as ViewDropData;
            if (viewDropData == null && e.Data.GetData(typeof(IViewFrameViewModel)) is IViewFrameViewModel viewFrameViewModel)
            {
                viewDropData = new ViewDropData(viewFrameViewModel.LayoutItem);
            }

            if (viewDropData == null)
            {
                return;
            }

            var parameters = new DropCommandParameters(viewDropData, e.GetPosition(this), Keyboard.Modifiers.HasFlag(ModifierKeys.Control));
            if (viewModel.DropViewCommand.CanExecute(parameters))
            {
                viewModel.DropViewCommand.Execute(parameters);
                e.Handled = true;
            }
        }
    }
}
