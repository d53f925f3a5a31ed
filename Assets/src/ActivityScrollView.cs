/*
 * Shows an activity feed as a pooled scroll list that creates only about as many item objects as
 * fit in the panel, rather than one per entry. Initialize copies the data, works out that count
 * from the clip height and grid cell height, then spawns the first items from a pool. Spawned
 * items are kept in Items keyed by their data index. The grid sorts its children by that index, so
 * pooled objects always appear in data order. Recycling clears an item's pictures before the base
 * class takes it back.
 */
using System;
using System.Collections.Generic;
using LegendaryLibrary.Models.General.Activity;
using UnityEngine;

public class ActivityScrollView : Assets.Dranolio.PanScrollView.PanScrollView<ActivityFeedItem, ActivityScrollViewItem>
{
    public void Start()
    {
    }

    public override void Initialize(List<ActivityFeedItem> data)
    {
        // Copying the list means later changes to the caller's list do not alter what this view
        // shows.
        Data = new List<ActivityFeedItem>(data);
        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // Example: with a clip height of 600, a cell height of 100 and an AdditionalItemCount of
        // 2, the count is 6 + 2*2 = 10, giving spare items above and below the visible ones.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight/ItemHeight) + AdditionalItemCount*2;
        InitialPoolSize = VisibleItemCount;
        InitializeItems();

        // Pooled objects can be reused in any order, so the grid orders its children by the data
        // index each item holds and not by their order in the hierarchy.
        Grid.onCustomSort =
                                (Transform transform1, Transform transform2) =>
                                    {
                                        var item1 = transform1.GetComponent<ActivityScrollViewItem>();
                                        var item2 = transform2.GetComponent<ActivityScrollViewItem>();

                                        if (item1.Index > item2.Index)
                                        {
                                            return 1;
                                        }

                                        if (item1.Index < item2.Index)
                                        {
                                            return -1;
                                        }

                                        return 0;
                                    };

        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new Dictionary<int, ActivityScrollViewItem>();

        // With less data than the visible count (for example 3 entries and a count of 10), only 3
        // items are pooled and spawned.
        int initialPoolSize = Mathf.Min(InitialPoolSize, Data.Count);

        Assets.Dranolio.PanObjectPool.PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, initialPoolSize);

        for (var i = 0; i < initialPoolSize; i++)
        {
            // During the first fill the grid is not told to reposition after each spawn.
            SpawnItem(i, false);
        }

        LastCreatedIndexTop = 0;
        // The bottom index is one past the last spawned item; for 10 spawned items it is 10.
        LastCreatedIndexBottom = initialPoolSize;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        // An index outside the data range spawns nothing and returns false.
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }

        var item =
            Assets.Dranolio.PanObjectPool.PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent
                <ActivityScrollViewItem>();
        item.CreateItem(Data[index], index);
        item.gameObject.SetActive(true);

        if (!Items.ContainsKey(index))
        {
            Items.Add(index, item);
        }

        if (reposition)
        {
            Grid.repositionNow = true;
        }

        return true;
    }

    protected override void RecycleItem(int index, bool reposition)
    {
        if (!Items.ContainsKey(index))
        {
            return;
        }

        // The item's user picture and character sprite are cleared so a reused item does not still
        // show the previous entry's images.
        Items[index].FBUserPicture.mainTexture = null;
        Items[index].CharacterPicture.spriteName = null;
        base.RecycleItem(index, reposition);
    }
}
