/*
 * View model for the component dialog, wrapping a web page view model built for the given page and
 * browser session. While loaded, it hooks the browser so focus moves into it once before browsing.
 * It closes the dialog when a frame load URL carries a non-empty CloseDialog query value. It also
 * registers the owner window with the keyboard service, and OnUnloaded undoes each of these steps.
 */
using System;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using Telvonex.Web;
using Client.Application.Hotkey;
using Client.Common.Cache.ComponentWebPages.Control;
using Client.Common.Cache.ComponentWebPages.Data;
using Client.Common.UI.Controls.Web;
using CA.Core.FeatureToggling;

namespace Client.ComponentDialog;

public class ComponentDialogViewModel : DialogViewModelBase, IComponentDialogViewModel
{
    private const string CloseParameter = "CloseDialog";

    private readonly IDispatcherService dispatcherService;
    private readonly IUrlService urlService;
    private readonly IKeyboardService keyboardService;

    public ComponentDialogViewModel(IDispatcherService dispatcherService,
                                    IUrlService urlService,
                                    IKeyboardService keyboardService,
                                    ComponentWebPageModel componentWebPageModel,
                                    BrowserSession session,
                                    Func<ComponentWebPageModel, BrowserSession, IComponentWebPageViewModel> webPageViewModelProvider)
    {
        this.dispatcherService = dispatcherService;
        this.urlService = urlService;
        this.keyboardService = keyboardService;

        Title = componentWebPageModel.Title;
        HelpTopic = componentWebPageModel.HelpTopic;

        ComponentWebPageViewModel = webPageViewModelProvider(componentWebPageModel, session);

        if (DevelopmentFeatures.CloudStaging)
        {
            Title = Title + " [STAGE]";
        }
    }

    public IComponentWebPageViewModel ComponentWebPageViewModel { get; }

    public string Title { get; }

    public string HelpTopic { get; }

    public bool FocusBeforeBrowsing { get; set; }

    public override void OnLoaded()
    {
        base.OnLoaded();

        // The callback and handler are attached here and detached in OnUnloaded, so a view that
        // loads again does not subscribe twice.
        ComponentWebPageViewModel.WebBrowserViewModel.OnBeforeBrowseCallback = OnBeforeBrowser;
        ComponentWebPageViewModel.WebBrowserViewModel.FrameLoadStart += OnFrameLoadStart;
        keyboardService.RegisterWindow(View.FindOwner());
    }

    public override void OnUnloaded()
    {
        ComponentWebPageViewModel.WebBrowserViewModel.OnBeforeBrowseCallback = null;
        ComponentWebPageViewModel.WebBrowserViewModel.FrameLoadStart -= OnFrameLoadStart;
        keyboardService.UnregisterWindow(View.FindOwner());
        base.OnUnloaded();
    }

    private bool OnBeforeBrowser(string url)
    {
        // The flag is set from the setFocus argument of ComponentDialogService. The method returns
        // false in every case.
        if (FocusBeforeBrowsing)
        {
            ComponentWebPageViewModel.WebBrowserViewModel.SetFocus();

            // Ensure that it is only called once.
            FocusBeforeBrowsing = false;
        }

        return false;
    }

    private void OnFrameLoadStart(object sender, Telvonex.Core.Threading.EventArgs<string> e)
    {
        // URLs without a non-empty CloseDialog value are ignored: a URL with CloseDialog=1 closes
        // the dialog with result true, while CloseDialog= does not.
        if (string.IsNullOrEmpty(e.Data))
        {
            return;
        }

        var data = urlService.ParseQueryString(e.Data);
        if (string.IsNullOrEmpty(data[CloseParameter]))
        {
            return;
        }

        // Closing goes through the dispatcher so that DialogResultCommand runs on the UI thread,
        // whichever thread raised FrameLoadStart.
        dispatcherService.DispatchOnUIThread(() => DialogResultCommand.Execute(true));
    }
}
