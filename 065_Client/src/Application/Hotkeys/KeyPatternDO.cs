/*
 * Holds the text of a key combination, with its keys joined by the "+" separator, together with
 * the workspace it applies to and two flags for whether the pattern is complete or cleared.
 * PatternId joins the pattern and the workspace and is the key under which stored hotkeys are
 * kept, so the same keys in two workspaces make two hotkeys. StartsWith tests whether another
 * pattern is a whole-key prefix of this one. Clone gives a separate copy, used when hotkeys are
 * edited.
 */
namespace Client.Application.Hotkeys
{
    using System;
    using System.Windows;

    public class KeyPatternDO : DependencyObject, ICloneable
    {
        #region Static Fields

        /// <summary>
        /// Pattern defaults to an empty string instead of null, so StartsWith can call string
        /// methods on a new instance.
        /// </summary>
        public static readonly DependencyProperty PatternProperty =
            DependencyProperty.Register("Pattern", typeof(string), typeof(KeyPatternDO), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty WorkspaceIdProperty =
            DependencyProperty.Register("WorkspaceId", typeof(string), typeof(KeyPatternDO));

        public static readonly DependencyProperty IsPatternCompleteProperty =
            DependencyProperty.Register("IsPatternComplete", typeof(bool), typeof(KeyPatternDO));

        public static readonly DependencyProperty IsPatternClearedProperty =
            DependencyProperty.Register("IsPatternCleared", typeof(bool), typeof(KeyPatternDO));

        #endregion

        #region Public Properties

        public static string Separator
        {
            get
            {
                return "+";
            }
        }

        /// <summary>
        /// Gets the pattern id which is the pattern and the workspace combined.
        /// </summary>
        public string PatternId
        {
            get
            {
                // The two values are joined with no separator between them, so "Ctrl+F2" in
                // workspace "Live" gives "Ctrl+F2Live".
                return this.Pattern + this.WorkspaceId;
            }
        }

        /// <summary>
        /// Gets or sets the pattern.
        /// </summary>
        public string Pattern
        {
            get
            {
                return (string)this.GetValue(PatternProperty);
            }

            set
            {
                this.SetValue(PatternProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the workspace id.
        /// </summary>
        public string WorkspaceId
        {
            get
            {
                return (string)this.GetValue(WorkspaceIdProperty);
            }

            set
            {
                this.SetValue(WorkspaceIdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pattern is complete.
        /// </summary>
        public bool IsPatternComplete
        {
            get
            {
                return (bool)this.GetValue(IsPatternCompleteProperty);
            }

            set
            {
                this.SetValue(IsPatternCompleteProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the pattern is cleared.
        /// </summary>
        public bool IsPatternCleared
        {
            get
            {
                return (bool)this.GetValue(IsPatternClearedProperty);
            }

            set
            {
                this.SetValue(IsPatternClearedProperty, value);
            }
        }

        #endregion

        #region Public Methods and Operators

        public override string ToString()
        {
            return this.Pattern;
        }

        /// <summary>
        /// True only when the argument contains a separator, this pattern begins with it, and the
        /// text left after removing the argument starts with the separator, so the prefix ends on a
        /// key boundary. With the pattern "Ctrl+Shift+F2", "Ctrl+Shift" gives true. "Ctrl+S" gives
        /// false because "hift+F2" is left, and "Ctrl" gives false because it has no separator.
        /// </summary>
        public bool StartsWith(string pattern)
        {
            if (!pattern.Contains(Separator))
            {
                return false;
            }

            return this.Pattern.StartsWith(pattern, StringComparison.Ordinal)
                   && this.Pattern.Replace(pattern, string.Empty).StartsWith(Separator, StringComparison.Ordinal);
        }

        public object Clone()
        {
            // Copies all four values into a new instance, so the copy and the source change
            // independently.
            return new KeyPatternDO
                       {
                           Pattern = this.Pattern,
                           WorkspaceId = this.WorkspaceId,
                           IsPatternComplete = this.IsPatternComplete,
                           IsPatternCleared = this.IsPatternCleared
                       };
        }

        #endregion
    }
}
