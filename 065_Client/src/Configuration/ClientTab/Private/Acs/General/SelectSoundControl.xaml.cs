/*
 * Lets the user choose a notification sound, either a beep or a sound file, and preview it with
 * Play and Stop commands. The constructor seeds SoundFilePath with a default file from the
 * registry's media folder, falling back to My Music, and hands that path to a file-browser view
 * model. On load, a non-blank bound path replaces the default in the view model. After that, every
 * FilePath change in the view model is copied back into SoundFilePath. File previews share one
 * MediaPlayer: ExecutePlay attaches its handlers and EndMedia detaches them and shows Play again.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Browse;
using Client.Common.Sound;
using Client.Properties;
using CA.Core.IO;
using CA.Core.FileSystem;
using Microsoft.Win32;
using Visibility = System.Windows.Visibility;

namespace Client.Configuration.ClientTab.Private.Acs.General
{
  public partial class SelectSoundControl : UserControl
  {
    /// <summary>
    /// Registry key under HKEY_LOCAL_MACHINE that holds the media folder value read by
    /// DefaultMediaPath.
    /// </summary>
    private const string CurrentVersionSubKey = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion";

    /// <summary>
    /// One player is reused for every preview; EndMedia closes it but does not replace it.
    /// </summary>
    private readonly MediaPlayer player = new MediaPlayer();

    public SelectSoundControl()
    {
      // Set before InitializeComponent so the view model below starts from the default; a binding
      // applied to SoundFilePath afterwards replaces this local value.
      SoundFilePath = DefaultMediaPath();

      SoundFileViewModel = new FileBrowserControlViewModel
                           {
                               Filter = Client.Properties.Resources.FileFilter_All_Files + @"|*.*",
                               FilePath = SoundFilePath
                           };     

      InitializeComponent();
    }

    public static readonly DependencyProperty SelectedSoundTypeProperty = DependencyProperty.Register("SelectedSoundType", typeof(SoundType), typeof(SelectSoundControl));

    public SoundType SelectedSoundType
    {
        get { return (SoundType) GetValue(SelectedSoundTypeProperty); }
        set { SetValue(SelectedSoundTypeProperty, value); }
    }

    public static readonly DependencyProperty SoundFilePathProperty = DependencyProperty.Register("SoundFilePath", typeof(string), typeof(SelectSoundControl));

    public string SoundFilePath
    {
      get { return (string) GetValue(SoundFilePathProperty); }
      set { SetValue(SoundFilePathProperty, value); }
    }

    public static readonly DependencyProperty SoundFileViewModelProperty = DependencyProperty.Register("SoundFileViewModel", typeof(FileBrowserControlViewModel), typeof(SelectSoundControl));

    public FileBrowserControlViewModel SoundFileViewModel
    {
      get { return (FileBrowserControlViewModel)GetValue(SoundFileViewModelProperty); }
      set { SetValue(SoundFileViewModelProperty, value); }
    }
           
    private static string MyMusicFolderPath
    {
      get
      {
        return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
      }
    }

    /// <summary>
    /// Runs after bindings are applied, so a non-blank bound path overrides the default. When the
    /// bound path is blank, the view model keeps the constructor's default while SoundFilePath
    /// stays blank until the user picks a file.
    /// </summary>
    private void Control_Loaded(object sender, EventArgs e)
    {
      if (string.IsNullOrWhiteSpace(SoundFilePath) == false)
      {
        SoundFileViewModel.FilePath = SoundFilePath;
      }

      SoundFileViewModel.PropertyChanged += SoundFileViewModelOnPropertyChanged;
    }

    private void Control_Unloaded(object sender, EventArgs e)
    {
      SoundFileViewModel.PropertyChanged -= SoundFileViewModelOnPropertyChanged;
      // Stops any preview still playing when the control leaves the visual tree.
      EndMedia();
    }

    #region Event Handlers

    /// <summary>
    /// Switching to another option stops a file preview that is in progress.
    /// </summary>
    private void RadioButtonSoundFile_Unchecked(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - Unchecking sound file");
      EndMedia();
    }

    /// <summary>
    /// MediaPlayer.Open loads asynchronously, so playback starts only once the media reports that
    /// it is open.
    /// </summary>
    private void Player_MediaOpened(object sender, EventArgs e)
    {
      player.Play();
    }

    private void Player_MediaEnded(object sender, EventArgs e)
    {
      EndMedia();
    }

    /// <summary>
    /// A file that cannot be opened or decoded ends the preview the same way normal completion
    /// does, restoring the Play button.
    /// </summary>
    private void Player_MediaFailed(object sender, ExceptionEventArgs e)
    {
      EndMedia();
    }
    #endregion

    #region Connect Sound Preview Button Commands

    private void ExecutePlay(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - Playing sound");
      if (RadioButtonBeep.IsChecked.HasValue && 
          RadioButtonBeep.IsChecked.Value)
      {
          // Console.Beep blocks until the tone finishes, so it runs on a background task to keep
          // the UI responsive.
          System.Threading.Tasks.TaskEx.Run(() => Console.Beep()).FailOnFaulted();
      }
      else if (RadioButtonSoundFile.IsChecked.Value)
      {
        // Hides Play and shows Stop before opening. The three handlers attached here are removed
        // again by EndMedia when playback ends, fails or is stopped.
        SetPlayButton(true);
        player.Volume = 1F;
        player.MediaEnded += Player_MediaEnded;
        player.MediaOpened += Player_MediaOpened;
        player.MediaFailed += Player_MediaFailed;
        player.Open(new Uri(SoundFileViewModel.FilePath));

      }
    }

    private void ExecuteStop(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - Stopping sound");
      SetPlayButton(false);
      EndMedia();
    }

    /// <summary>
    /// Beep can always play. A sound file can play only when its path parses as an absolute URI:
    /// C:\Media\chime.wav passes, while chime.wav alone does not. With neither option checked, or
    /// with an empty path, CanExecute keeps its default of false.
    /// </summary>
    private void CanExecutePlay(object sender, CanExecuteRoutedEventArgs e)
    {
      if (RadioButtonBeep.IsChecked.Value)
      {
        e.CanExecute = true;
      }
      else if (RadioButtonSoundFile.IsChecked.Value)
      {
        if (!String.IsNullOrEmpty(SoundFileViewModel.FilePath))
        {
          Uri result;
          if (Uri.TryCreate(SoundFileViewModel.FilePath, UriKind.Absolute, out result))
          {
            e.CanExecute = true;
          }
          else
          {
            e.CanExecute = false;
          }
        }
      }
      // Marked handled in every case so the query does not route further up the tree.
      e.Handled = true;
    }

    /// <summary>
    /// When neither option is checked, the event is left unhandled and routes on to ancestors.
    /// </summary>
    private void CanExecuteStop(object sender, CanExecuteRoutedEventArgs e)
    {
      if (RadioButtonBeep.IsChecked.Value ||
          RadioButtonSoundFile.IsChecked.Value)
      {
        e.CanExecute = true;
        e.Handled = true;
      }
    }
    #endregion

    /// <summary>
    /// Shared end path for stop, completion, failure, unchecking and unload: it detaches the
    /// handlers ExecutePlay attached, closes the media and shows Play again.
    /// </summary>
    private void EndMedia()
    {
      if (player != null)
      {
        player.MediaEnded -= Player_MediaEnded;
        player.MediaFailed -= Player_MediaFailed;
        player.MediaOpened -= Player_MediaOpened;
        player.Close();
        SetPlayButton(false);
      }
    }

    private void SetPlayButton(bool isPlaying)
    {
      ButtonPlay.Visibility = isPlaying ? Visibility.Collapsed : Visibility.Visible;
      ButtonStop.Visibility = isPlaying ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Reads MediaPathUnexpanded from the registry, then tries Windows Ding.wav, then ding.wav in
    /// that folder, then a recursive *.wav search. A missing key, an invalid path, no match, or a
    /// security, IO or access exception all end at the My Music folder.
    /// </summary>
    private static string DefaultMediaPath()
    {
      try
      {
        using (var key = Registry.LocalMachine.OpenSubKey(CurrentVersionSubKey, false))
        {
          if (key == null)
          {
            return MyMusicFolderPath;
          }

          var defaultSoundPath = (string) key.GetValue("MediaPathUnexpanded");
          if (defaultSoundPath.IsInvalidFilePath())
          {
            return MyMusicFolderPath;
          }

          var firstChoicePath = Path.Combine(defaultSoundPath, "Windows Ding.wav");
          if (File.Exists(firstChoicePath))
          {
            return firstChoicePath;
          }

          var secondChoicePath = Path.Combine(defaultSoundPath, "ding.wav");
          if (File.Exists(secondChoicePath))
          {
            return secondChoicePath;
          }

          // Look for anything
          var sounds = Directory.GetFiles(defaultSoundPath, "*.wav", SearchOption.AllDirectories);
          if (sounds.Count() > 1)
          {
            return sounds.First();
          }
        }
      }
      catch (System.Security.SecurityException securityException)
      {
        Log.Warn("User lacks permission {0}", securityException);
      }
      catch (IOException ioException)
      {
        Log.Warn("IO exception {0}", ioException);
      }
      catch (UnauthorizedAccessException unauthorizedException)
      {
        Log.Warn("User Unauthorized to registry {0}", unauthorizedException);
      }

      return MyMusicFolderPath;
    }

    /// <summary>
    /// Mirrors the browser's chosen file into SoundFilePath so outside bindings see the user's
    /// selection; changes to other properties are ignored.
    /// </summary>
    private void SoundFileViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (args.PropertyName == nameof(FileBrowserControlViewModel.FilePath))
      {
        SoundFilePath = SoundFileViewModel.FilePath;
      }
    }
  }
}
