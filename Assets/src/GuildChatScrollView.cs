/*
 * Shows chat messages in a pooled scroll view that only creates enough items to fill the visible
 * area. Initialize copies the message list, sizes the pool from the panel's clip height and the
 * grid's cell height, spawns the first items, and installs a grid sort by data index. SpawnItem
 * binds a pooled object to one message and tracks it by index in Items. RecycleItem returns early
 * for indices that are not tracked.
 */
using Assets.Scripts.Models;
using UnityEngine;

public class GuildChatScrollView : Assets.Dranolio.PanScrollView.PanScrollView<ChatMessage, ChatScrollViewItem>
{
    public override void Initialize(System.Collections.Generic.List<ChatMessage> data)
    {
        Data = new System.Collections.Generic.List<ChatMessage>(data);

        // Calculate how many items are in view and instantiate items
        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // Example: clip height 400 and cell height 50 give 8 rows; with AdditionalItemCount 2, two
        // spare items are added on each side, so 12 items in total.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;

        // Initialize items
        InitializeItems();

        // Sort the grid immediately since you always see the newest messages
        Grid.onCustomSort = (transform1, transform2) =>
        {
            var action = transform1.GetComponent<ChatScrollViewItem>();
            var comparison = transform2.GetComponent<ChatScrollViewItem>();

            // Ascending order by data index, so message 0 is placed first in the grid; equal
            // indices compare as 0.
            if (action.Index > comparison.Index)
            {
                return 1;
            }
            else if (action.Index < comparison.Index)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        };

        IsInitialized = true;
    }
    public override void InitializeItems()
    {
        Items = new System.Collections.Generic.Dictionary<int, ChatScrollViewItem>();

        // Instantiate the smallest amount of items that we can
        int instantiateAmount = Mathf.Min(InitialPoolSize, Data.Count);

        // Create new pool and instantiate
        Assets.Dranolio.PanObjectPool.PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, instantiateAmount);

        // The pool may be smaller than the view when there are few messages, e.g. 3 messages spawn
        // only 3 items.
        for (var i = 0; i < instantiateAmount; i++)
        {
            SpawnItem(i, false);
        }

        LastCreatedIndexTop = 0;
        // Set to the spawned count, which is one past the last spawned index: 12 items cover
        // indices 0 to 11 and give 12.
        LastCreatedIndexBottom = instantiateAmount;
    }
    public override bool SpawnItem(int index, bool reposition = true)
    {
        // If the index is out of range of the data stored
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }

        // Spawn item
        GameObject gameObject = Assets.Dranolio.PanObjectPool.PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).gameObject;
        ChatScrollViewItem scrollViewItem = gameObject.GetComponent<ChatScrollViewItem>();

        // Configure item
        scrollViewItem.CreateItem(Data[index], index);
        scrollViewItem.gameObject.SetActive(true);

        // For an index already tracked, Items keeps the earlier item, and the newly spawned object
        // stays active without being recorded.
        if (!Items.ContainsKey(index))
        {
            Items.Add(index, scrollViewItem);
        }

        // InitializeItems passes false, so its spawns leave repositionNow unchanged.
        if (reposition)
        {
            Grid.repositionNow = true;
        }

        return true;
    }
    protected override void RecycleItem(int index, bool reposition)
    {
        // Indices with no tracked item are skipped before the base recycling runs.
        if (!Items.ContainsKey(index))
        {
            return;
        }

        base.RecycleItem(index, reposition);
    }
}
