/*
 * Button subclass that only adds an icon template and two sizes as dependency properties for its
 * style to bind to. It has no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace Telvonex.UI.Components.Controls
{
    public class IconButton : Button
    {

        /// <summary>
        /// The default is cast to double because a dependency property default must match the
        /// property type exactly. An int literal would make registration throw.
        /// </summary>
        public static readonly DependencyProperty IconSizeProperty =
            DependencyProperty.Register("IconSize", typeof(double), typeof(IconButton), new PropertyMetadata((double)24));

        /// <summary>
        /// Defaults to 32, so with the default 24 icon there is 4 units of space on each side.
        /// </summary>
        public static readonly DependencyProperty IconCircleSizeProperty =
            DependencyProperty.Register("IconCircleSize", typeof(double), typeof(IconButton), new PropertyMetadata((double)32));

        /// <summary>
        /// Registered without metadata, so it is null until set and no icon is supplied.
        /// </summary>
        public static readonly DependencyProperty IconTemplateProperty =
                    DependencyProperty.Register("IconTemplate", typeof(ControlTemplate), typeof(IconButton));

        /// <summary>
        /// Icon template.
        /// </summary>
        public ControlTemplate IconTemplate
        {
            get
            {
                return (ControlTemplate)this.GetValue(IconTemplateProperty);
            }
            set
            {
                this.SetValue(IconTemplateProperty, value);
            }
        }

        /// <summary>
        /// Icon size.
        /// </summary>
        public double IconSize
        {
            get
            {
                return (double)this.GetValue(IconSizeProperty);
            }
            set
            {
                this.SetValue(IconSizeProperty, value);
            }
        }

        /// <summary>
        /// Icon circle size.
        /// </summary>
        public double IconCircleSize
        {
            get
            {
                return (double)this.GetValue(IconCircleSizeProperty);
            }
            set
            {
                this.SetValue(IconCircleSizeProperty, value);
            }
        }
    }
}
