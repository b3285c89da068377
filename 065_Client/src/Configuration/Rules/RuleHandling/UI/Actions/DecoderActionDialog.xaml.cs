/*
 * Edits a decoder action: on load it fills a filtered decoder list, a list of views that the
 * current decoder can decode, and a resume timeout, then selects the values already stored in the
 * action. OnLoaded calls PopulateDecoders before PopulateViews because the view list is filtered
 * against the decoder made current in that collection view. It calls PopulateResumeTimeout before
 * FetchCachedDecoderAndView so that a stored nonzero timeout overrides the default. The OK command
 * is enabled only while a decoder and a view are both selected; its handler writes the three
 * selections back into DecoderAction and closes with a true result.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI;
using Client.Common;
using Client.Common.Cache.Devices;
using Client.Common.Cache.Views;
using Client.Common.Decoder;
using Client.Configuration.Rules.RuleHandling.Data.Actions;
using Client.Management.Common.Devices;
using Client.Views.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public partial class DecoderActionDialog : ActionDialog
    {
        /// <summary>
        /// Applied on load when the bound timeout is still 0; a nonzero timeout stored in the
        /// action replaces it afterwards.
        /// </summary>
        private const uint DefaultResumeTimeoutInSeconds = 10;

        private readonly IViewCacheService viewCacheService;

        private readonly IDecoderService decoderService;

        private readonly IDeviceCacheService deviceCacheService;

        public DecoderActionDialog()
        {
            viewCacheService = ServiceLocator.Get<IViewCacheService>();
            decoderService = ServiceLocator.Get<IDecoderService>();
            deviceCacheService = ServiceLocator.Get<IDeviceCacheService>();

            InitializeComponent();
        }

        public override ActionModel Action
        {
            get { return DecoderAction; }
            // The 'as' cast stores null for any other model type, while the rest of the dialog
            // reads DecoderAction's members, so a DecoderActionModel is expected here.
            set { DecoderAction = value as DecoderActionModel; }
        }

        public static readonly DependencyProperty DecoderActionProperty = DependencyProperty.Register(
            nameof(DecoderAction), typeof(DecoderActionModel), typeof(DecoderActionDialog));

        public DecoderActionModel DecoderAction
        {
            get { return (DecoderActionModel)GetValue(DecoderActionProperty); }
            set { SetValue(DecoderActionProperty, value); }
        }

        public static readonly DependencyProperty DecoderListProperty = DependencyProperty.Register(
            "Decoders", typeof(ListCollectionView), typeof(DecoderActionDialog));

        public ListCollectionView Decoders
        {
            get { return (ListCollectionView)GetValue(DecoderListProperty); }
            set { SetValue(DecoderListProperty, value); }
        }

        public static readonly DependencyProperty SelectedDecoderProperty = DependencyProperty.Register(
            "SelectedDecoder", typeof(DecoderModel), typeof(DecoderActionDialog));

        public DecoderModel SelectedDecoder
        {
            get { return (DecoderModel)GetValue(SelectedDecoderProperty); }
            set { SetValue(SelectedDecoderProperty, value); }
        }

        public static readonly DependencyProperty ViewListProperty = DependencyProperty.Register(
            "Views", typeof(ObservableCollection<ViewRepresentation>), typeof(DecoderActionDialog));

        public ObservableCollection<ViewRepresentation> Views
        {
            get { return (ObservableCollection<ViewRepresentation>)GetValue(ViewListProperty); }
            set { SetValue(ViewListProperty, value); }
        }

        public static readonly DependencyProperty SelectedViewProperty = DependencyProperty.Register(
            "SelectedView", typeof(ViewRepresentation), typeof(DecoderActionDialog));

        public ViewRepresentation SelectedView
        {
            get { return (ViewRepresentation)GetValue(SelectedViewProperty); }
            set { SetValue(SelectedViewProperty, value); }
        }

        public static readonly DependencyProperty SelectedResumeTimeOutProperty = DependencyProperty.Register(
            nameof(SelectedResumeTimeoutInSeconds), typeof(uint), typeof(DecoderActionDialog));

        public uint SelectedResumeTimeoutInSeconds
        {
            get { return (uint)GetValue(SelectedResumeTimeOutProperty); }
            set { SetValue(SelectedResumeTimeOutProperty, value); }
        }

        private void ExecuteOKButton(object sender, ExecutedRoutedEventArgs e)
        {
            Log.Info("ControlEvent - Button OK clicked");

            // CanExecuteOK keeps this command disabled until both selections exist, so
            // SelectedDecoder and SelectedView are non-null when this runs.
            DecoderAction.DeviceId = SelectedDecoder.DeviceId.Id;
            DecoderAction.ViewFrameId = SelectedView.Id;
            DecoderAction.ResumeTimeoutInSeconds = SelectedResumeTimeoutInSeconds;

            DialogResult = true;
        }

        private void CanExecuteOK(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;

            if (SelectedDecoder == null || SelectedView == null)
            {
                e.CanExecute = false;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            WindowHelper.SetupResizing(this);

            PopulateDecoders();
            // A new ListCollectionView makes its first item current, or null when empty; a stored
            // decoder found in the list is made current instead, so views are filtered against it.
            if (DecoderAction.DeviceId != default)
            {
                DecoderModel storedDecoder = FindDecoderModel(DecoderAction.DeviceId);
                if (storedDecoder != null)
                {
                    Decoders.MoveCurrentTo(storedDecoder);
                }
            }
            PopulateViews((DecoderModel)Decoders.CurrentItem);

            PopulateResumeTimeout();

            FetchCachedDecoderAndView();
        }

        private void PopulateDecoders()
        {
            IEnumerable<DecoderModel> all = decoderService.GetDecoders(new List<ServerId>() { ServerId });
            // Only decoders whose capabilities report IsMuschaDevice are offered. An empty result
            // gives an empty view whose current item is null, and that null decoder is then passed
            // on to PopulateViews.
            List<DecoderModel> decoderList = all.Where(d => d.Capabilities.IsMuschaDevice).ToList();

            Decoders = new ListCollectionView(decoderList);
        }

        private void PopulateViews(DecoderModel selectedDecoder)
        {
            // A fresh collection on each call, so views collected for an earlier decoder are not
            // kept.
            Views = new ObservableCollection<ViewRepresentation>();

            RootViewFrame rootView = viewCacheService.GetServerRoot(ServerId);

            AddViews(rootView.LayoutItems, selectedDecoder);
        }

        private void PopulateResumeTimeout()
        {
            // 0 counts as unset. The property is registered without metadata, so it starts at
            // default(uint), which is 0.
            if (SelectedResumeTimeoutInSeconds == 0)
            {
                SelectedResumeTimeoutInSeconds = DefaultResumeTimeoutInSeconds;
            }
        }

        private void FetchCachedDecoderAndView()
        {
            // Each stored value is applied only when set. A device id missing from the device
            // cache leaves the combo box as it is. A cached device that is absent from the
            // filtered list makes FindDecoderModel return null, which clears the selection.
            if (DecoderAction.DeviceId != default)
            {
                DeviceId deviceId = new DeviceId(DecoderAction.DeviceId, DecoderAction.ServerId);
                DeviceModel device = deviceCacheService.FindById(deviceId);
                if (device != null)
                {
                    ComboBoxDecoders.SelectedItem = FindDecoderModel(device.Id);
                }
            }

            if (DecoderAction.ViewFrameId != default)
            {
                ViewId viewId = new ViewId(DecoderAction.ViewFrameId, DecoderAction.ServerId);
                ViewFrame viewFrame = viewCacheService.FindView(viewId);
                if (viewFrame != null)
                {
                    ComboBoxViews.SelectedItem = FindViewRepresentation(viewFrame.Id);
                }
            }

            // Example: a stored 30 makes the timeout 30; a stored 0 keeps the 10 set by
            // PopulateResumeTimeout.
            if (DecoderAction.ResumeTimeoutInSeconds != 0)
            {
                SelectedResumeTimeoutInSeconds = DecoderAction.ResumeTimeoutInSeconds;
            }
        }

        private DecoderModel FindDecoderModel(int? value)
        {
            // Linear search over the filtered decoders; returns null when no decoder's DeviceId.Id
            // equals value.
            return Decoders.Cast<DecoderModel>().FirstOrDefault(decoder => decoder.DeviceId.Id == value);
        }

        private ViewRepresentation FindViewRepresentation(int? value)
        {
            return Views.FirstOrDefault(view => view.Id == value);
        }

        private void AddViews(LayoutItemsCollection root, DecoderModel selectedDecoder)
        {
            // Depth-first walk without recursion. For example, with root [A, F1, B, F2], A and B
            // are added first, then F2's contents are processed (it was pushed last), then F1's.
            // Views therefore follow this pop order, not the tree order.
            Stack<LayoutItemsCollection> stack = new Stack<LayoutItemsCollection>(new[] { root });
            while (stack.Any())
            {
                foreach (var viewFrame in stack.Pop())
                {
                    // The id check runs before the folder check, so a folder without an id is
                    // skipped along with everything beneath it.
                    if (!viewFrame.ViewFrame.Id.HasValue)
                    {
                        continue;
                    }

                    // Folders are descended and never added themselves. Any other item is added
                    // only when OkToDecodeViews accepts it for the decoder passed in, which is
                    // null when the decoder list was empty.
                    if (viewFrame.ViewType == WindowsClientApi.Services.Views.Layout.ViewType.Folder)
                    {
                        FolderViewFrame folder = (FolderViewFrame)viewFrame.ViewFrame;
                        stack.Push(folder.LayoutItems);
                    }
                    else if (decoderService.OkToDecodeViews(selectedDecoder, new List<ViewFrame>() { viewFrame.ViewFrame }))
                    {
                        // HasValue was checked above, so Value holds an id here; SortableName
                        // wraps the same name in a ComparableName.
                        Views.Add(new ViewRepresentation()
                        {
                            Id = viewFrame.ViewFrame.Id.Value,
                            Name = viewFrame.ViewFrame.Name,
                            SortableName = new Client.Common.UI.Controls.NaturalSorting.ComparableName(viewFrame.ViewFrame.Name)
                        });
                    }
                }
            }
        }
    }
}
