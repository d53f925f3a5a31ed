/*
 * Pages through the guild list, twenty guilds per page by default, optionally filtered by a name
 * search. Each page change disables the paging and search buttons, then shows a cached page or
 * sends a request whose response is parsed, sorted by score and cached when no search is active.
 * InitializeGuildList sets the paging buttons from the total count and rebuilds the scroll view
 * after the next FixedUpdate, where the buttons are enabled again.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LegendaryLibrary.Models.Documents.Guild;
using LegendaryLibrary.Photon.Operations;
using Assets.Dranolio.PanLog;

public class Window_Guild_GuildList : MonoBehaviour
{
    public GuildListScrollView GuildListScrollView;

    public int CurrentPage { get; set; }

    public int PageSize = 20;
    private readonly PanLog _log = new PanLog("Window_Guild_List", DebugLevels.Error);
    public Transform CreateGuildButton;
    public Transform TopBarTransform;
    public Transform BottomBarTransform;
    public Transform PreviousButton;
    public Transform NextButton;
    public Transform SearchButton;
    public Transform CleanButton;
    public string SearchText { get; set; }
    public UIInput GuildNameInput;

    public DateTime LastGuildListUpdatedTime = new DateTime();

    /// <summary>
    /// Pages cached by page number; only unsearched results are stored here.
    /// </summary>
    public Dictionary<int, List<GuildSummary>> GuildListPageDict = new Dictionary<int, List<GuildSummary>>();
    private GuildListScrollViewItem _currentSelectedGuildListScrollViewItem;
    public GuildListScrollViewItem CurrentSelectedGuildListScrollViewItem
    {
        get { return _currentSelectedGuildListScrollViewItem; }
        set
        {
            _currentSelectedGuildListScrollViewItem = value;

            // Setting a selection immediately loads the chosen guild's profile by its ID.
            LT.GuildController.GuildMainWindowController.GuildProfileWindow.GetOrInitializeGuildProfile(false, _currentSelectedGuildListScrollViewItem.GuildSummary.GuildID, true);
        }
    }
    
    private LegendaryTeam _lt;
    public LegendaryTeam LT
    {
        get { return _lt ?? (_lt = LegendaryTeam.Instance); }
    }

    public List<GuildSummary> GuildSummaries = new List<GuildSummary>();

    private int _totalGuildCount;
    private int _pageCount = 1;
    /// <summary>
    /// Becomes true after the first successful list response; cached pages are used only from then
    /// on.
    /// </summary>
    public bool IsCoroutineWorking;
    public bool SendRequest;

    void OnEnable()
    {
        LT.GuildController.LabelCommonGuildTitle.text = Loc.Guild_GuildList_Title;
        LT.GuildController.LabelCommonGuildTitle.transform.localPosition = new Vector3(-303, 290, 0);
        LT.GuildController.LabelCommonGuildTitle.gameObject.SetActive(true);

        // The create button is offered only to a user with no guild.
        CreateGuildButton.gameObject.SetActive(LT.GuildController.GuildProfile == null);
        BottomBarTransform.gameObject.SetActive(false);
        // Clears the search without loading, since a page is requested just below.
        CleanSearch(false);
        // Page 0 means no page has been shown yet, so the first request asks for page 1 with the
        // own-guild focus flag set.
        if (CurrentPage == 0)
        {
            GetGuildLists(1,true);
        }
        else
        {
            GetGuildLists(CurrentPage);
        }
    }

    public void SearchGuild()
    {
        var guildName = GuildNameInput.value;
        // Names of one to three characters are refused; an empty name is allowed and loads page 1
        // with no name filter.
        if (!string.IsNullOrEmpty(guildName) && guildName.Length < 4)
        {
            LT.InformationScreenController.InitializeInformationScreen(
                 InformationScreenTypes.Information,
                 Loc.InformationScreen_GuildSearch_TooShortToSearch);
            return;
        }
        SearchText = guildName;
        GetGuildLists(1);
    }

    public void CleanSearch(bool openFirstPage=true)
    {
        GuildNameInput.value = string.Empty;
        SearchText = string.Empty;
        if (openFirstPage)
        {
            GetGuildLists(1,true);
        }
    }

    public void NextPage()
    {
        // For example, 45 guilds give 3 pages, so from page 3 the request for page 4 is dropped.
        if (_pageCount < CurrentPage + 1)
            return;
        GetGuildLists(CurrentPage + 1);
    }

    public void PreviousPage()
    {
        // Only the page count is checked here; the Previous button itself is shown only when the
        // current page is above 1.
        if (_pageCount < 1)
            return;
        GetGuildLists(CurrentPage - 1);
    }
    
    private void GetGuildLists(int targetPage, bool focusOwn=false)
    {
        // Colliders stay off until the list is rebuilt or the request fails, so repeated clicks
        // cannot stack requests.
        PreviousButton.GetComponent<BoxCollider>().enabled = false;
        NextButton.GetComponent<BoxCollider>().enabled = false;
        SearchButton.GetComponent<BoxCollider>().enabled = false;
        CurrentPage = targetPage;
        if (GuildListPageDict.ContainsKey(targetPage) && IsCoroutineWorking && string.IsNullOrEmpty(SearchText))
            InitializeGuildList(GuildListPageDict[targetPage], _totalGuildCount);
        else
        {
            PhotonGameClient.OperationResponseReceived += GetGuildListResponse;

            // The offset counts guilds, not pages: page 3 with the default size asks for 20 guilds
            // starting at 40.
            LT.GuildController.GetGuildLists((targetPage - 1) * PageSize, PageSize, focusOwn, SearchText);
            LastGuildListUpdatedTime = LegendaryTeamUtils.LTDateTimeNow;
            LT.GuildController.StartCoroutine("GetGuildListCoroutine");
        }
    }
    
    private void GetGuildListResponse(OperationCode operationCode, OperationResponse operationResponse, bool isSuccess)
    {
        if (operationCode != OperationCode.GetGuildList)
            return;

        _log.Warning(@"GuildListController.cs: GetGuildsList -> OperationResponse: " + (ErrorCode)operationResponse.ReturnCode);          
        PhotonGameClient.OperationResponseReceived -= GetGuildListResponse;
        GuildSummaries.Clear();
        if (isSuccess)
        {
            var targetData = (byte[])operationResponse.Parameters[(byte)ParameterCode.PacketData];
            var totalGuildCount = (int)operationResponse.Parameters[(byte)ParameterCode.GuildTotalCount];
            var ownGuildPage = (int)operationResponse.Parameters[(byte)ParameterCode.GuildCurrentPage];
            var guildStream = new LegendaryLibrary.ByteStream(targetData, false);
            // The packet holds a 32-bit count followed by that many serialized guild summaries.
            var response = guildStream.GetInt32(); 
            for (var i = 0; i < response; i++)
            {
                var guildSummary = new GuildSummary(guildStream);
                GuildSummaries.Add(guildSummary);
            }
            IsCoroutineWorking = true;
            SortGuilds();    

            // An inactive window keeps the parsed and sorted data but skips the display and cache
            // updates.
            if(!gameObject.activeInHierarchy)
                return;
            
            LT.GuildController.LabelCommonNoObjectTitle.text = Loc.Guild_ThereIsNoGuild;
            LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(GuildSummaries.Count <= 0);

            TopBarTransform.gameObject.SetActive(GuildSummaries.Count > 0);

            if (ownGuildPage > 0)
            {
                // For example, a value of 45 gives ceil(2.25) + 1 = 4, and 40 gives 2 + 1 = 3.
                CurrentPage = Mathf.CeilToInt(ownGuildPage * 1f / PageSize) + 1;
            }

            if (string.IsNullOrEmpty(SearchText))
            {
                // The total is kept for redrawing cached pages, which carry no count of their own.
                _totalGuildCount = totalGuildCount;
                if (!GuildListPageDict.ContainsKey(CurrentPage))
                {
                    GuildListPageDict.Add(CurrentPage, GuildSummaries.ToList());
                }
                else
                {
                    GuildListPageDict[CurrentPage] = GuildSummaries.ToList();
                }
            }
            InitializeGuildList(GuildSummaries, totalGuildCount);
        }
        else
        {
            // On failure the list is left as it was and only the buttons are enabled again.
            PreviousButton.GetComponent<BoxCollider>().enabled = true;
            NextButton.GetComponent<BoxCollider>().enabled = true;
            SearchButton.GetComponent<BoxCollider>().enabled = true;
        }
    }

    public void InitializeGuildList(List<GuildSummary> guildSummaries,int totalGuildCount)
    { 
        // For example, 45 guilds give ceil(2.25) = 3 pages; zero guilds give 0, which hides Next.
        _pageCount = Mathf.CeilToInt(totalGuildCount * 1f / (PageSize * 1f));
        NextButton.gameObject.SetActive(_pageCount > CurrentPage);
        PreviousButton.gameObject.SetActive(CurrentPage > 1);
        CleanButton.gameObject.SetActive(!string.IsNullOrEmpty(SearchText));
        BottomBarTransform.gameObject.SetActive(true);

        TopBarTransform.gameObject.SetActive(guildSummaries.Count > 0); 
        LT.GuildController.LabelCommonNoObjectTitle.gameObject.SetActive(guildSummaries.Count < 1);

        // The scroll view is rebuilt after the next FixedUpdate, and the buttons become clickable
        // only once that has run.
        LT.DoAfterFixedUpdate(() =>
        {
            GuildListScrollView.ClearData();
            if (!GuildListScrollView.IsInitialized)
                GuildListScrollView.Initialize(guildSummaries);
            else
                GuildListScrollView.UpdateData(guildSummaries);

            GuildListScrollView.Reset();

            PreviousButton.GetComponent<BoxCollider>().enabled = true;
            NextButton.GetComponent<BoxCollider>().enabled = true;
            SearchButton.GetComponent<BoxCollider>().enabled = true;
        }); 
    }

    public void SortGuilds()
    {         
        GuildSummaries.Sort(SortGuildsByScore);
    }

    /// <summary>
    /// Orders by score from highest to lowest; equal scores compare as 0, and List.Sort may leave
    /// such guilds in any order.
    /// </summary>
    public int SortGuildsByScore(GuildSummary x, GuildSummary y)
    {
        if (x.GuildScore > y.GuildScore)
            return -1;
        
        return x.GuildScore == y.GuildScore ? 0 : 1;
        
    }

}
