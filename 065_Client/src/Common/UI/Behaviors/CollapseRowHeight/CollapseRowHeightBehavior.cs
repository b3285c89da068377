/*
 * Collapses and expands a grid row by driving the row's own MaxHeight rather than its Height.
 * Changing IsExpanded runs ApplyState, which animates over 200 ms with sine easing once the row is
 * loaded and otherwise sets the target without a visible transition. Changing MaxHeight writes the
 * row's cap directly. An expand animation passes ResetMaxHeight as its completion callback, so the
 * animated value is replaced by the cap, or by no limit.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using Microsoft.Xaml.Behaviors;

namespace Client.Common.UI.Behaviors.CollapseRowHeight
{
    public class CollapseRowHeightBehavior : Behavior<RowDefinition>
    {
        private static readonly Duration AnimationDuration = new (TimeSpan.FromMilliseconds(200));

        public static readonly DependencyProperty IsExpandedProperty =
            DependencyProperty.Register(nameof(IsExpanded), typeof(bool), typeof(CollapseRowHeightBehavior),
                new PropertyMetadata(true, OnIsExpandedChanged));

        /// <summary>
        /// A value of 0 or less means no cap on the expanded row.
        /// </summary>
        public static readonly DependencyProperty MaxHeightProperty =
            DependencyProperty.Register(nameof(MaxHeight), typeof(double), typeof(CollapseRowHeightBehavior),
                new PropertyMetadata(OnMaxHeightChanged));

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        public double MaxHeight
        {
            get => (double)GetValue(MaxHeightProperty);
            set => SetValue(MaxHeightProperty, value);
        }

        private static void OnIsExpandedChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            ((CollapseRowHeightBehavior)dependencyObject).ApplyState();
        }

        private static void OnMaxHeightChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            ((CollapseRowHeightBehavior)dependencyObject).ResetMaxHeight();
        }

        private void ApplyState()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // Only a loaded row is animated.
            if (AssociatedObject.IsLoaded)
            {
                ApplyWithAnimation();
            }
            else
            {
                ApplyInstantly();
            }
        }

        private void ApplyWithAnimation()
        {
            if (IsExpanded)
            {
                // Animates from 0 up to GetHeight, then ResetMaxHeight sets the final cap.
                AnimateMaxHeightProperty(from: 0, to: GetHeight(), AnimationDuration, ResetMaxHeight);
            }
            else
            {
                // Collapses from the currently rendered height down to 0.
                AnimateMaxHeightProperty(from: AssociatedObject.ActualHeight, to: 0, duration: AnimationDuration);
            }
        }

        private double GetHeight()
        {
            // A positive MaxHeight caps the row's Height: with Height 300 and MaxHeight 200 the
            // target is 200, and with MaxHeight 0 it is 300.
            return MaxHeight > 0 && AssociatedObject.Height.Value > MaxHeight ? MaxHeight : AssociatedObject.Height.Value;
        }

        private void ApplyInstantly()
        {
            if (IsExpanded)
            {
                ExpandInstantly();
            }
            else
            {
                ResetMaxHeight();
            }
        }

        private void ExpandInstantly()
        {
            double to = MaxHeight > 0 ? MaxHeight : AssociatedObject.ActualHeight;
            // A one-tick animation puts the target in place almost at once, using the same
            // animation path and with no completion callback.
            AnimateMaxHeightProperty(from: 0, to, duration: TimeSpan.FromTicks(1));
        }

        private void AnimateMaxHeightProperty(double from, double to, Duration duration, Action animationCompletedCallback = null)
        {
            SineEase easingFunction = new ()
            {
                EasingMode = EasingMode.EaseInOut
            };

            DoubleAnimation doubleAnimation =
                new (from, to, duration)
                {
                    EasingFunction = easingFunction
                };

            Animator animator = new (AssociatedObject, RowDefinition.MaxHeightProperty, doubleAnimation);
            animator.BeginAnimation(animationCompletedCallback);
        }

        private void ResetMaxHeight()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            // SetCurrentValue changes the value without replacing a binding or local value on the
            // row's MaxHeight. When expanded and MaxHeight is not positive, PositiveInfinity
            // removes the limit.
            AssociatedObject.SetCurrentValue(RowDefinition.MaxHeightProperty,
                IsExpanded ? (MaxHeight > 0 ? MaxHeight : double.PositiveInfinity) : 0.0034);
        }
    }
}
