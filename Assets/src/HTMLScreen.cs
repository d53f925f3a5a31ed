/*
 * Shows a UniWebView page over the game UI, either a campaign page or a support site, under a top
 * bar with a close button. CreateWebView replaces any earlier view, hooks the view's close, load,
 * inset and message events, opens the HTMLScreen child window and raises HTMLScreenCreated.
 * WebView_OnWebViewShouldClose undoes those hooks, destroys the view, raises HTMLScreenClosed and
 * closes the child window using the resource bar state saved at creation. The web view insets and
 * the top bar width come from the same screen-size margins, so the bar lines up with the page
 * edges.
 */
using System;
using Assets.Dranolio.PanLog;
using Assets.Scripts.GUI.Window;
using UnityEngine;

public class HTMLScreen : MonoBehaviour
{
    public enum HTMLScreenType
    {
        Campaign,
        Support
    }

    #region Fields

    /// <summary>
    /// Top margin in screen pixels (width / 64), rewritten by InsetsForScreenOreitation and
    /// DebugPrint.
    /// </summary>
    private float _webViewtopMargin;
    private float _webViewSideMargin;
    private bool _isLoading;
    public Transform BackgroundPanel;
    public Transform CloseButton;
    public Transform TopBar;
    public UISprite TopBarBackgroundSprite;
    public UIWidget TopBarWidget;
    public UIToggle DoNotShowAgainToggle;

    #endregion

    private UniWebView _webView;
    private PanLog _log = new PanLog("HTMLScreen", DebugLevels.Error);
    /// <summary>
    /// Divisors applied to the screen size: width / 48 is added to the side margin, width / 64
    /// gives the top margin, and height / 12 gives the bar height added to the top inset.
    /// </summary>
    private float _screenHeightDivideModifier1 = 48;
    private float _screenHeightDivideModifier2 = 64;
    private float _screenHeightDivideModifier3 = 12;
    private float _topBarCloseButtonSpriteWidth = 60;
    /// <summary>
    /// Target time for the campaign page; the seconds from LegendaryTeamUtils.LTDateTimeNow to this
    /// value are passed to the page's initialize call.
    /// </summary>
    private DateTime _campaignDateTime;
    private LegendaryTeam _lt; 
    private HTMLScreenType _currentHtmlScreenType;
    private bool _enableShowCampaignToggle = true; 
    public event Action<HTMLScreenType> HTMLScreenCreated;
    public event Action<HTMLScreenType> HTMLScreenClosed;
    /// <summary>
    /// Resource bar state captured in CreateWebView and handed back to CloseChildWindow when the
    /// screen closes.
    /// </summary>
    private VisibleResourceBars CurrentResourceBarStatus;

    public LegendaryTeam LT
    {
        // Looks up LegendaryTeam.Instance on the first read and caches it.
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    public float GetTopBarMargin
    {
        get { return _webViewtopMargin; }
        set { _webViewtopMargin = value; }
    }

    public float GetTopBarSideMargin
    {
        get { return _webViewSideMargin; }
        set { _webViewSideMargin = value; }
    }

    public bool IsLoading
    {
        get { return _isLoading; }
        set { _isLoading = value; }
    }

    public bool EnableShowCampaignToggle
    {
        get { return _enableShowCampaignToggle; }
        set { _enableShowCampaignToggle = value; }
    }

    public UniWebView WebView
    {
        get { return _webView; }
        set { _webView = value; }
    }

    #region Life Cycle Methods

    private void Awake()
    {
        _campaignDateTime = new DateTime();
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so each enable and disable cycle leaves exactly
        // one click handler.
        UIEventListener.Get(CloseButton.gameObject).onClick += CloseButtonClicked;

        // Sets the bar centre at 360 minus half the sprite height, so its upper edge sits at y =
        // 360.
        TopBar.gameObject.transform.localPosition =
            new Vector3(0, (360 - (TopBarBackgroundSprite.height / 2)));

        DebugPrint();


    }

    private void CloseButtonClicked(GameObject go)
    {
        WebView_OnWebViewShouldClose(WebView);
    }

    private void OnDisable()
    {
        UIEventListener.Get(CloseButton.gameObject).onClick -= CloseButtonClicked;
    }

    #endregion

    #region Webview Methods

    /// <summary>
    /// Common teardown used by the close button, a "Buy" message, LogOut and the view's own close
    /// request. Handlers are only removed when a view exists, but the rest runs either way, so
    /// HTMLScreenClosed and CloseChildWindow still fire with no view.
    /// </summary>
    public bool WebView_OnWebViewShouldClose(UniWebView webView)
    {
        if (_webView != null)
        {
            _webView.Hide();
            _webView.OnWebViewShouldClose -= WebView_OnWebViewShouldClose;
            _webView.OnLoadComplete -= WebView_OnLoadComplete;
            _webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
            _webView.OnReceivedMessage -= OnReceivedMessage;

        }

        Destroy(_webView);
        _webView = null;
        IsLoading = false;
        FireHTMLScreenClosed(_currentHtmlScreenType);
        TopBar.gameObject.SetActive(false);
        WindowController.Instance.CloseChildWindow(WindowIdentifiers.HTMLScreen, CurrentResourceBarStatus, null);
        return true;
    }

    private void WebView_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        if (!success)
        {
            Debug.LogError("Something wrong in webview loading: " + errorMessage);
        }
    }

    /// <summary>
    /// Only a message whose path is exactly "Buy" closes the screen; any other path is ignored.
    /// </summary>
    private void OnReceivedMessage(UniWebView webView, UniWebViewMessage webViewMessage)
    {
        if (string.Equals(webViewMessage.path, "Buy"))
        {
            WebView_OnWebViewShouldClose(WebView);
        }
    }

    /// <summary>
    /// Example for 1280x720: webViewHeight = 957, bannerSideMargin = 161, top margin = 20, side
    /// margin = 187. The first inset is 720/12 + 20 = 80, the third is 20, and the second and
    /// fourth are 187.
    /// </summary>
    private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation)
    {
        var screenWidht = UniWebViewHelper.screenWidth;
        var screenheight = UniWebViewHelper.screenHeight;
        var screenratio = screenWidht / screenheight;
        var webViewHeight = (int)(screenheight * 1.33f);
        var bannerSideMargin = (int)((screenWidht - webViewHeight) * 0.5f);

        _webViewtopMargin = (int)(screenWidht / _screenHeightDivideModifier2);
        _webViewSideMargin = (int)(bannerSideMargin + (screenWidht / _screenHeightDivideModifier1));

        var bannerWidth = 720f * screenratio;
        // Fraction of the screen width left after both side margins, e.g. (1280 - 374) / 1280 ≈
        // 0.71, so the bar spans the same width as the page.
        var bannerWding = (screenWidht - (2 * _webViewSideMargin)) / screenWidht;
        TopBarBackgroundSprite.width = (int) (bannerWidth * bannerWding);
        TopBarWidget.width = (int) (bannerWidth * bannerWding);

        return new UniWebViewEdgeInsets((int)((screenheight / _screenHeightDivideModifier3) + _webViewtopMargin),
            (int)(bannerSideMargin + (screenWidht / _screenHeightDivideModifier1)),
            (int)_webViewtopMargin,
            (int)(bannerSideMargin + (screenWidht / _screenHeightDivideModifier1)));
    }

    

    #endregion

    #region Public Helper Methods

    public void CreateWebView(HTMLScreenType screenType, bool doNotShowCampaignToggle = false)
    {
        // Destroys the earlier view so only one UniWebView component is kept; its event handlers
        // are not removed here.
        if (_webView != null)
        {
            Destroy(_webView);
            _webView = null;
        }


        if (doNotShowCampaignToggle)
        {
            DoNotShowAgainToggle.gameObject.SetActive(true);
        }
        else
        {
            DoNotShowAgainToggle.gameObject.SetActive(false);
        }

        _currentHtmlScreenType = screenType;
        _webView = gameObject.AddComponent<UniWebView>();

        if (screenType == HTMLScreenType.Campaign)
        {
            // Calls initialize(seconds, language), where seconds runs from now to
            // _campaignDateTime and is negative once that time has passed.
            _webView.EvaluatingJavaScript("initialize(" +
                                          (_campaignDateTime.Subtract(LegendaryTeamUtils.LTDateTimeNow))
                                              .TotalSeconds + "," + PanLocManager.Instance.CurrentLanguage + ")");
        }
        else if (screenType == HTMLScreenType.Support)
        {
            _webView.url = "http://support.mobilegame.example";
        }

        // Handlers and spinner are set up before Load, so load completion and inset requests reach
        // this component.
        _webView.OnWebViewShouldClose += WebView_OnWebViewShouldClose;
        _webView.OnLoadComplete += WebView_OnLoadComplete;
        _webView.InsetsForScreenOreitation += InsetsForScreenOreitation;
        _webView.OnReceivedMessage += OnReceivedMessage;

        _webView.SetSpinnerLabelText(Loc.EnteringScene_Loading_);
        _webView.SetShowSpinnerWhenLoading(true);
        IsLoading = true;
        _webView.Load();

        _webView.Show();

        // Saved before OpenChildWindow is called with VisibleResourceBars.None, so closing can
        // restore the earlier bars.
        CurrentResourceBarStatus = WindowController.Instance.CurrentVisibleResourceBars;

        FireHTMLScreenCreated(_currentHtmlScreenType);

        // Subtracts the top margin converted from pixels to 720-unit UI height, e.g. 720 * 20 /
        // 720 = 20 units on a 1280x720 screen.
        TopBar.gameObject.transform.localPosition = new Vector3(0, (360 - (TopBarBackgroundSprite.height / 2)
            - ((720 * (int)((UniWebViewHelper.screenWidth / _screenHeightDivideModifier2)) / UniWebViewHelper.screenHeight))));
        TopBarWidget.gameObject.transform.localPosition = new Vector3(0, (360 - (TopBarBackgroundSprite.height / 2)
            - ((720 * (int)((UniWebViewHelper.screenWidth / _screenHeightDivideModifier2)) / UniWebViewHelper.screenHeight))));

        DebugPrint();

        TopBar.gameObject.SetActive(true);

        WindowController.Instance.OpenChildWindow(WindowIdentifiers.HTMLScreen, false, false, VisibleResourceBars.None, null);
    }

    /// <summary>
    /// Shows the view again only when one exists and matches the requested type; otherwise does
    /// nothing.
    /// </summary>
    public void ShowWebView(HTMLScreenType htmlScreenType)
    {
        if (WebView == null || htmlScreenType != _currentHtmlScreenType)
        {
            return;
        }

        WebView.Show();
    }

    public void LogOut()
    {
        WebView_OnWebViewShouldClose(WebView);
        WebView = null;
    }

    #endregion

    /// <summary>
    /// The null check skips the call when nothing is subscribed.
    /// </summary>
    public void FireHTMLScreenCreated(HTMLScreenType htmlScreenType)
    {
        if (HTMLScreenCreated != null)
        {
            HTMLScreenCreated(htmlScreenType);
        }
    }

    public void FireHTMLScreenClosed(HTMLScreenType htmlScreenType)
    {
        if (HTMLScreenClosed != null)
        {
            HTMLScreenClosed(htmlScreenType);
        }
    }

    /// <summary>
    /// Repeats the margin math of InsetsForScreenOreitation without touching widget widths, so
    /// GetTopBarMargin and GetTopBarSideMargin hold current values before the first inset request.
    /// </summary>
    public void DebugPrint()
    {
        var screenWidht = UniWebViewHelper.screenWidth;
        var screenheight = UniWebViewHelper.screenHeight;
        var webViewHeight = (int)(screenheight * 1.33f);
        var bannerSideMargin = (int)((screenWidht - webViewHeight) * 0.5f);

        _webViewtopMargin = (int)(screenWidht / _screenHeightDivideModifier2);
        _webViewSideMargin = (int)(bannerSideMargin + (screenWidht / _screenHeightDivideModifier1));
    }
}
