/*
 * Drives the log view's switch between live logging and searching a chosen date-time interval, and
 * a single search toggle whose button text reads either "Search" or "Stop". Other code learns of
 * changes only through the three events. Turning live mode on cancels any running search. Turning
 * search mode on turns live mode off. Clearing search mode does not turn live mode back on.
 */
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.DateTimePicker;
using Client.Logs.WorkspaceLog;
using Client.Properties;

namespace Client.Logs.Private.UI
{
  internal class LogSearchViewModel : ViewModelBase
  {
    public LogSearchViewModel(IDateTimeIntervalSelectorViewModel dateTimeIntervalSelectorViewModel)
    {
      // The command is enabled only while CanToggleSearch returns true.
      ToggleSearchCommand = new RelayCommand(ToggleSearch, CanToggleSearch);
      DateTimeIntervalSelectorViewModel = dateTimeIntervalSelectorViewModel;
      // This runs inside the constructor, before anyone can subscribe, so the
      // LiveLogsModeChanged(true) raised here reaches no handler.
      IsInLiveLogsMode = true;
    }

    public event EventHandler SearchStarted;
    public event EventHandler SearchCanceled;
    public event EventHandler<LiveLogsModeChangedEventArgs> LiveLogsModeChanged;

    public ICommand ToggleSearchCommand { get; private set; }
    public IDateTimeIntervalSelectorViewModel DateTimeIntervalSelectorViewModel { get; private set; }

    public bool IsInLiveLogsMode
    {
      get
      {
        return Get<bool>();
      }
      set
      {
        Set(value);
        if (value)
        {
          // Setting false here does not recurse back into this setter, because IsInSearchMode only
          // writes live mode when it is set to true.
          IsInSearchMode = false;
          SearchButtonText = Resources.Search;
          ActivateLiveLogging();
          IsSearching = false;
        }
        else
        {
          DeactivateLiveLogging();
        }
      }
    }

    public bool IsInSearchMode
    {
      get
      {
        return Get<bool>();
      }
      set
      {
        Set(value);
        if (value)
        {
          IsInLiveLogsMode = false;
        }

        // Refreshing every property also updates CanSelectSearchInterval, which has no setter of
        // its own.
        NotifyAllPropertiesChanged();
      }
    }

    public bool IsSearching
    {
      get
      {
        return Get<bool>();
      }
      set
      {
        SearchButtonText = value ? Resources.Stop : Resources.Search;
        Set(value);
        NotifyAllPropertiesChanged();
      }
    }

    /// <summary>
    /// This is true only in search mode while no search is running, so the interval cannot change
    /// mid-search.
    /// </summary>
    public bool CanSelectSearchInterval => IsInSearchMode && !IsSearching;

    public string SearchButtonText
    {
      get
      {
        return Get<string>();
      }
      private set
      {
        Set(value);
      }
    }

    public void StopSearching()
    {
      // This only ever stops a search, never starts one. Going through ToggleSearch means
      // SearchCanceled is still raised.
      if (IsSearching == false)
      {
        return;
      }

      ToggleSearch();
    }

    private void ToggleSearch()
    {
      if (IsSearching)
      {
        // The events are raised before IsSearching changes, so handlers still see the previous
        // state.
        SearchCanceled?.Invoke(this, EventArgs.Empty);
        IsSearching = false;
        SearchButtonText = Resources.Search;
      }
      else
      {
        SearchStarted?.Invoke(this, EventArgs.Empty);
        IsSearching = true;
        SearchButtonText = Resources.Stop;
      }
    }

    private bool CanToggleSearch()
    {
      var selectedInterval = DateTimeIntervalSelectorViewModel.SelectedInterval;

      // The start must be strictly earlier than the end. For example, if start equals end, the
      // command stays disabled.
      return IsInSearchMode && selectedInterval != null && selectedInterval.StartDateTime < selectedInterval.EndDateTime;
    }

    private void DeactivateLiveLogging()
    {
      LiveLogsModeChanged?.Invoke(this, new LiveLogsModeChangedEventArgs(false));
    }

    private void ActivateLiveLogging()
    {
      if (IsSearching)
      {
        SearchCanceled?.Invoke(this, EventArgs.Empty);
        IsSearching = false;
      }

      LiveLogsModeChanged?.Invoke(this, new LiveLogsModeChangedEventArgs(true));
    }
  }
}
