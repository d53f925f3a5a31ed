/*
 * A virtualised, pooled scroll list of guild member rows. Initialize copies the member list and
 * sizes the pool from the grid cell height and the panel clip height. InitializeItems then
 * pre-spawns that many rows, keyed in Items by their data index. A custom grid sort keeps rows in
 * data order. Recycled rows have their avatar images cleared before the base class takes them
 * back.
 */
using System.Collections.Generic;
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
public class GuildProfilePlayerScrollView : PanScrollView<GuildMemberSummary, GuildProfilePlayerScrollViewItem>
{
    public override void Initialize(List<GuildMemberSummary> data)
    {
        // Copy the list so later changes to the caller's list do not affect the view.
        Data = new List<GuildMemberSummary>(data);
        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // For example, a clip height of 400, a cell height of 100 and an AdditionalItemCount of 2
        // give 4 + 4 = 8 rows.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;
        InitializeItems();
        // Pooled rows can be spawned or reused in any order, so the grid orders them by data Index
        // rather than by hierarchy position.
        Grid.onCustomSort = delegate (Transform transform1, Transform transform2)
        {
            GuildProfilePlayerScrollViewItem item1 = transform1.GetComponent<GuildProfilePlayerScrollViewItem>();
            GuildProfilePlayerScrollViewItem item2 = transform2.GetComponent<GuildProfilePlayerScrollViewItem>();

            if (item1.Index > item2.Index)
            {
                return 1;
            }
            else if (item1.Index < item2.Index)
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
        Items = new Dictionary<int, GuildProfilePlayerScrollViewItem>();

        // Never more rows than data; an empty list creates a pool of zero and spawns nothing.
        int amountToCreate = Mathf.Min(InitialPoolSize, Data.Count);

        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, amountToCreate);

        for (int linear = 0; linear < amountToCreate; linear++)
        {
            SpawnItem(linear, false);
        }

        LastCreatedIndexTop = 0;
        // The bottom mark is the next index to create, so for 8 rows it is 8 while indices 0 to 7
        // exist.
        LastCreatedIndexBottom = amountToCreate;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        // Indices outside the data range spawn nothing and report false.
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }

        GuildProfilePlayerScrollViewItem item = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<GuildProfilePlayerScrollViewItem>();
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
        if (!Items.ContainsKey(index)) return;

        // Clears the avatar images so a row reused for another member does not briefly show this
        // member's pictures.
        Items[index].FBUserPicture.mainTexture = null;
        Items[index].CharacterPicture.spriteName = null;

        base.RecycleItem(index, reposition);
    }
}
