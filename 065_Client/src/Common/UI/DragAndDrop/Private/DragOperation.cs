/*
 * Runs the WPF drag; DragDrop.DoDragDrop returns only after a drop or cancel, and its resulting
 * effect is discarded here.
 */
using System.Windows;
using Telvonex.Core.DependencyInjection;

namespace Client.Common.UI.DragAndDrop.Private;

[SingleInstance]
internal class DragOperation : IDragOperation
{
	public void Execute(DependencyObject source, DataObject data, DragDropEffects allowedEffects)
	{
		DragDrop.DoDragDrop(source, data, allowedEffects);
	}
}
