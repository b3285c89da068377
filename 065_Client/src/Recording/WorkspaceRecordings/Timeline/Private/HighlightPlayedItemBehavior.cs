/*
 * Bolds a ListBox's newly added items when their position is below the user's
 * MaxPlaybackVideoStreams setting. It subscribes to the Items collection's change notifications
 * when attached and unsubscribes when detached. On each change it finds the container of every
 * added item by index.
 */
namespace Client.Recording.WorkspaceRecordings.Timeline.Private
{
    using System.Collections.Specialized;
    using System.Windows;
    using System.Windows.Controls;

    using Telvonex.ClientCommunication.Prism;
    using Telvonex.UI.Mvvm;

    using Client.Recording.Settings;

    /// <summary>
    /// Makes the items in the timeline bold as long as they are supposed to be played in the plater.
    /// </summary>
    internal class HighlightPlayedItemBehavior : BehaviorBase<ListBox>
    {
        private readonly IRecordingUserSettings recordingUserSettings;

        public HighlightPlayedItemBehavior()
        {
            // Settings are taken from the service locator, so the behavior needs no constructor
            // arguments.
            this.recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
        }

        protected override void Initialize()
        {
            base.Initialize();
            ((INotifyCollectionChanged)this.AssociatedObject.Items).CollectionChanged += this.OnCollectionChanged;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            ((INotifyCollectionChanged)this.AssociatedObject.Items).CollectionChanged -= this.OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Removals, resets and other changes without new items do nothing, and bold already
            // set on containers is never cleared here.
            if (e.NewItems == null)
            {
                return;
            }

            foreach (var newItem in e.NewItems)
            {
                var itemIndex = this.AssociatedObject.Items.IndexOf(newItem);
                var item = (ListBoxItem)this.AssociatedObject.ItemContainerGenerator.ContainerFromIndex(itemIndex);

                // A container that has not been generated yet comes back null and is skipped. With
                // MaxPlaybackVideoStreams 4, items at indexes 0 to 3 become bold.
                if (item != null && itemIndex < this.recordingUserSettings.MaxPlaybackVideoStreams)
                {
                    item.FontWeight = FontWeights.Bold;
                }
            }
        }
    }
}
