/*
 * Base view model for a view's icon in view navigation: it wraps a LayoutItem, reads the frame and
 * name through it, and adds a grid icon view model only for grid frames. Tooltip and grid icon are
 * stored through the base class's Get/Set, commands are assigned from outside, and
 * Initialize/Uninitialize are empty hooks for derived types.
 */
using System;
using System.Windows.Input;
using Client.LiveView.WorkspaceLiveView;
using Client.LiveView.Views.Data;
using Telvonex.UI.Mvvm;

namespace Client.Application.ViewNavigation.Private
{
	public abstract class ViewFrameIconViewModel : SelectableItemViewModelBase, IViewFrameIconViewModel, ISelectable
	{
		protected ViewFrameIconViewModel(LayoutItem layoutItem, Func<LayoutItem, GridIconControlViewModel> gridIconControlViewModelProvider)
		{
			this.LayoutItem = layoutItem;

			// Other frame types leave GridIconControlViewModel null.
			if (this.ViewFrame is GridViewFrame)
			{
				this.GridIconControlViewModel = gridIconControlViewModelProvider(layoutItem);
			}

			// The tooltip is copied from the name once; later name changes do not update it.
			this.ToolTip = this.Name;
		}

		public LayoutItem LayoutItem { get; private set; }

		public ViewFrame ViewFrame
		{
			get { return this.LayoutItem?.ViewFrame; }
		}

		public string Name
		{
			get { return this.ViewFrame?.Name; }
		}

		public string ToolTip
		{
			get { return Get<string>(); }
			set { Set(value);}
		}

		public GridIconControlViewModel GridIconControlViewModel
		{
			get { return Get<GridIconControlViewModel>(); }
			private set { Set(value); }
		}

		public ICommand MouseRightButtonDownCommand { get; set; }

		public ICommand NavigateCommand { get; set; }

		public ICommand NavigateToGroupCommand { get; set; }

		public virtual void Initialize()
		{
		}

		public virtual void Uninitialize()
		{
		}
	}
}
