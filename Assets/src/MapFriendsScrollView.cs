/*
 * Scroll list of friends' map progress built on PanScrollView with pooled item objects. Initialize
 * copies the data, sizes the pool from how many rows fit the clip region, spawns the first rows
 * and sorts the grid by item index so rows follow data order.
 */
using System;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.General.SocialData;
using UnityEngine;

public class MapFriendsScrollView : PanScrollView<PlayerMapProgress, MapFriendsScrollViewItem>
{
    public override void Initialize(System.Collections.Generic.List<PlayerMapProgress> data)
    {
        // A copy, so clearing the caller's list, as MapFriendsScript.OnDisable does, leaves the
        // view's data intact.
        Data = new System.Collections.Generic.List<PlayerMapProgress>(data);

        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;

        // Example: a clip height of 400, a cell height of 100 and AdditionalItemCount 1 give 4 + 2
        // = 6 items.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;

        InitializeItems();

        Grid.onCustomSort =
            (t1, t2) =>
            {
                var i = t1.GetComponent<MapFriendsScrollViewItem>();
                var j = t2.GetComponent<MapFriendsScrollViewItem>();
                if (i.Index > j.Index) return 1;
                if (i.Index < j.Index) return -1;
                return 0;
            };

        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new System.Collections.Generic.Dictionary<int, MapFriendsScrollViewItem>();

        // There are never more pooled items than data rows; LastCreatedIndexBottom marks the first
        // row not yet spawned.
        var poolSize = Mathf.Min(InitialPoolSize, Data.Count);
        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, poolSize);

        for (var i = 0; i < poolSize; i++)
        {
            SpawnItem(i, false);
        }

        LastCreatedIndexTop = 0;
        LastCreatedIndexBottom = poolSize;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        // Out-of-range indexes return false without spawning.
        if (index < 0 || index >= Data.Count)
            return false;

        var items =
            PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<MapFriendsScrollViewItem>();

        items.CreateItem(Data[index], index);
   
        items.gameObject.SetActive(true);
        if (!Items.ContainsKey(index))
            Items.Add(index, items);

        if (reposition)
            Grid.repositionNow = true;

        return true;
    }
	
	protected override void RecycleItem(int index, bool reposition)
    {
        if (!Items.ContainsKey(index))
            return;

        base.RecycleItem(index, reposition);
    }
}
