/*
 * A WPF control that lets the user pick one trigger data parameter from a fixed list and insert
 * that parameter's text token into a separate text box at the caret. The constructor wires
 * InsertCommand to Insert. Insert maps the selected enum value to its string from
 * CA.Core.Text.TriggerDataParameters and passes it to InsertTriggerData. InsertTriggerData splices
 * the string into TargetTextBox and puts the caret just after it. TargetTextBox must be assigned
 * before the command runs; otherwise nothing is inserted and a warning is logged.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.Text;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Common.UI.Controls.TriggerDataInsertion
{
    public class TriggerDataInsertControl : Control
    {
        public TriggerDataInsertControl()
        {
            InsertCommand = new RelayCommand(Insert);
        }

        /// <summary>
        /// Overriding the default style key makes WPF look up a default style keyed by this type
        /// rather than by Control.
        /// </summary>
        static TriggerDataInsertControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TriggerDataInsertControl),
                new FrameworkPropertyMetadata(typeof(TriggerDataInsertControl)));
        }

        public TextBox TargetTextBox
        {
            get => (TextBox)GetValue(TargetTextBoxProperty);
            set => SetValue(TargetTextBoxProperty, value);
        }

        public string ComboBoxAutomationId
        {
            get => (string)GetValue(ComboBoxAutomationIdProperty);
            set => SetValue(ComboBoxAutomationIdProperty, value);
        }

        public string InsertButtonAutomationId
        {
            get => (string)GetValue(InsertButtonAutomationIdProperty);
            set => SetValue(InsertButtonAutomationIdProperty, value);
        }

        public TriggerDataParameter SelectedTriggerDataParameter
        {
            get => (TriggerDataParameter)GetValue(SelectedTriggerDataParameterProperty);
            set => SetValue(SelectedTriggerDataParameterProperty, value);
        }

        /// <summary>
        /// Every instance returns the same static list, so the offered order is the order of
        /// TriggerDataParameterList, not the switch order in Insert.
        /// </summary>
        public IReadOnlyList<TriggerDataParameter> TriggerDataParameters => TriggerDataParameterList;

        public ICommand InsertCommand { get; }

        public static readonly DependencyProperty TargetTextBoxProperty =
            DependencyProperty.Register(nameof(TargetTextBox), typeof(TextBox),
                typeof(TriggerDataInsertControl));

        /// <summary>
        /// These two automation IDs default to fixed strings, so several instances on one screen
        /// share the same IDs unless each one sets its own.
        /// </summary>
        public static readonly DependencyProperty ComboBoxAutomationIdProperty =
            DependencyProperty.Register(nameof(ComboBoxAutomationId), typeof(string),
                typeof(TriggerDataInsertControl), new PropertyMetadata("select_trigger_data"));

        public static readonly DependencyProperty InsertButtonAutomationIdProperty =
            DependencyProperty.Register(nameof(InsertButtonAutomationId), typeof(string),
                typeof(TriggerDataInsertControl), new PropertyMetadata("insert_trigger_data"));

        /// <summary>
        /// The selection starts as TriggerType, so Insert has a value before the user picks
        /// anything. A binding that gives no Mode writes the user's choice back to its source.
        /// </summary>
        public static readonly DependencyProperty SelectedTriggerDataParameterProperty =
            DependencyProperty.Register(nameof(SelectedTriggerDataParameter), typeof(TriggerDataParameter),
                typeof(TriggerDataInsertControl), new FrameworkPropertyMetadata(TriggerDataParameter.TriggerType,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        private void Insert()
        {
            // Any value without a case here, such as an undefined enum value cast from an int,
            // becomes null and is only logged below.
            string? toInsert = SelectedTriggerDataParameter switch
            {
                TriggerDataParameter.TriggerType    => CA.Core.Text.TriggerDataParameters.TriggerType,
                TriggerDataParameter.SourceId       => CA.Core.Text.TriggerDataParameters.SourceId,
                TriggerDataParameter.SourceName     => CA.Core.Text.TriggerDataParameters.SourceName,
                TriggerDataParameter.TimeUtc        => CA.Core.Text.TriggerDataParameters.TimeUtc,
                TriggerDataParameter.TimeLocal      => CA.Core.Text.TriggerDataParameters.TimeLocal,
                TriggerDataParameter.ServerId       => CA.Core.Text.TriggerDataParameters.ServerId,
                TriggerDataParameter.DeviceId       => CA.Core.Text.TriggerDataParameters.DeviceId,
                TriggerDataParameter.CameraId       => CA.Core.Text.TriggerDataParameters.CameraId,
                TriggerDataParameter.CameraSnapshot => CA.Core.Text.TriggerDataParameters.CameraSnapshot,
                TriggerDataParameter.EventName      => CA.Core.Text.TriggerDataParameters.EventName,
                TriggerDataParameter.EventState     => CA.Core.Text.TriggerDataParameters.EventState,
                _ => null
            };

            if (toInsert != null)
                InsertTriggerData(toInsert);
            else
                Log.Warn("Failed to insert trigger data parameter, unhandled parameter '{0}'.", SelectedTriggerDataParameter);
        }

        private void InsertTriggerData(string toInsert)
        {
            if (TargetTextBox is null)
            {
                Log.Warn("Failed to insert trigger data parameter, 'TargetTextBox' was not set.");
                return;
            }

            string currentText = TargetTextBox.Text ?? string.Empty;
            // The caret index is clamped to the text length, so the Insert call below never gets
            // an index past the end, which would throw.
            int insertionIndex = Math.Min(TargetTextBox.CaretIndex, currentText.Length);

            // Assigning Text replaces the whole content, so the caret position is set explicitly
            // afterwards.
            TargetTextBox.Text = currentText.Insert(insertionIndex, toInsert);
            Log.Debug($"Inserted trigger data parameter '{toInsert}' at index {insertionIndex}.");

            // For example, with "abcd" and the caret at 2, a 5-character token is inserted at
            // index 2 and the caret moves to 7, right after the token.
            int newCaretIndex = insertionIndex + toInsert.Length;
            TargetTextBox.CaretIndex = newCaretIndex;
            Log.Debug($"Moved caret to new index {newCaretIndex}.");
        }

        /// <summary>
        /// These eleven values match the eleven cases in Insert. A value added here without a
        /// matching case would be shown but would only produce a warning.
        /// </summary>
        private static readonly IReadOnlyList<TriggerDataParameter> TriggerDataParameterList =
        [
            TriggerDataParameter.TriggerType,    TriggerDataParameter.ServerId,
            TriggerDataParameter.TimeUtc,        TriggerDataParameter.TimeLocal,
            TriggerDataParameter.SourceId,       TriggerDataParameter.SourceName,
            TriggerDataParameter.DeviceId,       TriggerDataParameter.CameraId,
            TriggerDataParameter.CameraSnapshot, TriggerDataParameter.EventName,
            TriggerDataParameter.EventState
        ];
    }
}
