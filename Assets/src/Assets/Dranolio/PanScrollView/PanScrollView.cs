using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Dranolio.PanLog;
using Assets.Dranolio.PanObjectPool;
using UnityEngine;

namespace Assets.Dranolio.PanScrollView
{
    /// <summary>
    /// Scroll View that renders only necessary items according to it's good perfomance with effective memory usage.
    /// </summary>
    /// <typeparam name="TData">The type of the data that is used by children of this class.</typeparam>
    /// <typeparam name="TItem">The type of the item that is used by children of this class.</typeparam>
    public abstract class PanScrollView<TData, TItem> : MonoBehaviour
        where TItem : PanScrollViewItem<TData>
    {
        /// <summary>
        /// The scroll view item prefab.
        /// </summary>
        public Transform ScrollViewItemPrefab;

        /// <summary>
        /// The additional items rendered besides the visible ones.
        /// Should be 2 as default.
        /// </summary>
        public int AdditionalItemCount = 2;

        /// <summary>
        /// Total item count that shouldn't be more than Dictionary.MAX_SIZE.
        /// </summary>
        [HideInInspector]
        public int VisibleItemCount;

        /// <summary>
        /// Item height multiplier for scroll animation.
        /// </summary>
        public float ItemHeightMultiplier = 1.5f;

        /// <summary>
        /// The grid.
        /// </summary>
        public UIGrid Grid;

        /// <summary>
        /// The panel.
        /// </summary>
        public UIPanel Panel;

        /// <summary>
        /// The draggable panel.
        /// </summary>
        public UIScrollView DraggablePanel;

        public Dictionary<int, TItem> Items;

        protected readonly PanLog.PanLog Log = new PanLog.PanLog("PanScrollView", DebugLevels.Error);

        protected float ItemHeight;
        protected float ClippingHeight;
        protected List<TData> Data;
        protected int InitialPoolSize;
        protected int LastCreatedIndexTop;
        protected int LastCreatedIndexBottom;

        private int _firstIndex;
        private int _lastIndex;
        private Vector2 _initialPanelClipOffsetPosition;
        private Vector2 _initialPanelTransformPosition;
        private Vector2 _initialGridTransformPosition;

        public event Action ReadyToUpdateData;

        /// <summary>
        /// Determines whether this instance is going downwards.
        /// </summary>
        public bool IsGoingDownwards
        {
            get { return DraggablePanel.currentMomentum.y > 0; }
        }

        public bool IsInitialized { get; set; }

        private void Awake()
        {
            _initialPanelClipOffsetPosition = Panel.clipOffset;
            _initialPanelTransformPosition = Panel.transform.localPosition;
            _initialGridTransformPosition = Grid.transform.localPosition;
        }

        /// <summary>
        /// Initialize scroll view with data list Items will be loaded into scroll.
        /// </summary>
        /// <param name="data"> List of TData type data</param>
        public virtual void Initialize(List<TData> data)
        {
            Log.Warning("INITIALIZE SCROLL!!!");

            Data = new List<TData>(data);

            ItemHeight = Grid.cellHeight;
            ClippingHeight = Panel.baseClipRegion.w; //Only vertical
            // Rows are the rows that fit the clip height plus a margin on both sides, e.g. 400 /
            // 100 + 2 * 2 = 8.
            VisibleItemCount = Mathf.FloorToInt(ClippingHeight / ItemHeight) + AdditionalItemCount * 2;
            InitialPoolSize = VisibleItemCount;

            PanObjectPoolManager.CreatePool(ScrollViewItemPrefab, InitialPoolSize);
            InitializeItems();
          
            // The grid orders rows by their data Index, not by child order, so reused pool objects
            // still appear in data order.
            Grid.onCustomSort =
                       (t1, t2) =>
                       {
                           var c1 = t1.GetComponent<TItem>();
                           var c2 = t2.GetComponent<TItem>();

                           if (c1.Index > c2.Index)
                           {
                               return 1;
                           }

                           if (c1.Index < c2.Index)
                           {
                               return -1;
                           }

                           return 0;
                       };

            IsInitialized = true;
        }

        #region Updating

        /// <summary>
        /// Handle updating first index and last index from Panel's clip offset on each fixed update.
        /// </summary>
        public void FixedUpdate()
        {
            var clipOfffsetY = Mathf.Abs(Panel.clipOffset.y);

            // First and last visible rows come from the scroll offset, e.g. offset 250, clip 400
            // and row height 100 give rows 2 to 6.
            var firstIndex = Mathf.FloorToInt(clipOfffsetY / ItemHeight);
            var lastIndex = Mathf.FloorToInt((clipOfffsetY + ClippingHeight) / ItemHeight);

            if (firstIndex != _firstIndex)
            {
                FirstIndexChanged(firstIndex, IsGoingDownwards);
            }

            if (lastIndex != _lastIndex)
            {
                LastIndexChanged(lastIndex, !IsGoingDownwards);
            }
        }

        /// <summary>
        /// Scripts go this methods when firstIndex got change.
        /// </summary>
        /// <param name="firstIndex"> Value of Clipped panel</param>
        private void FirstIndexChanged(int firstIndex, bool isGoingDownwards)
        {
            _firstIndex = firstIndex;
            if (isGoingDownwards)
            {
                // Rows are spawned down to AdditionalItemCount past the last visible row, and
                // never past Data.Count.
                var targetIndex = (_lastIndex + AdditionalItemCount + 1);

                Log.Warning("LAST INDEX BOTTOM: " + LastCreatedIndexBottom + " --- TARGET: " + targetIndex + " LAST INDEX :" + _lastIndex);

                //Index has to be minimum then targetIndex and  Data.Count
                while (LastCreatedIndexBottom < Mathf.Min(targetIndex, Data.Count))
                {
                    Log.Warning("REMOVE: " + (LastCreatedIndexBottom + VisibleItemCount - 1) + " -- ADD: " + (LastCreatedIndexTop + 1) + " Visible : " + VisibleItemCount);
                    //Remove items from Top then reposition.

                    RecycleItem(LastCreatedIndexBottom - VisibleItemCount, true);

                    // The grid is shifted by ItemHeight / (ClippingHeight / ItemHeightMultiplier)
                    // on each step so that the reposition does not make the view jump.
                    Grid.transform.position = new Vector3(Grid.transform.position.x, Grid.transform.position.y - ItemHeight / (ClippingHeight / ItemHeightMultiplier), Grid.transform.position.z);
                    LastCreatedIndexTop += 1;

                    if (SpawnItem(LastCreatedIndexBottom, true))
                    {
                        // The bottom bound moves only when a row really spawned, which ends the
                        // loop at the end of the data.
                        LastCreatedIndexBottom += 1;
                    }

                    if (LastCreatedIndexBottom <= (_lastIndex + AdditionalItemCount))
                    {
                        if (ReadyToUpdateData != null)
                        {
                            ReadyToUpdateData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scripts go this methods when lastIndex got change.
        /// </summary>
        /// <param name="lastIndex"> Value of Clipped panel</param>
        private void LastIndexChanged(int lastIndex, bool isGoingUpwards)
        {
            _lastIndex = lastIndex;
            if (isGoingUpwards)
            {
                var targetIndex = Mathf.Max(_firstIndex - AdditionalItemCount, 0);

                Log.Warning("LAST INDEX TOP: " + LastCreatedIndexTop + " --- TARGET: " + targetIndex +
                            " FIRST INDEX :" + _firstIndex);

                //Index has to be minimum then targetIndex and  Data.Count
                while (LastCreatedIndexTop > Mathf.Max(targetIndex, 0))
                {
                    Log.Warning("REMOVE: " + (LastCreatedIndexTop + VisibleItemCount - 1) + " -- ADD: " +
                                (LastCreatedIndexTop - 1) + " Visible : " + VisibleItemCount);
                    //Remove items from Bottom then reposition.
                    RecycleItem(LastCreatedIndexTop + VisibleItemCount - 1, true);
                    Grid.transform.position = new Vector3(Grid.transform.position.x, Grid.transform.position.y + ItemHeight / (ClippingHeight / ItemHeightMultiplier), Grid.transform.position.z);
                    LastCreatedIndexBottom -= 1;

                    // The top index is decremented before it is passed in, so the row spawned is
                    // the one just above the old top.
                    SpawnItem(LastCreatedIndexTop -= 1, true);
                }
            }
        }

        /// <summary>
        /// Update current data with Index.
        /// </summary>
        /// <param name="data">All data list that will be updated</param>
        public void UpdateData(List<TData> data)
        {
            for (var i = 0; i < data.Count; i++)
            {
                if (Data == null)
                {
                    Data = new List<TData>();
                }

                // The incoming data is inserted in front of the existing data and keeps its own
                // order.
                Data.Insert(i, data[i]);
            }
        }
        /// <summary>
        /// Return all data to a new list.
        /// </summary>
        public List<TData> ReturnAllDataToList()
        {
            return Data == null ? new List<TData>() : Data.ToList();
        }

        #endregion


        #region Interact With Items

        /// <summary>
        ///  Create the maximum amount of items that will be registered to list
        /// </summary>
        public virtual void InitializeItems()
        {
            Items = new Dictionary<int, TItem>();
            var itemCount = Mathf.Min(InitialPoolSize, Data.Count);
            Log.Warning("ITEM COUNT: " + itemCount);
            for (var i = 0; i < itemCount; i++)
            {
                SpawnItem(i, false);
            }

            LastCreatedIndexTop = 0;
            // Bottom is exclusive: it is the first data index that has no row yet.
            LastCreatedIndexBottom = itemCount;
        }

        /// <summary>
        /// Creates new item and register it to Item List and to Grid container
        /// </summary>
        /// 
        /// <param name="index"> Index is a key value of created item </param>
        public virtual bool SpawnItem(int index, bool reposition = true)
        {
            if (index < 0 || index >= Data.Count)
            {
                return false;
            }

            var newItem = PanObjectPoolManager.Spawn(ScrollViewItemPrefab, Grid.transform)
                .GetComponent<TItem>();

            newItem.CreateItem(Data[index], index);

            // If a row already has this index, the new object is not tracked in Items and will not
            // be recycled through it.
            if (!Items.ContainsKey(index))
            {
                Items.Add(index, newItem);
            }

            if (reposition)
            {
                Grid.repositionNow = true;
            }
            return true;
        }


        public void ClearData()
        {
          Data = new List<TData>();
        
        }
        
        /// <summary>
        /// Reset all items
        /// </summary>
        public void Reset()
        {
            if (Items == null)
            {
                return;
            }

            PanObjectPoolManager.RecycleAll(ScrollViewItemPrefab);
            InitializeItems();

            DraggablePanel.DisableSpring();
            DraggablePanel.currentMomentum = Vector3.zero;
            Panel.clipOffset = _initialPanelClipOffsetPosition;
            Panel.transform.localPosition = _initialPanelTransformPosition;
            Grid.transform.localPosition = _initialGridTransformPosition;
            Grid.repositionNow = true;
        }

        /// <summary>
        /// Try to remove item with specific Index
        /// </summary>
        /// <param name="targetIndex">Index of wanted to be deleted Item</param>
        public bool RemoveItem(int targetIndex)
        {
            Log.Write("REMOVE ITEM & DATA: " + targetIndex +" Last Created Index Bottom :"+ LastCreatedIndexBottom);

            // Later rows are filled again with the shifted data, and the row that falls past the
            // new end is recycled.
            Data.RemoveAt(targetIndex);

            for (int i = targetIndex; i < LastCreatedIndexBottom; i++)
            {
                if (Data.Count <= i)
                {
                    RecycleItem(i, true);
                    // With fewer rows than fill the view, the scroll position is updated so the
                    // view does not stay scrolled past the content.
                    if ((Items.Count) < (VisibleItemCount - AdditionalItemCount - 1))
                    {
                        DraggablePanel.UpdatePosition();
                    }
                    break;
                }

                if (Items.ContainsKey(i))
                {
                    Items[i].PopulateItem(Data[i]);
                }
            }
            return true;
        }

        /// <summary>
        /// Delete targeted item from Grid
        /// </summary>
        /// <param name="index">Index of item that wanted to be deleted</param>
        /// <param name="reposition">Should the layout be repositioned</param>
        protected virtual void RecycleItem(int index, bool reposition)
        {
            // A missing index is ignored, so recycling outside the spawned range does nothing.
            if (!Items.ContainsKey(index))
            {
                return;
            }

            Log.Write("REMOVE ITEM: " + index);

            var item = Items[index];
            PanObjectPoolManager.Recycle(item);

            Items.Remove(index);

            if (reposition)
            {
                Grid.repositionNow = true;
            }
        }
        #endregion


    }
}
