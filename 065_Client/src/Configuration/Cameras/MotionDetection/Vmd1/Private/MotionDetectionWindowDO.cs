using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel.Design;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    /// <summary>
    /// Dependency object for a motion detection window.
    /// </summary>
    public class MotionDetectionWindowDO : DependencyObject, ICloneable
    {
        #region constructors

        /// <summary>
        /// Constructs an instance of the MotionDetectionWindowDO.
        /// </summary>
        public MotionDetectionWindowDO()
        {
            // Window, ResizingAdorner, Name and Group start as null. An entry built here has no
            // view until AddWindow or DrawAllWindows creates one.
            this.ObjectSize = 0;
            this.Sensitivity = 0;
            this.History = 0;
            this.X = 0.0;
            this.Y = 0.0;
        }

        #endregion constructors

        #region public properties

        /// <summary>
        /// DependencyProperty for binding the Window property.
        /// </summary>
        public static readonly DependencyProperty WindowProperty = DependencyProperty.Register("Window", typeof(MotionDetectionWindow), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for binding the Name property.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the IsExclude property.
        /// </summary>
        public static readonly DependencyProperty IsExcludeProperty = DependencyProperty.Register("IsExclude", typeof(bool), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the ObjectSize property.
        /// </summary>
        public static readonly DependencyProperty ObjectSizeProperty = DependencyProperty.Register("ObjectSize", typeof(int), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the History property.
        /// </summary>
        public static readonly DependencyProperty HistoryProperty = DependencyProperty.Register("History", typeof(int), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the Sensitivity property.
        /// </summary>
        public static readonly DependencyProperty SensitivityProperty = DependencyProperty.Register("Sensitivity", typeof(int), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the X property.
        /// </summary>
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(double), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the Y property.
        /// </summary>
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(double), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty  for the WindowHeight property.
        /// </summary>
        public static readonly DependencyProperty WindowHeightProperty = DependencyProperty.Register("WindowHeight", typeof(double), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the WindowWidth property.
        /// </summary>
        public static readonly DependencyProperty WindowWidthProperty = DependencyProperty.Register("WindowWidth", typeof(double), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the ResizingAdorner property.
        /// </summary>
        public static readonly DependencyProperty ResizingAdornerProperty = DependencyProperty.Register("ResizingAdorner", typeof(ResizingAdorner), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// DependencyProperty for the Group property.
        /// </summary>
        public static readonly DependencyProperty GroupProperty = DependencyProperty.Register("Group", typeof(int?), typeof(MotionDetectionWindowDO));

        /// <summary>
        /// Gets or sets the UserControl associated with this MDW.
        /// </summary>
        public MotionDetectionWindow Window
        {
            // The dependency property is registered as Window, matching the CLR property
            // and the control's XAML bindings.
            get { return (MotionDetectionWindow)this.GetValue(WindowProperty); }
            set { this.SetValue(WindowProperty, value); }
        }

        /// <summary>
        /// Gets or sets the name of this MDW.
        /// </summary>
        public string Name
        {
            get { return (string)this.GetValue(NameProperty); }
            set { this.SetValue(NameProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this MDW is to include or exclude VMD processing.
        /// </summary>
        public bool IsExclude
        {
            get { return (bool)this.GetValue(IsExcludeProperty); }
            set { this.SetValue(IsExcludeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a number between 0 and 100 indicating the size of objects to be considered motion.
        /// </summary>
        public int ObjectSize
        {
            // The presets use 7 to 25 here, with smaller values at higher sensitivity levels.
            get { return (int)this.GetValue(ObjectSizeProperty); }
            set { this.SetValue(ObjectSizeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a number between 0 and 100 indicating the history for the motion detection
        /// background modelling. Low values of History cause the system to adapt QUICKLY and high
        /// values of (close to 100) cause the system to adapt more SLOWLY.
        /// </summary>
        public int History
        {
            // The presets use 60 to 90 here, rising with the sensitivity level.
            get { return (int)this.GetValue(HistoryProperty); }
            set { this.SetValue(HistoryProperty, value); }
        }

        /// <summary>
        /// Gets or sets a number between 0 and 100 indicating the sum of pixel changes required for
        /// an area to be considered a motion event. Low values of Sensitivity cause the system to
        /// be MORE sensitive to motion. High values of Sensitivity (close to 100) cause the system
        /// to be LESS sensitive to motion.
        /// </summary>
        public int Sensitivity
        {
            // Every preset sets 90 here, so the preset levels differ only in ObjectSize and
            // History.
            get { return (int)this.GetValue(SensitivityProperty); }
            set { this.SetValue(SensitivityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the MDW, a number between 0 and 1 where 0 is left and 1 is right.
        /// </summary>
        public double X
        {
            // This is the window's centre, not its left edge. Dragging clamps it so the window
            // stays fully inside the view.
            get { return (double)this.GetValue(XProperty); }
            set { this.SetValue(XProperty, value); }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the MDW, a number between 0 and 1 where 0 is top and 1 is bottom.
        /// </summary>
        public double Y
        {
            get { return (double)this.GetValue(YProperty); }
            set { this.SetValue(YProperty, value); }
        }

        /// <summary>
        /// Gets or sets the height of the MDW, a number between 0 and 1 where 0 is none and 1 is full height.
        /// </summary>
        public double WindowHeight
        {
            // AddWindow sets 200 / ActualHeight, so a view 500 high gives 0.4.
            get { return (double)this.GetValue(WindowHeightProperty); }
            set { this.SetValue(WindowHeightProperty, value); }
        }

        /// <summary>
        /// Gets or sets the width of the MDW, a number between 0 and 1 where 0 is none and 1 is full width.
        /// </summary>
        public double WindowWidth
        {
            get { return (double)this.GetValue(WindowWidthProperty); }
            set { this.SetValue(WindowWidthProperty, value); }
        }

        /// <summary>
        /// Gets and sets the reference for the resizing adorner. Used to set visibility and hook to dialog.
        /// </summary>
        public ResizingAdorner ResizingAdorner
        {
            // Null until the window is in the visual tree and has been adorned. Only
            // HideAllWindows tolerates a null value; the other visibility methods require it.
            get { return (ResizingAdorner)this.GetValue(ResizingAdornerProperty); }
            set { this.SetValue(ResizingAdornerProperty, value); }
        }

        /// <summary>
        /// Gets or sets the group ID for the window.
        /// </summary>
        public int? Group
        {
            // Null means no group. AddWindow always starts new windows with null.
            get { return (int?)this.GetValue(GroupProperty); }
            set { this.SetValue(GroupProperty, value); }
        }

        #endregion public properties
        #region public methods
        /// <summary>
        /// Clones this MotionDetectionWindowDO.
        /// </summary>
        /// <returns>Clone of this MotionDetectionWindowDO.</returns>
        public object Clone()
        {
            // Copies settings and geometry only. The clone has no view or adorner, so it needs the
            // same setup as a loaded entry before it can be shown.
            return new MotionDetectionWindowDO()
            {
                Name = this.Name,
                IsExclude = this.IsExclude,
                ObjectSize = this.ObjectSize,
                History = this.History,
                Sensitivity = this.Sensitivity,
                X = this.X,
                Y = this.Y,
                WindowHeight = this.WindowHeight,
                WindowWidth = this.WindowWidth,
                Group = this.Group
            };
        }
        #endregion public methods
    }
}
