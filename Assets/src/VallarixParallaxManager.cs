/*
 * Passes a scroll position to every registered layer whenever CurrentPoint is set, with Move and
 * MoveToPoint clamping it to [-RightBorderDistance, LeftBorderDistance]. While enabled it listens
 * to the gesture manager's drag events, moving by the horizontal delta times DragFactor and
 * keeping the last five deltas. On release, their sum divided by five becomes momentum that a
 * coroutine applies each frame until it decays.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class VallarixParallaxManager : MonoBehaviour {
	#region Public serialized fields
	public bool DisableDrag;
	// Drag factor, how much distance the parallax change according to the gestured distance of movement
	public float DragFactor;
	// Border distance to left side
	public int LeftBorderDistance;
	// Border distance to right side
	public int RightBorderDistance;
	// Max allowed value of momentum
	public int MomentumMax;
	// How much momentum will decrease each frame
	public int MomentumDecrease;

	// Border limiter if drag beyond the border, use the given distance
	public bool LimitLeftBorder;
	public bool LimitRightBorder;
	#endregion

	#region Serialized properties
	int BorderDistance { get; set; }
	#endregion
	
	#region Private properties
	int InitialLeftBorderDistance { get; set; }

	int InitialRightBorderDistance { get; set; }
	#endregion

	#region Private fields
	float _currentPoint;
	private Queue<float> _momentumQueue;
	private float _currentMomentum;
	#endregion

	private readonly List<VallarixParallaxLayer> _layerList = new List<VallarixParallaxLayer>();

	#region Properties
	float CurrentPoint {
		get { return _currentPoint; }
		set {
			_currentPoint = value;
			UpdateLayers();
		}
	}
	#endregion

	#region Unity methods
	void Awake () {
		CurrentPoint = 0;
		
		_momentumQueue = new Queue<float>();

		InitialLeftBorderDistance = LeftBorderDistance;
		InitialRightBorderDistance = RightBorderDistance;
		
		// The serialized DragFactor is overwritten here, so the inspector value has no effect
		// after Awake.
		DragFactor = LegendaryTeam.DragFactor;
	}

	void OnEnable()
	{
		VallarixGestureManager.OnDragBegin += OnDragBeginHandler;
		VallarixGestureManager.OnDragMove += OnDragMoveHandler;
		VallarixGestureManager.OnDragEnd += OnDragEndHandler;
		
		InitializeBorders(BorderDistance);
	}

	void OnDisable()
	{
		VallarixGestureManager.OnDragBegin -= OnDragBeginHandler;
		VallarixGestureManager.OnDragMove -= OnDragMoveHandler;
		VallarixGestureManager.OnDragEnd -= OnDragEndHandler;
	}

	#region Event handlers
	void OnDragBeginHandler(Vector2 fingerPos, Vector2 startPos)
	{
		// Zeroing momentum also stops a running ApplyMomentum loop, so a new drag halts leftover
		// inertia.
		_currentMomentum = 0;
		_momentumQueue.Clear();
	}

	void OnDragMoveHandler(Vector2 fingerPos, Vector2 delta)
	{
		if(DisableDrag) {
			return;
		}
		UpdateMomentums(delta.x);
		Move(delta.x * DragFactor);
		
	}

	void OnDragEndHandler(Vector2 fingerPos)
	{
		if(DisableDrag) {
			return;
		}
		
		_currentMomentum = 0;
		
		while(_momentumQueue.Count > 0) {
			_currentMomentum += _momentumQueue.Dequeue();
		}
		
		// Always divided by five, so a short drag with two deltas of 10 gives 20/5 = 4.
		_currentMomentum /= 5;
		
		StartCoroutine(ApplyMomentum());
	}
	#endregion
	#endregion
	
	#region Public methods
	public void MoveToPoint(int target)
	{
		CurrentPoint = Mathf.Clamp(target, -RightBorderDistance, LeftBorderDistance);
	}

	public void Move(float amount) {
		CurrentPoint = Mathf.Clamp(CurrentPoint + amount, -RightBorderDistance, LeftBorderDistance);
	}

	public void RegisterParallaxLayer(VallarixParallaxLayer layer) {
		_layerList.Add(layer);
	}
	#endregion
	
	#region Private methods
	private void UpdateLayers() {
		foreach(var item in _layerList) {
			item.UpdateCoordinates(CurrentPoint);
		}
	}

	void UpdateMomentums(float change)
	{
		_momentumQueue.Enqueue(change);
		
		if(_momentumQueue.Count > 5) {
			_momentumQueue.Dequeue();
		}
	}

	private IEnumerator ApplyMomentum()
	{
		bool isNegative = _currentMomentum < 0;
		// Magnitude is capped at MomentumMax and the sign kept separately; momentum drops by
		// MomentumDecrease per second, moving once per frame until it is no longer positive.
		_currentMomentum = Mathf.Min(Mathf.Abs(_currentMomentum), MomentumMax);
		
		while(_currentMomentum > 0) {
			if(isNegative) {
				Move(-_currentMomentum * DragFactor);
			} else {
				Move(_currentMomentum * DragFactor);
			}
			_currentMomentum -= MomentumDecrease * Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
	}
	#endregion

	#region Public methods
	/// <summary>
	/// Derives borders from 640 minus the marker distance, added to the inspector values unless
	/// limited: a marker at 500 with initial left 100 gives 240, or 140 if LimitLeftBorder. Values
	/// come from the Initial copies, so repeated calls do not accumulate; the default -1 keeps the
	/// stored distance.
	/// </summary>
	public void InitializeBorders(int distance = -1)
	{
		if(distance > -1) {
			BorderDistance = distance;
		}
		
		if(LimitLeftBorder) {
			LeftBorderDistance = 640 - BorderDistance;
		} else {
			LeftBorderDistance = InitialLeftBorderDistance + (640 - BorderDistance);
		}
		
		if(LimitRightBorder) {
			RightBorderDistance = 640 - BorderDistance;
		} else {
			RightBorderDistance = InitialRightBorderDistance + (640 - BorderDistance);
		}
	}
	#endregion
}
