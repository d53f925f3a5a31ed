/*
 * Virtualized scroll list for guild activity feed items. Initialize copies the data, sizes a pool
 * from how many rows fit in the panel, spawns that many pooled rows and installs a grid sort by
 * row index. Rows are then spawned and recycled by index through the PanScrollView base.
 */
using System;
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.General.Activity;
using UnityEngine;
using Object = UnityEngine.Object;

public class GuildActivitiesScrollView :PanScrollView<ActivityFeedItem, GuildActivitiesScrollViewItem>
{
	public override void Initialize (List<ActivityFeedItem> data)
	{
		Data = new List<ActivityFeedItem>(data);
		ItemHeight = Grid.cellHeight;
		ClippingHeight = Panel.baseClipRegion.w;
		// Rows that fit the clip height plus a margin at both ends. For example, clip 600, cell
		// 100 and AdditionalItemCount 2 give 6 + 4 = 10.
		VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
		InitialPoolSize = VisibleItemCount;
		InitializeItems();

		// Orders grid children by item Index ascending, so the layout follows data order rather
		// than spawn order.
		Grid.onCustomSort = (transform1, transform2) =>
		{
			var component1 = transform1.GetComponent<GuildActivitiesScrollViewItem>();
			var component2 = transform2.GetComponent<GuildActivitiesScrollViewItem>();

			if (component1.Index > component2.Index)
				return 1;

			return component1.Index < component2.Index ? -1 : 0;
		};
		IsInitialized = true;
	}
	
	public override void InitializeItems()
	{
		Items = new Dictionary<int, GuildActivitiesScrollViewItem>();
		
		var num = Mathf.Min(InitialPoolSize, Data.Count);

		PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, num);

		for (var index = 0; index < num; ++index) 
			SpawnItem(index, false);

		LastCreatedIndexTop = 0;
		// Bottom is one past the last spawned index; with 3 data items and a pool of 10 it is 3.
		LastCreatedIndexBottom = num;
	}

	public override bool SpawnItem (int index, bool reposition = true)
	{
		if (index < 0 || index >= Data.Count) return false;


		var scrollViewItem = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform).GetComponent<GuildActivitiesScrollViewItem>();
		scrollViewItem.CreateItem(Data[index], index);
		scrollViewItem.gameObject.SetActive(true);

		if (!Items.ContainsKey(index))
			Items.Add(index, scrollViewItem);

		if (reposition)
			Grid.repositionNow = true;

		return true;
	}

	protected override void RecycleItem(int index, bool reposition)
	{
		// Clears the avatar texture and sprite before the row returns to the pool, so a reused row
		// does not show the previous player's picture.
		if (!Items.ContainsKey(index)) return;

		Items[index].FBUserPicture.mainTexture = null;
		Items[index].CharacterPicture.spriteName = null;
		base.RecycleItem(index, reposition);
	}
}
