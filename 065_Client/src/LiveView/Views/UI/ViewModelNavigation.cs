/*
 * Attached properties that let a WPF Frame navigate to a view by URI while carrying a view model
 * as the new page's DataContext, and that report that view model back through ContentViewModel.
 * Setting IsRegistered to true hooks the frame's Navigating and Navigated events, and setting it
 * to false unhooks them. Setting ContentViewModel navigates the frame to ViewUri with the model
 * passed as navigation extra data, which OnNavigated assigns to the page. For refresh navigations
 * the current DataContext is saved per frame in a static store and restored when the page arrives
 * with neither extra data nor a DataContext.
 */
namespace Client.LiveView.Views.UI
{
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Navigation;
  using System;

  public static class ViewModelNavigation
  {
     /// <summary>
     /// Holds the DataContext saved during a refresh, one entry per frame; OnNavigated removes the
     /// entry whenever it assigns a DataContext.
     /// </summary>
     private static readonly Dictionary<Frame, object> DataContextStore = new Dictionary<Frame, object>();
     /// <summary>
     /// The page URI that a ContentViewModel change navigates to.
     /// </summary>
     private static DependencyProperty viewUriProperty = DependencyProperty.RegisterAttached("ViewUri", typeof(Uri), typeof(ViewModelNavigation));
     public static readonly DependencyProperty IsRegisteredProperty = DependencyProperty.RegisterAttached("IsRegistered", typeof(bool), typeof(ViewModelNavigation), new PropertyMetadata(OnIsRegisteredChanged));
    public static bool GetIsRegistered(DependencyObject dependencyObject)
    {
      return (bool)dependencyObject.GetValue(IsRegisteredProperty);
    }

    public static void SetIsRegistered(DependencyObject dependencyObject, bool isRegistered)
    {
      dependencyObject.SetValue(IsRegisteredProperty, isRegistered);
    }

    /// <summary>
    /// Binds two-way by default, so a DataContext found on a newly loaded page is written back to
    /// the bound source.
    /// </summary>
    public static readonly DependencyProperty ContentViewModelProperty = DependencyProperty.RegisterAttached("ContentViewModel", typeof(object), typeof(ViewModelNavigation), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnContentViewModelChanged));
     

    public static object GetContentViewModel(DependencyObject dependencyObject)
    {
      return dependencyObject.GetValue(ContentViewModelProperty);
    }

    public static void SetContentViewModel(DependencyObject dependencyObject, object contentViewModel)
    {
      dependencyObject.SetValue(ContentViewModelProperty, contentViewModel);
    }

    public static Uri GetViewUri(DependencyObject dependencyObject)
    {
      return (Uri)dependencyObject.GetValue(viewUriProperty);
    }

    public static void SetViewUri(DependencyObject dependencyObject, Uri uri)
    {
      dependencyObject.SetValue(viewUriProperty, uri);
    }

    private static void Register(Frame frame)
    {
      frame.Navigated += OnNavigated;
      frame.Navigating += OnNavigating;
    }

    private static void Unregister(Frame frame)
    {
      frame.Navigated -= OnNavigated;
      frame.Navigating -= OnNavigating;
    }

    private static void OnIsRegisteredChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      // Attached to anything other than a Frame, the property has no effect.
      var frame = dependencyObject as Frame;
      if (frame == null)
      {
        return;
      }

      var oldValue = (bool)e.OldValue;
      var newValue = (bool)e.NewValue;

      if (oldValue && !newValue)
      {
        Unregister(frame);
      }

      if (!oldValue && newValue)
      {
        Register(frame);
      }
    }

    private static void OnNavigating(object sender, NavigatingCancelEventArgs e)
    {
      // Only refreshes save the DataContext; other navigations bring their view model as extra
      // data.
      if (e.NavigationMode == NavigationMode.Refresh)
      {
        var frame = sender as Frame;
        if (frame == null)
        {
          return;
        }

        var pageControl = frame.Content as Page;
        if (pageControl == null)
        {
          return;
        }

        // Replaces any entry left by an earlier refresh that did not complete.
        DataContextStore[frame] = pageControl.DataContext;
      }
    }

    private static void OnNavigated(object sender, NavigationEventArgs e)
    {
      var frame = sender as Frame;
      var page = e.Content as Page;

      if (frame == null)
      {
        return;
      }

      if (page == null)
      {
        return;
      }

      // Precedence: explicit extra data first, then a DataContext the page already has, then a
      // value saved by a refresh.
      if (e.ExtraData != null)
      {
        page.DataContext = e.ExtraData;
        DataContextStore.Remove(frame);
        return;
      }

      if (page.DataContext != null)
      {
        // This raises OnContentViewModelChanged, which sees the page already holding the value and
        // returns without navigating again.
        SetContentViewModel(frame, page.DataContext);
        DataContextStore.Remove(frame);
        return;
      }

      if (DataContextStore.ContainsKey(frame))
      {
        page.DataContext = DataContextStore[frame];
        DataContextStore.Remove(frame);
      }
    }

    private static void OnContentViewModelChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
      var frame = dependencyObject as Frame;
      if (frame == null)
      {
        return;
      }

      var page = frame.Content as Page;
      // Stops the loop that would otherwise follow when OnNavigated writes the page's DataContext
      // back into this property.
      if (page?.DataContext == e.NewValue)
      {
        return;
      }

      var uri = GetViewUri(dependencyObject);
      // A new GUID query makes each target URI distinct, for example "Page.xaml?<guid>", so two
      // navigations to the same view never share a URI.
      var uriWithUniqueQuery = new Uri($"{uri}?{Guid.NewGuid()}", UriKind.RelativeOrAbsolute);
      // The view model travels as extra data and reaches OnNavigated as e.ExtraData.
      frame.Navigate(uriWithUniqueQuery, e.NewValue);
    }
  }
}
