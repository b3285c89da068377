using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Application.Settings;
using Client.Common.UI.UIHelpers;
using Client.Themes;
using WindowsClientApi.VideoSourceHandling.ExternalData;

namespace Client.Recordings.ExternalData.Private;

/// <summary>
///  Contains the current live external data entries in memory
///  Consists of the live entries of all connected servers (new data arriving in real time)
/// </summary>
internal class LiveExternalDataConcurrentObservableCollection : ExternalDataResultList, ILiveExternalDataConcurrentObservableCollection
{
	private readonly ILog log = Log.Create("LiveExternalData");

	private readonly IEventMessenger eventMessenger;

	private readonly IServerInformationService serverInformationService;
	private readonly IGeneralUserSettings generalUserSettings;
	private readonly IThemeImageCache themeImageCache;

	/// <summary>
	/// Keeps track of which has occurred first, as there may be several entries with the same OccurrenceTimeUtc.
	/// ConcurrentObservableCollection provides no means of finding out the min/max of the container, so we use a sorted set for that
	/// </summary>
	private readonly SortedSet<ExternalDataResultModel> sortedContainer;
	private readonly object locker = new();
	private ulong createdIndex;

	public LiveExternalDataConcurrentObservableCollection(IEventMessenger eventMessenger, IServerInformationService serverInformationService, IGeneralUserSettings generalUserSettings,
	IThemeImageCache themeImageCache)
	{
		this.eventMessenger = eventMessenger;
		this.serverInformationService = serverInformationService;
		this.generalUserSettings = generalUserSettings;
		this.themeImageCache = themeImageCache;

		ExternalDataResultsDistinctFields = new ConcurrentObservableCollection<ColumnDescriptor>();

		sortedContainer = new SortedSet<ExternalDataResultModel>(new ByDateTime());
	}

	/// <summary>
	/// Entry that has occurred first, as there may be several entries with the same occurrence time
	/// </summary>
	public ExternalDataResultModel Min
	{
		get
		{
			lock (locker)
			{
				return sortedContainer.Min;
			}
		}
	}

	/// <summary>
	/// Entry that has occurred last, as there may be several entries with the same occurrence time
	/// </summary>
	public ExternalDataResultModel Max
	{
		get
		{
			lock (locker)
			{
				return sortedContainer.Max;
			}
		}
	}

	/// <summary>
	/// The ServerRemoved handler keeps this collection referenced by the service until
	/// UnsubscribeServerEvents runs.
	/// </summary>
	public void SubscribeServerEvents()
	{
		eventMessenger.Subscribe<ExternalDataAddedEventArgs>(OnExternalDataAdded);
		serverInformationService.ServerRemoved += OnServerRemoved;
	}

	public void UnsubscribeServerEvents()
	{
		eventMessenger.Unsubscribe<ExternalDataAddedEventArgs>(OnExternalDataAdded);
		serverInformationService.ServerRemoved -= OnServerRemoved;
	}

	/// <inheritdoc/>
	public new void Clear()
	{
		// Both containers are cleared under the lock, so Min and Max never see the set out of step
		// with the list.
		lock (locker)
		{
			sortedContainer.Clear();
			base.Clear();
		}
	}

	/// <summary>
	/// The list is iterated in oldest to newest, we want them sorted newest to oldest
	/// </summary>
	/// <param name="externalDataResultModels"></param>
	public new void AddRange(IList<ExternalDataResultModel> externalDataResultModels)
	{
		// Each Insert(0) puts the later item in front, so input ordered oldest to newest ends up
		// newest first. No cap or column descriptors are applied here.
		lock (locker)
		{
			foreach (ExternalDataResultModel externalDataResultModel in externalDataResultModels)
			{
				Insert(0, externalDataResultModel);
				sortedContainer.Add(externalDataResultModel);
			}
		}
	}

	private void OnExternalDataAdded(ExternalDataAddedEventArgs externalDataEventArgs)
	{
		ServerInformation? serverInformation = serverInformationService.TryGetServerInformation(externalDataEventArgs.ServerId);

		// Data from a server with no known information is dropped, and only an error is logged.
		if (serverInformation == null)
		{
			Log.Error($"No server information found for {externalDataEventArgs.ServerId}");
			return;
		}

		AddExternalData(externalDataEventArgs, serverInformation);
	}

	private void AddExternalData(ExternalDataAddedEventArgs externalDataEventArgs, ServerInformation serverInformation)
	{
		lock (locker)
		{
			// createdIndex grows by one per entry under the lock. This gives each model a distinct
			// tiebreaker, so the sorted set keeps entries that share an OccurrenceTimeUtc.
			ExternalDataResultModel model = new(createdIndex++, themeImageCache, externalDataEventArgs, serverInformation.Name);

			log.Trace($"Adding external data entry {model}");
			// The set is added to before the list. If the assert fails, the list has not changed
			// yet.
			Asserter.Requires(sortedContainer.Add(model), "Failed to add external data item");

			// Index 0 holds the newest arrival, so the list reads newest first.
			Insert(0, model);

			// Ensure all the new data has distinct column descriptors added
			CreateColumnDescriptors(externalDataEventArgs.Data.Keys.ToList());

			// Trimming runs after the insert, so the count briefly goes one over the cap. If the
			// setting was lowered, several entries go in one pass; with a cap of 100 and a count
			// of 103, three are removed.
			while (Count > generalUserSettings.MaxLiveExternalDataEntries)
			{
				RemoveOldestLiveExternalData();
			}

		}
	}

	private void RemoveOldestLiveExternalData()
	{
		// On an empty set, sortedContainer.Min would give null, so there is nothing to remove.
		if (Count == 0)
		{
			return;
		}

		// Oldest means earliest OccurrenceTimeUtc, then lowest Created. If entries arrived out of
		// time order, this need not be the last item in the list.
		ExternalDataResultModel oldestEntry = sortedContainer.Min;

		sortedContainer.Remove(oldestEntry);
		Remove(oldestEntry);

		log.Trace($"Removed oldest external data entry {oldestEntry}");
	}

	private void OnServerRemoved(object sender, ServersChangedEventArgs e)
		=> RemoveRelatedExternalDataAsync(e.ServerIds).CrashOnFaulted();

	/// <summary>
	/// Runs on a thread-pool thread so the event raiser is not held up. The lock keeps removal from
	/// interleaving with additions.
	/// </summary>
	private async Task RemoveRelatedExternalDataAsync(IReadOnlyList<ServerId> serverIds)
	{
		await Task.Run(() =>
		{
			lock (locker)
			{
				foreach (ServerId serverId in serverIds)
				{
					foreach (ExternalDataResultModel externalData in this.Where(m => m.ServerId == serverId))
					{
						Remove(externalData);
						sortedContainer.Remove(externalData);
					}

					Log.Info("Removed all live data related to server {0} due to it being removed", serverId);
				}
			}
		});
	}

	void IConcurrentObservableCollection<ExternalDataResultModel>.Add(ExternalDataResultModel item) => Add(item);
	void ICollection<ExternalDataResultModel>.Add(ExternalDataResultModel item) => Add(item);

	// Comparer that sorts by timestamp, and the createIndex as a secondary sort key, to uniquely identify instances
	internal class ByDateTime : IComparer<ExternalDataResultModel>
	{
		/// <summary>
		/// Orders by occurrence time, then by Created. A null sorts before any entry. Two distinct
		/// models compare equal only if both keys match.
		/// </summary>
		public int Compare(ExternalDataResultModel x, ExternalDataResultModel y)
		{
			if (ReferenceEquals(x, y)) 
			{
				return 0;
			}

			if (ReferenceEquals(y, null)) 
			{
				return 1;
			}

			if (ReferenceEquals(x, null)) 
			{
				return -1;
			}

			int comparison = x.OccurrenceTimeUtc.CompareTo(y.OccurrenceTimeUtc);
			
			if (comparison != 0)
			{
				return comparison;
			}

			return Comparer<ulong>.Default.Compare(x.Created, y.Created);
		}
	}
}
