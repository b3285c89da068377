/*
 * Turns mouse-wheel movement over the attached element into changes of a Position value kept
 * between Minimum and Maximum. It hooks PreviewMouseWheel while attached and unhooks it on
 * detaching. Each wheel event moves Position by SmallChange per standard notch, scaled by the
 * actual delta, so finer wheels give fractional steps. The event is marked handled so the wheel is
 * not used for anything else.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace Client.Recording.WorkspaceRecordings.Playback.Private
{
    internal class SliderScrollBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// The delta Windows reports for one standard wheel notch.
        /// </summary>
        private const int SingleMouseWheelTickDelta = 120;

        public static readonly DependencyProperty PositionProperty =
            DependencyProperty.Register("Position", typeof(double), typeof(SliderScrollBehavior));

        /// <summary>
        /// Registered without metadata, so it defaults to 0; with Minimum also at its 0 default,
        /// Position is held at 0 until Maximum is set.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(SliderScrollBehavior));

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(SliderScrollBehavior), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SmallChangeProperty =
            DependencyProperty.Register("SmallChange", typeof(double), typeof(SliderScrollBehavior), new PropertyMetadata(1.0));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public double Position
        {
            get { return (double)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.PreviewMouseWheel += OnPreviewMouseWheel;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.PreviewMouseWheel -= OnPreviewMouseWheel;
        }

        private void OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            double position = Position;
            // Example: Delta 240 with SmallChange 1.0 adds 2, and Delta -120 subtracts 1.
            position += e.Delta * SmallChange / SingleMouseWheelTickDelta;
            // The Minimum clamp is applied before the Maximum clamp, so if Minimum exceeds Maximum
            // the result is Maximum.
            position = Math.Max(position, Minimum);
            position = Math.Min(position, Maximum);
            Position = position;
            // Marking the preview handled stops the wheel from also scrolling the element or its
            // ancestors.
            e.Handled = true;
        }
    }
}
