/*
 * Scrollable list of Facebook friends who played the game. It takes from a pool only enough rows
 * to fill the clip area plus a margin, binds each row to a data index and keeps it in Items under
 * that index. The grid orders rows by data index, and each recycled row drops its profile texture
 * before going back to the pool.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using UnityEngine;

public class FacebookFriendScrollView : PanScrollView<FacebookFriendWhoPlayedGameInfos, FacebookFriendScrollViewItem>
{
        public override void Initialize(List<FacebookFriendWhoPlayedGameInfos> data)
        {
            Data = new List<FacebookFriendWhoPlayedGameInfos>(data);
            ItemHeight = Grid.cellHeight;
            ClippingHeight = Panel.baseClipRegion.w;
            // For example, clip height 500, cell height 100 and AdditionalItemCount 2 give 5 + 4 =
            // 9 rows.
            VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
            InitialPoolSize = VisibleItemCount;
            InitializeItems();
            // Sorting by Index keeps rows in data order, whatever order the pooled objects were
            // spawned in.
            Grid.onCustomSort = (transform1, transform2) =>
            {
                var item1 = transform1.GetComponent<FacebookFriendScrollViewItem>();
                var item2 = transform2.GetComponent<FacebookFriendScrollViewItem>();

                if (item1.Index > item2.Index)
                    return 1;
                else if (item1.Index < item2.Index)
                    return -1;
                else
                    return 0;
            };
            
            IsInitialized = true;
        }

        public override void InitializeItems()
        {
            Items = new Dictionary<int, FacebookFriendScrollViewItem>();
            // With fewer friends than visible rows, only that many rows are created; an empty list
            // creates a pool of size zero and no rows.
            int size = Mathf.Min(InitialPoolSize, Data.Count);

            PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, size);

            for (int i = 0; i < size; i++)
            {
                SpawnItem(i, false);
            }

            LastCreatedIndexTop = 0;
            // The bottom index is exclusive: the next row to spawn below is at index size.
            LastCreatedIndexBottom = size;
        }

        public override bool SpawnItem(int index, bool reposition = true)
        {
            // An out-of-range index returns false without spawning anything.
            if (index < 0 || index >= Data.Count)
                return false;

            var item =
                PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent
                    <FacebookFriendScrollViewItem>();

            item.CreateItem(Data[index], index);
            item.gameObject.SetActive(true);

            // An index already in Items keeps its first entry.
            if (!Items.ContainsKey(index))
                Items.Add(index, item);

            if (reposition)
                Grid.repositionNow = true;

            return true;
        }

        protected override void RecycleItem(int index, bool reposition)
        {
            if (!Items.ContainsKey(index))
                return;

            Items[index].ProfilePicture.mainTexture = null;

            base.RecycleItem(index, reposition);
        }
    
}
