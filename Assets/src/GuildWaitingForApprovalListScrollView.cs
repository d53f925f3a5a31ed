/*
 * A pooled, virtualized scroll list of pending guild join requests. Initialize copies the data and
 * derives how many rows fit from the grid cell height and the panel clip height. It then creates a
 * pool capped by the data count, spawns the first rows and orders the grid children by item Index.
 * SpawnItem fills a pooled item from Data and registers it in Items under its index. RecycleItem
 * clears the row's pictures before handing it back to the base class.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using UnityEngine;
using LegendaryLibrary.Models.General.Activity;
using Assets.Scripts.GUI.Window;

public class GuildWaitingForApprovalListScrollView : PanScrollView<GuildMemberActivity, GuildWaitingForApprovalListScrollViewItem>
{

    #region Public Methods
    public override void Initialize(List<GuildMemberActivity> data)
    {
        // The list is copied, so later changes to the caller's list do not alter the rows shown.
        Data = new List<GuildMemberActivity>(data);
        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // For example, a 400 clip height with 100 cell height gives 4, plus AdditionalItemCount
        // rows above and below; with AdditionalItemCount 2 that is 8.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;
        InitializeItems();
        // Grid children are ordered by ascending Index, so an item with Index 1 is placed before
        // one with Index 3, whatever their spawn order.
        Grid.onCustomSort = (transform1, transform2) =>
        {
            var x = transform1.GetComponent<GuildWaitingForApprovalListScrollViewItem>();
            var y = transform2.GetComponent<GuildWaitingForApprovalListScrollViewItem>();
            if (x.Index > y.Index)
                return 1;
            if (x.Index < y.Index)
                return -1;
            return 0;
        };
        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new Dictionary<int, GuildWaitingForApprovalListScrollViewItem>();
        // With 3 requests and 8 visible rows, only 3 items are pooled and spawned.
        var initialPoolSize = Mathf.Min(InitialPoolSize, Data.Count);
        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, initialPoolSize);
        for (var i = 0; i < initialPoolSize; i++) SpawnItem(i, false);
        LastCreatedIndexTop = 0;
        // The bottom marker is one past the last spawned index, e.g. 3 after spawning indexes 0 to
        // 2.
        LastCreatedIndexBottom = initialPoolSize;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        // Out-of-range indexes spawn nothing and report false to the caller.
        if (index < 0 || index >= Data.Count) return false;

        var scrollViewItem = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<GuildWaitingForApprovalListScrollViewItem>();
        scrollViewItem.CreateItem(Data[index], index);
        scrollViewItem.gameObject.SetActive(true);

        // If the index is already registered, the existing entry is kept.
        if (!Items.ContainsKey(index)) Items.Add(index, scrollViewItem);
        if (reposition) Grid.repositionNow = true;
        return true;
    }

    protected override void RecycleItem(int index, bool reposition)
    {
        if (!Items.ContainsKey(index)) return;
        // Both pictures are cleared so a reused row does not carry the previous player's avatar.
        Items[index].FBUserPicture.mainTexture = null;
        Items[index].CharacterPicture.spriteName = null;
        base.RecycleItem(index, reposition);
    }

    #endregion
}
