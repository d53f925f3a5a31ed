/*
 * A chat list that builds item objects only for messages near the visible area, taking them from a
 * shared object pool. Initialize copies the messages, sizes the pool from the panel and cell
 * heights, spawns the first items and sets a grid sort by message index. SpawnItem fills one
 * pooled item for a message index, and RecycleItem passes only tracked indices to the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Scripts.Models;
using Assets.Dranolio.PanScrollView;

public class ChatScrollView : PanScrollView<ChatMessage, ChatScrollViewItem>
{
    public override void Initialize(List<ChatMessage> data)
    {
        Data = new List<ChatMessage>(data);
        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // For example, a clip height of 400 with cells 50 high and AdditionalItemCount 2 gives 8 +
        // 2 * 2 = 12 items.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;
        InitializeItems();
        // Grid children are ordered by their message index rather than by sibling order.
        Grid.onCustomSort = (transform1, transform2) =>
        {
            var comp1 = transform1.GetComponent<ChatScrollViewItem>();
            var comp2 = transform2.GetComponent<ChatScrollViewItem>();
            
            if (comp1.Index > comp2.Index)
            {
                return 1;
            }

            if (comp1.Index < comp2.Index)
            {
                return -1;
            }

            return 0;
        };
        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new Dictionary<int, ChatScrollViewItem>();
        // With fewer messages than the pool size, only one item per message is spawned, and zero
        // messages spawns none.
        var spawnCount = Mathf.Min(InitialPoolSize, Data.Count);

        Assets.Dranolio.PanObjectPool.PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, spawnCount);
        for (var i = 0; i < spawnCount; ++i)
        {
            SpawnItem(i, false);   
        }
        LastCreatedIndexTop = 0;
        // The bottom marker is one past the last spawned index.
        LastCreatedIndexBottom = spawnCount;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }
        var item = Assets.Dranolio.PanObjectPool.PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<ChatScrollViewItem>();
        item.CreateItem(Data[index], index);
        item.gameObject.SetActive(true);
        
        // Only the first item spawned for an index is recorded in Items.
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
    /// <summary>
    /// Indices with no tracked item are ignored instead of being passed to the base class.
    /// </summary>
    protected override void RecycleItem(int index, bool reposition)
    {
        if(!Items.ContainsKey(index))
        {
            return;
        }
        base.RecycleItem(index, reposition);
    }
}
