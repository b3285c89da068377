/*
 * A Border-based control exposing two string dependency properties, Text and InformationText, for
 * binding from XAML. The CLR wrappers only read and write the registered values, so bindings,
 * styles and direct assignments all share one store.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules.Controls.RecordingSettings;

public partial class RecordingMethodInformationTextControl : Border
{
    public static readonly DependencyProperty TextDependencyProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(RecordingMethodInformationTextControl));
    public static readonly DependencyProperty InformationTextDependencyProperty = DependencyProperty.Register(nameof(InformationText), typeof(string), typeof(RecordingMethodInformationTextControl));

    public RecordingMethodInformationTextControl()
    {
        InitializeComponent();
    }

    public string Text
    {
        // With no value set, the registration supplies the string default, so this returns null
        // rather than an empty string.
        get => GetValue(TextDependencyProperty) as string;
        set => SetValue(TextDependencyProperty, value);
    }

    public string InformationText
    {
        get => GetValue(InformationTextDependencyProperty) as string;
        set => SetValue(InformationTextDependencyProperty, value);
    }
}
