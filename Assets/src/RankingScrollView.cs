using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.General.Leaderboard;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RankingScrollView : PanScrollView<PlayerRankInfo, RankingScrollViewItem>
{
    // Use this for initialization
    public void Start()
    {
    }

    /// <summary>
    /// Initialize Script With Data
    /// </summary>
    /// <param name="data">List of PlayerRankInfo objects.</param>
    public override void Initialize(List<PlayerRankInfo> data)
    {
        //Create shallow copy of the original data list.
        Data = new List<PlayerRankInfo>(data);

        ItemHeight = Grid.cellHeight;

        ClippingHeight = Panel.baseClipRegion.w;

        // Visible rows plus a spare margin of AdditionalItemCount rows above and below. Example:
        // clip height 500, row height 100, margin 2 gives 5 + 4 = 9 rows.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + (AdditionalItemCount * 2);

        // The pool holds exactly one screenful plus margins, so rows are reused rather than
        // created while scrolling.
        InitialPoolSize = VisibleItemCount;

        InitializeItems();

        // Orders grid children by their data index, so recycled rows that are spawned out of order
        // still sit in ranking order.
        Grid.onCustomSort = (t1, t2) =>
        {
            var rsvi1 = t1.GetComponent<RankingScrollViewItem>();
            var rsvi2 = t2.GetComponent<RankingScrollViewItem>();

            if (rsvi1.Index > rsvi2.Index)
            {
                return 1;
            }

            if (rsvi1.Index < rsvi2.Index)
            {
                return -1;
            }

            return 0;
        };

        IsInitialized = true;
    }

    /// <summary>
    /// Will be called by "Initialize" method, initialize first items.
    /// </summary>
    public override void InitializeItems()
    {
        Items = new Dictionary<int, RankingScrollViewItem>();

        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, InitialPoolSize);

        // With fewer entries than pool slots, only as many rows as there are entries are spawned.
        int push = Mathf.Min(InitialPoolSize, Data.Count);

        Log.Warning("UTEM COUNT: " + push, string.Empty);

        for (int i = 0; i < push; i++)
        {
            SpawnItem(i, false);
        }

        LastCreatedIndexTop = 0;
        // The bottom marker is one past the last spawned index, so zero data leaves both markers
        // at 0.
        LastCreatedIndexBottom = push;
    }

    /// <summary>
    /// Will be called from ScrollView_SpawnHelper */backward and forward methods.
    /// </summary>
    /// <param name="index">Index for item to be placed to the grid.</param>
    /// <param name="reposition">Defines if the grid should be reposition or not.</param>
    /// <returns>Returns false the provided index is out of range.</returns>
    public override bool SpawnItem(int index, bool reposition = true)
    {
        // Out-of-range indexes return false, which marks the end of the list in either direction.
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }

        var rsvi = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<RankingScrollViewItem>();
        rsvi.CreateItem(Data[index], index);

        // An index already present keeps its first row in Items.
        if (!Items.ContainsKey(index))
        {
            Items.Add(index, rsvi);
        }

        if (reposition)
        {
            Grid.repositionNow = true;
        }

        return true;
    }

    /// <summary>
    /// Will be called when an item is going to be remove from grid.
    /// </summary>
    /// <param name="index">Index for the item to be remove.</param>
    /// <param name="reposition">Defines if the grid should be reposition or not.</param>
    protected override void RecycleItem(int index, bool reposition)
    {
        if (!Items.ContainsKey(index))
        {
            return;
        }

        // Images are cleared before the row goes back to the pool, so a reused row never briefly
        // shows the previous player's photo or character.
        Items[index].FBUserPicture.mainTexture = null;
        Items[index].CharacterPicture.spriteName = null;

        base.RecycleItem(index, reposition);
    }
}
