/*
 * Pooled scroll view of guild members: it creates only as many rows as fit the clipping area plus
 * spare rows, keys them by data index, and clears their pictures before they go back to the pool.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.Documents.Guild;
using UnityEngine;

public class GuildPlayerListScrollView : PanScrollView<GuildMemberSummary, GuildProfilePlayerScrollViewItem>
{
    public override void Initialize(List<GuildMemberSummary> data)
    {
        Data = new List<GuildMemberSummary>(data);

        ItemHeight = Grid.cellHeight;
        ClippingHeight = Panel.baseClipRegion.w;
        // For example, a 600-high clip with 100-high cells and two additional items gives 6 + 4 =
        // 10 rows.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
        InitialPoolSize = VisibleItemCount;

        InitializeItems();

        // Orders rows by data index, so the grid shows members in list order whatever order the
        // pooled objects were spawned in.
        Grid.onCustomSort = (Transform transform1, Transform transform2) =>
        {
            var firstItem = transform1.GetComponent<GuildProfilePlayerScrollViewItem>();
            var secondItem = transform2.GetComponent<GuildProfilePlayerScrollViewItem>();
            if (firstItem.Index > secondItem.Index)
                return 1;
            if (firstItem.Index < secondItem.Index)
                return -1;

            return 0;
        };

        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new Dictionary<int, GuildProfilePlayerScrollViewItem>();

        // Fewer members than visible rows means only one row per member is created.
        var loopCount = Mathf.Min(InitialPoolSize, Data.Count);

        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, loopCount);

        for (var i = 0; i < loopCount; i++)
        {
            SpawnItem(i, false);
        }

        LastCreatedIndexTop = 0;
        // Bottom is exclusive: with 10 rows created it is 10, the next index to spawn.
        LastCreatedIndexBottom = loopCount;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        if (index < 0 || index >= Data.Count)
            return false;

        var scrollItem = (PanObjectPoolManager.Spawn<Transform>(ScrollViewItemPrefab, Grid.transform)
            .GetComponent<GuildProfilePlayerScrollViewItem>()) as GuildProfilePlayerScrollViewItem;

        scrollItem.CreateItem(Data[index], index);

        scrollItem.gameObject.SetActive(true);

        // An index already in the map keeps its earlier row.
        if (!Items.ContainsKey(index))
            Items.Add(index, scrollItem);

        if (reposition)
            Grid.repositionNow = true;

        return true;
    }

    protected override void RecycleItem(int index, bool reposition)
    {
        if (Items.ContainsKey(index))
        {
            // A reused row therefore starts without the previous member's picture and character
            // sprite.
            Items[index].FBUserPicture.mainTexture = null;
            Items[index].CharacterPicture.spriteName = null;
            base.RecycleItem(index, reposition);
        }
    }
}
