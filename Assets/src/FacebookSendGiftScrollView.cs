/*
 * Scrollable list of reward wrappers. Rows come from an object pool only for the visible span plus
 * a margin, are bound to their data index and ordered by it, and lose their profile picture when
 * recycled.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using UnityEngine;

public class FacebookSendGiftScrollView : PanScrollView<UserRewardWrapper, UserRewardGiftScrollViewItem>
{
        public override void Initialize(List<UserRewardWrapper> data)
        {
            // Copying the list means later changes to the caller's list do not shift the indices.
            Data = new List<UserRewardWrapper>(data);
            ItemHeight = Grid.cellHeight;
            ClippingHeight = Panel.baseClipRegion.w;
            // For example, clip height 420 and cell height 100 floor to 4; adding
            // AdditionalItemCount 1 twice gives 6.
            VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
            InitialPoolSize = VisibleItemCount;
            InitializeItems();
            Grid.onCustomSort = (transform1, transform2) =>
            {
                var item1 = transform1.GetComponent<UserRewardGiftScrollViewItem>();
                var item2 = transform2.GetComponent<UserRewardGiftScrollViewItem>();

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
            Items = new Dictionary<int, UserRewardGiftScrollViewItem>();
            // Capped by the data count, so no row is spawned past the end.
            int size = Mathf.Min(InitialPoolSize, Data.Count);

            PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, size);

            for (int i = 0; i < size; i++)
            {
                SpawnItem(i, false);
            }

            LastCreatedIndexTop = 0;
            LastCreatedIndexBottom = size;
        }

        public override bool SpawnItem(int index, bool reposition = true)
        {
            // An out-of-range index returns false, so spawning stops at either end.
            if (index < 0 || index >= Data.Count)
                return false;

            var item =
                PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent
                    <UserRewardGiftScrollViewItem>();

            item.CreateItem(Data[index], index);
            item.gameObject.SetActive(true);

            if (!Items.ContainsKey(index))
                Items.Add(index, item);

            // The initial fill passes false and skips repositioning after each item.
            if (reposition)
                Grid.repositionNow = true;

            return true;
        }

        protected override void RecycleItem(int index, bool reposition)
        {
            if (!Items.ContainsKey(index))
                return;

            // Clearing the texture stops a reused row from showing the previous picture.
            Items[index].ProfilePicture.mainTexture = null;

            base.RecycleItem(index, reposition);
        }
    
}
