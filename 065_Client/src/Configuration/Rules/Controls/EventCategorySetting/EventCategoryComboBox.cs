/*
 * Freezes the combo box at the width of its first measured layout, unless HasFixedWidth is false.
 * The check runs on LayoutUpdated, and the handler removes itself after it acts, so it runs at
 * most once.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.EventCategorySetting;

public class EventCategoryComboBox : ComboBox
{
    private bool isWidthSaved;
    public static readonly DependencyProperty HasFixedWidthProperty = DependencyProperty.Register(nameof(HasFixedWidth),
        typeof(bool),
        typeof(EventCategoryComboBox),
        new PropertyMetadata(true));

    public EventCategoryComboBox()
    {
        LayoutUpdated += OnLayoutUpdated;
    }

    public bool HasFixedWidth
    {
        get => (bool)GetValue(HasFixedWidthProperty);
        set => SetValue(HasFixedWidthProperty, value);
    }

    private void OnLayoutUpdated(object sender, EventArgs e)
    {
        if (!HasFixedWidth)
        {
            LayoutUpdated -= OnLayoutUpdated;
            return;
        }

        // An ActualWidth of zero means no measured layout yet, so the handler waits for a later
        // pass.
        if (isWidthSaved || ActualWidth == 0)
        {
            return;
        }

        // Width, MinWidth and MaxWidth all take ActualWidth minus one, so a box measured at 200 is
        // locked at 199.
        Width = ActualWidth - 1; // Hack to make the EventCategories fit on one line
        MinWidth = Width;
        MaxWidth = Width;
        isWidthSaved = true;
        LayoutUpdated -= OnLayoutUpdated;
    }
}
