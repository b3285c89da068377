/*
 * Lets the user choose between a system beep and a sound file, and preview the choice. The file
 * path is kept in step between the SoundFilePath dependency property and a file browser view
 * model. The constructor seeds both with a default found through the registry, Loaded pushes any
 * bound path into the browser and subscribes to its changes, and Unloaded unsubscribes. Play and
 * Stop are routed commands whose can-execute handlers depend on the radio buttons. File playback
 * uses one MediaPlayer, whose handlers are attached for each play and removed by EndMedia.
 */
namespace Client.Configuration.ClientPage.Private.Acs.General
{
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Browse;
    using CA.Core.IO;
    using CA.Core.FileSystem;
    using Client.Common.Sound;
    using Client.Properties;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Security;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for SelectSoundControl.xaml
    /// </summary>
    public partial class SelectSoundControl : UserControl
    {
        private const string CurrentVersionSubKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion";
        /// <summary>
        /// One player is reused for every preview: EndMedia closes it but keeps the instance, so
        /// the next Play reopens the same object.
        /// </summary>
        private readonly MediaPlayer player = new MediaPlayer();

        public static readonly DependencyProperty SelectedSoundTypeProperty =
            DependencyProperty.Register(nameof(SelectedSoundType), typeof(SoundType), typeof(SelectSoundControl));

        public static readonly DependencyProperty SoundFilePathProperty =
            DependencyProperty.Register(nameof(SoundFilePath), typeof(string), typeof(SelectSoundControl));

        public static readonly DependencyProperty SoundFileViewModelProperty =
            DependencyProperty.Register(nameof(SoundFileViewModel), typeof(FileBrowserControlViewModel), typeof(SelectSoundControl));

        public SelectSoundControl()
        {
            // The default is computed before InitializeComponent, so the browser view model starts
            // with a file already chosen or, if the lookup fails, the Music folder.
            this.SoundFilePath = DefaultMediaPath();
            this.SoundFileViewModel = new FileBrowserControlViewModel
            {
                Filter = $"{Client.Properties.Resources.FileFilter_All_Files}|*.*",
                FilePath = this.SoundFilePath
            };
            InitializeComponent();
        }

        public SoundType SelectedSoundType
        {
            get { return (SoundType)GetValue(SelectedSoundTypeProperty); }
            set { SetValue(SelectedSoundTypeProperty, value); }
        }

        public string SoundFilePath
        {
            get { return (string)GetValue(SoundFilePathProperty); }
            set { SetValue(SoundFilePathProperty, value); }
        }

        public FileBrowserControlViewModel SoundFileViewModel
        {
            get { return (FileBrowserControlViewModel)GetValue(SoundFileViewModelProperty); }
            set { SetValue(SoundFileViewModelProperty, value); }
        }

        private static string MyMusicFolderPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyMusic); }
        }

        private void Control_Loaded(object sender, EventArgs e)
        {
            // A path set after construction, such as one from a binding, replaces the registry
            // default. A blank one leaves the browser's current path as it is.
            if (!string.IsNullOrWhiteSpace(this.SoundFilePath))
            {
                this.SoundFileViewModel.FilePath = this.SoundFilePath;
            }

            // This pairs with the removal in Control_Unloaded, so each load adds one subscription
            // and the matching unload takes it away.
            this.SoundFileViewModel.PropertyChanged += this.SoundFileViewModelOnPropertyChanged;
        }

        private void Control_Unloaded(object sender, EventArgs e)
        {
            this.SoundFileViewModel.PropertyChanged -= this.SoundFileViewModelOnPropertyChanged;
            // Unloading stops any preview so playback does not outlive the control.
            this.EndMedia();
        }

        private void RadioButtonSoundFile_Unchecked(object sender, RoutedEventArgs e)
        {
            Log.Info("ControlEvent - Unchecking sound file");
            this.EndMedia();
        }

        private void Player_MediaOpened(object sender, EventArgs e)
        {
            // MediaPlayer.Open loads asynchronously, so playback starts only when this event
            // reports the media is ready.
            this.player.Play();
        }

        private void Player_MediaEnded(object sender, EventArgs e)
        {
            this.EndMedia();
        }

        private void Player_MediaFailed(object sender, ExceptionEventArgs e)
        {
            this.EndMedia();
        }

        private void ExecutePlay(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Playing sound");
            if (this.RadioButtonBeep.IsChecked.HasValue && this.RadioButtonBeep.IsChecked.Value)
            {
                // Console.Beep is synchronous, so it runs on a thread-pool task to keep the UI
                // responsive. The beep path returns before any file logic runs.
                Task.Run(() => Console.Beep()).FailOnFaulted();
                return;
            }

            if (this.RadioButtonSoundFile.IsChecked.Value)
            {
                // The button switches to Stop before opening. The handlers are attached anew each
                // time because EndMedia detaches them after every play.
                this.SetPlayButton(true);
                // MediaPlayer volume ranges from 0 to 1, so this is full volume.
                this.player.Volume = 1;
                this.player.MediaEnded += this.Player_MediaEnded;
                this.player.MediaOpened += this.Player_MediaOpened;
                this.player.MediaFailed += this.Player_MediaFailed;
                // CanExecutePlay has already required an absolute URI, so a path such as
                // C:\Sounds\a.wav parses here as a file URI.
                this.player.Open(new Uri(this.SoundFileViewModel.FilePath));
            }
        }

        private void ExecuteStop(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Stopping sound");
            this.SetPlayButton(false);
            this.EndMedia();
        }

        private void CanExecutePlay(object sender, CanExecuteRoutedEventArgs e)
        {
            // A beep can always be previewed, but a file only when its path is non-empty and
            // parses as an absolute URI. With neither button checked, CanExecute keeps its default
            // of false.
            if (this.RadioButtonBeep.IsChecked.Value)
            {
                e.CanExecute = true;
            }
            else if (this.RadioButtonSoundFile.IsChecked.Value)
            {
                if (!string.IsNullOrEmpty(this.SoundFileViewModel.FilePath)
                    && Uri.TryCreate(this.SoundFileViewModel.FilePath, UriKind.Absolute, out _))
                {
                    e.CanExecute = true;
                }
                else
                {
                    e.CanExecute = false;
                }
            }

            // The event is marked handled in every case, so it does not route further.
            e.Handled = true;
        }

        private void CanExecuteStop(object sender, CanExecuteRoutedEventArgs e)
        {
            // Stop is enabled for either choice. If neither is checked, the event is left
            // unhandled and keeps routing.
            if (this.RadioButtonBeep.IsChecked.Value
                || this.RadioButtonSoundFile.IsChecked.Value)
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        private void EndMedia()
        {
            if (this.player != null)
            {
                // Removing the handlers here means those added in ExecutePlay live for only one
                // play, so repeated plays do not stack duplicate handlers.
                this.player.MediaEnded -= this.Player_MediaEnded;
                this.player.MediaFailed -= this.Player_MediaFailed;
                this.player.MediaOpened -= this.Player_MediaOpened;
                this.player.Close();
                // Every ending path (finished, failed, stopped, unchecked or unloaded) comes
                // through here and restores the Play button.
                this.SetPlayButton(false);
            }
        }

        private void SetPlayButton(bool isPlaying)
        {
            // Exactly one of the two buttons is visible at a time.
            this.ButtonPlay.Visibility = isPlaying ? Visibility.Collapsed : Visibility.Visible;
            this.ButtonStop.Visibility = isPlaying ? Visibility.Visible : Visibility.Collapsed;
        }

        private static string DefaultMediaPath()
        {
            try
            {
                using (var regKey = Registry.LocalMachine.OpenSubKey(CurrentVersionSubKey, false))
                {
                    // A missing key makes regKey null, so value becomes null and goes to the path
                    // check.
                    var value = (string)regKey?.GetValue("MediaPathUnexpanded");
                    // An invalid path goes straight to the Music folder without probing for any
                    // files.
                    if (!FileUtilities.IsValidFilePath(value))
                    {
                        return MyMusicFolderPath;
                    }

                    // Candidates are tried in order: Windows Ding.wav, then ding.wav, then the
                    // first .wav file anywhere below the folder.
                    var defaultPath = Path.Combine(value, @"Windows Ding.wav");
                    if (File.Exists(defaultPath))
                    {
                        return defaultPath;
                    }

                    defaultPath = Path.Combine(value, @"ding.wav");
                    if (File.Exists(defaultPath))
                    {
                        return defaultPath;
                    }

                    // Directory.GetFiles throws UnauthorizedAccessException if it cannot read a
                    // subfolder, and that is caught below. If no file is found, control leaves the
                    // using block and reaches the Music folder fallback.
                    IList<string> files = Directory.GetFiles(value, "*.wav", SearchOption.AllDirectories);
                    if (files.Count > 0)
                    {
                        return files.First();
                    }
                }
            }
            catch (SecurityException ex)
            {
                // Each handled failure is logged and falls through to the Music folder. Other
                // exception types propagate to the constructor.
                Log.Warn("User lacks permission {0}", ex);
            }
            catch (IOException ex)
            {
                Log.Warn("IO exception {0}", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                Log.Warn("User Unauthorized to registry {0}", ex);
            }

            // The fallback is a folder path rather than a sound file.
            return MyMusicFolderPath;
        }

        private void SoundFileViewModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Only FilePath changes are copied back, which keeps SoundFilePath in step with the
            // browser.
            if (args.PropertyName == "FilePath")
            {
                this.SoundFilePath = this.SoundFileViewModel.FilePath;
            }
        }
    }
}
