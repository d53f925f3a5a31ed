using System;
using System.Collections.Generic;
using UnityEngine;

public class VallarixSlider : MonoBehaviour {
	#region Serialized public fields
	// Direction of the slider, should be set at runtime
	public Directions Direction;
	// Indicates that slider is completely disabled in tap.
	public bool DisableTap;
	// Indicates that slider is completely disabled in drag.
	public bool DisableDrag;
	// Slider menu item container in the scene graph
	public VallarixSliderMenuItemContainer SliderMenuItemContainerScript;

	// Indicates that slider menu item should be scaled to have nice effect
	public bool ScaleCenteredItem;
	// Scale factor in case of ScaleCenteredItem is true
	public float CenteredItemScaleFactor;

	// If slider items are required to be generated, set it true
	public bool IsItemsGenerated;

	// Item
	public Transform ItemToBeGenerated;
	#endregion

	public float SlideFactor = 0.3f;
	#region Serialized properties
	public int SliderMenuItemSize;
	public int SliderMenuItemMargin;
	public int SliderMenuItemOffset;

	// Slider uses momentum in some cases, when drag finished it enables momentum, and next slides will be slided with momentum
	// this parameter stops momentum if drag speed is fewer than tis factor.
	public int MomentumThreshold;
	//  If true, first item will be centered from the very beginning
	public bool CenterSelectedItemFirst = true;
	#endregion
	
	int _selectedSliderMenuItem;
	
	// Delegates
	public delegate void VallarixSliderMenuItemDelegate(VallarixSliderMenuItem item);
	
	// Event subscription for OnDown, used for executing OnTap action of {SliderMenu,Card}Item instead of just centering
	public event VallarixSliderMenuItemDelegate SliderMenuItemSelected;
	
	// Event subscription for detecting that ActiveSliderMenu item changed
	public event VallarixSliderMenuItemDelegate CenteredSliderMenuItemChanged;

	#region Serialized properties
	// We keep menu items here
	public Dictionary<int, VallarixSliderMenuItem> SliderMenuItems { get; set; }

	// Keeps the integer index of selected item in index space of {SliderMenu,Card}Item
	public int SelectedSliderMenuItem {
		get { return _selectedSliderMenuItem; }
		set {
			_selectedSliderMenuItem = value;
			// Fires the selected event on every set, even when the value is the same. The index
			// must already be a key in SliderMenuItems.
			FireSliderMenuItemSelected(SliderMenuItems[_selectedSliderMenuItem]);
		}
	}

	// Active {SliderMenu,Card}Item instance consist of the value in the given index
	public VallarixSliderMenuItem ActiveSliderMenuItem { get { return SliderMenuItems[_selectedSliderMenuItem]; } }

	// Last SliderMenuItem centered on the screen
	public VallarixSliderMenuItem PreviousActiveSliderMenuItemOnScene { get; set; }
	public int SliderMenuItemCount { get; set; }
	
	VallarixSliderMenuItem _centeredSliderMenuItem;

	// Currently centered SliderMenuItem on the screen
	public VallarixSliderMenuItem CenteredSliderMenuItem {
		get { return _centeredSliderMenuItem; }
		set {
			PreviousActiveSliderMenuItemOnScene = _centeredSliderMenuItem;
			_centeredSliderMenuItem = value;
			
			// The changed event fires only when the centred item actually differs from the
			// previous one.
			if(PreviousActiveSliderMenuItemOnScene != _centeredSliderMenuItem) {
				FireCenteredSliderMenuItemChanged(_centeredSliderMenuItem);
			}
		}
	}
	#endregion
	
	#region Unity methods
	public void Awake()
	{
		// Any value set in the inspector is replaced at Awake.
		SlideFactor = LegendaryTeam.DragFactor;
		SliderMenuItemContainerScript = GetComponentInChildren<VallarixSliderMenuItemContainer>();
		// The layer is chosen again in OnEnable, because the window state can change while the
		// slider is inactive.
		if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Consul ||
		    LegendaryTeam.Instance.MainMenuController.ProfileScreenTransform.gameObject.activeInHierarchy) {
			gameObject.layer = LayerMask.NameToLayer("VallarixPluginLayer");
		} else {
			gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}

	private void OnEnable()
	{
		if (LegendaryTeam.Instance.CurrentWindow == LegendaryTeamWindows.Consul ||
		    LegendaryTeam.Instance.MainMenuController.ProfileScreenTransform.gameObject.activeInHierarchy) {
			gameObject.layer = LayerMask.NameToLayer("VallarixPluginLayer");
		} else {
			gameObject.layer = LayerMask.NameToLayer("Default");
		}
	}
	#endregion
	
	#region Public API methods
	// Menu needs to be registered to be listened and attach in the scene graph
	public void RegisterSliderMenuItem(VallarixSliderMenuItem item)
	{
		if(SliderMenuItems == null) {
			SliderMenuItems = new Dictionary<int, VallarixSliderMenuItem>();
		}
		
		// A duplicate index is ignored, so the first registered item wins and the count does not
		// change.
		if(SliderMenuItems.ContainsKey(item.Index))
			return;

		item.transform.parent = SliderMenuItemContainerScript.transform;
		
		SliderMenuItems.Add(item.Index, item);
			
		PlaceSliderMenuItem(item);
		SliderMenuItemCount++;

		if(IsItemsGenerated) {
			switch(Direction) {
				case Directions.Vertical:
					// An item counts as centred when its local position plus the container's
					// offset is zero on the slider axis.
					if(Math.Abs(item.transform.localPosition.y + 
					            item.transform.parent.localPosition.y) < Mathf.Epsilon)
					{
						CenteredSliderMenuItem = item;
					}
					break;
				case Directions.Horizontal:
					if(Math.Abs(item.transform.localPosition.x + item.transform.parent.localPosition.x) < Mathf.Epsilon)
					{
						CenteredSliderMenuItem = item;
					}
					break;
			}
			// Item 1 always jumps the container to its position on the slider axis and becomes
			// centred.
			if(item.Index == 1) {
				StartCoroutine(SliderMenuItemContainerScript.FixScreen(Direction == Directions.Vertical ? -item.transform.localPosition.y : -item.transform.localPosition.x, true));
				CenteredSliderMenuItem = item;
			}
		}

		// Recalculated after each registration, so the container bounds include every item so far.
		SliderMenuItemContainerScript.RecalculateMinPoint();
		if(ScaleCenteredItem) {
			SliderMenuItemContainerScript.UpdateMenuItemScales();
		}

	}
	#endregion
	
	#region The SliderMenuItem placement and portraction functions, independent of the type of menu items
	// Places the given SliderMenuItem to its correct transform position
	public void PlaceSliderMenuItem(VallarixSliderMenuItem item)
	{

	}
	
	// Portrats SliderMenuItem adds to the next empty index
	public void AddSliderMenuItemToEnd()
	{
		
	}
	
	// Portrats SliderMenuItem adds to the next lowest index
	public void AddSliderMenuItemToUp()
	{
		
	}
	#endregion
	
	#region Private slider menu functions, independent of the type of menu items
	public void GoToItem(VallarixSliderMenuItem item, bool isJump = false)
	{
		// The centred item changes at once. FixScreen then moves the container along the slider
		// axis.
		CenteredSliderMenuItem = item;
		switch(Direction) {
			case Directions.Vertical:
				StartCoroutine(SliderMenuItemContainerScript.FixScreen(-item.transform.localPosition.y, isJump));
				break;
			case Directions.Horizontal:
				StartCoroutine(SliderMenuItemContainerScript.FixScreen(-item.transform.localPosition.x, isJump));
				break;
		}
	}

	// Fire event for selected sliderMenu item
	public void FireSliderMenuItemSelected(VallarixSliderMenuItem item)
	{
		if(SliderMenuItemSelected != null)
			SliderMenuItemSelected(item);
	}
	
	// Fire event for centered sliderMenu item
	public void FireCenteredSliderMenuItemChanged(VallarixSliderMenuItem item)
	{
		if(CenteredSliderMenuItemChanged != null)
			CenteredSliderMenuItemChanged(item);
	}
	
	#endregion
}
