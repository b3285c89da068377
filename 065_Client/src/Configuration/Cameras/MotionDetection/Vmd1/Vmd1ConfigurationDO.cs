/*
 * Holds a Vmd1 configuration as bindable dependency properties: an optional camera number and an
 * observable list of window objects. SortWindowsByGroup reorders that list, and Clone deep-copies
 * it.
 */
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
  public class Vmd1ConfigurationDO : DependencyObject, ICloneable
  {
    public static readonly DependencyProperty CameraProperty = DependencyProperty.Register("Camera", typeof(int?), typeof(Vmd1ConfigurationDO), null);

    public static readonly DependencyProperty MotionDetectionWindowsProperty = DependencyProperty.Register("MotionDetectionWindows", typeof(ObservableCollection<MotionDetectionWindowDO>), typeof(Vmd1ConfigurationDO), null);

    public int? Camera
    {
      get
      {
        return (int?)this.GetValue(Vmd1ConfigurationDO.CameraProperty);
      }
      set
      {
        this.SetValue(Vmd1ConfigurationDO.CameraProperty, value);
      }
    }

    /// <summary>
    /// The setter is private, so only the constructor and SortWindowsByGroup swap the collection;
    /// outside code changes its items in place.
    /// </summary>
    public ObservableCollection<MotionDetectionWindowDO> MotionDetectionWindows
    {
      get
      {
        return (ObservableCollection<MotionDetectionWindowDO>)this.GetValue(Vmd1ConfigurationDO.MotionDetectionWindowsProperty);
      }
      private set
      {
        this.SetValue(Vmd1ConfigurationDO.MotionDetectionWindowsProperty, value);
      }
    }

    public Vmd1ConfigurationDO()
    {
      this.MotionDetectionWindows = new ObservableCollection<MotionDetectionWindowDO>();
    }

    public void SortWindowsByGroup()
    {
      if (this.MotionDetectionWindows != null)
      {
        // Windows without a group sort after all grouped ones, because null becomes int.MaxValue.
        // LINQ's orderby is stable, so windows with equal groups keep their order. A new
        // collection replaces the old one, so code still holding the previous instance keeps the
        // unsorted list.
        this.MotionDetectionWindows = new ObservableCollection<MotionDetectionWindowDO>(from window in this.MotionDetectionWindows
          orderby window.Group ?? 0x7FFFFFFF
          select window);
      }
    }

    /// <summary>
    /// Each window is copied through its own Clone into the new object's collection, so changes to
    /// the copy's windows do not reach this object.
    /// </summary>
    public object Clone()
    {
      Vmd1ConfigurationDO vmd1ConfigurationDO = new Vmd1ConfigurationDO();
      vmd1ConfigurationDO.Camera = this.Camera;
      foreach (MotionDetectionWindowDO current in this.MotionDetectionWindows)
      {
        vmd1ConfigurationDO.MotionDetectionWindows.Add((MotionDetectionWindowDO)current.Clone());
      }
      return vmd1ConfigurationDO;
    }
  }
}
