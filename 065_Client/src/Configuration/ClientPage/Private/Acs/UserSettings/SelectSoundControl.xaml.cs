/*
 * Lets the user choose between a beep and a sound file as an alert, and preview the choice with
 * Play and Stop commands. The constructor looks up a default system sound, and SoundFilePath and
 * the file browser's FilePath are then kept in step in both directions. The browser is updated on
 * load, and the dependency property is updated whenever the browser's path changes. A beep plays
 * on the thread pool. A file plays through one shared MediaPlayer, and EndMedia detaches the
 * player's handlers, closes the player and swaps the Play and Stop buttons back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Browse;
using Telvonex.UI.Mvvm;
using CA.Core.FileSystem;
using Client.Common.Sound;
using Client.Properties;
using Microsoft.Win32;

namespace Client.Configuration.ClientPage.Private.Acs.UserSettings
{
  public partial class SelectSoundControl
  {
    /// <summary>
    /// Registered with no default metadata, so it holds the enum's default value until a binding
    /// sets it.
    /// </summary>
    public static readonly DependencyProperty SelectedSoundTypeProperty = DependencyProperty.Register(
      "SelectedSoundType", typeof(SoundType), typeof(SelectSoundControl));

    public static readonly DependencyProperty SoundFilePathProperty = DependencyProperty.Register(
      "SoundFilePath", typeof(string), typeof(SelectSoundControl));

    public static readonly DependencyProperty SoundFileViewModelProperty = DependencyProperty.Register(
      "SoundFileViewModel", typeof(FileBrowserControlViewModel), typeof(SelectSoundControl));

    private const string CurrentVersionSubKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion";

    /// <summary>
    /// One player per control, reused for every file preview, so each play must first be undone
    /// through EndMedia.
    /// </summary>
    private readonly MediaPlayer player = new MediaPlayer();

    public SelectSoundControl()
    {
      // Set before InitializeComponent so the browser view model starts from the same default; a
      // binding applied later can replace it.
      SoundFilePath = DefaultMediaPath();
      SoundFileViewModel = new FileBrowserControlViewModel
      {
        Filter = $"{Properties.Resources.FileFilter_All_Files}|*.*",
        FilePath = SoundFilePath
      };

      InitializeComponent();
    }

    public SoundType SelectedSoundType
    {
      get => (SoundType)GetValue(SelectedSoundTypeProperty);
      set => SetValue(SelectedSoundTypeProperty, value);
    }

    public string SoundFilePath
    {
      get => (string)GetValue(SoundFilePathProperty);
      set => SetValue(SoundFilePathProperty, value);
    }

    public FileBrowserControlViewModel SoundFileViewModel
    {
      get => (FileBrowserControlViewModel)GetValue(SoundFileViewModelProperty);
      set => SetValue(SoundFileViewModelProperty, value);
    }

    /// <summary>
    /// Fallback returned by DefaultMediaPath; it is a folder, not a sound file.
    /// </summary>
    private static string MyMusicFolderPath => Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);

    private void Control_Loaded(object sender, EventArgs e)
    {
      // Only a non-blank bound path replaces the browser's path, so an empty binding keeps the
      // looked-up default.
      if (!string.IsNullOrWhiteSpace(SoundFilePath))
      {
        SoundFileViewModel.FilePath = SoundFilePath;
      }

      // Subscribed here and removed in Control_Unloaded, so repeated load and unload cycles never
      // stack handlers.
      SoundFileViewModel.PropertyChanged += SoundFileViewModelOnPropertyChanged;
    }

    private void Control_Unloaded(object sender, EventArgs e)
    {
      SoundFileViewModel.PropertyChanged -= SoundFileViewModelOnPropertyChanged;
      // Stops any preview so the sound does not keep playing after the control leaves the visual
      // tree.
      EndMedia();
    }

    private void RadioButtonSoundFile_Unchecked(object sender, RoutedEventArgs e)
    {
      Log.Info("ControlEvent - Unchecking sound file");
      EndMedia();
    }

    private void Player_MediaOpened(object sender, EventArgs e)
    {
      // Open loads the media asynchronously, so playback can only start once this event reports
      // the media is ready.
      player.Play();
    }

    private void Player_MediaEnded(object sender, EventArgs e)
    {
      EndMedia();
    }

    private void Player_MediaFailed(object sender, ExceptionEventArgs e)
    {
      EndMedia();
    }

    private void ExecutePlay(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - Playing sound");
      if (RadioButtonBeep.IsChecked.HasValue)
      {
        if (RadioButtonBeep.IsChecked.Value)
        {
          // Console.Beep blocks until the tone ends, so it runs on the thread pool to keep the UI
          // responsive; the return skips the file branch.
          Task.Run(() => { Console.Beep(); }).CrashOnFaulted();
          return;
        }
      }

      if (RadioButtonSoundFile.IsChecked.Value)
      {
        SetPlayButton(true);

        // MediaPlayer volume ranges from 0 to 1, so 1 is full volume.
        player.Volume = 1;
        // Handlers are attached on each play and detached in EndMedia, so every play has exactly
        // one set of handlers.
        player.MediaEnded += Player_MediaEnded;
        player.MediaOpened += Player_MediaOpened;
        player.MediaFailed += Player_MediaFailed;

        // The Uri constructor needs an absolute path, which CanExecutePlay has already checked.
        player.Open(new Uri(SoundFileViewModel.FilePath));
      }
    }

    private void ExecuteStop(object sender, ExecutedRoutedEventArgs e)
    {
      Log.Info("ControlEvent - Stopping sound");
      SetPlayButton(false);

      EndMedia();
    }

    private void CanExecutePlay(object sender, CanExecuteRoutedEventArgs e)
    {
      if (RadioButtonBeep.IsChecked.Value)
      {
        e.CanExecute = true;
      }
      else if (RadioButtonSoundFile.IsChecked.Value)
      {
        // An absolute path such as C:\sounds\a.wav parses as a file URI and enables Play, while a
        // bare a.wav is relative and leaves it disabled.
        if (!string.IsNullOrEmpty(SoundFileViewModel.FilePath) &&
          Uri.TryCreate(SoundFileViewModel.FilePath, UriKind.Absolute, out _))
        {
          e.CanExecute = true;
        }
        else
        {
          e.CanExecute = false;
        }
      }

      // Marked handled even when neither button is checked, so CanExecute keeps its default of
      // false and Play stays disabled.
      e.Handled = true;
    }

    private void CanExecuteStop(object sender, CanExecuteRoutedEventArgs e)
    {
      // When neither option is checked, the event is left unhandled and may route further.
      if (RadioButtonBeep.IsChecked.Value || RadioButtonSoundFile.IsChecked.Value)
      {
        e.CanExecute = true;
        e.Handled = true;
      }
    }

    private void EndMedia()
    {
      if (!ReferenceEquals(player, null))
      {
        // Detaching before Close keeps a later play from firing these handlers twice; the buttons
        // then revert to showing Play.
        player.MediaEnded -= Player_MediaEnded;
        player.MediaFailed -= Player_MediaFailed;
        player.MediaOpened -= Player_MediaOpened;

        player.Close();
        SetPlayButton(false);
      }
    }

    private void SetPlayButton(bool isPlaying)
    {
      // Exactly one of the two buttons is visible at any time.
      ButtonPlay.Visibility = isPlaying ? Visibility.Collapsed : Visibility.Visible;
      ButtonStop.Visibility = isPlaying ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Tries two named files in the system media folder, then the first .wav found in it or its
    /// subfolders, and falls back to the My Music folder.
    /// </summary>
    private static string DefaultMediaPath()
    {
      try
      {
        using (var registryKey = Registry.LocalMachine.OpenSubKey(CurrentVersionSubKey))
        {
          // A missing registry key gives null here through the null-conditional access.
          var mediaPath = (string)registryKey?.GetValue("MediaPathUnexpanded");

          if (FileUtilities.IsValidFilePath(mediaPath))
          {
            string soundFilePath = Path.Combine(mediaPath, "Windows Ding.wav");
            if (File.Exists(soundFilePath))
            {
              return soundFilePath;
            }

            soundFilePath = Path.Combine(mediaPath, "ding.wav");
            if (File.Exists(soundFilePath))
            {
              return soundFilePath;
            }

            // Searches subfolders too, and the first entry is taken in whatever order GetFiles
            // returns.
            IList<string> files = Directory.GetFiles(mediaPath, "*.wav", SearchOption.AllDirectories);
            if (files.Count > 0)
            {
              return files.First();
            }
          }
        }
      }
      catch (System.Security.SecurityException e)
      {
        // Only these three exception types are caught; any other escapes to the constructor.
        Log.Warn("User lacks permission {0}", e);
      }
      catch (IOException e)
      {
        Log.Warn("IO exception {0}", e);
      }
      catch (UnauthorizedAccessException e)
      {
        Log.Warn("User Unauthorized to registry {0}", e);
      }

      // Reached after a caught exception, or when no usable path or .wav file is found.
      return MyMusicFolderPath;
    }

    private void SoundFileViewModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      // Copies the browser's new path into the dependency property so bindings on SoundFilePath
      // see the user's choice.
      if (args.PropertyName == nameof(SoundFileViewModel.FilePath))
      {
        SoundFilePath = SoundFileViewModel.FilePath;
      }
    }
  }
}
