/*
 * Pooled scroll view that lists claimable reward gifts, newest first. Initialize copies the data,
 * sizes the pool from the clip height, spawns the first rows and installs a sort on the grid.
 * SpawnItem and RecycleItem keep Items, which maps a data index to its spawned row.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using UnityEngine;

public class UserRewardClaimGiftScrollView : PanScrollView<UserRewardWrapper, UserRewardGiftScrollViewItem>
{
    public override void Initialize(List<UserRewardWrapper> data)
    {
        // The list is copied, so later changes to the caller's list do not change Data.
        Data = new List<UserRewardWrapper>(data);
        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // With a clip height of 400, a cell height of 100 and AdditionalItemCount 2, this gives 4
        // + 4 = 8 rows.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;

        InitializeItems();

        // Returns -1 when the first row is newer, so the grid places the most recent CreatedTime
        // first; equal times compare as 0.
        Grid.onCustomSort = (t1, t2) => {
            var item1 = t1.GetComponent<UserRewardGiftScrollViewItem>();
            var item2 = t2.GetComponent<UserRewardGiftScrollViewItem>();

            if (item1.UserRewardWrapper.CreatedTime > item2.UserRewardWrapper.CreatedTime)
            {
                return -1;
            }
            if (item1.UserRewardWrapper.CreatedTime == item2.UserRewardWrapper.CreatedTime)
            {
                return 0;
            }
            return 1;
        };
        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new Dictionary<int, UserRewardGiftScrollViewItem>();
        // The pool is capped by the data size: 8 visible rows but 3 rewards create only 3.
        var initializeCount = Mathf.Min(InitialPoolSize, Data.Count);
        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, initializeCount);
        for (int i = 0; i < initializeCount; i++)
        {
            SpawnItem(i, false);
        }
        LastCreatedIndexTop = 0;
        // The bottom index is one past the last created row.
        LastCreatedIndexBottom = initializeCount;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        // An out-of-range index spawns nothing and returns false.
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }
        var item = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<UserRewardGiftScrollViewItem>();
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

        // The picture is cleared before the row returns to the pool, so a reused row does not show
        // the previous sender's avatar.
        Items[index].ProfilePicture.mainTexture = null;

        base.RecycleItem(index, reposition);
    }
}
