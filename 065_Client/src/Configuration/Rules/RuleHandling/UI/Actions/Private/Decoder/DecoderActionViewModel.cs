/*
 * Backs the dialog that configures a rule action sending video to a decoder. Initialization loads
 * the edited action or starts a new one, lists the server's decoders whose capabilities report
 * IsMuschaDevice, and preselects a decoder. Setting SelectedDecoder rebuilds the view list from
 * the server's layout tree, so the decoder must be chosen before the view. Saving checks that a
 * decoder and a view are chosen and that the resume timeout lies between 10 and 9999 seconds, and
 * only then copies these choices into the action model. Refresh shows the action only when some
 * capability reports IsMuschaDecoder.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using System.Collections.Generic;
using Client.Common.Cache.Views;
using Client.Common.Decoder;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.NaturalSorting;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Configuration.Rules.RuleHandling.UI.Actions;
using Client.Properties;
using Client.Views.Data;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Actions;
using WindowsClientApi.Services.Views.Layout;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Decoder
{
    /// <summary>
    /// View model for the decoder action dialog.
    /// </summary>
    internal class DecoderActionViewModel : StandardSelectableActionViewModelBase
    {
        /// <summary>
        /// Used as the fallback for a stored timeout of zero and as the lower bound in OnValidate,
        /// so changing it moves both.
        /// </summary>
        private const uint DefaultResumeTimeoutInSeconds = 10;

        private readonly IViewCacheService viewCacheService;
        private readonly IDecoderService decoderService;

        /// <summary>
        /// Refilled by PopulateViews each time SelectedDecoder is assigned.
        /// </summary>
        public IConcurrentObservableCollection<ViewRepresentation> Views { get; } =
            new ConcurrentObservableCollection<ViewRepresentation>();

        /// <summary>
        /// Cleared and refilled on every initialization.
        /// </summary>
        public IConcurrentObservableCollection<DecoderModel> Decoders { get; } =
            new ConcurrentObservableCollection<DecoderModel>();

        /// <summary> Initializes a new instance of the <see cref="DecoderActionViewModel" /> class.</summary>
        /// <param name="viewCacheService">The view cache service.</param>
        /// <param name="decoderService">The decoder service for access to decoders capabilities.</param>
        public DecoderActionViewModel(IViewCacheService viewCacheService, IDecoderService decoderService)
            : base(Resources.DecoderAction_Description,
            Resources.DecoderAction_Description,
            Resources.DecoderAction_DetailedDescription,
            ActionType.SendToDecoder,
            "send_to_decoder", 
            UserInteractionTelemetryResources.SendToDecoderAction,
            "create-decoder-actions")
        {
            this.viewCacheService = viewCacheService;
            this.decoderService = decoderService;
        }

        public DecoderActionModel DecoderAction
        {
            get { return Get<DecoderActionModel>(); }
            set { Set(value); }
        }

        public ViewRepresentation SelectedView
        {
            get { return Get<ViewRepresentation>(); }
            set { Set(value); }
        }

        public DecoderModel SelectedDecoder
        {
            get { return Get<DecoderModel>(); }
            set
            {
                Set(value);
                // The view list depends on the decoder, so any decoder change rebuilds Views from
                // scratch, and a null decoder leaves it empty.
                PopulateViews(value);
            }
        }

        public uint SelectedResumeTimeoutInSeconds
        {
            get { return Get<uint>(); }
            set { Set(value); }
        }

        /// <inheritdoc />
        public override void Refresh(AggregatedRuleModel rule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // An empty capability sequence hides the action.
            IsVisible = capabilities.Any(capability => capability.IsMuschaDecoder);
        }
        
        /// <inheritdoc />
        public override Task<(bool IsValid, ActionModel ActionModel)> TryGetAndValidateAsync(
            AggregatedRuleModel rule, IEnumerable<DeviceActionCapabilitiesDto> capabilities)
        {
            // On failure the model is returned without any of the current selections copied into
            // it.
            if (!Validate())
                return Task.FromResult<(bool, ActionModel)>((false, DecoderAction));
            
            // Reached only after Validate has passed, and the selections are written only here.
            DecoderAction.DeviceId = SelectedDecoder.DeviceId.Id;
            DecoderAction.ViewFrameId = SelectedView.Id;
            DecoderAction.ResumeTimeoutInSeconds = SelectedResumeTimeoutInSeconds;
            return Task.FromResult<(bool, ActionModel)>((true, DecoderAction));
        }

        protected override Task InitializeInternalAsync(AggregatedRuleModel rule,
            ActionModel modelToEdit,
            IEnumerable<DeviceActionCapabilitiesDto> capabilities,
            int? defaultSelectedCameraId)
        {
            // A null model or a model of another action type starts a new action for the current
            // server.
            DecoderAction = modelToEdit as DecoderActionModel ?? new DecoderActionModel(null, null, ServerId);

            // Cleared so that initializing again does not duplicate entries.
            Decoders.Clear();

            // this is working as long as this dialog is designed to configure rules
            // for one server only. thus no use is found for referring to device ids.
            IEnumerable<ServerId> serverIds = new List<ServerId> {ServerId};

            // Only decoders whose capabilities report IsMuschaDevice are offered.
            Decoders.AddRange(decoderService.GetDecoders(serverIds).Where(d => d.Capabilities.IsMuschaDevice));
            // A DeviceId of 0 means no stored decoder, so the first one is preselected. A stored
            // id that is no longer listed gives null. This assignment fills Views, so it must run
            // before SelectedView is chosen.
            SelectedDecoder =
                DecoderAction.DeviceId != 0
                    ? Decoders.FirstOrDefault(decoder => decoder.DeviceId.Id == DecoderAction.DeviceId)
                    : Decoders.FirstOrDefault();
            // Same rule for views: id 0 picks the first view, and an unknown id gives null. With
            // no decoder, Views is empty and the result is null.
            SelectedView =
                DecoderAction.ViewFrameId != 0
                    ? Views.FirstOrDefault(view => view.Id == DecoderAction.ViewFrameId)
                    : Views.FirstOrDefault();

            // For example, a stored 0 becomes 10 seconds, while a stored 30 stays 30.
            SelectedResumeTimeoutInSeconds = DecoderAction.ResumeTimeoutInSeconds != 0
                ? DecoderAction.ResumeTimeoutInSeconds
                : DefaultResumeTimeoutInSeconds;

            return Task.CompletedTask;
        }

        protected override bool OnValidate()
        {
            // For example, a timeout of 9 or 10000 fails, while 10 and 9999 pass.
            return SelectedDecoder?.DeviceId?.Id != null
                   && SelectedView?.Id != null
                   // minimum value - see decoder controls
                   && SelectedResumeTimeoutInSeconds >= DefaultResumeTimeoutInSeconds
                   // maximum value - see decoder controls - hourMinSecUDControl
                   && SelectedResumeTimeoutInSeconds <= 9999;
        }

        /// <summary>
        /// Walks the server's layout tree with an explicit stack instead of recursion. Folders
        /// contribute their children, not themselves. Every other frame with an id is kept if the
        /// decoder can decode it.
        /// </summary>
        private void PopulateViews(DecoderModel selectedDecoder)
        {
            Views.Clear();

            // The earlier Clear leaves the list empty when no decoder is selected.
            if (selectedDecoder == null)
                return;

            RootViewFrame rootViewFrame = viewCacheService.GetServerRoot(ServerId);

            var layoutItemsStack = new Stack<LayoutItemsCollection>(new[] {rootViewFrame.LayoutItems});
            while (layoutItemsStack.Count > 0)
            {
                LayoutItemsCollection layoutItems = layoutItemsStack.Pop();
                foreach (LayoutItem layoutItem in layoutItems)
                {
                    // Items without an id are skipped, folders included, so the contents of such a
                    // folder are never visited.
                    if (!layoutItem.ViewFrame.Id.HasValue)
                        continue;

                    if (layoutItem.ViewFrame is FolderViewFrame)
                    {
                        var folderViewFrame = (FolderViewFrame) layoutItem.ViewFrame;
                        // The folder's items are popped only after the rest of the current
                        // collection, so entries appear in discovery order rather than tree order.
                        layoutItemsStack.Push(folderViewFrame.LayoutItems);
                        continue;
                    }

                    // Each frame is checked on its own, in a single-item list.
                    if (decoderService
                        .OkToDecodeViews(selectedDecoder, new List<ViewFrame> {layoutItem.ViewFrame}))
                    {
                        // SortableName lets the list be ordered by natural comparison of the frame
                        // name.
                        Views.Add(new ViewRepresentation
                        {
                            Id = layoutItem.ViewFrame.Id.Value,
                            Name = layoutItem.ViewFrame.Name,
                            SortableName = new ComparableName(layoutItem.ViewFrame.Name)
                        });
                    }
                }
            }
        }
    }
}
