using System;
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.General.MailboxData;
using UnityEngine;

public class InboxMessageScrollView : PanScrollView<MailSummary, InboxMessageScrollViewItem>
{
    public void Start()
    {
    }

    /// <summary>
    /// Calculate and set item sizes and clipping size. Also register for onCustomSort event.
    /// Actual initializing is in InitializeItems.
    /// </summary>
    /// <param name="data"></param>
    public override void Initialize(List<MailSummary> data)
    {
        // Copies the incoming list so later removals from the scroll view's data do not alter the
        // caller's list.
        Data = new List<MailSummary>(data);

        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // Pool covers the rows that fit in the clip region plus a margin above and below; e.g.
        // clip 400, cell 100, AdditionalItemCount 2 gives 4 + 4 = 8 items.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;

        InitializeItems();

        // Orders grid children by data index, not by sibling order, so recycled items that are
        // reparented in any order still lay out in list order.
        Grid.onCustomSort = (transform1, transform2) =>
                                {
                                    var component1 = transform1.GetComponent<InboxMessageScrollViewItem>();
                                    var component2 = transform2.GetComponent<InboxMessageScrollViewItem>();
                                    if (component1.Index > component2.Index)
                                    {
                                        return 1;
                                    }
                                    if (component1.Index < component2.Index)
                                    {
                                        return -1;
                                    }
                                    return 0;
                                };

        // Set last so nothing treats the view as ready before the items and sorter exist.
        IsInitialized = true;
    }

    /// <summary>
    /// Initialize the first InitialPoolSize visible items.
    /// </summary>
    public override void InitializeItems()
    {
        Items = new Dictionary<int, InboxMessageScrollViewItem>();

        // Never spawns more items than there is data; with an empty list the pool size is zero and
        // no item is spawned.
        var poolSize = Mathf.Min(InitialPoolSize, Data.Count);

        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, poolSize);

        // Init pool size of visible items.
        for (var i = 0; i < poolSize; i++)
        {
            SpawnItem(i, false);
        }

        LastCreatedIndexTop = 0;
        // Bottom is exclusive: it is the index of the next item to create below the spawned range.
        LastCreatedIndexBottom = poolSize;
    }

    /// <summary>
    /// Spawns, sets, and positions an item to the specified index.
    /// </summary>
    /// <param name="index"> Index of item.</param>
    /// <param name="reposition"> Bool used to trigger repositon of objects. This can be set to false if
    /// you are pooling multiple items and only want to reposition after the last.
    /// </param>
    public override bool SpawnItem(int index, bool reposition = true)
    {
        // Out-of-range indices are refused with false, so callers can scroll past either end
        // without spawning anything.
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }

        var item = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<InboxMessageScrollViewItem>();

        // Set item data
        item.CreateItem(Data[index], index);

        item.gameObject.SetActive(true);

        // Keeps the first item registered for an index; a second spawn for the same index is not
        // added to the map.
        if (!Items.ContainsKey(index))
        {
            Items.Add(index, item);
        }

        // Reposition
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

        // Pictures are cleared before the item returns to the pool, so a reused row never shows
        // the previous sender's avatar.
        Items[index].FBUserPicture.mainTexture = null;
        Items[index].CharacterPicture.spriteName = null;

        base.RecycleItem(index, reposition);
    }
}
