/*
 * A virtualised guild list built on PanScrollView. Initialize copies the summaries, sizes a pool
 * of reusable rows to fit the panel's clip height, and spawns the first rows. SpawnItem binds a
 * pooled row to a data index and records it in Items. The grid then orders rows by that index, so
 * they appear in data order.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;

public class GuildListScrollView : PanScrollView<GuildSummary, GuildListScrollViewItem>
{
    public override void Initialize(List<GuildSummary> data)
    {
        Data = new List<GuildSummary>(data);
        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // Rows that fit the clip height plus AdditionalItemCount spares on each side; e.g. a clip
        // of 400, a cell of 80 and 2 spares give 5 + 4 = 9.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight/ItemHeight) + AdditionalItemCount*2;
        InitialPoolSize = VisibleItemCount;
        InitializeItems();
        // Rows are sorted by their data index, not by spawn order or object name.
        Grid.onCustomSort = (transform1, transform2) =>
        {
            GuildListScrollViewItem item1 = transform1.GetComponent<GuildListScrollViewItem>();
            GuildListScrollViewItem item2 = transform2.GetComponent<GuildListScrollViewItem>();
            if (item1.Index > item2.Index) return 1;
            if (item1.Index < item2.Index) return -1;
            return 0;
        };
        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new Dictionary<int, GuildListScrollViewItem>();
        // Capped by the data count, so a short list spawns only as many rows as it has entries,
        // and an empty list spawns none.
        int initialPoolSize = Mathf.Min(InitialPoolSize, Data.Count);
        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, initialPoolSize);
        for (int i = 0; i < initialPoolSize; i++)
        {
            SpawnItem(i, false);
        }
        LastCreatedIndexTop = 0;
        // Rows 0 to initialPoolSize - 1 now exist, so the bottom marker sits one past the last
        // spawned index.
        LastCreatedIndexBottom = initialPoolSize;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        // Out-of-range indexes spawn nothing and report false to the caller.
        if (index < 0 || index >= Data.Count) return false;
        GuildListScrollViewItem newItem = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<GuildListScrollViewItem>();
        newItem.CreateItem(Data[index], index);
        newItem.gameObject.SetActive(true);
        if (!Items.ContainsKey(index)) Items.Add(index, newItem);
        if (reposition) Grid.repositionNow = true;

        return true;
    }

    protected override void RecycleItem(int index, bool reposition)
    {
        // Indexes with no live row are ignored before the base class recycles.
        if (!Items.ContainsKey(index)) return;
        base.RecycleItem(index, reposition);
    }
}
