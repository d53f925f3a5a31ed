/*
 * Scrolls a list of achievements using pooled item objects. Initialize copies the data, works out
 * how many rows fit from the grid cell height and panel clip height, and spawns that many items
 * from a pool. It also sorts the grid's children by their data index. SpawnItem places one item
 * for one valid index.
 */
using System.Collections.Generic;
using Assets.Dranolio.PanObjectPool;
using Assets.Dranolio.PanScrollView;
using LegendaryLibrary.Models.General.AchievementsData;
using UnityEngine;

public class GoalsScrollView : PanScrollView<BaseAchievement, GoalsScrollViewItem>
{
    public void Start ()
    {
        
    }

    public override void Initialize(List<BaseAchievement> data)
    {
        // The list is copied, so clearing the controller's list on logout does not empty Data.
        Data = new List<BaseAchievement>(data);
        ItemHeight = Grid.cellHeight;

        ClippingHeight = Panel.baseClipRegion.w ;
        // For example, a clip height of 600 with 100-high cells fits 6 rows; with
        // AdditionalItemCount 2 that gives 10 items.
        VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount*2;
        InitialPoolSize = VisibleItemCount ;

        InitializeItems();
        // Children are ordered by data Index, ascending, rather than by the order they were
        // spawned from the pool.
        Grid.onCustomSort = (transform1, transform2) => {
            var t1 = transform1.GetComponent<GoalsScrollViewItem>();
            var t2 = transform2.GetComponent<GoalsScrollViewItem>();
            if (t1.Index > t2.Index) {
                return 1;
            }

            if (t1.Index < t2.Index) {
                return -1;
            }
            return 0;
        };

        IsInitialized = true;
    }

    public override void InitializeItems()
    {
        Items = new Dictionary<int, GoalsScrollViewItem>();

        PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, InitialPoolSize);

        // With a pool of 10 and only 4 achievements, just 4 items are spawned.
        var numItemsToCreate = Mathf.Min(InitialPoolSize, Data.Count);
        Log.Warning("ITEM COUNT: "+ numItemsToCreate);
        for (var i = 0; i < numItemsToCreate; i++)
        {
            SpawnItem(i, false);
        }

        LastCreatedIndexTop = 0;
        // The bottom marker is exclusive: it is the first index not yet spawned.
        LastCreatedIndexBottom = numItemsToCreate;
    }

    public override bool SpawnItem(int index, bool reposition = true)
    {
        // An out-of-range index, including any index when Data is empty, returns false and spawns
        // nothing.
        if (index < 0 || index >= Data.Count)
        {
            return false;
        }

        var newItem = PanObjectPoolManager.Spawn<Transform>(ScrollViewItemPrefab, Grid.transform).GetComponent<GoalsScrollViewItem>();
        newItem.CreateItem(Data[index], index);
        newItem.gameObject.SetActive(true);
       //controle
        if (!Items.ContainsKey(index)) {
            Items.Add(index, newItem);
        }

        if (reposition)
        {
            // The flag asks the grid to reposition rather than doing it at once, and
            // InitializeItems passes false to skip it.
            Grid.repositionNow = true;
        }

        return true;
    }
     

}
