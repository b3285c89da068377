/*
 * A combo box that filters its items as the user types. The default collection view of ItemsSource
 * gets a filter that matches the typed text, ignoring case, against each item's display string,
 * and each relevant key release refreshes that view. Typing an item's full text selects it, while
 * other typing clears a previous selection but keeps the typed text and caret. Focus opens the
 * drop-down, Enter picks a lone remaining match and Escape closes it. The template must supply a
 * TextBox named PART_EditableTextBox, which OnKeyUp uses for caret handling.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Telvonex.UI.Components.Controls;

[TemplatePart(Name = EditableTextBoxName, Type = typeof(TextBox))]
public class FilteredComboBox
	: ComboBox
{
	public static readonly DependencyProperty WithInputValidationProperty =
		DependencyProperty.Register(nameof(WithInputValidation), typeof(bool), typeof(FilteredComboBox), new PropertyMetadata(false));

	public static readonly DependencyProperty IsValidProperty =
		DependencyProperty.Register(nameof(IsValid), typeof(bool), typeof(FilteredComboBox), new PropertyMetadata(true));

	static FilteredComboBox()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(FilteredComboBox), new FrameworkPropertyMetadata(typeof(FilteredComboBox)));
	}

	private const string EditableTextBoxName = "PART_EditableTextBox";
	/// <summary>
	/// This is the default view of the current ItemsSource; while it is null, OnKeyUp returns at
	/// once.
	/// </summary>
	private CollectionView filteredItems;
	private TextBox editableTextBox;

	public bool WithInputValidation
	{
		get => (bool)this.GetValue(WithInputValidationProperty);
		set => this.SetValue(WithInputValidationProperty, value);
	}

	public bool IsValid
	{
		get => (bool)this.GetValue(IsValidProperty);
		set => this.SetValue(IsValidProperty, value);
	}

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		this.editableTextBox = (TextBox)this.GetTemplateChild(EditableTextBoxName);
	}

	protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
	{
		base.OnGotKeyboardFocus(e);
		this.IsDropDownOpen = true;
	}

	protected override void OnKeyUp(KeyEventArgs e)
	{
		base.OnKeyUp(e);
		if (this.filteredItems == null)
		{
			return;
		}

		if (e.Key == Key.Enter)
		{
			// Enter selects only when the filter leaves exactly one item; with zero or several
			// items it does nothing.
			if (this.filteredItems.Count == 1)
			{
				this.SelectedItem = this.filteredItems.GetItemAt(0);
			}

			return;
		}

		if (e.Key == Key.Escape)
		{
			this.IsDropDownOpen = false;
			return;
		}

		if (IgnoreKeyEvent(e))
		{
			return;
		}

		this.IsDropDownOpen = true;
		// Whitespace-only text clears the selection, but the filter tests IsNullOrEmpty, so " "
		// still keeps only items that contain a space.
		if (string.IsNullOrWhiteSpace(this.Text))
		{
			this.SelectedItem = null;
			this.filteredItems.Refresh();
			return;
		}

		// The search runs over the unfiltered source and the first match wins, ignoring case, so
		// "ABC" selects an item shown as "abc".
		var exactMatch = this.filteredItems.SourceCollection.Cast<object>().FirstOrDefault(IsExactMatch);
		if (exactMatch != null)
		{
			this.SelectedItem = exactMatch;
		}
		else
		{
			if (this.SelectedItem != null)
			{
				var currentText = this.Text;
				// For example, "abc" fully selected puts the caret at 3; otherwise the caret stays
				// where it was.
				var nextCaretPosition = this.editableTextBox.SelectedText == currentText
					? currentText.Length
					: this.editableTextBox.CaretIndex;

				// Clearing SelectedItem can reset Text, so the typed text is saved first and
				// written back afterwards.
				this.SelectedItem = null;
				this.Text = currentText;

				this.editableTextBox.CaretIndex = nextCaretPosition;
				this.editableTextBox.Select(nextCaretPosition, 0);
			}
		}

		this.filteredItems.Refresh();
	}

	protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
	{
		this.filteredItems = (CollectionView)CollectionViewSource.GetDefaultView(newValue);
		if (this.filteredItems != null)
		{
			// The filter reads Text each time it runs, so each Refresh filters against the current
			// text; empty text lets every item through.
			this.filteredItems.Filter = item => string.IsNullOrEmpty(this.Text) || this.ContainsText(item, this.Text);
			this.filteredItems.Refresh();
		}

		base.OnItemsSourceChanged(oldValue, newValue);
	}

	private static bool IgnoreKeyEvent(KeyEventArgs e)
	{
		// Arrow, Shift and Ctrl keys leave the text unchanged, so they skip filtering and
		// selection changes.
		return e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.LeftShift || e.Key == Key.RightShift || e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl;
	}

	private bool IsExactMatch(object item)
	{
		return string.Equals(this.GetString(item), this.Text, StringComparison.OrdinalIgnoreCase);
	}

	private bool ContainsText(object item, string text)
	{
		return CultureInfo.InvariantCulture.CompareInfo.IndexOf(this.GetString(item), text, CompareOptions.IgnoreCase) >= 0;
	}

	private string GetString(object item)
	{
		var path = this.DisplayMemberPath;
		if (string.IsNullOrWhiteSpace(path))
		{
			return item.ToString();
		}

		// DisplayMemberPath is used as a single public property name, so a dotted path, a missing
		// property or a null value yields an empty string.
		return item.GetType().GetProperty(path)?.GetValue(item)?.ToString() ?? string.Empty;
	}
}
