using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Telvonex.Core.Logging;

namespace Client.Views.Tab.Navigation.Private
{
	/// <summary>
	/// Converter that creates or update an CollectionView based on ICollectionViewFactory binding using a sort property.
	/// 
	/// The sort property is identified by converting the incoming - ICollectionViewFactory - to an ICollectionView and extract sorting property. 
	/// </summary>
	public class TreeViewCollectionViewConverter : IMultiValueConverter
	{
		/// <inheritdoc />
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			// Expects the collection first and the sort property name second; until both are
			// bound, Binding.DoNothing leaves the target unchanged.
			if (values is null || values.Length != 2 || values.Any(v => v == DependencyProperty.UnsetValue) || values[1] is not string sortProperty)
			{
				// Update the binding value only after the required values are set.
				return Binding.DoNothing;
			}

			// This is the collection's shared default view, so the sorting set here applies to
			// every binding that uses that default view.
			ICollectionView collectionView = CollectionViewSource.GetDefaultView(values[0]);
			if (collectionView.SortDescriptions.Count == 1 && collectionView.SortDescriptions.FirstOrDefault() is var firstSortDescription && firstSortDescription.PropertyName == sortProperty)
			{
				// Only update if there is a new sorting.
				return collectionView;
			}

			// An empty or whitespace name clears all sorting, e.g. "" leaves the view unsorted and
			// turns live sorting off.
			bool setSorting = !string.IsNullOrWhiteSpace(sortProperty);
			collectionView.SortDescriptions.Clear();
			if (setSorting)
			{
				// Sort items in the same direction as the TreeView - Ascending. 
				collectionView.SortDescriptions.Add(new SortDescription(sortProperty, ListSortDirection.Ascending));
			}

			// A view without live-shaping support keeps only the static sort and does not re-sort
			// when an item's value changes later.
			if (collectionView is not ICollectionViewLiveShaping { CanChangeLiveSorting: true } liveShaping)
			{
				return collectionView;
			}

			liveShaping.LiveSortingProperties.Clear();
			if (setSorting)
			{
				// Keep items sorted when properties (name) are changes.
				liveShaping.LiveSortingProperties.Add(sortProperty);
			}
			
			// Enable keeping items sorted or disable to avoid bug when unselect a custom sort.
			liveShaping.IsLiveSorting = setSorting;
			return collectionView;
		}

		/// <inheritdoc />
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			Log.Error("ConvertBack is not supported!");
			throw new NotSupportedException();
		}
	}
}
