/*
 * User control around the inner CustomComboBox that lists new-schedule menu items, with a Title
 * that defaults to the localized new-schedule text. Setting ItemsSource forwards the list to the
 * inner combo box through the change callback and then selects the first entry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Client.Properties;

namespace Client.Configuration.Schedules.UI;

public partial class NewScheduleComboBox : UserControl
{
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(nameof(Title),
        typeof(string),
        typeof(NewScheduleComboBox), new PropertyMetadata(Client.Properties.Resources.NewSchedule));

    public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource),
        typeof(IList<NewScheduleMenuItem>), typeof(NewScheduleComboBox),
        new PropertyMetadata(propertyChangedCallback: OnItemsSourceChanged));

    public NewScheduleComboBox()
    {
        InitializeComponent();
    }

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public IList<NewScheduleMenuItem> ItemsSource
    {
        get => (IList<NewScheduleMenuItem>)GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The callback is static, so the instance is recovered from d; any other object type is
        // ignored.
        var newScheduleComboBox = d as NewScheduleComboBox;
        newScheduleComboBox?.UpdateItemsSource();
    }

    private void UpdateItemsSource()
    {
        CustomComboBox.ItemsSource = ItemsSource;
        // Selection is queued at Loaded dispatcher priority, so it runs after pending layout and
        // binding work for the new list rather than in the same pass.
        Dispatcher.BeginInvoke(() =>
        {
            // A null or empty list leaves the selection untouched, because the lifted comparison
            // is false for null.
            if (ItemsSource?.Count > 0)
            {
                CustomComboBox.SelectedIndex = 0;
            }
        }, DispatcherPriority.Loaded);
    }
}
